// Stand-in for the DocBridge converter: the events it raises while it converts a print stream.
using System;
using IxleRen.Odin.Stream;

namespace IxleRen.Odin.Convert
{
	public class OdinConvertEventArgs : EventArgs
	{
	}

	/// <summary>
	/// A document about to be converted; a handler sets ConvertDocument to false to leave it out.
	/// </summary>
	public class OdinConvertDocumentEventArgs : EventArgs
	{
		public OdinXmlStreamDocument Document { get; private set; }

		public bool ConvertDocument { get; set; }
	}
}
