/*
 * Maps one row of the PRINT_COMMUNICATION table to an object and back. The nested DbName constants
 * hold the column names. The overriding properties hand the shared status, key and timestamp
 * column names to the DbCommunication base. CreateInsertColumns and CreateUpdateColumns both
 * delegate to AddColumns, which builds the name/value list written to the table, and
 * FillRecordData reverses this by copying a data record into the properties. Through
 * IDbBomReferencing the row is tied to its parent DbRegisteredCorrespondance by the
 * PC_REG_CORRESPONDENCE_ID column.
 */
using System;
using System.Data;

using IxleRen.Common.Utils;

namespace IxleRen.Common.Types.CcmDbAccess
{
    public class DbPrintCommunication : DbCommunication, IDbBomReferencing<DbRegisteredCorrespondance>
    {
        /// <summary>
        /// AddColumns, FillRecordData and the overriding properties take their names from these
        /// constants, so renaming a column in the table means changing its constant here.
        /// </summary>
        public static class DbName
        {
            public const string TableName = "PRINT_COMMUNICATION";
            public const string Id = "PC_ID";
            public const string Status = "PC_STATUS";
            public const string RequestId = "PC_REQUEST_ID";
            public const string RegCorrespondenceId = "PC_REG_CORRESPONDENCE_ID";
            public const string Label = "PC_LABEL";
            public const string ChannelOid = "PC_CHANNEL_OID";
            public const string ChannelName = "PC_CHANNEL_NAME";
            public const string Brand = "PC_BRAND";
            public const string RecipientType = "PC_RECIPIENT_TYPE";
            public const string Sender = "PC_SENDER";
            public const string Recipient = "PC_RECIPIENT";
            public const string OrganisationalMetadata = "PC_ORGANISATIONAL_METADATA";
            public const string CreateAt = "PC_CREATE_AT";
            public const string StartAt = "PC_START_AT";
            public const string FinishAt = "PC_FINISH_AT";
            public const string ErrorAt = "PC_ERROR_AT";
            public const string ErrorMessage = "PC_ERROR_MESSAGE";
            public const string AbandonedAt = "PC_ABANDONED_AT";
            public const string TmpPageCount = "TMP_PC_PAGE_COUNT";
        }

        /// <summary>
        /// These overrides pass the status, key and timestamp column names to the DbCommunication
        /// base, so its shared logic addresses this table's PC_ columns rather than another
        /// table's.
        /// </summary>
        public override string DatabaseTableName { get { return DbName.TableName; } }

        public override string DatabasePrimaryKeyColumnName { get { return DbName.Id; } }

        public override string DatabaseStatusColumnName { get { return DbName.Status; } }

        public override string DatabaseCreateAtColumnName { get { return DbName.CreateAt; } }

        public override string DatabaseStartAtColumnName { get { return DbName.StartAt; } }

        public override string DatabaseFinishAtColumnName { get { return DbName.FinishAt; } }

        public override string DatabaseErrorMessageColumnName { get { return DbName.ErrorMessage; } }

        public override string DatabaseErrorAtColumnName { get { return DbName.ErrorAt; } }

        public override string DatabaseAbandonedAtColumnName { get { return DbName.AbandonedAt; } }


        public string ChannelOid { get; set; }

        public string ChannelName { get; set; }

        public string Brand { get; set; }

        public string RecipientType { get; set; }

        public string Sender { get; set; }

        public string Recipient { get; set; }

        public string OrganisationalMetadata { get; set; }

        /// <summary>
        /// Builds the values for a new row: the same list as an update plus the primary key and a
        /// creation time.
        /// </summary>
        public override DbColumnInfoCollection CreateInsertColumns()
        {
            var result = new DbColumnInfoCollection();
            AddColumns(result, true);
            return result;
        }

        /// <summary>
        /// Builds the values for changing an existing row; Id and PC_CREATE_AT are left out, so an
        /// update never rewrites the key or the creation time.
        /// </summary>
        public override DbColumnInfoCollection CreateUpdateColumns()
        {
            var result = new DbColumnInfoCollection();
            AddColumns(result, false);
            return result;
        }

