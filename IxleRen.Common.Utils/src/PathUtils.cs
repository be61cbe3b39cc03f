/*
 * Static helpers for directory paths: two add or strip one trailing platform separator, and
 * CheckPath makes sure a directory exists, creating it when it is missing.
 */
using System.IO;

namespace IxleRen.Common.Utils
{
    public sealed class PathUtils
    {
        #region Private Constructors

        private PathUtils()
        {
        }

        #endregion Private Constructors

        #region Public Methods

        public static string IncludeTrailingPathDelimiter(string path)
        {
            // Null and empty paths come back unchanged; only Path.DirectorySeparatorChar counts as
            // a separator here.
            if (path != null && path.Length > 0 && path[path.Length - 1] != Path.DirectorySeparatorChar)
            {
                return path + Path.DirectorySeparatorChar;
            }
            return path;
        }

        public static string ExcludeTrailingPathDelimiter(string path)
        {
            if (path != null && path.Length > 0 && path[path.Length - 1] == Path.DirectorySeparatorChar)
            {
                // Only the last separator is removed, so a path ending in two separators keeps
                // one.
                return path.Remove(path.Length - 1);
            }
            return path;
        }

        public static bool CheckPath(string path, out string errorMsg)
        {
            errorMsg = string.Empty;
            // An existing directory gives true with an empty errorMsg; otherwise any exception
            // from creation is caught, and its message comes back through errorMsg with false.
            if (!Directory.Exists(path))
            {
                try
                {
                    DirectoryInfo di = Directory.CreateDirectory(path);
                    if (di == null)
                    {
                        return false;
                    }
                }
                catch (System.Exception e)
                {
                    errorMsg = e.Message;
                    return false;
                }
            }
            return true;
        }

        #endregion Public Methods
    }
}
