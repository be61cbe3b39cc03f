// Does what the browser page does with the MitaFen control (017): the page hosts WordUtil and
// FileUtil, sets their properties, wires their events and calls their methods. One action a run.
using System;
using System.IO;
using MitaFen;

namespace MitaFenPage {
    /// <summary>
    /// Runs exactly one action, chosen by the second positional argument, and turns the control's
    /// result into the exit code: 0 for success, 1 for failure, 2 for a usage error.
    /// </summary>
    internal static class Program {
        /// <summary>
        /// Printed to stderr, with exit code 2, when fewer than two positional arguments remain and
        /// when a WordUtil action name is unknown.
        /// </summary>
        private const string Usage =
            "usage: MitaFenPage.exe <server-url> <action> [--quiet]\n" +
            "  upload <file> [<max-KB>]     FileUtil.DoUpload / DoUploadLimited to <server-url>upload\n" +
            "  download <location> <file>   FileUtil.DoDownLoad of <server-url>download?doc=<location>\n" +
            "  select                       FileUtil.DoSelect\n" +
            "  edit <location>              WordUtil.Edit (downloads from OLSDownloadURL)\n" +
            "  editbase64 <name> <file>     WordUtil.EditBase64 (FileAccessStyle 3)\n" +
            "  print <location> [<printer>] WordUtil.Print (printer *DEFAULT unless given)\n" +
            "  uploaddoc                    WordUtil.UploadDocument to OLSUploadURL\n" +
            "  closed                       WordUtil.IsDocumentClosed\n" +
            "--quiet sets SuppressInteraction: errors are not shown in a message box.";

        [STAThread]
        private static int Main(string[] args) {
            var quiet = Array.IndexOf(args, "--quiet") >= 0;
            args = Array.FindAll(args, a => a != "--quiet");
            if (args.Length < 2) {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            var server = args[0].EndsWith("/") ? args[0] : args[0] + "/";
            var action = args[1];
            // A missing positional argument reads as null, which is how an omitted max-KB or
            // printer is detected.
            string Arg(int i) => args.Length > i ? args[i] : null;

            switch (action) {
                case "upload":
                case "download":
                case "select":
                    // The using block disposes FileUtil even on the returns inside it.
                    using (var fileUtil = new FileUtil()) {
                        // The extension groups are registered before the branch, so select, upload
                        // and download all get the same four entries: three in "Documents" and one
                        // in "Text".
                        fileUtil.AddAllowedFileExtension("Documents", "doc");
                        fileUtil.AddAllowedFileExtension("Documents", "docx");
                        fileUtil.AddAllowedFileExtension("Documents", "pdf");
                        fileUtil.AddAllowedFileExtension("Text", "txt");
                        int result;
                        if (action == "select") {
                            result = fileUtil.DoSelect();
                        } else if (action == "upload") {
                            fileUtil.LocationOnClient = Path.GetFullPath(Arg(2));
                            // With no fourth argument DoUpload is used; otherwise max-KB goes
                            // through int.Parse, which throws FormatException on non-numeric text.
                            result = Arg(3) == null ? fileUtil.DoUpload(server + "upload")
                                                    : fileUtil.DoUploadLimited(server + "upload", int.Parse(Arg(3)));
                        } else {
                            fileUtil.LocationOnClient = Path.GetFullPath(Arg(3));
                            // The location is escaped as a query value: "a b&c.doc" gives
                            // "download?doc=a%20b%26c.doc".
                            result = fileUtil.DoDownLoad(server + "download?doc=" + Uri.EscapeDataString(Arg(2)));
                        }
                        Console.WriteLine("result: " + result);
                        Console.WriteLine("LocationOnClient: " + fileUtil.LocationOnClient);
                        Console.WriteLine("LocationOnITPServer: " + fileUtil.LocationOnITPServer);
                        Console.WriteLine("LastError: " + fileUtil.LastError);
                        // The raw result is printed above; only 0 counts as success, and any other
                        // value becomes exit code 1.
                        return result == 0 ? 0 : 1;
                    }
                default:
                    // Every action other than the three FileUtil ones arrives here, including
                    // unknown names, which reach the inner default only after the control has been
                    // created and configured.
                    using (var wordUtil = new WordUtil()) {
                        wordUtil.OLSUploadURL = server + "upload";
                        wordUtil.OLSDownloadURL = server + "download";
                        wordUtil.UploadAfterSave = true;
                        wordUtil.SuppressInteraction = quiet;
                        // The handlers only print; they are attached before the action so that
                        // events raised during the call are shown.
                        wordUtil.Ready += () => Console.WriteLine("event: Ready");
                        wordUtil.ReadyError += () => Console.WriteLine("event: ReadyError");
                        wordUtil.Focus += () => Console.WriteLine("event: Focus");
                        wordUtil.Saved += () => Console.WriteLine("event: Saved");
                        wordUtil.Base64Data += (name, base64) => Console.WriteLine("event: Base64Data " + name + " (" + base64.Length + " chars)");
                        bool ok;
                        switch (action) {
                            case "edit":
                                // The first argument is only the file-name part of the location,
                                // and the second is the location as given.
                                ok = wordUtil.Edit(Path.GetFileName(Arg(2)), Arg(2));
                                break;
                            case "editbase64":
                                // Set only for this action, right before EditBase64.
                                wordUtil.FileAccessStyle = 3;
                                // The whole file is read into memory and Base64-encoded; the name
                                // argument is passed separately and may differ from the file's
                                // name.
                                ok = wordUtil.EditBase64(Arg(2), Convert.ToBase64String(File.ReadAllBytes(Arg(3))));
                                break;
                            case "print":
                                // Without a printer argument "*DEFAULT" is passed.
                                ok = wordUtil.Print(Path.GetFileName(Arg(2)), Arg(2), Arg(3) ?? "*DEFAULT", true);
                                break;
                            case "uploaddoc":
                                ok = wordUtil.UploadDocument();
                                break;
                            case "closed":
                                // Only reports the state, and exits 0 whether the document is
                                // closed or not.
                                Console.WriteLine("IsDocumentClosed: " + wordUtil.IsDocumentClosed);
                                return 0;
                            default:
                                Console.Error.WriteLine(Usage);
                                return 2;
                        }
                        Console.WriteLine("result: " + ok);
                        Console.WriteLine("LastError: " + wordUtil.LastError);
                        return ok ? 0 : 1;
                    }
            }
        }
    }
}
