/*
 * Command-line entry point that parses the arguments and reads the named project's groups at the
 * given status through the REST interface. It writes them as an indented UTF-8 XML listing. Any
 * exception is printed and gives exit code 1; success returns 0.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System.Text;

namespace GetProjectListing
{
    public static class Program
    {
        private static string baseUri;
        private static string user;
        private static string password;
        private static string projectName;
        private static string status;
        private static bool verbose;
        private static string outputFile;

        /// <summary>
        /// Expects "[-v] &lt;output file&gt; &lt;base uri&gt; &lt;project&gt; &lt;status&gt;",
        /// which is 4 arguments, or 5 when the first one is -v.
        /// </summary>
        public static int Main(string[] args)
        {
            try
            {
                int i = 0;
                // Checked first so that args[0] is never read from an empty array.
                if (args.Length == 0)
                {
                    Usage();
                    throw new ArgumentException("Wrong number of parameters");
                }
                if (args[i] == "-v")
                {
                    // Verbose mode for debugging purposes
                    verbose = true;
                    i++;
                }
                // "-v" is recognised only as the first argument; "-v" followed by four values
                // gives 5 arguments and passes.
                if (verbose && args.Length != 5 || !verbose && args.Length != 4)
                {
                    Usage();
                    throw new ArgumentException("Wrong number of parameters");
                }
                outputFile = args[i++];
                baseUri = args[i++];
                projectName = args[i++];
                status = args[i++];
                // The user name is fixed in code and the password is empty.
                user = "*ITP Trusted";
                password = string.Empty;
                using (var connection = new RestInterface(baseUri, user, password))
                {
                    var repo = new Repository();
                    // Must run before Groups is read below, because Groups stays null until then.
                    repo.ReadProject(connection, projectName, status);

                    // Create output file
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.Encoding = Encoding.UTF8;
                    using (XmlWriter outputWriter = XmlWriter.Create(outputFile, settings))
                    {
                        var doc = new XDocument(new XElement("ProjectListing",
                              new XAttribute("Version", "1.2"),
                              new XAttribute("Datetime", DateTime.Now.ToString("o"))));
                        foreach (var group in repo.Groups.OrderBy(o => o.Name))
                        {            
                            doc.Root.Add(group.ToXml());
                        }
                        doc.WriteTo(outputWriter);
                    }
                }
            }
            catch (Exception e)
            {
                // Usage errors are thrown above, so they also end here with exit code 1.
                Console.WriteLine("Exception: {0}", e.ToString());
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Writes only in verbose mode: each argument followed by a space, then a line break.
        /// </summary>
        internal static void LogFile(params object[] args)
        {
            if (!verbose)
                return;
            foreach (var arg in args)
            {
                Console.Write(arg + " ");
            }
            Console.WriteLine();
        }


        private static void Usage()
        {
            Console.WriteLine("GetProjectListing.exe [-v] <output file> <base uri> <project> <status>");
        }
    }
}
