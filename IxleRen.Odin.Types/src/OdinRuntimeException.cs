/*
 * Defines the exception type for Odin runtime failures, together with the string constants that
 * callers pass as its category and token. Each public constructor hands a category, a token and a
 * message (and optionally an inner exception) to the IxleRenException base unchanged, so how these
 * values are stored or shown depends on that base. The type is marked serializable and keeps the
 * protected serialization constructor, so instances can be rebuilt by a formatter. It adds no
 * fields of its own.
 */
using System;
using System.Runtime.Serialization;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Types
{
    [Serializable]
    public class OdinRuntimeException : IxleRenException
    {
        #region Constants

        /// <summary>
        /// Token values go into the token argument. The string value, not the constant's name, is
        /// what gets passed, and the two do not always match. For example, ERR_TOK_ConvertError is
        /// "Convert" and ERR_TOK_StreamPrintEnumeratorError is "DocumentEnumeratorError". These are
        /// const fields, so their values are copied into calling assemblies at compile time, and
        /// changing one needs those assemblies to be rebuilt.
        /// </summary>
        public const string ERR_TOK_StackHasWrongStatus = "StackHasWrongStatus";
        public const string ERR_TOK_StackHasNoJobs = "StackHasNoJobs";
        public const string ERR_TOK_StackHasWrongType = "StackHasWrongType";
        public const string ERR_TOK_ProcessHasWrongStatus = "ProcessHasWrongStatus";
        public const string ERR_TOK_ProcessHasNoJobs = "ProcessHasNoJobs";
        public const string ERR_TOK_GetNextProcess = "GetNextProcess";
        public const string ERR_TOK_CreateRendition = "CreateRendition";
        public const string ERR_TOK_DocumentTypeNotSupported = "DocumentTypeNotSupported";
        public const string ERR_TOK_JobAttributeIsMissing = "JobAttributeIsMissing";
        public const string ERR_TOK_FormNotAssignedToPrinter = "FormNotAssignedToPrinter";
        
        /// <summary>
        /// Tokens for a missing select statement (stack, process, job, print stack) and for column
        /// lookups.
        /// </summary>
        public const string ERR_TOK_StackSelectIsMissing = "StackSelectIsMissing";
        public const string ERR_TOK_ProcessSelectIsMissing = "ProcessSelectIsMissing";
        public const string ERR_TOK_JobSelectIsMissing = "JobSelectIsMissing";
        public const string ERR_TOK_PrintStackSelectIsMissing = "PrintStackSelectIsMissing";
        public const string ERR_TOK_UnknownColumnName = "UnknownColumnName";
	    public const string ERR_TOK_ColumnError = "ColumnError";

        public const string ERR_TOK_PrintError = "PrintError";
        public const string ERR_TOK_StreamError = "StreamError";
        public const string ERR_TOK_EnvelopeEnumerator = "EnvelopeEnumerator";
        public const string ERR_TOK_JobEnumerator = "JobEnumerator";

        /// <summary>
        /// ERR_TOK_ConvertEnumeratorError ("DocumentEnumerator") and
        /// ERR_TOK_StreamPrintEnumeratorError ("DocumentEnumeratorError") are distinct values, so
        /// code that compares tokens tells them apart.
        /// </summary>
        public const string ERR_TOK_ConvertError = "Convert";
        public const string ERR_TOK_FileConvertError = "FileConvert";
        public const string ERR_TOK_xDocConvertError = "xDocConvertError";
        public const string ERR_TOK_FileConvertInitializeError = "FileConvertInitialize";
        public const string ERR_TOK_FileConvertFinalizeError = "FileConvertFinalize";
        public const string ERR_TOK_ConvertEnumeratorError = "DocumentEnumerator";
        public const string ERR_TOK_ConvertDocumentError = "Document";

        /// <summary>
        /// Repository lookup tokens come in pairs by key: one for a name not found and one for an
        /// OId not found, alongside a token for nothing being specified at all.
        /// </summary>
        public const string ERR_TOK_NoPrinterSpecifiedForDocument = "NoPrinterSpecifiedForDocument";
        public const string ERR_TOK_PrinterNameNotFoundInRepository = "PrinterNameNotFoundInRepository";
        public const string ERR_TOK_PrinterOIdNotFoundInRepository = "PrinterOIdNotFoundInRepository";

        public const string ERR_TOK_NoFormSpecifiedForDocument = "NoFormSpecifiedForDocument";
        public const string ERR_TOK_FormNameNotFoundInRepository = "FormNameNotFoundInRepository";
        public const string ERR_TOK_FormOIdNotFoundInRepository = "FormOIdNotFoundInRepository";

        public const string ERR_TOK_FormNameLookup = "FormNameLookup";
        
        public const string ERR_TOK_ChannelOIdNotFoundInRepository = "ChannelOIdNotFoundInRepository";
        public const string ERR_TOK_SlotTypeOIdNotFoundInRepository = "SlotTypeOIdNotFoundInRepository";

        public const string ERR_TOK_OutputDeviceOIdNotFoundInRepository = "OutputDeviceOIdNotFoundInRepository";
        
        public const string ERR_TOK_OdinImportDirNotFound = "OdinImportDirectoryNotFound";

        public const string ERR_TOK_StreamPrintEnumeratorError = "DocumentEnumeratorError";
        public const string ERR_TOK_DocumentPrintError = "DocumentPrintError";

        public const string ERR_TOK_MissingFilterParameter = "MissingFilterParameter";
        public const string ERR_TOK_MissingStatementParameter = "MissingStatementParameter";

        public const string ERR_TOK_NoPrinterDefined = "NoPrinterDefined";
        public const string ERR_TOK_PrinterNotFound = "PrinterNotFound";

        public const string ERR_TOK_AnnexNotFound = "AnnexNotFound";

        public const string ERR_TOK_NoEnvelopeFoundForWeight = "NoEnvelopeFoundForWeight";

        public const string ERR_TOK_InvalidPageCount = "InvalidPageCount";

        public const string ERR_TOK_JobHasNoForm = "JobHasNoForm";

        public const string ERR_TOK_ArchiveJobError = "ArchiveJobError"; 
        public const string ERR_TOK_ArchiveJobsError = "ArchiveJobsError";
        public const string ERR_TOK_ProcessJobError = "ProcessJobError"; 
        public const string ERR_TOK_ProcessJobsError = "ProcessJobsError";

        public const string ERR_TOK_EmailSettingsError = "EmailSettingsError";
        public const string ERR_TOK_EmailSendError = "EmailSendError";
        public const string ERR_TOK_EmailCertificateError = "ERR_TOK_EmailCertificateError";

        public const string ERR_TOK_CouldNotResolveVariable = "CouldNotResolveVariable";
        
        /// <summary>
        /// Tokens for stack handling and component setup, followed by the enumerator tokens for
        /// printers, print jobs and mail.
        /// </summary>
        public const string ERR_TOK_GetNextStackError = "GetNextStack";
        public const string ERR_TOK_StackUpdateError = "StackUpdate";
        public const string ERR_TOK_StackLoadError = "StackLoad";
        public const string ERR_TOK_InitializeError = "Initialize";
        public const string ERR_TOK_FinalizeError = "Finalize";
        public const string ERR_TOK_ComponentStackNotInitialized = "ComponentStackNotInitialized";
    	public const string ERR_TOK_ExecuteScript = "ExecuteScript"; 
    
    	public const string ERR_TOK_PrinterEnumerator = "PrinterEnumerator";
    	public const string ERR_TOK_PrintJobEnumerator = "PrintJobEnumerator";
    	public const string ERR_TOK_MailEnumerator = "MailEnumerator";
		public const string ERR_TOK_MailJobEnumerator = "MailJobEnumerator";
		public const string ERR_TOK_Enumerator = "Enumerator";
		
    	#endregion
        #region Category Constants

        /// <summary>
        /// Category values go into the category argument and group the tokens above by area. Each
        /// carries an "Odin" prefix.
        /// </summary>
        public const string CAT_Rendition = "OdinRendition";
        public const string CAT_Runtime = "OdinRuntime";
        public const string CAT_Print = "OdinPrint";
        public const string CAT_Import = "OdinImport";
        public const string CAT_Filter = "OdinFilter";
        public const string CAT_Stream = "OdinStream";
        public const string CAT_Convert = "OdinConvert";
        public const string CAT_FileConvert = "OdinFileConvert";
        public const string CAT_StreamPrint = "OdinStreamPrint";
        public const string CAT_Archive = "OdinArchive";
        public const string CAT_CustomProcess = "OdinCustomProcess";
        public const string CAT_Email = "OdinEmail";
        #endregion
        #region Constructurs

        /// <summary>
        /// Being private, this constructor cannot be used from outside or chained to by derived
        /// classes, so every other creation path must supply a category and a token.
        /// </summary>
        private OdinRuntimeException()
            : base()
        {
        }

        public OdinRuntimeException(string category, string token, string message)
            : base(category, token, message)
        {
        }

        /// <summary>
        /// Same as the three-argument form, but the inner exception is kept as the cause so the
        /// original failure is not lost when it is rewrapped.
        /// </summary>
        public OdinRuntimeException(string category, string token, string message, System.Exception innerException)
            : base(category, token, message, innerException)
        {
        }

        /// <summary>
        /// This is the serialization constructor that a formatter calls when deserializing. It only
        /// forwards to the base, since this class holds no state of its own to restore.
        /// </summary>
        protected OdinRuntimeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
