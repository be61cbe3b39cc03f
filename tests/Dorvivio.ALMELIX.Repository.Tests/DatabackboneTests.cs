/*
 * Exercises the databackbone endpoints of a running repository service through the shared Client,
 * with each test creating its own uniquely named project. One test walks a revision through lock,
 * description, unlock, publishing and rejection. Another fetches the generated schema zip and
 * stores test data against a revision. A third compiles the schema for names holding spaces and a
 * leading digit, and the last synchronises one project's databackbone from another. Calls carry
 * the session opened in the constructor, and replies are read as XML in the service namespace.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Xunit;

namespace Dorvivio.ALMELIX.Repository.Tests
{
    /// <summary>
    /// The "service" collection shares one ServiceFixture across the test classes, so every test
    /// here talks to the same service process and repository; unique project names keep their data
    /// apart.
    /// </summary>
    [Collection("service")]
    public class DatabackboneTests
    {
        private readonly Client client;

        public DatabackboneTests(ServiceFixture service)
        {
            // xUnit builds a new instance for each test, so each test logs on and gets its own
            // session.
            client = service.LogOn("Administrator", "admin");
        }

        [Fact]
        public void EveryProjectHasADatabackboneWithRevisions()
        {
            // A GUID in "N" form (32 hex digits, no hyphens) keeps the project name unique within
            // the shared repository.
            string name = "Backbone" + Guid.NewGuid().ToString("N");
            string project = ProjectTests.NewProject(client, name);
            // The test relies on a new project already having a databackbone, and the next line
            // asserts that its Name equals the project name.
            Reply databackbone = client.Send("GET", "Databackbone/id/project/" + project);
            Assert.Equal(name, databackbone.Value("Name"));
            string id = databackbone.Value("Id");

            // Locking yields an editable revision whose Id is used for the description change; the
            // lock is then released with DELETE on the same address before publishing.
            Reply locked = client.Send("POST", "databackbonerevision/id/databackbone/" + id + "/lock");
            Assert.Equal(HttpStatusCode.OK, locked.Status);
            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", "databackbonerevision/id/databackbonerevision/" + locked.Value("Id") + "/description", Client.Element("DatabackboneRevision", Client.Element("Description", "Customer data"))).Status);
            Assert.Equal(HttpStatusCode.OK, client.Send("DELETE", "databackbonerevision/id/databackbone/" + id + "/lock").Status);
            // Publishing the tip comes after the unlock; the published revision is then looked up
            // by status rather than by the Id from the lock.
            Assert.Equal(HttpStatusCode.OK, client.Send("POST", "databackbone/id/databackbone/" + id + "/publishedrevisionproperty/tip").Status);

            Reply published = client.Send("GET", "DatabackboneRevision/id/Databackbone/" + id + "?status=published");
            Assert.Equal("Customer data", published.Value("Description"));
            // minstatus=accepted must return the same revision as status=published, so a published
            // revision counts as at least accepted.
            Reply atLeastAccepted = client.Send("GET", "databackbonerevision/id/databackbone/" + id + "?minstatus=accepted");
            Assert.Equal(published.Value("Id"), atLeastAccepted.Value("Id"));

            // After the rejection, the revision listing must hold exactly one revision (Single
            // throws otherwise), and its Status must read "rejected".
            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", "databackbonerevision/id/databackbonerevision/" + published.Value("Id") + "/rejectionproperty", Client.Element("Rejection", Client.Element("Reason", "Wrong fields"))).Status);
            Reply revisions = client.Send("GET", "databackbonerevisions/id/databackbone/" + id);
            Assert.Equal("rejected", revisions.Body.Elements().Single().Element(ServiceFixture.Ns + "Status").Value);
        }

        [Fact]
        public void ASchemaIsMadeFromTheFieldsetsAndTestDataIsKeptWithARevision()
        {
            string name = "Schema" + Guid.NewGuid().ToString("N");
            string project = ProjectTests.NewProject(client, name);
            // Creating a fieldset replies with a Result element carrying the new ObjectId, not the
            // plain Id that a project reply carries.
            string fieldset = client.Send("POST", "fieldset/id/project/" + project, Client.Element("Fieldset", Client.Element("Name", "Person"))).Body.Element(ServiceFixture.Ns + "Result").Element(ServiceFixture.Ns + "ObjectId").Value;
            TemplateTests.Save(client, "fieldset", fieldset, "<fieldset name=\"Person\"><object name=\"FirstName\"/></fieldset>");
            // The reply's Data holds a Base64 zip. The project name serves as the path segment and
            // as the name of the .xsd entry inside the archive.
            byte[] zip = Convert.FromBase64String(client.Send("GET", "dbbxsd/path/" + name + "?status=").Value("Data"));
            using (ZipArchive archive = new ZipArchive(new MemoryStream(zip)))
            using (Stream xsd = archive.GetEntry(name + ".xsd").Open())
            {
                XNamespace xs = "http://www.w3.org/2001/XMLSchema";
                // Single with the name filter requires exactly one complexType named Person in the
                // schema.
                XElement type = XElement.Load(xsd).Elements(xs + "complexType").Single(t => t.Attribute("name").Value == "Person");
                Assert.Equal("FirstName", type.Descendants(xs + "element").Single().Attribute("name").Value);
            }

            string databackbone = client.Send("GET", "Databackbone/id/project/" + project).Value("Id");
            // The project has one databackbone revision at this point, which Single requires.
            string revision = client.Send("GET", "databackbonerevisions/id/databackbone/" + databackbone).Body.Elements().Single().Element(ServiceFixture.Ns + "Id").Value;
            XElement data = Client.Element("TestdataContent", Client.Element("Content", Convert.ToBase64String(Encoding.UTF8.GetBytes("<Person/>"))));
            // The "../../v0" prefix climbs out of the v1 base address, so the test data upload
            // goes to the v0 API.
            string testdata = client.Send("PUT", "../../v0/demo/testdata/id/databackbonerevision/" + revision, data).Value("Id");
            Reply listed = client.Send("GET", "testdatas/id/databackbonerevision/" + revision);
            // The listing for the revision must contain exactly the one uploaded test data Id.
            Assert.Equal(new[] { testdata }, listed.Body.Elements().Select(t => t.Element(ServiceFixture.Ns + "Id").Value));
            // Content is sent and returned as Base64-encoded UTF-8, and the round trip must give
            // back the same "<Person/>" text.
            Assert.Equal("<Person/>", Encoding.UTF8.GetString(Convert.FromBase64String(client.Send("GET", "testdatacontent/id/testdata/" + testdata).Value("Content"))));
        }

        [Fact]
        public void TheSchemaIsValidWhateverTheProjectFieldsetAndFieldAreNamed()
        {
            // The name holds spaces, so it is URL-escaped for the path and later passed through
            // XmlConvert.EncodeLocalName to match the schema's names.
            string name = "Harbour Letters " + Guid.NewGuid().ToString("N");
            string project = ProjectTests.NewProject(client, name);
            string fieldset = client.Send("POST", "fieldset/id/project/" + project, Client.Element("Fieldset", Client.Element("Name", "Customer fields"))).Body.Element(ServiceFixture.Ns + "Result").Element(ServiceFixture.Ns + "ObjectId").Value;
            TemplateTests.Save(client, "fieldset", fieldset, "<fieldset><object name=\"1st name\"/></fieldset>");
            // Uri.EscapeDataString is needed because the name holds spaces, while the zip entry
            // below is looked up by the raw name.
            byte[] zip = Convert.FromBase64String(client.Send("GET", "dbbxsd/path/" + Uri.EscapeDataString(name) + "?status=").Value("Data"));
            XmlSchemaSet schemas = new XmlSchemaSet();
            using (ZipArchive archive = new ZipArchive(new MemoryStream(zip)))
            using (XmlReader xsd = XmlReader.Create(archive.GetEntry(name + ".xsd").Open()))
            {
                // A null target namespace lets the schema set take the namespace declared inside
                // the file.
                schemas.Add(null, xsd);
            }
            // Compile fills GlobalElements and GlobalTypes; without it, the lookups below find
            // nothing.
            schemas.Compile();
            // The schema must declare a global element named after the encoded project name; for
            // example, each space becomes _x0020_.
            Assert.True(schemas.GlobalElements.Contains(new XmlQualifiedName(XmlConvert.EncodeLocalName(name))));
            XmlSchemaComplexType type = (XmlSchemaComplexType)schemas.GlobalTypes[new XmlQualifiedName(XmlConvert.EncodeLocalName("Customer fields"))];
            // The first item in the fieldset type's sequence must decode back to "1st name". That
            // name cannot stand in an XML name unencoded because of its leading digit and space.
            Assert.Equal("1st name", XmlConvert.DecodeName(((XmlSchemaElement)((XmlSchemaSequence)type.Particle).Items[0]).Name));
        }

        [Fact]
        public void SynchronisingMakesARevisionFromTheOtherProjectsDatabackbone()
        {
            string project = ProjectTests.NewProject(client, "Synced" + Guid.NewGuid().ToString("N"));
            string other = ProjectTests.NewProject(client, "Source" + Guid.NewGuid().ToString("N"));
            string databackbone = client.Send("GET", "Databackbone/id/project/" + project).Value("Id");
            // The sync body passes the other project as an object reference, with its id as
            // ObjectId.
            Reply synced = client.Send("PUT", "databackbone/id/databackbone/" + databackbone + "/sync", Client.Element("ObjectRefClass", Client.Element("ClassId", 2), Client.Element("ObjectId", other)));
            // After the sync, the Revisions count must be "2", and the last listed revision must
            // carry a description naming the source project.
            Assert.Equal("2", synced.Value("Revisions"));
            Assert.StartsWith("Synchronised with project 'Source", client.Send("GET", "databackbonerevisions/id/databackbone/" + databackbone).Body.Elements().Last().Element(ServiceFixture.Ns + "Description").Value);
        }
    }
}
