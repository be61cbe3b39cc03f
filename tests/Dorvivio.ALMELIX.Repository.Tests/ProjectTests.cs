/*
 * Covers projects and the service's addressing rules. The tests create and list projects, enforce
 * unique names, find nested textblock folders by id and by path, and list revisions by their
 * object. They also check the replies for an unsupported method, a wrong object kind and an
 * unknown id. NewProject is shared with the other test classes, which build their data on it.
 * Failures come back as an Exception element, and the tests read its Category.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Xunit;

namespace Dorvivio.ALMELIX.Repository.Tests
{
    [Collection("service")]
    public class ProjectTests
    {
        private readonly Client client;

        public ProjectTests(ServiceFixture service)
        {
            client = service.LogOn("Administrator", "admin");
        }

        /// <summary>
        /// Asserts OK before reading Id, so a failed creation stops the calling test here instead
        /// of passing a null id onward.
        /// </summary>
        internal static string NewProject(Client client, string name)
        {
            Reply created = client.Send("POST", "project", Client.Element("CreateProjectParams", Client.Element("Name", name)));
            Assert.Equal(HttpStatusCode.OK, created.Status);
            return created.Value("Id");
        }

        [Fact]
        public void ANewProjectIsListedInItsGroupAndAmongAll()
        {
            string name = "Listed" + Guid.NewGuid().ToString("N");
            string id = NewProject(client, name);

            Reply groups = client.Send("GET", "projectgroups");
            // The group listing must include a group whose Name is the empty string.
            Assert.Contains(groups.Body.Elements(ServiceFixture.Ns + "ProjectGroup"), g => g.Element(ServiceFixture.Ns + "Name").Value == string.Empty);
            Reply inGroup = client.Send("GET", "projects/path/group?includeDeleted=false");
            Assert.Contains(inGroup.Body.Elements(ServiceFixture.Ns + "Project"), p => p.Element(ServiceFixture.Ns + "Id").Value == id);
            Reply all = client.Send("GET", "projects");
            Assert.Contains(all.Body.Elements(ServiceFixture.Ns + "Project"), p => p.Element(ServiceFixture.Ns + "Name").Value == name);
            Assert.Equal(name, client.Send("GET", "project/id/project/" + id).Value("Name"));
        }

        [Fact]
        public void AProjectNameIsTakenOnlyOnce()
        {
            string name = "Twice" + Guid.NewGuid().ToString("N");
            NewProject(client, name);
            // A second create with the same name must be refused with 403 and an Exception body of
            // category INVALID.
            Reply second = client.Send("POST", "project", Client.Element("CreateProjectParams", Client.Element("Name", name)));
            Assert.Equal(HttpStatusCode.Forbidden, second.Status);
            Assert.Equal(ServiceFixture.Ns + "Exception", second.Body.Name);
            Assert.Equal("INVALID", second.Value("Category"));
        }

        [Fact]
        public void FoldersNestAreFoundByPathAndMustBeEmptyToDelete()
        {
            string name = "Folders" + Guid.NewGuid().ToString("N");
            string project = NewProject(client, name);
            // Letters is created under the project and Intro under Letters, which gives a
            // two-level tree.
            string letters = client.Send("POST", "textblockfolder/id/project/" + project, Client.Element("TextblockFolder", Client.Element("Name", "Letters"))).Value("Id");
            string intro = client.Send("POST", "textblockfolder/id/textblockfolder/" + letters, Client.Element("TextblockFolder", Client.Element("Name", "Intro"))).Value("Id");

            Reply top = client.Send("GET", "TextblockFolders/id/project/" + project);
            // Only top-level folders are listed for the project, so Intro must be absent.
            Assert.Equal(new[] { "Letters" }, top.Body.Elements().Select(f => f.Element(ServiceFixture.Ns + "Name").Value));
            // The path lookup (project name, then Letters) lists that folder's children, so Intro
            // must be the single result.
            Reply byPath = client.Send("GET", "textblockfolders/path/" + name + "/Letters");
            Assert.Equal(intro, byPath.Body.Elements().Single().Element(ServiceFixture.Ns + "Id").Value);
            // Intro reports "Letters" as its Path, which is its parent's path without its own
            // name.
            Assert.Equal("Letters", client.Send("GET", "textblockfolder/id/textblockfolder/" + intro).Value("Path"));

            // Deleting Letters must fail with 403 while it still holds Intro; it succeeds only
            // after Intro is renamed and deleted.
            Assert.Equal(HttpStatusCode.Forbidden, client.Send("DELETE", "textblockfolder/id/textblockfolder/" + letters).Status);
            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", "textblockfolder/id/textblockfolder/" + intro + "/name", Client.Element("TextblockFolder", Client.Element("Name", "Opening"))).Status);
            Assert.Equal(HttpStatusCode.OK, client.Send("DELETE", "textblockfolder/id/textblockfolder/" + intro).Status);
            Assert.Equal(HttpStatusCode.OK, client.Send("DELETE", "textblockfolder/id/textblockfolder/" + letters).Status);
            // With both folders deleted, the listing that leaves out deleted folders must be
            // empty.
            Assert.Empty(client.Send("GET", "textblockfolders/id/project/" + project + "?includedeleted=false").Body.Elements());
        }

        [Fact]
        public void AMethodNoOperationOfTheAddressTakesIsNotAllowed()
        {
            string id = NewProject(client, "Kept" + Guid.NewGuid().ToString("N"));
            // A method the address has no operation for must give 405, while GET on the same
            // project still succeeds.
            Assert.Equal(HttpStatusCode.MethodNotAllowed, client.Send("DELETE", "project/id/project/" + id).Status);
            Assert.Equal(HttpStatusCode.MethodNotAllowed, client.Send("GET", "session").Status);
            Assert.Equal(HttpStatusCode.OK, client.Send("GET", "project/id/project/" + id).Status);
        }

        [Fact]
        public void AProjectIsNotReadAsAnotherKindOfObject()
        {
            string id = NewProject(client, "Kind" + Guid.NewGuid().ToString("N"));
            // Reading a project id through the textblock address must give 404, so ids are checked
            // against the object kind.
            Assert.Equal(HttpStatusCode.NotFound, client.Send("GET", "textblock/id/textblock/" + id).Status);
        }

        [Fact]
        public void TheRevisionsOfALibraryFormAndMetadataAreListedByTheirObject()
        {
            string project = NewProject(client, "Revisions" + Guid.NewGuid().ToString("N"));
            // Objects created by these POSTs reply with Result/ObjectId rather than a plain Id.
            Func<Reply, string> created = reply => reply.Body.Element(ServiceFixture.Ns + "Result").Element(ServiceFixture.Ns + "ObjectId").Value;
            string library = created(client.Send("POST", "library/id/project/" + project, Client.Element("Library", Client.Element("Name", "Functions"))));
            string form = created(client.Send("POST", "form/id/project/" + project, Client.Element("Form", Client.Element("Name", "Claim"))));
            // Metadata is created through the v2 API, with empty Content.
            string metadata = created(client.Send("POST", "../../v2/demo/metadata/id/project/" + project, Client.Element("MetadataContent", Client.Element("Content", ""))));
            // Each pair holds a listing address prefix and an object id. Every listing must return
            // OK and exactly one revision whose ObjectId points back at that object.
            foreach (string[] listing in new[] { new[] { "libraryrevisions/id/library/", library }, new[] { "formrevisions/id/form/", form }, new[] { "metadatarevisions/id/metadata/", metadata } })
            {
                Reply revisions = client.Send("GET", listing[0] + listing[1]);
                Assert.Equal(HttpStatusCode.OK, revisions.Status);
                Assert.Equal(listing[1], revisions.Body.Elements().Single().Element(ServiceFixture.Ns + "ObjectId").Value);
            }
        }

        [Fact]
        public void ARevisionIsNotReadAsAnotherKindOfRevision()
        {
            string project = NewProject(client, "RevisionKind" + Guid.NewGuid().ToString("N"));
            string textblock = ChangesetTests.NewTextblock(client, project, "Greeting");
            string revision = client.Send("GET", "textblockrevisions/id/textblock/" + textblock).Body.Elements().Single().Element(ServiceFixture.Ns + "Id").Value;
            Assert.Equal(HttpStatusCode.OK, client.Send("GET", "textblockrevisioncontent/id/textblockrevision/" + revision).Status);
            // The same textblock revision id, asked for as a corporate brand revision, must give
            // 404.
            Assert.Equal(HttpStatusCode.NotFound, client.Send("GET", "corporatebrandrevisioncontent/id/corporatebrandrevision/" + revision).Status);
        }

        [Fact]
        public void AnUnknownObjectIsNotFound()
        {
            // The test expects no textblock with this id in the fresh repository; the reply must
            // be 404 with category NO_SUCH_RESOURCE.
            Reply reply = client.Send("GET", "textblock/id/textblock/999999");
            Assert.Equal(HttpStatusCode.NotFound, reply.Status);
            Assert.Equal(ServiceFixture.Ns + "Exception", reply.Body.Name);
            Assert.Equal("NO_SUCH_RESOURCE", reply.Value("Category"));
        }
    }
}
