using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceProcess;
using System.Threading;

namespace Dorvivio.ALMELIX.Repository {
    /**
     * @brief Windows service wrapper for a WCF service.
     */
    internal sealed class WindowsService : ServiceBase {

        // Create the WCF service object specifically for this process.
        // The method takes as an argument the service name with <instance id> in its argument list.
        private readonly Func<String, WCFService> CreateWCFService;

        // The WCF service object; is non-null if running
        private WCFService WCFService;

        // The WCF service hosts; is non-null if running.
        private List<ServiceHost> WCFHosts;

        // The service thread; is non-null if running.
        private Thread ServiceThread;

        // The thread to monitor the service thread.
        private Thread ServiceThreadMonitorThread;

        // Whether we are stopping the process -- distinguishes mysterious stop by someone else from our own stop
        private bool AmStopping;

        // Whether we are stopping the process deliberately (no need to call self.Stop())
        private bool AmStoppingInternally;

        // Whether we run debug mode (helps our decision making)
        internal static bool DebugMode { get { return Options.Console; } }

        // The identifier for this windows service
        internal static string DebugInstance { get { return "no instance"; } }
        
        // Initialize the serivce
        private WindowsService(Func<String, WCFService> newService) {
            CreateWCFService = newService;
        }

        // Catch any unhandled exception and shut down the service
        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs eventArgs) {
            LogFatal("Unhandled exception", (Exception)eventArgs.ExceptionObject);
        }

        // Don't run if we're not a service
        private new void RequestAdditionalTime(int milliseconds) {
            if (!DebugMode && !AmStoppingInternally) {
                base.RequestAdditionalTime(milliseconds);
            }
        }

        // Event handler for starting the windows service.
        protected override void OnStart(String[] args) {
            string name = "(unknown)";
            try {
                if (WCFService != null) {
                    throw new DataException("WCF service already started");
                }

                // Try until the full service name can be determined.
                for (int retries = 0; retries < 60; retries++) {
                    try {
                        // Need some time to determine the service name
                        RequestAdditionalTime(10 * 1000);
                        name = DetermineWindowsServiceName();
                        break;
                    } catch (COMException) {
                        Thread.Sleep(1000);
                    }
                }

                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
                StartWCFService(args, name);
            } catch (Exception e) {
                LogError("Error starting service " + name, e);
                throw;
            }
        }

        // Event handler for stopping the windows service
        protected override void OnStop() {
            try {
                if (WCFService == null) {
                    throw new DataException("Stopping service while WCF service is null");
                }
                LogInfo("Stopping service " + WCFService.WindowsServiceName);
                AmStopping = true;

                // Close the service hosts
                foreach (ServiceHost host in WCFHosts) {
                    try {
                        RequestAdditionalTime(10 * 1000);
                        host.Close();
                    } catch (Exception e) {
                        LogWarn("Error closing WCF service", e);
                    }
                }

                RequestAdditionalTime(30200);
                // Tell the service it should stop
                WCFService.Stop();

                // See if we've already stopped (in which case, the main thread is null).
                if (ServiceThread != null) {
                    // Service thread has not stopped.
                    // Join thread to wait until it has.
                    LogInfo("Waiting for service thread " + WCFService.WindowsServiceName);
                    do {
                        RequestAdditionalTime(10 * 1000);
                    } while (!ServiceThread.Join(10 * 1000));
                }
                LogInfo("Stopped service " + WCFService.WindowsServiceName);
            } catch (Exception e) {
                LogError("Error while stopping service " + (WCFService != null ? WCFService.WindowsServiceName : null), e);
            } finally {
                ServiceThread = null;
                if (WCFService != null) {
                    WCFService.Dispose();
                }
                WCFService = null;
            }
        }

        // Method to run in the WCFService worker thread.
        private void WCFMainThread() {
            try {
                // Main thread will return on service stop.
                WCFService.MainThread();
            } catch (StackOverflowException e) {
                LogError("Stack overflow in service " + WCFService.WindowsServiceName, e);
            } catch (OutOfMemoryException e){
                LogError("Out of memory in service " + WCFService.WindowsServiceName, e);
            } catch (Exception e) {
                LogError("Exception in service " + WCFService.WindowsServiceName, e);
            }
        }

