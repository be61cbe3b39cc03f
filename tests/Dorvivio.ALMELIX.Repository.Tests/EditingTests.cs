/*
 * Checks what an editor working on a content wizard revision is offered from its project: fields,
 * question forms, textblocks and views, plus the view and fieldset XML from the v0 API. It also
 * checks that a textblock's impact list names only the views that reference it. The constructor
 * creates a fresh project for each test, and New creates objects in that project and returns their
 * ObjectId.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Xunit;

namespace Dorvivio.ALMELIX.Repository.Tests
{
    [Collection("service")]
    public class EditingTests
    {
        private readonly Client client;
        private readonly string project;

        public EditingTests(ServiceFixture service)
        {
            client = service.LogOn("Administrator", "admin");
            // Each test gets its own project, so the available lists below hold only what that
            // test created.
            project = ProjectTests.NewProject(client, "Editing" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// kind supplies both the lowercased route segment and the root element name of the body;
        /// for example, "Form" posts a Form element to form/id/project/{project}.
        /// </summary>
        private string New(string kind, params object[] body)
        {
            Reply created = client.Send("POST", kind.ToLowerInvariant() + "/id/project/" + project, Client.Element(kind, body));
            Assert.Equal(HttpStatusCode.OK, created.Status);
            return created.Body.Element(ServiceFixture.Ns + "Result").Element(ServiceFixture.Ns + "ObjectId").Value;
        }

        /// <summary>
        /// Collects the text of every descendant element with that name, at any depth, in document
        /// order.
        /// </summary>
        private static string[] Names(Reply reply, string name = "Name")
        {
            return reply.Body.Descendants(ServiceFixture.Ns + name).Select(n => n.Value).ToArray();
        }

        [Fact]
        public void AnEditorIsOfferedTheFieldsFormsTextblocksAndViewsOfItsProject()
        {
            string fieldset = New("Fieldset", Client.Element("Name", "Person"));
            TemplateTests.Save(client, "fieldset", fieldset, "<fieldset name=\"Person\"><object name=\"FirstName\"/><object name=\"LastName\"/></fieldset>");
            // Only this form, marked IsQForm, must appear among available-qforms; the plain form
            // is used later for its view XML.
            New("Form", Client.Element("Name", "Claim"), Client.Element("IsQForm", true));
            string form = New("Form", Client.Element("Name", "Plain"));
            string intro = ChangesetTests.NewTextblock(client, project, "Intro");
            string view = New("View", Client.Element("Name", "Summary"));
            // The view text refers to the textblock by its id after the prefix shown; the
            // available-views and impact list checks rely on this reference.
            TemplateTests.Save(client, "view", view, "shows 13." + intro);
            string wizard = New("Contentwizard", Client.Element("Name", "Wizard"));
            // Locking the wizard gives the revision id that every available-* query below takes.
            string revision = client.Send("POST", "contentwizardrevision/id/contentwizard/" + wizard + "/lock").Value("Id");

            XElement fieldsets = client.Send("GET", "available-fields/id/contentwizardrevision/" + revision).Body;
            // The single fieldset listed must offer FirstName and then LastName, the order they
            // have in the saved template.
            Assert.Equal(new[] { "FirstName", "LastName" }, fieldsets.Elements().Single().Descendants(ServiceFixture.Ns + "Field").Select(f => f.Element(ServiceFixture.Ns + "Name").Value));
            Assert.Equal(new[] { "Claim" }, Names(client.Send("GET", "available-qforms/id/contentwizardrevision/" + revision + "/databackbonenode/root")));
            Assert.Equal(new[] { "Intro" }, Names(client.Send("GET", "available-textblocks/id/contentwizardrevision/" + revision + "/databackbonenode/root")));
            Assert.Equal(new[] { "Summary" }, Names(client.Send("GET", "available-views/id/contentwizardrevision/" + revision)));

            string formRevision = client.Send("POST", "formrevision/id/form/" + form + "/lock").Value("Id");
            XElement views = XElement.Parse(client.Send("GET", "../../v0/demo/viewxml/id/formrevision/" + formRevision).Value("Xml"));
            Assert.Equal("Intro", views.Element("view").Element("textblock").Attribute("name").Value);
            XElement fieldsetXml = XElement.Parse(client.Send("GET", "../../v0/demo/fieldsetxml/id/contentwizardrevision/" + revision).Value("Xml"));
            Assert.Equal(2, fieldsetXml.Element("fieldset").Elements("object").Count());
        }

        [Fact]
        public void ATextblocksImpactListHoldsTheObjectsNamingIt()
        {
            string intro = ChangesetTests.NewTextblock(client, project, "Intro");
            ChangesetTests.NewTextblock(client, project, "Closing");
            // A new textblock has one revision, which Single requires.
            string revision = client.Send("GET", "textblockrevisions/id/textblock/" + intro).Body.Elements().Single().Element(ServiceFixture.Ns + "Id").Value;
            TemplateTests.Save(client, "view", New("View", Client.Element("Name", "Uses intro")), "shows 13." + intro);
            // This view refers to the intro id with a 0 appended. Only "Uses intro" may appear in
            // the impact list, so a reference must match the whole id, not just a prefix.
            TemplateTests.Save(client, "view", New("View", Client.Element("Name", "Uses another")), "shows 13." + intro + "0");
            Assert.Equal(new[] { "Uses intro" }, Names(client.Send("GET", "impactlist/id/textblockrevision/" + revision)));
        }
    }
}
