/*
 * Runs the GetProjectListing program end to end. Each test gets its own listener on a free
 * loopback port and its own temporary output file, calls Program.Main and inspects the XML it
 * writes. Tests that need extra items add entries to replies before calling Run, and the Serve
 * thread looks each request up in that dictionary. Serve also stores the Session-Id header of
 * every path in sessions for later asserts. Dispose closes the listener, which ends the Serve
 * thread, and deletes the output file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace GetProjectListing.Tests
{
    /// <summary>
    /// Runs GetProjectListing's Main against the repository service's XML, served by this test on
    /// 127.0.0.1: each request path answers the XML given for it; an unlisted revision answers 403
    /// with an Exception element (no revision at that status) and any other unlisted path an
    /// empty listing named after its first segment.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        private const string Ns = "http://www.dorvivio-itp.com/repository";
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUri;
        /// <summary>
        /// A fresh GUID per instance keeps tests from reading or deleting each other's output.
        /// </summary>
        private readonly string output = Path.Combine(Path.GetTempPath(), "listing-" + Guid.NewGuid().ToString("N") + ".xml");
        /// <summary>
        /// Keys are paths after "/v1/org/", including any query string, because Serve matches on
        /// PathAndQuery.
        /// </summary>
        private readonly Dictionary<string, string> replies = new Dictionary<string, string>
        {
            { "apiversion", "<ApiVersion><Major>2</Major><Minor>1</Minor></ApiVersion>" },
            { "session", "<Session><Id>s1</Id></Session>" },
            { "projectgroups", "<ProjectGroups><ProjectGroup><Name>Retail</Name><Id>g1</Id></ProjectGroup></ProjectGroups>" },
            { "projects/path/group/Retail?includeDeleted=false", "<Projects><Project><Name>Letters</Name><Id>p1</Id></Project><Project><Name>Other</Name><Id>p2</Id></Project></Projects>" },
            { "Views/id/project/p1", "<Views><View><Name>Main</Name><Id>v1</Id></View></Views>" },
            { "ViewRevision/id/View/v1?status=published", "<ViewRevision><ModifyDate>2024-01-02</ModifyDate><Description>first\nsecond</Description></ViewRevision>" },
            { "Databackbone/id/project/p1", "<Databackbone><Name>Backbone</Name><Id>d1</Id></Databackbone>" },
            { "Databackbone/id/project/p2", "<Databackbone><Name>Backbone</Name><Id>d2</Id></Databackbone>" },
            { "DatabackboneRevision/id/Databackbone/d1?status=accepted", "<DatabackboneRevision><ModifyDate>2024-02-03</ModifyDate><Description>db</Description></DatabackboneRevision>" },
        };
        /// <summary>
        /// Maps each requested path to the Session-Id header of the last request for it. A request
        /// without the header stores null.
        /// </summary>
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();

        public ProgramTests()
        {
            // Binding to port 0 lets the system pick a free port, which is read back and released
            // so HttpListener can use it.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            baseUri = "http://127.0.0.1:" + port + "/v1/org";
            // HttpListener only accepts prefixes that end in a slash.
            listener.Prefixes.Add(baseUri + "/");
            listener.Start();
            // A background thread does not keep the test process alive after the tests finish.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            // Closing the listener makes the blocked GetContext throw, which returns Serve from
            // its loop.
            listener.Close();
            // File.Delete does nothing when the file is missing, as after OlderServiceIsRefused.
            File.Delete(output);
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Strips the fixed base path. For example,
                // "/v1/org/ViewRevision/id/View/v1?status=published" becomes the replies key
                // "ViewRevision/id/View/v1?status=published".
                string path = context.Request.Url.PathAndQuery.Substring("/v1/org/".Length);
                string reply;
                // This is recorded before the reply is sent, so a client call that has returned
                // has already been recorded.
                sessions[path] = context.Request.Headers["Session-Id"];
                context.Response.StatusCode = 200;
                if (!replies.TryGetValue(path, out reply))
                {
                    // The first segment before '/' or '?' names the empty reply. For example,
                    // "Documenttemplates/id/project/p1" gets an empty Documenttemplates element
                    // with status 200.
                    string name = path.Split('/', '?')[0];
                    // An unlisted revision, such as "ViewRevision/id/View/v1?status=accepted",
                    // instead gets 403 and an empty Exception element. This is how the tests
                    // simulate an item with no revision at that status.
                    if (name.EndsWith("Revision"))
                    {
                        context.Response.StatusCode = 403;
                        name = "Exception";
                    }
                    reply = "<" + name + "/>";
                }
                // Every element, the root included, is moved into the Ns namespace, so the reply
                // strings can be written without one.
                XElement root = XElement.Parse(reply);
                foreach (XElement element in root.DescendantsAndSelf())
                {
                    element.Name = XName.Get(element.Name.LocalName, Ns);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(root.ToString());
                context.Response.ContentType = "application/xml";
                // The length is set before writing, so the body goes out with a Content-Length
                // rather than chunked.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Main takes the output path, the base URI, the project name and the revision status, in
        /// that order. A zero exit code is required before the written file is loaded.
        /// </summary>
        private XElement Run(string project, string status)
        {
            Assert.Equal(0, Program.Main(new[] { output, baseUri, project, status }));
            return XDocument.Load(output).Root;
        }

        [Fact]
        public void ListsTheProjectWithItsItemRevisions()
        {
            XElement listing = Run("Letters", "accepted");

            Assert.Equal("1.2", listing.Attribute("Version").Value);
            XElement project = listing.Element("Group").Elements("Project").Single();
            Assert.Equal("Letters", project.Attribute("Name").Value);
            // The four sections appear in this order even though the Mastertemplates and Styling
            // paths are unlisted and answer empty listings.
            Assert.Equal(new[] { "Content", "Data", "Mastertemplates", "Styling" }, project.Elements().Select(e => e.Name.LocalName));
            // "accepted" falls back to the published revision; line breaks are written as \n.
            XElement view = project.Element("Content").Element("Views").Element("View");
            Assert.Equal("Main", view.Attribute("Name").Value);
            Assert.Equal("2024-01-02", view.Attribute("ModificationDate").Value);
            // The expected value holds a backslash followed by n, not a line break.
            Assert.Equal("first\\nsecond", view.Attribute("ModificationDescription").Value);
            // The accepted Databackbone revision exists in replies, so its own date is used with
            // no fallback.
            Assert.Equal("2024-02-03", project.Element("Data").Element("Databackbone").Attribute("ModificationDate").Value);
        }

        [Fact]
        public void ItemsWithoutRevisionAtTheStatusAreLeftOut()
        {
            // An empty project name lists every project of the group. With "draft", no revision
            // path is in replies, so each one answers 403.
            XElement listing = Run("", "draft");

            Assert.Equal(new[] { "Letters", "Other" }, listing.Element("Group").Elements("Project").Select(p => p.Attribute("Name").Value));
            XElement project = listing.Element("Group").Element("Project");
            // The view has a published revision, yet it is left out: the fallback to published
            // does not apply for "draft".
            Assert.Empty(project.Element("Content").Element("Views").Elements());
            Assert.Empty(project.Element("Data").Elements("Databackbone"));
        }

        [Fact]
        public void DocumentTemplateNamesItsSourceAndParameters()
        {
            // xUnit creates a new instance for each test, so these additions to replies do not
            // reach other tests.
            replies["Documenttemplates/id/project/p1"] = "<Documenttemplates><Documenttemplate><Name>Offer</Name><Id>t1</Id></Documenttemplate></Documenttemplates>";
            replies["DocumenttemplateRevision/id/Documenttemplate/t1?status=accepted"] = "<DocumenttemplateRevision><ModifyDate>2024-03-04</ModifyDate><Description>t</Description>"
                + "<MasterTemplateCode><Quickdocument>q1</Quickdocument></MasterTemplateCode><Parameters>"
                + "<Parameter><Name>Amount</Name><Type>Number</Type><Value>12</Value></Parameter>"
                + "<Parameter><Name>Intro</Name><Type>TEXTBLOCK</Type><Value>b1</Value></Parameter></Parameters></DocumenttemplateRevision>";
            replies["Quickdocument/id/Quickdocument/q1"] = "<Quickdocument><Name>Base</Name><Path>Letters/Quick</Path></Quickdocument>";
            replies["Textblock/id/Textblock/b1"] = "<Textblock><Name>Hello</Name><Path>Blocks</Path></Textblock>";

            XElement template = Run("Letters", "accepted").Descendants("Documenttemplate").Single();

            Assert.Equal("Base", template.Element("Quickdocument").Attribute("Name").Value);
            Assert.Equal("Letters/Quick", template.Element("Quickdocument").Attribute("Path").Value);
            // A Number parameter keeps its value. A TEXTBLOCK parameter is replaced by the text
            // block's path and name joined with a backslash, giving "Blocks\Hello" for b1.
            Assert.Equal(new[] { "Amount=12", "Intro=Blocks\\Hello" }, template.Element("Parameters").Elements().Select(p => p.Attribute("Name").Value + "=" + p.Attribute("Value").Value));
        }

        [Fact]
        public void DocumentTemplateWithoutSourceIsListedWithoutOne()
        {
            replies["Documenttemplates/id/project/p1"] = "<Documenttemplates><Documenttemplate><Name>Plain</Name><Id>t2</Id></Documenttemplate></Documenttemplates>";
            replies["DocumenttemplateRevision/id/Documenttemplate/t2?status=accepted"] = "<DocumenttemplateRevision><ModifyDate>2024-03-05</ModifyDate><Description>p</Description>"
                + "<MasterTemplateCode/><Parameters/></DocumenttemplateRevision>";

            XElement template = Run("Letters", "accepted").Descendants("Documenttemplate").Single();

            Assert.Equal("Plain", template.Attribute("Name").Value);
            // An empty MasterTemplateCode gives no Quickdocument element. An empty Parameters
            // still yields its element.
            Assert.Equal(new[] { "Parameters" }, template.Elements().Select(e => e.Name.LocalName));
        }

        [Fact]
        public void OlderServiceIsRefused()
        {
            // Version 2.1 is accepted by the other tests. Lowering the minor version to 2.0 makes
            // Main return 1 before any output file is written.
            replies["apiversion"] = "<ApiVersion><Major>2</Major><Minor>0</Minor></ApiVersion>";

            Assert.Equal(1, Program.Main(new[] { output, baseUri, "Letters", "accepted" }));
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void RequestWithBodyCarriesTheSession()
        {
            // The "session" reply supplies the id s1 that later requests are expected to send.
            using (var rest = new RestInterface(baseUri, "u", "p"))
            {
                // The unlisted "projects" path answers an empty projects element with status 200.
                rest.POST("projects", "projects", new XElement("Project"));
            }
            // The POST with a body must carry the same Session-Id header that the session reply
            // supplied.
            Assert.Equal("s1", sessions["projects"]);
        }
    }
}
