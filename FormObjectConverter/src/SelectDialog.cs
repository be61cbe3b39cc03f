/*
 * Provides a fixed-size WinForms dialog for picking one value from a dictionary through a sorted
 * drop-down list, exposing the choice in selectedItem. OK stores the current selection and Cancel
 * stores the default value; each button also sets the dialog result. With no items, the list and
 * Cancel are hidden, so only OK remains and it yields the default.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FormObjectConverter
{
    /// <summary>
    /// This non-generic class supplies the type whose resources InitializeComponent loads for the
    /// generic dialog.
    /// </summary>
    abstract class SelectDialog
    {
        protected SelectDialog()
        {
        }
    }

    public class SelectDialog<TType> : System.Windows.Forms.Form
    {
        public TType selectedItem;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label label2;

        public SelectDialog(string title, string label1, string label2, System.Collections.Generic.Dictionary<string, TType> items)
        {
            InitializeComponent();

            // Items are displayed by their FullName property, and that text also drives the list's
            // sorting.
            comboBox1.DisplayMember = "FullName";

            Text = title;
            this.label1.Text = label1;
            this.label2.Text = label2;
            if (items != null && items.Count > 0)
            {
                foreach (TType t in items.Values)
                {
                    comboBox1.Items.Add(t);
                    // Because the list is sorted, index 0 is the first item in display order, not
                    // necessarily the first dictionary value.
                    comboBox1.SelectedIndex = 0;
                }
            }
            else
            {
                comboBox1.Visible = false;
                buttonCancel.Visible = false;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Visibility serves as the flag for whether any items were supplied.
            if (comboBox1.Visible == true)
            {
                selectedItem = (TType)comboBox1.SelectedItem;
            }
            else
            {
                selectedItem = default(TType);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            selectedItem = default(TType);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDialog));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Sorted = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // SelectDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
