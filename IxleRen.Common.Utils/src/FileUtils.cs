/*
 * Helpers for raw file work: writing a byte array or an encoded string to a path, checking files
 * for byte equality either through the external fc.exe tool or by reading and comparing in memory,
 * reading a whole file while other processes may still write to it, deleting a folder tree with a
 * native fallback, and renaming over an existing target. The methods are independent static calls
 * with no shared state. DeleteDirectory falls back to NativeMethods.RemoveDirectory when the
 * managed delete raises an IOException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Diverse Methoden für den Umgang mit Dateien.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// Speichert ein byte-Array in einer Datei
        /// </summary>
        public static void SaveByteArrayToFile(byte[] bytes, string fileName, FileMode fileMode)
        {
            using FileStream fs = new FileStream(fileName, fileMode);
            // The whole array is written from offset 0; the FileMode passed in alone decides
            // whether existing content is replaced, kept or appended to.
            fs.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Speichert ein string in einer Datei
        /// </summary>
        public static void SaveStringToFile(string str, string fileName, FileMode fileMode)
            => SaveByteArrayToFile(Encoding.Default.GetBytes(str), fileName, fileMode);

        /// <summary>
        /// Vergleicht zwei Dateien byteweise
        /// </summary>
        public static bool CompareFiles(string file1, string file2)
        {
            // Runs fc.exe with /b for a binary comparison; both paths are wrapped in quotes so
            // that names containing spaces stay single arguments.
            Process lProcess = new Process
            {
                StartInfo = { Arguments = string.Format("/b \"{0}\" \"{1}\"", file1, file2), CreateNoWindow = true, FileName = "fc.exe" }
            };

            if (!lProcess.Start())
                throw new ApplicationException(SR.StartOfProcessFailed);

            lProcess.WaitForExit();
            bool lbResult = false;
            // Only exit code 0 counts as equal, so any other code, including one for a tool
            // failure such as a missing file, returns false.
            if (lProcess.ExitCode == 0)
                lbResult = true;

            return lbResult;
        }

        /// <summary>
        /// Vergleicht eine Datei und byte[] byteweise
        /// </summary>
        public static bool ByteCompare(string file1, byte[] file2)
        {
            using FileStream file = new FileStream(file1, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            // A size mismatch answers false before any file content is read.
            if (file.Length != file2.Length)
                return false;

            byte[] file1Bytes = new byte[file.Length];
            file.Read(file1Bytes, 0, (int)file.Length);

            return ByteCompare(file1Bytes, file2);
        }

        /// <summary>
        /// Vergleicht zwei byte[] byteweise
        /// </summary>
        public static bool ByteCompare(byte[] file1, byte[] file2)
        {
            if (file1.Length != file2.Length)
                return false;

            // Stops at the first differing byte; two empty arrays compare as equal.
            for (int i = 0; i < file1.Length; i++)
            {
                if (file1[i] != file2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Löscht eine Verzeichnis rekursive.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                //  2.0:  Alle Dateiattribute aus dem Verzeichnis löschen  
                var fileNames = Directory.GetFiles(path, "*.*");
                // Only files directly inside path are reset to Normal attributes, because GetFiles
                // without a search option does not recurse; this keeps read-only files at the top
                // level from blocking the delete.
                foreach (var fileName in fileNames)
                    File.SetAttributes(fileName, FileAttributes.Normal);

                try
                {
                    Directory.Delete(path, true);
                }
                catch (IOException)
                {
                    // Fallback after a failed recursive delete: the native call removes the
                    // directory only when it is already empty.
                    NativeMethods.RemoveDirectory(path);
                }
            }
        }

        /// <summary>
        /// Reads a whole file while letting other handles keep reading and writing it, and loops
        /// because one Read may return fewer bytes than asked.
        /// </summary>
        public static byte[] ReadAllBytes(string fileName)
        {
            byte[] buffer;

            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                int offset = 0;

                long fileLength = fs.Length;
                // Byte arrays are indexed by int, so files larger than int.MaxValue bytes are
                // rejected before any allocation.
                if (fileLength > 0x7fffffff)
                    throw new IOException(SR.FileSizeMax(fileName, int.MaxValue));

                int contentsLength = (int)fileLength;
                buffer = new byte[contentsLength];

                while (contentsLength > 0)
                {
                    // Example: a 10-byte file read as 6 and then 4 bytes moves offset to 6 and
                    // then 10, while contentsLength falls to 4 and then 0, which ends the loop.
                    int actualBytesRead = fs.Read(buffer, offset, contentsLength);

                    // Zero bytes before the expected length means the file shrank after Length was
                    // taken, and this is reported as an IOException.
                    if (actualBytesRead == 0)
                        throw new IOException(SR.UnexpectedFileEnd(fileName));

                    offset += actualBytesRead;
                    contentsLength -= actualBytesRead;
                }
            }

            return buffer;
        }

        public static void RenameFile(string oldFileName, string newFileName)
        {
            try
            {
                // An existing target is deleted only when the source exists, so a missing source
                // leaves the target untouched and File.Move then throws.
                if (File.Exists(newFileName))
                    if (File.Exists(oldFileName)) File.Delete(newFileName);
                File.Move(oldFileName, newFileName);
            }
            catch (Exception e)
            {
                // Every failure, including one from the delete, is rethrown as an IOException that
                // carries the original exception as InnerException.
                throw new IOException(SR.ErrorRenameFile(oldFileName, newFileName, e.Message), e);
            }
        }

        /// <summary>
        /// Wechselt die übergebene Datei gegen eine mit neuer Endung aus.
        /// </summary>
        public static string ChangeFileExtension(string fileName, string extension)
            => Path.ChangeExtension(fileName, extension);
    }
}
