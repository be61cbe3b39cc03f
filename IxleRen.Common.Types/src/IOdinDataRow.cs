namespace IxleRen.Common.Types
{
    /// <summary>
    /// A row of the Odin runtime database that scripts may also write.
    /// </summary>
    public interface IOdinDataRow : IOdinReadOnlyDataRow
    {
        void SetValue(string columnName, string newValue);
    }
}
