/*
 * Maps one row of REGISTERED_CORRESPONDENCE to an object and back, and lets callers compare
 * correspondences either by identity or by stored content. Column names sit in the nested DbName
 * class, and overriding properties pass the key, sequence, status and timestamp names to the
 * DbBomClaimable base. CreateInsertColumns and CreateUpdateColumns share AddColumns, and
 * FillRecordData reads a record back. The three flags go through ConvertBooleanToChar on the way
 * out and InterpretAsBoolean on the way in, so those two helpers must agree on the stored form.
 * The row points at its DbRequest through REC_REQUEST_ID via IDbBomReferencing.
 */
using System;
using System.Data;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Types.CcmDbAccess
{
    /// <summary>
    /// This class represents a single correspondence.
    /// </summary>
    public class DbRegisteredCorrespondance : DbBomClaimable, IDbBomReferencing<DbRequest>
    {
        /// <summary>
        /// Instantiates the class.
        /// </summary>
        public DbRegisteredCorrespondance()
        {
            // The four text fields start as empty strings rather than null, so a fresh instance
            // writes "" to those columns and ContentCompare treats two fresh instances as equal on
            // them; Reference and the other strings stay null.
            RequestId = 0;
            Project = string.Empty;
            Documentpacktemplate = string.Empty;
            Recipients = string.Empty;
            Organisationalmetadata = string.Empty;
        }

        /// <summary>
        /// Instantiates the class with the minimally required values.
        /// </summary>
        public DbRegisteredCorrespondance(string reference, long requestid)
            : this()
        {
            // These assignments run after the parameterless constructor, so its empty-string
            // defaults still apply to the remaining fields.
            Reference = reference;
            RequestId = requestid;
        }

        /// <summary>
        /// Table, sequence, function and column names; AddColumns, FillRecordData and the
        /// overriding properties take their names from here.
        /// </summary>
        public static class DbName
        {
            public const string TableName = "REGISTERED_CORRESPONDENCE";
            public const string OraSequenceName = "REGISTERED_CORRESPONDENCE_SEQ";

            public const string GetIdFunctionName = "GET_REC_ID";
            public const string Id = "REC_ID";
            public const string RequestId = "REC_REQUEST_ID";
            public const string Status = "REC_STATUS";
            public const string Reference = "REC_REFERENCE";
            public const string Project = "REC_PROJECT";
            public const string Documentpacktemplate = "REC_DOCUMENT_PACK_TEMPLATE";
            public const string Importdocumentsfile = "REC_IMPORT_DOCUMENTS_FILE";
            public const string ImportedDocumentPack = "REC_IMPORTED_DOCUMENT_PACK";
            public const string Optionaldocuments = "REC_OPTIONAL_DOCUMENTS";
            public const string Sender = "REC_SENDER";
            public const string Recipients = "REC_RECIPIENTS";
            public const string Organisationalmetadata = "REC_ORGANISATIONAL_METADATA";
            public const string Brand = "REC_BRAND";
            public const string DataBackbone = "REC_DATA_BACKBONE";
            public const string Bundlingallowed = "REC_BUNDLING_ALLOWED";
            public const string Preferredchanneltypes = "REC_PREFERRED_CHANNEL_TYPES";
            public const string CreateAt = "REC_CREATE_AT";
            public const string StartAt = "REC_START_AT";
            public const string FinishAt = "REC_FINISH_AT";
            public const string ErrorMessage = "REC_ERROR_MESSAGE";
            public const string ErrorAt = "REC_ERROR_AT";
            public const string AbandonedAt = "REC_ABANDONED_AT";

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
        /// Key of the parent DbRequest row; it is part of identity in both Equals methods and is
        /// the column named for IDbBomReferencing&lt;DbRequest&gt;.
        /// </summary>
        public long RequestId { get; set; }

        public string Reference { get; set; }

        public string Project { get; set; }

        public string Documentpacktemplate { get; set; }

        public bool Importdocumentsfile { get; set; }

        public bool Importeddocumentpack { get; set; }

        public string Optionaldocuments { get; set; }

        public string Sender { get; set; }

        public string Recipients { get; set; }

        public string Organisationalmetadata { get; set; }

        public string Brand { get; set; }

        public string DataBackbone { get; set; }

        /// <summary>
        /// Nullable, unlike the other two flags; ContentCompare uses lifted ==, so null matches
        /// null but null does not match false.
        /// </summary>
        public bool? BundlingAllowed { get; set; }

        public string Preferredchanneltypes { get; set; }


        /// <summary>
        /// Equality depends on Id and RequestId, so two correspondences of the same request with
        /// different Id stay distinct; use ContentCompare to check stored fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            DbRegisteredCorrespondance instance = obj as DbRegisteredCorrespondance;
            return instance != null && Id == instance.Id && RequestId == instance.RequestId;
        }

        /// <summary>
        /// Typed overload with the same Id-and-RequestId rule as the override; the two must be
        /// changed together to stay consistent.
        /// </summary>
        public bool Equals(DbRegisteredCorrespondance target)
        {
            return target != null && Id == target.Id && RequestId == target.RequestId;
        }

        /// <summary>
        /// Kept consistent with Equals: equal Id gives equal hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Example: Id 7 with RequestId 1 and Id 7 with RequestId 2 are not equal yet share a
            // hash, which hashing allows; equal objects always get equal hashes, because equality
            // requires an equal Id.
            return Id.GetHashCode();
        }

        /// <summary>
        /// Compares only the stored business fields: Id, RequestId, ItemStatus and the create,
        /// start, finish, error and abandoned times are left out, while ErrorMessage is included.
        /// Strings use ordinal, case-sensitive comparison, and the static String.Equals treats two
        /// nulls as equal, so "Brand" and "brand" differ, and null does not match "". A null target
        /// gives false.
        /// </summary>
        public bool ContentCompare(DbRegisteredCorrespondance target)
        {
             if (target != null && 
                String.Equals(Reference, target.Reference, StringComparison.Ordinal) &&
                String.Equals(Project, target.Project, StringComparison.Ordinal) &&
                String.Equals(Documentpacktemplate, target.Documentpacktemplate, StringComparison.Ordinal) &&
                Importdocumentsfile==target.Importdocumentsfile &&
                Importeddocumentpack == target.Importeddocumentpack &&
                String.Equals(Optionaldocuments, target.Optionaldocuments, StringComparison.Ordinal) &&
                String.Equals(Sender, target.Sender, StringComparison.Ordinal) &&
                String.Equals(Recipients, target.Recipients, StringComparison.Ordinal) &&
                String.Equals(Organisationalmetadata, target.Organisationalmetadata, StringComparison.Ordinal) &&
                String.Equals(Brand, target.Brand, StringComparison.Ordinal) &&
                String.Equals(DataBackbone, target.DataBackbone, StringComparison.Ordinal) &&
                BundlingAllowed == target.BundlingAllowed &&
                String.Equals(Preferredchanneltypes, target.Preferredchanneltypes, StringComparison.Ordinal) &&
                String.Equals(ErrorMessage, target.ErrorMessage, StringComparison.Ordinal)
                )
              return true;
            else
              return false;
        }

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
        /// Writes the columns in one order for both insert and update; forInsert adds only the key
        /// and a creation time. Status goes in as its int value, and the three flags go through
        /// ConvertBooleanToChar.
        /// </summary>
        private void AddColumns(DbColumnInfoCollection dbColumnInfoCollection, bool forInsert)
        {
            dbColumnInfoCollection.AddColumnInfo(DbName.Status, (int)ItemStatus);
            dbColumnInfoCollection.AddColumnInfo(DbName.RequestId, RequestId);
            dbColumnInfoCollection.AddColumnInfo(DbName.Reference, Reference);
            dbColumnInfoCollection.AddColumnInfo(DbName.Project, Project);
            dbColumnInfoCollection.AddColumnInfo(DbName.Documentpacktemplate, Documentpacktemplate);
            dbColumnInfoCollection.AddColumnInfo(DbName.Importdocumentsfile, ConvertBooleanToChar(Importdocumentsfile));
            dbColumnInfoCollection.AddColumnInfo(DbName.ImportedDocumentPack, ConvertBooleanToChar(Importeddocumentpack));
            dbColumnInfoCollection.AddColumnInfo(DbName.Optionaldocuments, Optionaldocuments);
            dbColumnInfoCollection.AddColumnInfo(DbName.Sender, Sender);
            dbColumnInfoCollection.AddColumnInfo(DbName.Recipients, Recipients);
            dbColumnInfoCollection.AddColumnInfo(DbName.Organisationalmetadata, Organisationalmetadata);
            dbColumnInfoCollection.AddColumnInfo(DbName.Brand, Brand);
            dbColumnInfoCollection.AddColumnInfo(DbName.DataBackbone, DataBackbone);
            dbColumnInfoCollection.AddColumnInfo(DbName.Bundlingallowed, ConvertBooleanToChar(BundlingAllowed));
            dbColumnInfoCollection.AddColumnInfo(DbName.Preferredchanneltypes, Preferredchanneltypes);
            if (forInsert)
            {
                dbColumnInfoCollection.AddColumnInfo(DbName.Id, Id);
                // The creation time comes from the clock when the columns are built, not from
                // CreateAt, so the property changes only when the row is read back.
                dbColumnInfoCollection.AddColumnInfo(DbName.CreateAt, DateTime.UtcNow);
            }
            dbColumnInfoCollection.AddColumnInfo(DbName.StartAt, StartAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.FinishAt, FinishAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.ErrorMessage, ErrorMessage);
            dbColumnInfoCollection.AddColumnInfo(DbName.ErrorAt, ErrorAt);
            dbColumnInfoCollection.AddColumnInfo(DbName.AbandonedAt, AbandonedAt);
        }

        /// <summary>
        /// Reads a record into the properties; the helper used for each column, mandatory or
        /// optional, must match whether the table allows nulls there. Reference, Project,
        /// Documentpacktemplate, Recipients and Organisationalmetadata use the mandatory helper,
        /// while Optionaldocuments, Sender, Brand, DataBackbone and Preferredchanneltypes use the
        /// optional one.
        /// </summary>
        public override void FillRecordData(IDataRecord reader)
        {
            // Status arrives as object, and Convert.ToInt16 accepts any numeric column type, e.g.
            // a stored 4 becomes the ItemStatus with value 4; values beyond Int16 throw
            // OverflowException.
            ItemStatus = (ItemStatus)Convert.ToInt16(GetMandatoryValueFromReader<object>(reader, DbName.Status, reader.GetValue));
            Id = GetMandatoryValueFromReader<long>(reader, DbName.Id, reader.GetInt64);

            RequestId = GetMandatoryValueFromReader<long>(reader, DbName.RequestId, reader.GetInt64);
            Reference = GetMandatoryValueFromReader<string>(reader, DbName.Reference, reader.GetString);
            Project = GetMandatoryValueFromReader<string>(reader, DbName.Project, reader.GetString);
            Documentpacktemplate = GetMandatoryValueFromReader<string>(reader, DbName.Documentpacktemplate, reader.GetString);
            // Both flags are mandatory string columns turned into bool by InterpretAsBoolean, the
            // reverse of ConvertBooleanToChar in AddColumns.
            Importdocumentsfile = InterpretAsBoolean(GetMandatoryValueFromReader<string>(reader, DbName.Importdocumentsfile, reader.GetString));
            Importeddocumentpack = InterpretAsBoolean(GetMandatoryValueFromReader<string>(reader, DbName.ImportedDocumentPack, reader.GetString));
            Optionaldocuments = GetOptionalClassValueFromReader<string>(reader, DbName.Optionaldocuments, reader.GetString);
            Sender = GetOptionalClassValueFromReader<string>(reader, DbName.Sender, reader.GetString);
            Recipients = GetMandatoryValueFromReader<string>(reader, DbName.Recipients, reader.GetString);
            Organisationalmetadata = GetMandatoryValueFromReader<string>(reader, DbName.Organisationalmetadata, reader.GetString);
            Brand = GetOptionalClassValueFromReader<string>(reader, DbName.Brand, reader.GetString);
            DataBackbone = GetOptionalClassValueFromReader<string>(reader, DbName.DataBackbone, reader.GetString);
            BundlingAllowed = InterpretAsBoolean(GetOptionalClassValueFromReader<string>(reader, DbName.Bundlingallowed, reader.GetString), false);
            Preferredchanneltypes = GetOptionalClassValueFromReader<string>(reader, DbName.Preferredchanneltypes, reader.GetString);

            CreateAt = ToUtc(GetMandatoryValueFromReader<DateTime>(reader, DbName.CreateAt, reader.GetDateTime));
            StartAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.StartAt, reader.GetDateTime));
            FinishAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.FinishAt, reader.GetDateTime));
            ErrorAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.ErrorAt, reader.GetDateTime));
            ErrorMessage = GetOptionalClassValueFromReader<string>(reader, DbName.ErrorMessage, reader.GetString);
            AbandonedAt = ToUtc(GetOptionalStructValueFromReader<DateTime>(reader, DbName.AbandonedAt, reader.GetDateTime));
        }

        /// <summary>
        /// Names REC_REQUEST_ID as the column linking this row to its DbRequest parent; no sequence
        /// column is given, so SequenceColumn returns null.
        /// </summary>
        string IDbBomReferencing<DbRequest>.ReferenceColumn { get { return DbName.RequestId; } }

        string IDbBomReferencing<DbRequest>.SequenceColumn { get { return null; } }
    }
}
