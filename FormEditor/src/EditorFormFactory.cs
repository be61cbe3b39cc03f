/*
 * Builds the editor's repository model from the host page's field sets and views, then loads and
 * starts an EditorControl and returns the editor window object read by reflection from the
 * control's private field myFormEditor. Both lookup tables are keyed case-insensitively by each
 * object's AsKey, so a later set or view with an equal key replaces an earlier one. If loadForm or
 * startEditor fails, CreateForm returns null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using FormEditorControl;

namespace FormEditor
{
    /// <summary>
    /// Loads the form into an EditorControl, starts the editor and hands back its window for the
    /// page to embed; the window is read from EditorControl's private field.
    /// </summary>
    public class EditorFormFactory
    {
        /// <summary>
        /// Holds the control of the last CreateForm call; each call replaces it.
        /// </summary>
        private EditorControl editor;

        public object CreateForm(ControlCallBackClass comInterface, FormInfo formInfo, string language, bool readOnly, bool isForm, FieldSet[] fieldSets, View[] views)
        {
            // The resource path ends with a directory separator, the help path does not.
            string resourceDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources") + System.IO.Path.DirectorySeparatorChar;
            string helpDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");
            // isForm true gives "smart", false gives "form"; the same string goes to both loadForm
            // and startEditor.
            string type = isForm ? "smart" : "form";

            Dictionary<string, FormObjectClass.FieldSet> sets = new Dictionary<string, FormObjectClass.FieldSet>(StringComparer.OrdinalIgnoreCase);
            foreach (FieldSet set in fieldSets)
            {
                FormObjectClass.FieldSet fieldSet = new FormObjectClass.FieldSet(set.Id, set.Name, set.Description, set.Project);
                foreach (Field field in set.Fields)
                    fieldSet.addField(field.Id, field.Name, field.Description, true);
                sets[fieldSet.AsKey] = fieldSet;
            }
            Dictionary<string, FormObjectClass.View> viewList = new Dictionary<string, FormObjectClass.View>(StringComparer.OrdinalIgnoreCase);
            foreach (View v in views)
            {
                FormObjectClass.View view = new FormObjectClass.View(v.Id, v.Name, v.Description, v.Project);
                foreach (TextBlock t in v.TextBlocks)
                    view.addTextblock(new FormObjectClass.Textblock(t.Id, t.Name, t.Description, t.Project));
                viewList[view.AsKey] = view;
            }

            editor = new EditorControl(comInterface);
            // loadForm must succeed before startEditor runs, and it also gets the text block XML
            // fetched through the callback object.
            if (!editor.loadForm(formInfo.Id, formInfo.Name, formInfo.Revision, "", formInfo.Xml, sets, viewList, language, type, comInterface.getTextblocksXML()))
                return null;
            if (!editor.startEditor(formInfo.Id, resourceDir, language, readOnly, helpDir, type, new Rectangle[0]))
                return null;
            // The field name and binding flags must match a private instance field of
            // EditorControl; the object that field holds after startEditor is handed back to the
            // page.
            return editor.GetType().GetField("myFormEditor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
        }
    }
}
