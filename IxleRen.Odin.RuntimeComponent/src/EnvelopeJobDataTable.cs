using System;
using System.Data;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Common.Utils;
using IxleRen.Common.Types;
using IxleRen.Odin.Utils;

namespace IxleRen.Odin.RuntimeComponent
	{
	/// <summary>
	/// A data table that holds the jobs that belong to the same envelope.
	/// </summary>
	internal class EnvelopeJobDataTable : DataTable
		{
		/// <summary>
		/// Copy and Clone build the new table through this, so copies keep the envelope table type.
		/// </summary>
		protected override DataTable CreateInstance()
			{
			return new EnvelopeJobDataTable();
			}

		/// <summary>
		/// Every row this table creates is an EnvelopeJobDataRow, which lets callers cast rows to
		/// read SplitMark.
		/// </summary>
		protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
			return new EnvelopeJobDataRow(builder);
			}

		protected override Type GetRowType()
			{
			return typeof(EnvelopeJobDataRow);
			}
		}

	/// <summary>
	/// Contains an additional split mark. Used instead of job row.
	/// </summary>
	internal class EnvelopeJobDataRow : DataRow
		{
		/// <summary>
		/// Lives only on the row object, not in a column, so copying values into another table does
		/// not carry it.
		/// </summary>
		private bool fSplitMark = default(bool);

		public EnvelopeJobDataRow(DataRowBuilder rb)
			: base(rb)
			{

			}

		/// <summary>
		/// This member is used to mark a job that causes the end of an envelope because the current contents of the
		/// envelope would overstep the maxweight value.
		/// </summary>
		public bool SplitMark
			{
			get { return fSplitMark; }
			set { fSplitMark = value; }
			}
		}
	}
