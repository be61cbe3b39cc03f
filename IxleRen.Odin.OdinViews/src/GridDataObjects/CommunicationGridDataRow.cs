/*
 * Exposes one communication record held in a DataRow as typed properties for the grid. Each
 * property reads its PC_ column on every access and caches nothing, so the row always reflects the
 * current contents of its DataRow.
 */
using IxleRen.Common.Components;
using IxleRen.Common.Types;
using System.Data;
using System;
using Divelements.SandGrid;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    /// <summary>
    /// Designated to a Communication Data Row of the Grid
    /// </summary>
    public class CommunicationGridDataRow : BaseGridDataRow
    {
        #region CTor
        public CommunicationGridDataRow(DataRow dataRow, GridCell[] cells) : base(dataRow, cells) { }
        #endregion

        #region public properties

        public override GridDataRowType RowType { get { return GridDataRowType.Communication; } }

        /// <summary>
        /// Convert.ToInt64 throws InvalidCastException when PC_ID holds DBNull, so every row needs
        /// an id.
        /// </summary>
        public Int64 Id { get { return Convert.ToInt64(DataRow["PC_ID"]); } }

        /// <summary>
        /// A DBNull (or null) cell gives null; any other value goes through Convert.ToDateTime, so
        /// a text cell is parsed with the current culture and throws if it cannot be. StartAt,
        /// FinishAt, ErrorAt and AbandonedAt repeat this on their own columns.
        /// </summary>
        public DateTime? CreateAt
        {
            get
            {
                object value = DataRow["PC_CREATE_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        public DateTime? StartAt
        {
            get
            {
                object value = DataRow["PC_START_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        public DateTime? FinishAt
        {
            get
            {
                object value = DataRow["PC_FINISH_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        public DateTime? ErrorAt
        {
            get
            {
                object value = DataRow["PC_ERROR_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        public DateTime? AbandonedAt
        {
            get
            {
                object value = DataRow["PC_ABANDONED_AT"];
                if ((value != null) && (value != DBNull.Value))
                    return Convert.ToDateTime(value);

                return null;
            }
        }

        /// <summary>
        /// The number is narrowed to Int16 and then cast without a range check, so a code with no
        /// ItemStatus member comes through as a bare value. A value outside the Int16 range throws
        /// OverflowException.
        /// </summary>
        public ItemStatus ItemStatus { get { return (ItemStatus)Convert.ToInt16(DataRow["PC_STATUS"]); } }
        #endregion
    }
}
