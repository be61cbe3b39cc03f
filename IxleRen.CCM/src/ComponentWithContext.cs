/*
 * Base class for runtime-hosted CCM components. Load runs Initialize, then CreateContext, then the
 * subclass's LoadPrivate, so Context is ready when LoadPrivate runs. Cleanup calls CleanupPrivate
 * before it disposes the context. CreateContext reads the system info and BOM configuration from
 * the repository, takes the runtime DB alias for non-legacy components and opens a database only
 * outside debug and legacy mode. The helpers resolve repository variables in directory settings,
 * check that directories exist and build timestamped error file names.
 */
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.DataAccess;
using IxleRen.Runtime;
using IxleRen.Runtime.Types;

using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;



namespace IxleRen.CCM
{
    public abstract class ComponentWithContext : IxleRenRuntimeHostObject
    {
        protected const string CcmExceptionCategory = "CcmComponent";
        protected const string ErrorTokenCouldNotResolveVariable = "CouldNotResolveVariable";
        protected const string ErrorTokenDbAliasNotSpefified = "DbAliasNotSpecified";
        protected const string ErrorTokenDirectoryNotSpecified = "DirectoryNotSpecified";
        protected const string ErrorTokenDirectoryNotFound = "DirectoryNotFound";
        public const string ErrorTokenUnhandledError = "ErrorTokenUnhandledError";

        /// <summary>
        /// Set only by the bool constructor. When true, CreateContext neither requires a DB alias
        /// nor creates a database.
        /// </summary>
        private readonly bool _legacyComponent;
        /// <summary>
        /// Filled by CreateContext from the system's runtime DB alias, unless it is already set or
        /// the component is legacy.
        /// </summary>
        private RepositoryReference _aliasReference;

        protected abstract void CleanupPrivate(bool disposing);
        protected abstract void LoadPrivate();

        protected ITraceSource Trace
        {
            get { return Context.Logger; }
        }

        protected IRepositoryService RepositoryService
        {
            get { return fProcessManager.Runtime.RepositoryService; }
        }

        protected RepositoryReference AliasReference
        {
            // Throws when no alias was set, as for legacy components. Otherwise PatchReference is
            // applied on every read before the reference is returned.
            get
            {
                if (_aliasReference == null)
                {
                    throw new IxleRenException(CcmExceptionCategory, ErrorTokenDbAliasNotSpefified, "No DbAlias specified. Please check your settings.");
                }

                PatchReference(_aliasReference);
                return _aliasReference;
            }
        }

        protected CcmContext Context { get; set; }

        protected string ResolveDirectory(string directory)
        {
            try
            {
                // Resolves variables against the system of the process's repository reference.
                return RepositoryService.ResolveVariables(fProcessManager.RepositoryReference.SystemOId, directory);
            }
            catch (RuntimeException ex)
            {
                // Only a DataNotFound failure is traced and turned into a CouldNotResolveVariable
                // error. Any other RuntimeException is rethrown unchanged.
                if (ex.Token.Equals("DataNotFound"))
                {
                    var message = string.Format("Could not resolve value for variable '{0}'. Please check your settings.", directory);
                    Trace.TraceData(TraceEventType.Error, -1, message, ex);
                    throw new RuntimeException(CcmExceptionCategory, ErrorTokenCouldNotResolveVariable, message);
                }
                
                throw;
            }
        }

        protected string GetResolvedAndCheckedDirectory(string directory, string propName)
        {
            // Checks run in a fixed order: empty value, then variable resolution, then existence.
            // The not-found message therefore shows the resolved path, not the setting text.
            if (string.IsNullOrEmpty(directory))
            {
                throw new IxleRenException(CcmExceptionCategory, ErrorTokenDirectoryNotSpecified,
                    string.Format("No value for property '{0}' specified", propName));
            }

            var resolvedDirectory = ResolveDirectory(directory);
            if (!Directory.Exists(resolvedDirectory))
            {
                throw new IxleRenException(CcmExceptionCategory, ErrorTokenDirectoryNotFound,
                    string.Format("Specified directory '{0}' not found - property: '{1}'", resolvedDirectory, propName));
            }

            return resolvedDirectory;
        }

