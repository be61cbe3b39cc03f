using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IxleRen.Common.Types;

namespace IxleRen.Common.ManualVariablesEditor
{
    /// <summary>
    /// Dialog that asks for the values of a DocumentDataItem's manual variables: one labelled text
    /// box per variable, filled with its value; OK writes the texts back to the variables.
    /// </summary>
    public class ManualVariablesEditor : IDisposable
    {
        /// <summary>
        /// Becomes the dialog owner only if it implements IWin32Window; otherwise ShowDialog is
        /// passed null.
        /// </summary>
        private readonly object fOwner;
        private DocumentDataItem fItem;
        private Form fForm;

        public ManualVariablesEditor(object owner)
        {
            fOwner = owner;
        }

        public void SetDocumentDataItem(DocumentDataItem item)
        {
            fItem = item;
        }

        /// <summary>
        /// SetDocumentDataItem must be called first, because fItem is read without a null check.
        /// Each call builds a new form.
        /// </summary>
        public DialogResult ShowModal(string title)
        {
            fForm = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false };
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            List<KeyValuePair<ManualVariableItem, TextBox>> boxes = new List<KeyValuePair<ManualVariableItem, TextBox>>();
            // Labels and text boxes alternate in the two-column table, giving one row per
            // variable. An empty list leaves only the buttons.
            foreach (ManualVariableItem variable in fItem.ManualVariableList)
            {
                // Uses Name when Title is null or empty.
                table.Controls.Add(new Label { Text = string.IsNullOrEmpty(variable.Title) ? variable.Name : variable.Title, AutoSize = true, Anchor = AnchorStyles.Left });
                TextBox box = new TextBox { Text = variable.Value, Width = 220 };
                table.Controls.Add(box);
                boxes.Add(new KeyValuePair<ManualVariableItem, TextBox>(variable, box));
            }
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            table.Controls.Add(ok);
            table.Controls.Add(cancel);
            fForm.Controls.Add(table);
            fForm.AcceptButton = ok;
            fForm.CancelButton = cancel;
            fForm.AutoSize = true;
            fForm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            DialogResult result = fForm.ShowDialog(fOwner as IWin32Window);
            // Values are written back only on OK; Cancel or closing the dialog leaves the
            // variables unchanged.
            if (result == DialogResult.OK)
            {
                foreach (KeyValuePair<ManualVariableItem, TextBox> pair in boxes)
                {
                    pair.Key.Value = pair.Value.Text;
                }
            }
            return result;
        }

        /// <summary>
        /// A second call does nothing, because fForm is cleared after it is disposed.
        /// </summary>
        public void Dispose()
        {
            if (fForm != null)
            {
                fForm.Dispose();
                fForm = null;
            }
        }
    }
}