        private void StartWCFService(string[] args, string name) {
            WCFService = CreateWCFService(name);

            LogInfo("Starting WCF service " + WCFService.WindowsServiceName + " (" +
                Assembly.GetExecutingAssembly().GetName().Version + ")");

            RequestAdditionalTime(30100);

            WCFHosts = WCFService.Start(args);

            ServiceThread = new Thread(WCFMainThread);
            ServiceThread.Start();

            foreach (ServiceHost host in WCFHosts) {
                // Need some time to open each host
                RequestAdditionalTime(10 * 1000);

                foreach (Uri uri in host.BaseAddresses) {
                    LogInfo("Opening WCF service on base address " + uri);
                }

                foreach (ServiceEndpoint endpoint in host.Description.Endpoints) {
                    LogInfo("Opening WCF service listening on " + endpoint.ListenUri);
                }

                host.Open();
            }

            LogInfo("Started service " + WCFService.WindowsServiceName);

            if (WCFService.MainThreadRequiresMonitoring) {
                ServiceThreadMonitorThread = new Thread(ServiceThreadMonitorThreadMain);
                ServiceThreadMonitorThread.Start();
            }
        }

        private void ServiceThreadMonitorThreadMain() {
            ServiceThread.Join();
            if (AmStopping) {
                // we called Stop()
                return;
            }
            LogInfo("Main service thread stopped.");
            AmStoppingInternally = true;
            // trigger a call to OnStop()
            Stop(); 
        }

        // Determine Windows service name for this process
        private static string DetermineWindowsServiceName() {
            if (DebugMode) {
                return "(" + Process.GetCurrentProcess().Id + ") [" + DebugInstance + "]";
            }
            using (var searcher = new ManagementObjectSearcher("root\\CIMV2", String.Format(CultureInfo.InvariantCulture,
                    "SELECT * FROM Win32_Service where ProcessId={0}", Process.GetCurrentProcess().Id))) {
                foreach(var mgt in searcher.Get()) {
                    return ((ManagementObject)mgt)["Name"].ToString();
                }
                throw new DataException("Cannot determine Windows service name.");
            }
        }

        // Trace informational message
        private void LogInfo(string message) {
            try {
                Trace.TraceInformation(message);
            } catch (Exception e) {
                Trace.TraceError("Logging info error: " + message + "; " + e);
            }
        }

        // Trace warning message
        private void LogWarn(string message, Exception e) {
            try {
                Trace.TraceWarning(message);
            } catch {
                Trace.TraceError("Logging warn error: " + message + "; " + e);
            }
        }

        // Trace error message
        private void LogError(string message, Exception e) {
            Trace.TraceError(message);
            Trace.TraceError(e.ToString());
        }

        // Trace fatal error message
        private static void LogFatal(string message, Exception e) {
            Trace.TraceError("FATAL ERROR: " + message);
            Trace.TraceError(e.ToString());
        }
        
        // Extract the instance identifier from the name.
        internal static string ExtractInstance(string name) {
            if (!String.IsNullOrEmpty(name)) {
                int lb = name.IndexOf('[') + 1;
                if (lb > 0) {
                    int rb = name.IndexOf(']', lb);
                    if (rb > lb) {
                        return name.Substring(lb, rb - lb);
                    }
                }
            }
            throw new DataException("No service instance name found in '" + name + "'");
        }

        // Run the Windows service given a function for creating the WCF service.
        internal static void Run(string[] args, Func<String, WCFService> newService) {
            try {

                // Use a culture-independent format for parsing and formatting data.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                using (WindowsService self = new WindowsService(newService)) {
                    try {
                        if (DebugMode) {
                            // run as a console application
                            self.OnStart(args);
                            Console.WriteLine("The service is ready at {0}", Options.Address);
                            Console.WriteLine("Press <Enter> to stop the service.");
                            Console.ReadKey(true);
                            self.OnStop();
                        } else {
                            // run as a windows service
                            ServiceBase.Run(self);
                        }
                    } catch (Exception e) {
                        string name = WindowsService.DebugInstance;
                        try {
                            name = DetermineWindowsServiceName();
                        } finally {
                            self.LogError("Cannot run service " + name, e);
                        }
                    }
                }
            } catch (Exception e) {
                LogFatal("Cannot create service " + DebugInstance, e);
            }
        }
    }
}
