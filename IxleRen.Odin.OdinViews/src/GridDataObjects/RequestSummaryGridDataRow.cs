/*
 * Lighter request row that reads only REQ_ID and REQ_REFERENCE from its DataRow and reports itself
 * as RequestSummary.
 */
using System.Data;
using System;
using Divelements.SandGrid;
using IxleRen.Common.Components;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    public class RequestSummaryGridDataRow : BaseGridDataRow
    {
        #region CTor
        public RequestSummaryGridDataRow(DataRow dataRow, GridCell[] cells) : base(dataRow, cells) { }
        #endregion

        #region public properties
        public override GridDataRowType RowType { get { return GridDataRowType.RequestSummary; } }
        public Int64 Id { get { return Convert.ToInt64(DataRow["REQ_ID"]); } }
        /// <summary>
        /// Convert.ToString yields an empty string for DBNull.
        /// </summary>
        public string Reference { get { return Convert.ToString(DataRow["REQ_REFERENCE"]); } }
        #endregion
    }
}