        protected static void GetErrorFileNames(string originalFileName, out string errorFileName, out string errorLogFile)
        {
            // Example: "batch.xml" becomes "batch_<local time as yyyy-MM-ddTHH.mm.ss.fff>.xml".
            // The time format uses dots, so the name holds no colons.
            errorFileName = string.Format("{0}_{1}", Path.GetFileNameWithoutExtension(originalFileName), DateTime.Now.ToString("yyyy-MM-ddTHH.mm.ss.fff")) +
                            Path.GetExtension(originalFileName);


            // The log name appends to the full error file name, extension included, so the example
            // above gives "batch_<time>.xml_log.txt".
            errorLogFile = errorFileName + "_log.txt";
        }

        protected override void Load()
        {
            Initialize();

            CreateContext();
            LoadPrivate();
        }

        protected override void Cleanup(bool disposing)
        {
            // Subclass cleanup runs first, while Context is still available to it.
            CleanupPrivate(disposing);

            if (Context != null)
            {
                Context.Dispose();
                Context = null;
            }

            base.Cleanup(disposing);
        }

        private void CreateContext()
        {
            var systemOId = fProcessManager.RepositoryReference.SystemOId;
            var systemInfo = RepositoryService.GetSystemInfo(systemOId);

            // The system's alias is used only when the component is not legacy and no alias was
            // set before.
            if (!_legacyComponent && _aliasReference == null)
            {
                var dbAlias = systemInfo.RuntimeDbAlias;
                if (dbAlias == null)
                {
                    throw new IxleRenException(CcmExceptionCategory, ErrorTokenDbAliasNotSpefified, "No Runtime DB Alias specified on the System.");
                }

                _aliasReference = dbAlias;
            }

            var bom = XDocument.Parse(RepositoryService.RepositorySystemManager.GetBomConfigurationCacheXml(fProcessManager.RepositoryReference.SystemOId));
            var ccmConfig = CcmConfiguration.Create(bom.Root, systemInfo, _legacyComponent);

            var debugMode = IxleRenConfigurationManager.AppSettings["debug_mode"].StrToBoolean(false);
            string debugFolder = null;
            // Debug mode requires a debug_folder setting; without one, loading fails here.
            if (debugMode)
            {
                debugFolder = IxleRenConfigurationManager.AppSettings["debug_folder"];
                if (string.IsNullOrEmpty(debugFolder))
                {
                    throw new IxleRenException(CcmExceptionCategory, ErrorTokenDirectoryNotSpecified, "Debug mode is specified, but the debug folder is not set - app settings key: 'debug_folder'.");
                }
            }

            var logger = CalvetroTraceSourceFactory.GetTraceSource("odin");
            var ccmCore = new CoreComposer(ccmConfig.Settings, logger);

            // Outside debug and legacy mode, the database is opened through AliasReference, so the
            // patched alias is used.
            var database = (debugMode || _legacyComponent) ? null : new Database(DBAccessFactory.CreateConcreteDataAccessObject(RepositoryService.GetDatabaseAlias(AliasReference, false)));

            Context = new CcmContext(ccmConfig, ccmCore, database, fProcessManager, logger, debugMode, debugFolder);
        }

        protected ComponentWithContext(bool legacy)
        {
            _legacyComponent = legacy;
        }

        /// <summary>
        /// Takes a context built by the caller. _legacyComponent keeps its default of false.
        /// </summary>
        protected ComponentWithContext(CcmContext context)
        {
            Context = context;
        }

        protected string ResolveChannelOId(string channelOId)
        {
            // Looks up the channel item in the process's system and returns its Name.
            var systemOID = this.fProcessManager.Process.SystemOId;

            var refChannel = new RepositoryReference(channelOId, systemOID, RepositoryReferenceType.Null);
            var channelInfo = this.RepositoryService.GetItemInfo(refChannel);

            return channelInfo.Name;
        }
    }
}
