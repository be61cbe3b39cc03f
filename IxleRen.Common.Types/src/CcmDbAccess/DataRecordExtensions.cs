using System;
using System.Data;

namespace IxleRen.Common.Types.CcmDbAccess
{
    /// <summary>
    /// The column readers of <see cref="DbBom"/>, called on the data record itself.
    /// </summary>
    public static class DataRecordExtensions
    {
        public static T GetMandatoryValueFromReader<T>(this IDataRecord reader, string columnName, Func<int, T> getValue)
        {
            return DbBom.GetMandatoryValueFromReader(reader, columnName, getValue);
        }

        public static T GetOptionalClassValueFromReader<T>(this IDataRecord reader, string columnName, Func<int, T> getValue) where T : class
        {
            return DbBom.GetOptionalClassValueFromReader(reader, columnName, getValue);
        }
    }
}
