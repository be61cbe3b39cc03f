using IxleRen.Common.Types;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace IxleRen.CCM
{
    /// <summary>
    /// Represents CCM configuration.
    /// </summary>
    public class CcmConfiguration
    {
        #region Constants.

        private const string CcmExceptionCategory = "CcmConfiguration";
        private const string ErrorTokenCouldNotResolveVariable = "CouldNotResolveVariable";
        private const string ErrorTokenDirectoryNotSpecified = "DirectoryNotSpecified";

        #endregion

        #region Properties.

        /// <summary>
        /// Contains all the settings needed for correspondence and communication runtime.
        /// </summary>
        public CcmSettings Settings { get; private set; }

        /// <summary>
        /// Contains all the configuration mapping objects.
        /// </summary>
        public CcmConfigurationCache Cache { get; private set; }

        public CcmPluginConfiguration Plugin { get; set; }

        public bool HasPluginConfiguration
        {
            get { return Plugin != null; }
        }

        #endregion

        #region Ctors and Factories.

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="settings">CCM settings.</param>
        /// <param name="cache">CCM configuration alternatives cache.</param>
        public CcmConfiguration(CcmSettings settings, CcmConfigurationCache cache)
        {
            Settings = settings;
            Cache = cache;
            Plugin = null;
        }

        #endregion

        #region Private Methods.

        /// <summary>
        /// Adds the specified collection of data from XML to the specified configuration object cache.
        /// </summary>
        /// <typeparam name="T">Type of objects in collection.</typeparam>
        /// <param name="cache">Configuration object cache to add to.</param>
        /// <param name="root">Xml element holding collection.</param>
        /// <param name="elementName">Name of elements holding each item.</param>
        /// <param name="create">Function to create item from each Xml data.</param>
        /// <param name="config">BOM alternatives configuration.</param>
        private static void FillCache<T>(ConfigurationObjectCache<T> cache, XElement root, string elementName,
            Func<XElement, CcmConfiguration, T> create, CcmConfiguration config) where T : CcmRepositoryObject
        {
            // Only direct children in the Ccm namespace with the given name are read. Any
            // duplicate ID or name throws and stops loading the configuration.
            foreach (var element in root.Elements(CcmNamespaces.Ccm + elementName))
            {
                cache.Add(create(element, config));
            }
        }

        #endregion

        #region Public Methods (Static).

        /// <summary>
        /// Creates new instance of class.
        /// </summary>
        /// <param name="configXml">The configuration xml.</param>
        /// <param name="systemInfo">The system settings to use </param>
        /// <param name="legacy">flag if the system is consider a legacy system.</param>
        /// <returns>The created configuration.</returns>
        public static CcmConfiguration Create(XElement configXml, SystemInfo systemInfo, bool legacy)
        {
            if (configXml == null)
            {
                throw new ArgumentNullException("configXml");
            }

            OrganisationalMetadataConfig metadataConfig = null;
            ContactConfig contactConfig = null;

            // Legacy systems skip the metadata and contact configs, so the CcmSettings built for
            // them hold nulls for both.
            if (!legacy)
            {
                metadataConfig =
                    OrganisationalMetadataConfig.Create(
                        configXml.Element(CcmNamespaces.Ccm + "OrganisationalMetadataConfig"));
                if (metadataConfig == null)
                {
                    throw new IxleRenException(CcmExceptionCategory, ErrorTokenCouldNotResolveVariable,
                        "No OrganisationalMetadataConfiguration configured on the system");
                }

                contactConfig = ContactConfig.Create(
                    configXml.Element(CcmNamespaces.Ccm + "ContactConfig"));
                if (contactConfig == null)
                {
                    throw new IxleRenException(CcmExceptionCategory, ErrorTokenCouldNotResolveVariable,
                        "No ContactConfiguration configured on the system");
                }
            }

            string storageFolder = null;
            // In older version of handover, no storage folder was needed.
            if (!legacy)
            {
                // Legacy systems keep a null storage folder. Non-legacy systems must name one, and
                // it is created if it does not already exist.
                storageFolder = systemInfo.StorageFolder;
                CheckAndCreateStorageDirectory(storageFolder);
            }

            // Instantiate configuration objects.
            var settings = new CcmSettings(storageFolder, metadataConfig, contactConfig, systemInfo.CcmCoreHost,
                systemInfo.CcmCorePort, systemInfo.CcmRepositoryHost, systemInfo.CcmRepositoryPort,
                systemInfo.CcmRepositoryObjectStatus, systemInfo.DocxConversionMethod, systemInfo.DefaultOutputFolder);
            var config = new CcmConfiguration(settings, new CcmConfigurationCache());
            // The caches are filled in this order: overlays, media types, slot types,
            // correspondence types, then channels. Creators may read earlier caches through
            // config, so this order should be kept.
            FillCache(config.Cache.Overlay, configXml, "Overlay", Overlay.Create, config);
            FillCache(config.Cache.MediaType, configXml, "MediaType", MediaType.Create, config);
            FillCache(config.Cache.SlotType, configXml, "SlotType", SlotType.Create, config);
            FillCache(config.Cache.CorrespondenceType, configXml, "CorrespondenceType", CorrespondenceType.Create, config);
            FillCache(config.Cache.Channel, configXml, "Channel", Channel.Create, config);

            // Instantiate application step configs.
            var applicationStep =
                ApplicationRuleSet.Create(
                    configXml.Element(CcmNamespaces.Ccm + "ApplicationRuleSet"), settings);
            var correspondenceRuleSet =
                CorrespondenceRuleSet.Create(
                    configXml.Element(CcmNamespaces.Ccm + "CorrespondenceRuleSet"), config);
            // This query is lazy. It is evaluated once when CcmPluginConfiguration copies it into
            // a list, so errors in CommunicationRuleSet.Create appear at that point.
            var communicationRuleSets =
                configXml.Elements(CcmNamespaces.Ccm + "CommunicationRuleSet")
                    .Select(xml => CommunicationRuleSet.Create(xml, config));
            var plugin = new CcmPluginConfiguration(applicationStep, correspondenceRuleSet, communicationRuleSets);
            // The plugin is assigned last, so HasPluginConfiguration is true only once the whole
            // load has succeeded.
            config.Plugin = plugin;
            return config;
        }

        /// <summary>
        /// Check if the storage folder exists, otherwise create it
        /// </summary>
        /// <param name="storageDir">Storage folder path.</param>
        /// <exception cref="IxleRenException"></exception>
        public static void CheckAndCreateStorageDirectory(string storageDir)
        {
            // An empty string is rejected here, whereas CheckAndCreateDirectory rejects only null.
            if (string.IsNullOrEmpty(storageDir))
            {
                throw new IxleRenException(CcmExceptionCategory, ErrorTokenDirectoryNotSpecified,
                    "Storage folder not specified on the system.");
            }

            CheckAndCreateDirectory(storageDir);
        }

        /// <summary>
        /// Tests if the directory exists and creates it if it is not there
        /// </summary>
        /// <remarks>No checking is done for the paramater. Make sure to send in a valid path.</remarks>
        /// <param name="directory">directory path</param>
        /// <exception cref="ArgumentNullException">thrown when the paramater is null</exception>
        /// <exception cref="IOException">directory could not be created</exception>
        public static void CheckAndCreateDirectory(string directory)
        {
            if (directory == null)
            {
                throw new ArgumentNullException("directory");
            }

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        #endregion
    }
}
