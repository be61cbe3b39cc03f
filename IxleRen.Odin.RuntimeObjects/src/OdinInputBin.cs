using System.Collections.Generic;

namespace IxleRen.Odin.RuntimeObjects
{
	/// <summary>
	/// An input bin (tray) of a printer: the first sheet of a document is taken from it, the
	/// following ones from NextInputBin.
	/// </summary>
	public class OdinInputBin
	{
		public string ObjectName { get; set; }

		public string NextInputBin { get; set; }
	}

	/// <summary>
	/// The input bins of one printer, as a stream records them.
	/// </summary>
	public class OdinVirtualBinList : List<OdinInputBin>
	{
		public string PrinterName { get; set; }
	}
}
