using System.Windows.Forms;

namespace IxleRen.Common.Forms
{
    /// <summary>
    /// Asks the user for one line of text.
    /// </summary>
    public static class InputBox
    {
        /// <summary>Shows the prompt with value in a text box; on OK, value holds the text entered.</summary>
        public static DialogResult Show(string title, string prompt, ref string value)
        {
            using (Form form = new Form())
            {
                form.Text = title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ClientSize = new System.Drawing.Size(320, 100);
                Label label = new Label { Text = prompt, Left = 10, Top = 10, Width = 300 };
                // The text box starts with the value passed in.
                TextBox box = new TextBox { Text = value, Left = 10, Top = 35, Width = 300 };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 150, Top = 65 };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 235, Top = 65 };
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                // Enter presses OK and Escape presses Cancel; each button's DialogResult closes
                // the form.
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                DialogResult result = form.ShowDialog();
                // value only changes on OK; Cancel or closing the window keeps it.
                if (result == DialogResult.OK)
                {
                    value = box.Text;
                }
                return result;
            }
        }
    }
}
