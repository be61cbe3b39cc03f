/*
 * Maps one row of the E_COMMUNICATION table to an object and back. CreateInsertColumns and
 * CreateUpdateColumns both build a DbColumnInfoCollection through the shared AddColumns, and only
 * the insert variant adds the primary key and a creation time taken from the UTC clock.
 * FillRecordData does the reverse, reading a row into the properties. Id, status, request, label
 * and the lifecycle timestamps are inherited from DbCommunication, and this class only names their
 * columns. The explicit IDbBomReferencing implementation ties each row to a
 * DbRegisteredCorrespondance.
 */
using System;
using System.Data;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Types.CcmDbAccess
{
    /// <summary>
    /// Represents the E_COMMUNICATION table
    /// </summary>
    public class DbElectronicCommunication : DbCommunication, IDbBomReferencing<DbRegisteredCorrespondance>
    {
        /// <summary>
        /// The table name is repeated here as a literal instead of using DbName.TableName, so a
        /// rename has to change both.
        /// </summary>
        public override string DatabaseTableName => "E_COMMUNICATION";

        #region Columns
        /// <summary>
        /// Every reader and writer below uses these constants for column names, so a column rename
        /// only needs a change here.
        /// </summary>
        public static class DbName
        {
            public const string TableName = "E_COMMUNICATION";
            public const string Id = "EC_ID";
            public const string Status = "EC_STATUS";
            public const string RequestId = "EC_REQUEST_ID";
            public const string RegCorrespondenceId = "EC_REG_CORRESPONDENCE_ID";
            public const string Label = "EC_LABEL";
            public const string ChannelOid = "EC_CHANNEL_OID";
            public const string ChannelName = "EC_CHANNEL_NAME";
            public const string Brand = "EC_BRAND";
            public const string RecipientType = "EC_RECIPIENT_TYPE";
            public const string Sender = "EC_SENDER";
            public const string Recipient = "EC_RECIPIENT";
            public const string OrganisationalMetadata = "EC_ORGANISATIONAL_METADATA";
            public const string CreateAt = "EC_CREATE_AT";
            public const string StartAt = "EC_START_AT";
            public const string FinishAt = "EC_FINISH_AT";
            public const string ErrorAt = "EC_ERROR_AT";
            public const string ErrorMessage = "EC_ERROR_MESSAGE";
            public const string AbandonedAt = "EC_ABANDONED_AT";
        }

        // Base class properties: Id, Status

        public override string DatabasePrimaryKeyColumnName => DbName.Id;

        /// <summary>
        /// These overrides only give the base class the names of the status and lifecycle columns.
        /// The values themselves live in inherited properties such as StartAt and ErrorAt.
        /// </summary>
        public override string DatabaseStatusColumnName => DbName.Status;
        
        public override string DatabaseCreateAtColumnName => DbName.CreateAt;

        public override string DatabaseStartAtColumnName => DbName.StartAt;

        public override string DatabaseFinishAtColumnName => DbName.FinishAt;

        public override string DatabaseErrorMessageColumnName => DbName.ErrorMessage;

        public override string DatabaseErrorAtColumnName => DbName.ErrorAt;

        public override string DatabaseAbandonedAtColumnName => DbName.AbandonedAt;

        /// <summary>
        /// Brand and Sender are read through the optional helper in FillRecordData. All other
        /// properties here are read as mandatory columns.
        /// </summary>
        public string ChannelOid { get; set; }

        public string ChannelName { get; set; }

        public string Brand { get; set; }

        public string RecipientType { get; set; }

        public string Sender { get; set; }

        public string Recipient { get; set; }

        public string OrganisationalMetadata { get; set; }
        #endregion Columns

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
        /// The forInsert flag decides whether EC_ID and EC_CREATE_AT are written. Updates never
        /// include them, so the key and creation time fixed at insert are left as they were.
        /// </summary>
        private void AddColumns(DbColumnInfoCollection dbColumnInfoCollection, bool forInsert)
        {
            // Status is stored as the enum's integer value. FillRecordData reverses this with
            // Convert.ToInt16, which throws OverflowException for values outside the short range,
            // so enum values must stay within that range to be read back.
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
                // The creation time is DateTime.UtcNow at the moment the collection is built, not
                // the CreateAt property. The object's CreateAt therefore only reflects the stored
                // value after the row is read back.
                dbColumnInfoCollection.AddColumnInfo(DbName.CreateAt, DateTime.UtcNow);
            }
            // The lifecycle timestamps and error message are written on both insert and update. An
            // update therefore overwrites them with whatever the object currently holds.
            dbColumnInfoCollection.AddColumnInfo(DbName.StartAt, StartAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.FinishAt, FinishAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.ErrorMessage, ErrorMessage);
            dbColumnInfoCollection.AddColumnInfo(DbName.ErrorAt, ErrorAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.AbandonedAt, AbandonedAt);
        }

        /// <summary>
        /// Fills the object data with the information in the IDataRecord
        /// </summary>
        /// <param name="reader">The IDataRecord</param>
        public override void FillRecordData(IDataRecord reader)
        {
            // Status is fetched with GetValue and converted, rather than with a typed getter, so
            // any numeric column type the provider returns is accepted. For example, a decimal 2
            // becomes (ItemStatus)2.
            ItemStatus = (ItemStatus)Convert.ToInt16(GetMandatoryValueFromReader(reader, DbName.Status, reader.GetValue));
            Id = GetMandatoryValueFromReader(reader, DbName.Id, reader.GetInt64);
            RequestId = GetMandatoryValueFromReader(reader, DbName.RequestId, reader.GetInt64);
            RegCorrespondenceId = GetMandatoryValueFromReader(reader, DbName.RegCorrespondenceId, reader.GetInt64);
            Label = GetMandatoryValueFromReader(reader,DbName.Label, reader.GetString);
            ChannelOid = GetMandatoryValueFromReader(reader, DbName.ChannelOid, reader.GetString);
            ChannelName = GetMandatoryValueFromReader(reader, DbName.ChannelName, reader.GetString);
            Brand = GetOptionalClassValueFromReader(reader, DbName.Brand, reader.GetString);
            RecipientType = GetMandatoryValueFromReader(reader, DbName.RecipientType, reader.GetString);
            Sender = GetOptionalClassValueFromReader(reader, DbName.Sender, reader.GetString);
            Recipient = GetMandatoryValueFromReader(reader, DbName.Recipient, reader.GetString);
            OrganisationalMetadata = GetMandatoryValueFromReader(reader, DbName.OrganisationalMetadata, reader.GetString);
            // Every timestamp read back passes through ToUtc, matching CreateAt, which is written
            // from the UTC clock.
            CreateAt = ToUtc(GetMandatoryValueFromReader(reader, DbName.CreateAt, reader.GetDateTime));
            // The optional struct helper is used for the start, finish, error and abandoned times,
            // whereas CreateAt is mandatory.
            StartAt = ToUtc(GetOptionalStructValueFromReader(reader, DbName.StartAt, reader.GetDateTime));
            FinishAt = ToUtc(GetOptionalStructValueFromReader(reader, DbName.FinishAt, reader.GetDateTime));
            ErrorAt = ToUtc(GetOptionalStructValueFromReader(reader, DbName.ErrorAt, reader.GetDateTime));
            ErrorMessage = GetOptionalClassValueFromReader(reader, DbName.ErrorMessage, reader.GetString);
            AbandonedAt = ToUtc(GetOptionalStructValueFromReader(reader, DbName.AbandonedAt, reader.GetDateTime));
        }

        /// <summary>
        /// Rows reference their parent DbRegisteredCorrespondance through EC_REG_CORRESPONDENCE_ID.
        /// The sequence column is null because this table has no ordering column, unlike
        /// PRINT_COMM_DOC.
        /// </summary>
        string IDbBomReferencing<DbRegisteredCorrespondance>.ReferenceColumn => DbName.RegCorrespondenceId;
        string IDbBomReferencing<DbRegisteredCorrespondance>.SequenceColumn => null;
    }
}
