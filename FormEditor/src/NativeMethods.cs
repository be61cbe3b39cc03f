/*
 * Declares the user32 functions GetAncestor and PostMessage for calls into the Win32 window API;
 * PostMessage's BOOL result is marshalled as a managed bool.
 */
using System;
using System.Runtime.InteropServices;

namespace FormEditor
{
    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        internal static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
