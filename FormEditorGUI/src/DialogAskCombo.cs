/*
 * Modal dialog that asks for one answer, either typed into a text box or picked from a drop-down
 * list of fixed answers, and returns it as a StringWithFields. The constructor shows one of the
 * two controls and hides and disables the other. OK sets DialogResult to close the form. The
 * FormClosing handler then copies the visible control's value into savedText, which getResult
 * returns.
 */
using System;
using System.Windows.Forms;

using FormObjectClass;

namespace FormEditorGUI
{
	public class DialogAskCombo : Form
	{
		StringWithFields savedText;
		bool answer_is_combo;

		System.ComponentModel.IContainer components = null;
		Button buttonOK;
		Button buttonCancel;
		Label labelText;
		ComboBox comboBoxAnswers;
		TextBox textBoxAnswer;

		//Constructor override allowing caption, label, and text of textbox to be set
		public DialogAskCombo(string caption, string label, StringWithFields value, 
                              bool answeriscombo, StringWithFields[] answers)
		{
			InitializeComponent();
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;

			answer_is_combo = answeriscombo;
			
			if (answer_is_combo)
			{
				textBoxAnswer.Visible = false;
				textBoxAnswer.Enabled = false;
				comboBoxAnswers.Visible = true;
				comboBoxAnswers.Enabled = true;
				if (answers.Length > 0)
				{
					foreach (StringWithFields s in answers)
                    {
                        // Answers that contain fields are left out of the list, so only plain text
                        // can be picked.
                        if (! s.ContainsFields())
                        {
						    comboBoxAnswers.Items.Add(s.ToString());
                        }
					}
				}
				// Index 0 is set first as the default when there is an entry. The Text assignment then
				// selects the entry matching value.
				if (comboBoxAnswers.Items.Count > 0)
					comboBoxAnswers.SelectedIndex = 0;
				comboBoxAnswers.Text = value.ToString();
				comboBoxAnswers.Select();
			} 
			else 
			{
			
				comboBoxAnswers.Visible = false;
				comboBoxAnswers.Enabled = false;
				textBoxAnswer.Visible = true;
				textBoxAnswer.Enabled = true;
				textBoxAnswer.Text = value.ToString();
				textBoxAnswer.Select();
			}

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
                // Setting DialogResult closes the modal form; validateValues returns true for any
                // input, so OK always closes.
                DialogResult = DialogResult.OK;
            }
		}

        private bool validateValues()
        {
            return (true);
        }

        private void DialogAskCombo_FormClosing(object sender, FormClosingEventArgs e)
        {
 			if (answer_is_combo)
			{
				// The list style is DropDownList, so only SelectedItem counts; with nothing
				// selected, Convert.ToString gives an empty string. This runs on every close,
				// Cancel too, so callers should check DialogResult before using getResult.
				savedText = new StringWithFields(Convert.ToString(comboBoxAnswers.SelectedItem));
			} else {
				savedText = new StringWithFields(textBoxAnswer.Text);
			}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogAskCombo));
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.labelText = new Label();
			this.comboBoxAnswers = new ComboBox();
			this.textBoxAnswer = new TextBox();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// labelText
			// 
			resources.ApplyResources(this.labelText, "labelText");
			this.labelText.Name = "labelText";
			// 
			// comboBoxAnswers
			// 
			this.comboBoxAnswers.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxAnswers.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxAnswers, "comboBoxAnswers");
			this.comboBoxAnswers.Name = "comboBoxAnswers";
			// 
			// textBoxAnswer
			// 
			resources.ApplyResources(this.textBoxAnswer, "textBoxAnswer");
			this.textBoxAnswer.Name = "textBoxAnswer";
			// 
			// DialogAskCombo
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ControlBox = false;
			this.Controls.Add(this.textBoxAnswer);
			this.Controls.Add(this.comboBoxAnswers);
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "DialogAskCombo";
			this.FormClosing += new FormClosingEventHandler(this.DialogAskCombo_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
