/*
 * Unpacks a zip archive held in memory into a target folder, overwriting existing files and
 * skipping any entry whose resolved path falls outside that folder.
 */
using System;
using System.IO;
using Ionic.Zip;

namespace ProductDefinitionEditorControl
{
    /**
     * This class holds all the specific DotNetZip Methods.
     */
    public class DotNetZip
    {
        public static Boolean ExtractAll(String targetdir, byte[] stream )
        {
            try
            {
                Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(new MemoryStream(stream));
                if (zip != null)
                {
                    zip.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
                    String baseDir = Path.GetFullPath(String.IsNullOrEmpty(targetdir) ? "." : targetdir);
                    // The trailing separator stops a sibling such as C:\out2\a.txt from passing
                    // the prefix test for base C:\out.
                    if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        baseDir += Path.DirectorySeparatorChar;
                    }
                    foreach (ZipEntry entry in zip)
                    {
                        // Normalizing resolves any .. segments, so an entry named ..\x.txt lands
                        // outside baseDir and is skipped.
                        String entryPath = Path.GetFullPath(Path.Combine(baseDir, entry.FileName));
                        if (!entryPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        entry.Extract(targetdir, ExtractExistingFileAction.OverwriteSilently);
                    }
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                // Any read or extract failure yields false, and files extracted before it stay on
                // disk.
                return false;
            }
        }
    }
}
