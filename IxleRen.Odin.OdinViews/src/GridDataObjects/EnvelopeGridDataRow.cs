/*
 * Typed view of an envelope record whose id and status come from the ODE_ columns. A second
 * constructor builds the row without cells.
 */
using System;
using System.Data;
using Divelements.SandGrid;
using IxleRen.Common.Components;
using IxleRen.Common.Types;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    public class EnvelopeGridDataRow : BaseGridDataRow
    {
        #region CTor
        public EnvelopeGridDataRow(DataRow dataRow) : base(dataRow) { }

        public EnvelopeGridDataRow(DataRow dataRow, GridCell[] cells) : base(dataRow, cells) { }
        #endregion

        #region public properties

        public override GridDataRowType RowType { get { return GridDataRowType.Envelope; } }

        public Int64 Id { get { return Convert.ToInt64(DataRow["ODE_ID"]); } }
				
        /// <summary>
        /// ODE_STATUS is narrowed to Int16 before the enum cast, so values beyond that range throw.
        /// </summary>
        public ItemStatus ItemStatus { get { return (ItemStatus)Convert.ToInt16(DataRow["ODE_STATUS"]); } }

        #endregion
    }
}
