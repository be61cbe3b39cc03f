/*
 * Checks session handling against the shared service. The API version must be readable
 * anonymously, and a session must work by its Session-Id alone until logoff. Wrong passwords and
 * missing credentials must be refused, and canlogon must check credentials without opening a
 * session. Anonymous clients are built with a null user, so they send no Authorization header.
 */
using System.Net;
using Xunit;

namespace Dorvivio.ALMELIX.Repository.Tests
{
    [Collection("service")]
    public class SessionTests
    {
        private readonly ServiceFixture service;

        public SessionTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void ApiVersionIsReadWithoutLogon()
        {
            Reply reply = new Client(service.BaseUri, null, null).Send("GET", "apiversion");
            Assert.Equal(HttpStatusCode.OK, reply.Status);
            Assert.Equal("2", reply.Value("Major"));
            Assert.Equal("1", reply.Value("Minor"));
        }

        [Fact]
        public void LogOnGivesASessionThatLogOffEnds()
        {
            Client client = service.LogOn("Administrator", "admin");
            // This client has no credentials and carries only the session id, which shows the
            // session alone authorizes the call.
            Reply groups = new Client(service.BaseUri, null, null) { SessionId = client.SessionId }.Send("GET", "projectgroups");
            Assert.Equal(HttpStatusCode.OK, groups.Status);

            Assert.Equal(HttpStatusCode.OK, client.Send("DELETE", "session").Status);
            Reply after = new Client(service.BaseUri, null, null) { SessionId = client.SessionId }.Send("GET", "projectgroups");
            // After DELETE on session, the same id must be answered with 401 and category
            // UNAUTHORIZED.
            Assert.Equal(HttpStatusCode.Unauthorized, after.Status);
            Assert.Equal("UNAUTHORIZED", after.Value("Category"));
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            Reply logon = new Client(service.BaseUri, "Administrator", "wrong").Send("POST", "session");
            // A failed logon still answers 200; the failure shows as Code "1" and an empty or
            // missing session Id.
            Assert.Equal(HttpStatusCode.OK, logon.Status);
            Assert.Equal("1", logon.Value("Code"));
            Assert.True(string.IsNullOrEmpty(logon.Value("Id")));

            Reply call = new Client(service.BaseUri, "Administrator", "wrong").Send("GET", "projectgroups");
            // A call with wrong basic credentials and no session must fail with category
            // RequestCouldNotBeCompleted.
            Assert.Equal("RequestCouldNotBeCompleted", call.Value("Category"));
        }

        [Fact]
        public void CallsWithoutCredentialsAreAnsweredUnauthorized()
        {
            Client anonymous = new Client(service.BaseUri, null, null);
            Assert.Equal(HttpStatusCode.Unauthorized, anonymous.Send("GET", "canlogon").Status);
            Assert.Equal(HttpStatusCode.Unauthorized, anonymous.Send("GET", "projectgroups").Status);
            // DELETE on session without a session or credentials must still answer 200.
            Assert.Equal(HttpStatusCode.OK, anonymous.Send("DELETE", "session").Status);
        }

        [Fact]
        public void TheInstanceConfigurationIsNotSetWithoutCredentials()
        {
            Client anonymous = new Client(service.BaseUri, null, null);
            Assert.Equal(HttpStatusCode.Unauthorized, anonymous.Send("PUT", "instanceconfig", Client.Element("InstanceConfig", Client.Element("Settings", "server=other"))).Status);
        }

        [Fact]
        public void CanLogOnChecksCredentialsWithoutASession()
        {
            Reply good = new Client(service.BaseUri, "Editor", "edit").Send("GET", "canlogon?interactive=true");
            Assert.Equal("0", good.Value("Code"));
            // With accepted credentials, Code is "0" and the Id element is present but empty,
            // since canlogon opens no session.
            Assert.Equal(string.Empty, good.Value("Id"));
            Reply bad = new Client(service.BaseUri, "Editor", "nope").Send("GET", "canlogon?interactive=true");
            Assert.Equal("1", bad.Value("Code"));
        }
    }
}
