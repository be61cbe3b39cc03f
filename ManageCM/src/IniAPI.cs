using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ManageCM
{

    /// <summary>
    /// A thin wrapper over the Win32 private profile functions; all calls use the Unicode entry
    /// points.
    /// </summary>
    class IniAPI
    {

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, IntPtr lpReturnedString, uint nSize, string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern uint WritePrivateProfileString(string lpAppName, string lpKeyName, string lpValue, string lpFileName);

        /// <summary>
        /// Returns a list of all sections of an INI file
        /// </summary>
        /// <param name="file">The INI file to read</param>
        /// <returns>An array of section names found</returns>
        public static string[] GetSections(string file)
        {
            // 65534 bytes hold 32767 UTF-16 characters, which is the size passed to the API in
            // characters, so the buffer and the size agree.
            IntPtr returnedString = Marshal.AllocCoTaskMem(65534);
            // With a null section and key, the API fills the buffer with every section name, each
            // ending in a null, and the list itself ends in one more null.
            uint bytesReturned = GetPrivateProfileString(null, null, null, returnedString, 32767, file);
            // Returns null rather than an empty array when the file has no sections or cannot be
            // read, so callers must check for null.
            if (bytesReturned == 0)
            {
                Marshal.FreeCoTaskMem(returnedString);
                return null;
            }
            // The count excludes the final terminator, so subtracting one more drops the null
            // after the last name; "a\0b\0\0" gives 4, which reads "a\0b".
            string local = Marshal.PtrToStringUni(returnedString, (int)bytesReturned - 1);
            Marshal.FreeCoTaskMem(returnedString);
            // new char[1] is a single '\0' separator, which splits the names apart.
            return local.Split(new char[1]);
        }

        /// <summary>
        /// Returns a list of keys within a section of an INI file.
        /// </summary>
        /// <param name="section">The section to read from</param>
        /// <param name="file">The INI file to read</param>
        /// <returns>An array of key names found</returns>
        public static string[] GetKeys(string section, string file)
        {
            IntPtr returnedString = Marshal.AllocCoTaskMem(65534);
            // A null key asks for all key names in the section, in the same null-separated form
            // that GetSections reads.
            uint bytesReturned = GetPrivateProfileString(section, null, null, returnedString, 32767, file);
            if (bytesReturned == 0)
            {
                Marshal.FreeCoTaskMem(returnedString);
                return null;
            }
            string local = Marshal.PtrToStringUni(returnedString, (int)bytesReturned - 1);
            Marshal.FreeCoTaskMem(returnedString);
            return local.Split(new char[1]);
        }

        /// <summary>
        /// Returns a value within a section of an INI file.
        /// </summary>
        /// <param name="section">The section to read from</param>
        /// <param name="key">The key containing the value to read</param>
        /// <param name="file">The INI file to read</param>
        /// <returns>The value as a string</returns>
        public static string GetValue(string section, string key, string file)
        {
            // Values longer than 32766 characters are cut short, since one slot is kept for the
            // terminator.
            var retVal = new StringBuilder(32767);
            // A missing section or key gives an empty string, the same as a key that is present
            // but empty.
            GetPrivateProfileString(section, key, "", retVal, (uint)retVal.Capacity, file);
            return retVal.ToString();
        }

        /// <summary>
        /// Returns a value within a section of an INI file, or a default value if the value is not present
        /// </summary>
        /// <param name="section">The section to read from</param>
        /// <param name="key">The key containing the value to read</param>
        /// <param name="dft">The default value to display if the section or key cannot be found</param>
        /// <param name="file">The INI file to read</param>
        /// <returns>The value as a string</returns>
        public static string GetValue(string section, string key, string dft, string file)
        {
            var retVal = new StringBuilder(32767);
            GetPrivateProfileString(section, key, dft, retVal, (uint)retVal.Capacity, file);
            return retVal.ToString();
        }

        /// <summary>
        /// Writes a value within a section of an INI file.
        /// </summary>
        /// <param name="section">The section to write within.</param>
        /// <param name="key">The key to write</param>
        /// <param name="value">The value to write</param>
        /// <param name="file">The INI file to write to</param>
        public static void WriteSetting(string section, string key, string value, string file)
        {
            // The result is ignored, so a failed write goes unreported; a null value deletes the
            // key and a null key deletes the whole section.
            WritePrivateProfileString(section, key, value, file);
        }
    }
}
