/*
 * Gives typed access to a stack record's ODS_ columns in a DataRow and shows an image in column 0.
 * IsInState tests StackState bitwise against several states, while the IsState properties compare
 * it for exact equality. The lock and print-stream getters map DBNull to an empty string.
 */
using System;
using System.Data;
using Divelements.SandGrid;
using IxleRen.Common.Components;
using IxleRen.Common.Types;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    /// <summary>
    /// Designated to a Stack Data Row of the Grid
    /// </summary>
    public class StackGridDataRow : BaseGridDataRow
    {
        #region CTor
        /// <summary>
        /// Both constructors turn images on and put them in column 0; ImageKey is not set here.
        /// </summary>
        public StackGridDataRow(DataRow dataRow)
            : base(dataRow)
        {
            ShowImages = true;
            ImageColumnIndex = 0;
        }

        public StackGridDataRow(DataRow dataRow, GridCell[] cells)
            : base(dataRow, cells)
        {
            ShowImages = true;
            ImageColumnIndex = 0;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Returns true as soon as every bit of one given state is set in StackState. Example: if
        /// StackState combines A and B, IsInState(A) is true while IsStateLocked-style equality
        /// tests are false. An empty list returns false, and a zero-valued state matches any
        /// StackState.
        /// </summary>
        public bool IsInState(params OdinStackState[] states)
        {
            foreach (OdinStackState state in states)
            {
                if ((StackState & state) == state)
                    return true;
            }
            return false;
        }
        #endregion

        #region public properties
        public override GridDataRowType RowType { get { return GridDataRowType.Stack; } }
        public Int64 Id { get { return Convert.ToInt64(DataRow["ODS_ID"]); } }
        public OdinStackState StackState { get { return (OdinStackState)Convert.ToInt32(DataRow["ODS_STATE"]); } }
        public OdinPrintState PrintState { get { return (OdinPrintState)Convert.ToInt32(DataRow["ODS_PRINTSTATE"]); } }
        public OdinStackType StackType { get { return (OdinStackType)Convert.ToInt32(DataRow["ODS_STACKTYPE"]); } }
        /// <summary>
        /// DBNull gives string.Empty, which IsNotLockedByUser treats as not locked.
        /// </summary>
        public string LockBy
        {
            get
            {
                if (DataRow["ODS_LOCKBY"].GetType() != typeof(DBNull))
                    return (string)DataRow["ODS_LOCKBY"];

                return string.Empty;
            }
        }
        public bool IsNotLockedByUser { get { return string.IsNullOrEmpty(LockBy); } }
        /// <summary>
        /// These tests use equality, so they are false when StackState carries extra bits besides
        /// the named state.
        /// </summary>
        public bool IsStateLocked { get { return StackState == OdinStackState.Locked; } }
        public bool IsStateHold { get { return StackState == OdinStackState.Hold; } }
        public bool IsStateDeleted { get { return StackState == OdinStackState.Deleted; } }
        public bool IsStateWait { get { return StackState == OdinStackState.Wait; } }
        public bool IsStatePrint { get { return StackState == OdinStackState.Print; } }
        public ItemStatus ItemStatus { get { return (ItemStatus)Convert.ToInt16(DataRow["ODS_STATUS"]); } }
        /// <summary>
        /// DBNull.ToString() is empty, so a missing print stream gives false here and "" from
        /// StreamFile.
        /// </summary>
        public bool HasStreamFile { get { return !string.IsNullOrEmpty(DataRow["ODS_PRINTSTREAM"].ToString()); } }
        public string StreamFile { get { return DataRow["ODS_PRINTSTREAM"].ToString(); } }
        #endregion
    }
}
