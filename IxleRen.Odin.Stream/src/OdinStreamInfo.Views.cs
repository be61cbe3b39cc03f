using System;
using System.Collections.Generic;
using System.Linq;
using IxleRen.Odin.RuntimeObjects;

namespace IxleRen.Odin.Stream
{
	/// <summary>
	/// The totals and printer bins of a stream as the Odin views show them (stream info dialog).
	/// </summary>
	public partial class OdinStreamInfo
	{
		public int TotalStackEnvelopes
		{
			get { return (int)StackEnvelope; }
		}

		public int TotalStackJobs
		{
			get { return StackJob; }
		}

		public int TotalStackPages
		{
			get { return TotalPages; }
		}

		public int TotalStackPapers
		{
			get { return TotalSheets; }
		}

		public int TotalAdditionalDocuments
		{
			get { return AdditionalDocuments.Count; }
		}

		/// <summary>The pages of the additional documents, as the stream's "AdditionalPages" property records them.</summary>
		public int TotalAdditionalPages
		{
			get { return Convert.ToInt32(GetProperty("AdditionalPages") ?? 0); }
		}

		/// <summary>When the stream was started, as its "TimeStart" property records it.</summary>
		public DateTime TimeStart
		{
			get { return Convert.ToDateTime(GetProperty("TimeStart") ?? DateTime.MinValue); }
		}

		public DateTime TimeEnd
		{
			get { return Convert.ToDateTime(GetProperty("TimeEnd") ?? DateTime.MinValue); }
		}

		public TimeSpan ElapsedTime
		{
			get { return TimeEnd - TimeStart; }
		}

		public string OmrType
		{
			get { return Convert.ToString(GetProperty("OMRType")); }
		}

		/// <summary>The input bins of each printer, by printer name.</summary>
		public Dictionary<string, VirtualBinList> VirtualBinList
		{
			get { return VirtualBinLists.ToDictionary(l => l.PrinterName, l => new VirtualBinList(l)); }
		}
	}

	/// <summary>
	/// The input bins of one printer, by bin name.
	/// </summary>
	public class VirtualBinList
	{
		public VirtualBinList(OdinVirtualBinList bins)
		{
			PrinterName = bins.PrinterName;
			PhysicalName = bins.PrinterName;
			Items = new Dictionary<string, VirtualBin>();
			for (int i = 0; i < bins.Count; i++)
			{
				Items[bins[i].ObjectName] = new VirtualBin(bins[i].NextInputBin, i + 1, 0);
			}
		}

		public string PrinterName { get; private set; }

		public string PhysicalName { get; private set; }

		public Dictionary<string, VirtualBin> Items { get; private set; }

		public VirtualBin this[string key]
		{
			get { return Items[key]; }
		}
	}

	/// <summary>
	/// One input bin: its name and its number in the XPS print ticket (position in the printer's
	/// list) and in Win32 (not known here: 0).
	/// </summary>
	public class VirtualBin
	{
		public VirtualBin(string name, int xpsBinId, int win32BinId)
		{
			Name = name;
			XpsBinId = xpsBinId;
			Win32BinId = win32BinId;
		}

		public string Name { get; private set; }

		public int XpsBinId { get; private set; }

		public int Win32BinId { get; private set; }
	}
}
