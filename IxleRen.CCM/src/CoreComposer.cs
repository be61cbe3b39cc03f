using Dorvivio.ALMELIX.Server;
using IxleRen.Common.Types;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace IxleRen.CCM
{
    /// <summary>
    /// Offers services for the composition of documents, and retrieval of resources used for document composition, using
    /// CCM/Core.
    /// </summary>
    public class CoreComposer : ICcmCore
    {
        #region Constants.

        /// <summary>
        /// Part name for databackbone.
        /// </summary>
        private const string DbbKey = "databackbonexml";
        /// <summary>
        /// Part name for import documents.
        /// </summary>
        private const string ImportKey = "importdocuments";
        /// <summary>
        /// Name of remote Core service for document composition.
        /// </summary>
        private const string CompositionService = "BOMComposeDocumentPackTemplate";
        /// <summary>
        /// Name of expected documentation output of document composition.
        /// </summary>
        private const string DocumentPackFile = "documentpack.zip";
        /// <summary>
        /// Part name for CSS.
        /// </summary>
        private const string CssKey = "CSS";
        /// <summary>
        /// Part name for XSLT.
        /// </summary>
        private const string XsltKey = "XSLT";
        /// <summary>
        /// Name of remote Core service for HTML conversion resources retrieval.
        /// </summary>
        private const string ResourcesService = "BOMRetrieveHTMLConversionResources";
        /// <summary>
        /// Part name for uploaded documents.
        /// </summary>
        private const string BinaryKey = "binarydocument";
        /// <summary>
        /// Part name for converted XPS document.
        /// </summary>
        private const string XpsKey = "xpsdocument";
        /// <summary>
        /// Name of remote Core service for DOC to XPS conversion.
        /// </summary>
        private const string ConvertDocToXpsService = "BOMConvertDocToXPS";
        /// <summary>
        /// Part name for correspondence pack.
        /// </summary>
        private const string CorrespondencePackKey = "documentpack";
        /// <summary>
        /// Part name for cover letter pack.
        /// </summary>
        private const string CoverLetterPackKey = "coverletter";
        /// <summary>
        /// Part name for correspondence metadata.
        /// </summary>
        private const string MetadataKey = "metadata";
        /// <summary>
        /// Name of remote Core service for electronic communication delivery.
        /// </summary>
        private const string ElectronicDeliveryService = "BOMElectronicDelivery";
        /// <summary>
        /// Job ID prefix for electronic communication delivery.
        /// </summary>
        private const string ElectronicDeliveryJobId = "bom_deliver_electronic_communication_";

        #endregion

        #region Private Properties.

        /// <summary>
        /// CCM/Core settings.
        /// </summary>
        private CcmSettings CcmSettings { get; set; }
        
        /// <summary>
        /// Consolidated CCM/Repository object status.
        /// </summary>
        private string CcmRepositoryObjectStatus { get; set; }

        /// <summary>
        /// Trace source for logging
        /// </summary>
        private ITraceSource Trace { get; set; }

        #endregion

        #region Construction.

        /// <summary>
        /// Constructs an instance of the class with the specified context.
        /// </summary>
        /// <param name="ccmSettings">CCM/Core configuration.</param>
        /// <param name="trace">Trace source for logging.</param>
        public CoreComposer(CcmSettings ccmSettings, ITraceSource trace)
        {
            // The status string and every Job below read these settings, so a missing settings
            // object is rejected here rather than at the first remote call.
            if (ccmSettings == null)
            {
                throw new ArgumentNullException("ccmSettings");
            }
            CcmSettings = ccmSettings;
            Trace = trace;

            // Only the three listed statuses set a value; any other enum value leaves
            // CcmRepositoryObjectStatus null, and that null is then passed to every Job that takes
            // a status.
            switch (ccmSettings.CcmRepositoryStatus)
            {
                case CcmRepositoryObjectStatusEnum.Current:
                    CcmRepositoryObjectStatus = "Current";
                    break;
                case CcmRepositoryObjectStatusEnum.Accepted:
                    CcmRepositoryObjectStatus = "Accepted";
                    break;
                case CcmRepositoryObjectStatusEnum.Published:
                    CcmRepositoryObjectStatus = "Published";
                    break;
            }
        }

        #endregion

        #region Public Methods.

        /// <summary>
        /// Composes a documentation pack for the specified template based on the specified databackbone (document composition
        /// context). 
        /// </summary>
        /// <param name="template">Document composition template reference.</param>
        /// <param name="databackbone">Document composition context.</param>
        /// <param name="workFolder">Folder to which to output CCM/Core report, and in which to store intermediate results as 
        /// well as the CCM/Core documentation pack output.</param>
        /// <param name="jobId">Job ID to use for CCM/Core.</param>
        /// <param name="importDocumentsFile">Optional file path of XML file that declares documents to be imported into
        /// input document merge tags during document composition.</param>
        /// <returns>File path of the documentation pack result.</returns>
        public string Compose(DocumentPackTemplate template, IReadOnlyList<XElement> databackbone, string workFolder,
            string jobId, string importDocumentsFile = null)
        {
            // Validation.
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }
            if (databackbone == null)
            {
                throw new ArgumentNullException("databackbone");
            }
            if (workFolder == null)
            {
                throw new ArgumentNullException("workFolder");
            }
            if (!Directory.Exists(workFolder))
            {
                Directory.CreateDirectory(workFolder);
            }

            // Save databackbone.
            var dbbFile = Path.Combine(workFolder, "databackbone.xml");
            // Only the first element of the databackbone list is saved and uploaded; any further
            // elements are ignored by this method.
            var dbb = databackbone.FirstOrDefault();
            // An empty list is treated as an error before any job is submitted, so CCM/Core is
            // never called without a databackbone file to upload.
            if (dbb != null)
            {
                dbb.Save(dbbFile);
            }
            else
            {
                throw new CcmException("Databackbone has no nodes");
            }

            // Remove a documentation pack left by an earlier run.
            var earlierPackFile = Path.Combine(workFolder, DocumentPackFile);
            if (File.Exists(earlierPackFile))
            {
                File.Delete(earlierPackFile);
            }

            // Submit job to CCM/Core.
            var importDocuments = importDocumentsFile == null ? "False" : "True";
            // The job arguments are positional: the import flag is sent as the text "True" or
            // "False", and it must match whether the import part is uploaded by the handler below.
            var job = new Job(CcmSettings.CcmCoreHost, CcmSettings.CcmCorePort, jobId, CompositionService,
                CcmSettings.CcmRepositoryHost, CcmSettings.CcmRepositoryPort, template.Project, template.Name,
                CcmRepositoryObjectStatus, importDocuments);
            // Every file the job returns is written into workFolder, and the documentation pack is
            // looked for there after Submit.
            job.FileDownload += JobUtil.FileDownloadHandler(workFolder);
            // The import documents part is attached only when a file was given, so the upload
            // parts always match the "True"/"False" flag passed to the job.
            job.FileUpload += importDocumentsFile == null
                ? JobUtil.FileUploadHandler(DbbKey, dbbFile, null, null)
                : JobUtil.FileUploadHandler(DbbKey, dbbFile, ImportKey, importDocumentsFile);
            job.ProgressMessage += JobUtil.ProgressMessageHandler(Trace);
            // The presence of the pack file after Submit is the only success check, so Submit must
            // finish its downloads before returning.
            job.Submit();

            // Expect documentation pack file.
            var documentPackFile = Path.Combine(workFolder, DocumentPackFile);
            // A documentpack.zip left in workFolder by an earlier run was deleted before Submit,
            // so only a pack returned by this job passes this check.
            if (!File.Exists(documentPackFile))
            {
                throw new CcmException("Composition failed to return '{0}' file.", DocumentPackFile);
            }
            return documentPackFile;
        }

        /// <summary>
        /// Downloads the resources (XSLT and CSS) required for the conversion of XML documents into HTML documents for the
        /// specified project and channel using the specified brand. If no brand is specified then no CSS file is downloaded.
        /// Writes all resources to the specified directory and returns their file names in the out parameters.
        /// </summary>
        /// <param name="projectName">Name of project from which to retrieve resources.</param>
        /// <param name="channel">Name of channel for which to retrieve resources.</param>
        /// <param name="brand">Optional name of brand for which to retrieve resources.</param>
        /// <param name="destinationFolder">Folder in which to download resources.</param>
        /// <param name="xsltFile">File path of XSLT file in downloaded resources.</param>
        /// <param name="cssFile">File path of CSS file in downloaded resources</param>
        public void DownloadXsltAndCssResources(string projectName, string channel, string brand, string destinationFolder,
            out string xsltFile, out string cssFile)
        {
            // Every failure here, including directory creation and a null or invalid path, is
            // wrapped in a CcmException with this message.
            try
            {
                // Validation.
                if (!Directory.Exists(destinationFolder))
                {
                    Directory.CreateDirectory(destinationFolder);
                }
                // The XSLT file is named after the channel, e.g. channel "Email" gives
                // "<destinationFolder>\Email.xslt".
                xsltFile = Path.Combine(destinationFolder, channel + ".xslt");
                // With no brand, cssFile is null and the brand argument is passed to the job as
                // null, so no CSS is written.
                cssFile = brand == null ? null : Path.Combine(destinationFolder, brand + ".css");

                // Submit job to CCM/Core.
                var job = new Job(CcmSettings.CcmCoreHost, CcmSettings.CcmCorePort, "XsltCssJob", ResourcesService,
                    CcmSettings.CcmRepositoryHost, CcmSettings.CcmRepositoryPort, CcmRepositoryObjectStatus, projectName,
                    channel, brand);
                // The handler maps the CSS and XSLT part names to the output paths computed above.
                job.FileDownload += JobUtil.FileDownloadHandler(CssKey, cssFile, XsltKey, xsltFile);
                job.ProgressMessage += JobUtil.ProgressMessageHandler(Trace);
                job.Submit();
            }
            catch (Exception ex)
            {
                throw new CcmException(ex, "Error retrieving HTML conversion resources from Ccm/Core.");
            }
        }

        /// <summary>
        /// Converts the specified Word document into an XPS document using CCM/Core. Writes the converted document to the
        /// specified destination folder, naming it after the specified original file name combined with the specified
        /// communication ID. Returns the file path of the converted XPS document.
        /// </summary>
        /// <param name="docDocument">File path of the Word document to convert.</param>
        /// <param name="communicationId">Communication ID used in the name of the converted document.</param>
        /// <param name="destinationFolder">Folder in which to write the converted document.</param>
        /// <returns>File path of the converted XPS document.</returns>
        public string ConvertDocToXps(string docDocument, long communicationId, string destinationFolder)
        {
            try
            {
                // Validation
                if (!Directory.Exists(destinationFolder))
                {
                    Directory.CreateDirectory(destinationFolder);
                }

                // Job for CCM/Core.
                var fileName = string.Format("{0}.{1}.xps", Path.GetFileName(docDocument), communicationId);
                var xpsDocument = Path.Combine(destinationFolder, fileName);
                // An older file is deleted first so that a stale result from an earlier run cannot
                // be returned if the download does not overwrite it.
                if (File.Exists(xpsDocument))
                {
                    File.Delete(xpsDocument);
                }
                var job = new Job(CcmSettings.CcmCoreHost, CcmSettings.CcmCorePort, "ConvDocToXPS",
                    ConvertDocToXpsService);
                job.FileUpload += JobUtil.FileUploadHandler(BinaryKey, docDocument, null, null);
                job.FileDownload += JobUtil.FileDownloadHandler(XpsKey, xpsDocument);
                job.ProgressMessage += JobUtil.ProgressMessageHandler(Trace);
                job.Submit();
                // The path is returned without checking that the download actually created the
                // file.
                return xpsDocument;
            }
            catch (Exception ex)
            {
                throw new CcmException(ex, "Error converting Word document {0} into XPS document using Ccm/Core.", 
                    docDocument);
            }
        }

        /// <summary>
        /// Performs electronic communication delivery on the specified electronic communication and slots.
        /// </summary>
        /// <param name="communicationId">Electronic communication ID.</param>
        /// <param name="channel">Electronic communication channel description.</param>
        /// <param name="correspondencePackZipFile">Correspondence pack ZIP file path</param>
        /// <param name="slots">Slot names.</param>
        /// <param name="coverLetterSlotName">Name of the slot from which to select a correspondence pack as a cover letter.
        /// </param>
        /// <param name="coverLetterZipFile">Optional correspondence pack ZIP file path of the cover letter.</param>
        /// <param name="metadataFile">Optional file with meta data in XML format that will be included in the output.</param>
        public void ElectronicDelivery(long communicationId, string channel, string correspondencePackZipFile,
            IEnumerable<string> slots, string coverLetterSlotName, string coverLetterZipFile, string metadataFile)
        {
            // The invariant culture keeps the job ID free of culture-specific formatting, e.g. ID
            // 1234 gives "bom_deliver_electronic_communication_1234".
            var jobId = ElectronicDeliveryJobId + Convert.ToString(communicationId, CultureInfo.InvariantCulture);
            // Slot names are joined with commas, e.g. ["A","B"] gives "A,B". A null cover letter
            // slot is sent as an empty string, and a null slots collection throws
            // ArgumentNullException.
            var job = new Job(CcmSettings.CcmCoreHost, CcmSettings.CcmCorePort, jobId,
                ElectronicDeliveryService, string.Join(",", slots), channel, coverLetterSlotName ?? string.Empty);
            // The cover letter part name and file are passed only together: both are null when
            // there is no cover letter file, so the part is never named without a file.
            job.FileUpload += JobUtil.FileUploadHandler(MetadataKey, metadataFile, CorrespondencePackKey,
                correspondencePackZipFile, string.IsNullOrEmpty(coverLetterZipFile)
                    ? null
                    : CoverLetterPackKey, string.IsNullOrEmpty(coverLetterZipFile)
                        ? null
                        : coverLetterZipFile);
            job.ProgressMessage += JobUtil.ProgressMessageHandler(Trace);
            job.Submit();
        }

        #endregion
    }
}
