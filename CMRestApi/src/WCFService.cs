using System;
using System.Collections.Generic;
using System.Management;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using System.Globalization;

namespace Dorvivio.ALMELIX.Repository
{
    abstract class WCFService : IDisposable
    {
        #region WCF Service Stuff
        /// <summary>
        /// Call every time you create a new service endpoint that clients can use<br />
        /// Must call <see cref="WCFService.Stop"/> at the end of every program
        /// </summary>
        /// <returns>A list containing references to all the hosts in this instance</returns>
        abstract internal List<ServiceHost> Start(string[] args);
        /// <summary>
        /// Stops the hosts started by <see cref="WCFService.Start"/>
        /// </summary>
        abstract internal void Stop();
        #endregion WCF Service Stuff
        #region Windows Service stuff
        /// <summary>
        /// Set this to empty to force the WCF Service to run in a console, then use <see cref="WCFService.Start"/> instead of <see cref="ServiceBase.Run"/>
        /// </summary>
        internal WCFService (string name)
        {
            // Null and empty are rejected so that a set name always means Windows Service mode.
            if (string.IsNullOrEmpty (name))
            {
                throw (new ArgumentException ("WCFService name cannot be empty"));
            }
            WindowsServiceName = name;
        }
        /// <summary>
        /// Inside WCFService we may call the base constructor instead of the constructor taking a <see cref="System.String"/> \
        /// when we want a WCFService that is not a Windows Service
        /// </summary>
        protected WCFService ()
        {
            //This enforces the culture while the Window service is running
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            WindowsServiceName = null;
        }
        ~WCFService ()
        {
            // Passing false tells overrides that this runs from the finalizer, so other managed
            // objects may already be finalized and should not be touched.
            Dispose (false);
        }
        /// <summary>
        /// If <see cref="MainThreadRequiresMonitoring"/> returns true in the subclass, the subclass's MainThread() method must periodically check this
        /// </summary>
        internal virtual bool MainThreadRequiresMonitoring { get { return ( false ); } }
        /// <summary>
        /// Must be called in subclass constructor
        /// </summary>
        internal string WindowsServiceName { get; private set; }
        public void Dispose (bool disposing)
        {
            // A null or empty name marks an instance built by the parameterless constructor, so
            // cleanup goes to the console-host path; any other name takes the Windows Service
            // path.
            if (string.IsNullOrEmpty (WindowsServiceName))
            {
                WCFHostDispose (disposing);
            }
            else
            {
                WindowsServiceDispose (disposing);
            }
        }
        public void Dispose ()
        {
            Dispose (true);
            // Cleanup has already run, so the finalizer is skipped; without this, Dispose(false)
            // would run again during collection.
            System.GC.SuppressFinalize (this);
        }
        /// <summary>
        /// Sets the culture for the thread that runs the service
        /// </summary>
        internal virtual void MainThread ()
        {
            //This enforces the culture while the Window service is running
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }
        /// <summary>
        /// Both hooks do nothing by default; a subclass overrides the one that matches how it is
        /// hosted.
        /// </summary>
        virtual protected void WindowsServiceDispose (bool disposing) { }
        virtual protected void WCFHostDispose (bool disposing) { }
        #endregion Windows Service stuff
    }
}
