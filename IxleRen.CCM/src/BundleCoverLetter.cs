using System;
using System.IO;
using System.Linq;
using IxleRen.Common.Types;
using IxleRen.Odin.Convert;
using IxleRen.Odin.Rendition;
using IxleRen.Odin.RuntimeObjects;
using IxleRen.Odin.Stream;
using IxleRen.Odin.Utils;

namespace IxleRen.CCM
{
    /// <summary>
    /// The cover letter composed for a bundle.
    /// </summary>
    public class BundleCoverLetter
    {
        /// <summary>
        /// The name of the slot containing the cover letter.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The physical and temporary file containing the cover letter content (a copy of the composed alternative).
        /// </summary>
        public string SourceFile { get; private set; }
        
        /// <summary>
        /// The format of <see cref="SourceFile"/>.
        /// </summary>
        public DocumentFormat SourceFormat { get; private set; }
        
        /// <summary>
        /// The format of <see cref="SourceFile"/>. (odin equivalent of <see cref="SourceFormat"/>)
        /// </summary>
        public DocumentType SourceOdinFormat { get; private set; }

        /// <summary>
        /// The physical and temporary file containing the cover letter content (created by Odin Express).
        /// </summary>
        public string XpsFile { get; private set; }
        
        /// <summary>
        /// The type of the slot containing the cover letter.
        /// </summary>
        public SlotType SlotType { get; private set; }

        /// <summary>
        /// The form used for rendering the cover letter when printing.
        /// </summary>
        public OdinForm Form { get; private set; }

        /// <summary>
        /// The duplex setting on which the cover letter shall be printed.
        /// </summary>
        public OdinDuplexSetting Duplex { get; private set; }

        /// <summary>
        /// The print shop runtime metrics of the cover letter.
        /// </summary>
        public PrintMetrics PrintMetrics { get; private set; }

        /// <summary>
        /// Creates document pack containing a cover letter from the cover letter template slot.
        /// </summary>
        /// <param name="bundle">Contains the cover letter template.</param>
        /// <param name="context">Current context, containing configuration and caches.</param>
        public BundleCoverLetter(Bundle bundle, CcmContext context)
        {
            // compose
            Alternative alternative = Compose(bundle, context);

            // store: use a new file name but not another extension (this hides the alternative)
            CorrespondenceTypeDocument corrTypeRoot = bundle.Channel.CoverLetterCorrespondenceType.Documents.Values.First();
            // The tick count gives the copy a distinct name in the same folder, keeping the
            // alternative's extension so the format stays recognisable. Example: letter.docx
            // becomes letter.6380.docx for ticks 6380.
            long timeinTicks = System.DateTime.Now.Ticks;
            var folder = Path.GetDirectoryName(alternative.File);
            // Path.GetDirectoryName returns null or empty for a root or bare file name, and the
            // copy needs a folder.
            if (string.IsNullOrEmpty(folder))
            {
                throw new CcmException("Internal error. Unable to extract folder from path '{0}'.", alternative.File);
            }
            string fileSource = Path.GetFileNameWithoutExtension(alternative.File);
            string fileExt = Path.GetExtension(alternative.File);
            SourceFile = Path.Combine(folder, String.Format("{0}.{1}{2}", fileSource, timeinTicks, fileExt));
            // File.Copy throws if the target exists, so the tick suffix must differ between calls.
            File.Copy(alternative.File, SourceFile);
            Name = corrTypeRoot.SlotName;
            SourceFormat = alternative.Format;
            SourceOdinFormat = DocumentFormatUtil.DerivePrintDocumentType(SourceFormat);
            SlotType = corrTypeRoot.SlotType;
            // The form comes from the slot type of the cover letter correspondence type, not from
            // the composed document.
            Form = OdinForm.LoadByOId(context.ProcessManager, SlotType.FormObjectId);

            // render
            XpsFile = ConvertToXps(SourceFile, SourceFormat, SourceOdinFormat, context);

            // measure
            var xmlInfo = new OdinXpsPageInfo();
            // CreateStreamXML returns the page count of the rendered XPS, which drives paper count
            // and weight.
            int pageCount = xmlInfo.CreateStreamXML(XpsFile);
            // Duplex is taken from the printer's setting for this form, like the communication
            // documents.
            Duplex = bundle.PrinterManager.GetDuplexSettingFromFormOId(Form.ObjectId);
            PrintMetrics = new PrintMetrics(pageCount, Form.Weight, Duplex);
        }
        
