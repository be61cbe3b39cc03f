/*
 * Exercises the repository service's administration endpoints through a client logged on as
 * Administrator. They cover creating, copying and role-assigning users, per-object role
 * authorizations, tab-wise project configuration and folder settings, the instance settings inside
 * bom-config, and server jobs. Through the "service" collection every test shares one
 * ServiceFixture, and xUnit runs the classes in that collection one after another. GUID-based
 * names keep each test's users and projects apart from data left by others.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Xunit;

namespace Dorvivio.ALMELIX.Repository.Tests
{
    [Collection("service")]
    public class AdministrationTests
    {
        private readonly Client client;

        public AdministrationTests(ServiceFixture service)
        {
            // Each test instance logs on anew and keeps the returned client for all its requests.
            client = service.LogOn("Administrator", "admin");
        }

        /// <summary>
        /// The children are in alphabetical order, the order in which the DataContract serializer
        /// reads members by default.
        /// </summary>
        private static XElement User(string name, string password)
        {
            return Client.Element("User", Client.Element("FullName", "Full " + name), Client.Element("Name", name), Client.Element("Password", password));
        }

        [Fact]
        public void UsersAreCreatedCopiedAndCreatedWithRoles()
        {
            string name = "u" + Guid.NewGuid().ToString("N");
            Assert.Equal(HttpStatusCode.OK, client.Send("POST", "user", User(name, "pw")).Status);
            // Posting a second user with the same name is refused with Forbidden even with another
            // password.
            Assert.Equal(HttpStatusCode.Forbidden, client.Send("POST", "user", User(name, "other")).Status);
            // The copy is authorised with the source user's password and returns the new user with
            // the source's FullName.
            Reply copy = client.Send("POST", "usercopy", Client.Element("UserCopy", Client.Element("NewPassword", "pw2"), Client.Element("NewUserName", name + "copy"), Client.Element("Password", "pw"), Client.Element("UserName", name)));
            Assert.Equal("Full " + name, copy.Value("FullName"));
            // Roles is a list of strings, so each entry sits in the serialization Arrays namespace
            // rather than the service's.
            XNamespace arrays = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";
            Reply withRoles = client.Send("POST", "userwithinitialroles", Client.Element("UserWithInitialRoles",
                Client.Element("Roles", new XElement(arrays + "string", "Developer"), new XElement(arrays + "string", "Reviewer")), User(name + "roles", "pw3")));
            Assert.Equal(HttpStatusCode.OK, withRoles.Status);

            XElement[] users = client.Send("GET", "users").Body.Elements().ToArray();
            // Three users start with the GUID-based name: the original, name+"copy" and
            // name+"roles"; no other test can create them.
            Assert.Equal(3, users.Count(u => u.Element(ServiceFixture.Ns + "Name").Value.StartsWith(name, StringComparison.Ordinal)));
            // A user's roles come back as one comma-joined value in the order given.
            Assert.Equal("Developer,Reviewer", users.Single(u => u.Element(ServiceFixture.Ns + "Name").Value == name + "roles").Element(ServiceFixture.Ns + "Roles").Value);
        }

        [Fact]
        public void AuthorizationsArePutReadAndChangedByName()
        {
            string project = ProjectTests.NewProject(client, "Authorized" + Guid.NewGuid().ToString("N"));
            string name = "a" + Guid.NewGuid().ToString("N");
            string user = client.Send("POST", "user", User(name, "pw")).Value("Id");
            XElement roles = client.Send("GET", "roles").Body;
            // role maps a role name to its id through the list read once above.
            Func<string, string> role = n => roles.Elements().Single(r => r.Element(ServiceFixture.Ns + "Name").Value == n).Element(ServiceFixture.Ns + "Id").Value;
            Func<XElement> read = () => client.Send("GET", "authorizations?user=" + user + "&object=project/" + project).Body;

            XElement put = Client.Element("Authorizations", Client.Element("Authorization", Client.Element("RoleId", role("Developer"))), Client.Element("Authorization", Client.Element("RoleId", role("Reviewer"))));
            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", "authorizations?user=" + user + "&object=project/" + project + "&mode=0", put).Status);
            Assert.Equal(new[] { role("Developer"), role("Reviewer") }, read().Elements().Select(a => a.Element(ServiceFixture.Ns + "RoleId").Value));

            // This deletion names the user, the role and the project by name, not by id; the
            // project's name is looked up from its id first, and only Developer is removed.
            Assert.Equal(HttpStatusCode.OK, client.Send("DELETE", "authorization?user=" + name + "&roles=Developer&projects=" + client.Send("GET", "project/id/project/" + project).Value("Name") + "&reset=false").Status);
            Assert.Equal(new[] { role("Reviewer") }, read().Elements().Select(a => a.Element(ServiceFixture.Ns + "RoleId").Value));
            // A project name that matches no project gives NotFound.
            Assert.Equal(HttpStatusCode.NotFound, client.Send("POST", "authorization?user=" + name + "&roles=Developer&projects=NoSuchProject&reset=false").Status);
        }

        [Fact]
        public void AProjectsConfigurationIsSetTabByTabAndFoldersInheritTheirSettings()
        {
            string project = ProjectTests.NewProject(client, "Configured" + Guid.NewGuid().ToString("N"));
            client.Send("PUT", "objectconfig/id/project/" + project, Client.Element("ObjectConfig", Client.Element("General", "pagesize=A4"), Client.Element("Project", "archive=yes")));
            // This PUT sends only General, yet Project keeps archive=yes from the first PUT, so
            // tabs left out are left unchanged.
            Reply config = client.Send("PUT", "objectconfig/id/project/" + project, Client.Element("ObjectConfig", Client.Element("General", "pagesize=Letter")));
            Assert.Equal("pagesize=Letter", config.Value("General"));
            Assert.Equal("archive=yes", client.Send("GET", "objectconfig/id/project/" + project).Value("Project"));

            string folder = client.Send("POST", "textblockfolder/id/project/" + project, Client.Element("TextblockFolder", Client.Element("Name", "Letters"))).Value("Id");
            // The settings are put with the project's id and read back with the folder's id, so
            // the folder reports what its project holds.
            client.Send("PUT", "textblockfolderconfig/id/textblockfolder/" + project, Client.Element("TextblockFolderConfig", Client.Element("Settings", "spellcheck=en")));
            Assert.Equal("spellcheck=en", client.Send("GET", "textblockfolderconfig/id/textblockfolder/" + folder).Value("Settings"));
        }

        [Fact]
        public void TheInstanceConfigurationIsPartOfTheBomConfiguration()
        {
            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", "instanceconfig", Client.Element("InstanceConfig", Client.Element("Settings", "server=print1"))).Status);
            string json = client.Send("GET", "bom-config").Value("Json");
            // The bom-config JSON combines the organization from the service's configuration with
            // the instance settings just put.
            Assert.Contains("\"organization\":\"demo\"", json);
            Assert.Contains("\"instance\":\"server=print1\"", json);
        }

        [Fact]
        public void AServerJobAnswersWithWhatItWasSent()
        {
            Reply job = client.Send("POST", "serverjob", Client.Element("ServerParameters", Client.Element("Job", "reindex"), Client.Element("Parameters", "project=Letters")));
            Assert.Equal("reindex", job.Value("Job"));
            Assert.Contains("project=Letters", job.Body.Element(ServiceFixture.Ns + "Result").Element(ServiceFixture.Ns + "Text").Value);
            // A request without Job is refused with Forbidden.
            Assert.Equal(HttpStatusCode.Forbidden, client.Send("POST", "serverjob", Client.Element("ServerParameters", Client.Element("Parameters", "x"))).Status);
        }
    }
}
