/*
 * Shows an error in the grid with the warning image. Column 0 displays the string id passed to the
 * constructor, column 1 displays the message, and any other column falls back to the base row.
 */
using System.Data;
using IxleRen.Common.Components;
using IxleRen.Common.Resources;
using Divelements.SandGrid;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    /// <summary>
    /// Designated to an Error Data Row of the Grid
    /// </summary>
    public class ErrorGridDataRow : BaseGridDataRow
    {
        #region Data Members
        private string fId;
        private string fErrorMessage;
        #endregion

        #region CTor
        /// <summary>
        /// The id is stored apart from dataRow, and the base constructor still throws if dataRow is
        /// null.
        /// </summary>
        public ErrorGridDataRow(string id, DataRow dataRow, string errorMessage) : base(dataRow)
        {
            fId = id;
            fErrorMessage = errorMessage;
            ImageKey = ImageConstants.Warning;
            ShowImages = true;
        }
        #endregion

        #region public properties
        public override GridDataRowType RowType { get { return GridDataRowType.Error; } }

        public override object GetCellValue(GridColumn column)
        {
            if (column.Index == 0)
                return Id;

            if (column.Index == 1)
                return fErrorMessage;

            return base.GetCellValue(column);
        }

        public string Id { get { return fId; } }
        /// <summary>
        /// A new value changes what GetCellValue returns for column 1 when the grid next reads that
        /// cell.
        /// </summary>
        public string ErrorMessage
        {
            get { return fErrorMessage; }
            set { fErrorMessage = value; }
        }
        #endregion
    }
}
