/*
 * Creates uniquely named, exclusively claimed files in a fixed temporary folder and remembers each
 * one so it can be deleted later. A name collision falls back to numbered and then GUID-suffixed
 * variants. The files can be removed one at a time, or all of them on dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MitaFen {
    internal sealed class TempFiles : IDisposable {
        /// <summary>
        /// A fixed subfolder of the user's temporary directory, also used by Log for its files.
        /// </summary>
        private static readonly string TempFolder = Path.Combine(Path.GetTempPath(), "ELRANEXActiveX");
        private readonly List<string> tempFiles = new List<string>();

        public TempFiles() { }
        ~TempFiles() { Dispose(); }

        public static string TempPath {
            get {
                // CreateDirectory does nothing if the folder already exists, so every read ensures
                // that the folder is present.
                Directory.CreateDirectory(TempFolder);
                return TempFolder;
            }
        }

        /// <summary>
        /// If deletion fails, the path is tracked again, so that Dispose tries to delete it once
        /// more.
        /// </summary>
        public bool RemoveFile(string tempFile) {
            try {
                tempFiles.Remove(tempFile);
                if(File.Exists(tempFile))
                    File.Delete(tempFile);
                return true;
            } catch {
                tempFiles.Add(tempFile);
                return false;
            }
        }

        public string NewTempFile() {
            return NewTempFile(Guid.NewGuid().ToString("N"));
        }

        public string NewTempFile(string fileName) {
            var path = Path.Combine(TempPath, fileName);
            try {
                return ClaimTempFile(path);
            } catch(Exception) {
                // On a collision the name gets a numbered suffix before its extension; for
                // example, "data.txt" is tried as "data-1.txt" through "data-9.txt".
                uint i = 1;
                var nameWithoutExtension = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
                var extension = Path.GetExtension(path);
                while(i < 10)
                    try {
                        return ClaimTempFile(nameWithoutExtension + "-" + i + extension);
                    } catch(Exception) {
                        i++;
                    }
                // This last attempt is not guarded, so if it fails the exception reaches the
                // caller.
                return ClaimTempFile(nameWithoutExtension + "-" + Guid.NewGuid().ToString("N") + extension);
            }
        }

        /// <summary>
        /// Failures on individual files are ignored, and the list is cleared even if the loop
        /// throws.
        /// </summary>
        public void Dispose() {
            GC.SuppressFinalize(this);
            try {
                foreach(var file in tempFiles)
                    try {
                        File.Delete(file);
                    } catch {}
            } finally {
                tempFiles.Clear();
            }
        }

        private string ClaimTempFile(string path) {
            // FileMode.CreateNew throws if the file already exists, which is how a unique name is
            // detected; the handle closes at once and leaves an empty file.
            using(File.Open(path, FileMode.CreateNew, FileAccess.Write, FileShare.None)) {
                tempFiles.Add(path);
                return path;
            }
        }
    }
}
