using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FormObjectClass;
using FormObjectConverter;

namespace FormEditorGUI.Dialogs
{
    /// <summary>
    /// Helpers shared by the question dialogs.
    /// </summary>
    public static class DialogHelper
    {
        /// <summary>
        /// Adds every field of every set as an item; with qualified the items show as "Set.Name".
        /// </summary>
        public static void AddFieldsToComboBox(ComboBox comboBox, Dictionary<string, FieldSet> pFieldSets, bool qualified)
        {
            if (pFieldSets == null)
                return;
            comboBox.DisplayMember = qualified ? "FullName" : "";
            foreach (FieldSet set in pFieldSets.Values)
                foreach (Field field in set.Fields)
                    comboBox.Items.Add(field);
        }

        /// <summary>
        /// Makes every input below the given control read-only or disabled; labels, panels and tab
        /// pages stay as they are so the values can still be read.
        /// </summary>
        public static void SetReadOnly(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is TextBoxBase)
                    (control as TextBoxBase).ReadOnly = true;
                else if (control is ButtonBase || control is ComboBox || control is DateTimePicker || control is ListControl)
                    control.Enabled = false;
                else
                    SetReadOnly(control);
            }
        }

        /// <summary>
        /// Lets the user pick one field of all the sets; returns null when none was picked.
        /// </summary>
        public static Field SelectField(IWin32Window owner, Dictionary<string, FieldSet> pFieldSets, string title, string label)
        {
            Dictionary<string, Field> allFields = new Dictionary<string, Field>();
            if (pFieldSets != null)
                foreach (FieldSet set in pFieldSets.Values)
                    foreach (Field field in set.Fields)
                        allFields[field.FullName] = field;
            SelectDialog<Field> dialog = new SelectDialog<Field>(title, label, "", allFields);
            return dialog.ShowDialog(owner) == DialogResult.OK ? dialog.selectedItem : null;
        }

        /// <summary>
        /// Makes a fixed dialog of the given size with OK and Cancel at its bottom right; Cancel
        /// closes it, what OK does is left to the caller.
        /// </summary>
        public static void InitializeDialog(Form dialog, string title, Size clientSize, Button buttonOK, Button buttonCancel)
        {
            dialog.Text = title;
            dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
            dialog.MinimizeBox = dialog.MaximizeBox = false;
            dialog.StartPosition = FormStartPosition.CenterParent;
            dialog.ClientSize = clientSize;
            buttonOK.Text = Properties.Resources.BUTTON_OK;
            buttonOK.SetBounds(clientSize.Width - 176, clientSize.Height - 34, 75, 24);
            buttonCancel.Text = Properties.Resources.BUTTON_Cancel;
            buttonCancel.SetBounds(clientSize.Width - 95, clientSize.Height - 34, 75, 24);
            buttonCancel.DialogResult = DialogResult.Cancel;
            dialog.AcceptButton = buttonOK;
            dialog.CancelButton = buttonCancel;
            dialog.Controls.AddRange(new Control[] { buttonOK, buttonCancel });
        }
    }
}
