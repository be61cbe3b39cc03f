/*
 * Maps one row of the REQUEST table, which DbRegisteredCorrespondance rows point to, to an object
 * and back. Besides the status and timestamps shared with the DbBomClaimable base, it carries
 * counters of expected, communicated and abandoned correspondences and communications, a printed
 * page count and an extra completion time. CreateInsertColumns and CreateUpdateColumns share
 * AddColumns, and FillRecordData reads a record back into the properties.
 */
using System;
using System.Data;

using IxleRen.Common.Utils;

namespace IxleRen.Common.Types.CcmDbAccess
{
    public class DbRequest : DbBomClaimable
    {
        /// <summary>
        /// Column names used by AddColumns and FillRecordData, plus the table and sequence names
        /// passed to the base class.
        /// </summary>
        public static class DbName
        {
            public const string TableName = "REQUEST";
            public const string OraSequenceName = "REQUEST_SEQ";
            public const string GetIdFunctionName = "GET_REQ_ID";
            public const string Id = "REQ_ID";
            public const string Status = "REQ_STATUS";
            public const string Reference = "REQ_REFERENCE";
            public const string ExpectedCorrespondences = "REQ_EXPECTED_CORRS";
            public const string CommunicatedCorrespondences = "REQ_COMMUNICATED_CORRS";
            public const string AbandonedCorrespondences = "REQ_ABANDONED_CORRS";
            public const string ExpectedCommunications = "REQ_EXPECTED_COMMS";
            public const string DistributedCommunications = "REQ_DISTRIBUTED_COMMS";
            public const string AbandonedCommunications = "REQ_ABANDONED_COMMS";
            public const string PrintedPageCount = "REQ_PRINTED_PAGE_COUNT";
            public const string CreateAt = "REQ_CREATE_AT";
            public const string StartAt = "REQ_START_AT";
            public const string FinishAt = "REQ_FINISH_AT";
            public const string ErrorAt = "REQ_ERROR_AT";
            public const string ErrorMessage = "REQ_ERROR_MESSAGE";
            public const string AbandonedAt = "REQ_ABANDONED_AT";
            public const string CompletedAt = "REQ_COMPLETED_AT";
        }

        public override string DatabaseTableName { get { return DbName.TableName; } }

        public override string DatabasePrimaryKeyColumnName { get { return DbName.Id; } }

        public override string OraSequenceName { get { return DbName.OraSequenceName; } }

        public override string DatabaseStatusColumnName { get { return DbName.Status; } }

        public override string DatabaseCreateAtColumnName { get { return DbName.CreateAt; } }

        public override string DatabaseStartAtColumnName { get { return DbName.StartAt; } }

        public override string DatabaseFinishAtColumnName { get { return DbName.FinishAt; } }

        public override string DatabaseErrorMessageColumnName { get { return DbName.ErrorMessage; } }

        public override string DatabaseErrorAtColumnName { get { return DbName.ErrorAt; } }

        public override string DatabaseAbandonedAtColumnName { get { return DbName.AbandonedAt; } }


        /// <summary>
        /// Read through the optional helper in FillRecordData, unlike the mandatory Reference of
        /// DbRegisteredCorrespondance.
        /// </summary>
        public string Reference { get; set; }

        /// <summary>
        /// The six counters and PrintedPageCount are plain ints, written on both insert and update
        /// and read as mandatory Int32 columns. No check in this class ties them together, e.g.
        /// communicated plus abandoned is not compared with expected.
        /// </summary>
        public int ExpectedCorrespondences { get; set; }

        public int CommunicatedCorrespondences { get; set; }

        public int AbandonedCorrespondences { get; set; }

        public int ExpectedCommunications { get; set; }

        public int DistributedCommunications { get; set; }

        public int AbandonedCommunications { get; set; }

        public int PrintedPageCount { get; set; }

        /// <summary>
        /// This completion time has no base-class column override, so this class writes and reads
        /// REQ_COMPLETED_AT itself.
        /// </summary>
        public DateTime? CompletedAt { get; set; }

        public override DbColumnInfoCollection CreateInsertColumns()
        {
            var result = new DbColumnInfoCollection();
            AddColumns(result, true);
            return result;
        }

        public override DbColumnInfoCollection CreateUpdateColumns()
        {
            var result = new DbColumnInfoCollection();
            AddColumns(result, false);
            return result;
        }

