/*
 * Grid column that carries its own sort direction for multi-column sorting. While the grid has no
 * single SortColumn, unselected cells of a column with a direction get the Info background,
 * matching the header that MultiSortColumnRenderer draws.
 */
using System.Drawing;
using System.Windows.Forms;
using Divelements.SandGrid;
using Divelements.SandGrid.Rendering;

namespace IxleRen.Odin.OdinViews.GridDataObjects
{
    public class SortGridColumn : GridColumn
    {
        public SortGridColumn()
            : base() { }

        public SortGridColumn(string text)
            : base(text) { }

        public SortGridColumn(string text, int width)
            : base(text, width) { }

        #region Data Members

        /// <summary>
        /// Starts as SortOrder.None, so a new column draws like a plain GridColumn until a
        /// direction is set.
        /// </summary>
        private SortOrder fSortDirection;
        #endregion

        #region protected methods
        protected override void DrawCell(RenderingContext context, GridRow row, object value, Font cellFont, Image image, Rectangle bounds, bool selected, TextFormattingInformation textFormat, Color cellForeColor)
        {
            // The uint cast is nonzero for every direction except SortOrder.None. The fill runs
            // before base.DrawCell so the cell content is painted over it.
            if (!row.Selected & (uint)this.SortDirection > 0u & row.Grid.SortColumn == null)
            {
                context.Graphics.FillRectangle(new SolidBrush(SystemColors.Info), bounds);
            }
            base.DrawCell(context, row, value, cellFont, image, bounds, selected, textFormat, cellForeColor);
        }

        #endregion
        #region public properties
        public SortOrder SortDirection
        {
            get { return fSortDirection; }
            set { fSortDirection = value; }
        }
        #endregion
    }
}
