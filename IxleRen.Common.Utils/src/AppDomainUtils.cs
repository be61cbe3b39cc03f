using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Provides utility methods to support application domains.
    /// </summary>
    public static class AppDomainUtils
    {
        /// <summary>
        /// Gets the friendly name of the primary application domain.
        /// The primary application domain is hosted in "{ApplicationName}.exe"
        /// </summary>
        public static string PrimaryAppDomainFriendlyName
        {
            get
            {
                // ModuleName is the file name of the process's main module with its extension, not
                // a full path.
                return Process.GetCurrentProcess().MainModule.ModuleName;
            }
        }

        /// <summary>
        /// Gets the primary application domain.
        /// This is the friendly name returned by <see cref="PrimaryAppDomainFriendlyName"/>
        /// </summary>
        public static AppDomain GetPrimaryAppDomain()
        {
            AppDomain defaultAppDomain = GetDefaultAppDomain();
            // The default domain is tried first. Only when its friendly name differs are all
            // domains enumerated by name.
            if (defaultAppDomain != null && defaultAppDomain.FriendlyName.Equals(PrimaryAppDomainFriendlyName))
            {
                return defaultAppDomain;
            }

            return GetAppDomain(PrimaryAppDomainFriendlyName);
        }

        /// <summary>
        /// Gets the default application domain.
        /// </summary>
        public static AppDomain GetDefaultAppDomain()
        {
            // The runtime host is created through COM by CLSID. It is released in finally so the
            // COM reference never outlives the call.
            mscoree.CorRuntimeHost runtimeHost = (mscoree.CorRuntimeHost)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("CB2F6723-AB3A-11D2-9C40-00C04FA30A3E")));
            try
            {
                object defaultDomainObj = null;
                runtimeHost.GetDefaultDomain(out defaultDomainObj);

                return (AppDomain)defaultDomainObj;
            }
            finally
            {
                Marshal.ReleaseComObject(runtimeHost);
                runtimeHost = null;
            }
        }

        /// <summary>
        /// Gets the first application domain with the specified friendly name.
        /// </summary>
        /// <param name="friendlyName">Name of the friendly.</param>
        public static AppDomain GetAppDomain(string friendlyName)
        {
            if (friendlyName == null)
            {
                throw new ArgumentNullException("friendlyName");
            }

            // Starting at zero gives CloseEnum in finally a defined handle even when EnumDomains
            // throws.
            IntPtr enumHandle = IntPtr.Zero;
            mscoree.CorRuntimeHost runtimeHost = (mscoree.CorRuntimeHost)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("CB2F6723-AB3A-11D2-9C40-00C04FA30A3E")));
            
            try
            {
                runtimeHost.EnumDomains(out enumHandle);
                object domain = null;
                AppDomain appDomain;
                do
                {
                    // NextDomain yields null after the last domain, which ends the search with a
                    // null result. The first domain whose name matches exactly, case-sensitively,
                    // wins.
                    runtimeHost.NextDomain(enumHandle, out domain);
                    if (domain == null)
                    {
                        return null;
                    }

                    appDomain = (AppDomain)domain;
                }
                while (appDomain.FriendlyName != friendlyName);

                return appDomain;
            }
            finally
            {
                runtimeHost.CloseEnum(enumHandle);
                Marshal.ReleaseComObject(runtimeHost);
                runtimeHost = null;
            }
        }
    }
}
