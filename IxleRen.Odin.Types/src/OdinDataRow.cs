using System;
using System.Collections;
using System.Data;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// IEnumerator implementation for the CommonDataRow
    /// </summary>
    public abstract class AbstractOdinBaseEnumerator : IEnumerator
    {
        /// <summary>
        /// initializes the class AbstractOdinBaseEnumerator
        /// </summary>
        protected AbstractOdinBaseEnumerator()
        {
        }

        /// <summary>
        /// Once set, the flag never returns to false; there is no way to revalidate.
        /// </summary>
        private bool fIsInvalid;

        /// <summary>
        /// retieves/sets whether the enumerator is valid anymore
        /// </summary>
        protected bool IsInvalid
        {
            get { return fIsInvalid; }
            // The setter ignores value and always marks invalid, so IsInvalid = false still
            // invalidates.
            set { fIsInvalid = true; }
        }

        #region In- and Exclusive methods
        /// <summary>
        /// verifies the enumerator for a valid state
        /// </summary>
        protected virtual void VerifyEnumerator()
        {
            if (fIsInvalid)
            {
                // With an Error subscriber, verification only reports and does not stop the
                // caller.
                OnError(new InvalidOperationException(SR.ErrorEnumeratorIsInvalid));
            }
        }

        /// <summary>
        /// calls the error event or throws the error object
        /// </summary>
        /// <param name="exception">exception containing the error details</param>
        protected void OnError(Exception exception)
        {
            if (Error != null)
            {
                Error(this, new OdinExceptionErrorEventArgs(exception));
            }
            else
            {
                throw exception;
            }
        }
        #endregion

        #region IOdinExceptionErrorEvent Members
        /// <summary>
        /// the event handler associated to this object
        /// </summary>
        public event OdinExceptionErrorEventHandler Error;
        #endregion

        #region IEnumerator Members
        /// <summary>
        /// gets the current item as an object
        /// </summary>
        object System.Collections.IEnumerator.Current
        {
            // Only the non-generic interface is exposed; subclasses may add a typed Current.
            get { return InternalGetCurrent(); }
        }

        /// <summary>
        /// moves to the next item of the enumeration
        /// </summary>
        /// <returns>whether the iteration has more items</returns>
        public bool MoveNext()
        {
            return InternalMoveNext();
        }

        /// <summary>
        /// resets the iteration
        /// </summary>
        public void Reset()
        {
            InternalReset();
        }
        #endregion

        #region Abstract internal methods
        /// <summary>
        /// gets the current item as an object
        /// </summary>
        protected abstract object InternalGetCurrent();

        /// <summary>
        /// moves to the next item of the enumeration
        /// </summary>
        /// <returns>wether the iteration has more items</returns>
        protected abstract bool InternalMoveNext();

        /// <summary>
        /// resets the iteration
        /// </summary>
        protected abstract void InternalReset();
        #endregion
    }

    /// <summary>
    /// this class defines an OdinExceptionErrorEventArgs object
    /// </summary>
    public class OdinExceptionErrorEventArgs
    {
        private Exception fException;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="exception">the occured exception</param>
        public OdinExceptionErrorEventArgs(Exception exception)
        {
            fException = exception;
        }

        /// <summary>
        /// the exception
        /// </summary>
        public Exception Exception
        {
            get { return fException; }
        }
    }

    /// <summary>
    /// raised when there is a general error in the business facade
    /// </summary>
    public class OdinBusinessFacadeException : IxleRenException
    {
        /// <summary>
        /// Token to sent when a specific record doesn't exist in the database.
        /// </summary>
        public const string ERR_TOK_RecordNotFound = "RecordNotFound";

        /// <summary>
        /// Token to sent when the process is already blocked.
        /// </summary>
        public const string ERR_TOK_ProcessAlreadyBlocked = "ProcessAlreadyBlocked";

        /// <summary>
        /// Token to sent when the process is already blocked and cannot be used.
        /// </summary>
        public const string ERR_TOK_ProcessIsBlocked = "ProcessIsBocked";

        /// <summary>
        /// Token to sent when the process is not locked.
        /// </summary>
        public const string ERR_TOK_ProcessIsNotLocked = "ProcessIsNotLocked";

        /// <summary>
        /// Token sent when an additional wrong parameter exists.
        /// </summary>
        public const string ERR_TOK_WrongParameter = "WrongParameter";

        /// <summary>
        /// Token sent when process state doesn't match with expected state.
        /// </summary>
        public const string ERR_TOK_NotInExpectedState = "NotInExpectedState";

        /// <summary>
        /// Token to sent when the stack is already locked by somebody else.
        /// </summary>
        public const string ERR_TOK_StackAlreadyLocked = "StackAlreadyLocked";

        /// <summary>
        /// Token to sent when the job is already locked by somebody else.
        /// </summary>
        public const string ERR_TOK_JobAlreadyLocked = "JobAlreadyLocked";

        /// <summary>
        /// Error Token sent when a file does not exit
        /// </summary>
        public const string ERR_TOK_FileNotFound = "FileNotFound";

        /// <summary>
        /// Error Token sent when the db alias is missing
        /// </summary>
        public const string ERR_TOK_DbAliasIsMissing = "DbAliasIsMissing";

        /// <summary>
        /// Error token sent when the base destination directory missing
        /// </summary>
        public const string ERR_TOK_BaseDestinationDirectoryIsMissing = "BaseDestinationDirectoryIsMissing";

        /// <summary>
        /// Error token sent when the import ticket already exists
        /// </summary>
        public const string ERR_TOK_ImportTicketAlreadyExists = "ImportTicketAlreadyExists";

        /// <summary>
        /// object category
        /// </summary>
        private const string fConst_Category = "OdinBusinessFacade";

        /// <summary>
        /// key for the value object
        /// </summary>
        /// <remarks>This key is only unique for the OdinBusinessFacadeException class and
        /// its dirvatives</remarks>
        private const string fConst_DbErrorKey = "OdinDbErrorCode";

        /// <summary>
        /// The orcale error caused the exception.
        /// </summary>
        public int StoredProcedureErrorCode
        {
            // Returns 0 when no code was stored or the stored value is not an int.
            get
            {
                try
                {
                    // Uses the Exception.Data dictionary, so the code travels with the exception
                    // object.
                    return (int)Data[fConst_DbErrorKey];
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            // Boxes the int into Data under a key unique to this class hierarchy.
            set { Data[fConst_DbErrorKey] = value; }
        }

        /// <summary>
        /// Protect default Constructor - normally the token should be set.
        /// </summary>
        private OdinBusinessFacadeException()
        {
        }


        /// <summary>
        /// Constructor, which takes token and a message.
        /// </summary>
        /// <param name="token">the error token</param>
        /// <param name="message">a general error message</param>
        public OdinBusinessFacadeException(string token, string message)
            : base(fConst_Category, token, message)
        {
        }


        /// <summary>
        /// Constructor, which takes token, a message and inner exception.
        /// </summary>
        /// <param name="token">the error token</param>
        /// <param name="message">a general error message</param>
        /// <param name="innerException">the inner occured exception</param>
        public OdinBusinessFacadeException(string token, string message, Exception innerException)
            : base(fConst_Category, token, message, innerException)
        {
        }
    }

    /// <summary>
    /// the class OdinDataColumnConverter implements methods to convert between the column values and strings
    /// </summary>
    public static class OdinDataColumnConverter
    {
        /// <summary>
        /// converts the given column value into a string
        /// </summary>
        /// <param name="columnValue">the value to convert</param>
        public static string ColumnValueToString(object columnValue)
        {
            //assert
            if (columnValue == null)
            {
                // Null becomes "", so null and an empty string cannot be told apart after
                // conversion.
                return string.Empty;
            }

            //convert
            if (columnValue.GetType() == typeof(DateTime))
            {
                // Invariant "G" format, e.g. 03/15/2021 14:05:09, which StringToColumnValue can
                // parse back.
                return ((DateTime)columnValue).ToString("G", System.Globalization.CultureInfo.InvariantCulture);
            }

            // Convert.ToString yields "" for DBNull as well.
            return Convert.ToString(columnValue);
        }

        /// <summary>
        /// converts the given string value into the appropriate column value.
        /// </summary>
        /// <param name="stringValue">the value to convert</param>
        /// <param name="columnType">the type of the column value</param>
        public static object StringToColumnValue(string stringValue, Type columnType)
        {
            //assert
            if (stringValue == null)
            {
                throw new ArgumentNullException("stringValue");
            }

            if (columnType == null)
            {
                throw new ArgumentNullException("columnType");
            }

            object result;
            if (columnType == typeof(DateTime))
            {
                // Accepts "G" as written by ColumnValueToString, plus "g" (no seconds) and "d"
                // (date only); other formats throw FormatException.
                result = DateTime.ParseExact(stringValue, new[] { "G", "g", "d" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
            }
            else
            {
                // Non-date columns get the string as is and the DataRow performs any further
                // conversion on assignment.
                result = stringValue;
            }
            return result;
        }
    }

    /// <summary>
    /// base class for Odin Data Rows
    /// </summary>
    public class OdinReadOnlyDataRow : AbstractOdinDataRow, IOdinReadOnlyDataRow
    {
        #region Fields
        /// <summary>
        /// Holds the value of the property DataType
        /// </summary>
        private OdinDataRowType fDataType;

        /// <summary>
        /// holds the data row object
        /// </summary>
        private DataRow fDataRow;

        /// <summary>
        /// the OD data row
        /// </summary>
        /// <remarks>
        /// This is the way to give
        /// the higher classes access to the missing columns in subclasses
        /// </remarks>
        public DataRow DataRow
        {
            get { return fDataRow; }
            set { fDataRow = value; }
        }
        #endregion Fields

        #region Members of IOdinReadOnlyDataRow
        /// <summary>
        /// returns the value of the specified column
        /// </summary>
        /// <param name="columnName">the column name</param>
        /// <returns>the value of the specified column</returns>
        public string GetValue(string columnName)
        {
            //assert
            if (DataRow == null)
            {
                // OnError may only notify a subscriber, so the throw afterwards guarantees the
                // method never continues without a row.
                InvalidOperationException ioExc = new InvalidOperationException(SR.NoDataRowObject);
                OnError(ioExc);
                throw ioExc;
            }

            if (String.IsNullOrEmpty(columnName))
            {
                // Thrown after notification so execution stops even when a handler swallows the
                // error.
                ArgumentException e = new ArgumentException(SR.ParamIsNullOrEmpty("columnName"));
                OnError(e);
                throw e;
            }

            try
            {
                // DataRow's string indexer throws ArgumentException for an unknown column name,
                // mapped below to an Odin runtime error.
                return OdinDataColumnConverter.ColumnValueToString(DataRow[columnName]);
            }
            catch (ArgumentException)
            {
                OdinRuntimeException exc = new OdinRuntimeException("OdinRuntime", "UnknownColumnName", SR.UnknownColumnName(columnName));
                OnError(exc);
                throw exc;
            }
        }
        #endregion

        #region IOdinDataRow Members

        /// <summary>
        /// retrieves the data type of the current row
        /// </summary>
        public virtual OdinDataRowType DataType
        {
            get
            {
                // Undefined signals that no subclass override or setter supplied a type; this
                // throws directly, bypassing the Error event.
                if (fDataType == OdinDataRowType.Undefined)
                {
                    throw new InvalidOperationException("call to setter of DataType is missing!");
                }
                return fDataType;
            }
            set { fDataType = value; }
        }

        /// <summary>
        /// returns an enumerator for the field names of the data row
        /// </summary>
        /// <returns>an enumerator of the field names of the data row</returns>
        public IEnumerator GetFieldNameEnumerator()
        {
            // The enumerator's errors are forwarded to this row's Error event, so one subscription
            // covers both.
            OdinDataRowFieldEnumerator result = new OdinDataRowFieldEnumerator(this);
            result.Error += Enumerator_ErrorHandler;
            return result;
        }

        private void Enumerator_ErrorHandler(object sender, OdinExceptionErrorEventArgs e)
        {
            OnError(e.Exception);
        }
        #endregion
    }

    /// <summary>
    /// Enhanced version of the <see cref="OdinReadOnlyDataRow"/> class
    /// </summary>
    /// <remarks>
    /// Members of that class be used in order to modify/write a datarow in order to allow general
    /// updates on a Db2 database or some XML file.
    /// </remarks>
    public class OdinDataRow : OdinReadOnlyDataRow, IOdinDataRow
    {
        /// <summary>
        /// sets the value of a specific column
        /// </summary>
        /// <param name="columnName">the column name</param>
        /// <param name="newValue">the value to set</param>
        public void SetValue(string columnName, string newValue)
        {
            // Same pattern as GetValue: notify, then throw regardless.
            if (DataRow == null)
            {
                InvalidOperationException exc = new InvalidOperationException(SR.NoDataRowObject);
                OnError(exc);
                throw exc;
            }

            if (String.IsNullOrEmpty(columnName))
            {
                ArgumentException e = new ArgumentException(SR.ParamIsNullOrEmpty("columnName"));
                OnError(e);
                throw e;
            }

            try
            {
                // The existing value's runtime type picks the conversion; a DBNull cell yields
                // type DBNull, so its string is stored unparsed.
                object oldValue = DataRow[columnName];
                DataRow[columnName] = OdinDataColumnConverter.StringToColumnValue(newValue, oldValue.GetType());
            }
            catch (Exception exp)
            {
                // Any failure, including an unknown column or a bad date format, is wrapped with
                // the original as inner exception.
                OdinRuntimeException exc = new OdinRuntimeException("OdinRuntime", "ColumnError", SR.ErrorSetColumn(columnName, exp.Message), exp);
                OnError(exc);
                throw exc;
            }
        }
    }

    /// <summary>
    /// enumerator of the field names of a data row
    /// </summary>
    public class OdinDataRowFieldEnumerator : AbstractOdinBaseEnumerator
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="dataRow">the subject data row</param>
        /// <exception cref="ArgumentNullException">if the passed OdinReadOnlyDataRow object is null</exception>
        public OdinDataRowFieldEnumerator(OdinReadOnlyDataRow dataRow)
        {
            // assert
            if (dataRow == null)
            {
                throw new ArgumentNullException("dataRow");
            }

            fDataRow = dataRow;
            // -1 means positioned before the first column, as IEnumerator requires.
            fCurrentIndex = -1;
        }

        private int fCurrentIndex;

        #region AbstractOdinBaseEnumerator overrides
        /// <summary>
        /// retrieves the current value of the enumerator
        /// </summary>
        /// <exception cref="System.InvalidOperationException">if the current value doesn't exist</exception>
        protected override object InternalGetCurrent()
        {
            if (fCurrentIndex == -1)
            {
                // If a handler swallows this error, the next line still indexes -1 and throws from
                // the column collection.
                OnError(new InvalidOperationException(SR.ErrorEnumerationNotStarted("Field")));
            }
            else if (fCurrentIndex >= fDataRow.DataRow.Table.Columns.Count)
            {
                OnError(new InvalidOperationException(SR.ErrorEnumerationEnded("Field")));
            }
            // Reads the column collection live, so columns added or removed during enumeration
            // shift the result.
            return fDataRow.DataRow.Table.Columns[fCurrentIndex].ColumnName;
        }

        /// <summary>
        /// moves the iterator to the next item
        /// </summary>
        /// <returns>whether another call to MoveNext is pssoble</returns>
        protected override bool InternalMoveNext()
        {
            // Keeps incrementing past the end; Current then reports the enumeration as ended.
            fCurrentIndex++;
            return fCurrentIndex < fDataRow.DataRow.Table.Columns.Count;
        }

        /// <summary>
        /// resets the iterator
        /// </summary>
        protected override void InternalReset()
        {
            fCurrentIndex = -1;
        }
        #endregion

        #region Overrided members
        /// <summary>
        /// the current field (as string)
        /// </summary>
        /// <exception cref="System.InvalidOperationException">if this method was called if there is no datat to retrieve</exception>
        public string Current
        {
            get { return InternalGetCurrent() as string; }
        }
        #endregion

        private OdinReadOnlyDataRow fDataRow;
    }

    /// <summary>
    /// represents the context of the processing of an OdinEmail object.
    /// </summary>
    public class OdinEmailContext : OdinStackContext, IOdinEmailContext, IOdinEmailConvertContext
    {
        /// <summary>
        /// initializes the object of the OdinEmailContext class
        /// </summary>
        /// <param name="stack"></param>
        /// <param name="envelope"></param>
        /// <param name="job"></param>
        /// <param name="email"></param>
        /// <param name="document"></param>
        /// <param name="outputFileName"></param>
        public OdinEmailContext(IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job, IOdinEmail email, IOdinStreamDocument document, string outputFileName)
            : base(stack, envelope, job)
        {
            fEmail = email;
            fCurrentDocument = document;
            fOutputFileName = outputFileName;
            // No signer until SetPdfSigner is called through the convert context.
            fPdfSigner = null;
            // Options start empty rather than null.
            fConvertOptions = string.Empty;
        }

        private IOdinEmail fEmail;
        private IOdinStreamDocument fCurrentDocument;
        private string fOutputFileName;
        private string fInputBinName;
        private OdinEmailPrinterBinType fInputBinType;
        private IOdinPdfSigner fPdfSigner;
        private string fConvertOptions;

        /// <summary>
        /// retrieves/sets the OdinEmail property of the email context
        /// </summary>
        public IOdinEmail Email
        {
            get { return fEmail; }
            set { fEmail = value; }
        }

        /// <summary>
        /// retrieves/sets the <see cref="IxleRen.Common.Types.IOdinStreamDocument"/> property of the email context
        /// </summary>
        public IOdinStreamDocument Document
        {
            get { return fCurrentDocument; }
            set { fCurrentDocument = value; }
        }

        /// <summary>
        /// returns/sets the output file name of the email context
        /// </summary>
        public string OutputFileName
        {
            get { return fOutputFileName; }
            set { fOutputFileName = value; }
        }

        /// <summary>
        /// returns/sets the original bin name of the email context
        /// </summary>
        public string InputBinName
        {
            get { return fInputBinName; }
            set { fInputBinName = value; }
        }

        /// <summary>
        /// returns/sets the original bin type of the email context
        /// </summary>
        public OdinEmailPrinterBinType InputBinType
        {
            get { return fInputBinType; }
            set { fInputBinType = value; }
        }

        /// <summary>
        /// retrieves/sets the options for the CCM convertor
        /// </summary>
        public string ConvertOptions
        {
            get { return fConvertOptions; }
            set { fConvertOptions = value; }
        }

        /// <summary>
        /// retrieves/sets the <see cref="IxleRen.Common.Types.IOdinPdfSigner"/> object
        /// </summary>
        public IOdinPdfSigner PdfSigner
        {
            get { return fPdfSigner; }
            set { fPdfSigner = value; }
        }

        #region IOdinEmailContext Members
        /// <summary>
        /// Explicit implementation exposes a read-only view of the same field.
        /// </summary>
        IOdinEmail IOdinEmailContext.Email
        {
            get { return fEmail; }
        }
        #endregion

        #region IOdinEmailConvertContext Members
        IOdinStreamDocument IOdinEmailConvertContext.CurrentDocument
        {
            get { return Document; }
        }

        string IOdinEmailConvertContext.OutputFileName
        {
            get { return OutputFileName; }
            set { OutputFileName = value; }
        }

        string IOdinEmailConvertContext.InputBinName
        {
            get { return InputBinName; }
        }

        OdinEmailPrinterBinType IOdinEmailConvertContext.InputBinType
        {
            get { return InputBinType; }
        }

        void IOdinEmailConvertContext.SetPdfSigner(IOdinPdfSigner pdfSigner)
        {
            // Null is rejected with InvalidOperationException and a wrong-type message rather than
            // ArgumentNullException.
            if (pdfSigner == null)
            {
                throw new InvalidOperationException(SR.ErrorParamHasWrongType("pdfSigner", "IOdinPdfSigner"));
            }
            PdfSigner = pdfSigner;
        }

        string IOdinEmailConvertContext.ConvertOptions
        {
            get { return ConvertOptions; }
            set { ConvertOptions = value; }
        }
        #endregion
    }

    /// <summary>
    /// raised when Odin has a fatal error
    /// </summary>
    [Serializable]
    public class OdinException : Exception
    {
        /// <summary>
        /// initializes the object of the OdinException class
        /// </summary>
        public OdinException()
            : base("OdinException")
        {
            // HResult 0 means "no error code"; ErrorCode maps directly onto HResult.
            base.HResult = 0;
        }

        /// <summary>
        /// initializes the object of the OdinException class
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public OdinException(string message, Exception innerException)
            : base(message, innerException)
        {
            base.HResult = 0;
        }

        /// <summary>
        /// initializes the object of the OdinException class
        /// </summary>
        /// <param name="errorCode">the error code</param>
        public OdinException(int errorCode)
            : base("OdinException")
        {
            base.HResult = errorCode;
        }

        /// <summary>
        /// initializes the object of the OdinException class
        /// </summary>
        /// <param name="message"></param>
        public OdinException(string message)
            : base(message)
        {
            base.HResult = 0;
        }

        /// <summary>
        /// initializes the object of the OdinException class
        /// </summary>
        /// <param name="message"></param>
        /// <param name="errorCode">the error code</param>
        public OdinException(string message, int errorCode)
            : base(message)
        {
            base.HResult = errorCode;
        }

        /// <summary>
        /// initializes the object of the OdinException class
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected OdinException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // The stored "ErrorCode" value is read back into HResult.
            base.HResult = info.GetInt32("ErrorCode");
        }

        /// <summary>
        /// initializes the object of the OdinException class
        /// </summary>
        /// <param name="message"></param>
        /// <param name="errorCode">the error code</param>
        /// <param name="innerException"></param>
        public OdinException(string message, int errorCode, Exception innerException)
            : base(message, innerException)
        {
            base.HResult = errorCode;
        }

        /// <summary>
        /// sets up the ISerializable information
        /// </summary>
        /// <param name="info">System.Runtime.Serialization.SerializationInfo holding the object data</param>
        /// <param name="context">System.Runtime.Serialization.StreamingContext holding the contextual information about the source or destination</param>
        /// <exception cref="System.ArgumentNullException">if the passed info is null</exception>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            base.GetObjectData(info, context);
            // Duplicates HResult under its own name for serialization consumers.
            info.AddValue("ErrorCode", this.ErrorCode, typeof(Int32));
        }

        /// <summary>
        /// returns the exception message
        /// </summary>
        public override string Message
        {
            // The code is appended to every message, e.g. "failed\r\nErrorCode: 0" for the
            // default.
            get { return base.Message + Environment.NewLine + string.Format(System.Globalization.CultureInfo.InvariantCulture, "ErrorCode: {0}", this.ErrorCode); }
        }

        /// <summary>
        /// returns the error code
        /// </summary>
        public virtual Int32 ErrorCode
        {
            // Backed by HResult, so setting ErrorCode changes the HResult seen by other code.
            get { return base.HResult; }
            set { base.HResult = value; }
        }
    }
}
