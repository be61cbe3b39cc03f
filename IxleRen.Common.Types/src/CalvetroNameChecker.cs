namespace IxleRen.Common.Types
{
  /// <summary>
  /// Checks the names given to repository objects.
  /// </summary>
  public static class CalvetroNameChecker
  {
    /// <summary>
    /// Trims the name; true when something is left.
    /// </summary>
    public static bool TrimAndCheckName(string name, out string trimmedName)
    {
      trimmedName = name == null ? null : name.Trim();
      return !string.IsNullOrEmpty(trimmedName);
    }
  }
}
