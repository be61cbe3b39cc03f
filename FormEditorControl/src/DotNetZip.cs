/*
 * Unpacks a zip archive held in memory into a folder, overwriting files already there, and reports
 * the outcome as a bool, turning any exception into false instead of throwing.
 */
using System;
using Ionic.Zip;

namespace FormEditorControl
{
    class DotNetZip
    {
        public static bool ExtractAll(string targetdir, byte[] stream)
        {
            try
            {
                ZipFile zip = ZipFile.Read(new System.IO.MemoryStream(stream));
                if (zip != null)
                {
                    zip.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
                    zip.ExtractAll(targetdir);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }
    }
}
