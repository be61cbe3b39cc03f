using System;
using System.Data;

namespace IxleRen.Common.Types.CcmDbAccess
{
    /// <summary>
    /// The columns of an ODIN_JOB row that bundling measures: name, page count, form and cover
    /// letter flag.
    /// </summary>
    public class DbOdinJobForBundling
    {
        public static class DbName
        {
            public const string TableName = "ODIN_JOB";
            public const string Id = "ODJ_ID";
            public const string DocumentName = "ODJ_DOCNAME";
            public const string PageCount = "ODJ_PAGE_COUNT";
            public const string FormOId = "ODJ_FORM_OID";
            public const string CoverLetterFlag = "ODJ_COVER_LETTER_FLAG";
        }

        public long Id { get; set; }

        public string DocumentName { get; set; }

        public int PageCount { get; set; }

        public string FormOId { get; set; }

        public OdinCoverLetterType CoverLetterType { get; set; }

        /// <summary>
        /// A null cover letter flag reads as the first value of the enumeration.
        /// </summary>
        public void FillRecordData(IDataRecord reader)
        {
            Id = DbBom.GetMandatoryValueFromReader(reader, DbName.Id, reader.GetInt64);
            DocumentName = DbBom.GetOptionalClassValueFromReader(reader, DbName.DocumentName, reader.GetString);
            PageCount = DbBom.GetMandatoryValueFromReader(reader, DbName.PageCount, reader.GetInt32);
            FormOId = DbBom.GetOptionalClassValueFromReader(reader, DbName.FormOId, reader.GetString);
            object coverLetterFlag = DbBom.GetOptionalClassValueFromReader(reader, DbName.CoverLetterFlag, reader.GetValue);
            CoverLetterType = coverLetterFlag == null ? default(OdinCoverLetterType) : (OdinCoverLetterType)Convert.ToInt32(coverLetterFlag);
        }
    }
}