        /// <summary>
        /// Converts a cover letter to an image representation.
        /// </summary>
        /// <param name="bundle">Contains the cover letter template.</param>
        /// <param name="context">Current context, containing configuration and caches.</param>
        /// <returns>Returns the alternative of the printable form.</returns>
        private static Alternative Compose(Bundle bundle, CcmContext context)
        {
            // Set depends on project settings.
            string zip = Path.Combine(context.Config.Settings.StorageFolder, StorageLocation.BundlingCoverLetterZip(bundle.Communications[0].Id));

            // Set depends on project settings.
            string folder = Path.Combine(context.Config.Settings.StorageFolder, StorageLocation.BundlingCoverLetterFolder(bundle.Communications[0].Id));

            // Compose cover letter into zip.
            Composition.Compose(zip, "BundlingCoverLetter-" + bundle.Communications[0].Id.ToString(System.Globalization.CultureInfo.InvariantCulture), 
                bundle.Channel.CoverLetterCorrespondenceType.DocumentPackTemplate, new[] { bundle.CreateCoverLetterDatabackbone() }, null, context);

            // Extract and parse.
            DocumentPack documentPack = Composition.ExtractAndParseDocumentPack(zip, folder, bundle.Channel.CoverLetterCorrespondenceType, context);
            // More than one slot is rejected; Slots[0] below assumes at least one exists.
            if (documentPack.Slots.Count > 1)
            {
                throw new CcmException("Cover letter template '{0}' from project '{1}' has more than one slot, which is not allowed.",
                    bundle.Channel.CoverLetterCorrespondenceType.DocumentPackTemplate.Name, bundle.Channel.CoverLetterCorrespondenceType.DocumentPackTemplate.Project);
            }

            // Find printable alternative.
            Alternative printAlternative = PrintCommunicatedDocument.DeterminePrintAlternative(documentPack.Slots[0].GetVariant(bundle.Channel).Alternatives);
            // Null means no alternative of the slot's channel variant can be printed.
            if (printAlternative == null)
            {
                throw new CcmException("The cover letter slot of template '{0}' from project '{1}' does not have a representation that is suitable for printing.",
                    bundle.Channel.CoverLetterCorrespondenceType.DocumentPackTemplate.Name, bundle.Channel.CoverLetterCorrespondenceType.DocumentPackTemplate.Project);
            }

            return printAlternative;
        }

        /// <summary>
        /// Converts the slot representation to the Odin specific XPS format.
        /// </summary>
        /// <param name="sourceFile">Name of the source file.</param>
        /// <param name="format">Represents the format of the opened slot representation.</param>
        /// <param name="odinFormat">The OdinFormat of the document.</param>
        /// <param name="context">Current context, containing configuration and caches.</param>
        /// <returns>Returns the converted XPS file.</returns>
        private static string ConvertToXps(string sourceFile, DocumentFormat format, DocumentType odinFormat, CcmContext context)
        {
            // if the docx file is new and has OMML functions, it needs a conversion through MS Word
            if (format == DocumentFormat.Doc || (format == DocumentFormat.Docx && context.Config.Settings.DocxConversionMethod == DOCXToXPSConversionMethodEnum.CreateXPSInMSWord))
            {
                return context.CcmCore.ConvertDocToXps(sourceFile, 0, Path.GetDirectoryName(sourceFile));
            }

            // The file is already XPS
            if (format == DocumentFormat.Xps)
            {
                // XPS input is returned unchanged, so XpsFile and SourceFile are then the same
                // path.
                return sourceFile;
            }
            
            // Render to XPS
            AbstractRenditionProducer xpsProducer = new OdinRenditionProducerFactory(false, context.ProcessManager.Runtime.RepositoryService).GetRenditionProducer(odinFormat);
            // The XPS is written beside the source with an added extension, e.g.
            // letter.6380.docx.xps.
            string xpsFile = sourceFile + ".xps";
            xpsProducer.CreateRendition(sourceFile, xpsFile);
            return xpsFile;
        }
    }
}
