using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Hands out, one at a time and oldest first, the files of a folder that match a search
    /// pattern; a file is handed out once, and files that arrive later are found by the next call.
    /// </summary>
    public class FileFinder : IDisposable
    {
        private string fDirectory;
        private string fSearchPattern;
        private readonly Queue<string> fPending = new Queue<string>();
        private readonly HashSet<string> fReturned = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public void Initialize(string directory, string searchPattern)
        {
            fDirectory = directory;
            fSearchPattern = searchPattern;
            fPending.Clear();
            fReturned.Clear();
        }

        /// <summary>
        /// The full path of the next file, or null when there is none (left).
        /// </summary>
        public string NextFile
        {
            get
            {
                if (fDirectory == null)
                {
                    throw new InvalidOperationException("FileFinder is not initialized.");
                }
                if (fPending.Count == 0 && Directory.Exists(fDirectory))
                {
                    foreach (var file in new DirectoryInfo(fDirectory).GetFiles(fSearchPattern)
                        .OrderBy(f => f.LastWriteTimeUtc).ThenBy(f => f.Name).Select(f => f.FullName))
                    {
                        if (!fReturned.Contains(file))
                        {
                            fPending.Enqueue(file);
                        }
                    }
                }
                while (fPending.Count > 0)
                {
                    var file = fPending.Dequeue();
                    if (File.Exists(file))
                    {
                        fReturned.Add(file);
                        return file;
                    }
                }
                return null;
            }
        }

        public void Dispose()
        {
            fPending.Clear();
            fReturned.Clear();
        }
    }
}
