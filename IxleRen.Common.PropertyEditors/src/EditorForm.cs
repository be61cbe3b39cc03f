using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// The dialog of the modal editors: their control above OK and Cancel.
	/// </summary>
	internal class EditorForm : Form
	{
		private readonly Button fOk;

		public EditorForm(string title, Control content)
		{
			Text = title;
			Size = new Size(520, 380);
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			fOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(fOk);
			content.Dock = DockStyle.Fill;
			Controls.Add(content);
			Controls.Add(buttons);
			AcceptButton = content is TextBox && ((TextBox)content).Multiline ? null : fOk;
			CancelButton = cancel;
		}

		/// <summary>
		/// Checks the input when OK is pressed; a false answer keeps the dialog open.
		/// </summary>
		public Func<bool> Validation { get; set; }

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK && Validation != null && !Validation())
			{
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}

		/// <summary>
		/// Shows the dialog through the property grid's editor service where there is one.
		/// </summary>
		public bool ShowFor(IServiceProvider provider)
		{
			var service = provider != null ? provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService : null;
			return (service != null ? service.ShowDialog(this) : ShowDialog()) == DialogResult.OK;
		}
	}
}
