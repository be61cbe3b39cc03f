/*
 * Loads a native dll by path, looks up an exported parameterless registration function by name,
 * calls it through a delegate, and then unloads the dll. Register and UnRegister differ only in
 * the export name. Each call loads and frees the library again, so no handle is held between
 * calls.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Calls the self-registration entry points (DllRegisterServer, DllUnregisterServer) of an
    /// ActiveX server dll.
    /// </summary>
    public class DllRegServer
    {
        private delegate int DllRegistrationEntry();

        private readonly string fFileName;

        public DllRegServer(string fileName)
        {
            fFileName = fileName;
        }

        public void Register()
        {
            CallEntryPoint("DllRegisterServer");
        }

        public void UnRegister()
        {
            CallEntryPoint("DllUnregisterServer");
        }

        /// <summary>
        /// A missing file or export throws Win32Exception with the last Win32 error.
        /// ThrowExceptionForHR throws only for failure HRESULTs, so a positive result such as 1
        /// returns normally.
        /// </summary>
        private void CallEntryPoint(string entryPoint)
        {
            IntPtr module = LoadLibrary(fFileName);
            if (module == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error(), fFileName);
            try
            {
                IntPtr function = GetProcAddress(module, entryPoint);
                if (function == IntPtr.Zero)
                    throw new Win32Exception(Marshal.GetLastWin32Error(), fFileName + ": " + entryPoint);

                var entry = (DllRegistrationEntry)Marshal.GetDelegateForFunctionPointer(function, typeof(DllRegistrationEntry));
                int result = entry();
                if (result != 0)
                    Marshal.ThrowExceptionForHR(result);
            }
            finally
            {
                // Runs in finally so that the module is unloaded even when the lookup or the entry
                // point throws.
                FreeLibrary(module);
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string fileName);

        /// <summary>
        /// Ansi, because GetProcAddress takes the export name as a byte string and has no Unicode
        /// variant; this is also why ExactSpelling is set.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr module);
    }
}
