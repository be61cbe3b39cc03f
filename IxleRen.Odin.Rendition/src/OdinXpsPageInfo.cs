using System;
using IxleRen.Odin.Utils;

namespace IxleRen.Odin.Rendition
{
	/// <summary>
	/// Reads the pages of an XPS rendition.
	/// </summary>
	public class OdinXpsPageInfo
	{
		/// <summary>
		/// Reads the fixed pages of the XPS file and returns their number.
		/// </summary>
		public int CreateStreamXML(string xpsFileName)
		{
			return new XpsUtils().ReadPageInfos(xpsFileName, false).Length;
		}
	}
}
