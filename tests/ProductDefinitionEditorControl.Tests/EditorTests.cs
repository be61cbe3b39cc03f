/*
 * Drives the whole editor end to end on a private copy of the sample folder that sits beside the
 * test assembly. Each test instance copies the samples into a fresh temp folder. Open then calls
 * CollectDataStructure, loadProductDefinitions and startEditor in that order, passing the results
 * of each on to the next, and takes the private main form by reflection. Tests select tree nodes
 * and press toolbar buttons found by name. They then check the saved XML, the used-lists file, the
 * preview output or the model read back on reopening. Dispose frees the form and deletes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ProductDefinitionEditorControl;
using ProductDefinitionEditorGui;
using ProductDefinitionEditorHost;
using ProductDefinitionObjectClass;
using Xunit;

namespace ProductDefinitionEditorControl.Tests
{
    public class EditorTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder per test instance keeps tests from seeing each other's saved files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ProductDefinitionEditor.Tests." + Guid.NewGuid().ToString("N"));
        private EditorControl editor;
        private MainProductDefinitionEditorForm form;

        public EditorTests()
        {
            string sample = Path.Combine(Path.GetDirectoryName(typeof(EditorTests).Assembly.Location), "sample");
            foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                // Substring(sample.Length + 1) drops the sample folder and the separator after it,
                // so "…/sample/productdefinitions/x.xml" lands at
                // "folder/productdefinitions/x.xml".
                string target = Path.Combine(folder, file.Substring(sample.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        public void Dispose()
        {
            // Disposed, not closed: closing tells the host, and the example host then ends the
            // thread's message loops.
            if (form != null)
            {
                form.Dispose();
            }
            // Recursive delete of everything the test wrote; runs after the form is disposed.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Opens the definition as the example host does.
        /// </summary>
        private void Open(string definition, bool readOnly = false)
        {
            Host host = new Host(folder, definition);
            editor = new EditorControl(host);
            string name, id;
            byte[] dataInputXml = null;
            TreeNodeCollection fields = null;
            // CollectDataStructure fills name, id, dataInputXml and fields, which the two calls
            // below take in again.
            TreeNodeCollection dataInput = editor.CollectDataStructure(out name, ref dataInputXml, out id, "en", true, ref fields, host.getFieldsXML());
            // xml is null when no definition file exists yet, and startEditor is told so through
            // the xml == null argument.
            byte[] xml = File.Exists(host.DefinitionFile) ? File.ReadAllBytes(host.DefinitionFile) : null;
            // Both calls report success as true; a false return fails the test here instead of at
            // a later Find.
            Assert.True(editor.loadProductDefinitions(1, definition, "1", folder, xml, "en", host.getTextblocksXML(), host.getQFormsXML(), host.getViewsXML(), ref fields, true, true));
            Assert.True(editor.startEditor(1, folder, "en", readOnly, "", "", new System.Drawing.Rectangle[0], xml == null, true, true, ref dataInputXml, name, id, ref dataInput));
            // The main form is held in the private field myProductDefinitionEditor; renaming that
            // field breaks every test here.
            form = (MainProductDefinitionEditorForm)typeof(EditorControl).GetField("myProductDefinitionEditor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
        }

        /// <summary>
        /// Recursive search by Name over the current form, cast to the requested type; throws if
        /// nothing matches.
        /// </summary>
        private T Find<T>(string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Toolbar items are looked up by their Name in the "toolStrip" item collection, and
        /// PerformClick runs the same handler a click would.
        /// </summary>
        private void Click(string button)
        {
            Find<ToolStrip>("toolStrip").Items[button].PerformClick();
        }

        /// <summary>
        /// Depth-first, parent before children, matching a prefix of the node text, so "Textblock:
        /// Terms" finds a node whose text only starts so; returns the first hit in tree order or
        /// null.
        /// </summary>
        private static TreeNode Node(TreeNodeCollection nodes, string text)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Text.StartsWith(text))
                    return node;
                TreeNode found = Node(node.Nodes, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void Select(string tree, string text)
        {
            TreeView view = Find<TreeView>(tree);
            // A null match clears the selection and the assert stops the test before it acts on
            // nothing.
            view.SelectedNode = Node(view.Nodes, text);
            Assert.NotNull(view.SelectedNode);
        }

        private ElementProductDefinition Definition
        {
            // The model is read from the Tag of the definition tree's first root node.
            get { return (ElementProductDefinition)Find<TreeView>("definitionTree").Nodes[0].Tag; }
        }

        [Fact]
        public void BuildsSavesAndReopensADefinition()
        {
            Open("New pack");
            // Each insertion selects the target in the definition tree, then the source item in
            // another tree, then presses the button; the button acts on both selections.
            Select("definitionTree", "Content wizard");
            Select("qformTree", "Intake");
            Click("form");
            Click("section");
            Select("textblockTree", "Terms");
            Click("textblock");
            Select("definitionTree", "Content wizard");
            TreeNode claims = Node(Find<TreeView>("dataInputTree").Nodes, "Claims");
            claims.Expand();
            // After Expand no child of Claims may start with "dummy", so the real children must
            // have been filled in.
            Assert.Null(Node(claims.Nodes, "dummy"));
            Find<TreeView>("dataInputTree").SelectedNode = claims;
            Click("list");
            Click("group");
            Select("viewTree", "Claim summary");
            Click("view");
            ((ElementView)Definition.Children[1].Children[0].Children[0]).Filter = "Open";

            // The condition goes straight into the model rather than through the dialog; saving
            // must still write it under the section.
            Condition condition = new Condition();
            condition.Operand1 = new SelectionObject(SelectionObject.SelectionTypes.Field, "", "1301", "Accepted", "Status");
            condition.TextValue = "yes";
            Definition.Children[0].UseCondition = true;
            Definition.Children[0].ConditionList.Add(condition);
            Click("save");

            XmlDocument saved = new XmlDocument();
            saved.Load(Path.Combine(folder, "productdefinitions", "New pack.xml"));
            XmlElement root = saved.DocumentElement;
            Assert.Equal("1.8", root.GetAttribute("version"));
            Assert.Equal("201", root.SelectSingleNode("properties/@qformid").Value);
            Assert.Equal("Policy", root.SelectSingleNode("properties/@datainputname").Value);
            Assert.NotNull(root.SelectSingleNode("element[@elementtype='section']/element[@elementtype='textblock' and @name='Terms']/properties[@rich='y']"));
            // The condition on the first section is expected as a "show" attribute with nested
            // expressions naming the field Accepted.
            Assert.NotNull(root.SelectSingleNode("element[@elementtype='section']/attribute[@type='show']/expression/expression/operand/expression[@name='Accepted']"));
            Assert.NotNull(root.SelectSingleNode("element[@elementtype='list' and @name='Claims']/element[@elementtype='group']/element[@elementtype='view']/properties[@filter='Open']"));
            // Only the structures the definition reaches go with it: the root, Claim for the list
            // and none of the shared address.
            Assert.Equal(2, root.SelectNodes("backbone/structure").Count);
            // Two structures are saved, and the root node refers to S1.
            Assert.Equal("S1", root.SelectSingleNode("backbone/root-node/@structure-id").Value);
            Assert.Equal("textblocks=102\nforms=201\nfields=1301\nviews=301", UsedLists());

            form.Dispose();
            // Reopening reads the saved file, so these checks prove the round trip.
            Open("New pack");
            Assert.Equal(2, Definition.Children.Length);
            ElementSection section = (ElementSection)Definition.Children[0];
            Assert.Equal("Status.Accepted = 'yes'", section.ConditionList[0].DisplayText());
            Assert.True(((ElementTBReference)section.Children[0]).Rich);
            Assert.Equal("Claims", ((ElementRepeatingGrp)Definition.Children[1]).DataInputName);
        }

        /// <summary>
        /// Reads "key=value" lines of the used-lists file, splitting at the first '=' only; a later
        /// line with the same key wins, and a missing key throws. Returns the four lists in a fixed
        /// order, joined with "\n".
        /// </summary>
        private string UsedLists()
        {
            Dictionary<string, string> lists = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(folder, "productdefinitions", "New pack.used.txt")))
            {
                string[] pair = line.Split(new char[] { '=' }, 2);
                lists[pair[0]] = pair[1];
            }
            return "textblocks=" + lists["textblocks"] + "\nforms=" + lists["forms"] + "\nfields=" + lists["fields"] + "\nviews=" + lists["views"];
        }
    
        [Theory]
        [InlineData("101.xml", "<?xml version=\"1.0\"?><tbk name=\"Welcome\"><para>Dear customer,</para></tbk>", "<p>Dear customer,</p>")]
        [InlineData("101.txt", "Dear customer, plain text", "Dear customer, plain text")]
        [InlineData("101.zip", null, "<b>from the archive</b>")]
        public void PreviewsATextblockAsTheHostHandsItOver(string file, string content, string expected)
        {
            // The previews folder is emptied first so that only this case's file is there.
            foreach (string old in Directory.GetFiles(Path.Combine(folder, "previews")))
            {
                File.Delete(old);
            }
            string preview = Path.Combine(folder, "previews", file);
            // Null content means the preview is a zip with a single preview.html entry.
            if (content != null)
            {
                File.WriteAllText(preview, content);
            }
            else
            {
                using (System.IO.Compression.ZipArchive zip = System.IO.Compression.ZipFile.Open(preview, System.IO.Compression.ZipArchiveMode.Create))
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("preview.html").Open()))
                {
                    writer.Write("<html><b>from the archive</b></html>");
                }
            }
            Open("Welcome pack");
            Select("definitionTree", "Textblock: Welcome");
            Click("preview");

            // The editor writes its preview to a fixed temp path; Contains allows markup around
            // the expected text. XML becomes a paragraph, plain text passes through, and the zip
            // yields its HTML.
            Assert.Contains(expected, File.ReadAllText(Path.Combine(Path.GetTempPath(), "ProductDefinitionEditor", "preview", "preview.html")));
        }

        [Fact]
        public void RepairTakesOverTheReferenceValidationSuggests()
        {
            string file = Path.Combine(folder, "productdefinitions", "Welcome pack.xml");
            // The replacement matches the exact line break and indentation of the sample file; if
            // these differ, nothing changes and the test fails later.
            File.WriteAllText(file, File.ReadAllText(file).Replace("path=\"Letters\"\n        rich=\"y\"", "path=\"Old letters\"\n        rich=\"y\""));
            using (ModalCloser closer = new ModalCloser())
            {
                Open("Welcome pack");
                // Opening the broken file raises one modal, captioned "Content Wizard".
                Assert.Equal(new string[] { "Content Wizard" }, closer.Closed.ToArray());
            }
            Assert.True(Definition.InValid);
            Select("definitionTree", "Textblock: Terms");
            ElementTBReference terms = (ElementTBReference)Find<TreeView>("definitionTree").SelectedNode.Tag;
            // A non-zero ErrorState marks the Terms reference as broken.
            Assert.NotEqual(0, terms.ErrorState);

            Click("repair");
            // Saving raises a modal too, so a second closer runs around it.
            using (new ModalCloser())
            {
                Click("save");
            }

            Assert.Equal("Letters", terms.TextblockReferencePath);
            XmlDocument saved = new XmlDocument();
            saved.Load(file);
            // After repair the saved file is marked valid and no longer holds the old path.
            Assert.Equal("true", saved.DocumentElement.GetAttribute("valid"));
            Assert.Null(saved.SelectSingleNode("//properties[@path='Old letters']"));
        }

        [Fact]
        public void ReadOnlyEditorOnlyShows()
        {
            Open("Welcome pack", true);
            ToolStrip tools = Find<ToolStrip>("toolStrip");
            // Read-only mode disables editing buttons such as save and section but leaves preview
            // on.
            Assert.False(tools.Items["save"].Enabled);
            Assert.False(tools.Items["section"].Enabled);
            Assert.True(tools.Items["preview"].Enabled);
            Select("definitionTree", "Section: Introduction");
            // The grid shows a custom type descriptor whose SectionTitle property is read-only.
            Assert.True(((System.ComponentModel.ICustomTypeDescriptor)Find<PropertyGrid>("propertyGrid").SelectedObject).GetProperties()["SectionTitle"].IsReadOnly);
        }
    }
}
