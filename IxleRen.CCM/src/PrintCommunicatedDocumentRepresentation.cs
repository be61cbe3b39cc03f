/*
 * Describes one file rendition of a document in a print communication and converts it to and from
 * its database row. A representation is built from an Alternative or loaded from storage.
 * ShouldConvert decides whether it needs turning into XPS, and CopyAndUpdateToXps produces the
 * converted copy while leaving the original untouched. File paths are stored relative to the
 * storage folder and made absolute again on load.
 */
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Odin.RuntimeObjects;
using System;
using System.IO;

namespace IxleRen.CCM
{
    /// <summary>
    /// Document representation in the context of CCM.
    /// </summary>
    public class PrintCommunicatedDocumentRepresentation : ICoreDocumentFormat
    {
        public string File { get; private set; }

        public string RawFormat { get; private set; }

        public string MimeType { get; private set; }

        public bool Secure { get; private set; }

        public bool Verbatim { get; private set; }

        public DocumentType OdinDocumentType { get; private set; }

        private PrintCommunicatedDocumentRepresentation()
        {
        }

        public PrintCommunicatedDocumentRepresentation(Alternative alternative)
        {
            File = alternative.File;
            RawFormat = alternative.RawFormat;
            MimeType = alternative.MimeType;
            Secure = alternative.Secure;
            Verbatim = alternative.Verbatim;
        }

        /// <summary>
        /// The format is derived from this representation's own properties: Doc always needs
        /// conversion, Docx only when the flag asks for Word-based conversion, and no other format
        /// does.
        /// </summary>
        public bool ShouldConvert(bool docxToXpsUsingMsWord)
        {
            DocumentFormat currentType = DocumentFormatUtil.DeriveDocumentFormat(this);
            return currentType == DocumentFormat.Doc
                   || (docxToXpsUsingMsWord && currentType == DocumentFormat.Docx);
        }

        public PrintCommunicatedDocumentRepresentation CopyAndUpdateToXps(string xpsDocument, bool docxToXpsUsingMsWord)
        {
            // MemberwiseClone makes a shallow copy, so Secure and Verbatim carry over while
            // format, MIME type, document type and file change on the copy only.
            var copy = (PrintCommunicatedDocumentRepresentation)MemberwiseClone();
            copy.MimeType = "application/vnd.ms-xpsdocument";
            copy.RawFormat = "xps";
            copy.OdinDocumentType = DocumentType.OpenXml;
            copy.File = xpsDocument;
            return copy;
        }

        public DbPrintCommunicationDocumentRepresentation CreateDatabaseObject(
            long communicationId,
            long documentId,
            long representationId,
            CcmContext context)
        {
            var tableRecord = new DbPrintCommunicationDocumentRepresentation();
            tableRecord.Id = representationId;
            tableRecord.CommunicationId = communicationId;
            tableRecord.PrintCommDocId = documentId;
            // A path relative to the storage folder lets FromDatabaseObject rebuild it against
            // whatever storage folder is configured at load time.
            tableRecord.Filepath = StorageLocation.MakeRelative(context.Config.Settings.StorageFolder, File);
            tableRecord.Format = RawFormat;
            tableRecord.MimeType = MimeType;
            tableRecord.Verbatim = Verbatim;
            tableRecord.Secure = Secure;
            return tableRecord;
        }

        public static PrintCommunicatedDocumentRepresentation FromDatabaseObject(
            DbPrintCommunicationDocumentRepresentation record,
            CcmContext context)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            var tableRecord = new PrintCommunicatedDocumentRepresentation();
            // The stored relative path is combined with the current storage folder to give the
            // absolute file.
            tableRecord.File = Path.Combine(context.Config.Settings.StorageFolder, record.Filepath);
            tableRecord.MimeType = record.MimeType;
            tableRecord.RawFormat = record.Format;
            tableRecord.Secure = record.Secure;
            tableRecord.Verbatim = record.Verbatim;
            // The print document type is derived from the loaded format; if it cannot be derived,
            // the error is rethrown as a CcmException that wraps the original and names the
            // representation ID.
            try
            {
                tableRecord.OdinDocumentType = DocumentFormatUtil.DerivePrintDocumentType(
                    DocumentFormatUtil.DeriveDocumentFormat(tableRecord));
            }
            catch (Exception ex)
            {
                throw new CcmException(
                    ex,
                    "Print communication document representation with ID {0} cannot be printed.",
                    record.Id);
            }

            if (tableRecord.File == null)
            {
                throw new CcmException(
                    "Print communication document representation with ID {0} has no Filepath.",
                    record.Id);
            }

            return tableRecord;
        }
    }
}
