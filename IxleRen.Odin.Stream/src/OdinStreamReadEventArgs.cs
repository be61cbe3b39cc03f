using System;

namespace IxleRen.Odin.Stream
{
	public partial class OdinStreamReadDataEventArgs
	{
		/// <summary>
		/// The id of the stack, envelope or job that starts.
		/// </summary>
		public string Id
		{
			get
			{
				string column = InfoType == OdinStreamInfoType.StartStack ? "ODS_ID" : InfoType == OdinStreamInfoType.StartEnvelope ? "ODE_ID" : "ODJ_ID";
				return Data == null ? string.Empty : Data.GetValue(column);
			}
		}
	}

	/// <summary>
	/// The end of a stack or envelope of a stream, by its id.
	/// </summary>
	public class OdinStreamReadEventArgs : EventArgs
	{
		public OdinStreamReadEventArgs(string id)
		{
			Id = id;
		}

		public string Id { get; private set; }
	}

	public delegate void OdinStreamReadEventHandler(object sender, OdinStreamReadEventArgs e);
}
