using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxleRen.Common.Types;

namespace IxleRen.Odin.RuntimeObjects
{
	/// <summary>
	/// A job handed to a printer: its id, its data row and further data (the stream print puts the
	/// stream's document under "Document").
	/// </summary>
	public class OdinPrintJobData
	{
		public OdinPrintJobData(string id, IOdinDataRow row)
		{
			Id = id;
			Row = row;
			Data = new Dictionary<string, object>();
		}

		public string Id { get; private set; }

		public IOdinDataRow Row { get; private set; }

		public Dictionary<string, object> Data { get; private set; }
	}

	/// <summary>
	/// The printing side of a printer while a component prints a stack on it. A printer is a
	/// folder here: each job's document (its rendition, else its file) is copied into the
	/// printer's "output" folder as "&lt;title&gt;_&lt;job id&gt;&lt;extension&gt;", or appended to
	/// "&lt;title&gt;.spool" when the jobs go into one spool file; the printed job gets the state
	/// Printed.
	/// </summary>
	public abstract class AbstractOdinRuntimePrinterHost : RuntimeObject
	{
		public object Manager { get; set; }

		public object Context { get; set; }

		public string ProcessId { get; set; }

		public string ComponentName { get; set; }

		public bool IsActive { get; set; }

		public OdinPrintManagerState State { get; protected set; }

		protected abstract RuntimePrinter Printer { get; }

		public void Initialize()
		{
			IsActive = true;
			State = OdinPrintManagerState.Wait;
		}

		public void PrintJobs(OdinPrintJobData[] jobs, string title, bool useOneSpoolFile)
		{
			foreach (OdinPrintJobData job in jobs)
			{
				Print(job, title, useOneSpoolFile);
			}
		}

		public void PrintJob(OdinPrintJobData job, string title)
		{
			Print(job, title, false);
		}

		private void Print(OdinPrintJobData job, string title, bool spool)
		{
			if (!IsActive)
			{
				State = OdinPrintManagerState.Closed;
				return;
			}
			try
			{
				State = OdinPrintManagerState.Printing;
				object document;
				string file = job.Data.TryGetValue("Document", out document) ? ((IOdinDocument)document).GetFileName()
					: FirstNotEmpty(job.Row.GetValue("ODJ_RENDITION"), job.Row.GetValue("ODJ_FILENAME"));
				string output = Printer.Output;
				if (string.IsNullOrEmpty(output))
				{
					throw new InvalidOperationException(string.Format("Printer '{0}' has no output folder.", ObjectName));
				}
				Directory.CreateDirectory(output);
				string name = string.Join("_", title.Split(Path.GetInvalidFileNameChars()));
				string target;
				if (spool)
				{
					target = Path.Combine(output, name + ".spool");
					File.AppendAllText(target, File.ReadAllText(file));
				}
				else
				{
					target = Path.Combine(output, name + "_" + job.Id + Path.GetExtension(file));
					File.Copy(file, target, true);
				}
				job.Row.SetValue("ODJ_STATE", ((int)OdinJobState.Printed).ToString());
				State = OdinPrintManagerState.Wait;
			}
			catch
			{
				State = OdinPrintManagerState.Error;
				throw;
			}
		}

		private static string FirstNotEmpty(params string[] values)
		{
			return values.First(v => !string.IsNullOrEmpty(v));
		}

		/// <summary>Ends the print of a stack.</summary>
		public void FinalizePrint()
		{
			State = OdinPrintManagerState.Eof;
		}
	}
}
