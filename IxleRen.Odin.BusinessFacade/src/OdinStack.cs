namespace IxleRen.Odin.BusinessFacade {
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Collections.Generic;
    using Common.DataAccess;
    using Common.Types;
    using Common.Utils;
    using DataAccess;
    using Odin.Types;
    using Runtime.Types;

    /// <summary>
    /// The OdinStack class, an implementation of IOdinStack, encapsulates the stack within an envelope.
    /// It incorporates methods for Creating, Saving, and Deleting the envelope in the database. It also
    /// uses its own DataSet and TableAdapter to transfer the envelope information to its associated
    /// jobs and envelopes, if any.
    /// </summary>
    /// 
    public class OdinStack : AbstractPersistentOdinEntityWithJobs {
        #region < private constans >
        /// <summary>
        /// Default number of paper. The value of the constant is "0".
        /// </summary>
        public const int PaperCountDefault = 0;

        /// <summary>
        /// Default number of pages. The value of the constant is "0".
        /// </summary>
        public const int PageCountDefault = 0;
        #endregion < private constans >

        #region < private fields >
        /// <summary>
        /// Contains the Id of the envelope or 0 (zero) if unknown.
        /// </summary>
        private long fStackId;

        /// <summary>
        /// Contains all the envelopes of the current stack.
        /// </summary>
        private VirtualDatabaseTable fEnvelopeDataTable;

        /// <summary>
        /// Contains section and table tablename as key and OrderBy details of stackobjectsql as values.
        /// eg : [Jobs_ODIN_JOB,ODJ_ENV_ID desc, ODJ_MAILPACK_ID desc, ODJ_MAILPIECE_ID desc].
        /// </summary>
        private Dictionary<string, string> fStackObjectSqlDictionary;

        /// <summary>
        /// Contains the Id of the envelope whose jobs are in the cache or -1 if there are no jobs in the cache.
        /// </summary>
        private long fEnvelopeIdOfJobs;

        #endregion < private fields >

        #region < Class management: constructors & accessors and initializer >
        /// <summary>
        /// Initializes a new instance of the <see cref="OdinStack" /> class.
        /// </summary>
        /// <param name="dbAlias">The database alias.</param>
        /// <param name="user">The user.</param>
        public OdinStack(DatabaseAlias dbAlias, string user)
            : base(dbAlias, user) {
            // Init sets the job cache marker to -1, meaning no envelope's jobs are cached yet.
            Init();  // initializes this class instance
            // All other constructors chain to this one, so every instance starts with
            // CreatedForLegacyComponent set to true.
            CreatedForLegacyComponent = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OdinStack" /> class.
        /// </summary>
        /// <param name="dbAlias">The database alias.</param>
        /// <param name="user">The user.</param>
        /// <param name="stackObjectSqlDictionary">Key-value pairs of [Jobs_ODIN_JOB,ODJ_ENV_ID desc, ODJ_MAILPACK_ID desc, ODJ_RENDITION_VARIANT_ID desc]. This param is managed at config file.</param>
        public OdinStack(DatabaseAlias dbAlias, string user, Dictionary<string, string> stackObjectSqlDictionary)
            : this(dbAlias, user) {
            // The dictionary is stored as given and not copied, so later changes made by the
            // caller are seen here.
            fStackObjectSqlDictionary = stackObjectSqlDictionary;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OdinStack" /> class.
        /// </summary>
        /// <param name="dbAlias">The database alias.</param>
        /// <param name="stackId">The stack id.</param>
        /// <param name="user">The user.</param>
        public OdinStack(DatabaseAlias dbAlias, long stackId, string user)
            : this(dbAlias, user) {
            // The stack id is only stored here. No record is read until a load method is called.
            fStackId = stackId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OdinStack" /> class.
        /// </summary>
        /// <param name="dbAlias">The database alias.</param>
        /// <param name="stackId">The stack id.</param>
        /// <param name="user">The user.</param>
        /// <param name="stackObjectSqlDictionary">The stack Odb persister SQL configuration.</param>
        public OdinStack(DatabaseAlias dbAlias, long stackId, string user, Dictionary<string, string> stackObjectSqlDictionary)
            : this(dbAlias, stackId, user) {
            fStackObjectSqlDictionary = stackObjectSqlDictionary;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [created for legacy component].
        /// </summary>
        /// <value>
        /// <c>true</c> if [created for legacy component]; otherwise, <c>false</c>.
        /// </value>
        public bool CreatedForLegacyComponent { get; set; }

        /// <summary>
        /// Initializes this class instance.
        /// </summary>
        private void Init() {
            fEnvelopeIdOfJobs = -1;
        }
        #endregion < Class management: constructors & accessors >

        #region < Reading data
        /// <summary>
        /// Init this instance with the given datatables.
        /// </summary>
        /// <param name="stack">Stack DataTable.</param>
        /// <param name="envelope">Envelope-Table.</param>
        /// <param name="job">Job-Table.</param>
        /// <param name="envelopeId">Envelope Id contained in the Job-Table.</param>
        public void SetDataTables(VirtualDatabaseTable stack, VirtualDatabaseTable envelope, VirtualDatabaseTable job, long envelopeId) {
            // Null arguments leave the corresponding table untouched, which lets callers replace
            // only some of the tables.
            if (stack != null) {
                StackDataTable = stack;
            }
            if (envelope != null) {
                EnvelopeDataTable = envelope;
            }
            if (job != null) {
                JobDataTable = job;
            }
            // A value of -1 means "leave the cached envelope id unchanged", so callers can pass
            // tables without claiming which envelope the jobs belong to.
            if (envelopeId != -1) {
                fEnvelopeIdOfJobs = envelopeId;
            }
        }

        /// <summary>
        /// Get the stream of the odin stack as a ak_base64Binary encoded String.
        /// </summary>
        /// <param name="stackId">Stack id.</param>
        /// <param name="getDescriptionFile">If true to return the description file instead.</param>
        /// <returns>The ak_base64Binary encoded string of the stack file.</returns>
        public string GetStreamAsBase64String(long stackId, bool getDescriptionFile) {
            string fileName = GetStreamFileName(stackId, getDescriptionFile);
            return LoadFileAsBase64String(fileName);
        }

        /// <summary>
        /// Loads the given file and returns its content as a base64 encoded string.
        /// </summary>
        /// <param name="fileName">The file name and path.</param>
        /// <returns>The base64 encoded content of the file.</returns>
        public string LoadFileAsBase64String(string fileName) {
            FileStream fileStream = null;
            byte[] buffer = null;

            try {
                fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                // The whole file is read into memory in one buffer.
                buffer = new byte[fileStream.Length];
                // The length is cast to int, so this single read assumes the file is smaller than
                // 2 GB.
                fileStream.Read(buffer, 0, (int)fileStream.Length);
            }
            catch (FileNotFoundException ex) {
                // Both not-found cases are reported with the FileNotFound code, so callers cannot
                // tell a missing file from a missing directory by the code alone.
                throw new OdinException(SR.FileNotFound(fileName), (int)OdinExceptionCode.FileNotFound, ex);
            }
            catch (DirectoryNotFoundException ex) {
                throw new OdinException(SR.DirNotFound(fileName), (int)OdinExceptionCode.FileNotFound, ex);
            }
            finally {
                if (fileStream != null) {
                    fileStream.Close();
                }
            }

            // Base64 produces 4 characters for every 3 bytes. A 300-byte file, for example,
            // becomes a 400-character string.
            return Convert.ToBase64String(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Gets Odin stack file from the database.
        /// </summary>
        /// <param name="stackId">The stack id.</param>
        /// <param name="getDescriptionFile">Read the description file instead of the mixed file (i.e. myfile.aop -> myfile.dsc).</param>
        /// <returns>String with the file name and path.</returns>
        public string GetStreamFileName(long stackId, bool getDescriptionFile) {
            IDataReader dataReader = null;
            string fileName = null;
            DBAccess dbAccess = null;
            bool streamFound = false;

            try {
                dbAccess = DBAccessFactory.CreateConcreteDataAccessObject(DbAlias);
                dbAccess.CheckConnection();
                IDbCommand cmd = dbAccess.DBCommand;
                // The id is a long formatted with the invariant culture, so the statement always
                // contains plain digits.
                cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "Select ODS_PRINTSTREAM From ODIN_STACK Where ODS_ID = {0}", stackId);

                // At most one row is requested, because ODS_ID identifies a single stack.
                dataReader = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow);

                streamFound = dataReader.Read();

                if (streamFound) {
                    // GetString would throw on a DBNull value in this column.
                    fileName = dataReader.GetString(0);
                }
            }
            finally {
                if (dataReader != null) {
                    dataReader.Close();
                }

                // The reader is closed before the data access object is disposed.
                if (dbAccess != null) {
                    dbAccess.Dispose();
                }
            }

            // Check for errors.
            if (!streamFound) {
                // record not found error
                throw new OdinException((int)OdinExceptionCode.StackNotFound);
            }
            // A stack row can exist without a print stream, and that case gets its own error code.
            if (string.IsNullOrEmpty(fileName)) {
                // odin printstream column is empty: no printstream available
                throw new OdinException((int)OdinExceptionCode.NoPrintStream);
            }

            // Change to description file if required
            if (getDescriptionFile) {
                // Path.ChangeExtension replaces only the last extension. For example, a.b.aop
                // becomes a.b.dsc.
                fileName = Path.ChangeExtension(fileName, "dsc");
            }

            // The existence check runs after the extension change, so the method checks the file
            // that will actually be returned.
            if (!File.Exists(fileName)) {
                throw new OdinException(SR.FileNotFound(fileName), (int)OdinExceptionCode.FileNotFound);
            }

            return fileName;
        }
        #endregion

        #region <Properties>
        /// <summary>
        /// Gets or sets the stack DataTable.
        /// </summary>
        /// <value>
        /// A DataTable containing stack's record
        /// </value>
        public VirtualDatabaseTable StackDataTable {
            get {
                return ObjectDataTable;
            }

            set {
                ObjectDataTable = value;
            }
        }

        /// <summary>
        /// Gets or sets the envelope DataTable.
        /// </summary>
        /// <value>
        /// A DataTable containing records of the stack's envelopes.
        /// </value>
        public VirtualDatabaseTable EnvelopeDataTable {
            get {
                return fEnvelopeDataTable;
            }

            set {
                fEnvelopeDataTable = value;
            }
        }

        /// <summary>
        /// Gets the current record of the stack DataTable.
        /// </summary>
        /// <value>
        /// A DataRow containing the stack record's content
        /// </value>
        public OdinDataRow StackDataRow {
            get {
                OdinDataRow odataRow = ObjectDataRow;
                if (odataRow != null) {
                    odataRow.DataType = OdinDataRowType.Stack;
                }
                return odataRow;
            }
        }

        /// <summary>
        /// Gets or sets the stack id.
        /// </summary>
        /// <value>
        /// The id of the stack represented in this component instance.
        /// </value>
        public long StackId {
            get {
                return fStackId;
            }

            private set {
                fStackId = value;
            }
        }

        /// <summary>
        /// Gets or sets the stack state.
        /// </summary>
        /// <value>
        /// The state of this particular stack.
        /// </value>
        /// <exception cref="InvalidCastException">Failed to cast value to <see cref="OdinStackState"/></exception>
        /// <exception cref="OverflowException">Overflow while casting value to <see cref="OdinStackState"/></exception>
        public OdinStackState State {
            get {
                return (OdinStackState)Convert.ToInt32(ObjectDataRow.DataRow["ODS_STATE"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_STATE"] = (int)value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the initiator.
        /// </summary>
        /// <value>
        /// The type of the initiator.
        /// </value>
        public string InitiatorType {
            get {
                return Convert.ToString(ObjectDataRow.DataRow["ODS_INITIATORTYPE"]);
            }

            set {
                // Only the first 2 characters are kept.
                ObjectDataRow.DataRow["ODS_INITIATORTYPE"] = StrUtil.ShortenString(value, 2);
            }
        }

        /// <summary>
        /// The name of the user/application/process which currently has this stack locked.
        /// </summary>
        /// <value>Name of the user /application / process which currently has this stack locked.</value>
        public string LockBy {
            get {
                return Convert.ToString(ObjectDataRow.DataRow["ODS_LOCKBY"]);
            }

            set {
                // An empty string is stored as null, so "unlocked" is always persisted as a
                // database null. UnlockStack relies on this when it assigns string.Empty.
                if (value != null && value.Length == 0) {
                    value = null;
                }
                // Values longer than 256 characters are shortened before they are stored.
                ObjectDataRow.DataRow["ODS_LOCKBY"] = StrUtil.ShortenString(value, 256);
            }
        }

        /// <summary>
        /// Gets or sets the edit timestamp.
        /// </summary>
        /// <value>
        /// Timestamp of last edit (DateTime format).
        /// </value>
        public DateTime? EditAt {
            get {
                return ReadNullableDateTimeFromDataRow(ObjectDataRow.DataRow["ODS_EDIT_AT"]);
            }

            set {
                WriteNullableDateTimeToDataRow(value, ObjectDataRow.DataRow, "ODS_EDIT_AT");
            }
        }

        /// <summary>
        /// Gets or sets the user who was editing the record.
        /// </summary>
        /// <value>
        /// User who was editing the record (login name of the user).
        /// </value>
        public string EditBy {
            get {
                return Convert.ToString(ObjectDataRow.DataRow["ODS_EDIT_BY"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_EDIT_BY"] = StrUtil.ShortenString(value, 256);
            }
        }

        /// <summary>
        /// Gets or sets the paper count.
        /// </summary>
        /// <value>
        /// The number of printed paper of this stack.
        /// </value>
        public int PaperCount {
            get {
                return Convert.ToInt32(ObjectDataRow.DataRow["ODS_PAPER_COUNT"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_PAPER_COUNT"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the page count.
        /// </summary>
        /// <value>
        /// The number of printed pages of this stack.
        /// </value>
        public int PageCount {
            get {
                return Convert.ToInt32(ObjectDataRow.DataRow["ODS_PAGE_COUNT"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_PAGE_COUNT"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the envelope count for this stack.
        /// </summary>
        /// <value>
        /// The count of envelopes for this particular stack.
        /// </value>
        public int StackEnvelopeCount {
            get {
                return Convert.ToInt32(ObjectDataRow.DataRow["ODS_ENVELOPE_COUNT"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_ENVELOPE_COUNT"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the job count for this stack.
        /// </summary>
        /// <value>
        /// The count of jobs for this particular stack.
        /// </value>
        public int StackJobCount {
            get {
                return Convert.ToInt32(ObjectDataRow.DataRow["ODS_JOB_COUNT"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_JOB_COUNT"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the stack message text.
        /// </summary>
        /// <value>
        /// The additional message text saved along with this stack.
        /// </value>
        public string MessageText {
            get {
                return Convert.ToString(ObjectDataRow.DataRow["ODS_MESSAGETEXT"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_MESSAGETEXT"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the filter.
        /// </summary>
        /// <value>
        /// The name of the filter this stack is associated with.
        /// </value>
        public string FilterName {
            get {
                return Convert.ToString(ObjectDataRow.DataRow["ODS_FILTERNAME"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_FILTERNAME"] = StrUtil.ShortenString(value, 256);
            }
        }

        /// <summary>
        /// Gets or sets the type of the OMR.
        /// </summary>
        /// <value>
        /// The type of the OMR.
        /// </value>
        public string OmrType {
            get {
                return Convert.ToString(ObjectDataRow.DataRow["ODS_OMR_TYPE"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_OMR_TYPE"] = StrUtil.ShortenString(value, 256);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating a custom sql section defined in the stack odb persister.
        /// </summary>
        /// <value>
        /// Key for a custom sql from the config file.
        /// </value>
        public string StackObjectSql {
            get {
                return Convert.ToString(ObjectDataRow.DataRow["ODS_STACKOBJECTSQL"]);
            }
            set {
                // Only the first 30 characters are kept. This value is also the section name used
                // for the order-by lookup, so a longer section name would not match its config
                // key.
                ObjectDataRow.DataRow["ODS_STACKOBJECTSQL"] = StrUtil.ShortenString(value, 30);
            }
        }

        /// <summary>
        /// Gets or sets the last archived date of this stack.
        /// </summary>
        /// <value>
        /// Last archived date.
        /// </value>
        public DateTime? LastArchived {
            get {
                return ReadNullableDateTimeFromDataRow(ObjectDataRow.DataRow["ODS_LASTARCHIVED"]);
            }
            set {
                WriteNullableDateTimeToDataRow(value, ObjectDataRow.DataRow, "ODS_LASTARCHIVED");
            }
        }

        /// <summary>
        /// Gets or sets the print start time of this envelope.
        /// </summary>
        /// <value>
        /// The start time of the envelope printing.
        /// </value>
        public DateTime? PrintStart {
            get {
                return ReadNullableDateTimeFromDataRow(ObjectDataRow.DataRow["ODS_PRINT_START"]);
            }

            set {
                WriteNullableDateTimeToDataRow(value, ObjectDataRow.DataRow, "ODS_PRINT_START");
            }
        }

        /// <summary>
        /// Gets or sets the print end time of this envelope.
        /// </summary>
        /// <value>
        /// The end time of the envelope printing.
        /// </value>
        public DateTime? PrintEnd {
            get {
                return ReadNullableDateTimeFromDataRow(ObjectDataRow.DataRow["ODS_PRINT_END"]);
            }

            set {
                WriteNullableDateTimeToDataRow(value, ObjectDataRow.DataRow, "ODS_PRINT_END");
            }
        }

        /// <summary>
        /// Gets or sets the print status of the envelope.
        /// </summary>
        /// <value>
        /// The print status of the envelope.
        /// </value>
        public OdinPrintState PrintState {
            get {
                return (OdinPrintState)Convert.ToInt32(ObjectDataRow.DataRow["ODS_PRINTSTATE"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_PRINTSTATE"] = (int)value;
            }
        }

        /// <summary>
        /// Gets or sets the file name of the print stream.
        /// </summary>
        /// <value>
        /// The print stream file name.
        /// </value>
        public string PrintStream {
            get {
                return Convert.ToString(ObjectDataRow.DataRow["ODS_PRINTSTREAM"]);
            }

            set {
                // Only the first 260 characters are kept.
                ObjectDataRow.DataRow["ODS_PRINTSTREAM"] = StrUtil.ShortenString(value, 260);
            }
        }

        /// <summary>
        /// Gets or sets the retry count of the envelope.
        /// </summary>
        /// <value>
        /// The retry count of the envelope;
        /// </value>
        public int RetryCount {
            get {
                return Convert.ToInt32(ObjectDataRow.DataRow["ODS_RETRY_COUNT"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_RETRY_COUNT"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the priority of the envelope.
        /// </summary>
        /// <value>
        /// The priority of the envelope, with 0 being the lowest priority.
        /// </value>
        public int Priority {
            get {
                return Convert.ToInt32(ObjectDataRow.DataRow["ODS_PRIORITY"]);
            }
            set {
                const int c_MinPriority = 0;   // lowest priority of an envelope
                const int c_MaxPriority = 32767;   // highest priority of an envelope
                // The allowed range is 0 to 32767, the largest value of a 16-bit signed integer.
                // Values outside it throw before the row is changed.
                if (value < c_MinPriority || value > c_MaxPriority) {
                    throw new ArgumentOutOfRangeException(SR.PrioOutOfRange);
                }
                ObjectDataRow.DataRow["ODS_PRIORITY"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the last retry time recorded.
        /// </summary>
        /// <value>
        /// Datetime stamp of the last retry recorded.
        /// </value>
        public DateTime? RetryAt {
            get {
                return ReadNullableDateTimeFromDataRow(ObjectDataRow.DataRow["ODS_RETRY_AT"]);
            }
            set {
                WriteNullableDateTimeToDataRow(value, ObjectDataRow.DataRow, "ODS_RETRY_AT");
            }
        }

        /// <summary>
        /// Gets or sets the hold time of the envelope.
        /// </summary>
        /// <value>
        /// The hold time of the envelope.
        /// </value>
        public int HoldTime {
            get {
                return Convert.ToInt32(ObjectDataRow.DataRow["ODS_HOLDTIME"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_HOLDTIME"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the delete time of the envelope.
        /// </summary>
        /// <value>
        /// The delete time of the envelope
        /// </value>
        public DateTime? DeleteAt {
            get {
                return ReadNullableDateTimeFromDataRow(ObjectDataRow.DataRow["ODS_DELETE_AT"]);
            }

            set {
                WriteNullableDateTimeToDataRow(value, ObjectDataRow.DataRow, "ODS_DELETE_AT");
            }
        }

        /// <summary>
        /// Gets or sets the time that printing of the stack was completed.
        /// </summary>
        /// <value>
        /// The time that printing of the stack was completed.
        /// </value>
        public DateTime? FinishedAt {
            get {
                return ReadNullableDateTimeFromDataRow(ObjectDataRow.DataRow["ODS_FINISHED_AT"]);
            }

            set {
                WriteNullableDateTimeToDataRow(value, ObjectDataRow.DataRow, "ODS_FINISHED_AT");
            }
        }

        /// <summary>
        /// Gets (or sets) the type of the stack.
        /// </summary>
        /// <value>The type of the stack.</value>
        public int StackType {
            get {
                return Convert.ToInt32(ObjectDataRow.DataRow["ODS_STACKTYPE"]);
            }

            set {
                // Stack type 99 marks the stack as finished and schedules it for deletion. Because
                // DeleteAt is computed from HoldTime, HoldTime must be set before StackType.
                const int c_DeleteAfterPrinting = 99;   // stack type of a stack to be deleted after printing
                ObjectDataRow.DataRow["ODS_STACKTYPE"] = value;
                // check if the stack should be deleted
                if (value == c_DeleteAfterPrinting) {
                    // set the stack as done
                    State = OdinStackState.PrintFinalized;

                    // set the expiration date according to the hold time
                    DeleteAt = DateTime.Now.AddHours(HoldTime);
                }

                    // otherwise make sure the delete time is cleared
                else {
                    // Any other stack type clears a previously scheduled deletion time.
                    DeleteAt = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the retry option.
        /// </summary>
        /// <value>The retry option. Specifies whether the user can retry this stack.</value>
        public int RetryOption {
            get {
                return ConvertToInt32(ObjectDataRow.DataRow["ODS_RETRY_OPTION"], 0);
            }

            set {
                ObjectDataRow.DataRow["ODS_RETRY_OPTION"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the item status.
        /// </summary>
        /// <value>The item status. 
        /// This flag (column)is used by the Poststack workflow to confirm 
        /// that all DocWorks operations against the stack's items have been completed.
        /// </value>
        public ItemStatus ItemStatus {
            get {
                return (ItemStatus)Convert.ToInt16(ObjectDataRow.DataRow["ODS_STATUS"]);
            }

            set {
                ObjectDataRow.DataRow["ODS_STATUS"] = (int)value;
            }
        }

        /// <summary>
        /// Gets the organization metadata, which was taken from the associated organization workflow.
        /// </summary>
        /// <value>The organization metadata, or json empty string, if organization metadata columns is empty.</value>
        public string OrganisationalMetadata {
            get {
                return Convert.ToString(ObjectDataRow.DataRow["ODS_ORGANISATIONAL_METADATA"]);
            }
        }
        #endregion

        #region <base class implementation>
        #region < AbstractPersistentOdinEntity methods >
        /// <summary>
        /// returns the table name of the datatable which this class is about
        /// </summary>
        public override string DatabaseTableName {
            get {
                return "ODIN_STACK";
            }
        }

        /// <summary>
        /// Returns the Primary Key Column name of the datatable which this class is about.
        /// </summary>
        public override string PrimaryKeyColumnName {
            get {
                return "ODS_ID";
            }
        }

        /// <summary>
        /// Returns the Primary Key value of the datatable which this class is about.
        /// </summary>
        public override string PrimaryKeyValue {
            get {
                return StackId.ToString();
            }
        }

        /// <summary>
        /// Gets the primary key parameter of the datatable which this class is about.
        /// </summary>
        /// <value>The primary key parameter of the datatable.</value>
        public override DBParameter PrimaryKeyParameter {
            get {
                return new DBParameter(PrimaryKeyColumnName, "biginteger", "i") { Value = StackId };
            }
        }

        /// <summary>
        /// Prepares the entity for update.
        /// </summary>
        /// <param name="keepLock">Set to <c>true</c> if edit lock should be kept.</param>
        protected override void PrepareForUpdate(bool keepLock) {
            // Unless the lock is kept, saving releases it and stamps the edit time and the user
            // who edited.
            if (!keepLock) {
                LockBy = null;
                EditAt = DateTime.Now;
                EditBy = User;
            }
        }

        /// <summary>
        /// Creates the an entity from a reference of a DataTable created during the select statement.
        /// </summary>
        /// <param name="loadedTable">Reference to the DataTable.</param>
        /// <exception cref="ArgumentNullException">loadedTable is <b>null</b> .</exception>
        /// <exception cref="OdinBusinessFacadeException">Stack row was not found in loaded table.</exception>
        protected override void PopulateFromDataTable(DataTable loadedTable) {
            if (loadedTable == null) {
                throw new ArgumentNullException(SR.ParamIsNull("loadedTable"));
            }

            // An empty result throws instead of leaving a stale row. When several rows are
            // returned, only the first is used.
            if (loadedTable.Rows.Count == 0) {
                throw new OdinBusinessFacadeException("RecordNotFound", SR.StackRecordNotFound(StackId));
            }

            DataRow currentRow = loadedTable.Rows[0];
            // The row object itself is attached, not a copy of its values.
            ObjectDataRow.DataRow = currentRow;
        }

        /// <summary>
        /// Locks the stack with specified database access.
        /// </summary>
        /// <param name="dbLayer">The database access object.</param>
        public virtual void LockStack(DBAccess dbLayer) {
            StackSystem stackSystem = new StackSystem(DbAlias, User);
            stackSystem.LockStack(dbLayer, StackId);
            if (ObjectDataRow != null) {
                // The in-memory lock owner is updated only when a row is loaded. Without a row,
                // only the database lock is set.
                LockBy = User;
            }
        }

        /// <summary>
        /// Loads the jobs of this stack.
        /// </summary>
        public override int LoadJobs() {
            // The base class loads every job of the stack, not the jobs of one envelope, so the
            // envelope cache marker is reset to -1. Without this, a later LoadEnvelopeJobs call
            // for the previously cached envelope would return the stack-wide count.
            OnJobDataChange();
            fEnvelopeIdOfJobs = -1;
            return base.LoadJobs();
        }

        /// <summary>
        /// Loads the jobs of this stack.
        /// </summary>
        public override int LoadJobs(DBAccess dbLayer) {
            // The marker is reset to -1 for the same reason as the parameterless overload, since
            // the job table now holds the jobs of the whole stack.
            OnJobDataChange();
            fEnvelopeIdOfJobs = -1;
            return base.LoadJobs(dbLayer);
        }

        /// <summary>
        /// Locks the stack.
        /// </summary>
        public virtual void LockStack() {
            LockStack(null);
        }

        /// <summary>
        /// Unlocks the stack with specified database access.
        /// </summary>
        /// <param name="dbLayer">The database access object.</param>
        public virtual void UnlockStack(DBAccess dbLayer) {
            StackSystem stackSystem = new StackSystem(DbAlias, User);
            stackSystem.UnlockStack(dbLayer, StackId);
            if (ObjectDataRow != null) {
                // The LockBy setter turns the empty string into null.
                LockBy = string.Empty;
            }
        }

        /// <summary>
        /// Unlocks the stack.
        /// </summary>
        public virtual void UnlockStack() {
            UnlockStack(null);
        }
        #endregion

        #region < Creating the Table-Entry >
        /// <summary>
        /// After setting all the OdinStacks's properties to the required values, call this
        /// function to add the OdinStack entry to the table.
        /// </summary>
        /// <param name="dbLayer">The database access object (must be InTransaction, if specified).</param>
        /// <param name="state">The state of the stack, <see cref="OdinStackState" />.</param>
        /// <param name="createBy">The user name which create this stack.</param>
        /// <param name="createAt">The create time of this stack.</param>
        /// <param name="additionalStackColumns">Additional stack columns.</param>
        /// <returns>The stack Id of the newly created stack.</returns>
        /// <exception cref="DataException">Error in the database or its associated component while creating the stack.</exception>
        /// <exception cref="ArgumentException">createBy has not been specified or is <b>null</b> /<b>empty</b> .</exception>
        public long Create(DBAccess dbLayer, OdinStackState state, string createBy, DateTime createAt, List<DbColumnInfo> additionalStackColumns) {
            if (string.IsNullOrEmpty(createBy)) {
                throw new ArgumentException(SR.ParamIsNullOrEmpty("createBy"));
            }

            // When no layer is passed in, this method opens, commits or rolls back, and disposes
            // its own transaction.
            bool noDbLayer = false;
            DBAccess localDbLayer = null;

            try {
                if (dbLayer == null) {
                    noDbLayer = true;
                    localDbLayer = DBAccessFactory.CreateConcreteDataAccessObject(DbAlias);
                    localDbLayer.StartTransaction();
                }
                else {
                    localDbLayer = dbLayer;
                }

                // The id is taken from the same layer before the insert, and StackId keeps it even
                // if the insert later fails.
                StackId = localDbLayer.GetStackId();
                TraceSource.TraceData(TraceEventType.Verbose, 10, 
                    "OdinStack.Create: GetStackId() returned '" + StackId.ToString() + "'");

                List<DbColumnInfo> allStackColumns = new List<DbColumnInfo>();
                // The four fixed columns come first. Additional columns are appended after them,
                // so none of them should repeat these four.
                allStackColumns.Add(new DbColumnInfo("ODS_ID", StackId));
                allStackColumns.Add(new DbColumnInfo("ODS_CREATE_AT", createAt));
                allStackColumns.Add(new DbColumnInfo("ODS_CREATE_BY", createBy));
                allStackColumns.Add(new DbColumnInfo("ODS_STATE", (int)state));

                if (additionalStackColumns != null) {
                    allStackColumns.AddRange(additionalStackColumns);
                }

                // create a command for SQL statement
                DbCommand cmd = localDbLayer.DBCommand;
                // The shared command may still carry parameters from an earlier statement, so they
                // are cleared before the insert adds its own.
                cmd.Parameters.Clear();

                SqlCreator.CreateInsertCommand(ref cmd, localDbLayer.CommandParameterPrefix, DatabaseTableName, allStackColumns);

                if (TraceSource.ShouldTrace(TraceEventType.Verbose)) {
                    TraceSource.TraceData(TraceEventType.Verbose, 10, "OdinStack.Create: dumping sql-command...");
                    TraceSource.TraceData(TraceEventType.Verbose, 11, 
                        "OdinStack.Create: CommandText = '" + cmd.CommandText + "'");
                    foreach (DbParameter prm in cmd.Parameters) {
                        TraceSource.TraceData(TraceEventType.Verbose, 12, "OdinStack.Create: DbParameter" +
                            " Name = '" + prm.ParameterName + "'" +
                            " Value = '" + prm.Value.ToString() + "'");
                    }
                }

                // The connection is checked just before execution, after the command has been
                // built.
                localDbLayer.CheckConnection();
                cmd.ExecuteNonQuery();

                if (noDbLayer) {
                    localDbLayer.CommitTransaction();
                }
                return StackId;
            }
            catch {
                if (localDbLayer != null && noDbLayer) {
                    localDbLayer.RollbackTransaction();
                }
                throw;
            }
            finally {
                if (localDbLayer != null && noDbLayer) {
                    localDbLayer.Dispose();
                }
            }
        }

        /// <summary>
        /// After setting all the OdinStacks's properties to the required values, call this
        /// function to add the OdinStack entry to the table.
        /// </summary>
        /// <param name="state">The state of the stack, <see cref="OdinStackState" />.</param>
        /// <param name="createBy">The user name which create this stack.</param>
        /// <param name="createAt">The create time of this stack.</param>
        /// <param name="additionalStackColumns">Additional stack columns.</param>
        /// <returns>The stack Id of the newly created stack.</returns>
        /// <exception cref="DataException">Error in the database or its associated component while creating the stack.</exception>
        /// <exception cref="ArgumentException">createBy has not been specified or is <b>null</b> /<b>empty</b> .</exception>
        /// <example>
        /// <code>
        /// OdinStack stack = new OdinStack("Db Alias","User Name");
        /// stack.Create (OdinStackState.BeingCreated, "Create the stack", DateTime.Now);
        /// envelope.Create ();
        /// long stackId = OdinStack.Create();
        /// </code>
        /// </example>
        public long Create(OdinStackState state, string createBy, DateTime createAt, List<DbColumnInfo> additionalStackColumns) {
            return Create((DBAccess)null, state, createBy, createAt, additionalStackColumns);
        }
        #endregion

        #region < data removal methods >
        /// <summary>
        /// Deletes the files based on specified job reader.
        /// </summary>
        /// <param name="JobReader">The job reader.</param>
        /// <param name="JobFileCleaner">The job file cleaner object.</param>
        /// <param name="context">Specify this stack and job as the context for the deletion</param>
        private void DeleteJobFiles(DbDataReader JobReader, OdinJobFileCleaner JobFileCleaner, OdinDbTaskContext context) {
            // variables to point to the file names of the particular row in the data reader
            string JobFile = null;
            string RenditionFile = null;
            string attachmentFile = null;
            string passThroughFile;
            // retrieve the ordinal of each file to reduce the expense of finding them over-and-over
            int JobFileOrdinal = DatabaseUtil.GetColumnOrdinalFromDataReader(JobReader, "ODJ_FILENAME");
            int RenditionOrdinal = DatabaseUtil.GetColumnOrdinalFromDataReader(JobReader, "ODJ_RENDITION");
            int idColOrdinal = DatabaseUtil.GetColumnOrdinalFromDataReader(JobReader, PrimaryKeyOfJobTable);
            int attachmentOrdinal = DatabaseUtil.GetColumnOrdinalFromDataReader(JobReader, "ODJ_EMAIL_ATTACHMENT");
            int passThroughOrdinal = DatabaseUtil.GetColumnOrdinalFromDataReader(JobReader, "ODJ_PASS_THROUGH_FILENAME");

            while (JobReader.Read()) {
                // fill the current context
                FillContextByJobReader(JobReader, context);
                OnJobDelete(context);

                // The job id column is read without a null check, so it must never be DBNull.
                long idCol = JobReader.GetInt64(idColOrdinal);

                if (JobReader.IsDBNull(JobFileOrdinal)) {
                    JobFile = null;
                }
                else {
                    JobFile = JobReader.GetString(JobFileOrdinal);
                }

                if (JobReader.IsDBNull(RenditionOrdinal)) {
                    RenditionFile = null;
                }
                else {
                    RenditionFile = JobReader.GetString(RenditionOrdinal);
                }

                if (JobReader.IsDBNull(attachmentOrdinal)) {
                    attachmentFile = null;
                }
                else {
                    attachmentFile = JobReader.GetString(attachmentOrdinal);
                }

                if (JobReader.IsDBNull(passThroughOrdinal)) {
                    passThroughFile = null;
                }
                else {
                    passThroughFile = JobReader.GetString(passThroughOrdinal);
                }

                TraceSource.TraceData(TraceEventType.Verbose, 10,
                    string.Format("OdinStack.Delete processing job having id '{0}'", idCol));
                // Null file names are passed through unchanged, and the cleaner receives every
                // file column even when it is empty.
                JobFileCleaner.DeleteJobFiles(idCol, JobFile, RenditionFile, attachmentFile, passThroughFile);
            }
        }

        /// <summary>
        /// Delete the stack's object record completely, in the database. This also removes the
        /// associated job and envelope records.
        /// </summary>
        /// <param name="dbLayer">The database access object (must be InTransaction, if specified).</param>
        /// <param name="alsoViaProcessLink">
        /// Defines that it is needed to delete also the jobs that are connected by ODIN_PROCESS.
        /// </param>
        /// <example>
        /// <code language="c#">
        ///    OdinStack stack = OdinPump.GetStack(filter);
        ///    This function is used to delete a stack and all associated envelopes and jobs.
        ///    If there are no envelopes for this stack, it will look for jobs that belong to
        ///    the stack envelopes and delete these.
        /// </code>
        /// </example>
        /// <seealso cref="OdinPump"/>
        public void Delete(DBAccess dbLayer, bool alsoViaProcessLink = false) {
            TraceSource.TraceData(TraceEventType.Verbose, 10, "OdinStack.Delete start");

            bool noDbLayer = false;
            DBAccess localDbLayer = null;

            try {
                if (dbLayer == null) {
                    noDbLayer = true;
                    localDbLayer = DBAccessFactory.CreateConcreteDataAccessObject(DbAlias);
                    localDbLayer.StartTransaction();
                }
                else {
                    localDbLayer = dbLayer;
                }

                // Deletion requires that the in-memory lock owner equals the current user. Call
                // LockStack (or load a row with ODS_LOCKBY set to this user) first, otherwise
                // nothing is deleted.
                if (LockBy != User) {
                    throw new InvalidOperationException(SR.ErrorStackNotLocked(fStackId));
                }

                OdinDbTaskContext context = new OdinDbTaskContext(ObjectDataRow, null, null);
                // Stack-delete subscribers run before any file or record is removed, so they still
                // see the full stack row.
                OnStackDelete(context);

                // Use a dbCommand to do Deletions : It is recommended to use DataTable/DataAdapter Deletions
                var tmpBuilder = new StringBuilder(localDbLayer.CommandParameterPrefix.ToString());
                tmpBuilder.Append("StackId");
                string stackParameter = tmpBuilder.ToString();
                // create a command/SQL statement to select all the jobs belonging to this stack
                var tmpSql = new StringBuilder("Select * from ODIN_JOB where ODJ_STACK_ID = ");
                tmpSql.Append(stackParameter);

                DbCommand dbCommand = localDbLayer.DBCommand;
                dbCommand.CommandText = tmpSql.ToString();
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Parameters.Clear();
                DbParameter prm = dbCommand.CreateParameter();
                prm.DbType = DbType.Int64;
                prm.Direction = ParameterDirection.Input;
                prm.ParameterName = stackParameter;
                prm.Value = StackId;
                dbCommand.Parameters.Add(prm);

                bool noJobsByStack = false;
                DbDataReader dataReader = null;
                OdinJobFileCleaner jobFileCleaner = new OdinJobFileCleaner();
                try {
                    // Jobs are first looked up directly by ODJ_STACK_ID. The envelope join is used
                    // only when that query returns no rows, and that choice also decides which
                    // delete statements run later.
                    dataReader = dbCommand.ExecuteReader(CommandBehavior.SingleResult);
                    // if no jobs were listed for the stack, we need to look for jobs in 
                    // the stack's envelopes and delete that instead.
                    if (!dataReader.HasRows) {
                        TraceSource.TraceData(TraceEventType.Verbose, 10,
                            "OdinStack.Delete stack contains no jobs -> look for jobs in envelopes of stack");
                        noJobsByStack = true;
                        tmpSql = new StringBuilder("Select * from ODIN_ENVELOPE Inner Join ODIN_JOB on ODE_ID = ODJ_ENV_ID where ODE_STACK_ID = ");
                        tmpSql.Append(stackParameter);
                        dbCommand.CommandText = tmpSql.ToString();

                        // The first reader is closed before the command is executed again, because
                        // the same command and connection are reused for the next reader.
                        dataReader.Close();
                        dataReader = dbCommand.ExecuteReader(CommandBehavior.SingleResult);
                    }

                    // Job files are removed row by row while the reader is open. Each row also
                    // raises the job-delete event with a context filled from that row.
                    DeleteJobFiles(dataReader, jobFileCleaner, context);

                    // Also delete jobs connected by PROCESS
                    if (noJobsByStack && alsoViaProcessLink) {
                        tmpSql = new StringBuilder("Select * from ODIN_ENVELOPE Inner Join ODIN_PROCESS on ODP_ENV_ID = ODE_ID Inner Join ODIN_JOB on ODJ_PROCESS_ID = ODP_ID where ODE_STACK_ID = ");
                        tmpSql.Append(stackParameter);
                        dbCommand.CommandText = tmpSql.ToString();

                        dataReader.Close();
                        dataReader = dbCommand.ExecuteReader(CommandBehavior.SingleResult);
                        DeleteJobFiles(dataReader, jobFileCleaner, context);
                    }
                }
                finally {
                    if (dataReader != null) {
                        dataReader.Close();
                        dataReader = null;
                    }
                    // Empty directories are cleaned up in the finally block, so this also runs
                    // when reading or file deletion throws part-way.
                    jobFileCleaner.DeleteEmptyDirectories();
                }

                // if there is a printstream, delete it too
                string psFile = PrintStream;
                if (!string.IsNullOrEmpty(psFile)) {
                    if (File.Exists(psFile)) {
                        File.Delete(psFile);
                    }

                    // The description file sits next to the print stream with the extension
                    // changed. For example, a print stream at x.aop has its description at x.dsc.
                    string descFile = Path.ChangeExtension(psFile, "dsc");
                    if (File.Exists(descFile)) {
                        File.Delete(descFile);
                    }

                    // remove the directory of the printstream
                    Directory.Delete(Path.GetDirectoryName(psFile), true);
                }

                // delete the stack record
                var tmpSql1 = new StringBuilder("Delete from ODIN_STACK Where ODS_ID = ");
                tmpSql1.Append(stackParameter);

                dbCommand = localDbLayer.DBCommand;
                dbCommand.CommandText = tmpSql1.ToString();
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Parameters.Clear();
                // The parameter created for the job select is reused here. Clear comes first so
                // that no parameter from the previous command remains on the command.
                dbCommand.Parameters.Add(prm);
                dbCommand.ExecuteNonQuery();

                // delete the Jobs of this stack's envelopes
                if (noJobsByStack) {
                    // Jobs are deleted through a subquery on ODIN_ENVELOPE, so this must run
                    // before the envelopes of the stack are deleted. Otherwise the subquery would
                    // find no envelope ids and the jobs would remain.
                    var tmpSqlA = new StringBuilder(@"Delete from ODIN_JOB Where ODJ_ENV_ID in (Select ODE_ID from ODIN_ENVELOPE WHERE ODE_STACK_ID = ");
                    tmpSqlA.Append(stackParameter);
                    tmpSqlA.Append(")");

                    dbCommand = localDbLayer.DBCommand;
                    dbCommand.CommandText = tmpSqlA.ToString();
                    dbCommand.CommandType = CommandType.Text;
                    dbCommand.Parameters.Clear();
                    dbCommand.Parameters.Add(prm);
                    dbCommand.ExecuteNonQuery();
                  
                    //
                    // Also delete jobs connected by PROCESS
                    //
                    if (alsoViaProcessLink) {
                        // Process-linked jobs are also found through the stack's envelopes, so
                        // this too must run before the envelope delete.
                        tmpSqlA = new StringBuilder(@"Delete from ODIN_JOB Where ODJ_PROCESS_ID in (Select ODP_ID from ODIN_PROCESS Where ODP_ENV_ID in (Select ODE_ID from ODIN_ENVELOPE WHERE ODE_STACK_ID = ");
                        tmpSqlA.Append(stackParameter);
                        tmpSqlA.Append("))");

                        dbCommand = localDbLayer.DBCommand;
                        dbCommand.CommandText = tmpSqlA.ToString();
                        dbCommand.CommandType = CommandType.Text;
                        dbCommand.Parameters.Clear();
                        dbCommand.Parameters.Add(prm);
                        dbCommand.ExecuteNonQuery();
                    }
                    //
                    // delete this stack's envelopes
                    //
                    var tmpSql2 = new StringBuilder(@"Delete from ODIN_ENVELOPE WHERE ODE_STACK_ID = ");
                    tmpSql2.Append(stackParameter);

                    dbCommand = localDbLayer.DBCommand;
                    dbCommand.CommandText = tmpSql2.ToString();
                    dbCommand.CommandType = CommandType.Text;
                    dbCommand.Parameters.Clear();
                    dbCommand.Parameters.Add(prm);
                    dbCommand.ExecuteNonQuery();
                }

                    // otherwise delete the jobs directly
                else {
                    // On the direct path only jobs carrying this stack id are deleted. Envelope
                    // rows are not touched here.
                    var tmpSql2 = new StringBuilder("Delete from ODIN_JOB Where ODJ_STACK_ID = ");
                    tmpSql2.Append(stackParameter);

                    dbCommand = localDbLayer.DBCommand;
                    dbCommand.CommandText = tmpSql2.ToString();
                    dbCommand.CommandType = CommandType.Text;
                    dbCommand.Parameters.Clear();
                    dbCommand.Parameters.Add(prm);
                    dbCommand.ExecuteNonQuery();
                }

                // The transaction is committed only when this method opened it. A caller-supplied
                // layer stays under the caller's control for commit and rollback.
                if (noDbLayer) {
                    localDbLayer.CommitTransaction();
                }
            }
            catch {
                // The rollback covers only the transaction this method started. With a
                // caller-supplied layer the exception propagates and the caller decides what to
                // do.
                if (localDbLayer != null && noDbLayer) {
                    localDbLayer.RollbackTransaction();
                }
                throw;
            }
            finally {
                if (localDbLayer != null && noDbLayer) {
                    localDbLayer.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills the Stack and Job portion of the OdinStackContext with the information from the Database datareader.
        /// </summary>
        /// <param name="dataReader">The data reader containing information about the jobs to be deleted.</param>
        /// <param name="context">The OdinStackContext object that represents the current context in a deletion operation.</param>
        protected void FillContextByJobReader(DbDataReader dataReader, OdinStackContext context) {
            var currentEnvelope = new OdinTextDataRow(OdinDataRowType.Envelope);
            var currentJob = new OdinTextDataRow(OdinDataRowType.Job);
            for (int i = 0; i < dataReader.FieldCount; i++) {
                string columnName = dataReader.GetName(i);
                // Columns are sorted into job and envelope data by their ODJ_ and ODE_ prefixes,
                // compared case-insensitively. Columns with other prefixes, such as ODP_ from the
                // process join, are dropped.
                if (columnName.StartsWith("ODJ_", StringComparison.InvariantCultureIgnoreCase)) {
                    // Values are stored as text, and a DBNull becomes an empty string through
                    // ToString.
                    currentJob.AddData(columnName, dataReader.GetValue(i).ToString());
                }
                else if (columnName.StartsWith("ODE_", StringComparison.InvariantCultureIgnoreCase)) {
                    currentEnvelope.AddData(columnName, dataReader.GetValue(i).ToString());
                }
            }
            
            // if we didn't read any data into the currentJob, set to null
            // this is so that OdinStackContext can tell what control we have over the job data.
            context.CurrentJob = (currentJob.Data.Count > 0) ? currentJob : null; 
            // The direct-by-stack query returns only ODJ_ columns, so in that case the envelope
            // stays null. Only the envelope join fills both the job and the envelope.
            context.CurrentEnvelope = (currentEnvelope.Data.Count > 0) ? currentEnvelope : null;
        }

        #endregion

        #region < Envelope's section >
        /// <summary>
        /// Loads an envelope into a VirtualDatabaseTable.
        /// </summary>
        public virtual int LoadEnvelopes() {
            return LoadEnvelopes(null);
        }

        /// <summary>
        /// Loads an envelope into a VirtualDatabaseTable.
        /// </summary>
        public virtual int LoadEnvelopes(DBAccess dbLayer) {
            OnEnvelopeDataChange();
            // The previous envelope table is disposed before it is replaced, because this instance
            // owns it.
            DisposeUtil.DisposeIfNotNull(EnvelopeDataTable);
            EnvelopeDataTable = LoadEnvelopesDataTable(dbLayer);

            // The count reflects the table that was just loaded.
            return EnvelopeCount;
        }

        /// <summary>
        /// Loads the envelope DataTable of this stack.
        /// </summary>
        /// <param name="dbLayer">The database access object (must be InTransaction, if specified).</param>
        /// <returns>The envelope DataTable (owner/creator is the caller).</returns>
        protected virtual VirtualDatabaseTable LoadEnvelopesDataTable(DBAccess dbLayer) {
            VirtualDatabaseTable envelopesDataTable;
            bool noDbLayer = false;
            DBAccess localDbLayer = null;

            try {
                if (dbLayer == null) {
                    noDbLayer = true;
                    localDbLayer = DBAccessFactory.CreateConcreteDataAccessObject(DbAlias);
                    // A transaction is started even for this read, so that it runs on the same
                    // footing as a caller-supplied layer.
                    localDbLayer.StartTransaction();
                }
                else {
                    localDbLayer = dbLayer;
                }

                envelopesDataTable = new VirtualDatabaseTable();
                envelopesDataTable.Initialize(localDbLayer, "odin", "ODIN_ENVELOPE");
                envelopesDataTable.SqlCommand = EnvelopeSelectStatement;
                envelopesDataTable.PrepareSql(true);
                envelopesDataTable.Open();

                if (envelopesDataTable == null) {
                    throw new InvalidOperationException(SR.ParamIsNull("EnvelopeDataTable"));
                }
                if (noDbLayer) {
                    localDbLayer.CommitTransaction();
                }
            }
            catch {
                if (localDbLayer != null && noDbLayer) {
                    localDbLayer.RollbackTransaction();
                }
                throw;
            }
            finally {
                if (localDbLayer != null && noDbLayer) {
                    localDbLayer.Dispose();
                }
            }
            // The caller owns the returned table and must dispose it.
            return envelopesDataTable;
        }

        /// <summary>
        /// Gets the envelope count for this stack.
        /// </summary>
        /// <value>
        /// The envelope count.
        /// </value>
        public virtual int EnvelopeCount {
            get {
                // Before any load, the count is 0 rather than an exception.
                return (EnvelopeDataTable == null) ? 0 : EnvelopeDataTable.Rows.Count;
            }
        }

        #endregion

        #region < Job's section >
        /// <summary>
        /// Gets the stack job's select info.
        /// </summary>
        /// <param name="foreignKey">The foreign key parameter.</param>
        /// <returns>Select statement without the WHERE clause ORDER BY.</returns>
        protected override string GetJobSelectInfo(out DBParameter foreignKey) {
            foreignKey = new DBParameter("Fk", "biginteger", "i");
            foreignKey.Value = StackId;

            // set up the SQL inquiry which returns all jobs that match to the current stack
            var select = string.Format("Select * from {0} where {1} = :Fk", 
                "ODIN_JOB", "ODJ_STACK_ID");
            // OdinDataRowType.Job.ToString() yields "Job", the same table name that
            // EnvelopeJobSelecteStatement passes as a literal. Both therefore read the same config
            // key.
            return GetStackObjectSqlStatement(OdinDataRowType.Job.ToString(), select);
        }

        /// <summary>
        /// Gets the envelope select statement.
        /// </summary>
        /// <returns>Get the select sql.</returns>
        protected string EnvelopeSelectStatement {
            get {
                // Legacy instances get no ordering from this property. Every constructor sets
                // CreatedForLegacyComponent to true, so the ordering by ODE_SEQ_IN_STACK applies
                // only after a caller sets the property to false.
                var orderBy = CreatedForLegacyComponent
                                  ? string.Empty
                                  : string.Format(" ORDER BY {0} ASC", "ODE_SEQ_IN_STACK");

                // set up the sql inquiry which returns an envelope data table of all envelopes in the current stack
                var select = string.Format("Select * from {0} where {1} = {2}{3}",
                    "ODIN_ENVELOPE",
                    "ODE_STACK_ID", 
                    StackId,
                    orderBy);
                return GetStackObjectSqlStatement(OdinDataRowType.Envelope.ToString(), select);
            }
        }

        /// <summary>
        /// Gets the envelope job selecte statement.
        /// </summary>
        /// <param name="envelopeId">The envelope Id.</param>
        /// <returns>Select sql.</returns>
        protected string EnvelopeJobSelecteStatement(long envelopeId) {
            // create a sql to select all the data of the envelope
            var select = string.Format("Select * from {0} where {1} = {2}",
                "ODIN_JOB", "ODJ_ENV_ID", envelopeId);
            return GetStackObjectSqlStatement("Job", select);
        }

        /// <summary>
        /// Gets the select statement plus the custom sql order by section, if defined.
        /// </summary>
        /// <param name="tableName">Name of the stack's table the section Select orderby is looking.</param>
        /// <param name="select">The parial select clause.</param>
        /// <returns>Complete select statement.</returns>
        /// <example>Given tablename = Jobs and fStackObjectSqlSection = Src-DE01, calling this method
        /// returns the value of Src-DE01.Jobs_OrderBy value in the application config file.
        /// </example>
        protected virtual string GetStackObjectSqlStatement(string tableName, string select) {
            // The section comes from the stack row's ODS_STACKOBJECTSQL column. An empty value
            // falls back to "Default".
            string section = StackObjectSql;
            // if request section is not defined, then assigned to default sql section
            if (string.IsNullOrEmpty(section)) {
                section = "Default";
            }            

            // get the orderby clause from config file.
            string orderBy = GetStackObjectOrderBy(tableName, section);

            // if stackobjectsql key is empty in the stack table, then return the default select statement.
            if (string.IsNullOrEmpty(orderBy)) {
                // if stackobjectsql key is empty in this instance or in the stack table or in the config file, then return the default select statement.
                if (string.Compare(section, "Default", true, CultureInfo.InvariantCulture) == 0) {
                    Trace.TraceInformation(SR.TraceInfoStackObjectSQLIgnore("OdinStackObjectSql"));
                    return select;
                }

                Trace.TraceInformation(SR.TraceInfoStackObjectSQLValueNotFoundDefault(section + "." + tableName + "_OrderBy", "OdinStackObjectSql"));

                // reference to the default sql config section.
                orderBy = GetStackObjectOrderBy(tableName, "Default");

                // if odinstackobject=default is not available in the app config, then return the default select statement without orderby.
                if (string.IsNullOrEmpty(orderBy)) {
                    Trace.TraceInformation(SR.TraceInfoStackObjectSQLIgnore("OdinStackObjectSql"));
                    return select;
                }
            }
            // For example, a select of "Select * from ODIN_JOB where ODJ_ENV_ID = 5" with the
            // entry "ODJ_MAILPACK_ID desc" yields "Select * from ODIN_JOB where ODJ_ENV_ID = 5
            // Order By ODJ_MAILPACK_ID desc".
            return string.Format("{0} Order By {1}", select, orderBy);
        }

        /// <summary>
        /// Gets the stack object order by.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="section">The section.</param>
        /// <returns>Stack object OrderBy section.</returns>
        protected virtual string GetStackObjectOrderBy(string tableName, string section) {
            string orderBy = string.Empty;
            // For example, section "Src-DE01" and table "Job" give the key "Src-DE01.Job_OrderBy".
            string key = string.Format("{0}.{1}_OrderBy", section, tableName);

            // A null dictionary counts as "no entry", and the method then returns an empty string.
            if (fStackObjectSqlDictionary != null) {
                // The keys are scanned linearly so the match ignores case, whatever comparer the
                // dictionary was built with. The first key that matches wins.
                foreach (string name in fStackObjectSqlDictionary.Keys) {
                    if (string.Compare(name, key, true, CultureInfo.InvariantCulture) == 0) {
                        orderBy = fStackObjectSqlDictionary[name];
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(orderBy)) {
                Trace.TraceInformation(SR.TraceInfoStackObjectSQLValueNotFound(key, "OdinStackObjectSql"));
            }
            return orderBy;
        }

        /// <summary>
        /// Loads (refreshes) the contents of the job table based on the envelope currently selected in the
        /// envelope table.
        /// </summary>
        /// <returns>The number of jobs in the loaded job table.</returns>
        /// <exception cref="InvalidOperationException">Unable to load the envelope jobs.</exception>
        public virtual int LoadEnvelopeJobs() {
            // The envelope table must be loaded first, because the current row of that table
            // selects the envelope.
            if (fEnvelopeDataTable == null) {
                throw new InvalidOperationException(SR.ErrorLoadEnvelopeJobs);
            }

            // Record().CurrentRow know the current cursor position
            DataRow currentRow = fEnvelopeDataTable.CurrentRow;
            if (currentRow != null) {
                long currentEnvelopeId = Convert.ToInt64(currentRow["ODE_ID"]);
                return LoadEnvelopeJobs(null, currentEnvelopeId);
            }
            // When the table has no current row, nothing is loaded and 0 is returned.
            return 0;
        }

        /// <summary>
        /// Loads (refreshes) the contents of the job table based on the envelope currently selected in the
        /// envelope table.
        /// </summary>
        /// <param name="envelopeId">Envelope Id.</param>
        /// <returns>The number of jobs in the loaded job table.</returns>
        /// <exception cref="ArgumentNullException">
        /// The specified parameter is <b>null</b> or <b>empty</b> .
        /// </exception>
        public virtual int LoadEnvelopeJobs(long envelopeId) {
            return LoadEnvelopeJobs(null, envelopeId);
        }

        /// <summary>
        /// Loads (refreshes) the contents of the job table based on the envelope currently selected in the
        /// envelope table.
        /// </summary>
        /// <param name="envelopeId">Envelope Id.</param>
        /// <returns>The number of jobs in the loaded job table.</returns>
        /// <exception cref="ArgumentNullException">
        /// The specified parameter is <b>null</b> or <b>empty</b> .
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The specified envelope id is invalid.
        /// </exception>
        public virtual int LoadEnvelopeJobs(string envelopeId) {
            // A null or empty id throws ArgumentNullException. Text that is not an integer throws
            // ArgumentException.
            if (string.IsNullOrEmpty(envelopeId)) {
                throw new ArgumentNullException("envelopeId");
            }

            long ivEnvelopeId;
            if (!long.TryParse(envelopeId, out ivEnvelopeId)) {
                throw new ArgumentException(SR.ErrorInvalidEnvelopeId(envelopeId), "envelopeId");
            }

            return LoadEnvelopeJobs(ivEnvelopeId);
        }

        /// <summary>
        /// Gets the envelope data row based on the given envelope Id.
        /// </summary>
        /// <param name="envelopeId">Envelope Id.</param>
        /// <returns>The envelope DataRow.</returns>
        /// <exception cref="InvalidOperationException">
        /// Envelope datatable is not loaded.
        /// </exception>
        public virtual EnvelopeDataRow GetEnvelopeRow(long envelopeId) {
            // The id is formatted with the invariant culture, so the filter expression receives
            // plain digits.
            return GetEnvelopeRow(envelopeId.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets the envelope data row based on the given envelope Id.
        /// </summary>
        /// <param name="envelopeId">Envelope Id of type string.</param>
        /// <returns>The envelope row.</returns>
        /// <exception cref="InvalidOperationException">
        /// Envelope datatable is not loaded.
        /// </exception>
        public virtual EnvelopeDataRow GetEnvelopeRow(string envelopeId) {
            if (EnvelopeDataTable == null) {
                throw new InvalidOperationException(SR.ErrorStackHasNoEnvelopes(StackId));
            }

            // get the row that falls within the filter criteria.
            string searchExp = string.Format("{0}={1}", "ODE_ID", envelopeId);

            var rows = EnvelopeDataTable.Select(searchExp);
            if (rows.Length == 0) {
                throw new InvalidOperationException(SR.ErrorStackEnvelopeNotFound(envelopeId, StackId));
            }

            // if we get this far, we can assume we found the record.
            var dataRow = new EnvelopeDataRow(rows[0]);
            return dataRow;
        }

        /// <summary>
        /// Gets the envelope data row based on the given zero based integer index.
        /// </summary>
        /// <param name="rowIndex">Row index.</param>
        /// <returns>The envelope DataRow.</returns>
        /// <exception cref="InvalidOperationException">
        /// Envelope datatable is not loaded.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// rowIndex is outside the bounds of the datatable.
        /// </exception>
        public virtual EnvelopeDataRow GetEnvelopeRow(int rowIndex) {
            if (EnvelopeDataTable == null) {
                throw new InvalidOperationException(SR.ParamIsNull("EnvelopeDataTable"));
            }
            // Valid indexes run from 0 to Rows.Count - 1.
            if (rowIndex < 0 || rowIndex >= EnvelopeDataTable.Rows.Count) {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            // get the row that is passed in
            var dataRow = new EnvelopeDataRow(EnvelopeDataTable.Rows[rowIndex]);
            return dataRow;
        }

        /// <summary>
        /// Gets or sets the envelope id of the jobs.
        /// </summary>
        /// <value>Envelope id of the jobs.</value>
        public long EnvelopeIdOfJobs {
            get {
                return fEnvelopeIdOfJobs;
            }

            set {
                fEnvelopeIdOfJobs = value;
            }
        }

        /// <summary>
        /// return to the current envelope ID
        /// </summary>
        public long CurrentEnvelopeId {
            get {
                // -1 means that no envelope table is loaded or that it has no current row.
                long id = -1;
                if (EnvelopeDataTable != null) {
                    if (EnvelopeDataTable.CurrentRow != null) {
                        id = Convert.ToInt64(EnvelopeDataTable.CurrentRow["ODE_ID"]);
                    }
                }
                return id;
            }
        }

        /// <summary>
        /// Gets or sets the stack object sql dictionary.
        /// </summary>
        /// <value>Custom sql key.</value>
        public Dictionary<string, string> StackObjectSqlDictionary {
            get {
                return fStackObjectSqlDictionary;
            }

            set {
                fStackObjectSqlDictionary = value;
            }
        }

        /// <summary>
        /// Loads the envelope jobs (refreshes) into this stack instance with the specified database layer.
        /// </summary>
        /// <param name="dbLayer">The database access layer object.</param>
        /// <param name="envelopeId">The envelope id.</param>
        /// <returns>Number of jobs in the loaded table.</returns>
        /// <exception cref="InvalidOperationException">No jobs found in the loaded table.</exception>
        public virtual int LoadEnvelopeJobs(DBAccess dbLayer, long envelopeId) {
            // A cache hit returns the count of the job table already loaded, without a database
            // round trip. The field holds -1 whenever the job table is not tied to a single
            // envelope, so a real envelope id never matches that state.
            if (fEnvelopeIdOfJobs == envelopeId) {
                return JobCount;
            }

            // Subscribers are notified before the job table is swapped, while the old table is
            // still reachable through the property.
            OnJobDataChange();
            // The previous job table is disposed before it is replaced because this instance owns
            // it.
            DisposeUtil.DisposeIfNotNull(JobDataTable);
            JobDataTable = LoadEnvelopeJobDataTable(dbLayer, envelopeId);
            // The cached envelope id is recorded only after the load has succeeded, so a failed
            // load never marks the envelope as cached.
            fEnvelopeIdOfJobs = envelopeId;
            return JobCount;
        }

        /// <summary>
        /// Loads the envelope job DataTable.
        /// </summary>
        /// <param name="dbLayer">The database access object (must be InTransaction, if specified).</param>
        /// <param name="envelopeId">The envelope id.</param>
        /// <returns>The envelope job's datatable.</returns>
        protected virtual VirtualDatabaseTable LoadEnvelopeJobDataTable(DBAccess dbLayer, long envelopeId) {
            VirtualDatabaseTable jobDataTable = null;
            bool noDbLayer = false;
            DBAccess localDbLayer = null;
            try {
                if (dbLayer == null) {
                    noDbLayer = true;
                    localDbLayer = DBAccessFactory.CreateConcreteDataAccessObject(DbAlias);
                    localDbLayer.StartTransaction();
                }
                else {
                    localDbLayer = dbLayer;
                }

                // The caller owns the returned table and must dispose it.
                jobDataTable = new VirtualDatabaseTable();
                jobDataTable.Initialize(localDbLayer, "odin", "ODIN_JOB");
                jobDataTable.SqlCommand = EnvelopeJobSelecteStatement(envelopeId);
                jobDataTable.PrepareSql(true);
                jobDataTable.Open();
                // The cursor is positioned on the first job before the table is returned.
                jobDataTable.First();

                if (jobDataTable == null) {
                    throw new InvalidOperationException(SR.ParamIsNull("jobDataTable"));
                }

                if (noDbLayer) {
                    localDbLayer.CommitTransaction();
                }
            }
            catch {
                if (localDbLayer != null && noDbLayer) {
                    localDbLayer.RollbackTransaction();
                }
                throw;
            }
            finally {
                if (localDbLayer != null && noDbLayer) {
                    localDbLayer.Dispose();
                }
            }
            return jobDataTable;
        }
        #endregion

        #region < Retry section >

        /// <summary>
        /// Appends a new stack message to the existing one.
        /// </summary>
        /// <param name="message">New stack message.</param>
        /// <returns>Extended message.</returns>
        public string AddStackMessage(string message) {
            // When there is no existing text, the new message is returned on its own.
            if (string.IsNullOrEmpty(MessageText)) {
                return message;
            }
            // The new message comes first. For example, "B" added to an existing "A" gives "B /
            // A".
            return string.Format("{0} / {1}", message, MessageText);
        }
        #endregion
        #endregion


        #region < Implementing IDispoable >

        /// <summary>
        /// Disposes any unmanaged resources.
        /// </summary>
        /// <param name="disposing">
        /// True to dispose ALL resources(both managed and unmanaged);
        /// False to dispose ONLY unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing) {
            // Tables and base resources are released only on an explicit Dispose, not when called
            // from a finalizer.
            if (disposing) {
                DisposeUtil.DisposeIfNotNull(fEnvelopeDataTable);
                DisposeUtil.DisposeIfNotNull(JobDataTable);
                base.Dispose(disposing);
            }
        }
        #endregion


        #region < JobDataChange Event >
        /// <summary>
        /// See <see cref="JobDataChangedEventHandler"/> for details.
        /// </summary>
        public event JobDataChangedEventHandler JobDataChange;

        /// <summary>
        /// Raises the <see cref="JobDataChange"/> event.
        /// </summary>
        protected void OnJobDataChange() {
            if (JobDataChange != null) {
                // The handler field is read twice, so a subscriber removed between the check and
                // the call can still leave the field null.
                JobDataChange(this, new EventArgs());
            }
        }
        #endregion < JobDataChange Event >


        #region < EnvelopeDataChange Event >
        /// <summary>
        /// See <see cref="EnvelopeDataChangedEventHandler"/> for details.
        /// </summary>
        public event EnvelopeDataChangedEventHandler EnvelopeDataChange;

        /// <summary>
        /// Raises the <see cref="EnvelopeDataChange"/> event.
        /// </summary>
        protected void OnEnvelopeDataChange() {
            if (EnvelopeDataChange != null) {
                EnvelopeDataChange(this, new EventArgs());
            }
        }
        #endregion < EnvelopeDataChange Event >


        #region < StackDelete Event >
        /// <summary>
        /// See <see cref="StackDeleteEventHandler"/> for details.
        /// </summary>
        public event StackDeleteEventHandler StackDelete;

        /// <summary>
        /// Raises the <see cref="StackDelete"/> event.
        /// </summary>
        /// <param name="context">The context in which the deletion is being carried out.</param>
        protected void OnStackDelete(IOdinDbTaskContext context) {
            if (StackDelete != null) {
                StackDelete(this, new DeleteEventArgs(context));
            }
        }
        #endregion < StackDelete Event >


        #region < JobDelete Event >
        /// <summary>
        /// See <see cref="JobDeleteEventHandler"/> for details.
        /// </summary>
        public event JobDeleteEventHandler JobDelete;

        /// <summary>
        /// Raises the <see cref="JobDelete"/> event.
        /// </summary>
        /// <param name="context">The context in which the deletion is being carried out.</param>
        protected void OnJobDelete(IOdinDbTaskContext context) {
            if (JobDelete != null) {
                JobDelete(this, new DeleteEventArgs(context));
            }
        }
        #endregion < JobDelete Event >

        /// <summary>
        /// Gets the type of the data row.
        /// </summary>
        /// <value>Type of the data row.</value>
        public override OdinDataRowType DataType {
            get {
                return OdinDataRowType.Stack;
            }
        }

        /// <summary>
        /// Creates the OdinStackJobEnumerator attached to this instance of OdinStack.
        /// </summary>
        /// <returns>A OdinStackJobEnumerator for this instance.</returns>
        public OdinStackJobEnumerator GetJobEnumerator() {
            return new OdinStackJobEnumerator(this);
        }

        /// <summary>
        /// Creates the OdinStackEnvelopeEnumerator attached to this instance of OdinStack.
        /// </summary>
        /// <returns>A OdinStackEnvelopeEnumerator for this instance.</returns>
        public OdinStackEnvelopeEnumerator GetEnvelopeEnumerator() {
            return new OdinStackEnvelopeEnumerator(this);
        }
    }
}
