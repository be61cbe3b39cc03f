/*
 * Logs on with the given credentials and makes the calling thread run as that user.
 */
using System;
using System.Security;
using System.Security.Principal;

namespace IxleRen.Common.Utils
{
    public sealed class Security
    {
        #region Private Constructors

        private Security()
        {
        }

        #endregion Private Constructors

        #region Impersonation

        public static bool Impersonate(string userName, string domain, string password)
        {
            IntPtr userTokenHandle = IntPtr.Zero;
            bool loggedOn = NativeMethods.LogonUser(userName, domain, password, NativeMethods.LogonType.LOGON32_LOGON_INTERACTIVE, NativeMethods.LogonProvider.LOGON32_PROVIDER_DEFAULT, ref userTokenHandle);
            // Impersonation is tried only if the interactive logon succeeded; a failure in either
            // step returns false without an exception.
            return loggedOn && NativeMethods.ImpersonateLoggedOnUser(userTokenHandle);
        }

        #endregion Impersonation
    }
}
