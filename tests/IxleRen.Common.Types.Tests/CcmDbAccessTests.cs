/*
 * Checks the CCM record types by turning a record into column collections and reading those
 * columns back through an IDataReader. RowOf builds a one-row DataTable from the columns
 * CreateInsertColumns produces, so FillRecordData can be fed without a database. The other tests
 * cover equality and hashing, which columns insert and update write, rejection of a null mandatory
 * column, the cover-letter flag of Odin jobs and the shared JSON serializer settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;
using Newtonsoft.Json;
using Xunit;

namespace IxleRen.Common.Types.Tests
{
    public class CcmDbAccessTests
    {
        /// <summary>
        /// One row holding the written columns, read back the way the data access layer reads it.
        /// </summary>
        private static IDataReader RowOf(DbColumnInfoCollection columns)
        {
            var table = new DataTable();
            // Each column's type comes from its value. A null value has no type, so that column is
            // typed object and the row gets DBNull, as a database would return it.
            foreach (DbColumnInfo column in columns.Columns)
                table.Columns.Add(column.ColumnName, column.ColumnValue == null ? typeof(object) : column.ColumnValue.GetType());
            table.Rows.Add(columns.Columns.Select(c => c.ColumnValue ?? DBNull.Value).ToArray());
            IDataReader reader = table.CreateDataReader();
            // An IDataReader starts before the first row, so Read must move it onto the single row
            // before it is handed out.
            reader.Read();
            return reader;
        }

        [Fact]
        public void CorrespondenceRoundTripsThroughInsertColumns()
        {
            var written = new DbRegisteredCorrespondance("REF-1", 12)
            {
                Id = 34,
                ItemStatus = ItemStatus.Busy,
                Importdocumentsfile = true,
                Recipients = "{}",
                Organisationalmetadata = "{\"dept\":\"A1\"}",
                BundlingAllowed = true,
                StartAt = new DateTime(2024, 5, 1, 8, 0, 0),
            };

            var read = new DbRegisteredCorrespondance();
            // The record is filled from its own insert columns, so every field the insert writes
            // must come back equal, which ContentCompare checks as a whole.
            read.FillRecordData(RowOf(written.CreateInsertColumns()));

            Assert.True(read.ContentCompare(written));
            Assert.Equal(34, read.Id);
            Assert.Equal(12, read.RequestId);
            Assert.Equal(ItemStatus.Busy, read.ItemStatus);
            Assert.True(read.Importdocumentsfile);
            // Fields that were never set come back at their defaults: false for this flag, null
            // for Sender and FinishAt.
            Assert.False(read.Importeddocumentpack);
            Assert.True(read.BundlingAllowed);
            Assert.Null(read.Sender);
            // StartAt was set with an unspecified kind. It comes back marked UTC with the same
            // clock time, 08:00, not shifted.
            Assert.Equal(DateTimeKind.Utc, read.StartAt.Value.Kind);
            Assert.Equal(new DateTime(2024, 5, 1, 8, 0, 0), read.StartAt.Value);
            Assert.Null(read.FinishAt);
            Assert.Equal(DateTimeKind.Utc, read.CreateAt.Kind);
        }

        [Fact]
        public void CorrespondencesOfOneRequestStayDistinct()
        {
            var first = new DbRegisteredCorrespondance("REF-1", 12) { Id = 1 };
            var second = new DbRegisteredCorrespondance("REF-2", 12) { Id = 2 };

            // Both records share RequestId 12, so equality also has to weigh the reference or the
            // Id. A fresh object with the same values still compares equal.
            Assert.False(first.Equals(second));
            // A count of 2 shows that hashing and equality keep the two records apart.
            Assert.Equal(2, new HashSet<DbRegisteredCorrespondance> { first, second }.Count);
            Assert.True(first.Equals(new DbRegisteredCorrespondance("REF-1", 12) { Id = 1 }));
        }

        [Fact]
        public void UpdateColumnsLeaveKeyAndCreationTimeAlone()
        {
            var communication = new DbPrintCommunication { Id = 5, RequestId = 1, RegCorrespondenceId = 2, Label = "L" };
            var request = new DbRequest { Id = 9, CreateAt = new DateTime(2020, 1, 2) };

            var insert = communication.CreateInsertColumns();
            var update = communication.CreateUpdateColumns();

            // The Id is written as a long, so the expected value must be 5L; a boxed int 5 would
            // not equal it.
            Assert.Equal(5L, insert.GetColumnInfo(DbPrintCommunication.DbName.Id).ColumnValue);
            Assert.NotNull(insert.GetColumnInfo(DbPrintCommunication.DbName.CreateAt));
            Assert.Null(update.GetColumnInfo(DbPrintCommunication.DbName.Id));
            Assert.Null(update.GetColumnInfo(DbPrintCommunication.DbName.CreateAt));
            // The update columns lack exactly the key and the creation time. If the insert has N
            // columns, the update has N - 2.
            Assert.Equal(insert.Columns.Count - 2, update.Columns.Count);
            // A CreateAt set by hand is written as given.
            Assert.Equal(new DateTime(2020, 1, 2), request.CreateInsertColumns().GetColumnInfo(DbRequest.DbName.CreateAt).ColumnValue);
            Assert.Equal("COMMUNICATION_SEQ", communication.OraSequenceName);
        }

        [Fact]
        public void MandatoryNullColumnIsRejected()
        {
            // CorrespondenceType null is written as DBNull. Reading it back must fail with an
            // InvalidOperationException whose message names that column.
            var columns = new DbPrintCommunicationDocument { Id = 1, CommunicationId = 2, SlotName = "s", SlotType = "t", CorrespondenceType = null }.CreateInsertColumns();

            var error = Assert.Throws<InvalidOperationException>(() => new DbPrintCommunicationDocument().FillRecordData(RowOf(columns)));
            Assert.Contains(DbPrintCommunicationDocument.DbName.CorrespondenceType, error.Message);
        }

        [Fact]
        public void OdinJobIsReadForBundling()
        {
            var table = new DataTable();
            table.Columns.Add("ODJ_ID", typeof(long));
            table.Columns.Add("ODJ_DOCNAME", typeof(string));
            table.Columns.Add("ODJ_PAGE_COUNT", typeof(int));
            table.Columns.Add("ODJ_FORM_OID", typeof(string));
            // The flag column is a decimal, and the value 2 reads as DisposableCoverLetter.
            table.Columns.Add("ODJ_COVER_LETTER_FLAG", typeof(decimal));
            table.Rows.Add(3L, "doc", 4, "F1", 2m);
            // The second row has DBNull in every nullable column. The flag falls back to the enum
            // default and the document name to null.
            table.Rows.Add(4L, DBNull.Value, 1, DBNull.Value, DBNull.Value);
            var reader = table.CreateDataReader();
            var jobs = new List<DbOdinJobForBundling>();
            while (reader.Read())
            {
                var job = new DbOdinJobForBundling();
                job.FillRecordData(reader);
                jobs.Add(job);
            }

            Assert.Equal(OdinCoverLetterType.DisposableCoverLetter, jobs[0].CoverLetterType);
            Assert.Equal("F1", jobs[0].FormOId);
            Assert.Equal(4, jobs[0].PageCount);
            Assert.Equal(default(OdinCoverLetterType), jobs[1].CoverLetterType);
            Assert.Null(jobs[1].DocumentName);
        }

        [Fact]
        public void JsonColumnsAreCompactAndKeepXml()
        {
            // These settings write compact JSON without indentation, as the exact string check
            // shows.
            string metadata = JsonConvert.SerializeObject(new Dictionary<string, string> { { "dept", "A1" } }, DbBom.JsonSerializerSettings);
            var backbone = new List<XElement> { XElement.Parse("<data id=\"1\"><v>x</v></data>") };
            string json = JsonConvert.SerializeObject(backbone, DbBom.JsonSerializerSettings);

            Assert.Equal("{\"dept\":\"A1\"}", metadata);
            // A list of XElement survives the round trip, with its attributes and child elements.
            var read = JsonConvert.DeserializeObject<List<XElement>>(json, DbBom.JsonSerializerSettings);
            Assert.Equal(backbone[0].ToString(), read[0].ToString());
        }
    }
}
