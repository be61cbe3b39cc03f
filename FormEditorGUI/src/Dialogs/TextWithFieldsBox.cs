/*
 * Converts between a StringWithFields, which is a mix of plain strings and Field objects, and
 * editable text in which each field appears as its full name in square brackets.
 * BuildContentsFromStringWithFields writes that text. GetContentsAsStringWithFields parses it back
 * with FieldPattern, looking names up in the sets given to Initialize. Initialize must therefore
 * run before reading back, or no bracket becomes a field. InsertFieldFromDialog types a bracketed
 * name at the caret, so it reads back as a field.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FormObjectClass;

namespace FormEditorGUI.Dialogs
{
    /// <summary>
    /// A rich text box holding text with fields; a field shows as "[Set.Name]" and is read back as
    /// a field when its set holds it.
    /// </summary>
    public class TextWithFieldsBox : RichTextBox
    {
        /// <summary>
        /// Group 1 is the set name, which runs up to the first dot and holds no brackets or dots.
        /// Group 2 is the rest up to the closing bracket and may hold dots, so "[A.b.c]" gives set
        /// "A" and field "b.c".
        /// </summary>
        private static readonly Regex FieldPattern = new Regex(@"\[([^\[\]\.]+)\.([^\[\]]+)\]");
        private Dictionary<string, FieldSet> myFieldSets;

        public TextWithFieldsBox(IContainer container)
        {
            // Registering with the container lets it dispose this box together with its other
            // components.
            container.Add(this);
        }

        public void Initialize(Dictionary<string, FieldSet> pFieldSets)
        {
            myFieldSets = pFieldSets;
        }

        public void BuildContentsFromStringWithFields(StringWithFields pText)
        {
            string text = "";
            // A null text gives an empty box; elements that are neither Field nor string are
            // dropped.
            if (pText != null)
            {
                foreach (object o in pText.Elements)
                {
                    if (o is Field)
                        text += "[" + (o as Field).FullName + "]";
                    else if (o is string)
                        text += o as string;
                }
            }
            Text = text;
        }

        public StringWithFields GetContentsAsStringWithFields()
        {
            StringWithFields result = new StringWithFields();
            // pos is where the text not yet taken into the result begins; it moves only past
            // brackets that resolved to a field.
            int pos = 0;
            foreach (Match m in FieldPattern.Matches(Text))
            {
                Field field = null;
                if (myFieldSets != null && myFieldSets.ContainsKey(m.Groups[1].Value))
                    field = myFieldSets[m.Groups[1].Value].getField(m.Groups[2].Value);
                // A bracket whose set or field is unknown is skipped without moving pos, so its
                // text stays literal inside the next string chunk. For example, "x [S.f] y" with S
                // holding f gives "x ", the field, " y".
                if (field == null)
                    continue;
                if (m.Index > pos)
                    result.AddString(Text.Substring(pos, m.Index - pos));
                result.AddField(field);
                pos = m.Index + m.Length;
            }
            // The tail is added when text remains after the last field, or when no field matched
            // at all, so an empty box still yields one empty string; text ending in a field adds
            // no tail.
            if (pos < Text.Length || pos == 0)
                result.AddString(Text.Substring(pos));
            return result;
        }

        /// <summary>
        /// Lets the user pick one of the fields and inserts it at the caret.
        /// </summary>
        public void InsertFieldFromDialog(Button pButton)
        {
            if (ReadOnly)
                return;
            // The dialog's owner is the button's form, or none when no button is given.
            Field field = DialogHelper.SelectField(pButton == null ? null : pButton.FindForm(), myFieldSets, Properties.Resources.DIALOG_insert_field_title, Properties.Resources.DIALOG_insert_field_label);
            if (field != null)
            {
                SelectedText = "[" + field.FullName + "]";
            }
            // Gives the focus back to the box after the dialog.
            Select();
        }
    }
}
