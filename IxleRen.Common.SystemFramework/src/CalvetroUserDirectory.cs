using System;
using System.IO;

namespace IxleRen.Common.SystemFramework
{
    /// <summary>
    /// The per-user folder where the programs keep their trace and work files.
    /// </summary>
    public static class CalvetroUserDirectory
    {
        public static string GetCalvetroUserProfileDirectory
        {
            get
            {
                var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Calvetro");
                Directory.CreateDirectory(directory);
                return directory;
            }
        }
    }
}
