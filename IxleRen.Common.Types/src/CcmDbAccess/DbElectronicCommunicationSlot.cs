/*
 * Maps one row of E_COMMUNICATION_SLOT to an object and back. DbName holds the table, sequence and
 * column names. CreateInsertColumns and CreateUpdateColumns both fill their column list through
 * AddColumns, and FillRecordData reads a row back with the DbBom readers. Through
 * IDbBomReferencing the class names the column that ties a slot to its DbElectronicCommunication
 * and the column that orders slots within it.
 */
using System.Data;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Types.CcmDbAccess
{
    /// <summary>
    /// Represents the E_COMMUNICATION_SLOT table: one slot of an electronic communication
    /// </summary>
    public class DbElectronicCommunicationSlot : DbBom, IDbBomReferencing<DbElectronicCommunication>
    {
        /// <summary>
        /// Table and key names come from DbName, so the constants and these overrides share one
        /// source.
        /// </summary>
        public override string DatabaseTableName => DbName.TableName;

        #region E_COMMUNICATION_SLOT table
        /// <summary>
        /// Every database name of the row is kept here; the mapping methods below refer only to
        /// these constants.
        /// </summary>
        public static class DbName
        {
            public const string TableName = "E_COMMUNICATION_SLOT";
            public const string OraSequenceName = "E_COMMUNICATION_SLOT_SEQ";
            public const string GetIdFunctionName = "GET_ECS_ID";

            public const string Id = "ECS_ID";
            public const string CommunicationId = "ECS_COMMUNICATION_ID";
            public const string SequenceNumber = "ECS_SEQUENCE_NUMBER";
            public const string SlotName = "ECS_SLOT_NAME";
            public const string SlotType = "ECS_SLOT_TYPE";
            public const string CorrespondenceType = "ECS_CORRESPONDENCE_TYPE";
            public const string Archive = "ECS_ARCHIVE";
            public const string Disposable = "ECS_DISPOSABLE";
            public const string Overlay = "ECS_OVERLAY";
            public const string CommunicationCoverLetter = "ECS_COMMUNICATION_COVER_LETTER";
        }

        public override string DatabasePrimaryKeyColumnName => DbName.Id;

        /// <summary>
        /// Keys come from the slot's own sequence, not the one the communications use.
        /// </summary>
        public override string OraSequenceName => DbName.OraSequenceName;

        public long CommunicationId { get; set; }

        public int SequenceNumber { get; set; }

        public string SlotName { get; set; }

        public string SlotType { get; set; }

        public string CorrespondenceType { get; set; }

        public bool Archive { get; set; }

        public bool Disposable { get; set; }

        public string Overlay { get; set; }

        public bool CommunicationCoverLetter { get; set; }

        public override DbColumnInfoCollection CreateInsertColumns()
        {
            var dbColumnInfoCollection = new DbColumnInfoCollection();
            // true adds the key column, which only an insert writes.
            AddColumns(dbColumnInfoCollection, true);
            return dbColumnInfoCollection;
        }

        public override DbColumnInfoCollection CreateUpdateColumns()
        {
            var dbColumnInfoCollection = new DbColumnInfoCollection();
            // false leaves the key out, so the column list of an update never contains ECS_ID.
            AddColumns(dbColumnInfoCollection, false);
            return dbColumnInfoCollection;
        }

        private void AddColumns(DbColumnInfoCollection dbColumnInfoCollection, bool forInsert)
        {
            dbColumnInfoCollection.AddColumnInfo(DbName.CommunicationId, CommunicationId);
            dbColumnInfoCollection.AddColumnInfo(DbName.SequenceNumber, SequenceNumber);
            dbColumnInfoCollection.AddColumnInfo(DbName.SlotName, SlotName);
            dbColumnInfoCollection.AddColumnInfo(DbName.SlotType, SlotType);
            dbColumnInfoCollection.AddColumnInfo(DbName.CorrespondenceType, CorrespondenceType);
            // Flags are written as "Y" or "N" through ConvertBooleanToChar, and FillRecordData
            // reads them back with InterpretAsBoolean.
            dbColumnInfoCollection.AddColumnInfo(DbName.Archive, ConvertBooleanToChar(Archive));
            dbColumnInfoCollection.AddColumnInfo(DbName.Disposable, ConvertBooleanToChar(Disposable));
            // Overlay may be null; it is the only column FillRecordData reads as optional.
            dbColumnInfoCollection.AddColumnInfo(DbName.Overlay, Overlay);
            dbColumnInfoCollection.AddColumnInfo(DbName.CommunicationCoverLetter, ConvertBooleanToChar(CommunicationCoverLetter));
            if (forInsert)
            {
                // The key goes last, after the nine data columns, and only on insert.
                dbColumnInfoCollection.AddColumnInfo(DbName.Id, Id);
            }
        }

        public override void FillRecordData(IDataRecord reader)
        {
            // Each reader method is passed as the getter and is called with the column's ordinal
            // only after the null check. A null in any mandatory column throws
            // InvalidOperationException naming that column.
            Id = GetMandatoryValueFromReader(reader, DbName.Id, reader.GetInt64);
            CommunicationId = GetMandatoryValueFromReader(reader, DbName.CommunicationId, reader.GetInt64);
            SequenceNumber = GetMandatoryValueFromReader(reader, DbName.SequenceNumber, reader.GetInt32);
            SlotName = GetMandatoryValueFromReader(reader, DbName.SlotName, reader.GetString);
            SlotType = GetMandatoryValueFromReader(reader, DbName.SlotType, reader.GetString);
            CorrespondenceType = GetMandatoryValueFromReader(reader, DbName.CorrespondenceType, reader.GetString);
            // A flag other than the ones ConvertBooleanToChar writes reads as false, the default.
            Archive = InterpretAsBoolean(GetMandatoryValueFromReader(reader, DbName.Archive, reader.GetString));
            Disposable = InterpretAsBoolean(GetMandatoryValueFromReader(reader, DbName.Disposable, reader.GetString));
            Overlay = GetOptionalClassValueFromReader(reader, DbName.Overlay, reader.GetString);
            CommunicationCoverLetter = InterpretAsBoolean(GetMandatoryValueFromReader(reader, DbName.CommunicationCoverLetter, reader.GetString));
        }

        #endregion
        /// <summary>
        /// Slots are tied to their electronic communication through this column and ordered by
        /// their sequence number.
        /// </summary>
        string IDbBomReferencing<DbElectronicCommunication>.ReferenceColumn => DbName.CommunicationId;

        /// <summary>
        /// Both members are explicit implementations, so they can be reached only through an
        /// IDbBomReferencing&lt;DbElectronicCommunication&gt; reference, not on the class itself.
        /// </summary>
        string IDbBomReferencing<DbElectronicCommunication>.SequenceColumn => DbName.SequenceNumber;
    }
}
