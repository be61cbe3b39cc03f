/*
 * Maps one row of PRINT_COMM_DOC_REP, a file representation of a print communication document, to
 * an object and back. The row stores both the communication key and the key of its PRINT_COMM_DOC
 * row. Insert and update columns come from the shared AddColumns and differ only in the primary
 * key. Flags are char-coded just as in PRINT_COMM_DOC. IDbBomReferencing attaches rows directly to
 * a DbPrintCommunication with no ordering.
 */
using System.Data;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Types.CcmDbAccess
{
    /// <summary>
    /// Represents the PRINT_COMM_DOC_REP table
    /// </summary>
    public class DbPrintCommunicationDocumentRepresentation : DbBom, IDbBomReferencing<DbPrintCommunication>
    {
        /// <summary>
        /// The table name is repeated here as a literal, separately from DbName.TableName.
        /// </summary>
        public override string DatabaseTableName => "PRINT_COMM_DOC_REP";

        #region PRINT_COMM_DOC_REP table
        public static class DbName
        {
            public const string TableName = "PRINT_COMM_DOC_REP";
            public const string OraSequenceName = "PRINT_COMM_DOC_REP_SEQ";
            public const string GetIdFunctionName = "GET_PCR_ID";

            public const string Id = "PCR_ID";
            public const string CommunicationId = "PCR_COMMUNICATION_ID";
            public const string PrintCommDocId = "PCR_PRINT_COMM_DOC_ID";
            public const string Filepath = "PCR_FILEPATH";
            public const string Format = "PCR_FORMAT";
            public const string MimeType = "PCR_MIME_TYPE";
            public const string Verbatim = "PCR_VERBATIM";
            public const string Secure = "PCR_SECURE";
        }

        public override string DatabasePrimaryKeyColumnName => DbName.Id;

        public override string OraSequenceName => DbName.OraSequenceName;

        /// <summary>
        /// The communication key is held directly, and IDbBomReferencing uses it to group
        /// representations under a DbPrintCommunication without going through PRINT_COMM_DOC.
        /// </summary>
        public long CommunicationId { get; set; }

        /// <summary>
        /// This identifies the print communication document row that this file represents. It is
        /// written and read as a mandatory value.
        /// </summary>
        public long PrintCommDocId { get; set; }

        public string Filepath { get; set; }

        public string Format { get; set; }

        public string MimeType { get; set; }

        /// <summary>
        /// Verbatim and Secure are booleans in memory, stored as character codes through
        /// ConvertBooleanToChar.
        /// </summary>
        public bool Verbatim { get; set; }

        public bool Secure { get; set; }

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
        /// Updates skip only PCR_ID. Both foreign keys and the file details are rewritten from the
        /// object on every update.
        /// </summary>
        private void AddColumns(DbColumnInfoCollection dbColumnInfoCollection, bool forInsert)
        {
            dbColumnInfoCollection.AddColumnInfo(DbName.CommunicationId, CommunicationId);
            dbColumnInfoCollection.AddColumnInfo(DbName.PrintCommDocId, PrintCommDocId);
            dbColumnInfoCollection.AddColumnInfo(DbName.Filepath, Filepath);
            dbColumnInfoCollection.AddColumnInfo(DbName.Format, Format);
            dbColumnInfoCollection.AddColumnInfo(DbName.MimeType, MimeType);
            dbColumnInfoCollection.AddColumnInfo(DbName.Verbatim, ConvertBooleanToChar(Verbatim));
            dbColumnInfoCollection.AddColumnInfo(DbName.Secure, ConvertBooleanToChar(Secure));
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
            Id = GetMandatoryValueFromReader(reader, DbName.Id, reader.GetInt64);
            CommunicationId = GetMandatoryValueFromReader(reader, DbName.CommunicationId, reader.GetInt64);
            PrintCommDocId = GetMandatoryValueFromReader(reader, DbName.PrintCommDocId, reader.GetInt64);
            // Filepath is mandatory, while Format and MimeType use the optional helper and may be
            // absent in a row.
            Filepath = GetMandatoryValueFromReader(reader, DbName.Filepath, reader.GetString);
            Format = GetOptionalClassValueFromReader(reader, DbName.Format, reader.GetString);
            MimeType = GetOptionalClassValueFromReader(reader, DbName.MimeType, reader.GetString);
            // The flags are read as strings and passed to InterpretAsBoolean, the reverse of
            // ConvertBooleanToChar in AddColumns.
            Verbatim = InterpretAsBoolean(GetMandatoryValueFromReader(reader, DbName.Verbatim, reader.GetString));
            Secure = InterpretAsBoolean(GetMandatoryValueFromReader(reader, DbName.Secure, reader.GetString));
        }

        #endregion
        /// <summary>
        /// Representations reference their DbPrintCommunication through PCR_COMMUNICATION_ID.
        /// Because the sequence column is null, no ordering among them is declared.
        /// </summary>
        string IDbBomReferencing<DbPrintCommunication>.ReferenceColumn => DbName.CommunicationId;
        string IDbBomReferencing<DbPrintCommunication>.SequenceColumn => null;
    }
}
