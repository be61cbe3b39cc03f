/*
 * Starts the REST interface in one of two modes chosen by the parsed options. In console mode it
 * hosts RepositoryService at Options.Address until Enter is pressed; otherwise it hands control to
 * WindowsService.Run with a factory that builds an InterfaceService for each service name. Any
 * exception from either mode is written to the Application event log, to the console and, if one
 * is set, to the log file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Dorvivio.ALMELIX.Repository {

    /**
     * Main program for the REST interface.
     */
    internal static class CMRestApi {

        private static string EventSource = "ITP CMRestApi";

        /**
         * @brief The main entry point for the REST interface.
         * @param args The parameters to the main program.
         */
        public static void Main(string[] args) {
            WebServiceHost webServiceHost = null;
            // Stays false while the host exists but Open or Close has not finished, so the Abort
            // at the end runs only when construction, opening or closing failed.
            bool hostOpen = false;
            try {
                Options.ReadOptions(args);
                if (Options.Console) {
                    Uri baseAddress = new Uri(Options.Address);
                    webServiceHost = new WebServiceHost(typeof(RepositoryService), baseAddress);
                    WebHttpCompat.AddEndpoint(webServiceHost, new WebHttpBinding("http"), baseAddress);
                    webServiceHost.Open();
                    hostOpen = true;
                    Console.WriteLine("The service is ready at {0}", baseAddress);
                    Console.WriteLine("Press <Enter> to stop the service.");
                    Console.ReadLine();
                    hostOpen = false;
                    webServiceHost.Close();
                    hostOpen = true;
                } else {
                    // The lambda receives the Windows service name that WindowsService determines
                    // at start.
                    WindowsService.Run(args, newService: instance => new InterfaceService(instance));
                }
            }
            catch (Exception e) {
                if (!EventLog.SourceExists(EventSource)) {
                    EventLog.CreateEventSource(EventSource, "Application");
                }
                EventLog.WriteEntry(EventSource, "Service failed: " + e, EventLogEntryType.Error);
                Console.WriteLine("Error: {0}", e);
                if (!String.IsNullOrEmpty(Options.Logfile)) {
                    using (StreamWriter w = File.AppendText(Options.Logfile)) {
                        w.WriteLine("{0} Error: {1}", DateTime.Now, e);
                    }
                }
            }
            if (webServiceHost != null && !hostOpen) {
                webServiceHost.Abort();
            }
        }
    }
}
