/*
 * Supplies the WCF service that WindowsService drives when it runs under the service manager. The
 * constructors make sure the event log source exists. Start builds a WebServiceHost for
 * RepositoryService with one HTTP endpoint at Options.Address and returns it unopened.
 * WindowsService then opens that host after starting the main thread and closes it in OnStop,
 * which is why Stop has nothing to do.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;

namespace Dorvivio.ALMELIX.Repository {
    
    [ServiceBehavior(
        ConcurrencyMode = ConcurrencyMode.Multiple,
        Namespace = "http://www.repository.example/repository")]
    internal class InterfaceService : WCFService
    {
        private static string eventSource = "ITP CMRestApi";

        public InterfaceService() {
            // set up Windows event log source;
            // note that creation may fail if run interactively, but not as a service
            if (!EventLog.SourceExists(eventSource)) {
                EventLog.CreateEventSource(eventSource, "Application");
            }
        }

        internal InterfaceService(String name) : base(name) {
            // set up Windows event log source;
            // note that creation may fail if run interactively, but not as a service
            if (!EventLog.SourceExists(eventSource)) {
                EventLog.CreateEventSource(eventSource, "Application");
            }
        }

        internal override List<ServiceHost> Start(String[] args) {
            try {
                // No base address is given here; the listening address comes only from the
                // endpoint URI.
                ServiceHost host = new WebServiceHost(typeof(RepositoryService));
                WebHttpBinding httpBinding = new WebHttpBinding("http");
                ServiceEndpoint endpoint = WebHttpCompat.AddEndpoint(host, httpBinding, new Uri(Options.Address));
                foreach (OperationDescription op in endpoint.Contract.Operations) {
                    DataContractSerializerOperationBehavior dataContractBehavior =
                        op.Behaviors.Find<DataContractSerializerOperationBehavior>() as DataContractSerializerOperationBehavior;
                    // Raised for every operation of the contract so that large result graphs are
                    // not cut off by the serializer's item limit.
                    dataContractBehavior.MaxItemsInObjectGraph = Int32.MaxValue;
                }
                return new List<ServiceHost> { host };
            }
            catch (Exception e) {
                EventLog.WriteEntry(eventSource, "Service failed: " + e, EventLogEntryType.Error);
                Console.WriteLine("Error: {0}", e);
                if (!String.IsNullOrEmpty(Options.Logfile)) {
                    using (StreamWriter w = File.AppendText(Options.Logfile)) {
                        w.WriteLine("{0} Error: {1}", DateTime.Now, e);
                    }
                }
                // Rethrowing lets WindowsService.OnStart log the failure as well and fail the
                // service start.
                throw;
            }
        }

        internal override void Stop() { }
    }
}