        /// <summary>
        /// Fills the collection in one fixed order shared by insert and update; forInsert only adds
        /// the key and creation columns in the middle. Status is written as the enum's int value,
        /// e.g. an ItemStatus member with value 2 goes in as 2.
        /// </summary>
        private void AddColumns(DbColumnInfoCollection dbColumnInfoCollection, bool forInsert)
        {
            dbColumnInfoCollection.AddColumnInfo(DbName.Status, (int)ItemStatus);
            dbColumnInfoCollection.AddColumnInfo(DbName.RequestId, RequestId);
            dbColumnInfoCollection.AddColumnInfo(DbName.RegCorrespondenceId, RegCorrespondenceId);
            dbColumnInfoCollection.AddColumnInfo(DbName.Label, Label);
            dbColumnInfoCollection.AddColumnInfo(DbName.ChannelOid, ChannelOid);
            dbColumnInfoCollection.AddColumnInfo(DbName.ChannelName, ChannelName);
            dbColumnInfoCollection.AddColumnInfo(DbName.Brand, Brand);
            dbColumnInfoCollection.AddColumnInfo(DbName.RecipientType, RecipientType);
            dbColumnInfoCollection.AddColumnInfo(DbName.Sender, Sender);
            dbColumnInfoCollection.AddColumnInfo(DbName.Recipient, Recipient);
            dbColumnInfoCollection.AddColumnInfo(DbName.OrganisationalMetadata, OrganisationalMetadata);
            if (forInsert)
            {
                dbColumnInfoCollection.AddColumnInfo(DbName.Id, Id);
                // The creation time comes from the clock at the moment the columns are built, not
                // from the CreateAt property, so the in-memory CreateAt stays as it was until the
                // row is read back through FillRecordData.
                dbColumnInfoCollection.AddColumnInfo(DbName.CreateAt, DateTime.UtcNow);
            }
            dbColumnInfoCollection.AddColumnInfo(DbName.StartAt, StartAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.FinishAt, FinishAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.ErrorMessage, ErrorMessage);
            dbColumnInfoCollection.AddColumnInfo(DbName.ErrorAt, ErrorAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.AbandonedAt, AbandonedAt);
        }

        /// <summary>
        /// Copies one data record into the properties. Each column goes through either a mandatory
        /// or an optional helper, so a column whose nullability changes in the table needs its
        /// helper switched here; Brand, Sender, ErrorMessage and the start, finish, error and
        /// abandoned times use the optional ones.
        /// </summary>
        public override void FillRecordData(IDataRecord reader)
        {
            // Status is read as object and passed through Convert.ToInt16 so any numeric column
            // type converts, e.g. a stored 3 becomes (short)3 and then the ItemStatus with value
            // 3; a value beyond the Int16 range makes Convert throw OverflowException, and the
            // enum cast does not check that the value is a defined member.
            ItemStatus = (ItemStatus)Convert.ToInt16(GetMandatoryValueFromReader<object>(reader, DbName.Status, reader.GetValue));
            Id = GetMandatoryValueFromReader<long>(reader, DbName.Id, reader.GetInt64);

            RequestId = GetMandatoryValueFromReader<long>(reader, DbName.RequestId, reader.GetInt64);
            RegCorrespondenceId = GetMandatoryValueFromReader<long>(reader, DbName.RegCorrespondenceId, reader.GetInt64);
            Label = GetMandatoryValueFromReader<string>(reader, DbName.Label, reader.GetString);
            ChannelOid = GetMandatoryValueFromReader<string>(reader, DbName.ChannelOid, reader.GetString);
            ChannelName = GetMandatoryValueFromReader<string>(reader, DbName.ChannelName, reader.GetString);
            Brand = GetOptionalClassValueFromReader<string>(reader, DbName.Brand, reader.GetString);
            RecipientType = GetMandatoryValueFromReader<string>(reader, DbName.RecipientType, reader.GetString);
            Sender = GetOptionalClassValueFromReader<string>(reader, DbName.Sender, reader.GetString);
            Recipient = GetMandatoryValueFromReader<string>(reader, DbName.Recipient, reader.GetString);
            OrganisationalMetadata = GetMandatoryValueFromReader<string>(reader, DbName.OrganisationalMetadata, reader.GetString);
            CreateAt = ToUtc(GetMandatoryValueFromReader<DateTime>(reader, DbName.CreateAt, reader.GetDateTime));
            StartAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.StartAt, reader.GetDateTime));
            FinishAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.FinishAt, reader.GetDateTime));
            ErrorAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.ErrorAt, reader.GetDateTime));
            ErrorMessage = GetOptionalClassValueFromReader<string>(reader, DbName.ErrorMessage, reader.GetString);
            AbandonedAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.AbandonedAt, reader.GetDateTime));
        }

        /// <summary>
        /// Names the column holding the parent DbRegisteredCorrespondance key; as an explicit
        /// interface implementation it is reachable only through IDbBomReferencing.
        /// </summary>
        string IDbBomReferencing<DbRegisteredCorrespondance>.ReferenceColumn { get { return DbName.RegCorrespondenceId; } }

        /// <summary>
        /// No sequence column is given for this reference, so null is returned instead of a column
        /// name.
        /// </summary>
        string IDbBomReferencing<DbRegisteredCorrespondance>.SequenceColumn { get { return null; } }
    }
}
