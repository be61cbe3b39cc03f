/*
 * Gives the grid typed access to a correspondence record in a DataRow. Each property reads its
 * REC_ column on every call, so values always match the current DataRow.
 */
using System;
using System.Data;
using Divelements.SandGrid;
using IxleRen.Common.Components;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    public class CorrespondenceGridDataRow : BaseGridDataRow
    {
        #region CTor
        public CorrespondenceGridDataRow(DataRow dataRow, GridCell[] cells) : base(dataRow, cells) { }
        #endregion

        #region public properties

        public override GridDataRowType RowType { get { return GridDataRowType.Correspondence; } }

        /// <summary>
        /// REC_ID must be filled, because Convert.ToInt64 throws InvalidCastException on DBNull.
        /// </summary>
        public Int64 Id { get { return Convert.ToInt64(DataRow["REC_ID"]); } }

        /// <summary>
        /// An empty cell arrives as DBNull.Value and maps to null. Anything else is converted,
        /// which parses text and throws on text it cannot read. The other timestamps below follow
        /// the same pattern.
        /// </summary>
        public DateTime? CreateAt
        {
            get
            {
                object value = DataRow["REC_CREATE_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        public DateTime? StartAt
        {
            get
            {
                object value = DataRow["REC_START_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        public DateTime? FinishAt
        {
            get
            {
                object value = DataRow["REC_FINISH_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        public DateTime? ErrorAt
        {
            get
            {
                object value = DataRow["REC_ERROR_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        public DateTime? AbandonedAt
        {
            get
            {
                object value = DataRow["REC_ABANDONED_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        /// <summary>
        /// Example: a REC_STATUS of 3 becomes (ItemStatus)3 whether or not such a member exists,
        /// and a DBNull cell throws InvalidCastException.
        /// </summary>
        public ItemStatus ItemStatus { get { return (ItemStatus)Convert.ToInt16(DataRow["REC_STATUS"]); } }
										
        #endregion
    }
}
