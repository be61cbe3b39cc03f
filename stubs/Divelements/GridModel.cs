// Stand-in for the rows, cells and columns of the third-party Divelements SandGrid control, which no
// served package gives: only the members this project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Divelements.SandGrid.Rendering;

namespace Divelements.SandGrid
{
    public enum ColumnAutoSizeMode { None, Contents, DisplayedCells, Fill, Spring, FitToContent }
    public enum ColumnAutoSortType { None, String, Value }
    public enum ColumnClickBehavior { None, Sort, Select }
    public enum KeyboardEditMode { None, EditOnKeystrokeOrF2, EditOnKeyOrF2, EditOnF2 }
    public enum MouseEditMode { None, SingleClick, DoubleClick }
    public enum RowDragBehavior { None, Move }
    public enum RowEditMode { EditOnEnter, FullRow, Immediate }
    public enum RowHighlightType { None, Caption, Cell, CellSelection, CurrentCell, Full, Mouse, SingleRow }
    public enum SelectionGranularity { Row, Cell }

    /// <summary>Something that can be selected in the grid: a row or a cell.</summary>
    public abstract class GridElement
    {
    }

    public class GridCell : GridElement
    {
        private object fValue;

        public GridCell()
        {
        }

        public GridCell(string text)
        {
            fValue = text;
        }

        public GridRow Row { get; internal set; }

        public GridRow ParentRow
        {
            get { return Row; }
        }

        public Image Image { get; set; }

        public Font Font { get; set; }

        public Color ForeColor { get; set; }

        public object Tag { get; set; }

        public string Text
        {
            get { return Convert.ToString(GetValue(), CultureInfo.CurrentCulture); }
            set { SetValue(value); }
        }

        public object GetValue()
        {
            return GetValueCore();
        }

        public void SetValue(object value)
        {
            SetValueCore(value);
            RedrawNeeded();
        }

        protected virtual object GetValueCore()
        {
            return fValue;
        }

        protected virtual void SetValueCore(object value)
        {
            fValue = value == DBNull.Value ? null : value;
        }

        /// <summary>Returns true when a listener handled the change (none here).</summary>
        protected bool OnValueChanged()
        {
            return false;
        }

        protected virtual bool ValueAffectsMeasurement()
        {
            return false;
        }

        protected void MeasureNeeded()
        {
            RedrawNeeded();
        }

        protected void RedrawNeeded()
        {
            if (Row != null && Row.Grid != null)
            {
                Row.Grid.Invalidate();
            }
        }
    }

    public class GridCellCollection : IEnumerable<GridCell>
    {
        private readonly GridRow fRow;
        private readonly List<GridCell> fCells = new List<GridCell>();

        internal GridCellCollection(GridRow row)
        {
            fRow = row;
        }

        public int Count { get { return fCells.Count; } }

        public GridCell this[int index]
        {
            get
            {
                while (fCells.Count <= index)
                {
                    Add(new GridCell());
                }
                return fCells[index];
            }
        }

        public void Add(GridCell cell)
        {
            cell.Row = fRow;
            fCells.Add(cell);
        }

        public void AddRange(IEnumerable<GridCell> cells)
        {
            foreach (GridCell cell in cells)
            {
                Add(cell);
            }
        }

