/*
 * Exposes a request record in a DataRow as typed properties for the grid. Each getter reads its
 * REQ_ column at call time, so the values follow any later change to the DataRow.
 */
using System;
using System.Data;
using IxleRen.Common.Components;
using IxleRen.Common.Types;
using Divelements.SandGrid;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    /// <summary>
    /// Designated to a Request Data Row of the Grid
    /// </summary>
    public class RequestGridDataRow : BaseGridDataRow
    {
        #region CTor
        public RequestGridDataRow(DataRow dataRow, GridCell[] cells) : base(dataRow, cells) { }
        #endregion

        #region public properties

        public override GridDataRowType RowType { get { return GridDataRowType.Request; } }

        /// <summary>
        /// REQ_ID must not be DBNull, or Convert.ToInt64 throws InvalidCastException.
        /// </summary>
        public Int64 Id { get { return Convert.ToInt64(DataRow["REQ_ID"]); } }

        /// <summary>
        /// Convert.ToString turns DBNull into an empty string instead of throwing, so a missing
        /// reference reads as "".
        /// </summary>
        public string Reference { get { return Convert.ToString(DataRow["REQ_REFERENCE"]); } }

        /// <summary>
        /// Example: a REQ_STATUS of 2 becomes (ItemStatus)2 even if no member has that value, while
        /// a number beyond Int16 throws OverflowException.
        /// </summary>
        public ItemStatus ItemStatus { get { return (ItemStatus)Convert.ToInt16(DataRow["REQ_STATUS"]); } }

        /// <summary>
        /// A null or DBNull cell gives null, and any other value is passed to Convert.ToDateTime,
        /// which parses text and throws if parsing fails. StartAt, FinishAt, ErrorAt and
        /// AbandonedAt repeat this on their own columns.
        /// </summary>
        public DateTime? CreateAt
        {
            get
            {
                object value = DataRow["REQ_CREATE_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        public DateTime? StartAt
        {
            get
            {
                object value = DataRow["REQ_START_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        public DateTime? FinishAt
        {
            get
            {
                object value = DataRow["REQ_FINISH_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        public DateTime? ErrorAt
        {
            get
            {
                object value = DataRow["REQ_ERROR_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        public DateTime? AbandonedAt
        {
            get
            {
                object value = DataRow["REQ_ABANDONED_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }
        #endregion
    }
}
