using System;
using System.Runtime.InteropServices;

namespace MitaFen {
    internal static class Util {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hwnd);

        /// <summary>
        /// Brings the top-level window with this class name and title to the front;
        /// false if there is no such window or it could not be raised.
        /// </summary>
        public static bool ForceWindowToForeground(string className, string windowTitle) {
            var hwnd = FindWindow(className, windowTitle);
            return hwnd != IntPtr.Zero && SetForegroundWindow(hwnd);
        }
    }
}
