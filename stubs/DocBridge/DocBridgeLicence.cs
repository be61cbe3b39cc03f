// Stand-in for the DocBridge converter: its licence check. The stand-in can't tell a valid
// DocBridge licence from any other file, so it accepts none, whatever the file's name, place or
// content: every conversion ends with this error, and nothing is converted.
using System;

namespace IxleRen.Odin.Convert.DocBridge
{
	internal static class DocBridgeLicence
	{
		public static Exception Refuse(string licenceFile)
		{
			return new InvalidOperationException(string.Format("DocBridge licence '{0}' refused: the DocBridge stand-in accepts no licence and converts nothing.", licenceFile));
		}
	}
}
