/*
 * Exercises the repository service's template endpoints over HTTP: compiling master template code,
 * creating and editing a document template on that code, test-running the template, and making a
 * template from a quick document. Each test instance logs on as Administrator through the shared
 * fixture and works in a project of its own. Save carries out the lock, read generation, write,
 * unlock sequence. NewCode uses Save, and the name-qualified Save can be reached from other test
 * classes. Content goes out as Base64 of UTF-8 text, and Text turns a reply back into text after
 * it checks the status.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Dorvivio.ALMELIX.Repository.Tests
{
    /// <summary>
    /// All classes in the "service" collection share one ServiceFixture instance, and xUnit runs
    /// their tests one after another rather than in parallel.
    /// </summary>
    [Collection("service")]
    public class TemplateTests
    {
        private readonly Client client;
        private readonly string project;

        public TemplateTests(ServiceFixture service)
        {
            client = service.LogOn("Administrator", "admin");
            // xUnit builds a new instance for every test, and the "N" format gives 32 hex digits
            // without dashes, so every test gets a project name no other test uses.
            project = ProjectTests.NewProject(client, "Templates" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Locks the object, saves the text as its content and unlocks it; returns the revision.
        /// </summary>
        internal static string Save(Client client, string kind, string id, string text)
        {
            // The kind string serves both as the route prefix and as the owner segment. For
            // example, "mastertemplatecode" gives
            // "mastertemplatecoderevision/id/mastertemplatecode/{id}/lock". The Id of the locked
            // revision is the handle that the content URLs need.
            string revision = client.Send("POST", kind + "revision/id/" + kind + "/" + id + "/lock").Value("Id");
            // The PUT must carry this Generation-Id. TextblockTests shows that a write with an
            // outdated generation is refused.
            string generation = client.Send("GET", kind + "revisioncontent/id/" + kind + "revision/" + revision).Headers["Generation-Id"];
            // Only the first letter of kind is upper-cased, so "mastertemplatecode" becomes the
            // root "MastertemplatecodeContent". An empty kind throws here, because kind[0] does
            // not exist.
            XElement content = Client.Element(char.ToUpperInvariant(kind[0]) + kind.Substring(1) + "Content", Client.Element("Content", Convert.ToBase64String(Encoding.UTF8.GetBytes(text))));
            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", kind + "revisioncontent/id/" + kind + "revision/" + revision, content, generation).Status);
            Assert.Equal(HttpStatusCode.OK, client.Send("DELETE", kind + "revision/id/" + kind + "/" + id + "/lock").Status);
            // The method returns the revision id, not the new generation, so a caller that saves
            // again must read the generation again.
            return revision;
        }

        private string NewCode(string text, out string revision)
        {
            // The new object's id comes from Result/ObjectId. If that element is missing, a
            // NullReferenceException is thrown instead of an assertion failure.
            string id = client.Send("POST", "mastertemplatecode/id/project/" + project, Client.Element("Mastertemplatecode", Client.Element("Name", "Letter code"))).Body.Element(ServiceFixture.Ns + "Result").Element(ServiceFixture.Ns + "ObjectId").Value;
            revision = Save(client, "mastertemplatecode", id, text);
            return id;
        }

        private static string Text(Reply reply, string element)
        {
            // The status is checked first, so a failed request is reported as a status mismatch
            // and not as a Base64 decoding error.
            Assert.Equal(HttpStatusCode.OK, reply.Status);
            return Encoding.UTF8.GetString(Convert.FromBase64String(reply.Value(element)));
        }

        [Fact]
        public void CompilingTemplateCodeReportsItsParametersAndErrors()
        {
            string revision;
            // The source holds two valid declarations, a third with no name and a fourth that
            // repeats "amount". The numbers in the expected error text count lines of this string
            // from 1.
            string code = NewCode("parameter customer string\nparameter amount decimal\nparameter\nparameter amount\nDear $customer,\n", out revision);
            Assert.Equal(HttpStatusCode.OK, client.Send("POST", "mastertemplatecode/id/mastertemplatecode/" + code + "/compile").Status);
            XElement parameters = client.Send("GET", "mastertemplatecodeparameters/id/mastertemplatecoderevision/" + revision).Body;
            // Only the two valid declarations come back, in source order. The repeated "amount"
            // does not replace the first one, which keeps its type decimal.
            Assert.Equal(new[] { "customer string", "amount decimal" }, parameters.Elements().Select(p => p.Element(ServiceFixture.Ns + "Name").Value + " " + p.Element(ServiceFixture.Ns + "Type").Value));
            // The compile errors come back as an error document on the code revision, one line per
            // error, each line ending in "\n".
            Assert.Equal("line 3: a parameter needs a name\nline 4: parameter 'amount' is declared twice\n", Text(client.Send("GET", "errordocumentcontent/id/mastertemplatecoderevision/" + revision), "Content"));
        }

        [Fact]
        public void ADocumentTemplateIsCreatedSavedAndRunOnItsCodeWithTestData()
        {
            string codeRevision;
            string code = NewCode("parameter customer string\nparameter amount decimal\nDear $customer,\nyou owe $amount.\n", out codeRevision);
            // The same reference is sent when the template is created and again when its revision
            // is saved, so the template stays bound to this code object.
            XElement codeRef = Client.Element("MasterTemplateCode", Client.Element("ClassId", 3), Client.Element("ObjectId", code));
            Reply created = client.Send("POST", "documenttemplate/id/project/" + project, Client.Element("CreateDocumenttemplate",
                Client.Element("Description", "Reminder letter"), codeRef, Client.Element("Name", "Reminder"), Client.Element("RevisionTitle", "First draft")));
            string template = created.Body.Element(ServiceFixture.Ns + "Result").Element(ServiceFixture.Ns + "ObjectId").Value;

            string revision = client.Send("POST", "documenttemplaterevision/id/documenttemplate/" + template + "/lock").Value("Id");
            // Each parameter is sent with the type "string", including "amount", which the code
            // declares as decimal.
            Func<string, string, XElement> parameter = (name, value) => Client.Element("DocumenttemplateParameter", Client.Element("Name", name), Client.Element("Type", "string"), Client.Element("Value", value));
            // The body states GenerationId 1, and the reply carries 2, so a successful save
            // advances the generation by one.
            Reply saved = client.Send("PUT", "documenttemplaterevision/id/documenttemplaterevision/" + revision, Client.Element("DocumenttemplateRevision",
                Client.Element("Description", "Second draft"), Client.Element("GenerationId", 1), codeRef, Client.Element("Parameters", parameter("customer", "Ann Smith"), parameter("amount", "12.50"))));
            Assert.Equal("2", saved.Value("GenerationId"));
            Assert.Equal(HttpStatusCode.OK, client.Send("DELETE", "documenttemplaterevision/id/documenttemplate/" + template + "/lock").Status);
            XElement shown = client.Send("GET", "documenttemplaterevision/id/documenttemplate/" + template + "?status=").Body;
            // The explicit string cast reads the text of the nested Mastertemplatecode element,
            // which is the code's object id.
            Assert.Equal(code, (string)shown.Element(ServiceFixture.Ns + "MasterTemplateCode").Element(ServiceFixture.Ns + "Mastertemplatecode"));
            Assert.Equal(new[] { "customer=Ann Smith", "amount=12.50" }, shown.Element(ServiceFixture.Ns + "Parameters").Elements().Select(p => p.Element(ServiceFixture.Ns + "Name").Value + "=" + p.Element(ServiceFixture.Ns + "Value").Value));

            string databackbone = client.Send("GET", "Databackbone/id/project/" + project).Value("Id");
            // Single() asserts that the project's data backbone has exactly one revision, and the
            // test data is attached to that revision.
            string databackboneRevision = client.Send("GET", "databackbonerevisions/id/databackbone/" + databackbone).Body.Elements().Single().Element(ServiceFixture.Ns + "Id").Value;
            XElement data = Client.Element("TestdataContent", Client.Element("Content", Convert.ToBase64String(Encoding.UTF8.GetBytes("<Policy>P-1</Policy>"))));
            string testdata = client.Send("PUT", "../../v0/demo/testdata/id/databackbonerevision/" + databackboneRevision, data).Value("Id");

            // The run's Parameters replace only "amount" (99.00 instead of the saved 12.50).
            // "customer" keeps the saved "Ann Smith".
            Reply run = client.Send("POST", "../../v4/demo/testmodeldata/id/documenttemplate/" + template + "?status=", Client.Element("TestParametersV4",
                Client.Element("Language", "en"), Client.Element("Parameters", "amount=99.00"), Client.Element("Testdata", Client.Element("ClassId", 48), Client.Element("ObjectId", testdata))));
            // The expected output is a heading of template name, revision 1 and language, a blank
            // line, the rendered letter, and then the test data appended as it was sent.
            Assert.Equal("Reminder, revision 1, en\n\nDear Ann Smith,\nyou owe 99.00.\n\n<Policy>P-1</Policy>\n", Text(run, "Data"));
            Assert.Equal(new[] { "Reminder" }, client.Send("GET", "documenttemplates/id/mastertemplatecode/" + code + "?status=").Body.Elements().Select(t => t.Element(ServiceFixture.Ns + "Name").Value));
            // No revision of the template has been accepted, so filtering by "accepted" returns an
            // empty list, although the unfiltered query above finds it.
            Assert.Empty(client.Send("GET", "documenttemplates/id/mastertemplatecode/" + code + "?status=accepted").Body.Elements());
        }

        [Fact]
        public void ATemplateMadeFromAQuickDocumentIsBasedOnIt()
        {
            Reply quick = client.Send("POST", "quickdocument/id/project/" + project, Client.Element("Quickdocument", Client.Element("Name", "Note"), Client.Element("Extension", "docx")));
            string id = quick.Body.Element(ServiceFixture.Ns + "Result").Element(ServiceFixture.Ns + "ObjectId").Value;
            // The POST has no body. The template is derived from the quick document, and it takes
            // the quick document's name "Note", as the next assertion checks.
            Reply template = client.Send("POST", "documenttemplate/id/quickdocument/" + id);
            Assert.Equal(HttpStatusCode.OK, template.Status);
            Assert.Equal(new[] { "Note" }, client.Send("GET", "documenttemplates/id/quickdocument/" + id + "?status=").Body.Elements().Select(t => t.Element(ServiceFixture.Ns + "Name").Value));
            // This reference pairs ClassId 2 with the project's own id, so it does not point at
            // master template code, and creation is refused with Forbidden.
            XElement notCode = Client.Element("MasterTemplateCode", Client.Element("ClassId", 2), Client.Element("ObjectId", project));
            Assert.Equal(HttpStatusCode.Forbidden, client.Send("POST", "documenttemplate/id/project/" + project, Client.Element("CreateDocumenttemplate", notCode, Client.Element("Name", "Wrong"))).Status);
        }
    }
}
