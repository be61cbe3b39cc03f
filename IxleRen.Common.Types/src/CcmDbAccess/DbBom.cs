using System;
using System.Data;
using IxleRen.Common.Utils;
using Newtonsoft.Json;

namespace IxleRen.Common.Types.CcmDbAccess
{
    /// <summary>
    /// Base of the records of the CCM tables: the key, the table and column names, the insert and
    /// update columns, and the helpers that read a column from a data record.
    /// </summary>
    public abstract class DbBom
    {
        /// <summary>
        /// Settings for the JSON texts stored in the record columns; the text is written without
        /// indentation, e.g. {"dept":"A1"}.
        /// </summary>
        public static readonly JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings
        {
            Formatting = Formatting.None
        };

        /// <summary>
        /// The primary key value.
        /// </summary>
        public long Id { get; set; }

        public abstract string DatabaseTableName { get; }

        public abstract string DatabasePrimaryKeyColumnName { get; }

        /// <summary>
        /// The Oracle sequence that gives the primary key values.
        /// </summary>
        public abstract string OraSequenceName { get; }

        public abstract DbColumnInfoCollection CreateInsertColumns();

        public abstract DbColumnInfoCollection CreateUpdateColumns();

        public abstract void FillRecordData(IDataRecord reader);

        /// <summary>
        /// Reads a column that must not be null; a null value throws.
        /// </summary>
        public static T GetMandatoryValueFromReader<T>(IDataRecord reader, string columnName, Func<int, T> getValue)
        {
            int ordinal = reader.GetOrdinal(columnName);
            if (reader.IsDBNull(ordinal))
                throw new InvalidOperationException(string.Format("The mandatory column {0} is null.", columnName));
            return getValue(ordinal);
        }

        /// <summary>
        /// Reads a column that may be null; null stays null.
        /// </summary>
        public static T GetOptionalClassValueFromReader<T>(IDataRecord reader, string columnName, Func<int, T> getValue) where T : class
        {
            int ordinal = reader.GetOrdinal(columnName);
            return reader.IsDBNull(ordinal) ? null : getValue(ordinal);
        }

        /// <summary>
        /// Reads a value type column that may be null; null stays null.
        /// </summary>
        public static T? GetOptionalStructValueFromReader<T>(IDataRecord reader, string columnName, Func<int, T> getValue) where T : struct
        {
            int ordinal = reader.GetOrdinal(columnName);
            return reader.IsDBNull(ordinal) ? (T?)null : getValue(ordinal);
        }

        /// <summary>
        /// The times are written in UTC; a time read back is marked as UTC, its value unchanged.
        /// </summary>
        protected static DateTime ToUtc(DateTime value)
        {
            return DateTime.SpecifyKind(value, DateTimeKind.Utc);
        }

        protected static DateTime? ToUtc(DateTime? value)
        {
            return value.HasValue ? ToUtc(value.Value) : (DateTime?)null;
        }

        /// <summary>
        /// Reads a flag column written by <see cref="ConvertBooleanToChar(bool)"/>.
        /// </summary>
        protected static bool InterpretAsBoolean(string value)
        {
            return InterpretAsBoolean(value, false);
        }

        /// <summary>
        /// A null, empty or unknown flag gives the default value.
        /// </summary>
        protected static bool InterpretAsBoolean(string value, bool defaultValue)
        {
            return StrUtil.StrToBoolean(value, defaultValue);
        }

        /// <summary>
        /// Flags are stored as "Y" or "N".
        /// </summary>
        protected static string ConvertBooleanToChar(bool value)
        {
            return StrUtil.BooleanToStr(value);
        }

        protected static string ConvertBooleanToChar(bool? value)
        {
            return value.HasValue ? ConvertBooleanToChar(value.Value) : null;
        }
    }
}
