/*
 * Declares Windows API entry points for directory removal, reading a console key, high-resolution
 * timing, foreground window handling, and logon with impersonation, along with enums for their
 * arguments and a table of Win32 error codes. Impersonation follows the order LogonUser to obtain
 * a token, then ImpersonateLoggedOnUser with that token, then RevertToSelf. After a call declared
 * with SetLastError, GetLastError returns the code and GetErrorMsg turns it into text. The class
 * holds no state.
 */
using System;
using System.Runtime.InteropServices;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Native Externals für RemoveDirctory und _getch
    /// </summary>
    [CLSCompliant(false)]
    public sealed class NativeMethods
    {
        /// <summary>
        /// The constructor is private, so only the static members are meant for use.
        /// </summary>
        private NativeMethods() { }

        /// <summary>
        /// Löscht leere Verzeichnisse, auch wenn File Explorer noch nicht wieder geschlossen wurde.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern bool RemoveDirectory(string lpPathName);

        /// <summary>
        /// Liest der Tastatur wartend einen Char ein.
        /// </summary>
        [DllImport("msvcrt.dll")]
        [Obsolete("sollte in .Net 2.0 durch Console.KeyAvailable mit anschliesendem Console.ReadKey() ersetzt werden. In einer Schleife muss Thread.Sleep(100) eingebaut werden, sonst geht die CPU auf 100%")]
        public static extern int _getch();

        /// <summary>
        /// Counter ticks divided by the value from QueryPerformanceFrequency give elapsed seconds;
        /// both functions report success as their bool result.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("Kernel32.dll")]
        public static extern bool QueryPerformanceFrequency(out long lpFrequency);

        /// <summary>
        /// Takes a window handle; GetForegroundWindow below returns the handle of the window
        /// currently in front.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(nint hwnd);

        [DllImport("user32.dll")]
        public static extern int GetForegroundWindow();

        /// <summary>
        /// Ends impersonation started by ImpersonateLoggedOnUser and returns the thread to its own
        /// identity.
        /// </summary>
        [DllImport("advapi32.dll")]
        public static extern int RevertToSelf();

        /// <summary>
        /// SetLastError lets GetLastError read the Win32 code when this returns false.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool ImpersonateLoggedOnUser(nint hToken);

        /// <summary>
        /// User, domain and password are marshalled as ANSI strings; on success phToken receives a
        /// token to pass to ImpersonateLoggedOnUser.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser([MarshalAs(UnmanagedType.LPStr)] string lpszUserName,
            [MarshalAs(UnmanagedType.LPStr)] string lpszDomain,
            [MarshalAs(UnmanagedType.LPStr)] string lpszPassword,
            LogonType dwLogonType, LogonProvider dwLogonProvider, ref nint phToken);

        /// <summary>
        /// Passed as dwLogonType; the values must match the Win32 LOGON32_LOGON constants of the
        /// same names.
        /// </summary>
        public enum LogonType : int
        {
            LOGON32_LOGON_BATCH = 4,
            LOGON32_LOGON_INTERACTIVE = 2,
            LOGON32_LOGON_NETWORK = 3,
            LOGON32_LOGON_NETWORK_CLEARTEXT = 8,
            LOGON32_LOGON_NEW_CREDENTIALS = 9,
            LOGON32_LOGON_SERVICE = 5,
            LOGON32_LOGON_UNLOCK = 7
        }

        /// <summary>
        /// Passed as dwLogonProvider; LOGON32_PROVIDER_DEFAULT lets the system pick the provider.
        /// </summary>
        public enum LogonProvider : int
        {
            LOGON32_PROVIDER_DEFAULT = 0,
            LOGON32_PROVIDER_WINNT50 = 3,
            LOGON32_PROVIDER_WINNT40 = 2,
            LOGON32_PROVIDER_WINNT35 = 1
        }

        /// <summary>
        /// A subset of Win32 system error codes used by GetErrorMsg; a code from GetLastError can
        /// be cast to this type even when it is not listed.
        /// </summary>
        public enum ErrorCodes : int
        {
            NO_ERROR = 0,
            ERROR_FILE_NOT_FOUND = 2,
            ERROR_PATH_NOT_FOUND = 3,
            ERROR_TOO_MANY_OPEN_FILES = 4,
            ERROR_ACCESS_DENIED = 5,
            ERROR_BAD_NETPATH = 53,
            ERROR_ALREADY_ASSIGNED = 85,
            ERROR_BAD_DEVICE = 1200,
            ERROR_BAD_DEV_TYPE = 66,
            ERROR_BAD_NET_NAME = 67,
            ERROR_BAD_PROFILE = 1206,
            ERROR_BAD_PROVIDER = 1204,
            ERROR_BUSY = 170,
            ERROR_CANCELLED = 1223,
            ERROR_CANNOT_OPEN_PROFILE = 1205,
            ERROR_DEVICE_ALREADY_REMEMBERED = 1202,
            ERROR_EXTENDED_ERROR = 1208,
            ERROR_INVALID_PASSWORD = 86,
            ERROR_NO_NET_OR_BAD_PATH = 1203,
            ERROR_NO_NETWORK = 1222,
            ERROR_SESSION_CREDENTIAL_CONFLICT = 1219, // session already connected with different username
            ERROR_LOGON_FAILURE = 1326,
            ERROR_ACCOUNT_RESTRICTION = 1327,
        }
        
        /// <summary>
        /// Reads the error the marshaller saved after the last call declared with SetLastError =
        /// true, so it is only meaningful right after LogonUser or ImpersonateLoggedOnUser.
        /// </summary>
        public static int GetLastError()
            => Marshal.GetLastWin32Error();

        public static string GetErrorMsg(ErrorCodes code)
        {
            // Starts from the member name; Enum.GetName returns null for a value that is not a
            // member.
            string lsResult = System.Enum.GetName(typeof(ErrorCodes), code);
            switch (code)
            {
                // NO_ERROR replaces the name with text, the listed codes append text to it, the
                // grouped codes below return the bare name, and unlisted values go to default.
                // Example: 1326 gives "ERROR_LOGON_FAILURE" followed by SR.LogonFailure.
                case ErrorCodes.NO_ERROR:
                    lsResult = SR.NoError;
                    break;
                case ErrorCodes.ERROR_ACCESS_DENIED:
                    lsResult += SR.AccessDenied;
                    break;
                case ErrorCodes.ERROR_FILE_NOT_FOUND:
                    lsResult += SR.FileNotFound;
                    break;
                case ErrorCodes.ERROR_PATH_NOT_FOUND:
                    lsResult += SR.PathNotFound;
                    break;
                case ErrorCodes.ERROR_TOO_MANY_OPEN_FILES:
                    lsResult += SR.TooManyOpenFiles;
                    break;
                case ErrorCodes.ERROR_ALREADY_ASSIGNED:
                    lsResult += SR.AlreadyAssigned;
                    break;
                case ErrorCodes.ERROR_BAD_DEV_TYPE:
                    lsResult += SR.BadDevType;
                    break;
                case ErrorCodes.ERROR_BAD_DEVICE:
                    lsResult += SR.BadDevice;
                    break;
                case ErrorCodes.ERROR_BAD_NET_NAME:
                    lsResult += SR.BadNetName;
                    break;
                case ErrorCodes.ERROR_BAD_NETPATH:
                    lsResult += SR.BadNetpath;
                    break;
                case ErrorCodes.ERROR_SESSION_CREDENTIAL_CONFLICT:
                    lsResult += SR.SessionCredentialConflict;
                    break;
                case ErrorCodes.ERROR_LOGON_FAILURE:
                    lsResult += SR.LogonFailure;
                    break;
                case ErrorCodes.ERROR_ACCOUNT_RESTRICTION:
                    lsResult += SR.AccountRestriction;
                    break;
                case ErrorCodes.ERROR_INVALID_PASSWORD:
                case ErrorCodes.ERROR_BUSY:
                case ErrorCodes.ERROR_DEVICE_ALREADY_REMEMBERED:
                case ErrorCodes.ERROR_NO_NET_OR_BAD_PATH:
                case ErrorCodes.ERROR_BAD_PROVIDER:
                case ErrorCodes.ERROR_CANNOT_OPEN_PROFILE:
                case ErrorCodes.ERROR_BAD_PROFILE:
                case ErrorCodes.ERROR_EXTENDED_ERROR:
                case ErrorCodes.ERROR_NO_NETWORK:
                case ErrorCodes.ERROR_CANCELLED:
                    break;
                default:
                    // Every member has a case above, so default only handles integers cast to
                    // ErrorCodes that are not members; their ToString is the number itself.
                    lsResult = string.Format(SR.UnknownError(code.ToString()));
                    break;
            }
            return lsResult;
        }
    }
}
