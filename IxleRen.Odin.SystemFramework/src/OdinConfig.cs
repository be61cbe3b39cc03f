using System;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.SystemFramework
{
    /// <summary>
    /// The Odin settings of the program's configuration file (appSettings): the work folders and
    /// the parameter sets of the INSERT_PROCESS and INSERT_JOB procedures.
    /// </summary>
    public static class OdinConfig
    {
        /// <summary>
        /// appSettings "OdinTemporaryPath"; without it, the folder "odin" under the system's temporary folder.
        /// </summary>
        public static string TemporaryPath
        {
            get { return ConfigurationManager.AppSettings["OdinTemporaryPath"] ?? Path.Combine(Path.GetTempPath(), "odin"); }
        }

        /// <summary>
        /// appSettings "OdinDestinationPath": the folder where the documents of imported processes go.
        /// </summary>
        public static string DestinationPath
        {
            get { return ConfigurationManager.AppSettings["OdinDestinationPath"]; }
        }

        /// <summary>
        /// The parameter set of the current database versions: the file that appSettings
        /// "OdinParameterConfiguration" names, by default OdinParameters.xml beside this assembly.
        /// </summary>
        public static Parameters OdinParameterConfiguration
        {
            get { return ReadParameters("OdinParameterConfiguration", "OdinParameters.xml"); }
        }

        /// <summary>
        /// The parameter set of the databases before version 1.2.0 (appSettings
        /// "LegacyOdinParameterConfiguration", by default OdinLegacyParameters.xml).
        /// </summary>
        public static Parameters LegacyOdinParameterConfiguration
        {
            get { return ReadParameters("LegacyOdinParameterConfiguration", "OdinLegacyParameters.xml"); }
        }

        private static Parameters ReadParameters(string settingName, string defaultFileName)
        {
            var fileName = ConfigurationManager.AppSettings[settingName];
            if (String.IsNullOrEmpty(fileName))
            {
                fileName = defaultFileName;
            }
            if (!Path.IsPathRooted(fileName))
            {
                fileName = Path.Combine(Path.GetDirectoryName(typeof(OdinConfig).Assembly.Location), fileName);
            }
            if (!File.Exists(fileName))
            {
                return null;
            }
            using (var stream = File.OpenRead(fileName))
            {
                return (Parameters)new XmlSerializer(typeof(Parameters)).Deserialize(stream);
            }
        }
    }
}
