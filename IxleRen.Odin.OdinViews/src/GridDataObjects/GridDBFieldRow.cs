/*
 * Edits one OdinViewField in a settings grid. The check box starts from the field's visibility,
 * and every edit made through SetCellValue is written back into the field before the grid stores
 * it.
 */
using System.Windows.Forms;
using Divelements.SandGrid;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    public class GridDBFieldRow : GridRow
    {
        #region Data Members
        private OdinViewField fField;
        #endregion

        #region CTor
        public GridDBFieldRow(OdinViewField field)
        {
            fField = field;
            Checked = fField.IsColumnVisible;
        }

        public GridDBFieldRow(OdinViewField field, string[] cellText)
            : base(cellText)
        {
            fField = field;
            Checked = fField.IsColumnVisible;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Column 1 must receive a boxed int, stored as the column size. Any other column must
        /// receive the text "True" or "False", stored as visibility and shown as SR.Yes or SR.No.
        /// Other input throws InvalidCastException or FormatException.
        /// </summary>
        public override void SetCellValue(GridColumn column, object value)
        {
            if (column.Index == 1)
                fField.ColumnSize = (int)value;

            else
            {
                fField.IsColumnVisible = bool.Parse((string)value);
                value = fField.IsColumnVisible ? SR.Yes : SR.No;
            }

            base.SetCellValue(column, value);
        }
        #endregion

        #region public properties
        public OdinViewField Field
        {
            get { return fField; }
            set { fField = value; }
        }
        #endregion
    }
}
