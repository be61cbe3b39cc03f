/*
 * Lets the user choose which columns of a SandGrid are sorted, in which direction and in what
 * order. ShowDialog fills the inner grid with one row per column, with the already sorted columns
 * first and the rest marked as unsorted, then shows the form modally. While the form is open, the
 * Up and Down buttons move the selected row, and UpdateButtons enables each button only where that
 * move is possible. The sort cell is edited through a drop-down that BeforeEdit fills. On OK the
 * rows are read back through ColumnsAndSortDirection and each column of the target grid gets its
 * new direction, while the window position and size are kept in the application settings.
 */
using Divelements.SandGrid;
using IxleRen.Common.Foundation;
using IxleRen.Common.Resources;
using IxleRen.Odin.OdinViews.GridDataObjects;
using IxleRen.Odin.OdinViews.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxleRen.Odin.OdinViews.Dialogs
{
    public partial class ViewGridSortColumnsDialog : Form
    {
        /// <summary>
        /// The grid whose columns are being sorted; ShowDialog sets it and reads it again after the
        /// dialog closes.
        /// </summary>
        SandGrid fGrid;

        public ViewGridSortColumnsDialog()
        {
            // Handlers are attached before InitializeComponent, but captions and the editor type
            // are set after it, because the grid columns only exist once it has run.
            Load += ViewGridSortColumnsDialog_Load;
            FormClosing += ViewGridSortColumnsDialog_FormClosing;

            InitializeComponent();
            SetColumnCaption();

            // Makes the sort cell use a combo box editor, which gridDBColumns_BeforeEdit relies on
            // when it casts e.Editor.
            gridColumnSort.EditorType = typeof(GridComboBoxEditor);

            buttonUp.Image = GlobalImageList.GetImage(ImageListType.Form, ImageConstants.Arrow_Up_Blue);
            buttonDown.Image = GlobalImageList.GetImage(ImageListType.Form, ImageConstants.Arrow_Down_Blue);
        }

        private void SetColumnCaption()
        {
            gridColumnName.HeaderText = SR.Name;
            gridColumnSort.HeaderText = SR.Sorting;
        }

        private void ViewGridSortColumnsDialog_Load(object sender, EventArgs e)
        {
            // An empty Point or Size (both parts zero) counts as nothing saved, so the designer's
            // location and size are kept.
            Point savedPosition = Settings.Default.ViewGridSortColumnsDialogFormPosition;
            if (!savedPosition.IsEmpty)
                Location = savedPosition;
            Size savedSize = Settings.Default.ViewGridSortColumnsDialgFormSize;
            if (!savedSize.IsEmpty)
                Size = savedSize;
        }

        private void ViewGridSortColumnsDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Runs on every close, whether by OK, Cancel or the title bar button.
            Settings.Default.ViewGridSortColumnsDialogFormPosition = Location;
            Settings.Default.ViewGridSortColumnsDialgFormSize = Size;
            Settings.Default.Save();
        }

        void gridDBColumns_BeforeEdit(object sender, GridBeforeEditEventArgs e)
        {
            if (e.Column == gridColumnSort)
            {
                //Need to Cast to new combobox editor
                var gridComboBoxEditor = e.Editor as GridComboBoxEditor;
                // DropDownList allows no free text, so the cell only holds one of the three
                // strings that ColumnsAndSortDirection parses. The list is rebuilt at the start of
                // every edit, and each entry uses the same localized text as both name and value.
                gridComboBoxEditor.DropDownStyle = ComboBoxStyle.DropDownList;
                NameValuePair[] valueList = new NameValuePair[3];
                valueList[0] = new NameValuePair(SR.SortNone, SR.SortNone);
                valueList[1] = new NameValuePair(SR.SortAscending, SR.SortAscending);
                valueList[2] = new NameValuePair(SR.SortDescending, SR.SortDescending);

                gridComboBoxEditor.Populate(valueList);
            }
        }

        void buttonUp_Click(object sender, EventArgs e)
        {
            if (gridDBColumns.SelectedElementCount == 0)
                return;

            // Selection works per cell, so the selected element may be a cell rather than a row;
            // in that case its parent row is used.
            GridRow row = gridDBColumns.SelectedElements[0] as GridRow;
            if (row == null)
                row = ((GridCell)gridDBColumns.SelectedElements[0]).ParentRow;

            int index = row.IndexInGrid;
            if (index == 0)
                return;

            // Inserting the row one place earlier moves it up, and selecting it again makes the
            // buttons follow the moved row.
            gridDBColumns.Rows.Insert(index - 1, row);
            gridDBColumns.SelectElement(row);

            UpdateButtons();
        }

        void buttonDown_Click(object sender, EventArgs e)
        {
            if (gridDBColumns.SelectedElementCount == 0)
                return;

            GridRow row = gridDBColumns.SelectedElements[0] as GridRow;
            if (row == null)
                row = ((GridCell)gridDBColumns.SelectedElements[0]).ParentRow;

            // Example: with three rows and the last one selected, IndexInGrid is 2 and index
            // becomes 3, which is not less than 3, so nothing moves but the buttons are still
            // refreshed.
            int index = row.IndexInGrid + 1;
            if (index < gridDBColumns.Rows.Count)
            {
                gridDBColumns.Rows.Insert(index, row);
                gridDBColumns.SelectElement(row);
            }

            UpdateButtons();
        }

        private void gridDBColumns_SelectionChanged(object sender, Divelements.SandGrid.SelectionChangedEventArgs e)
        {
            // UpdateButtons returns early on an empty selection, so both buttons are disabled here
            // instead.
            if (gridDBColumns.SelectedElementCount == 0)
            {
                buttonUp.Enabled = false;
                buttonDown.Enabled = false;
                return;
            }

            UpdateButtons();
        }

        private void UpdateButtons()
        {
            if (gridDBColumns.SelectedElementCount == 0)
                return;

            GridRow row = gridDBColumns.SelectedElements[0] as GridRow;
            if (row == null)
                row = ((GridCell)gridDBColumns.SelectedElements[0]).ParentRow;

            int index = row.IndexInGrid;

            // Example: with four rows and the selected row at index 3, Up is enabled and Down is
            // disabled, because 3 + 1 is not less than 4.
            buttonUp.Enabled = (index > 0);
            buttonDown.Enabled = (index + 1) < gridDBColumns.Rows.Count;
        }
        public DialogResult ShowDialog(SandGrid grid, Dictionary<GridColumn, ListSortDirection> columnsAndSortDir)
        {
            fGrid = grid;

            // Columns that are already sorted are listed first, in the dictionary's enumeration
            // order, which gives the starting row order.
            foreach (KeyValuePair<GridColumn, System.ComponentModel.ListSortDirection> sortColumn in columnsAndSortDir)
            {
                // Any direction other than Ascending is shown as descending.
                string oDirection = sortColumn.Value == ListSortDirection.Ascending ? SR.SortAscending : SR.SortDescending;

                // The row text is the header followed by the upper-cased data property name; for
                // example, header Price with property price gives Price (PRICE). The Tag keeps the
                // column itself so it can be read back.
                GridRow row = new GridRow(new string[]{String.Format("{0} ({1})", sortColumn.Key.HeaderText, sortColumn.Key.DataPropertyName.ToUpper()), oDirection});
                row.Tag = sortColumn.Key;
                gridDBColumns.Rows.Add(row);
            }

            for (int i = 0; i < fGrid.Columns.Count; i++)
            {
                GridColumn column = fGrid.Columns[i];
                // Skipping columns already in the dictionary gives each column only one row, which
                // keeps the keys unique when ColumnsAndSortDirection adds them.
                if (!columnsAndSortDir.ContainsKey(column))
                {
                    GridRow row = new GridRow(new string[]{String.Format("{0} ({1})", column.HeaderText, column.DataPropertyName.ToUpper()), SR.SortNone});
                    row.Tag = column;
                    gridDBColumns.Rows.Add(row);
                }
            }
            
            // Runs the form modally through the base Form.ShowDialog. The target grid is changed
            // only when the result is OK.
            DialogResult dlgRresult = base.ShowDialog();
            if (dlgRresult == DialogResult.OK)
            {
                
                grid.SortColumn = null;
                var columnsAndSortDirection = ColumnsAndSortDirection;
                // The foreach casts each column to SortGridColumn, so every column of the grid
                // must be of that type. Columns missing from the result get SortOrder.None. Only
                // each column's direction is set here; the chosen row order is available through
                // ColumnsAndSortDirection, SortColumns and SortDirection.
                foreach (SortGridColumn column in fGrid.Columns)
                {
                    if (columnsAndSortDirection.ContainsKey(column))
                    {
                        if (columnsAndSortDirection[column] == ListSortDirection.Ascending)
                        {
                            column.SortDirection = SortOrder.Ascending;
                        }
                        else
                        {
                            column.SortDirection = SortOrder.Descending;
                        }
                    }
                    else
                        column.SortDirection = SortOrder.None;
                }
            }

            return dlgRresult;
        }

        public Dictionary<GridColumn, System.ComponentModel.ListSortDirection> ColumnsAndSortDirection
        {
            get
            {
                Dictionary<GridColumn, System.ComponentModel.ListSortDirection> columnsAndSortDirection = new Dictionary<GridColumn, System.ComponentModel.ListSortDirection>();
                // Rows are read top to bottom and added in that order. Rows whose sort cell
                // matches SortNone, ignoring case, are left out. Any other text that is not the
                // ascending string is read as descending.
                for (int i = 0; i < gridDBColumns.Rows.Count; i++)
                {
                    GridRow row = gridDBColumns.Rows[i];
                    string sortDir = (string)row.Cells[1].GetValue();
                    if (String.Compare(sortDir, SR.SortNone, true) != 0)
                    {
                        ListSortDirection oDirection = String.Compare(sortDir, SR.SortAscending, true) == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending;
                        columnsAndSortDirection.Add((GridColumn)row.Tag, oDirection);
                    }
                }
                return columnsAndSortDirection;
            }
        }
        public GridColumn[] SortColumns
        {
            get
            {
                Dictionary<GridColumn, System.ComponentModel.ListSortDirection> columnsAndSortDir = ColumnsAndSortDirection;
                GridColumn[] columns = new GridColumn[columnsAndSortDir.Count];
                // Built from a fresh ColumnsAndSortDirection on each call. A Dictionary lists Keys
                // and Values in the same order, so entry i here matches entry i of SortDirection.
                columnsAndSortDir.Keys.CopyTo(columns, 0);
                return columns;
            }
        }

        public ListSortDirection[] SortDirection
        {
            get
            {
                Dictionary<GridColumn, System.ComponentModel.ListSortDirection> columnsAndSortDir = ColumnsAndSortDirection;
                ListSortDirection[] sortDirection = new ListSortDirection[columnsAndSortDir.Count];
                columnsAndSortDir.Values.CopyTo(sortDirection, 0);
                return sortDirection;
            }
        }
    }
}
