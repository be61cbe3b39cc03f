using System.Collections;

namespace IxleRen.Common.Types
{
    /// <summary>
    /// A row of the Odin runtime database (stack, envelope, job) as scripts read it: values as strings.
    /// </summary>
    public interface IOdinReadOnlyDataRow
    {
        OdinDataRowType DataType { get; }

        string GetValue(string columnName);

        /// <summary>
        /// Enumerates the column names of the row.
        /// </summary>
        IEnumerator GetFieldNameEnumerator();
    }
}
