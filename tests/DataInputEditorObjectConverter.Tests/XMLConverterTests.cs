using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DataInputEditorObjectClass;
using ProductDefinitionEditorHost;
using Xunit;

namespace DataInputEditorObjectConverter.Tests
{
    public class XMLConverterTests
    {
        private static readonly string Sample = Path.Combine(Path.GetDirectoryName(typeof(XMLConverterTests).Assembly.Location), "sample");

        [Fact]
        public void ReadsABackboneWithTheSharedStructuresItImports()
        {
            XMLConverter converter = new XMLConverter(new Host(Sample, "unused"));
            string id;
            TreeNodeCollection nodes;
            using (FileStream backbone = File.OpenRead(Path.Combine(Sample, "datastructure", "Policy.xml")))
            {
                nodes = converter.ReadDataInput(backbone, Path.Combine(Sample, "fields.xml"), "", "", out id);
            }

            Assert.Equal("S1", id);
            Assert.Equal("Policy", nodes[0].Text);
            Dictionary<string, ElementBase> members = new Dictionary<string, ElementBase>();
            foreach (TreeNode node in nodes)
            {
                members[node.Text] = (ElementBase)node.Tag;
            }
            ElementBase address = members["Address"];
            // The record refers to the import's id, under which the shared project's root
            // structure was registered.
            Assert.Equal(ElementBase.ditype.RECORD, address.ElementType);
            Assert.Equal("Address", address.CurrentElement.Attributes["name"].Value);
            Assert.True(members.ContainsKey("Status defined as PolicyStatus (Status)"));
            Assert.Equal(ElementBase.ditype.FIELDSETARRAY, members["Drivers defined as Person"].ElementType);
        }
    }
}
