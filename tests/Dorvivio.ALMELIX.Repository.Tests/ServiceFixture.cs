/*
 * Runs the repository service as a child process for the test collection and gives tests a thin
 * HTTP client for it. The fixture copies the program files into a new temporary folder, writes a
 * configuration with two users and picks a free loopback port. It then starts the program under
 * mono and waits for "ready" on its output. Dispose stops the process and removes the folder.
 * LogOn posts to session with basic credentials and keeps the Session-Id header, which Client then
 * sends on each call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace Dorvivio.ALMELIX.Repository.Tests
{
    /// <summary>
    /// Starts the repository service from its program (CMRestApi in console mode) on 127.0.0.1,
    /// with a repository of its own in a temporary folder, and stops it afterwards.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Every element the service sends and receives is in this namespace; Reply.Value and
        /// Client.Element both depend on it.
        /// </summary>
        internal static readonly XNamespace Ns = "http://www.dorvivio-itp.com/repository";

        private readonly Process process;
        private readonly string folder;

        public ServiceFixture()
        {
            string bin = Path.GetDirectoryName(typeof(ServiceFixture).Assembly.Location);
            // A GUID-named folder keeps each fixture's repository separate, and Dispose deletes it
            // whole.
            folder = Path.Combine(Path.GetTempPath(), "repository-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // These files must sit next to the test assembly; File.Copy throws if any of them is
            // missing, which fails the fixture.
            foreach (string file in new[] { "CMRestApi.exe", "CMRestApi.exe.config", "Dorvivio.ALMELIX.Repository.dll", "Dorvivio.ALMELIX.Repository.dll.config", "libitpmdkapi.so" })
            {
                File.Copy(Path.Combine(bin, file), Path.Combine(folder, file));
            }
            // The Organization "demo" matches the last segment of BaseUri, and the two users here
            // are the accounts the tests log on with.
            File.WriteAllText(Path.Combine(folder, "itpmdkapi.ini"), "[Repository]\nFolder=repository\nOrganization=demo\n[Users]\nAdministrator=admin\nEditor=edit\n");
            // Binding to port 0 lets the system pick a free port; the listener is stopped at once
            // so the service can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // BaseUri adds the v1 API and the demo organization to the address the service listens
            // on; relative paths such as "../../v0/..." climb back out of them.
            BaseUri = "http://127.0.0.1:" + port + "/repository/v1/demo";
            process = Process.Start(new ProcessStartInfo("mono", "CMRestApi.exe /console /address:http://127.0.0.1:" + port + "/repository/")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // The output handler sets this event when a line containing "ready" arrives; WaitOne
            // waits up to 60 seconds for it.
            ManualResetEvent ready = new ManualResetEvent(false);
            process.OutputDataReceived += (sender, e) => { if (e.Data != null && e.Data.Contains("ready")) ready.Set(); };
            // Standard error is read but discarded; draining both redirected streams keeps the
            // child from blocking on a full pipe.
            process.ErrorDataReceived += (sender, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            if (!ready.WaitOne(60000))
            {
                // A fixture whose constructor throws is never disposed, so the process and folder
                // are cleaned up here before throwing.
                Dispose();
                throw new InvalidOperationException("CMRestApi did not start");
            }
        }

        public string BaseUri { get; private set; }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                // The process gets a blank line on its input and 10 seconds to exit before it is
                // killed; the folder is removed in either case.
                process.StandardInput.WriteLine();
                if (!process.WaitForExit(10000))
                {
                    process.Kill();
                }
            }
            Directory.Delete(folder, true);
        }

        internal Client LogOn(string user, string password)
        {
            Client client = new Client(BaseUri, user, password);
            Reply reply = client.Send("POST", "session");
            Assert.Equal(HttpStatusCode.OK, reply.Status);
            // Later calls from this client carry this Session-Id as well as the basic credentials.
            client.SessionId = reply.Headers["Session-Id"];
            return client;
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }

    internal sealed class Reply
    {
        internal HttpStatusCode Status;
        internal XElement Body;
        internal WebHeaderCollection Headers;

        /// <summary>
        /// Returns the text of the direct child with this name in the service namespace, or null
        /// when there is none. It throws if Body is null, which happens when the reply was empty.
        /// </summary>
        internal string Value(string name)
        {
            XElement element = Body.Element(ServiceFixture.Ns + name);
            return element == null ? null : element.Value;
        }
    }

    /// <summary>
    /// Calls the service the way its clients do: basic credentials, then the Session-Id header.
    /// </summary>
    internal sealed class Client
    {
        private readonly string baseUri;
        private readonly string credentials;

        internal Client(string baseUri, string user, string password)
        {
            this.baseUri = baseUri;
            // A null user leaves credentials null, so no Authorization header is sent; the
            // anonymous session tests rely on this.
            credentials = user == null ? null : "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
        }

        internal string SessionId { get; set; }

        internal Reply Send(string method, string path, XElement body = null, string generationId = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(baseUri + "/" + path);
            request.Method = method;
            if (credentials != null)
            {
                request.Headers.Add("Authorization", credentials);
            }
            if (SessionId != null)
            {
                request.Headers.Add("Session-Id", SessionId);
            }
            if (generationId != null)
            {
                request.Headers.Add("Generation-Id", generationId);
            }
            // UTF8Encoding(false) writes no byte order mark, so the body starts with the XML
            // itself. With no body, ContentLength is still set to 0 and no request stream is
            // opened.
            byte[] bytes = body == null ? new byte[0] : new UTF8Encoding(false).GetBytes(body.ToString());
            if (body != null)
            {
                request.ContentType = "text/xml";
            }
            request.ContentLength = bytes.Length;
            if (bytes.Length > 0)
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                // Error statuses raise a WebException whose Response still carries the status and
                // body, so 4xx and 5xx answers also become a Reply. If no response came back at
                // all, response is null and the code below throws.
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string text = reader.ReadToEnd();
                // An empty body gives a null Body; any other body must be well-formed XML, or
                // Parse throws.
                return new Reply { Status = response.StatusCode, Headers = response.Headers, Body = text.Length == 0 ? null : XElement.Parse(text) };
            }
        }

        /// <summary>
        /// Builds an element in the service namespace. Content can be strings, numbers, booleans or
        /// nested elements, as XElement accepts.
        /// </summary>
        internal static XElement Element(string name, params object[] content)
        {
            return new XElement(ServiceFixture.Ns + name, content);
        }
    }
}
