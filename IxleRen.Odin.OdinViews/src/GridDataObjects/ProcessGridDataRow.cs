/*
 * Typed access to a process record in a DataRow. Besides the id, state and status, it reports who
 * holds the lock and whether the state equals Locked.
 */
using System;
using System.Data;
using Divelements.SandGrid;
using IxleRen.Common.Components;
using IxleRen.Common.Types;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    public class ProcessGridDataRow : BaseGridDataRow
    {
        #region CTor
        public ProcessGridDataRow(DataRow dataRow, GridCell[] cells) : base(dataRow, cells) { }
        #endregion

        #region public properties

        public override GridDataRowType RowType { get { return GridDataRowType.Process; } }

        /// <summary>
        /// This is a direct cast, so ODP_ID must hold a string; DBNull or a number throws
        /// InvalidCastException.
        /// </summary>
        public string Id { get { return (string)DataRow["ODP_ID"]; } }

        /// <summary>
        /// DBNull becomes string.Empty, which IsNotLockedByUser reads as unlocked. A stored empty
        /// string is treated the same way.
        /// </summary>
        public string LockBy
        {
            get
            {
                if (DataRow["ODP_LOCKBY"].GetType() != typeof(DBNull))
                    return (string)DataRow["ODP_LOCKBY"];

                return string.Empty;
            }
        }

        public bool IsNotLockedByUser { get { return string.IsNullOrEmpty(LockBy); } }

        public OdinProcessState ProcessState { get { return (OdinProcessState)Convert.ToInt32(DataRow["ODP_STATE"]); } }

        public ItemStatus ItemStatus { get { return (ItemStatus)Convert.ToInt16(DataRow["ODP_STATUS"]); } }

        public bool IsStateLocked { get { return ProcessState == OdinProcessState.Locked; } }

        #endregion
    }
}
