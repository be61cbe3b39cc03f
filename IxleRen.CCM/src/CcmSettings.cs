using IxleRen.Common.Types;
using System.Globalization;

namespace IxleRen.CCM
{
    /// <summary>
    /// Represents the settings required for executing the CCM; such as configuration properties.
    /// </summary>
    public class CcmSettings
    {
        #region Properties

        public string StorageFolder { get; set; }

        public OrganisationalMetadataConfig OrganisationalMetadata { get; private set; }

        public ContactConfig Contact { get; private set; }

        /// <summary>
        /// Host on which CCM/Core is running
        /// </summary>
        public string CcmCoreHost { get; private set; }

        /// <summary>
        /// Port number on which CCM/Core is listening
        /// </summary>
        public string CcmCorePort { get; private set; }

        /// <summary>
        /// Host on which CCM/Repository is running.
        /// </summary>
        public string CcmRepositoryHost { get; private set; }

        /// <summary>
        /// Port number on which CCM/Repository is listening
        /// </summary>
        public string CcmRepositoryPort { get; private set; }

        /// <summary>
        /// Repository object status.
        /// </summary>
        public CcmRepositoryObjectStatusEnum CcmRepositoryStatus { get; private set; }

        /// <summary>
        /// Conversion method to convert Word to XPS file.
        /// </summary>
        public DOCXToXPSConversionMethodEnum DocxConversionMethod { get; private set; }

        /// <summary>
        /// Default outout folder of documents.
        /// </summary>
        public string DefaultOutputFolder { get; private set; }
        #endregion

        #region Ctors and Factories.

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="storageFolder">Folder Path</param>
        /// <param name="metadataConfig">Organisational metdata config.</param>
        /// <param name="contactConfig">Contact config.</param>
        /// <param name="ccmCoreHost">Host on which CCM/Core is running.</param>
        /// <param name="ccmCorePort">Port number on which CCM/Core is listening.</param>
        /// <param name="ccmRepositoryHost">Host on which CCM/Repository is running.</param>
        /// <param name="ccmRepositoryPort">Port number on which CCM/Repository is listening.</param>
        /// <param name="ccmRepositoryStatus">CCM/Repository object status.</param>
        /// <param name="docxConversionMethod">Conversion method to use for converting WORD to XPS.</param>
        /// <param name="defaultOutputFolder">Default output folder of documents.</param>
        public CcmSettings(string storageFolder, OrganisationalMetadataConfig metadataConfig,
            ContactConfig contactConfig, string ccmCoreHost, int ccmCorePort, string ccmRepositoryHost,
            int ccmRepositoryPort, CcmRepositoryObjectStatusEnum ccmRepositoryStatus, 
            DOCXToXPSConversionMethodEnum docxConversionMethod, string defaultOutputFolder)
        {
            StorageFolder = storageFolder;
            OrganisationalMetadata = metadataConfig;
            Contact = contactConfig;
            CcmCoreHost = ccmCoreHost;
            // Ports are kept as invariant-culture strings because the Job constructors take them
            // as text, e.g. 8080 becomes "8080".
            CcmCorePort = ccmCorePort.ToString(CultureInfo.InvariantCulture);
            CcmRepositoryHost = ccmRepositoryHost;
            CcmRepositoryPort = ccmRepositoryPort.ToString(CultureInfo.InvariantCulture);
            CcmRepositoryStatus = ccmRepositoryStatus;
            DocxConversionMethod = docxConversionMethod;
            DefaultOutputFolder = defaultOutputFolder;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="original">original instance</param>
        /// <param name="newStorageFolder">new storage folder to use</param>
        public CcmSettings(CcmSettings original, string newStorageFolder)
        {
            // This copies every setting except the storage folder. The config objects are shared
            // references, not copies.
            StorageFolder = newStorageFolder;
            OrganisationalMetadata = original.OrganisationalMetadata;
            Contact = original.Contact;
            CcmCoreHost = original.CcmCoreHost;
            CcmCorePort = original.CcmCorePort;
            CcmRepositoryHost = original.CcmRepositoryHost;
            CcmRepositoryPort = original.CcmRepositoryPort;
            CcmRepositoryStatus = original.CcmRepositoryStatus;
            DocxConversionMethod = original.DocxConversionMethod;
            DefaultOutputFolder = original.DefaultOutputFolder;
        }

        #endregion
    }
}
