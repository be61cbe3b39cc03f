using System;
using System.Collections.Generic;
using System.Linq;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Database table and column names shared across the system; SQL built from them depends on
    /// these exact strings.
    /// </summary>
    public static class OdinDBConst
    {
        /// <summary>
        /// Names for the communication type column and its two values, Print and Electronic.
        /// </summary>
        public static class Communication
        {
            public const string TypeColumn = "TYPE";
            public const string Print = "Print";
            public const string Electronic = "Electronic";
        }
        /// <summary>
        /// Registered correspondence table; the obsolete Table and Id constants still compile but
        /// give a warning.
        /// </summary>
        public static class Correspondence
        {
            /// <summary>
            /// Odin Correspondence Table Name.
            /// </summary>
            [Obsolete("Please use TableName instead",false)]
            public const string Table = "Correspondence";
            /// <summary>
            /// Use this name in SQL; the obsolete Table value differs from it.
            /// </summary>
            public const string TableName = "REGISTERED_CORRESPONDENCE";
            /// <summary>
            /// Same value as the obsolete Id, so both refer to one column.
            /// </summary>
            public const string PrimaryKeyColumnName = "REC_ID";
            /// <summary>
            /// Odin Correspondence Id Column Name.
            /// </summary>
            [Obsolete("Please use PrimaryKeyColumnName instead", false)]
            public const string Id = "REC_ID";
            /// <summary>
            /// Odin Correspondence CreateAt timestamp.
            /// </summary>
            public const string RecCreateAt = "REC_CREATE_AT";
            /// <summary>
            /// Odin Correspondence StartAt timestamp.
            /// </summary>
            public const string RecStartAt = "REC_START_AT";
            /// <summary>
            /// Odin Correspondence FinishAt timestamp.
            /// </summary>
            public const string RecFinishAt = "REC_FINISH_AT";
            /// <summary>
            /// Odin Correspondence ErrorAt timestamp.
            /// </summary>
            public const string RecErrorAt = "REC_ERROR_AT";
            /// <summary>
            /// Odin Correspondence AbandonedAt timestamp.
            /// </summary>
            public const string RecAbandonedAt = "REC_ABANDONED_AT";
        }
        /// <summary>
        /// Envelope table and its columns, all prefixed ODE_; jobs point to an envelope through the
        /// job EnvId column.
        /// </summary>
        public static class Envelope
        {
            /// <summary>
            /// Odin Envelope Table Name.
            /// </summary>
            [Obsolete("Please use TableName instead", false)]
            public const string Table = "Envelope";
            /// <summary>
            /// Use this name in SQL; the obsolete Table value differs from it.
            /// </summary>
            public const string TableName = "ODIN_ENVELOPE";
            /// <summary>
            /// Same value as the obsolete Id.
            /// </summary>
            public const string PrimaryKeyColumnName = "ODE_ID";
            /// <summary>
            /// Odin Envelope Id Column Name.
            /// </summary>
            [Obsolete("Please use PrimaryKeyColumnName instead", false)]
            public const string Id = "ODE_ID";
            /// <summary>
            /// Odin Envelope Status Column Name.
            /// </summary>
            public const string Status = "ODE_STATUS";
            /// <summary>
            /// Odin Envelope StackId Column Name.
            /// </summary>
            public const string StackId = "ODE_STACK_ID";
            /// <summary>
            /// Odin Envelope Sequence Column Name.
            /// </summary>
            public const string Sequence = "ODE_SEQUENCE";
            /// <summary>
            /// Odin Envelope CreateAt Column Name.
            /// </summary>
            public const string CreateAt = "ODE_CREATE_AT";
            /// <summary>
            /// Odin Envelope CreateBy Column Name.
            /// </summary>
            public const string CreateBy = "ODE_CREATE_BY";
            /// <summary>
            /// Odin Envelope State Column Name.
            /// </summary>
            public const string State = "ODE_STATE";
            /// <summary>
            /// Odin Envelope Printer Group Column Name.
            /// </summary>
            public const string PrinterGroup = "ODE_PRINTERGROUP";
            /// <summary>
            /// Odin Envelope Postage Column Name.
            /// </summary>
            public const string Postage = "ODE_POSTAGE";
            /// <summary>
            /// Odin Envelope Weight Column Name.
            /// </summary>
            public const string Weight = "ODE_WEIGHT";
            /// <summary>
            /// Odin Envelope Name Column Name.
            /// </summary>
            public const string Name = "ODE_NAME";
            /// <summary>
            /// Odin Envelope Device Column Name.
            /// </summary>
            public const string Device = "ODE_DEVICE";
            /// <summary>
            /// Odin Envelope DVF (Data For Invoice ZUGpferd) column name.
            /// </summary>
            public const string DVF = "ODE_DVF";
            /// <summary>
            /// Odin Envelope DVF column name.
            /// </summary>
            public const string DVF_TT = "ODE_DVF_TT";
            /// <summary>
            /// Odin Envelope DVF column name.
            /// </summary>
            public const string DVF_MMJJ = "ODE_DVF_MMJJ";
            /// <summary>
            /// Odin Envelope DVF column name.
            /// </summary>
            public const string DVF_AbrNr = "ODE_DVF_ABRNR";
            /// <summary>
            /// Odin Envelope DVF column name.
            /// </summary>
            public const string DVF_ELiefPlz = "ODE_DVF_ELIEPLZ";
            /// <summary>
            /// Odin Envelope DVF column name.
            /// </summary>
            public const string DVF_Bruttoentgeld = "ODE_DVF_BRUTTOENTGELD";
            /// <summary>
            /// Odin Envelope DVF column name.
            /// </summary>
            public const string DVF_Curreny = "ODE_DVF_CURRENCY";
            /// <summary>
            /// Odin Envelope Identified Annex Column Name.
            /// </summary>
            public const string OmrAnnex = "ODE_OMR_ANNEX";
            /// <summary>
            /// Odin Envelope Identified Rejection Column Name.
            /// </summary>
            public const string OmrRejection = "ODE_OMR_REJECTION";

            /// <summary>
            /// Odin Envelope Name Column Name.
            /// </summary>
            public const string REC_Name = "ODE_REC_NAME";
            /// <summary>
            /// Odin Envelope Akz Column Name.
            /// </summary>
            public const string REC_Akz = "ODE_REC_AKZ";
            /// <summary>
            /// Odin Envelope Zip Column Name.
            /// </summary>
            public const string REC_Zip = "ODE_REC_ZIP";
            /// <summary>
            /// Odin Envelope City Column Name.
            /// </summary>
            public const string REC_City = "ODE_REC_CITY";
            /// <summary>
            /// Odin Envelope Street Column Name.
            /// </summary>
            public const string REC_Street = "ODE_REC_STREET";
            /// <summary>
            /// Odin Envelope Paper Count Column Name.
            /// </summary>
            public const string PaperCount = "ODE_PAPER_COUNT";
            /// <summary>
            /// Odin Envelope Page Count Column Name.
            /// </summary>

            public const string PageCount = "ODE_PAGE_COUNT";
            /// <summary>
            /// Odin Envelope Job Count Column Name.
            /// </summary>

            public const string JobCount = "ODE_JOB_COUNT";
            /// <summary>
            /// Odin Envelope OrganisationalMetadata column name.
            /// </summary>
            public const string OrganisationalMetadata = "ODE_ORGANISATIONAL_METADATA";
            /// <summary>
            /// Odin Error Message.
            /// </summary>
            public const string ErrorMessage = "ODE_ERROR_MESSAGE";
            /// <summary>
            /// ODIN sequence number per stack.
            /// </summary>
            public const string SeqInStack = "ODE_SEQ_IN_STACK";


        }
        /// <summary>
        /// Import columns, prefixed ODI_; this class gives no table name.
        /// </summary>
        public static class Import
        {
            /// <summary>
            /// Odin Import Id Column Name.
            /// </summary>
            public const string Id = "ODI_ID";
            /// <summary>
            /// Odin Import CreateAt Column Name.
            /// </summary>
            public const string CreateAt = "ODI_CREATE_AT";
            /// <summary>
            /// Odin Import MachineName Column Name.
            /// </summary>
            public const string MachineName = "ODI_MACHINE_NAME";
            /// <summary>
            /// Odin Import WindowsPID Column Name.
            /// </summary>
            public const string WindowsPID = "ODI_WINDOWS_PID";
        }
        /// <summary>
        /// Job table and its columns, prefixed ODJ_; a job refers to its stack, envelope, process
        /// and correspondence by id columns.
        /// </summary>
        public static class Job
        {
            /// <summary>
            /// Odin Job Table Name.
            /// </summary>
            [Obsolete("Please use TableName instead", false)]
            public const string Table = "Job";
            /// <summary>
            /// Use this name in SQL; the obsolete Table value differs from it.
            /// </summary>
            public const string TableName = "ODIN_JOB";
            /// <summary>
            /// Same value as the obsolete Id.
            /// </summary>
            public const string PrimaryKeyColumnName = "ODJ_ID";
            /// <summary>
            /// Odin Job Id Column Name.
            /// </summary>
            [Obsolete("Please use PrimaryKeyColumnName instead", false)]
            public const string Id = "ODJ_ID";
            /// <summary>
            /// Odin Job StackId Column Name.
            /// </summary>
            public const string StackId = "ODJ_STACK_ID";
            /// <summary>
            /// Odin Job EnvId Column Name.
            /// </summary>
            public const string EnvId = "ODJ_ENV_ID";
            /// <summary>
            /// Odin Job Sequence Column Name.
            /// </summary>
            public const string Sequence = "ODJ_SEQUENCE";
            /// <summary>
            /// Odin Job CreateAt Column Name.
            /// </summary>
            public const string CreateAt = "ODJ_CREATE_AT";
            /// <summary>
            /// Odin Job CreateBy Column Name.
            /// </summary>
            public const string CreateBy = "ODJ_CREATE_BY";
            /// <summary>
            /// Odin Job State Column Name.
            /// </summary>
            public const string State = "ODJ_STATE";
            /// <summary>
            /// Odin Job Annex Column Name.
            /// </summary>
            public const string Annex = "ODJ_ANNEX";
            /// <summary>
            /// Odin Job DocName Column Name.
            /// </summary>
            public const string DocName = "ODJ_DOCNAME";
            /// <summary>
            /// Odin Job FileName Column Name.
            /// </summary>
            public const string FileName = "ODJ_FILENAME";
            /// <summary>
            /// Odin Job PassThroughFileName Column Name.
            /// </summary>
            public const string PassThroughFileName = "ODJ_PASS_THROUGH_FILENAME";
            /// <summary>
            /// Odin Job Rendition Column Name.
            /// </summary>
            public const string Rendition = "ODJ_RENDITION";
            /// <summary>
            /// Odin Job NumberOfCopies Column Name.
            /// </summary>
            public const string NumberOfCopies = "ODJ_NUMBER_OF_COPIES";
            /// <summary>
            /// Odin Job Duplex Column Name.
            /// </summary>
            public const string Duplex = "ODJ_DUPLEX";
            /// <summary>
            /// Odin Job OmrChannel Column Name.
            /// </summary>
            public const string OmrChannel = "ODJ_OMR_CHANNEL";
            /// <summary>
            /// Odin Job Archived Column Name.
            /// </summary>
            public const string Archived = "ODJ_ARCHIVED";
            /// <summary>
            /// Odin Job REC_Name Column Name.
            /// </summary>
            public const string REC_Name = "ODJ_REC_NAME";
            /// <summary>
            /// Odin Job REC_Akz Column Name.
            /// </summary>
            public const string REC_Akz = "ODJ_REC_AKZ";
            /// <summary>
            /// Odin Job REC_Zip Column Name.
            /// </summary>
            public const string REC_Zip = "ODJ_REC_ZIP";
            /// <summary>
            /// Odin Job REC_City Column Name.
            /// </summary>
            public const string REC_City = "ODJ_REC_CITY";
            /// <summary>
            /// Odin Job REC_Street Column Name.
            /// </summary>
            public const string REC_Street = "ODJ_REC_STREET";
            /// <summary>
            /// Odin Job ProcessId Column Name.
            /// </summary>
            public const string ProcessId = "ODJ_PROCESS_ID";
            /// <summary>
            /// Odin Job BundleSeq Column Name.
            /// </summary>
            public const string BundleSeq = "ODJ_BUNDLE_SEQ";
            /// <summary>
            /// Odin Job BundleCount Column Name.
            /// </summary>
            public const string BundleCount = "ODJ_BUNDLE_COUNT";
            /// <summary>
            /// Odin Job BundleName Column Name.
            /// </summary>
            public const string BundleName = "ODJ_BUNDLE_NAME";
            /// <summary>
            /// Odin Job BundleOId Column Name.
            /// </summary>
            public const string BundleOId = "ODJ_BUNDLE_OID";
            /// <summary>
            /// Odin Job VSNR Column Name.
            /// </summary>
            public const string VSNR = "ODJ_VSNR";
            /// <summary>
            /// Odin Job PARNR Column Name.
            /// </summary>
            public const string PARNR = "ODJ_PARNR";
            /// <summary>
            /// Odin Job IsCopy Column Name.
            /// </summary>
            public const string IsCopy = "ODJ_IS_COPY";
            /// <summary>
            /// Odin Job DocumentTitle Column Name.
            /// </summary>
            public const string DocTitle = "ODJ_DOCTITLE";
            /// <summary>
            /// Odin Job PaperCount Column Name.
            /// </summary>
            public const string PaperCount = "ODJ_PAPER_COUNT";
            /// <summary>
            /// Odin Job PageCount Column Name.
            /// </summary>
            public const string PageCount = "ODJ_PAGE_COUNT";
            /// <summary>
            /// Odin Job Directprint Column Name.
            /// </summary>
            public const string Directprint = "ODJ_DIRECTPRINT";
            /// <summary>
            /// Odin Job PrinterOId Column Name.
            /// </summary>
            public const string PrinterOId = "ODJ_PRINTER_OID";
            /// <summary>
            /// Odin Job PrinterName Column Name.
            /// </summary>
            public const string PrinterName = "ODJ_PRINTER_NAME";
            /// <summary>
            /// Odin Job PrinterType Column Name.
            /// </summary>
            public const string PrinterType = "ODJ_PRINTER_TYPE";
            /// <summary>
            /// Odin Job FormOId Column Name.
            /// </summary>
            public const string FormOId = "ODJ_FORM_OID";
            /// <summary>
            /// Odin Job FormName Column Name.
            /// </summary>
            public const string FormName = "ODJ_FORM_NAME";
            /// <summary>
            /// Odin Job ToArchive Column Name.
            /// </summary>
            public const string ToArchive = "ODJ_TO_ARCHIVE";
            /// <summary>
            /// Odin Job DocumentType Column Name.
            /// </summary>
            public const string DocType = "ODJ_DOCTYPE";
            /// <summary>
            /// Odin Job DocOId Column Name.
            /// </summary>
            public const string DocOId = "ODJ_DOC_OID";
            /// <summary>
            /// Odin Job Sorting Column Name.
            /// </summary>
            public const string Sorting = "ODJ_SORTING";
            /// <summary>
            /// Odin Job Grouping Column Name.
            /// </summary>
            public const string Grouping = "ODJ_GROUPING";
            /// <summary>
            /// Odin Job Lock By Column Name.
            /// </summary>
            public const string LockBy = "ODJ_LOCKBY";
            /// <summary>
            /// Odin Job Message Text Column Name.
            /// </summary>
            public const string MessageText = "ODJ_MESSAGETEXT";
            /// <summary>
            /// Odin Job Tiff Layout Column Name.
            /// </summary>
            public const string TiffLayout = "ODJ_TIFF_LAYOUT";

            /// <summary>
            /// Odin Job OMR Options Column Name.
            /// </summary>
            public const string OmrOptions = "ODJ_OMR_OPTIONS";
            /// <summary>
            /// Odin Job Email to Column Nmae.
            /// </summary>
            public const string EmailTo = "ODJ_EMAIL_TO";
            /// <summary>
            /// Odin Job Email attachment column name.
            /// </summary>
            public const string EmailAttachment = "ODJ_EMAIL_ATTACHMENT";

            /// <summary>
            /// Odin Job PrintCommunicationId Column Name.
            /// </summary>
            public const string PrintCommunicationId = "ODJ_PRINT_COMMUNICATION_ID";
            /// <summary>
            /// Overlay file name for ODJ
            /// </summary>
            public const string OverlayFileName = "ODJ_OVERLAY_FILENAME";
            /// <summary>
            /// Overlay option for ODJ
            /// </summary>
            public const string OverlayMode = "ODJ_OVERLAY_OPTION";
            /// <summary>
            /// Communication Sequence in Envelope Column Name
            /// </summary>
            public const string CommSeqInEnv = "ODJ_COMM_SEQ_IN_ENV";
            /// <summary>
            /// Request id column of the job table.
            /// </summary>
            public const string RequestId = "ODJ_REQUEST_ID";
            /// <summary>
            /// Odin Job Correspondence Id Column Name.
            /// </summary>
            public const string CorrespondenceId = "ODJ_REG_CORRESPONDENCE_ID";
            /// <summary>
            /// the OId of channel.
            /// </summary>
            public const string ChannelOId = "ODJ_CHANNEL_OID";
            /// <summary>
            /// The name of channel. 
            /// </summary>
            public const string ChannelName = "ODJ_CHANNEL_NAME";
            /// <summary>
            /// Slot type is kept both as an OId and as a name, like the channel, printer and form
            /// columns.
            /// </summary>
            public const string SlotTypeOId = "ODJ_SLOT_TYPE_OID";
            public const string SlotTypeName = "ODJ_SLOT_TYPE_NAME";
            /// <summary>
            /// the identification of Cover letter
            /// </summary>
            public const string CoverLetterFlag = "ODJ_COVER_LETTER_FLAG";

        }
        /// <summary>
        /// Lock columns, prefixed ODL_; this class gives no table name.
        /// </summary>
        public static class Lock
        {
            /// <summary>
            /// Odin Lock table Typ Column Name.
            /// </summary>
            public const string Typ = "ODL_TYP";
            /// <summary>
            /// Odin Lock table Name Column Name.
            /// </summary>
            public const string Name = "ODL_NAME";
            /// <summary>
            /// Odin Lock table Index Column Name.
            /// </summary>
            public const string Index = "ODL_INDEX";
            /// <summary>
            /// Odin Lock table Station Column Name.
            /// </summary>
            public const string Station = "ODL_STATION";
        }
        /// <summary>
        /// Process table and columns, prefixed ODP_; it has no PrimaryKeyColumnName, so use Id.
        /// </summary>
        public static class Process
        {
            /// <summary>
            /// Odin Process Table Name.
            /// </summary>
            public const string TableName = "ODIN_PROCESS";
            /// <summary>
            /// Odin Process (Business process) Id Column Name.
            /// </summary>
            public const string Id = "ODP_ID";
            /// <summary>
            /// Odin Process (Business process) Status Column Name.
            /// </summary>
            public const string Status = "ODP_STATUS";
            /// <summary>
            /// Odin Process (Business process) CreateAt Column Name.
            /// </summary>
            public const string CreateAt = "ODP_CREATE_AT";
            /// <summary>
            /// Odin Process (Business process) CreateBy Column Name.
            /// </summary>
            public const string CreateBy = "ODP_CREATE_BY";
            /// <summary>
            /// Odin Process (Business process) System Column Name.
            /// </summary>
            public const string System = "ODP_SYSTEM";
            /// <summary>
            /// Odin Process (Business process) Type Column Name.
            /// </summary>
            public const string Type = "ODP_TYPE";
            /// <summary>
            /// Odin Process (Business process) Title Column Name.
            /// </summary>
            public const string Title = "ODP_TITLE";
            /// <summary>
            /// Odin Process (Business process) BundleName Column Name.
            /// </summary>
            public const string BundleName = "ODP_BUNDLE_NAME";
            /// <summary>
            /// Odin Process (Business process) BundleOId Column Name.
            /// </summary>
            public const string BundleOId = "ODP_BUNDLE_OID";
            /// <summary>
            /// Odin Process (Business process) DirectPrintStackId Column Name.
            /// </summary>
            public const string DirectPrintStackId = "ODP_DIRECT_PRINT_STACK_ID";
            /// <summary>
            /// Odin Process (Business process) DirectPrintStackParam Column Name.
            /// </summary>
            public const string DirectPrintStackParam = "ODP_DIRECT_PRINT_STACK_PARAM";
            /// <summary>
            /// Odin Process (Business process) State Column Name.
            /// </summary>
            public const string State = "ODP_STATE";
            /// <summary>
            /// Odin Process (Business process) LockBy Column Name.
            /// </summary>
            public const string LockBy = "ODP_LOCKBY";
            /// <summary>
            /// Odin Process (Business process) MessageText Column Name.
            /// </summary>
            public const string MessageText = "ODP_MESSAGETEXT";
            /// <summary>
            /// Odin Process (Business process) RenditionCreateAt Column Name.
            /// </summary>
            public const string RenditionCreateAt = "ODP_RENDITION_CREATED_AT";
            /// <summary>
            /// Odin Process (Business process) Comm Id Column Name.
            /// </summary>
            [Obsolete("This column is no longer in use.")]
            public const string CommId = "ODP_COMM_ID";
            /// <summary>
            /// ODP ENV_ID column name.
            /// </summary>
            [Obsolete("This column is no longer in use.")]
            public const string EnvId = "ODP_ENV_ID";
            /// <summary>
            /// ODP SEQ_IN_ENV column name.
            /// </summary>
            [Obsolete("This column is no longer in use.")]
           
            public const string SeqInEnv = "ODP_SEQ_IN_ENV";
        }
        /// <summary>
        /// Stack table and columns, prefixed ODS_; envelopes and jobs point here through their
        /// StackId columns.
        /// </summary>
        public static class Stack
        {
            /// <summary>
            /// Odin PMC Stack Object Db Sql Lookup Table Name.
            /// </summary>
            public const string StackObjectSqlLookupTableName = "OdinStackObjectSql";
            /// <summary>
            /// Odin Stack Table Name.
            /// </summary>
            [Obsolete("Please use TableName instead", false)]
            public const string Table = "Stack";
            /// <summary>
            /// Use this name in SQL; the obsolete Table value differs from it.
            /// </summary>
            public const string TableName = "ODIN_STACK";
            /// <summary>
            /// Same value as the obsolete Id.
            /// </summary>
            public const string PrimaryKeyColumnName = "ODS_ID";
            /// <summary>
            /// Odin Stack Status Column Name.
            /// </summary>
            public const string Status = "ODS_STATUS";
            /// <summary>
            /// Odin Stack Id Column Name.
            /// </summary>
            [Obsolete("Please use PrimaryKeyColumnName instead", false)]
            public const string Id = "ODS_ID";
            /// <summary>
            /// Odin Stack State Column Name.
            /// </summary>
            public const string State = "ODS_STATE";
            /// <summary>
            /// Odin Stack Priority Column Name.
            /// </summary>
            public const string Priority = "ODS_PRIORITY";
            /// <summary>
            /// Odin Stack CreateAt Column Name.
            /// </summary>
            public const string CreateAt = "ODS_CREATE_AT";
            /// <summary>
            /// Odin Stack CreateBy Column Name.
            /// </summary>
            public const string CreateBy = "ODS_CREATE_BY";
            /// <summary>
            /// Odin Stack EditAt Column Name.
            /// </summary>
            public const string EditAt = "ODS_EDIT_AT";
            /// <summary>
            /// Odin Stack EditBy Column Name.
            /// </summary>
            public const string EditBy = "ODS_EDIT_BY";
            /// <summary>
            /// Odin Stack PrintState Column Name.
            /// </summary>
            public const string PrintState = "ODS_PRINTSTATE";
            /// <summary>
            /// Odin Stack PrintStart Column Name.
            /// </summary>
            public const string PrintStart = "ODS_PRINT_START";
            /// <summary>
            /// Odin Stack PrintEnd Column Name.
            /// </summary>
            public const string PrintEnd = "ODS_PRINT_END";
            /// <summary>
            /// Odin Stack RetryOption Column Name.
            /// </summary>
            public const string RetryOption = "ODS_RETRY_OPTION";
            /// <summary>
            /// Odin Stack HoldTime Column Name.
            /// </summary>
            public const string HoldTime = "ODS_HOLDTIME";
            /// <summary>
            /// Odin Stack DeleteAt Column Name.
            /// </summary>
            public const string DeleteAt = "ODS_DELETE_AT";
            /// <summary>
            /// Odin Stack FinishedAt Column Name.
            /// </summary>
            public const string FinishedAt = "ODS_FINISHED_AT";
            /// <summary>
            /// Odin Stack StackType Column Name.
            /// </summary>
            public const string StackType = "ODS_STACKTYPE";
            /// <summary>
            /// Odin Stack InitiatorType Column Name.
            /// </summary>
            public const string InitiatorType = "ODS_INITIATORTYPE";
            /// <summary>
            /// Odin Stack FilterName Column Name.
            /// </summary>
            public const string FilterName = "ODS_FILTERNAME";
            /// <summary>
            /// Odin Stack LastArchived Column Name.
            /// </summary>
            public const string LastArchived = "ODS_LASTARCHIVED";
            /// <summary>
            /// Odin Stack Message Text Column Name.
            /// </summary>
            public const string MessageText = "ODS_MESSAGETEXT";
            /// <summary>
            /// Odin Stack LockBy Column Name.
            /// </summary>
            public const string LockBy = "ODS_LOCKBY";
            /// <summary>
            /// Odin Stack RetryAt Column Name.
            /// </summary>
            public const string RetryAt = "ODS_RETRY_AT";
            /// <summary>
            /// Odin Stack RetryCount Column Name.
            /// </summary>
            public const string RetryCount = "ODS_RETRY_COUNT";
            /// <summary>
            /// Odin Stack OdinPrintStream Column Name.
            /// </summary>
            public const string PrintStream = "ODS_PRINTSTREAM";
            /// <summary>
            /// Odin Stack OMR Type Column Name.
            /// </summary>
            public const string OmrType = "ODS_OMR_TYPE";
            /// <summary>
            /// Odin Stack Sql Db Lookup Column Name.
            /// </summary>
            public const string StackObjectSql = "ODS_STACKOBJECTSQL";
            /// <summary>
            /// Column Name for paper count 
            /// </summary>
            public const string PaperCount = "ODS_PAPER_COUNT";
            /// <summary>
            /// Column Name for Page Count
            /// </summary>
            public const string PageCount = "ODS_PAGE_COUNT";
            /// <summary>
            /// Stack Job count.
            /// </summary>
            public const string JobCount = "ODS_JOB_COUNT";
            /// <summary>
            /// Stack Envelope count.
            /// </summary>
            public const string EnvelopeCount = "ODS_ENVELOPE_COUNT";
            /// <summary>
            /// Column Name for stack organizational metadata.
            /// </summary>
            public const string OrganisationalMetadata = "ODS_ORGANISATIONAL_METADATA";
            /// <summary>
            /// Column for ChannelName
            /// </summary>
            public const string ChannelName = "ODS_CHANNEL_NAME";
            /// <summary>
            /// Column for ChannelOId
            /// </summary>
            public const string ChannelOId = "ODS_CHANNEL_OID";
            /// <summary>
            /// Column for Printer name
            /// </summary>
            public const string PrinterName = "ODS_PRINTER_NAME";
            /// <summary>
            /// Column for PrinterOid
            /// </summary>
            public const string PrinterOId = "ODS_PRINTER_OID";
        }
    }

    /// <summary>
    /// Kinds of file that belong to an output stream.
    /// </summary>
    public enum OdinStreamFileType
    {
        /// <summary>
        /// Members have no explicit values, so they number from 0 in this order; adding or
        /// reordering changes any stored number.
        /// </summary>
        Stream,
        Description,
        AdditionalDocument,
        Image,
        StreamFile = Stream,
        PrintFile = Description,
        ImageFile = Image,
        // The names 025's XPS viewer gives a stream's single document and an original document (by index).
        SingleDocument = AdditionalDocument,
        OriginalDocument = Image
    }

}
