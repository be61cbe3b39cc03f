/*
 * Maps one row of PRINT_COMM_DOC, a numbered document slot belonging to a print communication, to
 * an object and back. Insert and update columns are built by the shared AddColumns and differ only
 * in the primary key. FillRecordData reads the row back. Boolean flags are written as characters
 * through ConvertBooleanToChar and turned back into booleans with InterpretAsBoolean. Through
 * IDbBomReferencing, rows hang under a DbPrintCommunication and are ordered by their sequence
 * number.
 */
using System.Data;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Types.CcmDbAccess
{
    /// <summary>
    /// Represents the PRINT_COMM_DOC table
    /// </summary>
    public class DbPrintCommunicationDocument : DbBom, IDbBomReferencing<DbPrintCommunication>
    {
        public override string DatabaseTableName => "PRINT_COMM_DOC";

        #region PRINT_COMM_DOC table
        public static class DbName
        {
            public const string TableName = "PRINT_COMM_DOC";
            /// <summary>
            /// These two constants name database objects rather than columns. OraSequenceName is
            /// handed to the base class through the override below.
            /// </summary>
            public const string OraSequenceName = "PRINT_COMM_DOC_SEQ";
            public const string GetIdFunctionName = "GET_PCD_ID";

            public const string Id = "PCD_ID";
            public const string CommunicationId = "PCD_COMMUNICATION_ID";
            public const string SequenceNumber = "PCD_SEQUENCE_NUMBER";
            public const string SlotName = "PCD_SLOT_NAME";
            public const string SlotType = "PCD_SLOT_TYPE";
            public const string CorrespondenceType = "PCD_CORRESPONDENCE_TYPE";
            public const string Archive = "PCD_ARCHIVE";
            public const string Disposable = "PCD_DISPOSABLE";
            public const string Overlay = "PCD_OVERLAY";
        }

        public override string DatabasePrimaryKeyColumnName => DbName.Id;

        public override string OraSequenceName => DbName.OraSequenceName;

        /// <summary>
        /// This is the key of the parent print communication. The same column is declared as the
        /// ReferenceColumn at the end of the class.
        /// </summary>
        public long CommunicationId { get; set; }

        /// <summary>
        /// This number orders the documents within one communication and is declared as the
        /// SequenceColumn.
        /// </summary>
        public int SequenceNumber { get; set; }

        public string SlotName { get; set; }

        public string SlotType { get; set; }

        public string CorrespondenceType { get; set; }

        /// <summary>
        /// Archive and Disposable are booleans in memory but character columns in the table.
        /// </summary>
        public bool Archive { get; set; }

        public bool Disposable { get; set; }

        public string Overlay { get; set; }

        /// <summary>
        /// Prepares an object with the columns to insert for this object
        /// </summary>
        public override DbColumnInfoCollection CreateInsertColumns()
        {
            var dbColumnInfoCollection = new DbColumnInfoCollection();
            AddColumns(dbColumnInfoCollection, true);
            return dbColumnInfoCollection;
        }

        /// <summary>
        /// Prepares an object with the columns to update for this object
        /// </summary>
        public override DbColumnInfoCollection CreateUpdateColumns()
        {
            var dbColumnInfoCollection = new DbColumnInfoCollection();
            AddColumns(dbColumnInfoCollection, false);
            return dbColumnInfoCollection;
        }

        /// <summary>
        /// Apart from the key, every column is written on both insert and update, so an update also
        /// rewrites CommunicationId and SequenceNumber from the object.
        /// </summary>
        private void AddColumns(DbColumnInfoCollection dbColumnInfoCollection, bool forInsert)
        {
            dbColumnInfoCollection.AddColumnInfo(DbName.CommunicationId, CommunicationId);
            dbColumnInfoCollection.AddColumnInfo(DbName.SequenceNumber, SequenceNumber);
            dbColumnInfoCollection.AddColumnInfo(DbName.SlotName, SlotName);
            dbColumnInfoCollection.AddColumnInfo(DbName.SlotType, SlotType);
            dbColumnInfoCollection.AddColumnInfo(DbName.CorrespondenceType, CorrespondenceType);
            // Flags are stored via ConvertBooleanToChar and read back as strings through
            // InterpretAsBoolean. A stored value round-trips only if InterpretAsBoolean recognises
            // what ConvertBooleanToChar produced.
            dbColumnInfoCollection.AddColumnInfo(DbName.Archive, ConvertBooleanToChar(Archive));
            dbColumnInfoCollection.AddColumnInfo(DbName.Disposable, ConvertBooleanToChar(Disposable));
            dbColumnInfoCollection.AddColumnInfo(DbName.Overlay, Overlay);
            if (forInsert)
            {
                dbColumnInfoCollection.AddColumnInfo(DbName.Id, Id);
            }
        }

        /// <summary>
        /// Fills the object data with the information in the IDataRecord
        /// </summary>
        /// <param name="reader">The IDataRecord</param>
        public override void FillRecordData(IDataRecord reader)
        {
            // Overlay is the only column read as optional. A null in any other column goes through
            // the mandatory helper.
            Id = GetMandatoryValueFromReader(reader, DbName.Id, reader.GetInt64);
            CommunicationId = GetMandatoryValueFromReader(reader, DbName.CommunicationId, reader.GetInt64);
            SequenceNumber = GetMandatoryValueFromReader(reader, DbName.SequenceNumber, reader.GetInt32);
            SlotName = GetMandatoryValueFromReader(reader, DbName.SlotName, reader.GetString);
            SlotType = GetMandatoryValueFromReader(reader, DbName.SlotType, reader.GetString);
            CorrespondenceType = GetMandatoryValueFromReader(reader, DbName.CorrespondenceType, reader.GetString);
            // The flag is read as a string rather than a boolean because the column holds a
            // character code.
            Archive = InterpretAsBoolean(GetMandatoryValueFromReader(reader, DbName.Archive, reader.GetString));
            Disposable = InterpretAsBoolean(GetMandatoryValueFromReader(reader, DbName.Disposable, reader.GetString));
            Overlay = GetOptionalClassValueFromReader(reader, DbName.Overlay, reader.GetString);
        }

        #endregion
        /// <summary>
        /// Documents reference their DbPrintCommunication through PCD_COMMUNICATION_ID and are
        /// ordered by PCD_SEQUENCE_NUMBER.
        /// </summary>
        string IDbBomReferencing<DbPrintCommunication>.ReferenceColumn => DbName.CommunicationId;
        string IDbBomReferencing<DbPrintCommunication>.SequenceColumn => DbName.SequenceNumber;
    }
}
