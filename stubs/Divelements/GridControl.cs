// Stand-in for the third-party Divelements SandGrid control, which no served package gives: an
// owner-drawn grid of columns and (nested) rows with row selection, sorting and activation; only the
// members this project calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Divelements.SandGrid.Rendering;
using DrawItemState = Divelements.SandGrid.Rendering.DrawItemState;

namespace Divelements.SandGrid
{
    public class SandGrid : SandGridBase
    {
        private const int RowHeight = 18;
        private const int HeaderHeight = 22;
        private readonly List<GridElement> fSelected = new List<GridElement>();
        private readonly VScrollBar fScroll = new VScrollBar();
        private GridRow fAnchor;

        public SandGrid()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            Columns = new GridColumnCollection(this);
            Rows = new GridRowCollection(this, null);
            Renderer = new WindowsXPRenderer();
            BackColor = SystemColors.Window;
            fScroll.Dock = DockStyle.Right;
            fScroll.ValueChanged += (s, e) => Invalidate();
            Controls.Add(fScroll);
        }

        public GridColumnCollection Columns { get; private set; }

        public GridRowCollection Rows { get; private set; }

        public ISandGridRenderer Renderer { get; set; }

        public string EmptyText { get; set; }

        public GridColumn PrimaryColumn { get; set; }

        /// <summary>
        /// SortColumn is only stored. This stub paints rows in the order they were added, whereas
        /// SandGrid sorts its rows by this column.
        /// </summary>
        public GridColumn SortColumn { get; set; }

        public bool AllowMultipleSelection { get; set; }
        /// <summary>
        /// These settings are stored but have no effect in this stub. Columns cannot be dragged to
        /// a new order, and no tree lines or expand buttons are drawn. Every nested row is always
        /// listed under its parent, whereas SandGrid uses these settings and lets nested rows be
        /// expanded and collapsed.
        /// </summary>
        public bool AllowColumnReorder { get; set; }
        public bool ShowTreeLines { get; set; }
        public bool ShowTreeButtons { get; set; }
        public bool HighlightImages { get; set; }
        public bool AllowEditing { get; set; }
        public ColumnClickBehavior ColumnClickBehavior { get; set; }
        public RowHighlightType RowHighlightType { get; set; }
        public RowDragBehavior RowDragBehavior { get; set; }
        public RowEditMode RowEditMode { get; set; }
        public MouseEditMode MouseEditMode { get; set; }
        public KeyboardEditMode KeyboardEditMode { get; set; }
        public SelectionGranularity SelectionGranularity { get; set; }
        public string NullRepresentation { get; set; }
        public int ImageTextSeparation { get; set; }

        public new bool RightToLeft
        {
            get { return base.RightToLeft == System.Windows.Forms.RightToLeft.Yes; }
            set { base.RightToLeft = value ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No; }
        }

        public event SelectionChangedEventHandler SelectionChanged;
        public event GridRowEventHandler RowActivated;
        public event GridBeforeEditEventHandler BeforeEdit;

        public SelectedElementCollection SelectedElements
        {
            get { return new SelectedElementCollection(fSelected.ToList()); }
        }

        public int SelectedElementCount
        {
            get { return fSelected.Count; }
        }

        /// <summary>Setting null clears the selection.</summary>
        public GridCell SelectedCell
        {
            get { return null; }
            set
            {
                if (value == null)
                {
                    SetSelection(new GridElement[0]);
                }
                else
                {
                    SelectElement(value.Row);
                }
            }
        }

        /// <summary>All rows in display order, nested rows after their parent.</summary>
        public List<GridRow> DisplayedRows
        {
            get
            {
                List<GridRow> result = new List<GridRow>();
                AddDisplayed(Rows, result);
                return result;
            }
        }

        internal List<GridColumn> DisplayedColumns
        {
            get
            {
                return Columns.Where(c => c.Visible)
                    .OrderBy(c => c.DisplayIndex < 0 ? c.Index : c.DisplayIndex).ThenBy(c => c.Index).ToList();
            }
        }

        private static void AddDisplayed(GridRowCollection rows, List<GridRow> result)
        {
            foreach (GridRow row in rows)
            {
                result.Add(row);
                AddDisplayed(row.NestedRows, result);
            }
        }

        internal bool IsSelected(GridRow row)
        {
            return fSelected.Contains(row);
        }

        public void SelectElement(GridElement element)
        {
            SetSelection(new[] { element });
        }

        public void SelectAll()
        {
            SetSelection(DisplayedRows.Cast<GridElement>());
        }

        private void SetSelection(IEnumerable<GridElement> elements)
        {
            List<GridElement> list = elements.ToList();
            if (list.SequenceEqual(fSelected))
            {
                return;
            }
            fSelected.Clear();
            fSelected.AddRange(list);
            Invalidate();
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }

