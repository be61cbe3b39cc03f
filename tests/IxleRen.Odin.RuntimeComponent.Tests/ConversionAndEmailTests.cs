/*
 * Runs runtime components through a Host built on an OdinSystem's settings file. Each test then
 * checks the database through system.Value, files in the work folder, or the Token of the
 * OdinRuntimeException raised. Most tests first import and render the sample XPS process, and the
 * filter, stream and convert steps build on that result. The e-mail test starts a Python aiosmtpd
 * server on a free port and waits until it accepts connections. It then sends through the Email
 * component and parses the message the server prints. FreePort, WaitForPort, WaitFor and Part are
 * the helpers for that test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Odin.Types;
using IxleRen.Runtime;
using RuntimeHost;
using Xunit;

namespace IxleRen.Odin.RuntimeComponent.Tests
{
    /// <summary>
    /// The rendition, DocBridge conversion, file conversion and e-mail components (026 part 2), run
    /// as examples/RuntimeHost runs them on the sample's XPS process (sample/xpsimport) and files.
    /// </summary>
    public class ConversionAndEmailTests
    {
        /// <summary>
        /// The id of the process that the sample import creates; import and rendition are each
        /// expected to return exactly this one id.
        /// </summary>
        private const string InvoiceProcess = "{6A1D1A50-0000-4000-8000-0000000000A1}";

        /// <summary>
        /// Creates the component, runs the job method and materializes the results with ToArray
        /// while the instance is still alive, because the using block disposes it right after.
        /// </summary>
        private static string[] Run(Host host, string component, string method, params string[] args)
        {
            using (IxleRenRuntimeHostObject instance = host.CreateComponent(component))
            {
                return host.RunJob(instance, method, args).ToArray();
            }
        }

        /// <summary>
        /// Asserts that the import and the first rendition each return only the invoice process,
        /// then returns the host so the test can run further components on it.
        /// </summary>
        private static Host ImportAndRender(OdinSystem system)
        {
            var host = new Host(system.SettingsFile);
            Assert.Equal(new[] { InvoiceProcess }, Run(host, "Importer", "SearchAndImportProcessFile", "xpsimport", "xpsimport"));
            Assert.Equal(new[] { InvoiceProcess }, Run(host, "Rendition", "CreateRenditionForSelectedProcess"));
            return host;
        }

        [Fact]
        public void RenditionOfXpsDocumentsStoresRenditionStateAndPageCounts()
        {
            using (var system = new OdinSystem())
            {
                Host host = ImportAndRender(system);
                // After rendition the process is in RenditionCreated, unlocked and has a creation
                // time, and the letter and terms jobs count 2 and 1 pages.
                Assert.Equal((int)OdinProcessState.RenditionCreated, System.Convert.ToInt32(system.Value("SELECT ODP_STATE FROM ODIN_PROCESS")));
                Assert.Equal(DBNull.Value, system.Value("SELECT ODP_LOCKBY FROM ODIN_PROCESS"));
                Assert.NotEqual(DBNull.Value, system.Value("SELECT ODP_RENDITION_CREATED_AT FROM ODIN_PROCESS"));
                Assert.Equal(2, System.Convert.ToInt32(system.Value("SELECT ODJ_PAGE_COUNT FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-LETTER'")));
                Assert.Equal(1, System.Convert.ToInt32(system.Value("SELECT ODJ_PAGE_COUNT FROM ODIN_JOB WHERE ODJ_FORM_OID = 'FORM-TERMS'")));
                // No job may be left in another state, or have a rendition different from its file
                // name: for these XPS jobs the rendition is the original file.
                Assert.Equal(0, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_STATE <> " + (int)OdinJobState.RenditionCreated + " OR ODJ_RENDITION <> ODJ_FILENAME")));
                // A rendered process is not selected again.
                Assert.Empty(Run(host, "Rendition", "CreateRenditionForSelectedProcess"));
            }
        }

        [Fact]
        public void RenditionOfAnAlreadyRenderedProcessLeavesItUnlocked()
        {
            using (var system = new OdinSystem())
            {
                Host host = ImportAndRender(system);
                // Renders by id a process that is already rendered; the returned ids are ignored,
                // and only the lock and the state are checked afterwards.
                Run(host, "Rendition", "CreateRenditionForProcess", InvoiceProcess);
                Assert.Equal(DBNull.Value, system.Value("SELECT ODP_LOCKBY FROM ODIN_PROCESS"));
                Assert.Equal((int)OdinProcessState.RenditionCreated, System.Convert.ToInt32(system.Value("SELECT ODP_STATE FROM ODIN_PROCESS")));
            }
        }

        [Fact]
        public void RenditionGathersDirectPrintJobsIntoATestingStack()
        {
            using (var system = new OdinSystem())
            {
                // A second rendition component, whose process selection is the SQL given here and
                // whose new stacks are of the testing type.
                system.AddSettings(new XElement("component", new XAttribute("name", "TestRendition"), new XAttribute("type", "odinrendition"),
                    new XElement("param", new XAttribute("name", "dbAliasReference"), new XAttribute("ref", "OdinDb")),
                    new XElement("param", new XAttribute("name", "processSelect"), new XAttribute("value", "Select ODP_ID From ODIN_PROCESS Where ODP_STATE = 0")),
                    new XElement("param", new XAttribute("name", "stacktype"), new XAttribute("value", (int)OdinStackType.NormalStackTesting))));
                var host = new Host(system.SettingsFile);
                Run(host, "Importer", "SearchAndImportProcessFile", "xpsimport", "xpsimport");
                // Every imported job is marked for direct print before rendering, so that
                // rendition gathers them into a stack.
                system.Execute("UPDATE ODIN_JOB SET ODJ_DIRECTPRINT = '1'");

                Assert.Equal(new[] { InvoiceProcess }, Run(host, "TestRendition", "CreateRenditionForSelectedProcess"));
                object stackId = system.Value("SELECT ODS_ID FROM ODIN_STACK");
                Assert.Equal(stackId, system.Value("SELECT ODP_DIRECT_PRINT_STACK_ID FROM ODIN_PROCESS"));
                // Both jobs land in the one stack; its 3 pages are the letter's 2 plus the terms'
                // 1, as counted in the first test.
                Assert.Equal(2, System.Convert.ToInt32(system.Value("SELECT COUNT(*) FROM ODIN_JOB WHERE ODJ_STACK_ID = " + stackId)));
                Assert.Equal(3, System.Convert.ToInt32(system.Value("SELECT ODS_PAGE_COUNT FROM ODIN_STACK")));
                Assert.Equal(2, System.Convert.ToInt32(system.Value("SELECT ODS_JOB_COUNT FROM ODIN_STACK")));
                // A testing stack waits, with the time it is deleted at.
                Assert.Equal((int)OdinStackState.Waiting, System.Convert.ToInt32(system.Value("SELECT ODS_STATE FROM ODIN_STACK")));
                Assert.NotEqual(DBNull.Value, system.Value("SELECT ODS_DELETE_AT FROM ODIN_STACK"));
            }
        }

        [Fact]
        public void RenditionOfADocxNeedsWpfAndLeavesTheProcessInError()
        {
            using (var system = new OdinSystem())
            {
                // The DOCX is placed beside the sample's files, and the import XML is rewritten so
                // the letter job names it with a different doctype. Replace changes nothing unless
                // that exact attribute text is present.
                string import = Path.Combine(system.WorkFolder, "xpsimport");
                File.Copy(Path.Combine(system.WorkFolder, "files/invoice.docx"), Path.Combine(import, "invoice/invoice.docx"));
                File.WriteAllText(Path.Combine(import, "invoice.xml"), File.ReadAllText(Path.Combine(import, "invoice.xml"))
                    .Replace("filename=\"invoice.xps\" directprint=\"0\" formoid=\"FORM-LETTER\" doctype=\"5\"", "filename=\"invoice.docx\" directprint=\"0\" formoid=\"FORM-LETTER\" doctype=\"1\""));
                var host = new Host(system.SettingsFile);
                Run(host, "Importer", "SearchAndImportProcessFile", "xpsimport", "xpsimport");

                // Rendition throws an error that names WPF and stores the same text on the
                // process, which is left in Error. A process in Error is not selected again.
                Exception error = Assert.ThrowsAny<Exception>(() => Run(host, "Rendition", "CreateRenditionForSelectedProcess"));
                Assert.Contains("WPF", error.Message);
                Assert.Equal((int)OdinProcessState.Error, System.Convert.ToInt32(system.Value("SELECT ODP_STATE FROM ODIN_PROCESS")));
                Assert.Contains("WPF", System.Convert.ToString(system.Value("SELECT ODP_MESSAGETEXT FROM ODIN_PROCESS")));
                Assert.Empty(Run(host, "Rendition", "CreateRenditionForSelectedProcess"));
            }
        }

        /// <summary>
        /// The DocBridge stand-in accepts no licence, a made-up licence file neither.
        /// </summary>
        private static void MakeUpLicence(OdinSystem system)
        {
            // Creates the profiles folder and writes a licence file that the tests expect to be
            // refused.
            Directory.CreateDirectory(Path.Combine(system.WorkFolder, "docbridge/profiles"));
            File.WriteAllText(Path.Combine(system.WorkFolder, "docbridge/licence.lic"), "Key=0F3A-9C21-77D4-B610\nExpires=2099-12-31\n");
        }

        [Fact]
        public void ConvertStopsAtTheDocBridgeLicenceWithTheStackInError()
        {
            using (var system = new OdinSystem())
            {
                Host host = ImportAndRender(system);
                // Filter and StreamToConvert run on the rendered process to give Convert a stack,
                // with its type set to 20 in between.
                Run(host, "Filter", "Run");
                system.Execute("UPDATE ODIN_STACK SET ODS_STACKTYPE = 20");
                Run(host, "StreamToConvert", "StreamDocuments");
                MakeUpLicence(system);

                Exception error = Assert.ThrowsAny<Exception>(() => Run(host, "Convert", "ConvertDocument"));
                // The Token names the step that failed, here Initialize.
                Assert.Equal("Initialize", ((OdinRuntimeException)error).Token);
                Assert.Contains("DocBridge licence 'docbridge/licence.lic' refused", error.Message);
                Assert.Equal((int)OdinStackState.ERROR, System.Convert.ToInt32(system.Value("SELECT ODS_STATE FROM ODIN_STACK")));
                // After the error the stack's type reads 30 instead of the 20 set above.
                Assert.Equal(30, System.Convert.ToInt32(system.Value("SELECT ODS_STACKTYPE FROM ODIN_STACK")));
                Assert.Contains("DocBridge licence", System.Convert.ToString(system.Value("SELECT ODS_MESSAGETEXT FROM ODIN_STACK")));
                // No converted output folder is created when the licence is refused.
                Assert.False(Directory.Exists(Path.Combine(system.WorkFolder, "work/converted")));
            }
        }

        [Fact]
        public void FileConvertReadsTheTextAndHtmlOfADocx()
        {
            using (var system = new OdinSystem())
            {
                var host = new Host(system.SettingsFile);
                using (IxleRenRuntimeHostObject component = host.CreateComponent("FileConvert"))
                {
                    // Paragraphs and table cells come out in document order, each followed by the
                    // separator, so the string ends with one.
                    Assert.Equal("Invoice 4711|Dear customer, the amount is 120 EUR.|Item|Price|Line one|Line two & more|",
                        host.Call(component, "ConvertXDocToString", "files/invoice.docx", "|"));
                    host.Call(component, "ConvertXDocToText", "files/invoice.docx", "invoice.txt", "utf-8", "\n");
                    Assert.StartsWith("Invoice 4711\nDear customer", File.ReadAllText(Path.Combine(system.WorkFolder, "invoice.txt")));
                    host.Call(component, "ConvertXDocToHtml", "files/invoice.docx", "invoice.html", "false");
                    string html = File.ReadAllText(Path.Combine(system.WorkFolder, "invoice.html"));
                    Assert.Contains("<h1>Invoice 4711</h1>", html);
                    Assert.Contains("the amount is <b>120 EUR</b>.", html);
                    Assert.Contains("<tr><td><p>Item</p>", html);
                    // A line break inside a paragraph becomes "<br />", and the ampersand is
                    // escaped.
                    Assert.Contains("Line one<br />Line two &amp; more", html);

                    // A source file that does not exist raises the xDocConvertError token.
                    Exception error = Assert.ThrowsAny<Exception>(() => host.Call(component, "ConvertXDocToText", "files/missing.docx", "missing.txt"));
                    Assert.Equal("xDocConvertError", ((OdinRuntimeException)error).Token);
                }
            }
        }

        [Fact]
        public void FileConvertStopsAtTheDocBridgeLicenceWithNoSessionOpen()
        {
            using (var system = new OdinSystem())
            {
                var host = new Host(system.SettingsFile);
                MakeUpLicence(system);
                using (IxleRenRuntimeHostObject component = host.CreateComponent("FileConvert"))
                {
                    // Start fails at the licence with FileConvertInitialize; the calls after it
                    // show what is left when no session exists.
                    Exception error = Assert.ThrowsAny<Exception>(() => host.Call(component, "Start", "out/merged.pdf"));
                    Assert.Equal("FileConvertInitialize", ((OdinRuntimeException)error).Token);
                    Assert.Contains("DocBridge licence 'docbridge/licence.lic' refused", error.Message);
                    // No session was opened: a file can't be added, and End has nothing to close.
                    Assert.Equal("FileConvert", ((OdinRuntimeException)Assert.ThrowsAny<Exception>(() => host.Call(component, "AddFile", "files/terms.xps"))).Token);
                    Assert.Equal("FileConvertFinalize", ((OdinRuntimeException)Assert.ThrowsAny<Exception>(() => host.Call(component, "End"))).Token);
                    Assert.Contains("DocBridge licence", Assert.ThrowsAny<Exception>(() => host.Call(component, "ConvertSingleFile", "files/terms.xps", "out/single.pdf")).Message);
                    // GetFiles throws if the folder is missing, so this also requires the sample's
                    // out folder to exist; it must hold no output.
                    Assert.Empty(Directory.GetFiles(Path.Combine(system.WorkFolder, "out")));
                }
            }
        }

        [Fact]
        public void EmailReachesTheSmtpServerWithItsAttachment()
        {
            using (var system = new OdinSystem())
            {
                int port = FreePort();
                // The -u flag makes Python's output unbuffered, so each printed line reaches the
                // handler at once. aiosmtpd listens on the free port and prints each message it
                // receives.
                var info = new ProcessStartInfo("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:" + port) { UseShellExecute = false, RedirectStandardOutput = true };
                using (Process smtp = Process.Start(info))
                {
                    var received = new StringBuilder();
                    // Lines arrive on another thread; WaitFor takes the same lock before reading
                    // the builder.
                    smtp.OutputDataReceived += (sender, e) => { lock (received) { received.AppendLine(e.Data); } };
                    smtp.BeginOutputReadLine();
                    try
                    {
                        WaitForPort(port);
                        var host = new Host(system.SettingsFile);
                        string attachment = Path.Combine(system.WorkFolder, "xpsimport/invoice/terms.xps");
                        // The body is the HTML of the sample's DOCX, made for a mail.
                        using (IxleRenRuntimeHostObject component = host.CreateComponent("FileConvert"))
                        {
                            host.Call(component, "ConvertXDocToHtml", "files/invoice.docx", "invoice.html", "false", "true");
                        }
                        using (IxleRenRuntimeHostObject component = host.CreateComponent("Email"))
                        {
                            host.Call(component, "SetSmtpServer", "127.0.0.1", port.ToString(), "false");
                            host.Call(component, "LoadBodyFromFile", "invoice.html", "true");
                            host.Call(component, "AddAttachment", attachment);
                            host.Call(component, "Send");
                        }
                        // The server prints a line containing "END MESSAGE" after each message, so
                        // waiting for it means the whole message has been captured.
                        string message = WaitFor(received, "END MESSAGE");
                        Assert.Contains("Subject: Your documents", message);
                        Assert.Contains("To: customer@example.org", message);
                        Assert.Contains("content-type: text/html; charset=utf-8", message.ToLowerInvariant());
                        // The HTML, among the alternatives, and the attachment are the message's two parts.
                        string boundary = message.Split('\n').First(l => l.Contains("multipart/mixed")).Split('=')[1].Trim();
                        // Splitting on "--" plus the boundary gives four pieces: the headers, the
                        // alternative part, the attachment part and the closing "--" tail.
                        string[] parts = message.Split(new[] { "--" + boundary }, StringSplitOptions.None);
                        Assert.Equal(4, parts.Length);
                        Assert.Contains("multipart/alternative", parts[1]);
                        Assert.Contains("<h1>Invoice 4711</h1>", parts[1]);
                        Assert.Contains("filename=terms.xps", parts[2]);
                        // The attachment's base64 body, once decoded, must match the file's bytes
                        // exactly.
                        Assert.Equal(File.ReadAllBytes(attachment), System.Convert.FromBase64String(Part(message, "filename=terms.xps")));
                    }
                    finally
                    {
                        // The server is killed in finally, so it is stopped even when an assertion
                        // fails.
                        smtp.Kill();
                    }
                }
            }
        }

        [Fact]
        public void EmailToAPortWithoutServerFailsWithASendError()
        {
            using (var system = new OdinSystem())
            {
                var host = new Host(system.SettingsFile);
                using (IxleRenRuntimeHostObject component = host.CreateComponent("Email"))
                {
                    // A port that FreePort has just released has nothing listening on it, so Send
                    // cannot connect.
                    host.Call(component, "SetSmtpServer", "127.0.0.1", FreePort().ToString(), "false");
                    Exception error = Assert.ThrowsAny<Exception>(() => host.Call(component, "Send"));
                    Assert.Equal("EmailSendError", ((OdinRuntimeException)error).Token);
                    // A wrong attachment is a settings error.
                    error = Assert.ThrowsAny<Exception>(() => host.Call(component, "AddAttachment", "missing.pdf"));
                    Assert.Equal("EmailSettingsError", ((OdinRuntimeException)error).Token);
                }
            }
        }

        /// <summary>The base64 body of the message part whose headers hold the marker.</summary>
        private static string Part(string message, string marker)
        {
            // Carriage returns are stripped so that blank lines test as empty whatever the line
            // ending.
            string[] lines = message.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            // If no line holds the marker, this gives -1 and the next FindIndex throws
            // ArgumentOutOfRangeException.
            int header = Array.FindIndex(lines, l => l.Contains(marker));
            // The body starts after the first blank line at or after the marker line, which ends
            // that part's headers.
            int start = Array.FindIndex(lines, header, l => l.Length == 0) + 1;
            return string.Concat(lines.Skip(start).TakeWhile(l => l.Length > 0));
        }

        private static int FreePort()
        {
            // Same as the sandbox's helper: the port is free only when it is returned.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void WaitForPort(int port)
        {
            // Tries up to 100 times with a 100 ms pause after each refused connection, about ten
            // seconds in all, and returns on the first connection that succeeds.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("aiosmtpd did not start on port " + port);
        }

        private static string WaitFor(StringBuilder output, string text)
        {
            // Polls up to 100 times at 100 ms intervals. It returns the whole captured output, not
            // only the matching message, and on timeout puts that output in the exception.
            for (int i = 0; i < 100; i++)
            {
                lock (output)
                {
                    if (output.ToString().Contains(text))
                    {
                        return output.ToString();
                    }
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("No message received: " + output);
        }
    }
}
