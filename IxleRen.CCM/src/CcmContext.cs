/*
 * Bundles the configuration, core, database, process manager and logger given to the constructor
 * so other code can share one context. When debug is set, a DebugFolders instance is built from
 * the root folder. AdjustForDebugInput can then point the storage folder and the log file at
 * folders named after an input file. Disposing releases only the database.
 */
using System;
using System.Diagnostics;
using System.IO;
using IxleRen.Common.Types;
using IxleRen.Runtime.Types;


namespace IxleRen.CCM
{
    public class CcmContext : IDisposable
    {
        public CcmConfiguration Config { get; private set; }
        public ICcmCore CcmCore { get; private set; }

        public IDatabase Database { get; private set; }
        public IProcessManager ProcessManager { get; private set; }
        public ITraceSource Logger { get; private set; }

        public bool LogVerbose { get { return Logger.ShouldTrace(TraceEventType.Verbose); } }
        public bool LogInformation { get { return Logger.ShouldTrace(TraceEventType.Information); } }

        public bool Debug { get; private set; }
        public DebugFolders DebugFolders { get; private set; }

        public long DebugCorrespondenceNextId
        {
            get
            {
                // Post-increment returns the current value and then advances it, so successive
                // reads give 1, 2, 3 and so on.
                return _debugCorrespondenceNextId++;
            }
        }

        private long _debugCorrespondenceNextId = 1;


        public CcmContext(CcmConfiguration config, ICcmCore core, IDatabase database, IProcessManager processManager, ITraceSource logger, bool debug, String debugRootFolder)
        {
            Config = config;
            CcmCore = core;
            Database = database;
            ProcessManager = processManager;
            Logger = logger;
            Debug = debug;
            // Null when debug is false, so any member that uses DebugFolders needs debug mode.
            DebugFolders = debug ? new DebugFolders(debugRootFolder) : null;
        }

        public void AdjustForDebugInput(String debugInputFile)
        {
            // Requires debug mode. Folders come from the input file's name without its directory,
            // so C:\in\case1.xml gives case1.xml.
            DebugFolders.SetAndCreateRelativeFolders(Path.GetFileName(debugInputFile));
            Config.Settings.StorageFolder = DebugFolders.Storage;
            Logger.SetDebugLogfileName(Path.Combine(DebugFolders.Log, "log.txt"));
        }

        public void InvalidDatabase()
        {
            // Drops the reference without disposing it, so a later Dispose skips the database.
            Database = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Database != null)
                {
                    Database.Dispose();
                    // Clearing the reference keeps a second Dispose call from disposing the
                    // database again.
                    Database = null;
                }
            }
        }


    }
}
