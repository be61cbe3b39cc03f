/*
 * Extends the job stack with a per-printer view of its loaded jobs. LoadJobs runs the base loading
 * and then builds a list of distinct printer names in first-seen order. It also builds name-keyed
 * maps of printer OId and object type, and it rejects any job that has no printer name or no OId.
 * Callers can reorder the printers with SetSortedPrinterList, read the three collections directly,
 * or get job lists and enumerators scoped to one printer or mail address.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using IxleRen.Common.Types;
using IxleRen.Odin.SystemFramework;
using IxleRen.Odin.Types;
using OdinJobRetryOption = IxleRen.Common.Types.OdinRetryOptions;


namespace IxleRen.Odin.BusinessFacade
{
	public class OdinPrintStack : OdinStack
	{
		/// <summary>
		/// Names are compared case-sensitively here, so 'A' and 'a' become two entries, although
		/// GetJobsForPrinter matches names ignoring case.
		/// </summary>
		private List<string> fPrinterList;
		private Dictionary<string, string> fPrinterOIdList;
		private Dictionary<string, IxleRenObjectType> fPrinterObjectTypeList;

		public OdinPrintStack(DatabaseAlias dbAlias, long stackId, string user): base(dbAlias, stackId, user)
		{
			fPrinterList = new List<string>();
			fPrinterOIdList = new Dictionary<string, string>();
			fPrinterObjectTypeList = new Dictionary<string, IxleRenObjectType>();
		}

		public override int LoadJobs()
		{
			int jobCount = base.LoadJobs();
			
			// Clearing happens only after base.LoadJobs returns, so if the base load throws, the
			// previous printer data stays in place.
			fPrinterList.Clear();
			fPrinterOIdList.Clear();
			fPrinterObjectTypeList.Clear();

			for (int i = 0; i < jobCount; i++)
			{
				var jobRow = GetJobRow(i);
				string printerName = jobRow.PrinterName;
				string printerOId = jobRow.PrinterOId;
				var printerObjectType = jobRow.PrinterObjectType;
				// Throwing here leaves the three collections holding only the printers from
				// earlier rows.
				if (string.IsNullOrEmpty(printerName))
				{
					throw new InvalidOperationException(SR.ErrorJobHasNoPrinterName(jobRow.Id));
				}
				if (string.IsNullOrEmpty(printerOId))
				{
					throw new InvalidOperationException(SR.ErrorJobHasNoPrinterOId(jobRow.Id));
				}
				
				// Only the first job seen for a printer supplies its OId and object type; later
				// jobs on that printer with other values are ignored.
				if (!fPrinterList.Contains(printerName))
				{
					fPrinterList.Add(printerName);
					fPrinterOIdList.Add(printerName, printerOId);
					fPrinterObjectTypeList.Add(printerName, printerObjectType);
				}
			}
			return jobCount;
		}

		/// <summary>
		/// Replaces the order with a copy of the given list and rebuilds the OId map from it. A
		/// name that was never loaded throws KeyNotFoundException, and a repeated name throws
		/// ArgumentException. Printers left out lose their OId entry but keep their object type
		/// entry.
		/// </summary>
		public void SetSortedPrinterList(List<string> sortedPrinters)
		{
            fPrinterList = new List<string>(sortedPrinters);
            Dictionary<string, string> newPrinterOIdList = new Dictionary<string, string>();
			foreach (string printerName in fPrinterList)
			{
				string printerOid = fPrinterOIdList[printerName];
				newPrinterOIdList.Add(printerName, printerOid);
			}
			fPrinterOIdList = newPrinterOIdList;
		}

        public List<JobDataRow> GetJobsForPrinter(string printerName)
		{
			List<JobDataRow> jobRows = new List<JobDataRow>();

			ForEachJob(delegate (JobDataRow jobRow)
			{
				// Uses a case-insensitive invariant-culture comparison, so 'Printer1' matches a
				// job row holding 'PRINTER1'.
				if (String.Compare(jobRow.PrinterName, printerName, true, CultureInfo.InvariantCulture) == 0)
				{
					jobRows.Add(jobRow);
				}
			});
			return jobRows;
		}

		public OdinPrintStackJobEnumerator GetPrintJobEnumerator()
		{
			return new OdinPrintStackJobEnumerator(this, string.Empty);
		}

		public OdinPrintStackJobEnumerator GetPrintJobEnumerator(string printerName)
		{
			// With DoNotRetry the enumerator is told to use ReadyOrWaiting; otherwise the
			// enumerator constructor's own default applies.
			if (RetryOption == (int)OdinJobRetryOption.DoNotRetry)
			{
				return new OdinPrintStackJobEnumerator(this, printerName, OdinJobEnumType.ReadyOrWaiting);
			}
			else
			{
				return new OdinPrintStackJobEnumerator(this, printerName);
			}
			
		}

		public OdinStackPrinterEnumerator GetPrinterEnumerator()
		{
			return new OdinStackPrinterEnumerator(this);
		}

		public OdinStackMailEnumerator GetMailEnumerator(string printerName)
		{
			return new OdinStackMailEnumerator(this, printerName);
		}

		public OdinStackMailJobEnumerator GetMailJobEnumerator(string printerName, string emailAdress)
		{
			return new OdinStackMailJobEnumerator(this, printerName, emailAdress);
		}

		/// <summary>
		/// Returns the live list rather than a copy, so a caller's changes alter the stack's
		/// printer order.
		/// </summary>
		public List<string> PrinterList
		{
			get
			{
				return fPrinterList;
			}
		}

		public Dictionary<string, string> PrinterOIdList
		{
			get
			{
				return fPrinterOIdList;
			}
		}

		public Dictionary<string, IxleRenObjectType> PrinterObjectTypeList
		{
			get
			{
				return fPrinterObjectTypeList;
			}

		}

	}
}
