using System;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// DataRow of a Job
    /// </summary>
    public class JobDataRow : OdinDataRow
    {
        /// <summary>
        /// default value of the PaperCount property
        /// </summary>
        public const int PaperCountDefault = -1;

        /// <summary>
        /// default value of the PageCount property
        /// </summary>
        public const int PageCountDefault = -1;
        
        /// <summary>
        /// default value of the RenditionFile property
        /// </summary>
        public const string RenditionFileDefault = null;

        /// <summary>
        /// default value of the DuplexSetting property
        /// </summary>
        public const OdinDuplexSetting DuplexSettingDefault = OdinDuplexSetting.Default;
        

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="jobDataRow">the System.Data.DataRow object that contains the job data</param>
        public JobDataRow(DataRow jobDataRow)
        {
            // Every accessor reads DataRow unguarded, so a null row is rejected here.
            if (jobDataRow == null)
            {
                throw new ArgumentNullException("jobDataRow");
            }

            DataRow = jobDataRow;
        }
        
        /// <summary>
        /// the identifier of this job
        /// </summary>
        public long Id
        {
            get	{return Convert.ToInt64(DataRow["ODJ_ID"]);}
        }
        
        /// <summary>
        /// Envelope identifier of the envelope this job belongs to
        /// </summary>
        public long EnvelopeId
        {
            get	{return Convert.ToInt64(DataRow["ODJ_ENV_ID"]);}
        }

		/// <summary>
		/// rendition of a trans_data file containing object oriented data
		/// </summary>
        public string RenditionFile
        {
            // DBNull reads back as an empty string, so null and "" are indistinguishable through
            // this getter.
            get { return Convert.ToString(DataRow["ODJ_RENDITION"]); }
            // Assigning null here stores null, not DBNull; SetRenditionFileToDbNull exists to
            // write a real database NULL.
            set { DataRow["ODJ_RENDITION"] = value; }
        }
        
        /// <summary>
        /// set the Rendition file name to DbNull part of NULL logic
        /// </summary>
        public void SetRenditionFileToDbNull()
        {
            // Use this to clear the column; the RenditionFile getter then returns an empty string.
            DataRow["ODJ_RENDITION"] = System.DBNull.Value;
        }
        
        /// <summary>
        /// number of papers of this job
        /// </summary>
		public int PaperCount
        {
			// -1 (PaperCountDefault) is the declared default; DBNull makes the getter throw.
			get { return Convert.ToInt32(DataRow["ODJ_PAPER_COUNT"]); }
			set { DataRow["ODJ_PAPER_COUNT"] = value; }
		}

		/// <summary>
		/// RLC page count after rendition setup
		/// </summary>
		public int PageCount
		{
			// PageCountDefault is -1, so a negative value can appear before the count is known.
			get { return Convert.ToInt32(DataRow["ODJ_PAGE_COUNT"]); }
			set { DataRow["ODJ_PAGE_COUNT"] = value; }
		}
		
		/// <summary>
		/// Number of copies to be printed
		/// </summary>
		public int NumberOfCopies
		{
			get { return Convert.ToInt32(DataRow["ODJ_NUMBER_OF_COPIES"]); }
			set { DataRow["ODJ_NUMBER_OF_COPIES"] = value; }
		}
				
		/// <summary>
		/// type of contain in the document of this job
		/// </summary>
		public DocumentType DocumentType
		{
            // The int is cast without range checking, so unknown codes yield undefined enum
            // values.
            get { return (DocumentType)Convert.ToInt32(DataRow["ODJ_DOCTYPE"]); }
			set {DataRow["ODJ_DOCTYPE"] = (int)value;}
		}
		
		/// <summary>
		/// the file name of the document of this job
		/// </summary>
        public string FileName
        {
			get	{return Convert.ToString(DataRow["ODJ_FILENAME"]);}
			set	{DataRow["ODJ_FILENAME"] = value;}
		}
		
		/// <summary>
		/// Printer name of a specific printer
		/// </summary>
		public string PrinterName
		{
			get	{return Convert.ToString(DataRow["ODJ_PRINTER_NAME"]);}
			set	{DataRow["ODJ_PRINTER_NAME"] = value;}
		}

		/// <summary>
		/// Security object identifier of a specific printer
		/// </summary>
		public string PrinterOId
		{
			get	{return Convert.ToString(DataRow["ODJ_PRINTER_OID"]);}
			set	{DataRow["ODJ_PRINTER_OID"] = value;}
		}

		/// <summary>
		/// Printer type of a specific printer
		/// </summary>
		public OdinPrinterType PrinterType
		{
			get	{return (OdinPrinterType) Convert.ToInt32(DataRow["ODJ_PRINTER_TYPE"]);}
			// The enum is stored boxed rather than cast to int like DuplexSetting, and the getter
			// relies on Convert.ToInt32 accepting it.
			set	{DataRow["ODJ_PRINTER_TYPE"] = value;}
		}

        /// <summary>
        /// returns the <see cref="IxleRen.Common.Types.IxleRenObjectType"/> object type of the given printer
        /// </summary>
		public IxleRenObjectType PrinterObjectType
		{
			// Round trips through PrinterType, so both directions depend on the converter's
			// mapping.
			get { return OdinPrinterTypeConverter.ConvertOdinPrinterTypeToCalvetroObjectType(PrinterType); }
			set { PrinterType = OdinPrinterTypeConverter.ConvertCalvetroObjectTypeToOdinPrinterType(value); }
		}

		/// <summary>
		/// Form name of a specific form
		/// </summary>
		public string FormName
		{
			get	{return Convert.ToString(DataRow["ODJ_FORM_NAME"]);}
			set	{DataRow["ODJ_FORM_NAME"] = value;}
		}
		
		/// <summary>
		/// Security object identifier of a specific form
		/// </summary>
		public string FormOId
		{
			get	{return Convert.ToString(DataRow["ODJ_FORM_OID"]);}
			set	{DataRow["ODJ_FORM_OID"] = value;}
		}

		/// <summary>
		/// Generic message text to be printed or displayed
		/// </summary>
		public string MessageText
		{
			get	{return Convert.ToString(DataRow["ODJ_MESSAGETEXT"]);}
			// Truncated to 400 characters before storage, presumably to fit the column; longer
			// text is cut.
			set	{DataRow["ODJ_MESSAGETEXT"] = StrUtil.ShortenString(value, 400);}
		}
		
		/// <summary>
		/// Duplex settings of a specific job
		/// </summary>
		public OdinDuplexSetting DuplexSetting
		{
			// Stored as int; the getter casts back without validating the value.
			get{return (OdinDuplexSetting) Convert.ToInt32(DataRow["ODJ_DUPLEX"]);}
			set{DataRow["ODJ_DUPLEX"] = (int) value;}
		}

        /// <summary>
        /// current state of the job
        /// </summary>
        public OdinJobState State
        {
            // Stored as the enum's int value; DBNull makes the getter throw.
            get { return (OdinJobState)Convert.ToInt32(DataRow["ODJ_STATE"]); }
            set { DataRow["ODJ_STATE"] = (int)value; }
        }
        
        /// <summary>
        /// Identifies the lock administrator of the job
        /// </summary>
        public string LockBy
        {
            // Read only here; the lock owner is written elsewhere.
            get { return Convert.ToString(DataRow["ODJ_LOCKBY"]); }
        }

		/// <summary>
		/// foreign key to the stack ID
		/// </summary>
        public long StackId
        {
			get	{return Convert.ToInt64(DataRow["ODJ_STACK_ID"]);}
			set	{DataRow["ODJ_STACK_ID"] = value;}
        }
        
        /// <summary>
        /// determines whether document has been enrolled for direct printing
        /// </summary>
        public bool IsDirectPrint
        {
            get
            {
                // Only '1' means true; any other character, including '0', reads as false. DBNull
                // or an empty string makes Convert.ToChar throw.
                if (Convert.ToChar(DataRow["ODJ_DIRECTPRINT"]) == '1')
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (value)
                {
                    // Written as a char, so the column must accept a single character.
                    DataRow["ODJ_DIRECTPRINT"] = '1';
                }
                else
                {
                    DataRow["ODJ_DIRECTPRINT"] = '0';
                }
            }
        }

        /// <summary>
        /// Determines whether the job is archived or not
        /// </summary>
        public bool IsArchived
        {
            // Case-insensitive compare, so "y" also counts as archived; DBNull reads as "" and so
            // false.
            get { return String.Compare(Convert.ToString(DataRow["ODJ_ARCHIVED"]), "Y", true) == 0; }
            set
            {
                if (value)
                {
                    // The getter accepts only Y/y as true, so these are the canonical values.
                    DataRow["ODJ_ARCHIVED"] = 'Y';
                }
                else
                {
                    DataRow["ODJ_ARCHIVED"] = 'N';
                }
            }
        }

        /// <summary>
        /// Determines whether the ocument should be send to archive or not
        /// </summary>
        public bool ToArchive
        {
            // Parsing is left to StrUtil.StrToBoolean with false as fallback, unlike IsArchived,
            // which compares against "Y".
            get { return StrUtil.StrToBoolean(Convert.ToString(DataRow["ODJ_TO_ARCHIVE"]), false); }
            set
            {
                if (value)
                {
                    // Writes Y/N characters, matching IsArchived's encoding.
                    DataRow["ODJ_TO_ARCHIVE"] = 'Y';
                }
                else
                {
                    DataRow["ODJ_TO_ARCHIVE"] = 'N';
                }
            }
        }

        /// <summary>
        /// Sets or retrieves the TIFF layout information
        /// </summary>
        public TiffLayoutInfo TiffLayout
        {
            // A new object is parsed on every read, so changes to the returned object are not
            // stored until it is assigned back.
            get { return TiffLayoutInfo.CreateFromString(Convert.ToString(DataRow["ODJ_TIFF_LAYOUT"])); }
            // A null value throws NullReferenceException here.
            set { DataRow["ODJ_TIFF_LAYOUT"] = value.SerializeToString(); }
        }

        /// <summary>
        /// returns the OdinDataRowType.Job value
        /// </summary>
        public override OdinDataRowType DataType
        {
            get { return OdinDataRowType.Job; }
        }

        /// <summary>
        /// Sets/gets the email's to address
        /// </summary>
        public string EmailTo
        {
            get { return Convert.ToString(DataRow["ODJ_EMAIL_TO"]); }
            set { DataRow["ODJ_EMAIL_TO"] = value; }
        }

        /// <summary>
        /// Sets/gets the email's attachment file name
        /// </summary>
        public string EmailAttachment
        {
            get { return Convert.ToString(DataRow["ODJ_EMAIL_ATTACHMENT"]); }
            // Cut to 256 characters before storage.
            set { DataRow["ODJ_EMAIL_ATTACHMENT"] = StrUtil.ShortenString(value, 256); }
        }

        /// <summary>
        /// Sets/gets the overlay file name
        /// </summary>
        public string OverlayFileName
        {
            get { return Convert.ToString(DataRow["ODJ_OVERLAY_FILENAME"]); }
            // Limited to 260 characters, the classic Windows MAX_PATH length.
            set { DataRow["ODJ_OVERLAY_FILENAME"] = StrUtil.ShortenString(value, 260); }
        }

        /// <summary>
        /// Sets/gets the overlay mode
        /// </summary>
        public CcmOverlayMode OverlayMode
        {
            get
            {
                object dbValue = DataRow["ODJ_OVERLAY_OPTION"];
                // A NULL column is treated as the document-defined mode, not an error.
                if (dbValue == DBNull.Value)
                {
                    return CcmOverlayMode.CcmDocDefined;
                }
                // Read as Int16 to match the short written by the setter.
                return (CcmOverlayMode)Convert.ToInt16(dbValue);
            }
            set { DataRow["ODJ_OVERLAY_OPTION"] = (short)value; }
        }
    }
}
