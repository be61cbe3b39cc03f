/*
 * Typed access to a job record in a DataRow: its id, rendition file name and state, read from the
 * ODJ_ columns.
 */
using System;
using System.Data;
using Divelements.SandGrid;
using IxleRen.Common.Components;
using IxleRen.Common.Types;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    public class JobGridDataRow : BaseGridDataRow
    {
        #region CTor
        public JobGridDataRow(DataRow dataRow, GridCell[] cells) : base(dataRow, cells) { }
        #endregion

        #region public properties

        public override GridDataRowType RowType { get { return GridDataRowType.Job; } }

        public Int64 Id { get { return Convert.ToInt64(DataRow["ODJ_ID"]); } }
				
		public string RenditionFileName { get { return DataRow["ODJ_RENDITION"].ToString(); } }

        /// <summary>
        /// The cell is turned into text and parsed, so DBNull becomes an empty string and
        /// Convert.ToInt32 throws FormatException.
        /// </summary>
        public OdinJobState JobState { get { return (OdinJobState)Convert.ToInt32(DataRow["ODJ_STATE"].ToString()); } }

        #endregion
    }
}
