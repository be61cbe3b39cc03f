using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Definition of Win32, PInvoke API's required
    /// </summary>
    public static class Win32DllImports
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int PostMessage(IntPtr hwnd, int msg, int wparam, int lparam);

        [DllImport("kernel32.dll")]
        public static extern int FormatMessage(int dwFlags, IntPtr lpSource, 
           int dwMessageId, int dwLanguageId, StringBuilder lpBuffer, 
           int nSize, IntPtr arguments);

        [DllImport("kernel32.dll")]
        public static extern IntPtr LocalAlloc(LocalMemoryFlags uFlags, IntPtr sizetdwBytes);

        /// <summary>
        /// Flags may be combined; LPTR equals LMEM_ZEROINIT (0x0040) because LMEM_FIXED is zero.
        /// </summary>
        [Flags()]
        public enum LocalMemoryFlags
        {
            LMEM_FIXED = 0,
            LMEM_MOVEABLE = 0x0002,
            LMEM_NOCOMPACT = 0x0010,
            LMEM_NODISCARD = 0x0020,
            LMEM_ZEROINIT = 0x0040,
            LMEM_MODIFY = 0x0080,
            LMEM_DISCARDABLE = 0x0F00,
            LMEM_VALID_FLAGS = 0x0F72,
            LMEM_INVALID_HANDLE = 0x8000,
            LHND = (LMEM_MOVEABLE | LMEM_ZEROINIT),
            LPTR = (LMEM_FIXED | LMEM_ZEROINIT),

            /// <summary>
            /// Without LMEM_ZEROINIT the allocated block's contents are not cleared.
            /// </summary>
            NONZEROLHND = (LMEM_MOVEABLE),
            NONZEROLPTR = (LMEM_FIXED),
        }

        [DllImport("kernel32.dll", CharSet = CharSet.None, ExactSpelling = false, SetLastError = true)]
        public static extern IntPtr LocalFree(IntPtr hMem);

        /// <summary>
        /// Retrieve System Error Message
        /// </summary>
        /// <param name="errorCode">Error code returned by GetLastErrorCode</param>
        /// <returns>Message text</returns>
        public static string GetSystemMessage(int errorCode)
        {
            // Text longer than 512 characters cannot be returned; on failure the result is an
            // empty string.
            StringBuilder msgText = new StringBuilder(512);
            // Use FORMAT_MESSAGE_FROM_SYSTEM (0x00001000) to get the message from WIN32.
            // Note that the nSize parameter specifies the size of the output buffer, in TCHARs.
            Win32DllImports.FormatMessage(0x00001000, IntPtr.Zero,
                                     errorCode, 0, msgText, msgText.Capacity, IntPtr.Zero);
            int length = msgText.Length;
            if (length > 0)
            {
                // Remove \r\n characters in the end of the message
                if (msgText[length - 1] == '\n') length--;
                if (length > 0 && msgText[length - 1] == '\r') length--;
                msgText.Length = length; // This does not reallocate buffer
            }
            return msgText.ToString();
        }
    }
    /// <summary>
    /// Helper class to convert the native C# dialog to a pseudo IWin32Window form
    /// </summary>
    public class Win32Window : System.Windows.Forms.IWin32Window
    {
        private IntPtr fHandle;

        public Win32Window(IntPtr handle)
        {
            fHandle = handle;
        }

        /// <summary>
        /// The 32-bit value is widened to a pointer-sized handle.
        /// </summary>
        public Win32Window(Int32 handle)
        {
            fHandle = new IntPtr(handle);
        }

        public IntPtr Handle
        {
            get { return this.fHandle; }
        }
    }
}
