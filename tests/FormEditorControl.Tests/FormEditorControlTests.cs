/*
 * Drives EditorControl the way a host does. Each test copies the sample folder into a unique
 * temporary folder, connects a FolderHost subclass and the control to each other, then loads and
 * starts the editor and picks its MainEditorForm out of the open forms. Dispose closes the editor
 * and then deletes the folder. TestHost replaces the host's Close with a counter, so a test can
 * see that closing the control calls back into the host.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FormEditorControl;
using FormEditorGUI;
using FormEditorHost;
using FormObjectClass;
using Xunit;

namespace FormEditorControl.Tests
{
    /// <summary>
    /// Runs the editor as the example host does, over a copy of its sample folder.
    /// </summary>
    public class FormEditorControlTests : IDisposable
    {
        private class TestHost : FolderHost
        {
            public int Closed;
            public TestHost(string folder) : base(folder) { }
            public override void Close() { Closed++; }
        }

        private readonly string folder = Path.Combine(Path.GetTempPath(), "FormEditorControlTests-" + Guid.NewGuid().ToString("N"));
        private readonly TestHost host;
        private readonly EditorControl editor;

        public FormEditorControlTests()
        {
            string sample = Path.Combine(Path.GetDirectoryName(typeof(FormEditorControlTests).Assembly.Location), "sample");
            foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                // The substring keeps each path relative to the sample folder, without its leading
                // separator, so subfolders are recreated under the temporary folder.
                string target = Path.Combine(folder, file.Substring(sample.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            host = new TestHost(folder);
            editor = new EditorControl(host);
            // The control is built from the host, and the host gets its reference to the control
            // only after that.
            host.Editor = editor;
        }

        public void Dispose()
        {
            // Runs after every test, including tests that already closed the editor themselves or
            // started a second, unloaded control.
            editor.closeEditor();
            Directory.Delete(folder, true);
        }

        private MainEditorForm Start(byte[] formXml)
        {
            // The form XML, field sets, views and textblocks all come from the host's folder.
            // Passing null form XML gives a new, empty form, as
            // NewFormStartsEmptyAndNoEditorStartsWithoutAForm shows.
            Assert.True(editor.loadForm(7, "intake", "3", folder, formXml, host.ReadFieldSets(), host.ReadViews(), "en", "form", host.getTextblocksXML()));
            Assert.True(editor.startEditor(7, folder + "/", "en", false, "", "form", new Rectangle[0]));
            // The editor that was just started is taken to be the last MainEditorForm among the
            // open forms.
            return Application.OpenForms.OfType<MainEditorForm>().Last();
        }

        [Fact]
        public void EditedFormIsSavedIntoTheFolderAndClosed()
        {
            MainEditorForm form = Start(host.ReadForm());
            Assert.Equal(form.Bounds, editor.GetWindowRect());
            // Dirty is set by hand so that SaveForm has something to write, and a successful save
            // clears it again.
            form.Dirty = true;
            Assert.True(form.SaveForm());
            Assert.False(form.Dirty);
            // used.txt lists the used field ids in order, with 102 appearing twice, then view 21,
            // and empty textblocks, forms and error entries.
            Assert.Equal("fields=101;102;103;104;102;201;105;203\nviews=21\ntextblocks=\nforms=\nerror=\n", File.ReadAllText(Path.Combine(folder, "used.txt")));
            Assert.Contains("Employee intake", File.ReadAllText(Path.Combine(folder, "form.xml")));

            Assert.True(editor.closeEditor());
            Assert.Equal(1, host.Closed);
        }

        [Fact]
        public void NewFormStartsEmptyAndNoEditorStartsWithoutAForm()
        {
            // A control on which loadForm was never called refuses to start and returns false.
            Assert.False(new EditorControl(host).startEditor(7, folder, "en", false, "", "form", null));
            MainEditorForm form = Start(null);
            TreeView tree = (TreeView)form.Controls.Find("treeViewForm", true)[0];
            // A new form's root node shows the name "intake" passed to loadForm and has no
            // children.
            Assert.Equal("Form: intake", tree.Nodes.Cast<TreeNode>().Single().Text);
            Assert.Empty(tree.Nodes[0].Nodes);
        }

        [Fact]
        public void TextblockPreviewsComeFromXmlOrZip()
        {
            MainEditorForm form = Start(host.ReadForm());
            // A plain textblock preview is a file written from the textblock's XML.
            string fromXml = form.PreviewTextblock(new SelectionObject(SelectionObject.SelectionTypes.textblock, "31", "Welcome", ""));
            Assert.Contains("<p>Your first day is <b>Monday</b>.</p>", File.ReadAllText(fromXml));

            // A textblock_image preview comes from a zip, and the file returned is named
            // preview.html.
            string fromZip = form.PreviewTextblock(new SelectionObject(SelectionObject.SelectionTypes.textblock_image, "32", "Terms", ""));
            Assert.EndsWith("preview.html", fromZip);
            Assert.Contains("Working hours are 9 to 5.", File.ReadAllText(fromZip));

            // An id with no textblock behind it gives an empty string instead of a path.
            Assert.Equal("", form.PreviewTextblock(new SelectionObject(SelectionObject.SelectionTypes.textblock, "99", "Missing", "")));
        }
    }
}
