/*
 * Shows stream statistics, OMR settings, printers with their virtual bins, forms, trays,
 * additional documents and images as an expandable tree in a fixed-size dialog whose three grid
 * columns cannot be edited. The constructor hooks the Load and FormClosing handlers, builds the
 * controls and sets the localized column headers. Callers then call Populate, which clears and
 * refills the grid on every call. The window position and size are read from user settings on
 * load, then written back and saved on close, so the dialog reopens where it was left.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using IxleRen.Odin.OdinViews.Properties;
using IxleRen.Odin.Omr;
using IxleRen.Odin.Stream;
using IxleRen.Odin.Utils;

namespace IxleRen.Odin.OdinViews.Dialogs
{
  /// <summary>
  /// The StreamInfoDialog.
  /// </summary>
  public class ViewStreamInfoDialog :
    Form
  {
    /// <summary>
    /// Designer components container.
    /// </summary>
    private IContainer components = null;
    /// <summary>
    /// attribute grid on dialog
    /// </summary>
    private Divelements.SandGrid.SandGrid attributeGrid;
    /// <summary>
    /// Its DialogResult is Cancel and it is also the form's CancelButton, so both a click and the
    /// Escape key close the dialog.
    /// </summary>
    private System.Windows.Forms.Button btOk;
    private Divelements.SandGrid.GridColumn nameColumn;
    private Divelements.SandGrid.GridColumn valueColumn;
    /// <summary>
    /// Third grid column, which auto-sizes to the displayed cells; in Populate only the virtual bin
    /// rows put a value in it.
    /// </summary>
    private Divelements.SandGrid.GridColumn gridColumn1;

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewStreamInfoDialog"/> class.
    /// </summary>
    public ViewStreamInfoDialog()
    {
      // Load fires only when the form is first shown, which comes after Populate if the caller
      // fills the grid before showing the dialog; the saved bounds then override the designer's
      // location and size.
      this.Load += new System.EventHandler(this.DialogLoad);
      this.FormClosing += new FormClosingEventHandler(this.DialogFormClosing);

      this.InitializeComponent();
      // Must run after InitializeComponent, because the column fields are still null before it and
      // setting their headers would throw NullReferenceException.
      this.SetColumnCaption();
    }

    #region Process

    /// <summary>
    /// Set the Texts, based on the language of the culture. (Texts from resx files)
    /// </summary>
    private void SetColumnCaption()
    {
      this.nameColumn.HeaderText = SR.Name;
      this.valueColumn.HeaderText = SR.Value;
    }

    #endregion

    #region Dialogs

    /// <summary>
    /// Fills the specified infos.
    /// </summary>
    /// <param name="infos">The infos.</param>
    /// <param name="omrSettings">The omr settings.</param> 
    public void Populate(OdinStreamInfo infos, OdinOmrSettings omrSettings)
    {
      // Clearing first means a repeated Populate call replaces the rows instead of appending a
      // second copy.
      this.attributeGrid.Rows.Clear();

      // create master data nodes
      this.attributeGrid.Rows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoStackId, infos.StackId.ToString() }));
      this.attributeGrid.Rows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoTotalStackEnvelopes, infos.TotalStackEnvelopes.ToString() }));
      this.attributeGrid.Rows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoTotalStackJobs, infos.TotalStackJobs.ToString() }));
      this.attributeGrid.Rows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoTotalStackPages, infos.TotalStackPages.ToString() }));
      this.attributeGrid.Rows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoTotalStackPapers, infos.TotalStackPapers.ToString() }));
      this.attributeGrid.Rows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoTotalAdditionalDocuments, infos.TotalAdditionalDocuments.ToString() }));
      this.attributeGrid.Rows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoTotalAdditionalPages, infos.TotalAdditionalPages.ToString() }));
      this.attributeGrid.Rows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoTimeStart, infos.TimeStart.ToString() }));
      this.attributeGrid.Rows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoTimeEnd, infos.TimeEnd.ToString() }));
      this.attributeGrid.Rows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoElapsedTime, infos.ElapsedTime.ToString() }));
      // With settings, OMR becomes one expandable row that shows infos.OmrType and has seven
      // nested geometry rows; without them, a single row shows "---". Only omrSettings is checked
      // for null, not infos.
      if (omrSettings != null)
      {
        var omr = new Divelements.SandGrid.GridRow(new string[] { SR.InfoOmr, infos.OmrType });
        omr.NestedRows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoXPos, omrSettings.PosX.ToString() }));
        omr.NestedRows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoYPos, omrSettings.PosY.ToString() }));
        omr.NestedRows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoLineCount, omrSettings.LineCount.ToString() }));
        omr.NestedRows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoLineLength, omrSettings.LineLength.ToString() }));
        omr.NestedRows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoLineHeight, omrSettings.LineHeight.ToString() }));
        omr.NestedRows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoGap, omrSettings.Gap.ToString() }));
        omr.NestedRows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoEdge, omrSettings.Edge.ToString() }));

        this.attributeGrid.Rows.Add(omr);
      }
      else
      {
        this.attributeGrid.Rows.Add(new Divelements.SandGrid.GridRow(new string[] { SR.InfoOmr, "---" }));
      }

      // The header count comes from infos.Printers, while the child rows come from the keys of
      // infos.VirtualBinList, so the count shown and the number of children come from different
      // collections.
      Divelements.SandGrid.GridRow printers = new Divelements.SandGrid.GridRow(new string[] { SR.InfoPrinter, infos.Printers.Count.ToString() });
      foreach (string printerName in infos.VirtualBinList.Keys)
      {
        VirtualBinList bins = infos.VirtualBinList[printerName];
        Divelements.SandGrid.GridRow printer = new Divelements.SandGrid.GridRow(new string[] { bins.PrinterName, bins.PhysicalName });
        foreach (string key in bins.Items.Keys)
        {
          VirtualBin value = bins[key];
          // Each bin row holds the bin key, the bin name and both ids in brackets; for example, an
          // XPS id of 3 and a Win32 id of 259 display as "[3 / 259]".
          printer.NestedRows.Add(new Divelements.SandGrid.GridRow(new string[] { key, value.Name, string.Format("[{0} / {1}]", value.XpsBinId, value.Win32BinId) }));
        }

        printers.NestedRows.Add(printer);
      }

      this.attributeGrid.Rows.Add(printers);

      Divelements.SandGrid.GridRow forms = new Divelements.SandGrid.GridRow(new string[] { SR.InfoForms, infos.Forms.Count.ToString() });
      foreach (string form in infos.Forms)
      {
        // Each form becomes a child row built from its name alone.
        forms.NestedRows.Add(new Divelements.SandGrid.GridRow(form));
      }

      this.attributeGrid.Rows.Add(forms);

      Divelements.SandGrid.GridRow trays = new Divelements.SandGrid.GridRow(new string[] { SR.InfoTrays, infos.Trays.Count.ToString() });
      foreach (string tray in infos.Trays)
      {
        trays.NestedRows.Add(new Divelements.SandGrid.GridRow(tray));
      }

      this.attributeGrid.Rows.Add(trays);

      Divelements.SandGrid.GridRow additionalDocuments = new Divelements.SandGrid.GridRow(new string[] { SR.InfoAdditionalDocuments, infos.AdditionalDocuments.Count.ToString() });
      // Numbers the child rows from 1 in enumeration order, so the third document is labelled "ID
      // 3"; the counter is reset before the images are numbered.
      int id = 1;
      foreach (string additionalDocument in infos.AdditionalDocuments)
      {
        additionalDocuments.NestedRows.Add(new Divelements.SandGrid.GridRow(new string[] { string.Format("ID {0}", id++), additionalDocument }));
      }

      this.attributeGrid.Rows.Add(additionalDocuments);

      Divelements.SandGrid.GridRow additionalImages = new Divelements.SandGrid.GridRow(new string[] { SR.InfoAdditionalImages, infos.Images.Count.ToString() });
      id = 1;
      foreach (string additionalImage in infos.Images)
      {
        additionalImages.NestedRows.Add(new Divelements.SandGrid.GridRow(new string[] { string.Format("ID {0}", id++), additionalImage }));
      }

      this.attributeGrid.Rows.Add(additionalImages);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Designer components are disposed only on an explicit Dispose, not on finalization;
      // base.Dispose still runs in both cases.
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion

    #region Windows

    /// <summary>
    /// Initializes the component.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewStreamInfoDialog));
      Divelements.SandGrid.Rendering.WindowsXPRenderer windowsXPRenderer1 = new Divelements.SandGrid.Rendering.WindowsXPRenderer();
      this.btOk = new System.Windows.Forms.Button();
      this.attributeGrid = new Divelements.SandGrid.SandGrid();
      this.nameColumn = new Divelements.SandGrid.GridColumn();
      this.valueColumn = new Divelements.SandGrid.GridColumn();
      this.gridColumn1 = new Divelements.SandGrid.GridColumn();
      this.SuspendLayout();
      // 
      // btOk
      // 
      this.btOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this.btOk, "btOk");
      this.btOk.Name = "btOk";
      this.btOk.UseVisualStyleBackColor = true;
      // 
      // attributeGrid
      // 
      this.attributeGrid.ColumnClickBehavior = Divelements.SandGrid.ColumnClickBehavior.None;
      this.attributeGrid.Columns.AddRange(new Divelements.SandGrid.GridColumn[] {
            this.nameColumn,
            this.valueColumn,
            this.gridColumn1});
      resources.ApplyResources(this.attributeGrid, "attributeGrid");
      this.attributeGrid.Name = "attributeGrid";
      this.attributeGrid.NullRepresentation = "";
      this.attributeGrid.Renderer = windowsXPRenderer1;
      this.attributeGrid.RowHighlightType = Divelements.SandGrid.RowHighlightType.Mouse;
      this.attributeGrid.ShowTreeButtons = true;
      // 
      // nameColumn
      // 
      this.nameColumn.AllowEditing = false;
      this.nameColumn.AllowReorder = false;
      resources.ApplyResources(this.nameColumn, "nameColumn");
      this.nameColumn.Width = 162;
      // 
      // valueColumn
      // 
      this.valueColumn.AllowEditing = false;
      this.valueColumn.AllowReorder = false;
      resources.ApplyResources(this.valueColumn, "valueColumn");
      this.valueColumn.Width = 224;
      // 
      // gridColumn1
      // 
      this.gridColumn1.AllowEditing = false;
      this.gridColumn1.AllowReorder = false;
      this.gridColumn1.AutoSize = Divelements.SandGrid.ColumnAutoSizeMode.DisplayedCells;
      this.gridColumn1.Width = 191;
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btOk;
      this.Controls.Add(this.attributeGrid);
      this.Controls.Add(this.btOk);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ViewStreamInfoDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);

    }

    #endregion

    #region Events

    private void DialogLoad(object sender, EventArgs e)
    {
      // Point.IsEmpty is true for (0, 0), so a saved position at exactly the top-left screen
      // corner counts as unset and the designer location is kept.
      System.Drawing.Point pos = IxleRen.Odin.OdinViews.Properties.Settings.Default.ViewStreamInfoDialogFormPosition;
      if (!pos.IsEmpty)
      {
        this.Location = pos;
      }

      System.Drawing.Size size = IxleRen.Odin.OdinViews.Properties.Settings.Default.ViewStreamInfoDialogFormSize;
      // An empty Size, meaning a zero width and height such as a never-saved setting, leaves the
      // designer size in place.
      if (!size.IsEmpty)
      {
        this.Size = size;
      }
    }

    /// <summary>
    /// Handler for the form closing event. Stores the user settings.
    /// </summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="e">Event arguments.</param>
    private void DialogFormClosing(object sender, FormClosingEventArgs e)
    {
      // Bounds are stored on every close, whatever the close reason, and Save writes them to the
      // user settings at once.
      IxleRen.Odin.OdinViews.Properties.Settings.Default.ViewStreamInfoDialogFormPosition = this.Location;
      IxleRen.Odin.OdinViews.Properties.Settings.Default.ViewStreamInfoDialogFormSize = this.Size;
      IxleRen.Odin.OdinViews.Properties.Settings.Default.Save();
    }

    #endregion
  }
}
