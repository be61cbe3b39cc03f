using System.Collections.Generic;
using System.Windows.Forms;
using FormObjectClass;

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
    }
}
