using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace MitaFen{
    /// <summary>
    /// An ActiveX library to enable online archives to open Word documents and many other
    /// operations, allowing only authorised users to work with files.
    /// </summary>
    [Guid("4D4089BE-255C-4DC4-A85D-C686E482AD4B")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IExposedEvents))]
    [ComDefaultInterface(typeof(IWordUtil))]
    [ComVisible(true)]
    public class WordUtil : IWordUtil, IObjectSafety, IDisposable{
        /// <summary>
        /// ID of Ready event handler.
        /// </summary>
        public event MethodInvoker Ready;
        /// <summary>
        /// ID of ReadyError event handler.
        /// </summary>
        public event MethodInvoker ReadyError;
        /// <summary>
        /// ID of Focus event handler.
        /// </summary>
        public event MethodInvoker Focus;
        /// <summary>
        /// ID of Saved event handler.
        /// </summary>
        public event MethodInvoker Saved;
        /// <summary>
        /// ID of Base64Data event handler.
        /// </summary>
        public event Base64DataEvent Base64Data;

        private readonly TempFiles tempFiles = new TempFiles();
        /// <summary>
        /// Holds only documents this instance opened. Entries leave through OnDocumentClose or
        /// Dispose.
        /// </summary>
        private readonly Dictionary<string, OpenWordDocument> openDocuments = new Dictionary<string, OpenWordDocument>();
        private readonly Form dummyForm = new Form();

        private const string Default = "*DEFAULT";
        private bool deleteAfterUpload;
        private bool uploadAfterSave;
        private bool newInstanceUponError;
        private bool suppressInteraction;
        private int fileCheckTimeout;
        private int fileCheckInterval;
        private string olsUploadURL;
        private string olsDownloadURL;
        private FileAccessStyles fileAccessStyle;

        private string lastError;
        private Messager msg;
        private OpenWordDocument latestWordDoc;
        private Log log;

        /// <summary>
        /// Creates a new <c>WordUtil</c> object.
        /// </summary>
        public WordUtil(){
            // The logger must exist before any property below is set, because every setter writes
            // to it.
            log = Log.Logger();
            log.Write("WordUtil (v" + Version + ")");
            lastError = string.Empty;
            OLSUploadURL = string.Empty;
            OLSDownloadURL = string.Empty;
            NewInstanceUponError = true;
            // Creating graphics forces the form's window handle to exist now, on the constructing
            // thread. Invoke needs that handle, so every event raised through RunOnParentThread or
            // Base64Data runs on this thread.
            dummyForm.CreateGraphics();
            msg = new Messager(dummyForm);
        }

        /// <summary>
        /// True if updated Word files are to be automatically deleted after upload,
        /// false otherwise
        /// (the default is false).
        /// </summary>
        public bool DeleteAfterUpload{
            get{ return deleteAfterUpload; }
            set{
                log.Write(MethodBase.GetCurrentMethod(), value.ToString());
                deleteAfterUpload = value;
            }
        }

        /// <summary>
        /// True if updated Word files are to be automatically HTTP uploaded when saved,
        /// false otherwise (the default is false).
        /// </summary>
        public bool UploadAfterSave{
            get{ return uploadAfterSave; }
            set{
                log.Write(MethodBase.GetCurrentMethod(), value.ToString());
                uploadAfterSave = value;
            }
        }

        /// <summary>
        /// True if a new Word instance is to be created when the existing one can't
        /// be accessed (e.g. if it is left open with a modal dialogue displayed),
        /// false otherwise
        /// (the default is true).
        /// </summary>
        public bool NewInstanceUponError{
            get{ return newInstanceUponError; }
            set{
                log.Write(MethodBase.GetCurrentMethod(), value.ToString());
                newInstanceUponError = value;
            }
        }

        /// <summary>
        /// True if user-interactions are supporessed, false otherwise
        /// (the default is false).
        /// </summary>
        public bool SuppressInteraction{
            get{ return suppressInteraction; }
            set{
                log.Write(MethodBase.GetCurrentMethod(), value.ToString());
                suppressInteraction = value;
            }
        }

        /// <summary>
        /// Used as the total wait time (in milliseconds) that the library should wait for a
        /// Word file to be loaded from/uploaded to the network share
        /// (the default is 0).
        /// </summary>
        public int FileCheckTimeout{
            get{ return fileCheckTimeout; }
            set{
                log.Write(MethodBase.GetCurrentMethod(), value.ToString(CultureInfo.InvariantCulture));
                fileCheckTimeout = value;
            }
        }

        /// <summary>
        /// Used as the interval time (in milliseconds) that the library should repeat its checks
        /// while waiting for a Word file to be loaded from/uploaded to the network share
        /// (the default is 0).
        /// </summary>
        public int FileCheckInterval{
            get{ return fileCheckInterval; }
            set{
                log.Write(MethodBase.GetCurrentMethod(), value.ToString(CultureInfo.InvariantCulture));
                fileCheckInterval = value;
            }
        }

        /// <summary>
        /// The URL to upload updated Word files to.
        /// (there is no default).
        /// </summary>
        public string OLSUploadURL{
            get{ return olsUploadURL; }
            set{
                log.Write(MethodBase.GetCurrentMethod(), Log.Quote(value));
                olsUploadURL = value;
            }
        }

        /// <summary>
        /// The URL to download Word files from.
        /// (there is no default).
        /// </summary>
        public string OLSDownloadURL{
            get{ return olsDownloadURL; }
            set{
                log.Write(MethodBase.GetCurrentMethod(), Log.Quote(value));
                olsDownloadURL = value;
            }
        }

        /// <summary>
        /// The current version of the library (read-only).
        /// </summary>
        public string Version{
            get{
                AssemblyName assembly = Assembly.GetExecutingAssembly().GetName();
                return assembly.Version.ToString();
            }
        }

        /// <summary>
        /// True if logging is enabled, false otherwise (the default is false).
        /// </summary>
        public bool Logging{
            get{ return log.Enabled; }
            set{ log.Enabled = value; }
        }

        /// <summary>
        /// The file-access style to use, which determines the method of
        /// accessing the files in the file-share/network-drive
        /// (the default is 'FileNetworkShare').
        /// <para>
        /// This value may be any of the <c>FileAccessStyles</c> enumeration values,
        /// but not all of them are supported by this library.
        /// </para>
        ///
        /// </summary>
        public int FileAccessStyle{
            get{ return (int) fileAccessStyle; }
            set{
                // Enum.ToObject accepts integers that are not defined in the enum, and such values
                // are stored as given.
                log.Write(MethodBase.GetCurrentMethod(), ((FileAccessStyles) Enum.ToObject(typeof (FileAccessStyles), value)).ToString());
                var fileAccessStyleTmp = (FileAccessStyles) Enum.ToObject(typeof (FileAccessStyles), value);
                // A rejected FileLocalCopy leaves the previous style in place.
                if (fileAccessStyleTmp == MitaFen.FileAccessStyles.FileLocalCopy){
                    throw new ArgumentException("FileAccessStyle FileLocalCopy is currently not " +
                        "supported by this ActiveX control.");
                }
                fileAccessStyle = fileAccessStyleTmp;
            }
        }

        /// <summary>
        /// The language to use for error messages (English 'En' is the only language currently supported).
        /// </summary>
        public string Language{
            get{ return msg.Language; }
            set{
                log.Write(MethodBase.GetCurrentMethod(), Log.Quote(value));
                msg.Language = value;
            }
        }

        /// <summary>
        /// The last error that occurred (read-only).
        /// </summary>
        public string LastError{
            get{ return lastError; }
        }

        /// <summary>
        /// True if no documents are currently open, false otherwise (read-only).
        /// </summary>
        public bool IsDocumentClosed{
            get{
                int openCount = openDocuments.Count;
                var ret = openCount == 0;
                log.Write(MethodBase.GetCurrentMethod(), ret + " (" + openCount + " open)");
                return ret;
            }
        }

        /// <summary>
        /// Uploads the latest Word document that was accessed.
        /// </summary>
        /// <returns>
        /// True if successful, false otherwise.
        /// </returns>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public bool UploadDocument(){
            bool res;
            // Fails with an error dialog (unless interaction is suppressed) when nothing has been
            // edited yet or after Dispose.
            if (latestWordDoc != null){
                log.Write(MethodBase.GetCurrentMethod(), latestWordDoc.LocalFileName);
                res = UploadDocument(latestWordDoc);
            }
            else{
                HandleError(Messager.MsgId.ErrUploadDocument, "No current Word document");
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Edits the data within a specified Base64-encoded string.
        /// <para>
        /// This method requires
        /// <c>FileAccessStyle = 3</c> ('Base64').
        /// </para>
        /// </summary>
        /// <param name="name">
        /// The file's name (plus extension),
        /// e.g. "Document.txt".
        /// </param>
        /// <param name="base64">
        /// The base64-encoded string to edit.
        /// </param>
        /// <returns>
        /// True if successful, false otherwise.
        /// </returns>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public bool EditBase64(string name, string base64){
            // A wrong access style throws rather than returning false.
            if (fileAccessStyle != FileAccessStyles.Base64){
                throw new ArgumentException("EditData requires fileAccessStyle=" + (int) FileAccessStyles.Base64 + ".");
            }
            // Invalid base64 throws here, before any temporary file is created.
            var bytes = Convert.FromBase64String(base64);
            log.Write(MethodBase.GetCurrentMethod(), "Editing " + bytes.Length.ToString(CultureInfo.CurrentCulture) +
                                                     " bytes for filename '" + name + "'.");
            // The content is written to a new temporary file, which is then edited like any local
            // path.
            string location = tempFiles.NewTempFile(name);
            File.WriteAllBytes(location, bytes);
            return Edit(name, location);
        }

        /// <summary>
        /// Edits a Word document.
        /// </summary>
        /// <param name="callId">
        /// An ID number which may be useful to store as a property and have delivered
        /// as an argument to event-handlers.
        /// <para>In the base ActiveX library the edit location here is the same as
        /// the call ID... but it is not defined this way - for other implementations
        /// the call ID is just treated as an arbitrary ID.</para>
        /// </param>
        /// <param name="location">
        /// The path and filename of the Word file.
        /// </param>
        /// <returns>
        /// True if successful, false otherwise.
        /// </returns>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public bool EditDocument(int callId, string location){
            log.Write(MethodBase.GetCurrentMethod(), "callId=" + callId);
            // The call ID is only logged. The location doubles as the document name.
            return Edit(location, location);
        }

        /// <summary>
        /// Edits a Word document.
        /// </summary>
        /// <param name="name">
        /// Descriptive name to give the edited file,
        /// e.g. "Document.doc".
        /// </param>
        /// <param name="location">
        /// The path and filename of the Word file.
        /// <para>A "*LOCAL" value (without quotes) can be passed instead of a path and filename,
        /// which will open a blank new Word document.</para>
        /// </param>
        /// <returns>
        /// True if successful, false otherwise.
        /// </returns>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public bool Edit(string name, string location){
            try{
                log.Write(MethodBase.GetCurrentMethod(), "name=" + Log.Quote(name) + "; location=" + Log.Quote(location));
                bool isNewlyOpened;
                var document = OpenWordDocument(name, location, false, true, out isNewlyOpened);
                log.Write(MethodBase.GetCurrentMethod(), "Bringing document to front");
                // An already-open document is just brought forward again, not reloaded.
                document.ForceToForeground();
                // The parameterless UploadDocument acts on this document from now on.
                latestWordDoc = document;
                return true;
            }
            catch (Exception e){
                HandleError(Messager.MsgId.ErrEditDocumentGeneral, e.Message);
                RunOnParentThread(ReadyError);
                return false;
            }
        }

        /// <summary>
        /// Prints a Word document.
        /// </summary>
        /// <param name="callId">
        /// An ID number which may be useful to store as a property and have delivered
        /// as an argument to event-handlers.
        /// <para>In the base ActiveX library the edit location here is the same as
        /// the call ID... but it is not defined this way - for other implementations
        /// the call ID is just treated as an arbitrary ID.</para>
        /// </param>
        /// <param name="location">
        /// The path and filename of the Word file.
        /// </param>
        /// <param name="printer">
        /// The printer name or ID.
        /// <para>A print-ID returned from <c>GetPrinters</c> can be specified, or
        /// a named printer.</para>
        /// <para>The constant value "*DEFAULT" (case-sensitive without quotes) indicates
        /// that the default printer should be used.</para>
        /// </param>
        /// <param name="inBackground">
        /// True if the document is to be printed in the background, false otherwise.
        /// </param>
        /// <returns>
        /// True if successful, false otherwise.
        /// </returns>
        /// <exception cref="WordException">
        /// Thrown if an error occurs while trying to print the document.
        /// </exception>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public bool PrintDocument(int callId, string location, string printer, bool inBackground){
            log.Write(MethodBase.GetCurrentMethod(), "callId=" + callId);
            return Print(location, location, printer, inBackground);
        }

        /// <summary>
        /// Prints a Word document.
        /// </summary>
        /// <param name="name">
        /// Descriptive name of document, e.g. "Document.doc".
        /// </param>
        /// <param name="location">
        /// The path and filename of the Word file.
        /// </param>
        /// <param name="printer">
        /// The printer name or ID.
        /// <para>A print-ID returned from <c>GetPrinters</c> can be specified, or
        /// a named printer.</para>
        /// </param>
        /// <param name="inBackground">
        /// True if the document is to be printed in the background, false otherwise.
        /// </param>
        /// <returns>
        /// True if successful, false otherwise.
        /// </returns>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public bool Print(string name, string location, string printer, bool inBackground){
            try{
                log.Write(MethodBase.GetCurrentMethod(), "location=" + Log.Quote(location) + ", printer=" +
                                                         Log.Quote(printer) + ", inBackground=" + inBackground);
                bool isNewlyOpened;
                var document = OpenWordDocument(name, location, inBackground, false, out isNewlyOpened);

                log.Write(MethodBase.GetCurrentMethod(), "Printing");
                // This is an ordinal, case-sensitive match against "*DEFAULT". Any other value is
                // passed to Word as a printer name or ID.
                if (Default.Equals(printer)){
                    document.PrintOut(inBackground);
                }
                else{
                    // Word prints to its default printer, so the requested printer is made the
                    // default for this one print. The previous default is then put back.
                    string prevPrinter = document.Application.SetDefaultPrinter(printer);
                    document.PrintOut(inBackground);
                    document.Application.SetDefaultPrinter(prevPrinter);
                }

                // Only a document this call opened is closed again. A document already open for
                // editing stays open after printing.
                if (isNewlyOpened){
                    // For background prints the whole hidden Word instance is quit, not just the
                    // document.
                    if (inBackground){
                        log.Write(MethodBase.GetCurrentMethod(), "Discarding document and Word instance");
                        document.Saved = true; // to avoid prompt for saving by document.Close() function
                        document.Application.Quit();
                    }
                    else{
                        log.Write(MethodBase.GetCurrentMethod(), "Closing document");
                        document.Close();
                    }
                }

                return true;
            }
            catch (Exception e){
                // Unlike Edit, a print failure returns false without raising ReadyError.
                HandleError(Messager.MsgId.ErrEditDocumentGeneral, e.Message);
                return false;
            }
        }

        /// <summary>
        /// IObjectSafety implementation.
        /// </summary>
        public long GetInterfaceSafetyOptions([In] ref Guid id, out int supportedOptions, out int enabledOptions){
            // Ignores the interface id and reports option value 3 as both supported and enabled.
            // Returns 0 (S_OK).
            supportedOptions = 3;
            enabledOptions = 3;
            return 0L;
        }

        /// <summary>
        /// IObjectSafety implementation.
        /// </summary>
        public long SetInterfaceSafetyOptions([In] ref Guid id, [In] int optionSetMask, [In] int enabledOptions){
            // The requested options are ignored, and 0 (S_OK) is always returned.
            return 0L;
        }

        /// <summary>
        /// True if the file at the specified location exists, false otherwise.
        /// If this doesn't initially exist then we will loop until specified time for
        /// it to exist (and return true if it does appear within specified time and false
        /// if not).
        /// </summary>
        /// <param name="location">
        /// File path (including drive letter) or UNC path.
        /// </param>
        /// <param name="totalWaitms">
        /// Total time (in milliseconds) we should wait in total for the file to exist.
        /// </param>
        /// <param name="waitIntervalms">
        /// Time (in milliseconds) to wait between re-attempts to find the file.
        /// </param>
        /// <returns>
        /// True if the file exists, false otherwise.
        /// </returns>
        private static bool FileExistsEx(string location, long totalWaitms, long waitIntervalms){
            bool ret = File.Exists(location);
            // A total below 1 ms (including the property default of 0) means a single check with
            // no waiting.
            if (!ret && totalWaitms >= 1){
                // The interval is clamped to between 1 and totalWaitms. For example, an interval
                // of 2000 with a total of 500 gives one 500 ms sleep, and an interval of 0 polls
                // every millisecond.
                if (waitIntervalms > totalWaitms){
                    waitIntervalms = totalWaitms;
                }
                if (waitIntervalms < 1){
                    waitIntervalms = 1;
                }
                long elapsedMs = 0;
                // The first check and the elapsed test both come before each sleep, so a final
                // check always follows the last sleep. For example, with totalWaitms 5000 and
                // waitIntervalms 2000, the checks happen at about 0, 2000, 4000 and 6000 ms. Total
                // waiting can exceed totalWaitms by up to one interval.
                while (!(ret = File.Exists(location)) && elapsedMs < totalWaitms){
                    System.Threading.Thread.Sleep((int) waitIntervalms);
                    elapsedMs += waitIntervalms;
                }
            }
            return ret;
        }

        /// <summary>
        /// Allows the closing of all Word documents created by this instance of the class,
        /// discarding any changes made since they were last saved.
        /// <para>This may be useful in circumstances where we wish to close the documents
        /// without prompts appearing (for example on formal completion of an off-line
        /// policy-writing process).</para>
        /// </summary>
        [EnvironmentPermission(SecurityAction.Demand, Unrestricted = true)]
        public void Dispose(){
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Allows the closing of all Word documents created by this instance of the class,
        /// discarding any changes made since they were last saved.
        /// <para>This may be useful in circumstances where we wish to close the documents
        /// without prompts appearing (for example on formal completion of an off-line
        /// policy-writing process).</para>
        /// </summary>
        [EnvironmentPermission(SecurityAction.Demand, Unrestricted = true)]
        protected virtual void Dispose(bool disposing){
            if (disposing){
                // After disposal, the parameterless UploadDocument reports "No current Word
                // document".
                latestWordDoc = null;
                // Open documents are disposed before tempFiles, so the local copies they use are
                // released before the temporary files are removed. The log is disposed last.
                foreach (OpenWordDocument document in openDocuments.Values){
                    document.Dispose();
                }
                openDocuments.Clear();
                dummyForm.Dispose();
                tempFiles.Dispose();
                log.Dispose();
            }
        }

        /// <summary>
        /// Opens (downloads) a Word file, and returns the <c>OpenWordDocument</c> (creating a new
        /// one if the file is not already open).
        /// <para>If the location is the empty string then a blank new document will be opened.</para>
        /// </summary>
        /// <param name="name">
        /// The document's name.
        /// </param>
        /// <param name="location">
        /// The path and filename of the Word file, or an empty string if a new file is to be created.
        /// </param>
        /// <param name="inBackground">
        /// True if the Word application (i.e. if it is opened) is to be run in background-mode,
        /// false otherwise.
        /// </param>
        /// <param name="notify">
        /// True if a notification, as reported via the <c>IExposedEvents</c> event-interface, is to
        /// be triggered when the document is closed or modified, false otherwise.
        /// </param>
        /// <param name="isNewlyOpened">
        /// Set to true if the document was opened new, false if it was already open.
        /// </param>
        /// <returns>
        /// The <c>OpenWordDocument</c> object.
        /// </returns>
        /// <exception cref="WordException">
        /// Thrown if an error occurs while trying to open the Word file.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Thrown if a parameter is invalid.
        /// </exception>
        private OpenWordDocument OpenWordDocument(string name, string location, bool inBackground, bool notify, out bool isNewlyOpened){
            isNewlyOpened = false;
            // Reuse is matched on the caller's original location with case-sensitive string
            // equality. Paths that differ only in case therefore count as different documents and
            // open a second copy.
            foreach (OpenWordDocument openDoc in openDocuments.Values){
                if (openDoc.OriginalLocation.Equals(location)){
                    log.Write(MethodBase.GetCurrentMethod(), "Document already downloaded/open.");
                    return openDoc;
                }
            }

            isNewlyOpened = true;
            var localFile = location;
            log.Write(MethodBase.GetCurrentMethod(), "Document not currently open/under our control.");
            // Only the zero-valued access style downloads through OLSDownloadURL. Every other
            // style opens the given location directly as the local file.
            if (fileAccessStyle == 0){
                localFile = DownloadDocument(location);
            }

            OpenWordDocument fileTmp = null;
            WordApplication appTmp = null;
            try{
                // The document's save handler is attached before the document object is built, so
                // a save during opening is already routed to OnDocumentSave.
                appTmp = new WordApplication(!inBackground, NewInstanceUponError);
                appTmp.OnDocumentBeforeSave = OnDocumentSave;
                fileTmp = new OpenWordDocument(name, location, appTmp, localFile, fileAccessStyle);
                fileTmp.NotifyOnClose = notify;
                fileTmp.OnClose = OnDocumentClose;
                fileTmp.NotifyOnSave = notify;
                // Background instances (printing) stay hidden and are never activated.
                if (!inBackground){
                    appTmp.Visible = true;
                    appTmp.Activate();
                }

                // Keyed by the Word-side FullName rather than the caller's location, because
                // OnDocumentSave and OnDocumentClose only receive a WordDocument and look it up by
                // its FullName. A duplicate key makes Add throw, and the catch below then disposes
                // this document and its Word instance.
                openDocuments.Add(fileTmp.FullName, fileTmp);

                return fileTmp;
            }
            catch{
                // Undoes the partial set-up before rethrowing. A file downloaded above is left to
                // tempFiles.
                if (fileTmp != null){
                    fileTmp.Dispose();
                }
                if (appTmp != null){
                    appTmp.Dispose();
                    appTmp = null;
                }
                throw;
            }
        }

        /// <summary>
        /// Uploads the specified Word document.
        /// </summary>
        /// <param name="document">
        /// The Word document to upload.
        /// </param>
        /// <returns>
        /// True if successful, false otherwise.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown if a parameter is invalid.
        /// </exception>
        private bool UploadDocument(OpenWordDocument document){
            // The "doc" query parameter carries the original location so the server can tell which
            // document the upload replaces.
            var url = FileTransferer.AppendQueryString(OLSUploadURL, new KeyValuePair<string, string>("doc", document.OriginalLocation));
            log.Write(MethodBase.GetCurrentMethod(), "file: " + Log.Quote(document.LocalFileName));
            log.Write(MethodBase.GetCurrentMethod(), "url: " + Log.Quote(url));
            // Uploading from a fresh copy means the transfer reads a file Word is not holding
            // open. The finally block always removes the copy, whether the upload succeeds or
            // fails.
            var localFile = tempFiles.NewTempFile();

            try{
                File.Copy(document.LocalFileName, localFile, true);
                FileTransferer.Put(url, localFile);

                // RemoveFile returning false leaves the file with tempFiles for later removal. The
                // upload still counts as successful.
                if (deleteAfterUpload && !tempFiles.RemoveFile(document.LocalFileName)){
                    log.Write(MethodBase.GetCurrentMethod(), "Could not delete after upload (will delete later)");
                }
            }
            catch (FileTransferer.FileTransferException e){
                HandleError(Messager.MsgId.ErrEditDocumentGeneral, e.Message);
                RunOnParentThread(ReadyError);
                return false;
            }
            finally{
                tempFiles.RemoveFile(localFile);
            }
            
            log.Write("UploadDocument(string, string) - OK");
            return true;
        }


        /// <summary>
        /// Downloads the specified file.
        /// </summary>
        /// <param name="location">
        /// Network path of file.
        /// </param>
        /// <returns>
        /// Location of local temporary copy of file.
        /// </returns>
        /// <exception cref="FileTransferer.FileTransferException">
        /// Thrown if file is not downloaded.
        /// </exception>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        private string DownloadDocument(string location){
            log.Write(MethodBase.GetCurrentMethod(), "location=" + Log.Quote(location) + " fileAccess=" + fileAccessStyle);
            string localFile = tempFiles.NewTempFile(location);
            log.Write(MethodBase.GetCurrentMethod(), "localFile: " + Log.Quote(localFile));
            string url = FileTransferer.AppendQueryString(OLSDownloadURL, new KeyValuePair<string, string>("doc", location));
            log.Write(MethodBase.GetCurrentMethod(), "url: " + Log.Quote(url));
            FileTransferer.Get(url, localFile);
            // Poll timing comes from FileCheckTimeout and FileCheckInterval. With both at their
            // default of 0, a single existence check is made.
            if (!FileExistsEx(localFile, FileCheckTimeout, FileCheckInterval)){
                throw new FileTransferer.FileTransferException("File not found after downloading", MethodBase.GetCurrentMethod());
            }
            log.Write(MethodBase.GetCurrentMethod(), "OK");
            return localFile;
        }

        /// <summary>
        /// Reacts to a document being saved by the user.
        /// </summary>
        /// <param name="word">
        /// The (Microsoft) Word application-object concerned.
        /// </param>
        /// <param name="document">
        /// The (Microsoft) Word document-object concerned, e.g.
        /// 'Document A.doc'.
        /// </param>
        /// <returns>
        /// True if handled by this instance, false otherwise (i.e. if the
        /// document being saved was not opened by this program, and is
        /// hence of no concern).
        /// </returns>
        private bool OnDocumentSave(WordApplication word, WordDocument document){
            // A false result means the document is not tracked here. Errors are reported, not
            // thrown back into Word, and also yield false.
            try{
                string fullName = document.FullName;
                log.Write(MethodBase.GetCurrentMethod(), fullName);
                OpenWordDocument openDocument;
                // Saves of documents opened elsewhere fall through and return false.
                if (openDocuments.TryGetValue(fullName, out openDocument)){
                    SaveDocument(openDocument);
                    return true;
                }
            }
            catch (Exception e){
                HandleError(Messager.MsgId.ErrUnexpected, e.Message);
                RunOnParentThread(ReadyError);
            }
            return false;
        }

        /// <summary>
        /// Reacts to a document being closed by the user.
        /// </summary>
        /// <param name="document">
        /// The (Microsoft) Word document-object concerned, e.g.
        /// 'Document A.doc'.
        /// </param>
        private void OnDocumentClose(WordDocument document){
            try{
                log.Write(MethodBase.GetCurrentMethod());
                string fullName = document.FullName;
                bool saved = document.Saved;
                log.Write(MethodBase.GetCurrentMethod(), "Saved: " + saved);
                log.Write(MethodBase.GetCurrentMethod(), "FullName: " + fullName);
                OpenWordDocument openDocument;
                if (openDocuments.TryGetValue(fullName, out openDocument)){
                    // The entry is removed before any prompting or saving. The document stops
                    // being tracked even if the save below throws, and the catch then raises
                    // ReadyError.
                    openDocuments.Remove(fullName);
                    if (openDocument.NotifyOnClose){
                        if (!saved){
                            log.Write(MethodBase.GetCurrentMethod(), "Ask user to save changes");
                            // The host is brought forward and the Word window minimised so the
                            // save question is not hidden behind Word.
                            RunOnParentThread(Focus);
                            openDocument.ActiveWindowState = WordDocument.WindowState.wdWindowStateMinimize;
                            // No is the answer used unless the user explicitly chooses Yes.
                            DialogResult doSave = DialogResult.No;
                            RunOnParentThread(delegate {
                                // ask on parent thread, rather than in Invoke (where the called method
                                // doesn't have the right UI context)
                                doSave = msg.Question(Messager.MsgId.MsgQuerySave);
                            });
                            if (doSave == DialogResult.Yes){
                                SaveDocument(openDocument);
                            }
                            else{
                                openDocument.Saved = true; // to avoid a second prompt from Word when closing
                            }
                        }

                        log.Write(MethodBase.GetCurrentMethod(), "Trigger Ready");
                        // Focus and Ready are raised on every notifying close, whether or not the
                        // user saved.
                        RunOnParentThread(Focus);
                        RunOnParentThread(Ready);
                    }
                }
            }
            catch (Exception e){
                HandleError(Messager.MsgId.ErrUnexpected, e.Message);
                RunOnParentThread(ReadyError);
            }
            finally{
                // The WordDocument passed in is disposed even when it was not one of ours.
                document.Dispose();
            }
        }

        /// <summary>
        /// Saves the specified open Word document, and uploads it if the
        /// options to do so are set.
        /// </summary>
        /// <param name="openDocument">
        /// The Word open-document object concerned.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Thrown if a parameter is invalid.
        /// </exception>
        private void SaveDocument(OpenWordDocument openDocument){
            openDocument.Save();
            log.Write(MethodBase.GetCurrentMethod(), "Document saved");
            if (openDocument.NotifyOnSave){
                log.Write(MethodBase.GetCurrentMethod(), "Trigger Saved");
                RunOnParentThread(Saved);
            }
            if (fileAccessStyle == FileAccessStyles.Base64){
                // create a fixed copy of the file because the lock on the document might
                // get released while we are working on it
                string copyOfLocalFile = tempFiles.NewTempFile();
                File.Copy(openDocument.LocalFileName, copyOfLocalFile, true);
                var bytes = File.ReadAllBytes(copyOfLocalFile);
                // Base64 turns every 3 bytes into 4 characters. A 30,000-byte file is delivered as
                // a 40,000-character string.
                string base64 = Convert.ToBase64String(bytes);
                // Raised through the form, so the Base64Data handler runs on the constructing
                // thread with the document's Name and content.
                dummyForm.Invoke(Base64Data, openDocument.Name, base64);
            }
            else if (UploadAfterSave && openDocument.FileAccessStyle == 0){
                UploadDocument(openDocument);
            }
        }

        /// <summary>
        /// Invokes a delegate on the parent control's thread with a null argument,
        /// if (and only if) that delegate has been instantiated.
        /// </summary>
        [EnvironmentPermission(SecurityAction.InheritanceDemand, Unrestricted = true)]
        private void RunOnParentThread(MethodInvoker method){
            if (dummyForm != null && method != null){
                // Invoke blocks until the handler finishes on the form's thread. A null event
                // means nobody subscribed, and it is skipped.
                dummyForm.Invoke(method);
            }
        }

        /// <summary>
        /// Deals with an error and displays a dialog-box, depending on whether user interaction is required.
        /// </summary>
        /// <param name="errId">
        /// The error identifier.
        /// </param>
        /// <param name="errDetails">
        /// The error details.
        /// </param>
        private void HandleError(Messager.MsgId errId, string errDetails){
            log.Write("Error ************************************************************" + Environment.NewLine +
                      msg.Translate(errId, errDetails) + Environment.NewLine +
                      "************************************************************ Error");

            // Only the untranslated details are kept. The value is overwritten by each error and
            // is not reset by later successes.
            lastError = errDetails;
            // When interaction is suppressed, errors reach the host only through LastError, return
            // values and events.
            if (!SuppressInteraction){
                msg.Error(errId, errDetails);
            }
        }
    }
}
