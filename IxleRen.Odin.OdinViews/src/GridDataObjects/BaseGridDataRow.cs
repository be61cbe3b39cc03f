/*
 * Pairs a grid row with the DataRow it displays; subclasses read their typed values from DataRow
 * and name their kind through RowType.
 */
using System;
using System.Data;
using Divelements.SandGrid;
using IxleRen.Common.Components;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    public abstract class BaseGridDataRow : BaseGridRow
    {
        #region Data Members
        private DataRow fDataRow;
        #endregion

        #region CTor
        protected BaseGridDataRow(System.Data.DataRow dataRow)
        {
            DataRow = dataRow;
        }
        protected BaseGridDataRow(System.Data.DataRow dataRow, Divelements.SandGrid.GridCell[] cells) : base(cells)
        {
            DataRow = dataRow;
        }
        #endregion

        #region public properties
        public abstract GridDataRowType RowType { get; }

        /// <summary>
        /// The field is assigned only through this setter, which rejects null, so once either
        /// constructor has run DataRow never returns null.
        /// </summary>
        public DataRow DataRow
        {
            get { return fDataRow; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("DataRow");

                fDataRow = value;
            }
        }
        #endregion
    }
}
