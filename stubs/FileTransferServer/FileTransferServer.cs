// Stand-in for the online archive's upload/download server that the MitaFen control
// (MitaFen) talks to over HTTP. It is not the real server: it keeps every file in one
// folder, on 127.0.0.1 only.
//   PUT  <any path>[?doc=<name>]  stores the body under <name> (a new name when there is no doc)
//                                 and answers with that name, the file's location on the server.
//   GET  <any path>?doc=<name>    answers with the stored file, or 404.
// Every request is written to standard output.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace FileTransferServer {
    public sealed class FileTransferServer : IDisposable {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;
        private readonly Thread thread;

        public FileTransferServer(int port, string folder) {
            this.folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(this.folder);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public static int Main(string[] args) {
            if (args.Length < 1 || args.Length > 2) {
                Console.Error.WriteLine("usage: FileTransferServer.exe <port> [<folder>]");
                return 2;
            }
            using (new FileTransferServer(int.Parse(args[0]), args.Length > 1 ? args[1] : "store")) {
                Console.WriteLine("listening on http://127.0.0.1:" + args[0] + "/ (Ctrl+C ends)");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        public void Dispose() {
            listener.Close();
        }

        private void Serve() {
            while (true) {
                HttpListenerContext context;
                try {
                    context = listener.GetContext();
                } catch (Exception) {
                    return; // listener closed
                }
                try {
                    Handle(context.Request, context.Response);
                } catch (Exception x) {
                    Console.WriteLine("  error: " + x.Message);
                    context.Response.StatusCode = 500;
                } finally {
                    context.Response.Close();
                }
            }
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response) {
            var doc = request.QueryString["doc"];
            Console.WriteLine(request.HttpMethod + " " + request.RawUrl);
            if (request.HttpMethod == "PUT") {
                if (string.IsNullOrEmpty(doc))
                    doc = Guid.NewGuid().ToString("N");
                using (var file = File.Create(StoredFile(doc)))
                    request.InputStream.CopyTo(file);
                Reply(response, 200, doc);
            } else if (request.HttpMethod == "GET") {
                var path = string.IsNullOrEmpty(doc) ? null : StoredFile(doc);
                if (path == null || !File.Exists(path)) {
                    Reply(response, 404, "not found: " + doc);
                    return;
                }
                var data = File.ReadAllBytes(path);
                response.ContentType = "application/octet-stream";
                response.ContentLength64 = data.Length;
                response.OutputStream.Write(data, 0, data.Length);
            } else {
                Reply(response, 405, "PUT or GET only");
            }
        }

        // Any name, even a path, becomes one file in the folder.
        private string StoredFile(string doc) {
            return Path.Combine(folder, Uri.EscapeDataString(doc).Replace("*", "%2A"));
        }

        private static void Reply(HttpListenerResponse response, int status, string text) {
            var data = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
