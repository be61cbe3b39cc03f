/*
 * Exercises changesets in the repository service. It covers collecting textblocks in a changeset,
 * choosing a project's working changeset, and promoting every member to one status at once. It
 * also covers an object belonging to one active changeset at a time, promotion refused when a
 * member is locked, and rejection messages for a textblock's author. The constructor creates a new
 * project for each test, so each test sees only its own textblocks and changesets while sharing
 * the one service.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Dorvivio.ALMELIX.Repository.Tests
{
    [Collection("service")]
    public class ChangesetTests
    {
        private readonly ServiceFixture service;
        private readonly Client client;
        private readonly string project;

        public ChangesetTests(ServiceFixture service)
        {
            this.service = service;
            client = service.LogOn("Administrator", "admin");
            project = ProjectTests.NewProject(client, "Changesets" + Guid.NewGuid().ToString("N"));
        }

        internal static string NewTextblock(Client client, string project, string name)
        {
            // The new textblock's id is read from Result/Textblock in the reply.
            return client.Send("POST", "textblock/id/project/" + project, Client.Element("Textblock", Client.Element("Name", name))).Body.Element(ServiceFixture.Ns + "Result").Element(ServiceFixture.Ns + "Textblock").Value;
        }

        private string NewChangeset(string name)
        {
            Reply created = client.Send("POST", "changeset/id/project/" + project, Client.Element("Changeset", Client.Element("Name", name)));
            Assert.Equal(HttpStatusCode.OK, created.Status);
            // The changeset id is read from Result/Changeset in the reply.
            return created.Body.Element(ServiceFixture.Ns + "Result").Element(ServiceFixture.Ns + "Changeset").Value;
        }

        private static XElement Refs(params string[] textblocks)
        {
            // Each textblock id becomes one ObjectRef with the same class id, in the order given.
            return Client.Element("ObjectRefs", textblocks.Select(t => Client.Element("ObjectRef", Client.Element("ClassId", 13), Client.Element("ObjectId", t))));
        }

        [Fact]
        public void AChangesetOfTwoTextblocksIsPromotedTogether()
        {
            string intro = NewTextblock(client, project, "Intro"), closing = NewTextblock(client, project, "Closing");
            string changeset = NewChangeset("Release 1");
            Assert.Equal(HttpStatusCode.OK, client.Send("POST", "changeset/id/changeset/" + changeset + "/objects", Refs(intro, closing)).Status);
            // Members are listed in the order they were added.
            Assert.Equal(new[] { intro, closing }, client.Send("GET", "changeset/id/changeset/" + changeset + "/objects").Body.Elements().Select(r => r.Element(ServiceFixture.Ns + "ObjectId").Value));
            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", "changeset/working?project=" + project, Client.Element("ObjectRefClass", Client.Element("Changeset", changeset))).Status);
            // The working changeset is kept per project and read back as the ObjectId of a
            // reference.
            Assert.Equal(changeset, client.Send("GET", "changeset/working?project=" + project).Value("ObjectId"));

            Reply promoted = client.Send("PUT", "changeset/id/changeset/" + changeset + "/status", Client.Element("PromotionInfo", Client.Element("Description", "For print"), Client.Element("Status", "accepted")));
            Assert.Equal(HttpStatusCode.OK, promoted.Status);
            // The promotion reply counts the objects it changed, here 2.
            Assert.Contains("2 objects", promoted.Value("Text"));
            Assert.Equal(2, client.Send("GET", "textblockrevisions/id/project/" + project + "?status=accepted").Body.Elements().Count());
            Reply after = client.Send("GET", "changeset/id/changeset/" + changeset);
            Assert.Equal("accepted", after.Value("Status"));
            // Promotion deactivates the changeset, so the list of active changesets for the
            // project is empty afterwards.
            Assert.Equal("false", after.Value("IsActive"));
            Assert.Empty(client.Send("GET", "changesets?project=" + project + "&active=true").Body.Elements());
            // The summary arrives as Base64 of UTF-8 XML with one Object element per member, named
            // in the order added.
            string summary = Encoding.UTF8.GetString(Convert.FromBase64String(client.Send("GET", "changeset/id/changeset/" + changeset + "/summary").Value("Data")));
            Assert.Equal(new[] { "Intro", "Closing" }, XElement.Parse(summary).Elements("Object").Select(o => o.Attribute("name").Value));
        }

        [Fact]
        public void AnObjectBelongsToOneOpenChangesetAtATimeAndIsFreedByDisbanding()
        {
            string intro = NewTextblock(client, project, "Intro");
            string first = NewChangeset("First"), second = NewChangeset("Second");
            Assert.Equal(HttpStatusCode.OK, client.Send("POST", "changeset/id/changeset/" + first + "/objects", Refs(intro)).Status);
            Reply refused = client.Send("POST", "changeset/id/changeset/" + second + "/objects", Refs(intro));
            // Intro already belongs to the active changeset first, so adding it to second is
            // refused.
            Assert.Equal(HttpStatusCode.Forbidden, refused.Status);

            // Deactivating first frees intro for second, and an inactive changeset can no longer
            // be promoted (Forbidden).
            Assert.Equal("false", client.Send("PUT", "changeset/id/changeset/" + first + "/active", Client.Element("Changeset", Client.Element("IsActive", false))).Value("IsActive"));
            Assert.Equal(HttpStatusCode.OK, client.Send("POST", "changeset/id/changeset/" + second + "/objects", Refs(intro)).Status);
            Assert.Equal(HttpStatusCode.Forbidden, client.Send("PUT", "changeset/id/changeset/" + first + "/status", Client.Element("PromotionInfo", Client.Element("Status", "accepted"))).Status);
        }

        [Fact]
        public void APromotionWithALockedObjectChangesNothing()
        {
            string intro = NewTextblock(client, project, "Intro"), closing = NewTextblock(client, project, "Closing");
            string changeset = NewChangeset("Locked");
            client.Send("POST", "changeset/id/changeset/" + changeset + "/objects", Refs(intro, closing));
            // Locking closing's revision blocks the promotion of the whole changeset.
            Assert.Equal(HttpStatusCode.OK, client.Send("POST", "textblockrevision/id/textblock/" + closing + "/lock").Status);
            Assert.Equal(HttpStatusCode.Forbidden, client.Send("PUT", "changeset/id/changeset/" + changeset + "/status", Client.Element("PromotionInfo", Client.Element("Status", "published"))).Status);
            // No published revision exists afterwards, so intro, which was not locked, was not
            // promoted either.
            Assert.Empty(client.Send("GET", "textblockrevisions/id/project/" + project + "?status=published").Body.Elements());
        }

        [Fact]
        public void ARejectionLeavesTheAuthorAMessageThatIsMarkedRead()
        {
            // Editor creates the textblock, so the rejection message goes to Editor and not to
            // Administrator.
            Client editor = service.LogOn("Editor", "edit");
            string offer = NewTextblock(editor, project, "Offer");
            Assert.Equal(HttpStatusCode.OK, client.Send("POST", "textblock/id/textblock/" + offer + "/rejection", Client.Element("Rejection", Client.Element("Reason", "Too long"))).Status);

            XElement message = editor.Send("GET", "usermessages").Body.Elements().Single(m => m.Element(ServiceFixture.Ns + "Text").Value.Contains("'Offer' was rejected: Too long"));
            string id = message.Element(ServiceFixture.Ns + "Id").Value;
            // Marking another user's message as read gives NotFound, even for Administrator.
            Assert.Equal(HttpStatusCode.NotFound, client.Send("PUT", "usermessage/id/usermessage/" + id + "/read").Status);
            Assert.Equal("true", editor.Send("PUT", "usermessage/id/usermessage/" + id + "/read").Value("Read"));
            // Read messages drop out of the default list and return only with includeread=true.
            Assert.DoesNotContain(editor.Send("GET", "usermessages").Body.Elements(), m => m.Element(ServiceFixture.Ns + "Id").Value == id);
            Assert.Contains(editor.Send("GET", "usermessages?includeread=true").Body.Elements(), m => m.Element(ServiceFixture.Ns + "Id").Value == id);
        }
    }
}
