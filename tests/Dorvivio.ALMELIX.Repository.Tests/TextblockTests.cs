/*
 * Drives the whole textblock lifecycle through the repository service: creation, locking, content
 * saves guarded by generation ids, acceptance, rejection, renaming, copying, deletion, revision
 * queries by status, and cut and paste into a folder. Every test creates its textblocks in a
 * project of its own, made in the constructor. Content always travels as Base64 of UTF-8 text,
 * wrapped by Content. The fixture is kept so that one test can log on a second user and check lock
 * conflicts.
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
    public class TextblockTests
    {
        /// <summary>
        /// Used only by AnotherUserCanNeitherLockNorSaveALockedTextblock, to log on the "Editor"
        /// user.
        /// </summary>
        private readonly ServiceFixture service;
        private readonly Client client;
        private readonly string project;

        public TextblockTests(ServiceFixture service)
        {
            this.service = service;
            client = service.LogOn("Administrator", "admin");
            project = ProjectTests.NewProject(client, "Textblocks" + Guid.NewGuid().ToString("N"));
        }

        private string NewTextblock(string name)
        {
            Reply created = client.Send("POST", "textblock/id/project/" + project, Client.Element("Textblock", Client.Element("Name", name), Client.Element("IsRich", true)));
            Assert.Equal(HttpStatusCode.OK, created.Status);
            // For textblocks the new id is read from Result/Textblock, not from Result/ObjectId as
            // for templates.
            return created.Body.Element(ServiceFixture.Ns + "Result").Element(ServiceFixture.Ns + "Textblock").Value;
        }

        private static XElement Content(string text)
        {
            return Client.Element("TextblockContent", Client.Element("Content", Convert.ToBase64String(Encoding.UTF8.GetBytes(text))));
        }

        [Fact]
        public void ATextblockIsEditedAcceptedAndFoundByStatus()
        {
            string id = NewTextblock("Greeting");
            Reply listed = client.Send("GET", "Textblocks/id/project/" + project);
            // IsRich was sent as true, and the listing reports it back as the string "true".
            // Single() also asserts that the new project holds only this textblock.
            Assert.Equal("true", listed.Body.Elements().Single().Element(ServiceFixture.Ns + "IsRich").Value);

            Reply locked = client.Send("POST", "textblockrevision/id/textblock/" + id + "/lock");
            // The lock reply names the user who holds the lock, and the revision id it returns
            // addresses the content.
            Assert.Equal("Administrator", locked.Value("LockedBy"));
            string revision = locked.Value("Id");
            Reply read = client.Send("GET", "textblockrevisioncontent/id/textblockrevision/" + revision);
            string generation = read.Headers["Generation-Id"];
            Reply saved = client.Send("PUT", "textblockrevisioncontent/id/textblockrevision/" + revision, Content("Dear customer,"), generation);
            Assert.Equal(HttpStatusCode.OK, saved.Status);
            // A successful write changes the generation, so the value from this reply's header is
            // the one a following save would need.
            Assert.NotEqual(generation, saved.Headers["Generation-Id"]);
            Assert.Equal("Dear customer,", Encoding.UTF8.GetString(Convert.FromBase64String(client.Send("GET", "textblockrevisioncontent/id/textblockrevision/" + revision).Value("Content"))));
            Assert.Equal(HttpStatusCode.OK, client.Send("DELETE", "textblockrevision/id/textblock/" + id + "/lock").Status);

            Reply missing = client.Send("GET", "TextblockRevision/id/Textblock/" + id + "?status=accepted");
            // Before any revision has been accepted, asking for the accepted one yields Forbidden
            // with an Exception body, not an empty result.
            Assert.Equal(HttpStatusCode.Forbidden, missing.Status);
            Assert.Equal(ServiceFixture.Ns + "Exception", missing.Body.Name);

            // Acceptance is a PUT of an ObjectRefClass that references the revision to accept.
            Reply accepted = client.Send("PUT", "textblock/id/textblock/" + id + "/acceptedrevisionproperty", Client.Element("ObjectRefClass", Client.Element("TextblockRevision", revision)));
            Assert.Equal(HttpStatusCode.OK, accepted.Status);
            Reply shown = client.Send("GET", "TextblockRevision/id/Textblock/" + id + "?status=accepted");
            Assert.Equal(revision, shown.Value("Id"));
            Assert.Equal("accepted", shown.Value("Status"));
            // Only the presence of ModifyDate is checked, not its value.
            Assert.False(string.IsNullOrEmpty(shown.Value("ModifyDate")));
        }

        [Fact]
        public void ContentSavedWithAStaleGenerationIsRefused()
        {
            string id = NewTextblock("Stale");
            string revision = client.Send("POST", "textblockrevision/id/textblock/" + id + "/lock").Value("Id");
            string generation = client.Send("GET", "textblockrevisioncontent/id/textblockrevision/" + revision).Headers["Generation-Id"];
            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", "textblockrevisioncontent/id/textblockrevision/" + revision, Content("first"), generation).Status);
            // The generation from before the first write is reused. That write has already moved
            // the generation on, so this save is stale and is refused with the category INVALID.
            Reply stale = client.Send("PUT", "textblockrevisioncontent/id/textblockrevision/" + revision, Content("second"), generation);
            Assert.Equal(HttpStatusCode.Forbidden, stale.Status);
            Assert.Equal("INVALID", stale.Value("Category"));
        }

        [Fact]
        public void AnotherUserCanNeitherLockNorSaveALockedTextblock()
        {
            string id = NewTextblock("Contested");
            string revision = client.Send("POST", "textblockrevision/id/textblock/" + id + "/lock").Value("Id");
            Client editor = service.LogOn("Editor", "edit");
            // While Administrator holds the lock, a second lock attempt by another user is refused
            // with OPERATION_FORBIDDEN.
            Reply lockAgain = editor.Send("POST", "textblockrevision/id/textblock/" + id + "/lock");
            Assert.Equal(HttpStatusCode.Forbidden, lockAgain.Status);
            Assert.Equal("OPERATION_FORBIDDEN", lockAgain.Value("Category"));
            // The other user can still read the content and its current generation, but a write is
            // refused even with that up-to-date generation, because the lock belongs to someone
            // else.
            string generation = editor.Send("GET", "textblockrevisioncontent/id/textblockrevision/" + revision).Headers["Generation-Id"];
            Assert.Equal(HttpStatusCode.Forbidden, editor.Send("PUT", "textblockrevisioncontent/id/textblockrevision/" + revision, Content("mine"), generation).Status);
        }

        [Fact]
        public void AnAcceptedRevisionIsEditedInANewRevision()
        {
            string id = NewTextblock("Versions");
            // The POST to acceptedrevisionproperty/tip accepts the newest revision, which for a
            // new textblock is revision 1, as the check of Number "1" further down confirms.
            Assert.Equal(HttpStatusCode.OK, client.Send("POST", "textblock/id/textblock/" + id + "/acceptedrevisionproperty/tip").Status);
            Reply second = client.Send("POST", "textblockrevision/id/textblock/" + id + "/lock");
            // Locking a textblock whose newest revision is accepted opens a new revision, number
            // 2, instead of reopening revision 1.
            Assert.Equal("2", second.Value("Number"));
            Reply accepted = client.Send("GET", "textblockrevision/id/textblock/" + id + "?status=accepted");
            Assert.Equal("1", accepted.Value("Number"));
            // userindependent=false returns the caller's own working revision, here the new
            // revision 2.
            Reply own = client.Send("GET", "textblockrevision/id/textblock/" + id + "?userindependent=false");
            Assert.Equal("2", own.Value("Number"));
        }

        [Fact]
        public void RejectRenameCopyAndDelete()
        {
            string id = NewTextblock("Draft");
            Reply rejected = client.Send("POST", "textblock/id/textblock/" + id + "/rejection", Client.Element("Rejection", Client.Element("Reason", "Too short")));
            Assert.Equal(HttpStatusCode.OK, rejected.Status);
            // The rejection is recorded on the textblock's only revision, with the status
            // "rejected" and the reason that was given.
            XElement revision = client.Send("GET", "textblockrevisions/id/textblock/" + id).Body.Elements().Single();
            Assert.Equal("rejected", revision.Element(ServiceFixture.Ns + "Status").Value);
            Assert.Equal("Too short", revision.Element(ServiceFixture.Ns + "Reason").Value);

            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", "textblock/id/textblock/" + id + "/name", Client.Element("Textblock", Client.Element("Name", "Final"))).Status);
            Reply copy = client.Send("POST", "textblock/id/textblock/" + id);
            // A copy made by a POST without a body is named "Copy of " followed by the current
            // name, which after the rename is "Final".
            Assert.Equal("Copy of Final", copy.Value("Name"));
            Reply warned = client.Send("PUT", "textblock/id/textblock/" + copy.Value("Id") + "/name", Client.Element("Textblock", Client.Element("Name", "Final")));
            // Renaming the copy to a name that is already taken returns a Warning element. The
            // test does not check the status of that reply.
            Assert.NotNull(warned.Body.Element(ServiceFixture.Ns + "Warning"));

            Assert.Equal("true", client.Send("DELETE", "textblock/id/textblock/" + id).Value("Deleted"));
            Reply remaining = client.Send("GET", "textblocks/id/project/" + project + "?includedeleted=false");
            // Once the original is deleted, includedeleted=false lists only the copy.
            Assert.Equal(new[] { copy.Value("Id") }, remaining.Body.Elements().Select(t => t.Element(ServiceFixture.Ns + "Id").Value));
        }

        [Fact]
        public void TheWorkInProgressIsTheNewestRevision()
        {
            string id = NewTextblock("Draft");
            Assert.Equal(HttpStatusCode.OK, client.Send("POST", "textblock/id/textblock/" + id + "/acceptedrevisionproperty/tip").Status);
            string second = client.Send("POST", "textblockrevision/id/textblock/" + id + "/lock").Value("Id");
            // Accepting the tip and locking again leaves revision 2 as the work in progress.
            // userindependent=true finds it regardless of who holds it.
            Assert.Equal(second, client.Send("GET", "textblockrevision/id/textblock/" + id + "?status=wip&userindependent=true").Value("Id"));
            Reply tips = client.Send("GET", "textblockrevisions/id/project/" + project + "?status=wip&recursive=true");
            // A recursive project-wide query for "wip" returns only revision 2, not the accepted
            // revision 1.
            Assert.Equal(new[] { second }, tips.Body.Elements().Select(r => r.Element(ServiceFixture.Ns + "Id").Value));
        }

        [Fact]
        public void CutAndPasteMovesATextblockIntoAFolder()
        {
            string id = NewTextblock("Moving");
            string folder = client.Send("POST", "textblockfolder/id/project/" + project, Client.Element("TextblockFolder", Client.Element("Name", "Target"))).Value("Id");
            XElement contents = Client.Element("ClipboardContents", Client.Element("Cut", true),
                Client.Element("Objects", Client.Element("ObjectRef", Client.Element("Textblock", id))));
            // Marking the textblock as cut on the clipboard and then pasting it into the folder
            // moves it there. Single() asserts that the folder holds only this textblock.
            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", "clipboard", contents).Status);
            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", "textblockfolder/id/textblockfolder/" + folder + "/clipboard").Status);
            Assert.Equal(id, client.Send("GET", "textblocks/id/textblockfolder/" + folder).Body.Elements().Single().Element(ServiceFixture.Ns + "Id").Value);
        }
    }
}
