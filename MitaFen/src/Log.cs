/*
 * Appends timestamped trace lines to a log file in the shared temporary folder, through one lazily
 * created instance per process. The file is opened only when the first line is written while
 * logging is enabled. Opening it also deletes GUID-named log files older than seven days.
 */
using System;
using System.IO;
using System.Reflection;

namespace MitaFen {
    internal sealed class Log : IDisposable {
        /// <summary>
        /// Created on the first call to Logger and reused by every later call.
        /// </summary>
        private static Log singleton;
        private string fileName;
        private bool enabled;
        private StreamWriter logWriter;

        private Log(string fileName) {
            this.fileName = fileName;
        }

        ~Log() { Dispose(false); }

        public bool Enabled {
            get { return enabled; }
            // The line is written before the flag changes, so "Logging = False" is recorded when
            // turning logging off, while "Logging = True" appears only if logging was already on.
            set {
                Write("Logging = " + value);
                enabled = value;
            }
        }

        private static string DateTimePrefix {
            get {
                var now = DateTime.Now;
                return "[" + now.ToShortDateString() + " " + now.ToLongTimeString() + "]";
            }
        }

        /// <summary>
        /// The field is assigned before CleanOldLogs runs, so the Write calls made during cleanup
        /// reuse this writer instead of opening another.
        /// </summary>
        private StreamWriter LogWriter {
            get {
                if(logWriter == null) {
                    var tempPath = TempFiles.TempPath;
                    logWriter = CreateLogWriter(tempPath);
                    CleanOldLogs(tempPath);
                }
                return logWriter;
            }
        }

        public static Log Logger() {
            if(singleton == null)
                singleton = new Log(Guid.NewGuid().ToString("N") + ".log");
            return singleton;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Write(MethodBase methodBase, string txt) {
            Write(methodBase.Name + "() - " + txt);
        }

        public void Write(MethodBase methodBase) {
            Write(methodBase, string.Empty);
        }

        public void Write(string txt) {
            if(Enabled) {
                var prefix = DateTimePrefix;
                // Each continuation line is indented by the width of the prefix, so the lines of a
                // multi-line message stay aligned under the first line's text.
                txt = txt.Replace(LogWriter.NewLine, LogWriter.NewLine + string.Empty.PadLeft(prefix.Length));
                LogWriter.WriteLine(prefix + txt);
            }
        }

        internal static string Quote(string txt) {
            return "\"" + txt + "\"";
        }

        /// <summary>
        /// The writer opens in append mode with AutoFlush on. The local reference is nulled after
        /// setup, so the finally block disposes the writer only if setup throws.
        /// </summary>
        private StreamWriter CreateLogWriter(string path) {
            StreamWriter logWriter = null;
            try {
                logWriter = new StreamWriter(Path.Combine(path, fileName), true);
                logWriter.AutoFlush = true;
                var result = logWriter;
                logWriter = null;
                return result;
            } finally {
                if(logWriter != null)
                    logWriter.Dispose();
            }
        }

        private void CleanOldLogs(string path) {
            // Files are judged by their UTC creation time. A failure on one file is swallowed so
            // the rest are still processed, and the file just opened is too new to be deleted.
            var oldestLogFileDate = DateTime.UtcNow.Subtract(new TimeSpan(7, 0, 0, 0));
            var logFiles = Directory.GetFiles(path, "????????????????????????????????.log");
            foreach(var logFile in logFiles)
                try {
                    if(File.GetCreationTimeUtc(logFile) >= oldestLogFileDate)
                        continue;
                    Write("Removing old log file: " + logFile);
                    File.Delete(logFile);
                } catch {}
        }

        /// <summary>
        /// The finalizer path returns at once and leaves the managed writer alone.
        /// </summary>
        private void Dispose(bool disposing) {
            if(!disposing || logWriter == null)
                return;
            logWriter.Dispose();
        }
    }
}
