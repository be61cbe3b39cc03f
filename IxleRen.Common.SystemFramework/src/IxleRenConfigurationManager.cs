/*
 * Thin access to the application's configuration file through ConfigurationManager.
 */
using System.Collections.Specialized;
using System.Configuration;

namespace IxleRen.Common.SystemFramework
{
    /// <summary>
    /// Reads the settings of the program's configuration file.
    /// </summary>
    public static class IxleRenConfigurationManager
    {
        public static NameValueCollection AppSettings
        {
            get { return ConfigurationManager.AppSettings; }
        }

        public static T GetConfigurationSection<T>(string sectionName) where T : class
        {
            // The as cast returns null both when the section is absent and when it is not of type
            // T.
            return ConfigurationManager.GetSection(sectionName) as T;
        }
    }
}