        internal void RowsChanged()
        {
            List<GridRow> displayed = DisplayedRows;
            fSelected.RemoveAll(e => e is GridRow && !displayed.Contains((GridRow)e));
            UpdateScroll();
            Invalidate();
        }

        private int VisibleRowCount
        {
            get { return Math.Max(1, (ClientSize.Height - HeaderHeight) / RowHeight); }
        }

        private void UpdateScroll()
        {
            int count = DisplayedRows.Count;
            fScroll.Maximum = Math.Max(0, count - 1);
            fScroll.LargeChange = VisibleRowCount;
            fScroll.Visible = count > VisibleRowCount;
            if (!fScroll.Visible)
            {
                fScroll.Value = 0;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScroll();
        }

        private GridRow RowAt(Point point)
        {
            if (point.Y < HeaderHeight)
            {
                return null;
            }
            int index = (point.Y - HeaderHeight) / RowHeight + fScroll.Value;
            List<GridRow> displayed = DisplayedRows;
            return index < displayed.Count ? displayed[index] : null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            GridRow row = RowAt(e.Location);
            if (row == null)
            {
                return;
            }
            if (AllowMultipleSelection && (ModifierKeys & Keys.Control) == Keys.Control)
            {
                List<GridElement> list = fSelected.ToList();
                if (!list.Remove(row)) list.Add(row);
                SetSelection(list);
            }
            else if (AllowMultipleSelection && (ModifierKeys & Keys.Shift) == Keys.Shift && fAnchor != null)
            {
                List<GridRow> displayed = DisplayedRows;
                int a = displayed.IndexOf(fAnchor), b = displayed.IndexOf(row);
                SetSelection(displayed.Skip(Math.Min(a, b)).Take(Math.Abs(a - b) + 1).Cast<GridElement>());
                return;
            }
            else if (e.Button == MouseButtons.Left || !fSelected.Contains(row))
            {
                SetSelection(new GridElement[] { row });
            }
            fAnchor = row;
            if (e.Button == MouseButtons.Left && MouseEditMode == MouseEditMode.SingleClick)
            {
                BeginEdit(row, e.X);
            }
        }

        /// <summary>
        /// Edits the cell at x of a column whose editor is a drop-down: BeforeEdit fills the editor,
        /// and the chosen value goes to the row (as text where the cell holds text).
        /// </summary>
        private void BeginEdit(GridRow row, int x)
        {
            GridColumn column = DisplayedColumns.FirstOrDefault(c => c.Bounds.Left <= x && x < c.Bounds.Right);
            if (column == null || !column.AllowEditing || column.EditorType != typeof(GridComboBoxEditor) || column.Index >= row.Cells.Count)
            {
                return;
            }
            GridComboBoxEditor editor = new GridComboBoxEditor();
            GridBeforeEditEventArgs args = new GridBeforeEditEventArgs(row.Cells[column.Index], column, editor);
            if (BeforeEdit != null)
            {
                BeforeEdit(this, args);
            }
            if (args.Cancel)
            {
                return;
            }
            object current = row.GetCellValue(column);
            ComboBox box = new ComboBox { DropDownStyle = editor.DropDownStyle };
            box.Bounds = new Rectangle(column.Bounds.X, HeaderHeight + (DisplayedRows.IndexOf(row) - fScroll.Value) * RowHeight, column.Bounds.Width, RowHeight);
            box.Items.AddRange(editor.Items.ToArray());
            box.SelectedItem = editor.Items.FirstOrDefault(p => p.Name == Convert.ToString(current) || Equals(p.Value, current));
            box.SelectionChangeCommitted += (s, a) =>
            {
                object value = ((NameValuePair)box.SelectedItem).Value;
                row.SetCellValue(column, current is string ? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : value);
                Invalidate();
            };
            box.LostFocus += (s, a) => BeginInvoke((Action)(() => { Controls.Remove(box); box.Dispose(); }));
            Controls.Add(box);
            box.Focus();
            box.DroppedDown = true;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            GridRow row = RowAt(e.Location);
            if (row != null && e.Button == MouseButtons.Left && MouseEditMode == MouseEditMode.DoubleClick)
            {
                BeginEdit(row, e.X);
            }
            if (row != null && RowActivated != null)
            {
                RowActivated(this, new GridRowEventArgs(row));
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (fScroll.Visible)
            {
                fScroll.Value = Math.Max(0, Math.Min(fScroll.Maximum - fScroll.LargeChange + 1, fScroll.Value - Math.Sign(e.Delta) * 3));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            RenderingContext context = new RenderingContext(g, this);
            List<GridColumn> columns = DisplayedColumns;
            int width = ClientSize.Width - (fScroll.Visible ? fScroll.Width : 0);
            int x = 0;
            foreach (GridColumn column in columns)
            {
                column.Bounds = new Rectangle(x, 0, Math.Max(column.MinimumWidth, column.Width), HeaderHeight);
                x += column.Bounds.Width;
            }
            TextFormattingInformation headerFormat = new TextFormattingInformation(StringAlignment.Near);
            foreach (GridColumn column in columns)
            {
                Renderer.DrawColumnHeader(g, column, column.Bounds, headerFormat, DrawItemState.Normal);
            }
            if (x < width)
            {
                Renderer.DrawColumnHeader(g, null, new Rectangle(x, 0, width - x, HeaderHeight), headerFormat, DrawItemState.Normal);
            }
            List<GridRow> rows = DisplayedRows;
            if (rows.Count == 0 && !string.IsNullOrEmpty(EmptyText))
            {
                TextRenderer.DrawText(g, EmptyText, Font, new Rectangle(0, HeaderHeight + 8, width, RowHeight * 2), SystemColors.GrayText, TextFormatFlags.HorizontalCenter);
                return;
            }
            int y = HeaderHeight;
            for (int i = fScroll.Value; i < rows.Count && y < ClientSize.Height; i++, y += RowHeight)
            {
                GridRow row = rows[i];
                bool selected = fSelected.Contains(row);
                if (selected)
                {
                    g.FillRectangle(SystemBrushes.Highlight, 0, y, Math.Min(x, width), RowHeight);
                }
                int indent = 0;
                for (GridRow parent = row.ParentRow; parent != null; parent = parent.ParentRow)
                {
                    indent += 16;
                }
                bool first = true;
                foreach (GridColumn column in columns)
                {
                    Rectangle bounds = new Rectangle(column.Bounds.X, y, column.Bounds.Width, RowHeight);
                    if (first && indent > 0)
                    {
                        bounds.X += indent;
                        bounds.Width = Math.Max(0, bounds.Width - indent);
                    }
                    first = false;
                    Region clip = g.Clip;
                    g.SetClip(bounds);
                    column.Draw(context, row, bounds, selected);
                    g.Clip = clip;
                }
                g.DrawLine(SystemPens.ControlLight, 0, y + RowHeight - 1, Math.Min(x, width), y + RowHeight - 1);
            }
        }
    }
}

namespace Divelements.SandGrid.Rendering
{
    [Flags]
    public enum DrawItemState
    {
        Normal = 0,
        HotLight = 1,
        Pressed = 2,
        Selected = 4,
        Disabled = 8
    }

    public interface ISandGridRenderer
    {
        void DrawColumnHeader(Graphics graphics, GridColumn column, Rectangle bounds, TextFormattingInformation textFormat, DrawItemState state);
    }

    public class RenderingContext
    {
        public RenderingContext(Graphics graphics, SandGrid grid)
        {
            Graphics = graphics;
            Grid = grid;
        }

        public Graphics Graphics { get; private set; }

        public SandGrid Grid { get; private set; }
    }

    public class TextFormattingInformation
    {
        public TextFormattingInformation(StringAlignment alignment)
        {
            Alignment = alignment;
        }

        public StringAlignment Alignment { get; private set; }
    }

    public class WindowsXPRenderer : ISandGridRenderer
    {
        public virtual void DrawColumnHeader(Graphics graphics, GridColumn column, Rectangle bounds, TextFormattingInformation textFormat, DrawItemState state)
        {
            graphics.FillRectangle(SystemBrushes.Control, bounds);
            graphics.DrawLine(SystemPens.ControlDark, bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            graphics.DrawLine(SystemPens.ControlDark, bounds.Right - 1, bounds.Top + 2, bounds.Right - 1, bounds.Bottom - 4);
            if (column != null)
            {
                IndependentText.DrawText(graphics, column.HeaderText, column.Font, column.TextBounds, textFormat, SystemColors.ControlText, SystemBrushes.ControlText);
            }
        }
    }

    public static class DrawingMethods
    {
        /// <summary>Mixes two colours; amount 0 gives the first, 1 the second.</summary>
        public static Color InterpolateColors(Color color1, Color color2, float amount)
        {
            Func<int, int, int> mix = (a, b) => (int)(a + (b - a) * amount);
            return Color.FromArgb(mix(color1.A, color2.A), mix(color1.R, color2.R), mix(color1.G, color2.G), mix(color1.B, color2.B));
        }
    }

    public static class IndependentText
    {
        public static void DrawText(Graphics graphics, string text, Font font, Rectangle bounds, TextFormattingInformation textFormat, Color color, Brush brush)
        {
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            {
                format.Alignment = textFormat == null ? StringAlignment.Near : textFormat.Alignment;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                graphics.DrawString(text ?? string.Empty, font, brush, bounds, format);
            }
        }
    }
}
