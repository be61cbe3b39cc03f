namespace IxleRen.Common.Types
{
  /// <summary>
  /// Values that go with <see cref="RepositoryTable"/>.
  /// </summary>
  public static class RepositoryTableExtensions
  {
    /// <summary>
    /// The table of a property that is not stored in a repository table.
    /// </summary>
    public const RepositoryTable UNDEFINED_TABLE_VALUE = RepositoryTable.None;
  }
}
