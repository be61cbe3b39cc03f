/*
 * Builds the callback delegates handed to job execution. The download and upload handlers map a
 * requested key to a local file path, and the progress handler writes each progress message to a
 * trace source. Keys are matched ordinally, ignoring case.
 */
using System;
using System.IO;
using Dorvivio.ALMELIX.Server;
using IxleRen.Common.Types;

namespace IxleRen.CCM
{
    internal static class JobUtil
    {
        public static FileDownloadHandler FileDownloadHandler(string key1, string file1, string key2 = null, string file2 = null)
        {
            return (key) =>
            {
                // An unknown key gives null here, whereas the upload handler gives an empty
                // string.
                if (key.Equals(key1, StringComparison.OrdinalIgnoreCase))
                {
                    return file1;
                }
                // An optional pair is skipped when its key is null, so unused slots never match.
                if (key2 != null && key.Equals(key2, StringComparison.OrdinalIgnoreCase))
                {
                    return file2;
                }
                return null;
            };
        }

        public static FileDownloadHandler FileDownloadHandler(string folder)
        {
            return (key) =>
            {
                // Only the file name part of the key is kept, so a key of "in/data.xml" maps to
                // folder/data.xml.
                return Path.Combine(folder, Path.GetFileName(key));
            };
        }

        public static FileUploadHandler FileUploadHandler(string key1, string file1, string key2 = null, string file2 = null, string key3 = null, string file3 = null)
        {
            return (key) =>
            {
                if (key.Equals(key1, StringComparison.OrdinalIgnoreCase))
                {
                    return file1;
                }
                if (key2 != null && key.Equals(key2, StringComparison.OrdinalIgnoreCase))
                {
                    return file2;
                }
                if (key3 != null && key.Equals(key3, StringComparison.OrdinalIgnoreCase))
                {
                    return file3;
                }
                return String.Empty;
            };
        }

        public static ProgressMessageHandler ProgressMessageHandler(ITraceSource trace)
        {
            return (text) =>
            {
                trace.TraceInformation("Received progress message from Ccm/Core: '{0}'.", text);
            };
        }
    }
}
