/*
 * Modal dialog that edits a single text which may contain fields, using a TextWithFieldsBox given
 * the caller's field sets. The constructor loads the starting value into the box, and the
 * insert-field button adds fields through that box. On closing, the box's contents are read back
 * into savedText for getResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FormObjectClass;
using FormEditorGUI.Dialogs;

namespace FormEditorGUI
{
	public class DialogAskText : Form
	{
		Dictionary<String, FieldSet> fieldSets;
		StringWithFields savedText;

		System.ComponentModel.IContainer components = null;
		Button buttonCancel;
		Button buttonOK;
		Label labelText;
		TextWithFieldsBox textWithFieldsBox_Text;
		Button ButtonInsertField_Text;

		//Constructor override allowing caption, label, and text of textbox to be set
		public DialogAskText(string caption, string label, StringWithFields value, Dictionary<String, FieldSet> pFieldSets)
		{
			InitializeComponent();
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			
			fieldSets = pFieldSets;
			// The box receives the field sets before its contents are built from value.
			textWithFieldsBox_Text.Initialize(fieldSets);
			textWithFieldsBox_Text.BuildContentsFromStringWithFields(value);
			textWithFieldsBox_Text.Select();

			this.Text = caption;
			labelText.Text = label;
		}
		
		public StringWithFields getResult()
		{
			return savedText;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
            if (validateValues())
            {
                DialogResult = DialogResult.OK;
            }
		}

        private bool validateValues()
        {
            return (true);
        }

        private void ButtonInsertField_Text_Click(object sender, EventArgs e)
        {
            // The clicked button is handed to the box, which runs the field dialog and inserts the
            // result.
            textWithFieldsBox_Text.InsertFieldFromDialog(sender as Button);
        }

        private void DialogAskText_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Captured on every close, Cancel included, so the result only counts when
            // DialogResult is OK.
            savedText = textWithFieldsBox_Text.GetContentsAsStringWithFields();
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogAskText));
			this.buttonCancel = new Button();
			this.buttonOK = new Button();
			this.labelText = new Label();
			this.ButtonInsertField_Text = new Button();
			this.textWithFieldsBox_Text = new TextWithFieldsBox(this.components);
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			// 
			// labelText
			// 
			resources.ApplyResources(this.labelText, "labelText");
			this.labelText.Name = "labelText";
			// 
			// ButtonInsertField_Text
			// 
			resources.ApplyResources(this.ButtonInsertField_Text, "ButtonInsertField_Text");
			this.ButtonInsertField_Text.Name = "ButtonInsertField_Text";
			this.ButtonInsertField_Text.UseVisualStyleBackColor = true;
			this.ButtonInsertField_Text.Click += new EventHandler(this.ButtonInsertField_Text_Click);
			// 
			// textWithFieldsBox_Text
			// 
			this.textWithFieldsBox_Text.BackColor = SystemColors.Window;
			resources.ApplyResources(this.textWithFieldsBox_Text, "textWithFieldsBox_Text");
			this.textWithFieldsBox_Text.Name = "textWithFieldsBox_Text";
			// 
			// DialogAskText
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ControlBox = false;
			this.Controls.Add(this.textWithFieldsBox_Text);
			this.Controls.Add(this.ButtonInsertField_Text);
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "DialogAskText";
			this.FormClosing += new FormClosingEventHandler(this.DialogAskText_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
