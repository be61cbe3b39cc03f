/*
 * Imports a process file into the database through a reusable importer. Each import first resolves
 * the configured destination directory through the repository service. It then initializes the
 * shared ProcessFileImporter with that directory, the Synchronize flag and the database alias, and
 * reads the file. The resulting ProcessData goes to a ProcessSystem, which creates the process
 * record. The importer exists only between Load and Cleanup, so the import methods and the
 * forwarding properties need Load to have run first.
 */
using System;
using System.Diagnostics;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.RuntimeComponent
{
    public class OdinProcessImporter: AbstractOdinRuntimeHostWithDbAlias
    {
        public bool Synchronize { get; set; }
        public string DocumentBaseDestinationDirectory { get; set; }
        
        /// <summary>
        /// These read-only properties pass through the importer's state for the current or failed
        /// file, so reading them before Load or after Cleanup throws a NullReferenceException.
        /// </summary>
        public string CurrentProcessFileName
        {
            get
            {
                return _processFileImporter.CurrentProcessFile;
            }
        }
        public string CurrentProcessDocumentDirectory
        {
            get
            {
                return _processFileImporter.CurrentProcessDocumentDirectory;
            }
        }
        public string CurrentProcessId
        {
            get
            {
                return _processFileImporter.CurrentProcessId;
            }
        }
        public string LastErrorProcessFile
        {
            get
            {
                return _processFileImporter.LastErrorProcessFile;
            }
        }

        /// <summary>
        /// System id handed to ProcessSystem; when it is null or empty, CreateProcessSystem uses
        /// the process manager's repository system id instead.
        /// </summary>
        public string OdinSystemOId { get; set; }

        private ProcessFileImporter _processFileImporter = null;
        protected ProcessFileImporter ProcessFileImporter
        {
            get
            {
                return _processFileImporter;
            }
        }

        /// <summary>
        /// The constructor only stores settings; the importer itself is created later in Load.
        /// </summary>
        public OdinProcessImporter(string documentBaseDestinationDirectory, bool synchronize, RepositoryReference dbAliasReference, string odinsystemoid)
        {
            DocumentBaseDestinationDirectory = documentBaseDestinationDirectory;
            Synchronize = synchronize;
            DatabaseAlias = dbAliasReference;
            OdinSystemOId = odinsystemoid;
        }

        #region AbstractRuntimeHost overrides
        protected override void Load()
        {
             _processFileImporter = new ProcessFileImporter();
            Initialize();
        }

        /// <summary>
        /// The importer is disposed and nulled first; base cleanup sits in finally so it still runs
        /// if that disposal throws.
        /// </summary>
        protected override void Cleanup(bool disposing)
        {
            try
            {
                Common.Utils.DisposeUtil.DisposeIfNotNull(_processFileImporter);
                _processFileImporter = null;
            }
            finally
            {
                base.Cleanup(disposing);
            }
        }
        #endregion

        /// <summary>
        /// Returns the new process id, or an empty string when the importer yields no process. The
        /// importer is re-initialized on every call, so changes to Synchronize or
        /// DocumentBaseDestinationDirectory apply to the next import.
        /// </summary>
        public string ImportProcessFile(string processFileName, string documentFileDirectory)
        {
            ProcessData process = null;
            try
            {
                string documentBaseDestinationDir = ResolveDocumentBaseDestinationDirectory();
                _processFileImporter.Initialize(documentBaseDestinationDir, Synchronize, GetDatabaseAliasObject());
                process = _processFileImporter.ImportProcessFile(processFileName, documentFileDirectory);
                if (process != null)
                {
                    ProcessSystem processSys = CreateProcessSystem();
                    processSys.CreateProcess(process);
                    // CleanupProcess(true) runs only after CreateProcess succeeded; if
                    // CreateProcess or anything before it throws with a process loaded, the catch
                    // calls CleanupProcess(false) instead and rethrows.
                    _processFileImporter.CleanupProcess(process, true);
                    return process.Id;
                }
                return string.Empty;
            }
            catch (Exception x)
            {
                TraceSource.TraceData(TraceEventType.Error, 10, x.ToString());
                if (process != null)
                {
                    _processFileImporter.CleanupProcess(process, false);
                }
                throw;
            }
        }

        /// <summary>
        /// Same flow as ImportProcessFile, except that the importer searches processFileDirectory
        /// for the file itself, and a successful import is traced with its file name.
        /// </summary>
        public string SearchAndImportProcessFile(string processFileDirectory, string documentBaseDirectory)
        {
            ProcessData process = null;
            try
            {
                string processId = string.Empty;
                string documentBaseDestinationDir = ResolveDocumentBaseDestinationDirectory();
                _processFileImporter.Initialize(documentBaseDestinationDir, Synchronize, GetDatabaseAliasObject());
                process = _processFileImporter.SearchAndImportProcessFile(processFileDirectory, documentBaseDirectory);
                if (process != null)
                {
                    ProcessSystem processSys = CreateProcessSystem();
                    processSys.CreateProcess(process);
                    _processFileImporter.CleanupProcess(process, true);
                    TraceSource.TraceInformation(SR.TraceInfoProcessFileImported(process.ProcessFileName));
                    processId = process.Id;
                }
                return processId;
            }
            catch (Exception ex)
            {
                TraceSource.TraceEvent(TraceEventType.Error, 0, ex.ToString());
                if (process != null)
                {
                    _processFileImporter.CleanupProcess(process, false);
                }
                throw;
            }
        }

        /// <summary>
        /// Builds a ProcessSystem bound to the same database alias and repository service, using
        /// OdinSystemOId or the repository's system id as fallback.
        /// </summary>
        protected ProcessSystem CreateProcessSystem()
        {
            string systemOId = OdinSystemOId;
            if (string.IsNullOrEmpty(systemOId))
            {
                systemOId = fProcessManager.RepositoryReference.SystemOId;
            }
            return new ProcessSystem(GetDatabaseAliasObject(), RepositoryService, systemOId, string.Empty);
        }

        /// <summary>
        /// Variables in the configured directory are always resolved against the process manager's
        /// repository system id, not against OdinSystemOId.
        /// </summary>
        protected string ResolveDocumentBaseDestinationDirectory()
        {
            string resolvedDir = null;
            try
            {
                resolvedDir = RepositoryService.ResolveVariables(
                    fProcessManager.RepositoryReference.SystemOId,
                    DocumentBaseDestinationDirectory);
            }
            catch (Runtime.Types.RuntimeException x)
            {
                // A DataNotFound token becomes an OdinRuntimeException that names the unresolved
                // directory; any other runtime token is rethrown unchanged.
                if (x.Token.Equals("DataNotFound"))
                {
                    throw new OdinRuntimeException("OdinImport", "CouldNotResolveVariable", SR.CouldNotResolveVariable(DocumentBaseDestinationDirectory));
                }
                else
                {
                    throw;
                }
            }
            return resolvedDir;
        }

    }
}
