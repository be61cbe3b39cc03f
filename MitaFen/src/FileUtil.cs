/*
 * Exposes file selection, upload and download to a COM host, which reads each outcome as an
 * integer code and the failure text from LastError. The caller registers allowed extensions under
 * dialog labels, then sets or picks a local path through DoSelect. It then uploads that path or
 * downloads into it, with the transfer itself delegated to FileTransferer. LocationOnClient,
 * LocationOnITPServer and the extension filters are instance state that these calls read and
 * update, so their order matters. Every step is traced through the shared Log singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace MitaFen {
    [ComVisible(true)]
    [Guid("85B971B9-63A2-416E-960D-F103395DCFF1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof (IFileUtil))]
    public class FileUtil : IFileUtil, IObjectSafety, IDisposable {
        #region FileUtilResult enum

        /// <summary>
        /// The Do* methods cast these members to int as their return values, so changing a number
        /// changes what the host receives.
        /// </summary>
        internal enum FileUtilResult {
            Ok = 0,
            Canceled = 1,
            FileTooLarge = 5,
            GeneralError = 7,
            IncorrectFileExtension = 15
        }

        #endregion

        private string locationOnClient;
        private string locationOnITPServer;
        /// <summary>
        /// Maps a dialog label to extensions stored without a leading dot; both the dialog filter
        /// and the extension check read this map.
        /// </summary>
        private readonly Dictionary<string, List<string>> fileExtFilters;
        /// <summary>
        /// Holds the message of the most recent failure; HandleError sets it and a later success
        /// does not clear it.
        /// </summary>
        private string lastError;
        /// <summary>
        /// Comes from Log.Logger, so every FileUtil in the process writes through the same Log
        /// instance.
        /// </summary>
        private readonly Log log;

        public FileUtil() {
            log = Log.Logger();
            log.Write("FileUtil (v" + Version + ")");
            fileExtFilters = new Dictionary<string, List<string>>();
            lastError = string.Empty;
        }

        public string LastError {
            get { return lastError; }
        }

        public string LocationOnClient {
            get { return locationOnClient; }
            set {
                log.Write(MethodBase.GetCurrentMethod(), Log.Quote(value));
                locationOnClient = value;
            }
        }

        /// <summary>
        /// After a successful upload this holds whatever FileTransferer.Put returned.
        /// </summary>
        public string LocationOnITPServer {
            get { return locationOnITPServer; }
            set {
                log.Write(MethodBase.GetCurrentMethod(), Log.Quote(value));
                locationOnITPServer = value;
            }
        }

        public string Version {
            get {
                var assName = Assembly.GetExecutingAssembly().GetName();
                return assName.Version.ToString();
            }
        }

        /// <summary>
        /// Toggles the shared Log, so it affects logging for every instance.
        /// </summary>
        public bool Logging {
            get { return log.Enabled; }
            set { log.Enabled = value; }
        }

        /// <summary>
        /// A repeated label appends to its existing list, and a repeated extension is simply stored
        /// twice. Pass the extension without a dot, because CreateFilterString prepends "*." and
        /// CheckAgainstFilters strips the dot before comparing.
        /// </summary>
        public void AddAllowedFileExtension(string label, string extension) {
            if (fileExtFilters.ContainsKey(label))
                fileExtFilters[label].Add(extension);
            else
                fileExtFilters.Add(label, new List<string> { extension });
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public int DoUploadLimited(string url, int maxSizeInKB) {
            log.Write(MethodBase.GetCurrentMethod(), string.Format(@"url={0}, maxSizeInKb={1}", Log.Quote(url), maxSizeInKB));
            log.Write(MethodBase.GetCurrentMethod(), @"LocationOnClient: " + Log.Quote(LocationOnClient));
            try {
                // The extension is checked before any transfer starts; with no extensions
                // registered, every file fails here with IncorrectFileExtension.
                if (CheckAgainstFilters(LocationOnClient, fileExtFilters) == false)
                    throw new FileTransferer.FileTransferException(@"File extension is incorrect", FileTransferResult.IncorrectFileExtension, MethodBase.GetCurrentMethod());
                // The 1024L literal makes the product a long, so a large KB limit cannot overflow
                // int; for example, 500 KB gives a limit of 512000 bytes.
                locationOnITPServer = FileTransferer.Put(url, LocationOnClient, 1024L * maxSizeInKB);
            } catch (FileTransferer.FileTransferException x) {
                HandleError(x.Message);
                // Only these two transfer results get their own codes; every other
                // FileTransferException becomes GeneralError, and exceptions of other types are
                // not caught here.
                if (x.FileTransferResult == FileTransferResult.FileTooLarge) return (int)FileUtilResult.FileTooLarge;
                if (x.FileTransferResult == FileTransferResult.IncorrectFileExtension) return (int)FileUtilResult.IncorrectFileExtension;
                return (int)FileUtilResult.GeneralError;
            }
            log.Write(MethodBase.GetCurrentMethod(), @"OK, LocationOnITPServer: " + Log.Quote(locationOnITPServer));
            return (int)FileUtilResult.Ok;
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public int DoUpload(string url) {
            log.Write(MethodBase.GetCurrentMethod(), "url=" + Log.Quote(url));
            log.Write(MethodBase.GetCurrentMethod(), @"LocationOnClient: " + Log.Quote(LocationOnClient));
            try {
                // Unlike DoUploadLimited, this applies no extension check and no size limit.
                locationOnITPServer = FileTransferer.Put(url, LocationOnClient);
            } catch (FileTransferer.FileTransferException x) {
                HandleError(x.Message);
                return (int)FileUtilResult.GeneralError;
            }
            log.Write(MethodBase.GetCurrentMethod(), @"OK, LocationOnITPServer: " + Log.Quote(locationOnITPServer));
            return (int)FileUtilResult.Ok;
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public int DoDownLoad(string url) {
            log.Write(MethodBase.GetCurrentMethod(), "url=" + Log.Quote(url));
            log.Write(MethodBase.GetCurrentMethod(), @"LocationOnClient: " + Log.Quote(LocationOnClient));
            try {
                // The downloaded content goes to LocationOnClient, which must already be set.
                FileTransferer.Get(url, LocationOnClient);
            } catch (FileTransferer.FileTransferException x) {
                HandleError(x.Message);
                return (int)FileUtilResult.GeneralError;
            }
            log.Write(MethodBase.GetCurrentMethod(), @"OK");
            return (int)FileUtilResult.Ok;
        }

        public int DoSelect() {
            log.Write(MethodBase.GetCurrentMethod());
            log.Write(MethodBase.GetCurrentMethod(), @"LocationOnClient: " + Log.Quote(LocationOnClient));
            using (var opd = new OpenFileDialog()) {
                // The whole current path is used as the starting directory, and its file-name part
                // preselects that file in the dialog.
                opd.InitialDirectory = LocationOnClient;
                opd.FileName = Path.GetFileName(LocationOnClient);
                opd.Title = @"Select a file";
                opd.Filter = CreateFilterString(fileExtFilters);
                log.Write(MethodBase.GetCurrentMethod(), @"Filter: " + Log.Quote(opd.Filter));
                var dr = opd.ShowDialog();
                // Cancelling clears LocationOnClient, so a following upload has no local path.
                if (dr == DialogResult.Cancel) {
                    log.Write(MethodBase.GetCurrentMethod(), "Canceled");
                    locationOnClient = string.Empty;
                    return (int)FileUtilResult.Canceled;
                }
                // The chosen name is checked again against the registered extensions; on a
                // mismatch LocationOnClient keeps its previous value.
                if (CheckAgainstFilters(opd.FileName, fileExtFilters)) {
                    log.Write(MethodBase.GetCurrentMethod(), "OK, Result: " + Log.Quote(opd.FileName));
                    locationOnClient = opd.FileName;
                    return (int)FileUtilResult.Ok;
                }
                log.Write(MethodBase.GetCurrentMethod(), @"Result " + Log.Quote(opd.FileName) + " does not match file extension filter.");
                return (int)FileUtilResult.IncorrectFileExtension;
            }
        }

        /// <summary>
        /// The interface id is ignored; the same mask is reported as both supported and enabled,
        /// and 0 is returned.
        /// </summary>
        public long GetInterfaceSafetyOptions(ref Guid id, out int supportedOptions, out int enabledOptions) {
            // safe for untrusted caller and untrusted data
            supportedOptions = 3;
            enabledOptions = 3;
            return 0L;
        }

        /// <summary>
        /// Both the arguments and the requested options are ignored; 0 is always returned.
        /// </summary>
        public long SetInterfaceSafetyOptions(ref Guid id, int optionSetMask, int enabledOptions) {
            return 0L;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed Log is the process-wide singleton, not a private copy.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing)
                log.Dispose();
        }

        /// <summary>
        /// Builds a dialog filter in which each label is followed by its patterns; for example, a
        /// label "Images " with jpg and png gives "Images|*.jpg;*.png;", and a second label is
        /// joined to it with "|".
        /// </summary>
        private static string CreateFilterString(Dictionary<string, List<string>> filters) {
            var result = string.Empty;
            foreach (var filter in filters) {
                if (!string.IsNullOrEmpty(result))
                    result += @"|";
                result += filter.Key.Trim() + "|";
                foreach (var item in filter.Value)
                    result += "*." + item + ";";
            }
            return result;
        }

        /// <summary>
        /// The message is kept for LastError and written between separator lines; Log.Write indents
        /// its continuation lines.
        /// </summary>
        private void HandleError(string errMsg) {
            lastError = errMsg;
            log.Write(@"Error ************************************************************" + Environment.NewLine +
                errMsg + Environment.NewLine + @"************************************************************ Error");
        }

        /// <summary>
        /// Labels are ignored; only the extension after the last dot counts, compared ordinally
        /// without regard to case, so "report.PDF" matches "pdf". A name without an extension
        /// yields an empty string, which matches only an empty registered extension.
        /// </summary>
        private bool CheckAgainstFilters(string file, Dictionary<string, List<string>> filters) {
            var ext = Path.GetExtension(file);
            ext = string.IsNullOrEmpty(ext) ? string.Empty : ext.Substring(1); // remove dot from extension
            log.Write(MethodBase.GetCurrentMethod(), ext);
            foreach (var filter in filters)
                foreach (var item in filter.Value) {
                    log.Write(MethodBase.GetCurrentMethod(), item);
                    if (string.Compare(ext, item, StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
                }
            return false;
        }
    }
}
