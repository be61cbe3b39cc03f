using System;
using System.Data;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Types
{
	/// <summary>
	/// DataRow of an Envelope
	/// </summary>
	public class EnvelopeDataRow : OdinDataRow
	{        
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="envelopeDataRow">the System.Data.DataRow object that contains the envelope data</param>
		public EnvelopeDataRow(DataRow envelopeDataRow)
		{
			// A row is required up front because every property reads DataRow directly and would
			// fail later with a less clear error.
			if (envelopeDataRow == null)
			{
				throw new ArgumentNullException("envelopeDataRow");
			}

			DataRow = envelopeDataRow;
		}

		/// <summary>
		/// the identifier of this envelope
		/// </summary>
        public long Id
		{
			// Convert.ToInt64 throws on DBNull, so the row must always carry an envelope id.
			get	{return Convert.ToInt64(DataRow["ODE_ID"]);}
		}
        
		/// <summary>
		/// Returns the number of jobs in this envelope
		/// </summary>
        public int JobCount
		{
			// Throws InvalidCastException if the column is DBNull; the setter stores the raw int.
			get	{return Convert.ToInt32(DataRow["ODE_JOB_COUNT"]);}
			set {DataRow["ODE_JOB_COUNT"] = value;}
		}

		/// <summary>
		/// Returns the number of paper that combined with the number of pages in the jobs
		/// to get the real page count on paper
		/// </summary>
		public int PageCount
		{
			get	{return Convert.ToInt32(DataRow["ODE_PAGE_COUNT"]);}
			set {DataRow["ODE_PAGE_COUNT"] = value;}
		}

		/// <summary>
		/// Like the other counters, a DBNull value makes the getter throw.
		/// </summary>
		public int PaperCount
		{
			get	{return Convert.ToInt32(DataRow["ODE_PAPER_COUNT"]);}
			set {DataRow["ODE_PAPER_COUNT"] = value;}
		}

		/// <summary>
		/// Zero based number of annex pages inside the document.
		/// Can reference more than one annex doc
		/// </summary>
		public int OmrAnnex
		{
			// Value is zero based, so 0 addresses the first annex page, not "none".
			get	{ return Convert.ToInt32(DataRow["ODE_OMR_ANNEX"]); }
			set { DataRow["ODE_OMR_ANNEX"] = value; }
		}

		/// <summary>
		/// Zero based page number of the page that should have the rejection stamp on it
		/// </summary>
		public int OmrRejection
		{
			// Zero based: a value of 2 marks the third page for the stamp.
			get	{ return Convert.ToInt32(DataRow["ODE_OMR_REJECTION"]); }
			set { DataRow["ODE_OMR_REJECTION"] = value; }
		}

		/// <summary>
		/// on behalf organisational meta data information
		/// </summary>
		public string OrganisationalMetadata
		{
			// Convert.ToString turns DBNull into an empty string, so a missing value reads as "".
			get { return Convert.ToString(DataRow["ODE_ORGANISATIONAL_METADATA"]); }
		}


		/// <summary>
		/// returns the OdinDataRowType.Envelope value
		/// </summary>
		public override OdinDataRowType DataType
		{
			// Fixed type, so the base setter and its Undefined check are never used for envelopes.
			get {return OdinDataRowType.Envelope;}
		}
	}
}
