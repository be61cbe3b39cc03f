using IxleRen.Common.SystemFramework;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.BusinessFacade
{
    /// <summary>
    /// handles importing .xml process files
    /// </summary>
    public class ProcessFileImporter : IDisposable
    {
        /// <summary>
        /// A file moves from .xml to .imp while it is being imported, then to .err if it fails. The
        /// search pattern matches only .xml, so files that are claimed or failed are never picked
        /// up again.
        /// </summary>
        public const string FileExtensionProcess = ".xml";
        public const string FileExtensionProcessImport = ".imp";
        public const string FileExtensionProcessError = ".err";
        public const string FileExtensionProcessPattern = "*.xml";

        private bool _disposed;
        private bool _isInitialized;
        private ITraceSource _traceSource = null;
        private ITraceSource TraceSource
        {
            get
            {
                // The trace source is created on first use and then reused.
                return _traceSource ?? (_traceSource = CalvetroTraceSourceFactory.GetTraceSource("odin"));
            }
        }

        private string _currentProcessFile = string.Empty;
        private string _currentProcessDocumentDirectory = string.Empty;
        private string _lastErrorProcessFile = string.Empty;
        private string _currentProcessId = string.Empty;

        /// <summary>
        /// Constructor. 
        /// </summary>
        public ProcessFileImporter()
        {
            ImportDirectory = new ProcessImportDirectory();
        }

        /// <summary>
        /// Resets the information about the last processed file.
        /// </summary>
        private void ResetCurrentProcessInfo()
        {
            _currentProcessFile = string.Empty;
            _currentProcessDocumentDirectory = string.Empty;
            _currentProcessId = string.Empty;
        }

        /// <summary>
        /// Initializes this instance for importing document files into the given base destination directory. Configures import to be synchronized across multiple instances of Odin or not to be synchronized using database queries.
        /// </summary>
        /// <param name="documentBaseDestinationDirectory">base directory used to initialize the import directory. Must not be null or empty.</param>
        /// <param name="synchronizeImport">if set to <c>true</c> [synchronize import].</param>
        /// <param name="dbAlias">The database alias.</param>
        /// <exception cref="OdinBusinessFacadeException">
        /// If documentBaseDestinationDirectory is null or empty, or if import is synchronized and dbAlias is null
        /// </exception>
        public void Initialize(string documentBaseDestinationDirectory, bool synchronizeImport, DatabaseAlias dbAlias)
        {
            if (string.IsNullOrEmpty(documentBaseDestinationDirectory))
            {
                throw new OdinBusinessFacadeException("BaseDestinationDirectoryIsMissing", SR.NoBaseDirectory);
            }

            BaseDestinationDirectory = documentBaseDestinationDirectory;
            ImportDirectory.Initialize(documentBaseDestinationDirectory);

            // These are assigned before DbAlias is checked. If the check throws, the new values
            // stay set, but _isInitialized is not set by this call.
            DbAlias = dbAlias;
            SynchronizeImport = synchronizeImport;

            if (SynchronizeImport && DbAlias == null)
            {
                throw new OdinBusinessFacadeException("DbAliasIsMissing", SR.NoDatabaseAlias);
            }

            _isInitialized = true;
        }

        /// <summary>
        /// Imports a given process file. The contained documents are searched in documentFileDirectory.
        /// </summary>
        /// <param name="processFileName">name of the file including full path that needs to be imported</param>
        /// <param name="documentFileDirectory">directory where the documents from the process file are searched. Must not be null or empty.</param>
        /// <returns>a ProcessData instance created from processFileName content</returns>
        /// <exception cref="ArgumentException">If either processFileName or documentFileDirectory are null or empty.</exception>
        /// <exception cref="OdinBusinessFacadeException">If the process file does not exist on disk or an import ticket cannot be created.</exception>
        /// <exception cref="InvalidOperationException">If the process file cannot be parsed or its documents cannot be found.</exception>
        public ProcessData ImportProcessFile(string processFileName, string documentFileDirectory)
        {
            // Cleared first so the Current* getters never show values from an earlier file if this
            // call fails early.
            ResetCurrentProcessInfo();
            IsInitialized();

            if (string.IsNullOrEmpty(processFileName))
            {
                throw new ArgumentException(SR.ParamIsNullOrEmpty("processFileName"));
            }
            if (string.IsNullOrEmpty(documentFileDirectory))
            {
                throw new ArgumentException(SR.ParamIsNullOrEmpty("documentFileDirectory"));
            }

            _currentProcessDocumentDirectory = documentFileDirectory;
            try
            {
                // This acts as the existence check and also clears ReadOnly. Only
                // FileNotFoundException is translated; other failures, such as a missing
                // directory, pass through unchanged.
                File.SetAttributes(processFileName, FileAttributes.Normal);
            }
            catch (FileNotFoundException)
            {
                throw new OdinBusinessFacadeException("FileNotFound", SR.FileNotFound(processFileName));
            }

            string renamedProcessFileName;
            // On success the file has already been renamed to .imp. ImportProcess parses that
            // renamed file and gets the original name for cleanup.
            if (!CreateImportTicket(processFileName, out renamedProcessFileName))
            {
                throw new OdinBusinessFacadeException("ImportTicketAlreadyExists", SR.ImportTicketAlreadyExists(processFileName));
            }

            return ImportProcess(processFileName, renamedProcessFileName, documentFileDirectory);
        }

        /// <summary>
        /// Searches for the next process file and imports it. The documents of the process are searched in a directory specified by the document base directory and the process file name.
        /// </summary>
        /// <param name="processFileDirectory">directory to search in</param>
        /// <param name="documentBaseDirectory">base directory containing a document directory for every process file. </param>
        /// <returns>a ProcessData instance created from the found process file, or null if no file was found</returns>
        /// <exception cref="ArgumentException">If either processFileDirectory or documentBaseDirectory are null or empty.</exception>
        /// <exception cref="InvalidOperationException">If the process file cannot be parsed or its documents cannot be found.</exception> 
        public ProcessData SearchAndImportProcessFile(string processFileDirectory, string documentBaseDirectory)
        {
            ResetCurrentProcessInfo();
            IsInitialized();

            if (string.IsNullOrEmpty(processFileDirectory))
            {
                throw new ArgumentException(SR.ParamIsNullOrEmpty("processFileDirectory"));
            }
            if (string.IsNullOrEmpty(documentBaseDirectory))
            {
                throw new ArgumentException(SR.ParamIsNullOrEmpty("documentBaseDirectory"));
            }

            string renamedNextFile;
            var nextFile = FindNextFile(processFileDirectory, out renamedNextFile);
            if (!string.IsNullOrEmpty(nextFile))
            {
                // Each process has its own document folder, named after the process file without
                // its extension. For example, base "D:\in" with file "X\P1.xml" gives "D:\in\P1".
                string importDirectory = Path.Combine(documentBaseDirectory, Path.GetFileNameWithoutExtension(nextFile));
                _currentProcessDocumentDirectory = importDirectory;
                return ImportProcess(nextFile, renamedNextFile, importDirectory);
            }
            // Null means no .xml file was found, or every file found was claimed by another
            // instance.
            return null;
        }

        /// <summary>
        /// Executes clean up actions after the specified process was imported. This entails first deleting the import file (or marking it as failed) and then deleting
        /// the import ticket (if in use)
        /// </summary>
        /// <param name="process">the ProcessData instance to clean up</param>
        /// <param name="importSucceeded">if true, <code>process</code> will be deleted, otherwise renamed to <code>FileExtensionProcessError</code></param>
        public void CleanupProcess(ProcessData process, bool importSucceeded)
        {
            if (process == null)
            {
                throw new ArgumentNullException("process");
            }

            // ProcessFileName keeps the original .xml name, so the claimed file is found again by
            // swapping in the .imp extension.
            var importFileName = Path.ChangeExtension(process.ProcessFileName, FileExtensionProcessImport);
            if (importSucceeded)
            {
                // File.Delete does not throw when the file is already gone.
                File.Delete(importFileName);

                foreach (var document in process.Documents)
                {
                    File.Delete(document.FullSourceFilePath);
                }

                try
                {
                    // Deletes the folder recursively, including anything left after the document
                    // files were removed.
                    Directory.Delete(process.DocumentFilesDirectory, true);
                }
                catch (IOException)
                {
                    NativeMethods.RemoveDirectory(process.DocumentFilesDirectory);
                }
            }
            else
            {
                MarkProcessFileAsFailed(importFileName, "Odin import error.");
            }

            // The ticket is released last. While the file still exists, the ticket keeps other
            // instances from claiming it.
            DeleteImportTicket(process.ProcessFileName);
        }

        /// <summary>
        /// Is called to clean up. This method is always executed by the Dispose() method.
        /// Using ProcessFileImporter classes that implement IDisposable do not have to call CleanUp() manually. CleanUp() is provided for backwards compatibility and will be obsolete.
        /// </summary>
        protected virtual void CleanUp()
        {
        }


        /// <summary>
        /// Determines whether this instance is initialized.
        /// </summary>
        protected virtual void IsInitialized()
        {
            if (!_isInitialized)
            {
                throw new InvalidOperationException(SR.ErrorProcessFileImporterNotInitialized);
            }
        }

        /// <summary>
        /// Imports the process.
        /// </summary>
        protected ProcessData ImportProcess(string processFileName, string renamedProcessFileName, string documentFileDirectory)
        {
            ProcessData processData = null;
            try
            {
                // The parse reads the .imp name because the .xml file no longer exists after it
                // was claimed.
                processData = ProcessData.ParseProcessFile(renamedProcessFileName);
                _currentProcessId = processData.Id;

                processData.ProcessFileName = processFileName;
                processData.DocumentFilesDirectory = documentFileDirectory;

                DoBeforeImport(processData);

                return processData;
            }
            catch (Exception ex)
            {
                // If parsing failed, there is no ProcessData to clean up. The .imp file is marked
                // failed directly, and the ticket is released using the original name, which gives
                // the same ticket id.
                if (processData != null)
                {
                    CleanupProcess(processData, false);
                }
                else
                {
                    MarkProcessFileAsFailed(renamedProcessFileName, "Odin import error: " + ex.Message);
                    DeleteImportTicket(processFileName);
                }
                // Every failure is rethrown as InvalidOperationException with the original
                // exception kept as the inner one.
                throw new InvalidOperationException(SR.ErrorProcess(processFileName, ex.Message), ex);
            }
        }

       
        /// <summary>
        /// Renames a file by moving it, retrying up to three times on failure
        /// </summary>
        /// <param name="oldFileName">original file name</param>
        /// <param name="newFileName">new file name</param>
        protected void RenameFile(string oldFileName, string newFileName)
        {
            // Up to 3 attempts, with a 100 ms wait after each failure, including the last. When
            // all attempts fail, the last exception is rethrown after about 300 ms.
            int counter = 3;
            while(counter > 0)
            {
                try
                {
                    File.Move(oldFileName, newFileName);
                }
                catch(Exception ex)
                {
                    TraceSource.TraceEvent(TraceEventType.Verbose, 0, "ProcessFileImporter.RenameFile: Exception: {0}", ex.Message);
                    Thread.Sleep(100);
                    counter--;
                    if (counter == 0)
                    {
                        throw;
                    }
                    continue;
                }
                // Reached only after a successful move.
                break;
            }
        }

        /// <summary>
        /// Searches for the next unprocessed process file in the specified directory. Creates an import ticket if necessary.
        /// </summary>
        /// <param name="processFileDirectory">transport directory</param>
        /// <param name="renamedNextFile">name of the found file after renaming it for import</param>
        /// <returns>the name of the found process file, or an empty string if none was found</returns>
        protected string FindNextFile(string processFileDirectory, out string renamedNextFile)
        {
            string nextFile = string.Empty;
            // Stays null when no file is found. The returned nextFile is then empty.
            renamedNextFile = null;

            using (var fileFinder = new FileFinder())
            {
                fileFinder.Initialize(processFileDirectory, ProcessFileImporter.FileExtensionProcessPattern);
                bool runThrough = true;
                while (runThrough)
                {
                    // Files that cannot be claimed are skipped, and the loop moves on to the next
                    // file.
                    nextFile = fileFinder.NextFile;
                    if (string.IsNullOrEmpty(nextFile))
                    {
                        TraceSource.TraceEvent(TraceEventType.Verbose, 0, "ProcessFileImporter.FindNextFile: no file found");
                        runThrough = false;
                    }
                    else
                    {
                        if (CreateImportTicket(nextFile, out renamedNextFile))
                        {
                            try
                            {
                                //Make sure the FileAttributes of the found file doesn't contain FileAttributes.ReadOnly - otherwise 
                                //a FileMonitor which raised this search method will run in an infinite loop
                                File.SetAttributes(renamedNextFile, FileAttributes.Normal);
                                runThrough = false;
                            }
                            catch(Exception)
                            {
                                // Releases the ticket before rethrowing. The file keeps its .imp
                                // name.
                                DeleteImportTicket(nextFile);
                                throw;
                            }
                        }
                    }
                }
            }

            // Returns the original .xml path. The claimed .imp path is returned through
            // renamedNextFile.
            return nextFile;
        }

        /// <summary>
        /// Mark a process that failed while importing by renaming its file to an .err file
        /// </summary>
        /// <param name="processFileName">name of the file</param>
        /// <param name="error">The error message.</param>
        protected void MarkProcessFileAsFailed(string processFileName, string error)
        {
            TraceSource.TraceEvent(TraceEventType.Verbose, 0, "Renaming process file '{0}' to .err.", processFileName);

            // For example, "D:\t\P1.imp" becomes "D:\t\P1.err".
            var newFileName = Path.ChangeExtension(processFileName, ProcessFileImporter.FileExtensionProcessError);

            // Falls back to the .xml name for a file that was never renamed to .imp.
            if (!File.Exists(processFileName))
            {
                processFileName = Path.ChangeExtension(processFileName, ProcessFileImporter.FileExtensionProcess);
            }
            if (File.Exists(processFileName))
            {
                try
                {
                    // Set before the move, so it holds the intended .err name even if the move
                    // throws.
                    _lastErrorProcessFile = newFileName;
                    // File.Move throws IOException if the .err target already exists. That is
                    // swallowed here, and the file keeps its current name.
                    File.Move(processFileName, newFileName);
                }
                catch (IOException)
                {
                    // ignored if process file rename fails...
                    // not much that can be done here
                }
            }
        }

        /// <summary>
        /// Attempts to create an import ticket for the file and renames this file to indicate it has started importing
        /// </summary>
        /// <param name="processFileName">process file name</param>
        /// <param name="renamedProcessFileName">new process file name after renaming</param>
        /// <returns>true if the file was claimed and renamed; false if another instance is already processing it or it no longer exists</returns>
        protected bool CreateImportTicket(string processFileName, out string renamedProcessFileName)
        {
            renamedProcessFileName = null;

            // Without synchronization, any file found is claimed just by renaming it.
            if (SynchronizeImport)
            {
                // Checked again here because DbAlias and SynchronizeImport are public setters and
                // can change after Initialize.
                if (DbAlias == null)
                {
                    throw new OdinBusinessFacadeException("DbAliasIsMissing", SR.NoDatabaseAlias);
                }

                // The ticket id is the file name without its extension. This keeps the id stable
                // across the .xml, .imp and .err names.
                string importId = Path.GetFileNameWithoutExtension(processFileName);

                using (DBAccess slave = DBAccessFactory.CreateConcreteDataAccessObject(DbAlias))
                {
                    int insertImportTicketSuccess = slave.InsertImportTicket(importId);
                    // -1 from InsertImportTicket means the ticket already exists, so another
                    // instance owns this file.
                    if (insertImportTicketSuccess == -1)
                    {
                        // a case where two different components (eg along with the addtional library created by the
                        // customer) is importing the process, simply ignore
                        TraceSource.TraceEvent(TraceEventType.Verbose, 0, "ProcessFileImporter.CreateImportTicket: file is already processed by another instance: " + processFileName);
                        return false;
                    }

                    // Checked after the ticket was inserted. Another instance may have claimed,
                    // imported and released this file in the meantime, which would let this insert
                    // succeed.
                    if (!File.Exists(processFileName))
                    {
                        // another process already processed this file. delete the duplicated ticket and move on.
                        slave.DeleteImportTicket(importId);
                        TraceSource.TraceEvent(TraceEventType.Verbose, 0, "ProcessFileImporter.CreateImportTicket: file no longer exists: " + processFileName);
                        return false;
                    }
                }
            }

            // Set before the rename, so CurrentProcessFile names the file even if RenameFile
            // throws.
            _currentProcessFile = processFileName;
            renamedProcessFileName = Path.ChangeExtension(processFileName, FileExtensionProcessImport);
            // The rename takes the file out of the *.xml search. It throws if all three attempts
            // fail.
            try
            {
                RenameFile(processFileName, renamedProcessFileName);
            }
            catch
            {
                DeleteImportTicket(processFileName);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Deletes an import ticket created previously.
        /// </summary>
        /// <param name="processFileName">the name of the process file which tried to create an import ticket and failed.</param>
        protected void DeleteImportTicket(string processFileName)
        {
            if (SynchronizeImport)
            {
                if (DbAlias == null)
                {
                    throw new OdinBusinessFacadeException("DbAliasIsMissing", SR.NoDatabaseAlias);
                }

                using (DBAccess dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(DbAlias))
                {
                    // The id must be built the same way as in CreateImportTicket.
                    string importId = Path.GetFileNameWithoutExtension(processFileName);
                    dbAccess.DeleteImportTicket(importId);
                }
            }
        }

        /// <summary>
        /// Executes tasks defined before the actual import of the files to the archive system. 
        /// </summary>
        /// <param name="process">the process to execute the action for</param>
        protected void DoBeforeImport(ProcessData process)
        {
            if (process == null)
            {
                throw new ArgumentNullException("process");
            }

            try
            {
                // Gives the process the importer's destination directory, which was set up in
                // Initialize.
                process.ImportDirectory = ImportDirectory;

                foreach (ProcessDocument document in process.Documents)
                {
                    // Fails if the document path resolves outside the process document directory.
                    document.FullSourceFilePath = CombineDocumentPath(process.DocumentFilesDirectory, document.FileName, process.Id);
                    CheckFile(document.FullSourceFilePath, process.Id);

                    // check pass through document if there is one...
                    if (document.HasPassThroughFile)
                    {
                        document.FullPassThroughSourceFilePath = CombineDocumentPath(process.DocumentFilesDirectory, document.PassThroughFileName, process.Id);
                        // A pass-through file must exist as well, or the whole process fails.
                        CheckFile(document.FullPassThroughSourceFilePath, process.Id);
                    }
                }
            }
            catch
            {
                // On any failure the process file is renamed to .err and the ticket is released
                // before the exception is rethrown.
                CleanupProcess(process, false);
                throw;
            }
        }

        private static string CombineDocumentPath(string documentDirectory, string fileName, string processId)
        {
            // Path.Combine returns fileName unchanged when it is rooted. Such names are caught by
            // the prefix check below.
            string combinedPath = Path.Combine(documentDirectory, fileName);
            string basePath = Path.GetFullPath(documentDirectory);
            // The trailing separator makes "D:\docs" reject "D:\docs2\a.pdf", which matches the
            // bare prefix.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(combinedPath);
            // Rejects names such as "..\a.pdf" or "C:\other\a.pdf" that resolve outside the
            // directory. The comparison ignores case.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new OdinBusinessFacadeException("FileNotFound", SR.ProcessDocumentNotFound(combinedPath, processId));
            }
            // Returns the combined path, not the normalized full path.
            return combinedPath;
        }

        private static void CheckFile(string fullFilePath, string processId)
        {
            try
            {
                // This is both the existence check and the ReadOnly reset. Any failure is reported
                // as the document not being found.
                File.SetAttributes(fullFilePath, FileAttributes.Normal);
            }
            catch (Exception ex)
            {
                throw
                    new OdinBusinessFacadeException("FileNotFound",
                    SR.ProcessDocumentNotFound(fullFilePath, processId), ex);
            }
        }

        /// <summary>
        /// Gets or sets the name of the base destination directory.
        /// </summary>
        /// <value>
        /// The name of the base destination directory.
        /// </value>
        public string BaseDestinationDirectory { get; set; }

        /// <summary>
        /// Gets or sets the db alias.
        /// </summary>
        /// <value>
        /// The db alias.
        /// </value>
        public DatabaseAlias DbAlias { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [synchronize import].
        /// </summary>
        /// <value>
        /// <c>true</c> if [synchronize import]; otherwise, <c>false</c>.
        /// </value>
        public bool SynchronizeImport { get; set; }

        /// <summary>
        /// Gets or sets the import directory for a process.
        /// </summary>
        /// <value>
        /// The import directory for a process.
        /// </value>
        public ProcessImportDirectory ImportDirectory { get; set; }

        public string CurrentProcessId
        {
            get { return _currentProcessId; }
        }

        /// <summary>
        /// Gets the file name of the current process.
        /// </summary>
        /// <value>
        /// The name of the current process file.
        /// </value>
        public string CurrentProcessFile
        {
            get { return _currentProcessFile; }
        }


        public string CurrentProcessDocumentDirectory
        {
            get { return _currentProcessDocumentDirectory; }
        }

        public string LastErrorProcessFile
        {
            get { return _lastErrorProcessFile; }
        }

        /// <summary>
        /// Disposes of this instance including all underlying resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // CleanUp runs only from Dispose(), not from a finalizer.
                if (disposing)
                {
                    CleanUp();
                }
            }
            // After the first call, later calls do nothing.
            _disposed = true;
        }
    }
}
