/*
 * Modal picker for one document of a stream. Initialize fills the list and preselects an entry,
 * and Show reselects before opening the dialog. The OK button or a double-click closes it with OK,
 * and SelectedIndex then gives the chosen entry. Entries appear as their ToString text, "counter
 * (id)".
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxleRen.Odin.Xps.Controls
{
    /// <summary>
    /// Lets the user pick one document of a stream from its document index.
    /// </summary>
    public class DocumentSelectForm : Form
    {
        private readonly ListBox fList = new ListBox { Dock = DockStyle.Fill };

        public DocumentSelectForm()
        {
            Text = "Document";
            Width = 360;
            Height = 420;
            StartPosition = FormStartPosition.CenterParent;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(fList);
            Controls.Add(ok);
            AcceptButton = ok;
            // Setting DialogResult closes a modal form, so a double-click acts like pressing OK.
            fList.DoubleClick += (s, e) => { DialogResult = DialogResult.OK; };
        }

        public OdinStreamDocumentIndex SelectedIndex
        {
            // Null when nothing is selected.
            get { return fList.SelectedItem as OdinStreamDocumentIndex; }
        }

        public void Initialize(IList<OdinStreamDocumentIndex> documentIndex, OdinStreamDocumentIndex selectedIndex)
        {
            fList.Items.Clear();
            foreach (OdinStreamDocumentIndex entry in documentIndex)
            {
                fList.Items.Add(entry);
            }
            fList.SelectedItem = selectedIndex;
        }

        public DialogResult Show(OdinStreamDocumentIndex selectedIndex)
        {
            fList.SelectedItem = selectedIndex;
            return ShowDialog();
        }
    }
}