        /// <summary>
        /// Uses the same column order for insert and update; forInsert only adds Id and the
        /// creation time. CompletedAt is appended last and is written on updates too.
        /// </summary>
        private void AddColumns(DbColumnInfoCollection dbColumnInfoCollection, bool forInsert)
        {
            dbColumnInfoCollection.AddColumnInfo(DbName.Status, (int)ItemStatus);
            dbColumnInfoCollection.AddColumnInfo(DbName.Reference, Reference);
            dbColumnInfoCollection.AddColumnInfo(DbName.ExpectedCorrespondences, ExpectedCorrespondences);
            dbColumnInfoCollection.AddColumnInfo(DbName.CommunicatedCorrespondences, CommunicatedCorrespondences);
            dbColumnInfoCollection.AddColumnInfo(DbName.AbandonedCorrespondences, AbandonedCorrespondences);
            dbColumnInfoCollection.AddColumnInfo(DbName.ExpectedCommunications, ExpectedCommunications);
            dbColumnInfoCollection.AddColumnInfo(DbName.DistributedCommunications, DistributedCommunications);
            dbColumnInfoCollection.AddColumnInfo(DbName.AbandonedCommunications, AbandonedCommunications);
            dbColumnInfoCollection.AddColumnInfo(DbName.PrintedPageCount, PrintedPageCount);
            if (forInsert)
            {
                dbColumnInfoCollection.AddColumnInfo(DbName.Id, Id);
                // Unlike the other two mapped classes, insert writes the CreateAt property rather
                // than the current clock, so the caller must set CreateAt before inserting.
                dbColumnInfoCollection.AddColumnInfo(DbName.CreateAt, CreateAt);
            }
            dbColumnInfoCollection.AddColumnInfo(DbName.StartAt, StartAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.FinishAt, FinishAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.ErrorMessage, ErrorMessage);
            dbColumnInfoCollection.AddColumnInfo(DbName.ErrorAt, ErrorAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.AbandonedAt, AbandonedAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.CompletedAt, CompletedAt);
        }

        /// <summary>
        /// Status goes through Convert.ToInt16 as in the other classes, so any numeric column type
        /// works and values beyond Int16 throw OverflowException. The count columns must be
        /// readable by GetInt32.
        /// </summary>
        public override void FillRecordData(IDataRecord reader)
        {
            Id = GetMandatoryValueFromReader<long>(reader, DbName.Id, reader.GetInt64);
            ItemStatus = (ItemStatus)Convert.ToInt16(GetMandatoryValueFromReader<object>(reader, DbName.Status, reader.GetValue));
            Reference = GetOptionalClassValueFromReader<string>(reader, DbName.Reference, reader.GetString);
            ExpectedCorrespondences = GetMandatoryValueFromReader<int>(reader, DbName.ExpectedCorrespondences, reader.GetInt32);
            CommunicatedCorrespondences = GetMandatoryValueFromReader<int>(reader, DbName.CommunicatedCorrespondences, reader.GetInt32);
            AbandonedCorrespondences = GetMandatoryValueFromReader<int>(reader, DbName.AbandonedCorrespondences, reader.GetInt32);
            ExpectedCommunications = GetMandatoryValueFromReader<int>(reader, DbName.ExpectedCommunications, reader.GetInt32);
            DistributedCommunications = GetMandatoryValueFromReader<int>(reader, DbName.DistributedCommunications, reader.GetInt32);
            AbandonedCommunications = GetMandatoryValueFromReader<int>(reader, DbName.AbandonedCommunications, reader.GetInt32);
            CreateAt = ToUtc(GetMandatoryValueFromReader<DateTime>(reader, DbName.CreateAt, reader.GetDateTime));
            PrintedPageCount = GetMandatoryValueFromReader<int>(reader, DbName.PrintedPageCount, reader.GetInt32);
            CreateAt = ToUtc(GetMandatoryValueFromReader<DateTime>(reader, DbName.CreateAt, reader.GetDateTime));
            StartAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.StartAt, reader.GetDateTime));
            FinishAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.FinishAt, reader.GetDateTime));
            ErrorAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.ErrorAt, reader.GetDateTime));
            ErrorMessage = GetOptionalClassValueFromReader<string>(reader, DbName.ErrorMessage, reader.GetString);
            AbandonedAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.AbandonedAt, reader.GetDateTime));
            // CompletedAt is read through the optional helper like the finish, error and abandoned
            // times, so a row need not have a completion time.
            CompletedAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.CompletedAt, reader.GetDateTime));
        }
    }
}
