/*
 * Wraps a single check box, laid out from resources, and exposes its checked state and its
 * visibility as properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FormEditorGUI.Dialogs.Component {
  public class ReadOnly_Required : UserControl {
    private IContainer components;
    private CheckBox checkBoxReadOnly;
    private bool myReadonlyVisible = true;
    public ReadOnly_Required() {
      InitializeComponent();
      
    }
    
    #region Properties
    public bool ReadOnly_Checked {
      get { return this.checkBoxReadOnly.Checked; }
      set { this.checkBoxReadOnly.Checked = value; }
    }

    public bool ReadOnly_Visible {
      get { return myReadonlyVisible; }
      set {
        // The requested visibility is also kept in the field and reapplied on Load, because a
        // child's Visible reads false while its parent is not shown.
        this.checkBoxReadOnly.Visible = value;
        myReadonlyVisible = value;
      }
    }

    #endregion Properties
    #region Events
    
    private void ReadOnly_Required_Load(object sender, EventArgs e) {
      this.checkBoxReadOnly.Visible = myReadonlyVisible;
    }
    #endregion Events

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ReadOnly_Required));
      this.checkBoxReadOnly = new CheckBox();
      this.SuspendLayout();
      // 
      // checkBoxReadOnly
      // 
      this.checkBoxReadOnly.AccessibleDescription = null;
      this.checkBoxReadOnly.AccessibleName = null;
      resources.ApplyResources(this.checkBoxReadOnly, "checkBoxReadOnly");
      this.checkBoxReadOnly.BackgroundImage = null;
      this.checkBoxReadOnly.Name = "checkBoxReadOnly";
      this.checkBoxReadOnly.UseVisualStyleBackColor = true;
      // 
      // ReadOnly_Required
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.Controls.Add(this.checkBoxReadOnly);
      this.Font = null;
      this.Name = "ReadOnly_Required";
      this.Load += new EventHandler(this.ReadOnly_Required_Load);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
