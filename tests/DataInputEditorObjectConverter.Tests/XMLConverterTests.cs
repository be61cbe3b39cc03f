/*
 * Drives XMLConverter over the sample Policy.xml backbone and fields.xml, with Host pointing at
 * the folder where imported shared structures are looked up. The first test reads the backbone
 * into tree nodes and checks the root id and the element types of the members. The second supplies
 * a shared project whose root structure refers to another of its records, and checks that WriteXSD
 * types the referring element with that record's complex type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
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
            // Host's folder decides where imports are found: here the sample folder, in the next
            // test a temporary folder holding shared/Common.xml.
            XMLConverter converter = new XMLConverter(new Host(Sample, "unused"));
            string id;
            TreeNodeCollection nodes;
            using (FileStream backbone = File.OpenRead(Path.Combine(Sample, "datastructure", "Policy.xml")))
            {
                // id receives the id of the backbone's root structure, which is S1 in the sample.
                nodes = converter.ReadDataInput(backbone, Path.Combine(Sample, "fields.xml"), "", "", out id);
            }

            Assert.Equal("S1", id);
            Assert.Equal("Policy", nodes[0].Text);
            Dictionary<string, ElementBase> members = new Dictionary<string, ElementBase>();
            // Nodes are keyed by their text; if two nodes had the same text, the later one would
            // replace the earlier.
            foreach (TreeNode node in nodes)
            {
                members[node.Text] = (ElementBase)node.Tag;
            }
            ElementBase address = members["Address"];
            // The record refers to the import's id, under which the shared project's root
            // structure was registered.
            Assert.Equal(ElementBase.ditype.RECORD, address.ElementType);
            Assert.Equal("Address", address.CurrentElement.Attributes["name"].Value);
            // A member bound to a named type shows that type in its label, so the assertion
            // matches the whole label text.
            Assert.True(members.ContainsKey("Status defined as PolicyStatus (Status)"));
            Assert.Equal(ElementBase.ditype.FIELDSETARRAY, members["Drivers defined as Person"].ElementType);
        }

        [Fact]
        public void WritesTheSchemaOfImportedStructuresThatReferToOtherRecords()
        {
            // The shared project's root structure refers to another of its own structures.
            string folder = Path.Combine(Path.GetTempPath(), "XMLConverterTests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "shared"));
            try
            {
                // Common.xml has root A1 (Address) whose member Lines is a RECORD pointing at A2
                // (AddressLines), so writing the schema has to resolve A2 inside the import as
                // well.
                File.WriteAllText(Path.Combine(folder, "shared", "Common.xml"),
                    "<ds:backbone xmlns:ds=\"urn:RecordInterface\" version=\"1.0\"><ds:root-node structure-id=\"A1\"/>"
                    + "<ds:structure id=\"A1\" name=\"Address\"><ds:member name=\"Lines\" type=\"RECORD\" record-id=\"A2\"/></ds:structure>"
                    + "<ds:structure id=\"A2\" name=\"AddressLines\"><ds:member name=\"Postal\" type=\"FIELDSET\" fieldset-type=\"Postal\"/></ds:structure>"
                    + "</ds:backbone>");
                XMLConverter converter = new XMLConverter(new Host(folder, "unused"));
                string id;
                using (FileStream backbone = File.OpenRead(Path.Combine(Sample, "datastructure", "Policy.xml")))
                {
                    converter.ReadDataInput(backbone, Path.Combine(Sample, "fields.xml"), "", "", out id);
                }

                string xsd = Path.Combine(folder, "Policy.xsd");
                converter.WriteXSD(xsd);

                XNamespace xs = "http://www.w3.org/2001/XMLSchema";
                // Structures become complex types named "d" plus the structure name, so Address
                // gives dAddress and AddressLines gives dAddressLines; Single also asserts there
                // is exactly one such type and exactly one element inside it.
                XElement address = XDocument.Load(xsd).Root.Elements(xs + "complexType").Single(t => (string)t.Attribute("name") == "dAddress");
                Assert.Equal("ns:dAddressLines", (string)address.Descendants(xs + "element").Single().Attribute("type"));
            }
            finally
            {
                // The temporary folder is removed in finally, so it is also deleted when an
                // assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
