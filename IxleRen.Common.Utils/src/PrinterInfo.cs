using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Lists spooler printers and paper bins through winspool P/Invoke calls.
    /// </summary>
    public class PrinterInfo
    {

        #region Nested Types
        /// <summary>
        /// Corresponds to the PRINTER_INFO_2 structure.
        /// For information about the structure members, 
        /// see http://msdn.microsoft.com/en-us/library/dd162627.aspx.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal class PRINTER_INFO_2
        {
            /// <summary>
            /// The field order and types must match PRINTER_INFO_2 exactly, because PtrToStructure
            /// maps it sequentially and the enumeration loop advances by Marshal.SizeOf of this
            /// class.
            /// </summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pServerName;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pPrinterName;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pShareName;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pPortName;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pDriverName;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pComment;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pLocation;

            public IntPtr pDevMode;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pSepFile;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pPrintProcessor;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pDatatype;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pParameters;

            public IntPtr pSecurityDescriptor;

            /// <summary>
            /// Attributes: Printer attributes. This member can be 
            /// one or more of the following values (defined in Winspool.h):
            ///     Value                                               Meaning
            ///     PRINTER_ATTRIBUTE_DEFAULT (0x00000004)              This printer is the default printer.
            ///     PRINTER_ATTRIBUTE_DIRECT (0x00000002)               The job is sent directly to the printer.
            ///     PRINTER_ATTRIBUTE_DO_COMPLETE_FIRST (0x00000200)    Jobs that have completed printing are placed in the print spool history folder before those that have not completed printing.
            ///     PRINTER_ATTRIBUTE_ENABLE_BIDI (0x00000800)          This printer supports bidirectional communication.
            ///     PRINTER_ATTRIBUTE_ENABLE_DEVQ (0x00000080)          This printer supports devQueryPrint.
            ///     PRINTER_ATTRIBUTE_FAX (0x00004000)                  This printer is a fax printer.
            ///     PRINTER_ATTRIBUTE_HIDDEN (0x00000020)               This printer is not visible in a printer list; it must be explicitly requested.
            ///     PRINTER_ATTRIBUTE_KEEPPRINTEDJOBS (0x00000100)      The printer spools all jobs, and keeps them after they have been printed. This is typically enabled on print servers.
            ///     PRINTER_ATTRIBUTE_LOCAL (0x00000040)                This printer is a local printer.
            ///     PRINTER_ATTRIBUTE_NETWORK (0x00000010)              This printer is a network printer connection.
            ///     PRINTER_ATTRIBUTE_POINT_AND_PRINT (0x00040000)      This printer shares its driver with a client. This printer is automatically shared.
            ///     PRINTER_ATTRIBUTE_PUBLISHED (0x00002000)            This printer is published in the directory.
            ///     PRINTER_ATTRIBUTE_QUEUED (0x00000001)               Jobs are queued, the print processor has to copy the job to the print spool directory before printing has finished.
            ///     PRINTER_ATTRIBUTE_RAW_ONLY (0x00001000)             Only raw data type jobs are sent to the printer.
            ///     PRINTER_ATTRIBUTE_RENDER_CLIENT_SIDE (0x00080000)   The client computer has to prerender print jobs sent to this printer.
            ///     PRINTER_ATTRIBUTE_SHARED (0x00000008)               The printer is shared.
            ///     PRINTER_ATTRIBUTE_TS (0x00008000)                   This printer is a Remote Desktop session printer.
            ///     PRINTER_ATTRIBUTE_WORK_OFFLINE (0x00000400)         The printer is recorded as offline by the print spooler. However, print jobs are still accepted and printed when the printer goes online.
            /// </summary>
            public uint Attributes;

            /// <summary>
            /// Priority: Priority of the printer queue, if there are multiple queues for a single printer. Can be a value between 1 (lowest priority) and 9 (highest priority).
            /// </summary>
            public uint Priority;

            /// <summary>
            /// DefaultPriority: Default priority of jobs from the printer queue.
            /// </summary>
            public uint DefaultPriority;

            /// <summary>
            /// StartTime and UntilTime: If you want the printer to be available only during certain hours, specify those hours here. 
            /// The UntilTime value matters only if the StartTime value is nonzero.
            /// StartTime and UntilTime specify minutes after 12:00 A.M., 
            /// so StartTime=60 and UntilTime=130 mean the printer is available from 1 A.M. until 2:10 A.M., each day.
            /// </summary>
            public uint StartTime;
            public uint UntilTime;

            /// <summary>
            /// Status: Printer status. This member can be one of the values from http://msdn.microsoft.com/en-us/library/dd162751.aspx.
            /// </summary>
            public uint Status;

            /// <summary>
            /// cJobs: Number of print jobs queued for this printer. This might not match the number of jobs actually returned by 
            /// the EnumJobs function, as EnumJobs can return a subset of the queued jobs based on the level of the specified information.
            /// </summary>
            public uint cJobs;

            /// <summary>
            /// AveragePPM: Average number of pages per minute printed on this printer.
            /// </summary>
            public uint AveragePPM;
        }

        /// <summary>
        /// Represents the printer information provided by the PRINTER_INFO_2 structure.
        /// </summary>
        public class PrinterInformation
        {
            public string ServerName { get; set; }

            public string PrinterName { get; set; }

            public string ShareName { get; set; }

            public string PortName { get; set; }

            public string DriverName { get; set; }

            public string Comment { get; set; }

            public string Location { get; set; }

            public string SeparatorPageFileName { get; set; }

            public string PrintProcessor { get; set; }

            public string DefaultPrintProcessorParameters { get; set; }

            public PrinterAttributes Attributes { get; set; }

            public uint Priority { get; set; }

            public uint DefaultPriority { get; set; }

            public uint StartTime { get; set; }

            public uint UntilTime { get; set; }

            public PrinterStatus Status { get; set; }

            public uint QueuedJobCount { get; set; }

            public uint AveragePagesPerMinute { get; set; }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();

                bool first = true;
                foreach (PropertyInfo pInfo in this.GetType().GetProperties())
                {
                    if (!first)
                    {
                        sb.Append(" / ");
                    }
                    sb.AppendFormat("{0} = '{1}'", pInfo.Name, pInfo.GetValue(this, null));
                    first = false;
                }
                return sb.ToString();
            }
        }


        /// <summary>
        /// Represents a paper bin for a printer.
        /// </summary>
        public class PrinterBinInfo
        {
            /// <summary>
            /// 0x80000000 as an int is int.MinValue. No driver bin number can be this value,
            /// because bin numbers are read from shorts, so it marks a bin that was added by hand.
            /// </summary>
            private const int virtualBinNumber = unchecked((int)0x80000000);

            public string Name { get; set; }

            public int Number { get; set; }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();

                bool first = true;
                foreach (PropertyInfo pInfo in this.GetType().GetProperties())
                {
                    if (!first)
                    {
                        sb.Append(" / ");
                    }
                    sb.AppendFormat("{0} = '{1}'", pInfo.Name, pInfo.GetValue(this, null));
                    first = false;
                }
                return sb.ToString();
            }

            public bool IsVirtual => Number == virtualBinNumber;
            public static PrinterBinInfo CreateVirtualPrinterBin(string name)
            {
                return new PrinterBinInfo() { Name = name, Number = virtualBinNumber };
            }
        }

        /// <summary>
        /// Flags that specify the printer attributes. Corresponds directly to the 
        /// PrinterAttribute enumeration values defined in winspool.h, prefixed with "Printer_Attribute_"
        /// in the header.
        /// </summary>
        [Flags]
        public enum PrinterAttributes : int
        {
            Queued = 0x00000001,
            Direct = 0x00000002,
            Default = 0x00000004,
            Shared = 0x00000008,
            Network = 0x00000010,
            Hidden = 0x00000020,
            Local = 0x00000040,
            WorkOffline = 0x00000400,
            EnableBidi = 0x00000800,
        }

        /// <summary>
        /// Flags that specify the printer status. Corresponds directly to 
        /// the Printer_Status enumeration values defined in winspool.h, prefixed with "Printer_Status_"
        /// in the header.
        /// </summary>
        [Flags]
        public enum PrinterStatus : int
        {
            Busy = unchecked((int)0x00000200),
            DoorOpen = unchecked((int)0x00400000),
            Error = unchecked((int)0x00000002),
            Initializing = unchecked((int)0x00008000),
            IOActive = unchecked((int)0x00000100),
            ManualFeed = unchecked((int)0x00000020),
            NoToner = unchecked((int)0x00040000),
            NotAvailable = unchecked((int)0x00001000),
            Offline = unchecked((int)0x00000080),
            OutOfMemory = unchecked((int)0x00200000),
            OutputBinFull = unchecked((int)0x00000800),
            PagePunt = unchecked((int)0x00080000),
            PaperJam = unchecked((int)0x00000008),
            PaperOut = unchecked((int)0x00000010),
            PaperProblem = unchecked((int)0x00000040),
            Paused = unchecked((int)0x00000001),
            PendingDeletion = unchecked((int)0x00000004),
            Printing = unchecked((int)0x00000400),
            Processing = unchecked((int)0x00004000),
            TonerLow = unchecked((int)0x00020000),
            UserIntervention = unchecked((int)0x00100000),
            Waiting = unchecked((int)0x00002000),
            WarmingUp = unchecked((int)0x00010000),
        }

        /// <summary>
        /// Flags passed to the EnumPrinters function to specify which printers are to be enumerated.
        /// Corresponds directly to the windows PRINTER_ENUM_xxx flags defined in winspool.h
        /// </summary>
        [Flags]
        enum PrinterEnumFlags
        {
            PRINTER_ENUM_DEFAULT = 0x00000001,
            PRINTER_ENUM_LOCAL = 0x00000002,
            PRINTER_ENUM_CONNECTIONS = 0x00000004,
            PRINTER_ENUM_FAVORITE = 0x00000004,
            PRINTER_ENUM_NAME = 0x00000008,
            PRINTER_ENUM_REMOTE = 0x00000010,
            PRINTER_ENUM_SHARED = 0x00000020,
            PRINTER_ENUM_NETWORK = 0x00000040,
            PRINTER_ENUM_EXPAND = 0x00004000,
            PRINTER_ENUM_CONTAINER = 0x00008000,
            PRINTER_ENUM_ICONMASK = 0x00FF0000,
            PRINTER_ENUM_ICON1 = 0x00010000,
            PRINTER_ENUM_ICON2 = 0x00020000,
            PRINTER_ENUM_ICON3 = 0x00040000,
            PRINTER_ENUM_ICON4 = 0x00080000,
            PRINTER_ENUM_ICON5 = 0x00100000,
            PRINTER_ENUM_ICON6 = 0x00200000,
            PRINTER_ENUM_ICON7 = 0x00400000,
            PRINTER_ENUM_ICON8 = 0x00800000,
            PRINTER_ENUM_HIDE = 0x01000000
        }

        #endregion Nested Types

        #region P/Invoke Declarations
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool EnumPrinters(PrinterEnumFlags Flags, string Name, uint Level, IntPtr pPrinterEnum, uint cbBuf, ref uint pcbNeeded, ref uint pcReturned);
        /// <summary>
        /// Retrieves the default printer name from the local computer.
        /// For more information, see http://msdn.microsoft.com/en-us/library/dd144876.aspx.
        /// </summary>
        /// <param name="pszBuffer">Pointer to a buffer that receives a null-terminated string containing the default printer name.</param>
        /// <param name="pcchBuffer">Pointer to a variable that on input specifies the maximum size, in characters, of the buffer pointed to by pszBuffer.
        /// On output, the variable receives the number of characters copied to the buffer, including the terminating null character.
        /// If the buffer is not large enough to contain all of the characters, the function fails 
        /// and GetLastError returns ERROR_INSUFFICIENT_BUFFER. The variable receives the required size, in characters, of the buffer.
        /// If the buffer size is sufficient and there is no default printer, the function fails and GetLastError returns ERROR_FILE_NOT_FOUND.
        /// </param>
        /// <returns>If the function succeeds, the return value is nonzero indicating success.</returns>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool GetDefaultPrinter(StringBuilder pszBuffer, ref int pcchBuffer);

        /// <summary>
        /// Retrieves device capabilities (IntPtr version).
        /// For more information, see http://msdn.microsoft.com/en-us/library/dd144877.aspx.
        /// </summary>
        /// <param name="device">Pointer to a null-terminated string that specifies the name of the device driver.</param>
        /// <param name="port">Pointer to a null-terminated string that specifies the name of the printer port.</param>
        /// <param name="capability">Device capability to be queried, see http://msdn.microsoft.com/en-us/library/dd144877.aspx
        /// for a list of possible capabilities.</param>
        /// <param name="outputBuffer">Pointer to a buffer that receives the information. The format of the 
        /// information returned depends on the capability being queried.</param>
        /// <param name="deviceMode">Pointer to a DEVMODE structure containing a device initialization and environment
        /// configuration. You can specify <b>IntPtr.Zero</b> for this parameter.</param>
        /// <returns>Depends on the value of the capability parameter.
        ///     -1 if failed (use the Marshal.GetLastWin32Exception() method).
        /// </returns>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int DeviceCapabilities(string device, string port, ushort capability, IntPtr outputBuffer, IntPtr deviceMode);

        /// <summary>
        /// Retrieves device capabilities (char[] version).
        /// For more information, see http://msdn.microsoft.com/en-us/library/dd144877.aspx.
        /// </summary>
        /// <param name="device">Pointer to a null-terminated string that specifies the name of the device driver.</param>
        /// <param name="port">Pointer to a null-terminated string that specifies the name of the printer port.</param>
        /// <param name="capability">Device capability to be queried, see http://msdn.microsoft.com/en-us/library/dd144877.aspx
        /// for a list of possible capabilities.</param>
        /// <param name="outputBuffer">Pointer to a <b>char</b> array that receives the information. The format of the 
        /// information returned depends on the capability being queried.</param>
        /// <param name="deviceMode">Pointer to a DEVMODE structure containing a device initialization and environment
        /// configuration. You can specify <b>IntPtr.Zero</b> for this parameter.</param>
        /// <returns>Depends on the value of the capability parameter.
        ///     -1 if failed (use the Marshal.GetLastWin32Exception() method).
        /// </returns>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int DeviceCapabilities(string device, string port, ushort capability, [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.U2)] char[] outputBuffer, IntPtr deviceMode);

        /// <summary>
        /// Retrieves device capabilities (short[] version).
        /// For more information, see http://msdn.microsoft.com/en-us/library/dd144877.aspx.
        /// </summary>
        /// <param name="device">Pointer to a null-terminated string that specifies the name of the device driver.</param>
        /// <param name="port">Pointer to a null-terminated string that specifies the name of the printer port.</param>
        /// <param name="capability">Device capability to be queried, see http://msdn.microsoft.com/en-us/library/dd144877.aspx
        /// for a list of possible capabilities.</param>
        /// <param name="outputBuffer">Pointer to a <b>short</b> array that receives the information. The format of the 
        /// information returned depends on the capability being queried.</param>
        /// <param name="deviceMode">Pointer to a DEVMODE structure containing a device initialization and environment
        /// configuration. You can specify <b>IntPtr.Zero</b> for this parameter.</param>
        /// <returns>Depends on the value of the capability parameter.
        ///     -1 if failed (use the Marshal.GetLastWin32Exception() method).
        /// </returns>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int DeviceCapabilities(string device, string port, ushort capability, [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 0, ArraySubType = UnmanagedType.I2)] short[] outputBuffer, IntPtr deviceMode);
        #endregion P/Invoke declarations

        #region Constants
        const int ERROR_INSUFFICIENT_BUFFER = 122; // http://msdn.microsoft.com/en-us/library/ms681382.aspx
        const int ERROR_FILE_NOT_FOUND = 2; // http://msdn.microsoft.com/en-us/library/ms681382.aspx

        // Constants from the winspool.h file
        const ushort DC_BINS = 6;
        const ushort DC_BINNAMES = 12;
        #endregion Constants

        #region Public Methods

        /// <summary>
        /// Retrieves the name of the default printer from the local computer.
        /// </summary>
        /// <returns>The default printer name, e.g. "\\somewhere\printer1", null if no default printer defined.</returns>
        public static string GetDefaultPrinterName()
        {
            // With a size of 0 the first call is expected to fail and report the required length,
            // including the terminating null.
            int bufSize = 0;

            // Get the buffer size required.
            if (GetDefaultPrinter(null, ref bufSize))
            {
                // Success with an empty buffer is not expected; this treats it as having no
                // default printer.
                return null;
            }
            // Fill the buffer
            int res = Marshal.GetLastWin32Error();
            if (res == ERROR_INSUFFICIENT_BUFFER)
            {
                StringBuilder buf = new StringBuilder(bufSize);
                if (GetDefaultPrinter(buf, ref bufSize))
                {
                    return buf.ToString();
                }
                else
                {
                    res = Marshal.GetLastWin32Error();
                }
            }

            // if not, throw the exception
            if (res == ERROR_FILE_NOT_FOUND)
            {
                return null; // no default printer defined
            }
            // ThrowWin32Error always throws, so the return that follows is only there to satisfy
            // the compiler.
            ThrowWin32Error(res);
            return null;
        }

        /// <summary>
        /// Returns information for all printers returned by the GetPrinters method
        /// with flags set to PRINTER_ENUM_LOCAL | PRINTER_ENUM_CONNECTIONS.
        /// http://msdn.microsoft.com/en-us/library/dd162692.aspx
        /// </summary>
        /// <returns>An array of PrinterInformation class instances.</returns>
        public static PrinterInformation[] GetLocalPrinters()
        {
            return GetPrintersByFlags(PrinterEnumFlags.PRINTER_ENUM_LOCAL | PrinterEnumFlags.PRINTER_ENUM_CONNECTIONS);
        }

        /// <summary>
        /// Gets all supported paper bin for a specific printer
        /// </summary>
        /// <param name="printerName">Name of the printer</param>
        /// <returns>A list of all supported paper bins</returns>
        public static List<PrinterBinInfo> GetPaperBin(string printerName)
        {
            // First find out the port name of the specified printer
            PrinterInformation[] printers = GetLocalPrinters();
            if (printers.Length == 0)
            {
                throw new ArgumentException(SR.ErrorNoLocalPrinterAvailable);
            }

            // The name comparison is ordinal and case-sensitive. SingleOrDefault throws if two
            // printers share the name, and a null PrinterName would throw as well.
            PrinterInformation p = printers.SingleOrDefault(inf => inf.PrinterName.Equals(printerName));
            if (p == null)
            {
                throw new ArgumentException(SR.ErrorDontFoundSpecificPrinter(printerName));
            }
            string portName = p.PortName;

            // Then find all supported paper bins for this printer and port combination
            List<PrinterBinInfo> infos = new List<PrinterBinInfo>();

            // First we ask Windows how many paper bins do we need to allocate for it to fill info into
            int res = DeviceCapabilities(printerName, portName, DC_BINS, IntPtr.Zero, IntPtr.Zero);
            if (res < 0) // there was an error 
            {
                ThrowWin32Error();
            }
            else if (res > 0)
            {
                short[] bins = new short[res];
                // Each DC_BINNAMES entry occupies a fixed 24-character slot. With 3 bins, for
                // example, this allocates 72 chars.
                char[] names = new char[res * 24];

                // then we create again both an array of shorts (our paper bins) and filled array of chars
                res = DeviceCapabilities(printerName, portName, DC_BINS, bins, IntPtr.Zero);
                if (res < 0)
                {
                    ThrowWin32Error();
                }

                infos.AddRange(bins.Select(t => new PrinterBinInfo { Number = t }));

                res = DeviceCapabilities(printerName, portName, DC_BINNAMES, names, IntPtr.Zero);
                if (res < 0)
                {
                    ThrowWin32Error();
                }

                // This assumes the names count does not exceed the bin count; a larger res would
                // index past infos.
                for (int i = 0; i < res; i++)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(names, i * 24, 24);
                    string name = sb.ToString();
                    int index = name.IndexOf('\0');
                    // A name that fills all 24 characters has no terminating null, so it is taken
                    // whole.
                    infos[i].Name = index >= 0 ? name.Substring(0, index) : name;
                }
            }

            // in case the device doesn't support or implement multiple paper bins, add a default tray by hand
            if (infos.Count == 0)
            {
                // When the driver reports no bins, callers still get one entry, and IsVirtual
                // identifies it.
                infos.Add(PrinterBinInfo.CreateVirtualPrinterBin(SR.DefaultPrinterTrayName));
            }

            return infos;
        }

        #endregion Public Methods

        #region Private Methods

        private static PrinterInformation[] GetPrintersByFlags(PrinterEnumFlags flags, string name = null)
        {
            uint needed = 0;
            uint count = 0;
            // A call with no buffer fails with ERROR_INSUFFICIENT_BUFFER when there is data. If there are no
            // printers it may succeed, or fail with a different code, which falls into the error branch.
            if (EnumPrinters(flags, null, 2, IntPtr.Zero, 0, ref needed, ref count))
            {
                // success with an empty buffer means there are no printers
                return new PrinterInformation[0];
            }
            int lastError = Marshal.GetLastWin32Error();
            if (lastError == ERROR_INSUFFICIENT_BUFFER)
            {
                IntPtr p = IntPtr.Zero;
                try
                {
                    // Allocated with LocalAlloc and freed in the finally block even when
                    // marshalling throws. The strings in the structures point inside this block,
                    // so they are copied before it is freed.
                    p = Win32DllImports.LocalAlloc(Win32DllImports.LocalMemoryFlags.LMEM_FIXED, (IntPtr)needed);
                    // Note that name is passed here, but the sizing call above passed null.
                    if (EnumPrinters(flags, name, 2, p, needed, ref needed, ref count))
                    {
                        PrinterInformation[] result = new PrinterInformation[count];
                        // The structures are laid out back to back from the start of the buffer.
                        // The variable-length strings follow them and are reached through the
                        // pointers.
                        long current = p.ToInt64();
                        long offset = Marshal.SizeOf(typeof(PRINTER_INFO_2));

                        for (int i = 0; i < count; i++)
                        {
                            PRINTER_INFO_2 info2 = new PRINTER_INFO_2();
                            Marshal.PtrToStructure(new IntPtr(current), info2);

                            PrinterInformation info1 = new PrinterInformation();
                            info1.Attributes = (PrinterAttributes)info2.Attributes;
                            info1.AveragePagesPerMinute = info2.AveragePPM;
                            info1.Comment = info2.pComment;
                            info1.DefaultPrintProcessorParameters = info2.pParameters;
                            info1.DefaultPriority = info2.DefaultPriority;
                            info1.DriverName = info2.pDriverName;
                            info1.Location = info2.pLocation;
                            info1.PortName = info2.pPortName;
                            info1.PrinterName = info2.pPrinterName;
                            info1.PrintProcessor = info2.pPrintProcessor;
                            info1.Priority = info2.Priority;
                            info1.QueuedJobCount = info2.cJobs;
                            info1.SeparatorPageFileName = info2.pSepFile;
                            info1.ServerName = info2.pServerName;
                            info1.ShareName = info2.pShareName;
                            info1.StartTime = info2.StartTime;
                            info1.Status = (PrinterStatus)info2.Status;
                            info1.UntilTime = info2.UntilTime;

                            result[i] = info1;
                            current += offset;
                        }

                        return result;
                    }
                    else
                    {
                        lastError = Marshal.GetLastWin32Error();
                        ThrowWin32Error(lastError);
                        return null;
                    }
                }
                finally
                {
                    if (p != IntPtr.Zero)
                    {
                        Win32DllImports.LocalFree(p);
                    }
                }
            }
            else // unexpected error
            {
                ThrowWin32Error(lastError);
                return null;
            }
        }

        /// <summary>
        /// Throws Exception based upon Win32 error code
        /// </summary>
        private static void ThrowWin32Error()
        {
            ThrowWin32Error(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// Throws Exception based upon Win32 error code
        /// </summary>
        private static void ThrowWin32Error(int lastWin32Error)
        {
            // It always throws a plain Exception whose text carries the numeric code and the
            // system message.
            throw new Exception(string.Format("Win32 Error: {0} - {1}", lastWin32Error, Win32DllImports.GetSystemMessage(lastWin32Error)));
        }

        #endregion Private Methods
    }
}
