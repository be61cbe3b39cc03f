namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.IO;
    using System.Web.Configuration;

    /// <summary>
    /// Prepares the native repository library once, when the service type loads.
    /// </summary>
    internal static class InitObjects
    {
        /// <summary>
        /// Initialises the native library with the configuration file the RepositoryConfigFile
        /// setting names, relative to the service's folder.
        /// </summary>
        internal static void Init()
        {
            string configFile = WebConfigurationManager.AppSettings["RepositoryConfigFile"];
            if (String.IsNullOrEmpty(configFile))
            {
                configFile = "itpmdkapi.ini";
            }
            NativeMethods.DoInitialize(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configFile));
        }
    }
}
