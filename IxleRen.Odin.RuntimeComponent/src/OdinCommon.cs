/*
 * Holds per-envelope settings and results. TakeOverField parses one field setting: a value
 * starting with ":" names a job column to copy, and any other value is a fixed text. Its
 * JobColumnIndex stays -1 until a caller sets it. CalculatedEnvelopeInfo records which run of jobs
 * forms one envelope, using inclusive 0-based indexes, together with that envelope's totals.
 */
using System;

using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.RuntimeObjects;
using IxleRen.Odin.Utils;
using IxleRen.Common.Utils;
using IxleRen.Common.Types;
using IxleRen.Security.Types;
using IxleRen.Runtime.Foundation;

namespace IxleRen.Odin.RuntimeComponent {
	//*******************************************************
	// TakeOverField
	//*******************************************************
	internal class TakeOverField {
		private string fEnvelopeColumnName = null;
		private string fFixedValue = null;
		private string fJobColumnName = null;
		/// <summary>
		/// Starts at -1 and the constructor never changes it, so it only gets a value when a caller
		/// resolves JobColumnName to a column position.
		/// </summary>
		private int fJobColumnIndex = -1;

		public TakeOverField(string fieldName, string fieldValue) {
			if (String.IsNullOrEmpty(fieldName))
				throw new ArgumentException(SR.ParamIsNullOrEmpty("fieldName"));
			if (String.IsNullOrEmpty(fieldValue)) {
				throw new ArgumentException(SR.ParamIsNullOrEmpty("fieldValue"));
			}

			EnvelopeColumnName = fieldName.Trim();
			string valueString = fieldValue.Trim();
			// Exactly one of the two properties is set. For example, " : Amount " trims to ":
			// Amount" and gives JobColumnName "Amount", while "5" gives FixedValue "5". The other
			// property stays null in each case.
			if(valueString.StartsWith(":"))
				JobColumnName = valueString.Substring(1).Trim();
			else
				FixedValue = fieldValue.Trim();
		}

		public string EnvelopeColumnName {
			get { return fEnvelopeColumnName; }
			set { fEnvelopeColumnName = value; }
		}

		public string FixedValue {
			get { return fFixedValue; }
			set { fFixedValue = value; }
		}

		public string JobColumnName {
			get { return fJobColumnName; }
			set { fJobColumnName = value; }
		}

		public int JobColumnIndex {
			get { return fJobColumnIndex; }
			set { fJobColumnIndex = value; }
		}

		public override string ToString() {
			System.Text.StringBuilder result = new System.Text.StringBuilder("TakeOverField: EnvelopeColumnName: ");
			result.Append(EnvelopeColumnName);
			result.Append(" JobColumnName: ");
			// The property left unset shows as <NULL-Ref>, so the text reveals whether the value
			// was read as a column or as a fixed value.
			if (JobColumnName != null)
				result.Append(JobColumnName);
			else
				result.Append("<NULL-Ref>");
			result.Append(" FixedValue: ");
			if (FixedValue != null)
				result.Append(FixedValue);
			else
				result.Append("<NULL-Ref>");
			result.Append(" JobColumnIndex: ");
			result.Append(JobColumnIndex);

			return result.ToString();
		}
	}

	//*******************************************************
	// CalculatedEnvelopeInfo
	//*******************************************************
	internal class CalculatedEnvelopeInfo {
		private long fId = default(long);
		private int fStartJobIndex = default(int); //0-based
		/// <summary>
		/// Inclusive, so it points at the last job of the envelope, not one past it.
		/// </summary>
		private int fEndJobIndex = default(int); //0-based
		private int fPaperCount = default(int);
		private int fPageCount = default(int);
		private decimal fWeight = default(decimal);
		private uint fJobAnnexBitMask = default(uint);

		public long Id {
			get { return fId; }
			set { fId = value; }
		}

		public int StartJobIndex {
			get { return fStartJobIndex; }
			set { fStartJobIndex = value; }
		}

		public int EndJobIndex {
			get { return fEndJobIndex; }
			set { fEndJobIndex = value; }
		}

		public int PaperCount {
			get { return fPaperCount; }
			set { fPaperCount = value; }
		}

		public int PageCount {
			get { return fPageCount; }
			set { fPageCount = value; }
		}

		public decimal Weight {
			get { return fWeight; }
			set { fWeight = value; }
		}

		public uint JobAnnexBitMask {
			get { return fJobAnnexBitMask; }
			set { fJobAnnexBitMask = value; }
		}

		/// <summary>
		/// Both ends count. With start 3 and end 5 the envelope has 3 jobs, and when the two
		/// indexes are equal it has 1 job.
		/// </summary>
		public int JobCount {
			get { return EndJobIndex - StartJobIndex + 1; }
		}
	}
}
