/*
 * Tracks where a stream writer stands and what the stream has used. StartStack, StartEnvelope and
 * StartJob move the current rows and counters; IncPage and IncStreamPage count output; the Add
 * methods collect names. The properties dictionary carries named values that are written out with
 * the rest. Stack-level counters restart with each stack, while the page, sheet and stream-page
 * totals and the name lists run for the whole stream.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxleRen.Common.Types;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.RuntimeObjects;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.Stream
{
	public enum OdinStreamMode
	{
		Create,
		ReadOnly
	}

	public enum PrintOrientation
	{
		Portrait,
		Landscape
	}

	/// <summary>
	/// What a stream holds and where the writer stands in it: the current stack, envelope and job,
	/// the counters, the printers, forms, trays, documents and images used, and the named
	/// properties ("VirtualPageDescription", "OMRType", "OMRCode", "EnvelopeEnd", "OMRReset").
	/// </summary>
	public partial class OdinStreamInfo : IDisposable
	{
		/// <summary>
		/// Property names compare case-insensitively, so "omrtype" and "OMRType" are one entry.
		/// </summary>
		private readonly Dictionary<string, object> fProperties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> fPrinters = new List<string>();
		private readonly List<string> fForms = new List<string>();
		private readonly List<string> fTrays = new List<string>();
		private readonly List<string> fDocuments = new List<string>();
		private readonly List<string> fImages = new List<string>();
		private readonly List<OdinVirtualBinList> fVirtualBinLists = new List<OdinVirtualBinList>();
		private int fEnvelopeJob;

		public OdinStreamInfo()
		{
			// Seeded here so that these properties exist, and are written out, even when the
			// writer never sets them.
			fProperties["VirtualPageDescription"] = string.Empty;
			fProperties["OMRType"] = string.Empty;
			fProperties["OMRCode"] = 0u;
			fProperties["EnvelopeEnd"] = false;
			fProperties["OMRReset"] = false;
		}

		public string StreamFileName { get; set; }

		public long StackId { get; private set; }

		/// <summary>The number of the current envelope in the stack, from 1.</summary>
		public long StackEnvelope { get; private set; }

		public long EnvelopeId { get; private set; }

		public int TotalEnvelopeJobs { get; private set; }

		/// <summary>The number of documents written to the stack so far.</summary>
		public int StackJob { get; set; }

		public int TotalPages { get; private set; }

		public int TotalSheets { get; private set; }

		public int TotalStreamPages { get; private set; }

		public IOdinReadOnlyDataRow CurrentStack { get; private set; }

		public IOdinReadOnlyDataRow CurrentEnvelope { get; private set; }

		public IOdinReadOnlyDataRow CurrentJob { get; private set; }

		public object GetProperty(string propertyName)
		{
			object value;
			return fProperties.TryGetValue(propertyName, out value) ? value : null;
		}

		public void SetProperty(string propertyName, object propertyValue)
		{
			fProperties[propertyName] = propertyValue;
		}

		public IEnumerable<KeyValuePair<string, object>> Properties
		{
			get { return fProperties; }
		}

		public void StartStack(OdinStack stack)
		{
			StackId = stack.StackId;
			CurrentStack = stack.StackDataRow;
			// Only the per-stack counters restart; TotalPages and TotalSheets keep counting across
			// stacks.
			StackEnvelope = 0;
			StackJob = 0;
		}

		public void EndStack()
		{
			CurrentEnvelope = null;
			// The stack id and envelope count stay until the next StartStack.
			CurrentJob = null;
		}

		public void StartEnvelope(EnvelopeDataRow envelope)
		{
			StackEnvelope++;
			EnvelopeId = envelope.Id;
			CurrentEnvelope = envelope;
			CurrentJob = null;
			int jobs;
			// A missing or non-numeric job count leaves 0, which makes EnvelopeEnd true already at
			// the envelope's first job.
			int.TryParse(((IOdinReadOnlyDataRow)envelope).GetValue("ODE_JOB_COUNT"), out jobs);
			TotalEnvelopeJobs = jobs;
			fEnvelopeJob = 0;
			fProperties["EnvelopeEnd"] = false;
		}

		/// <summary>
		/// The job becomes current; "EnvelopeEnd" tells whether it is the envelope's last.
		/// </summary>
		public void StartJob(JobDataRow job)
		{
			CurrentJob = job;
			StackJob++;
			fEnvelopeJob++;
			// With ODE_JOB_COUNT 3, jobs one and two set false and the third sets true. Without a
			// current envelope it stays false.
			fProperties["EnvelopeEnd"] = CurrentEnvelope != null && fEnvelopeJob >= TotalEnvelopeJobs;
		}

		/// <summary>Counts a page of a job; count tells whether it starts a new sheet.</summary>
		public void IncPage(bool count)
		{
			TotalPages++;
			if (count)
			{
				TotalSheets++;
			}
		}

		public void IncStreamPage()
		{
			TotalStreamPages++;
		}

		private static void AddOnce(List<string> list, string value)
		{
			// Null and empty names are skipped. The duplicate check is case-sensitive, so "A4" and
			// "a4" are both kept.
			if (!string.IsNullOrEmpty(value) && !list.Contains(value))
			{
				list.Add(value);
			}
		}

		public void AddPrinter(string printerName)
		{
			AddOnce(fPrinters, printerName);
		}

		public void AddForm(string formName)
		{
			AddOnce(fForms, formName);
		}

		public void AddTray(string tray)
		{
			AddOnce(fTrays, tray);
		}

		/// <summary>An additional document (not made from a job) in the stream.</summary>
		public void AddDocument(string fileName, int pageCount)
		{
			AddOnce(fDocuments, fileName);
		}

		public void AddImage(string fileName)
		{
			AddOnce(fImages, fileName);
		}

		public bool ContainsPrinter(string printerName)
		{
			// Looks only at the virtual bin lists, not at the names from AddPrinter, and compares
			// names exactly.
			return fVirtualBinLists.Any(l => l.PrinterName == printerName);
		}

		public int VirtualBinListCount
		{
			get { return fVirtualBinLists.Count; }
		}

		public void AddVirtualBinList(string printerName, OdinVirtualBinList binList)
		{
			// The given name overwrites the list's own PrinterName. The list is kept by reference,
			// so later changes to it show here.
			binList.PrinterName = printerName;
			fVirtualBinLists.Add(binList);
		}

		public ReadOnlyCollection<OdinVirtualBinList> VirtualBinLists
		{
			get { return fVirtualBinLists.AsReadOnly(); }
		}

		public ReadOnlyCollection<string> Printers
		{
			get { return fPrinters.AsReadOnly(); }
		}

		public ReadOnlyCollection<string> Forms
		{
			get { return fForms.AsReadOnly(); }
		}

		public ReadOnlyCollection<string> Trays
		{
			get { return fTrays.AsReadOnly(); }
		}

		public ReadOnlyCollection<string> AdditionalDocuments
		{
			get { return fDocuments.AsReadOnly(); }
		}

		public ReadOnlyCollection<string> Images
		{
			get { return fImages.AsReadOnly(); }
		}

		public void Dispose()
		{
			// Only the current rows are dropped; counters, names and properties stay readable.
			CurrentStack = null;
			CurrentEnvelope = null;
			CurrentJob = null;
		}
	}
}
