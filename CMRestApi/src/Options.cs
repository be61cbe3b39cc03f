using System;
using System.Configuration;

namespace Dorvivio.ALMELIX.Repository {

    /**
     * Settings of the REST interface: from the program's configuration, overridden on the
     * command line by /console, /address:<uri> and /logfile:<file>.
     */
    internal static class Options {

        // Whether the service runs in a console (until Enter) rather than as a Windows service.
        internal static bool Console { get; private set; }

        // The base address the service listens on, e.g. http://127.0.0.1:8090/repository/.
        internal static string Address { get; private set; }

        // The file failures are appended to; none if empty.
        internal static string Logfile { get; private set; }

        internal static void ReadOptions(string[] args) {
            Address = ConfigurationManager.AppSettings["Address"];
            Logfile = ConfigurationManager.AppSettings["Logfile"];
            foreach (string arg in args) {
                string option = arg.TrimStart('/', '-');
                int colon = option.IndexOf(':');
                string name = (colon < 0 ? option : option.Substring(0, colon)).ToLowerInvariant();
                string value = colon < 0 ? null : option.Substring(colon + 1);
                switch (name) {
                    case "console":
                        Console = true;
                        break;
                    case "address":
                        Address = value;
                        break;
                    case "logfile":
                        Logfile = value;
                        break;
                    default:
                        throw new ArgumentException("Unknown option '" + arg + "'; use /console, /address:<uri> and /logfile:<file>");
                }
            }
            if (String.IsNullOrEmpty(Address)) {
                throw new ArgumentException("No address to listen on; set Address in the configuration or use /address:<uri>");
            }
        }
    }
}
