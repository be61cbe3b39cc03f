/*
 * Reports a process's GUI handle counts and working-set memory, for a given process or the current
 * one. The GDI and USER object counts come from the Win32 GetGuiResources call on the process
 * handle. The memory figures come from a freshly refreshed WorkingSet64, divided stepwise by 1024
 * for KB, MB and GB with integer truncation. ToString combines these readings into three text
 * lines, and Dispose (also reached from the finalizer) releases the held Process.
 */
namespace IxleRen.Common.Utils
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    public class ResourceUsageInfo : IDisposable
    {
        private Process _process;

        /// <summary>
        /// Win32 import: the second argument picks the resource kind, 0 for GDI objects and 1 for
        /// USER objects, as used by the two helpers below.
        /// </summary>
        [DllImport("User32", EntryPoint = "GetGuiResources")]
        public static extern int GetGuiResources(IntPtr hProcess, int uiFlags);

        public ResourceUsageInfo(Process process)
        {
            _process = process;
        }

        public ResourceUsageInfo()
        {
            _process = Process.GetCurrentProcess();
        }

        ~ResourceUsageInfo()
        {
            Dispose();
        }

        public override string ToString()
        {
            long workingSet;
            string unit;
            bool scaled = false;

            // A unit is chosen only when its truncated value is above 1. For example 1,572,864,000
            // bytes gives 1,536,000 KB, 1500 MB and 1 GB, so it prints "1500 MB". Each property
            // read refreshes the process again, so the figures can come from separate readings.
            if (CurrentWorkingSetInGBytes > 1L)
            {
                unit = "GB";
                workingSet = CurrentWorkingSetInGBytes;
                scaled = true;
            }
            else if (CurrentWorkingSetInMBytes > 1L)
            {
                unit = "MB";
                workingSet = CurrentWorkingSetInMBytes;
                scaled = true;
            }
            else if (CurrentWorkingSetInKBytes > 1L)
            {
                unit = "KB";
                workingSet = CurrentWorkingSetInKBytes;
                scaled = true;
            }
            else
            {
                unit = "Bytes";
                workingSet = CurrentWorkingSet;
            }

            // Placeholder {4} is appended only for scaled units, so a plain byte count is not
            // printed twice.
            string format = "GDI Objects: {0}" + Environment.NewLine + "User Objects: {1}" + Environment.NewLine + "Working Set: {2} {3}";
            if (scaled)
            {
                format += " ({4} bytes)";
            }
            format += Environment.NewLine;

            return string.Format(format, GdiObjectCount, UserObjectCount, workingSet, unit, CurrentWorkingSet);
        }

        public int GdiObjectCount
        {
            get { return GetGuiResourcesGDICount(_process); }
        }

        public int UserObjectCount
        {
            get { return GetGuiResourcesUserCount(_process); }
        }

        public long CurrentWorkingSet
        {
            get
            {
                // Process caches its counters after the first read, so Refresh is needed for a
                // current value.
                _process.Refresh();
                return _process.WorkingSet64;
            }
        }

        public long CurrentWorkingSetInKBytes
        {
            get { return CurrentWorkingSet / 1024L; }
        }

        public long CurrentWorkingSetInMBytes
        {
            get { return CurrentWorkingSetInKBytes / 1024L; }
        }

        public long CurrentWorkingSetInGBytes
        {
            get { return CurrentWorkingSetInMBytes / 1024L; }
        }

        protected int GetGuiResourcesGDICount(Process process)
        {
            // Flag 0 asks for the GDI object count of the process behind the handle.
            return GetGuiResources(process.Handle, 0);
        }

        protected int GetGuiResourcesUserCount(Process process)
        {
            // Flag 1 asks for the USER object count.
            return GetGuiResources(process.Handle, 1);
        }

        public void Dispose()
        {
            // The field is nulled after disposal, so a second Dispose, including the one from the
            // finalizer, does nothing.
            if (_process != null)
            {
                _process.Dispose();
                _process = null;
            }
            GC.SuppressFinalize(this);
        }
    }
}
