/*
 * Directory helpers: creation reports any failure as a CcmException naming the directory, while
 * removal deletes the whole tree and ignores every failure.
 */
using System;
using System.IO;

namespace IxleRen.CCM
{
    internal static class IOUtil
    {
        public static void CreateDirectory(string name, bool mustBeNew = false)
        {
            // With mustBeNew an existing directory is an error. Without it an existing directory
            // is accepted, because Directory.CreateDirectory does nothing when the directory
            // already exists.
            if (mustBeNew && Directory.Exists(name))
            {
                throw new CcmException("Directory '{0}' already exists.", name);
            }

            try
            {
                Directory.CreateDirectory(name);
            }
            catch (Exception ex)
            {
                throw new CcmException(ex, "Unable to create directory '{0}'.", name);
            }
        }

        public static void SafeRemoveDirectory(string name)
        {
            try
            {
                if (Directory.Exists(name))
                {
                    Directory.Delete(name, true);
                }
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
            }
        }
    }
}
