using System;
using System.Linq;
using System.Net;
using Xunit;

namespace Dorvivio.ALMELIX.Repository.Tests
{
    [Collection("service")]
    public class DatabackboneTests
    {
        private readonly Client client;

        public DatabackboneTests(ServiceFixture service)
        {
            client = service.LogOn("Administrator", "admin");
        }

        [Fact]
        public void EveryProjectHasADatabackboneWithRevisions()
        {
            string name = "Backbone" + Guid.NewGuid().ToString("N");
            string project = ProjectTests.NewProject(client, name);
            Reply databackbone = client.Send("GET", "Databackbone/id/project/" + project);
            Assert.Equal(name, databackbone.Value("Name"));
            string id = databackbone.Value("Id");

            Reply locked = client.Send("POST", "databackbonerevision/id/databackbone/" + id + "/lock");
            Assert.Equal(HttpStatusCode.OK, locked.Status);
            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", "databackbonerevision/id/databackbonerevision/" + locked.Value("Id") + "/description", Client.Element("DatabackboneRevision", Client.Element("Description", "Customer data"))).Status);
            Assert.Equal(HttpStatusCode.OK, client.Send("DELETE", "databackbonerevision/id/databackbone/" + id + "/lock").Status);
            Assert.Equal(HttpStatusCode.OK, client.Send("POST", "databackbone/id/databackbone/" + id + "/publishedrevisionproperty/tip").Status);

            Reply published = client.Send("GET", "DatabackboneRevision/id/Databackbone/" + id + "?status=published");
            Assert.Equal("Customer data", published.Value("Description"));
            Reply atLeastAccepted = client.Send("GET", "databackbonerevision/id/databackbone/" + id + "?minstatus=accepted");
            Assert.Equal(published.Value("Id"), atLeastAccepted.Value("Id"));

            Assert.Equal(HttpStatusCode.OK, client.Send("PUT", "databackbonerevision/id/databackbonerevision/" + published.Value("Id") + "/rejectionproperty", Client.Element("Rejection", Client.Element("Reason", "Wrong fields"))).Status);
            Reply revisions = client.Send("GET", "databackbonerevisions/id/databackbone/" + id);
            Assert.Equal("rejected", revisions.Body.Elements().Single().Element(ServiceFixture.Ns + "Status").Value);
        }
    }
}
