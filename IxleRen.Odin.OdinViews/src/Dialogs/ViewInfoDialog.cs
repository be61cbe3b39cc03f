/*
 * Shows a read-only two-column grid of name and value pairs passed in through Populate, and
 * remembers its window position and size in the application settings between openings. Column
 * captions come from localized strings once InitializeComponent has created the columns.
 */
using Divelements.SandGrid.Rendering;
using IxleRen.Common.Utils;
using IxleRen.Odin.OdinViews.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IxleRen.Odin.OdinViews.Dialogs
{
    public partial class ViewInfoDialog : Form
    {
        public ViewInfoDialog()
        {
            Load += ViewInfoDialog_Load;
            FormClosing += ViewInfoDialog_FormClosing;

            InitializeComponent();
            SetColumnCaption();
        }

        private void SetColumnCaption()
        {
            columnName.HeaderText = SR.Name;
            columnValue.HeaderText = SR.Value;
        }

        private void ViewInfoDialog_Load(object sender, EventArgs e)
        {
            Point savedPosition = Settings.Default.ViewInfoDialogFormPosition;
            // A zero position or size counts as not saved and leaves the designer layout in place.
            if (!savedPosition.IsEmpty)
                Location = savedPosition;
            Size savedSize = Settings.Default.ViewInfoDialogFormFormSize;
            if (!savedSize.IsEmpty)
                Size = savedSize;
        }

        private void ViewInfoDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, so the last position and size are always the ones stored.
            Settings.Default.ViewInfoDialogFormPosition = Location;
            Settings.Default.ViewInfoDialogFormFormSize = Size;
            Settings.Default.Save();
        }

        public void Populate(List<GenericPair<string, string>> attributes)
        {
            // Clears existing rows first, so each call replaces the list. Each pair becomes one
            // row, with First as the name and Second as the value, in list order.
            fAttributeGrid.Rows.Clear();
            foreach (GenericPair<string, string> pair in attributes)
            {
                Divelements.SandGrid.GridRow row = new Divelements.SandGrid.GridRow(new string[]{pair.First, pair.Second});
                fAttributeGrid.Rows.Add(row);
            }
        }
    }
}
