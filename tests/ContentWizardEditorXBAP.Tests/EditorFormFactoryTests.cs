/*
 * Checks two pieces of the embedded editor. EditorFormFactory builds a non-top-level editor form
 * that can sit inside another form and saves its definition through Host. GetDataStructureXml
 * obtains a data structure from a page object through a completion handler. Each test instance
 * copies the sample folder into a new temporary folder and deletes it in Dispose, so no test
 * changes the samples or sees another test's files.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ProductDefinitionEditorGui;
using ProductDefinitionEditorHost;
using Xunit;

namespace ContentWizardEditorXBAP.Tests
{
    public class EditorFormFactoryTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ContentWizardEditorXBAP.Tests." + Guid.NewGuid().ToString("N"));

        public EditorFormFactoryTests()
        {
            string sample = Path.Combine(Path.GetDirectoryName(typeof(EditorFormFactoryTests).Assembly.Location), "sample");
            foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                // Cutting the sample path and its separator from the front leaves the relative
                // path, so sample/x/y.xml lands at folder/x/y.xml.
                string target = Path.Combine(folder, file.Substring(sample.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void MakesAnEmbeddableEditorThatSavesThroughTheHost()
        {
            Host host = new Host(folder, "Welcome pack");
            // The definition is read into info and the file is deleted at once, so a file found
            // after the save can only have been written by the save.
            ProductDefinitionInfo info = new ProductDefinitionInfo { ProductDefinitionId = 7, ProductDefinitionXml = File.ReadAllBytes(host.DefinitionFile), ObjectName = "Welcome pack", RevisionNr = "3" };
            File.Delete(host.DefinitionFile);

            MainProductDefinitionEditorForm form = new EditorFormFactory().CreateForm(host, null, info, "1.8", "en", false);

            Assert.NotNull(form);
            // Only a form with TopLevel false can be added to another control's Controls; WinForms
            // throws for a top-level form.
            Assert.False(form.TopLevel);
            using (Form page = new Form())
            {
                page.Controls.Add(form);
                form.Show();
                page.Show();
                ((ToolStrip)form.Controls.Find("toolStrip", true)[0]).Items["save"].PerformClick();
                form.Dispose();
            }
            // Carriage returns are removed so the match holds whichever line ending the save
            // wrote.
            Assert.Contains("<element\n    name=\"Introduction\"", File.ReadAllText(host.DefinitionFile).Replace("\r", ""));
        }

        /// <summary>
        /// Stands in for the page's script object: it answers getDataStructureXml through the
        /// handler it was given. It answers at once, because Mono's dispatcher cannot queue the
        /// later answer a browser gives.
        /// </summary>
        public class Page
        {
            /// <summary>
            /// cwe returns the object itself, so calls made through page.cwe reach this same
            /// instance.
            /// </summary>
            public Page cwe { get { return this; } }
            private dynamic handler;

            public void setGetDataStructureXmlCompleteHandler(object completeHandler)
            {
                handler = completeHandler;
            }

            public void getDataStructureXml()
            {
                // The handler is called synchronously with false and the data, so Execute has its
                // answer before getDataStructureXml returns.
                handler.Invoke(false, new Data());
            }
        }

        public class Data
        {
            /// <summary>
            /// Execute decodes this Base64 text, and the test expects the bytes 1, 2, 3 back.
            /// </summary>
            public string xml = Convert.ToBase64String(new byte[] { 1, 2, 3 });
            public string dataStructureName = "Policy";
        }

        [Fact]
        public void WaitsForThePageToHandOverTheDataStructure()
        {
            string name;
            byte[] xml = new GetDataStructureXml(new Page()).Execute(out name);

            Assert.Equal("Policy", name);
            Assert.Equal(new byte[] { 1, 2, 3 }, xml);
        }
    }
}
