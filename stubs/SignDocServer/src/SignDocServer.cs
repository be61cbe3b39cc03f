// Stand-in for the e-signature ("SignDoc") REST/JSON server that 036 SignDocumentPack calls; the
// real server can't be had here. It listens on 127.0.0.1, keeps its packages in memory and checks
// what it is sent: the api_key header, the JSON bodies and the state of each package. It reads
// HTTP/1.1 itself on a TcpListener, since Mono's HttpListener refuses (411) the body-less POST that
// Mono's HttpWebRequest sends without a Content-Length.
// Calls served (API versions v3 and v6):
//   POST   v{n}/packages [?delete_existing=true]   {id, name[, custom (v6)]} -> 201 {"id": ...}
//   POST   v{n}/packages/{id}/document   {id, name, fileName, format (docx|doc|pdf), content (base64)}
//   POST   v{n}/packages/{id}/scheduler
//   DELETE v{n}/packages/{id}
// Errors answer {"list": [{"code": ..., "message": ...}]}: code 1 for a wrong api_key, 16 for an
// unknown API version, 1048 for scheduling a package without documents, and the HTTP status
// (400, 404, 405, 409) for anything else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace SignDocServer
{
    public class SignDocPackage
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Custom { get; set; }
        public int ApiVersion { get; set; }
        public bool Scheduled { get; set; }
        public List<SignDocDocument> Documents { get; } = new List<SignDocDocument>();
    }

    public class SignDocDocument
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string FileName { get; set; }
        public string Format { get; set; }
        public byte[] Content { get; set; }
    }

    public class SignDocServer : IDisposable
    {
        private static readonly string[] formats = { "docx", "doc", "pdf" };
        private readonly TcpListener listener;
        private readonly string apiKey;

        public SignDocServer(int port, string apiKey)
        {
            this.apiKey = apiKey;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>The packages by id; read it only while no request is running.</summary>
        public Dictionary<string, SignDocPackage> Packages { get; } = new Dictionary<string, SignDocPackage>();

        /// <summary>Where each request is logged, if set.</summary>
        public TextWriter Log { get; set; }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    Request request;
                    try
                    {
                        request = Request.Read(stream);
                    }
                    catch (Exception)
                    {
                        // A request that can't be parsed drops the connection with no response.
                        // This happens when the request line has no target, when a header has no
                        // colon, or when Content-Length is not a number. HTTP/1.1 instead has a
                        // server answer 400 to an invalid request line.
                        continue;
                    }
                    int status;
                    string body;
                    try
                    {
                        body = Handle(request, out status);
                    }
                    catch (RequestException e)
                    {
                        status = e.Status;
                        body = "{\"list\": [{\"code\": \"" + e.Code + "\", \"message\": \"" + e.Message.Replace("\"", "'").Replace("\\", "/") + "\"}]}";
                    }
                    Log?.WriteLine("{0} {1} -> {2}", request.Method, request.Target, status);
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    // The reason phrase is the HttpStatusCode name, so 404 sends NotFound and 405
                    // sends MethodNotAllowed rather than the registered text such as Method Not
                    // Allowed. HTTP/1.1 lets clients ignore the phrase.
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (HttpStatusCode)status + "\r\nContent-Type: application/json\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
        }

        private string Handle(Request request, out int status)
        {
            string key;
            if (!request.Headers.TryGetValue("api_key", out key) || key != apiKey)
            {
                throw new RequestException(401, "1", "Invalid application key");
            }
            string[] path = request.Path.Trim('/').Split('/');
            int version = path[0] == "v3" ? 3 : path[0] == "v6" ? 6 : 0;
            if (version == 0)
            {
                throw new RequestException(404, "16", "API version " + path[0] + " is not available");
            }
            status = 200;
            if (path.Length == 2 && path[1] == "packages")
            {
                Expect(request, "POST");
                status = 201;
                return "{\"id\": \"" + CreatePackage(version, ReadFields(request, version == 6 ? "custom" : null, "id", "name"), request.Target.EndsWith("?delete_existing=true", StringComparison.Ordinal)) + "\"}";
            }
            if (path.Length < 3 || path[1] != "packages")
            {
                throw new RequestException(404, "404", "Unknown resource " + request.Path);
            }
            SignDocPackage package;
            if (!Packages.TryGetValue(path[2], out package))
            {
                throw new RequestException(404, "404", "No package with id " + path[2]);
            }
            if (path.Length == 3)
            {
                Expect(request, "DELETE");
                Packages.Remove(package.Id);
                return "{}";
            }
            Expect(request, "POST");
            if (package.Scheduled)
            {
                throw new RequestException(409, "409", "Package " + package.Id + " is already scheduled");
            }
            if (path.Length == 4 && path[3] == "document")
            {
                AddDocument(package, ReadFields(request, null, "id", "name", "fileName", "format", "content"));
                return "{}";
            }
            if (path.Length == 4 && path[3] == "scheduler")
            {
                if (package.Documents.Count == 0)
                {
                    throw new RequestException(400, "1048", "Package " + package.Id + " has nothing to sign");
                }
                package.Scheduled = true;
                return "{\"id\": \"" + package.Id + "\"}";
            }
            throw new RequestException(404, "404", "Unknown resource " + request.Path);
        }

        private string CreatePackage(int version, Dictionary<string, string> fields, bool deleteExisting)
        {
            string id = fields["id"].Length == 0 ? Guid.NewGuid().ToString("N") : fields["id"];
            if (!deleteExisting)
            {
                // A taken id is not reused: the package gets the first free id "<id>-<n>".
                for (int n = 1; Packages.ContainsKey(id); n++)
                {
                    id = fields["id"] + "-" + n;
                }
            }
            string custom;
            fields.TryGetValue("custom", out custom);
            Packages[id] = new SignDocPackage { Id = id, Name = fields["name"], Custom = custom, ApiVersion = version };
            return id;
        }

        private static void AddDocument(SignDocPackage package, Dictionary<string, string> fields)
        {
            if (package.Documents.Any(d => d.Id == fields["id"]))
            {
                throw new RequestException(409, "409", "Document " + fields["id"] + " already exists in package " + package.Id);
            }
            if (!formats.Contains(fields["format"]))
            {
                throw new RequestException(400, "400", "Unsupported format " + fields["format"]);
            }
            byte[] content;
            try
            {
                content = Convert.FromBase64String(fields["content"]);
            }
            catch (FormatException)
            {
                throw new RequestException(400, "400", "The content is not base64");
            }
            package.Documents.Add(new SignDocDocument { Id = fields["id"], Name = fields["name"], FileName = fields["fileName"], Format = fields["format"], Content = content });
        }

        /// <summary>
        /// Reads the JSON object of the body: the required fields must be there, the optional one
        /// may be, and any other field is refused.
        /// </summary>
        private static Dictionary<string, string> ReadFields(Request request, string optional, params string[] required)
        {
            XElement root;
            try
            {
                using (var reader = JsonReaderWriterFactory.CreateJsonReader(request.Body, new XmlDictionaryReaderQuotas()))
                {
                    root = XElement.Load(reader);
                }
            }
            catch (Exception)
            {
                throw new RequestException(400, "400", "The body is not a JSON object");
            }
            var fields = new Dictionary<string, string>();
            foreach (XElement field in root.Elements())
            {
                string name = field.Name.LocalName;
                if (!required.Contains(name) && name != optional)
                {
                    throw new RequestException(400, "400", "Unexpected field " + name);
                }
                fields[name] = field.Value;
            }
            foreach (string name in required.Where(n => !fields.ContainsKey(n)))
            {
                throw new RequestException(400, "400", "Missing field " + name);
            }
            return fields;
        }

        private static void Expect(Request request, string method)
        {
            if (request.Method != method)
            {
                throw new RequestException(405, "405", "Method " + request.Method + " not allowed");
            }
        }

        /// <summary>
        /// One HTTP/1.1 request: the request line, the headers and a body of Content-Length bytes
        /// (none when that header is missing).
        /// </summary>
        private class Request
        {
            public string Method;
            public string Target;
            public string Path;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public byte[] Body;

            public static Request Read(NetworkStream stream)
            {
                var request = new Request();
                string[] line = ReadLine(stream).Split(' ');
                request.Method = line[0];
                request.Target = line[1];
                request.Path = Uri.UnescapeDataString(line[1].Split('?')[0]);
                for (string header = ReadLine(stream); header.Length > 0; header = ReadLine(stream))
                {
                    int colon = header.IndexOf(':');
                    request.Headers[header.Substring(0, colon)] = header.Substring(colon + 1).Trim();
                }
                string value;
                if (request.Headers.TryGetValue("Expect", out value) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] proceed = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    stream.Write(proceed, 0, proceed.Length);
                }
                // A body sent with Transfer-Encoding: chunked is not decoded: without
                // Content-Length the body stays empty and the chunk bytes are left unread, whereas
                // HTTP/1.1 requires a server to accept chunked request bodies.
                request.Body = new byte[request.Headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0];
                for (int read = 0, n = 1; read < request.Body.Length && n > 0; read += n)
                {
                    n = stream.Read(request.Body, read, request.Body.Length - read);
                }
                return request;
            }

            private static string ReadLine(NetworkStream stream)
            {
                var line = new StringBuilder();
                for (int c = stream.ReadByte(); c != '\n' && c >= 0; c = stream.ReadByte())
                {
                    line.Append((char)c);
                }
                return line.ToString().TrimEnd('\r');
            }
        }

        private class RequestException : Exception
        {
            public RequestException(int status, string code, string message) : base(message)
            {
                Status = status;
                Code = code;
            }

            public int Status { get; private set; }
            public string Code { get; private set; }
        }
    }
}