        public IEnumerator<GridCell> GetEnumerator() { return fCells.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GridRow : GridElement
    {
        private SandGrid fGrid;

        public GridRow()
        {
            Cells = new GridCellCollection(this);
            NestedRows = new GridRowCollection(null, this);
        }

        public GridRow(params GridCell[] cells)
            : this()
        {
            if (cells != null)
            {
                Cells.AddRange(cells);
            }
        }

        public GridRow(params string[] cellText)
            : this()
        {
            if (cellText != null)
            {
                Cells.AddRange(cellText.Select(t => new GridCell(t)));
            }
        }

        public GridCellCollection Cells { get; private set; }

        public GridRowCollection NestedRows { get; private set; }

        public GridRow ParentRow { get; internal set; }

        public SandGrid Grid
        {
            get { return fGrid ?? (ParentRow == null ? null : ParentRow.Grid); }
            internal set { fGrid = value; }
        }

        public object Tag { get; set; }

        public bool Checked { get; set; }

        public bool Expanded { get; set; }

        public Font Font { get; set; }

        public Color ForeColor { get; set; }

        public bool Selected
        {
            get { return Grid != null && Grid.IsSelected(this); }
        }

        /// <summary>Position of the row among all displayed rows of its grid, or -1.</summary>
        public int IndexInGrid
        {
            get { return Grid == null ? -1 : Grid.DisplayedRows.IndexOf(this); }
        }

        public virtual object GetCellValue(GridColumn column)
        {
            return column.Index < Cells.Count ? Cells[column.Index].GetValue() : null;
        }

        public virtual void SetCellValue(GridColumn column, object value)
        {
            Cells[column.Index].SetValue(value);
        }
    }

    public class GridRowCollection : IEnumerable<GridRow>
    {
        private readonly SandGrid fGrid;
        private readonly GridRow fParent;
        private readonly List<GridRow> fRows = new List<GridRow>();

        internal GridRowCollection(SandGrid grid, GridRow parent)
        {
            fGrid = grid;
            fParent = parent;
        }

        public int Count { get { return fRows.Count; } }

        public GridRow this[int index] { get { return fRows[index]; } }

        public void Add(GridRow row)
        {
            Insert(fRows.Count, row);
        }

        public void AddRange(GridRow[] rows)
        {
            foreach (GridRow row in rows)
            {
                Add(row);
            }
        }

        /// <summary>Inserts the row at index; a row already in the collection is moved there.</summary>
        public void Insert(int index, GridRow row)
        {
            row.Grid = fGrid;
            row.ParentRow = fParent;
            fRows.Remove(row);
            fRows.Insert(index, row);
            Changed();
        }

        public void Remove(GridRow row)
        {
            fRows.Remove(row);
            Changed();
        }

        public void Clear()
        {
            fRows.Clear();
            Changed();
        }

        public int IndexOf(GridRow row)
        {
            return fRows.IndexOf(row);
        }

        /// <summary>Sorts the rows by the given columns, each in its direction (first column first).</summary>
        public void SetSort(GridColumn[] columns, ListSortDirection[] directions)
        {
            Comparison<GridRow> comparison = (a, b) =>
            {
                for (int i = 0; i < columns.Length; i++)
                {
                    int result = CompareValues(a.GetCellValue(columns[i]), b.GetCellValue(columns[i]));
                    if (result != 0)
                    {
                        return directions[i] == ListSortDirection.Ascending ? result : -result;
                    }
                }
                return 0;
            };
            List<GridRow> sorted = fRows.OrderBy(r => r, Comparer<GridRow>.Create(comparison)).ToList();
            fRows.Clear();
            fRows.AddRange(sorted);
            Changed();
        }

        private static int CompareValues(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null ? (b == null ? 0 : -1) : 1;
            }
            if (a.GetType() == b.GetType() && a is IComparable)
            {
                return ((IComparable)a).CompareTo(b);
            }
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }

        private void Changed()
        {
            SandGrid grid = fGrid ?? (fParent == null ? null : fParent.Grid);
            if (grid != null)
            {
                grid.RowsChanged();
            }
        }

        public IEnumerator<GridRow> GetEnumerator() { return fRows.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GridColumn
    {
        private bool fVisible = true;

        public GridColumn()
        {
            Width = 100;
            MinimumWidth = 10;
            AllowEditing = true;
            HorizontalAlignment = StringAlignment.Near;
            DisplayIndex = -1;
        }

        public GridColumn(string headerText)
            : this()
        {
            HeaderText = headerText;
        }

        public GridColumn(string headerText, int width)
            : this(headerText)
        {
            Width = width;
        }

        public SandGrid Grid { get; internal set; }

        public string Name { get; set; }

        public string HeaderText { get; set; }

        public Image HeaderImage { get; set; }

        public int Width { get; set; }

        public int MinimumWidth { get; set; }

        public ColumnAutoSizeMode AutoSize { get; set; }

        public bool AutoSizeIncludeHeader { get; set; }

        public ColumnAutoSortType AutoSortType { get; set; }

        public bool Clickable { get; set; }

        public bool AllowEditing { get; set; }

        public bool AllowReorder { get; set; }

        public string DataPropertyName { get; set; }

        public int DisplayIndex { get; set; }

        public Type EditorType { get; set; }

        public object Tag { get; set; }

        public string ToolTip { get; set; }

        public StringAlignment HorizontalAlignment { get; set; }

        public int ImageTextSeparation { get; set; }

        public Font Font
        {
            get { return Grid == null ? Control.DefaultFont : Grid.Font; }
        }

        public bool Visible
        {
            get { return fVisible; }
            set { fVisible = value; if (Grid != null) Grid.Invalidate(); }
        }

        /// <summary>Index of the column in its grid's collection (cell index).</summary>
        public int Index
        {
            get { return Grid == null ? -1 : Grid.Columns.IndexOf(this); }
        }

        public Rectangle Bounds { get; internal set; }

        public Rectangle TextBounds
        {
            get { return new Rectangle(Bounds.X + 4, Bounds.Y, Math.Max(0, Bounds.Width - 8), Bounds.Height); }
        }

        public Rectangle ImageBounds
        {
            get { return new Rectangle(Bounds.X + 2, Bounds.Y + 2, 16, 16); }
        }

        /// <summary>The visible column displayed before this one, or null.</summary>
        public GridColumn PreviousColumn
        {
            get
            {
                if (Grid == null) return null;
                List<GridColumn> displayed = Grid.DisplayedColumns;
                int i = displayed.IndexOf(this);
                return i > 0 ? displayed[i - 1] : null;
            }
        }

        internal void Draw(RenderingContext context, GridRow row, Rectangle bounds, bool selected)
        {
            object value = row.GetCellValue(this);
            GridCell cell = Index < row.Cells.Count ? row.Cells[Index] : null;
            Font font = (cell != null && cell.Font != null) ? cell.Font : (row.Font ?? context.Grid.Font);
            Image image = cell == null ? null : cell.Image;
            Color color = selected ? SystemColors.HighlightText : (cell != null && !cell.ForeColor.IsEmpty ? cell.ForeColor : (!row.ForeColor.IsEmpty ? row.ForeColor : context.Grid.ForeColor));
            DrawCell(context, row, value, font, image, bounds, selected, new TextFormattingInformation(HorizontalAlignment), color);
        }

        protected virtual void DrawCell(RenderingContext context, GridRow row, object value, Font cellFont, Image image, Rectangle bounds, bool selected, TextFormattingInformation textFormat, Color cellForeColor)
        {
            Rectangle textBounds = bounds;
            if (image != null)
            {
                context.Graphics.DrawImage(image, bounds.X + 2, bounds.Y + (bounds.Height - 16) / 2, 16, 16);
                textBounds.X += 20;
                textBounds.Width -= 20;
            }
            string text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
            using (Brush brush = new SolidBrush(cellForeColor))
            {
                IndependentText.DrawText(context.Graphics, text, cellFont, textBounds, textFormat, cellForeColor, brush);
            }
        }
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly SandGrid fGrid;
        private readonly List<GridColumn> fColumns = new List<GridColumn>();

        internal GridColumnCollection(SandGrid grid)
        {
            fGrid = grid;
        }

        public int Count { get { return fColumns.Count; } }

        public GridColumn this[int index] { get { return fColumns[index]; } }

        public int IndexOf(GridColumn column) { return fColumns.IndexOf(column); }

        public void Add(GridColumn column)
        {
            column.Grid = fGrid;
            fColumns.Add(column);
            fGrid.Invalidate();
        }

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn column in columns)
            {
                Add(column);
            }
        }

        public void Clear()
        {
            fColumns.Clear();
            fGrid.Invalidate();
        }

        /// <summary>Sets each column's display position; indices[i] belongs to column i.</summary>
        public void SetDisplayIndices(int[] indices)
        {
            for (int i = 0; i < indices.Length && i < fColumns.Count; i++)
            {
                fColumns[i].DisplayIndex = indices[i];
            }
            fGrid.Invalidate();
        }

        public IEnumerator<GridColumn> GetEnumerator() { return fColumns.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SelectedElementCollection : IEnumerable<GridElement>
    {
        private readonly List<GridElement> fElements;

        internal SelectedElementCollection(List<GridElement> elements)
        {
            fElements = elements;
        }

        public int Count { get { return fElements.Count; } }

        public GridElement this[int index] { get { return fElements[index]; } }

        public bool Contains(GridElement element) { return fElements.Contains(element); }

        public IEnumerator<GridElement> GetEnumerator() { return fElements.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class GridRowEventArgs : EventArgs
    {
        public GridRowEventArgs(GridRow row)
        {
            Row = row;
        }

        public GridRow Row { get; private set; }
    }

    public delegate void GridRowEventHandler(object sender, GridRowEventArgs e);

    public class GridBeforeEditEventArgs : CancelEventArgs
    {
        public GridBeforeEditEventArgs(GridCell cell, GridColumn column, object editor)
        {
            Cell = cell;
            Column = column;
            Editor = editor;
        }

        public GridCell Cell { get; private set; }

        public GridColumn Column { get; private set; }

        /// <summary>The editor that edits the cell (an instance of the column's EditorType).</summary>
        public object Editor { get; private set; }
    }

    public delegate void GridBeforeEditEventHandler(object sender, GridBeforeEditEventArgs e);
}

namespace Divelements.SandGrid.Specialized
{
    /// <summary>A cell with a typed value and a null state.</summary>
    public abstract class TypedGridCell : GridCell
    {
        public bool IsNull { get; set; }
    }

    public class GridIntegerCell : GridCell
    {
        protected override void SetValueCore(object value)
        {
            base.SetValueCore(value == null || value == DBNull.Value ? null : (object)Convert.ToInt32(value, CultureInfo.CurrentCulture));
        }
    }

    public class GridDecimalCell : GridCell
    {
        protected override void SetValueCore(object value)
        {
            base.SetValueCore(value == null || value == DBNull.Value ? null : (object)Convert.ToDecimal(value, CultureInfo.CurrentCulture));
        }
    }

    public class GridDoubleCell : GridCell
    {
        protected override void SetValueCore(object value)
        {
            base.SetValueCore(value == null || value == DBNull.Value ? null : (object)Convert.ToDouble(value, CultureInfo.CurrentCulture));
        }
    }

    public class GridDateTimeCell : GridCell
    {
        protected override void SetValueCore(object value)
        {
            base.SetValueCore(value == null || value == DBNull.Value ? null : (object)Convert.ToDateTime(value, CultureInfo.CurrentCulture));
        }
    }

    public class GridIntegerColumn : GridColumn
    {
        public GridIntegerColumn()
        {
            HorizontalAlignment = StringAlignment.Far;
        }
    }
}

namespace Divelements.SandGrid
{
    /// <summary>A display name and the value it stands for.</summary>
    public class NameValuePair
    {
        public NameValuePair(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>A drop-down editor for a cell: a list of name/value pairs.</summary>
    public class GridComboBoxEditor
    {
        public GridComboBoxEditor()
        {
            Items = new List<NameValuePair>();
        }

        public System.Windows.Forms.ComboBoxStyle DropDownStyle { get; set; }

        public List<NameValuePair> Items { get; private set; }

        public void Populate(NameValuePair[] values)
        {
            Items.Clear();
            Items.AddRange(values);
        }
    }
}
