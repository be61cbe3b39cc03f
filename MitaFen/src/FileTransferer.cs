/*
 * Moves files over HTTP with WebClient. Put reads a whole local file into memory and sends it as
 * the body of a PUT, then returns the server's reply, and Get downloads a whole response body and
 * writes it to a local file. AppendQueryString builds the URL that either one may be given. Put
 * and Get rethrow the failures they catch as FileTransferException, as does Put's size check, and
 * its constructor writes the message to the log, tagged with the raising method, while the
 * exception is being created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace MitaFen {
    /// <summary>
    /// HTTP transfer of files: PUT uploads a local file, GET downloads to a local file.
    /// </summary>
    internal static class FileTransferer {
        public static string AppendQueryString(string url, params KeyValuePair<string, string>[] parameters) {
            var result = new StringBuilder(url);
            var separator = url.IndexOf('?') < 0 ? '?' : '&';
            foreach (var parameter in parameters) {
                result.Append(separator).Append(Uri.EscapeDataString(parameter.Key)).Append('=').Append(Uri.EscapeDataString(parameter.Value ?? string.Empty));
                separator = '&';
            }
            return result.ToString();
        }

        /// <summary>
        /// Uploads the file and returns the server's answer: the file's location on the server.
        /// </summary>
        public static string Put(string url, string localFile) {
            return Put(url, localFile, long.MaxValue);
        }

        public static string Put(string url, string localFile, long maxSize) {
            byte[] data;
            try {
                // The size is checked before the file is read, so an oversized file is never
                // loaded. The FileTooLarge exception is not one of the types the catch filter
                // takes, so it leaves with its own result rather than being rewrapped as
                // GeneralError.
                var size = new FileInfo(localFile).Length;
                if (size > maxSize)
                    throw new FileTransferException(string.Format("File is too large ({0} bytes, at most {1} allowed)", size, maxSize), FileTransferResult.FileTooLarge, MethodBase.GetCurrentMethod());
                data = File.ReadAllBytes(localFile);
            } catch (Exception x) when (x is IOException || x is UnauthorizedAccessException || x is ArgumentException) {
                throw new FileTransferException("Cannot read " + Log.Quote(localFile) + ": " + x.Message, MethodBase.GetCurrentMethod());
            }
            try {
                using (var client = new WebClient()) {
                    client.Headers[HttpRequestHeader.ContentType] = "application/octet-stream";
                    // The reply body is decoded as UTF-8, and surrounding whitespace and line
                    // breaks are trimmed before it is returned.
                    return Encoding.UTF8.GetString(client.UploadData(url, "PUT", data)).Trim();
                }
            } catch (WebException x) {
                throw new FileTransferException("Upload to " + Log.Quote(url) + " failed: " + x.Message, MethodBase.GetCurrentMethod());
            }
        }

        public static void Get(string url, string localFile) {
            try {
                // The file is written only after the whole download has returned, so a failed
                // download never reaches WriteAllBytes and the local file is left untouched.
                using (var client = new WebClient())
                    File.WriteAllBytes(localFile, client.DownloadData(url));
            } catch (Exception x) when (x is WebException || x is IOException || x is UnauthorizedAccessException || x is ArgumentException) {
                throw new FileTransferException("Download from " + Log.Quote(url) + " failed: " + x.Message, MethodBase.GetCurrentMethod());
            }
        }

        public sealed class FileTransferException : Exception {
            public FileTransferException(string message, MethodBase method)
                : this(message, FileTransferResult.GeneralError, method) { }

            public FileTransferException(string message, FileTransferResult result, MethodBase method)
                : base(message) {
                FileTransferResult = result;
                Log.Logger().Write(method, message);
            }

            public FileTransferResult FileTransferResult { get; private set; }
        }
    }
}
