/*
 * Holds the type names of property grid editors and type converters as string constants. Each name
 * under UI and TypeConverter, except FolderNameEditor, is AssemblyName joined by a dot to a class
 * name. The joining happens at compile time, so every entry stays a const that can be used in
 * attribute arguments. AssemblySystemDesign is a full strong name, with version, culture and
 * public key token, rather than a short assembly name.
 */
namespace IxleRen.Common.Types
{
  /// <summary>
  /// Assembly and class names of the property grid editors and type converters that the property
  /// descriptors load by name.
  /// </summary>
  public static class PropertyEditorConsts
  {
    /// <summary>
    /// The assembly of the product's own editors and type converters.
    /// </summary>
    public const string AssemblyName = "IxleRen.Common.PropertyEditors";

    /// <summary>
    /// The framework assembly of the standard designer editors.
    /// </summary>
    public const string AssemblySystemDesign = "System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";

    /// <summary>
    /// Each value is a namespace-qualified class name without an assembly part; for example,
    /// FileNameEditor becomes "IxleRen.Common.PropertyEditors.FileNameEditor".
    /// </summary>
    public static class UI
    {
      public const string CalvetroBitmapEditor = AssemblyName + ".CalvetroBitmapEditor";
      public const string ConnectionStringGridEditor = AssemblyName + ".ConnectionStringGridEditor";
      public const string Csv2XmlConfigurationEditor = AssemblyName + ".Csv2XmlConfigurationEditor";
      public const string DropDownListEditor = AssemblyName + ".DropDownListEditor";
      public const string DropDownMultiListEditor = AssemblyName + ".DropDownMultiListEditor";
      public const string FileNameEditor = AssemblyName + ".FileNameEditor";
      public const string GridEdit = AssemblyName + ".GridEdit";
      public const string MultiLineEditor = AssemblyName + ".MultiLineEditor";
      public const string OdinEncodingDropDownListEditor = AssemblyName + ".OdinEncodingDropDownListEditor";
      public const string OdinOutputFormatDropDownListEditor = AssemblyName + ".OdinOutputFormatDropDownListEditor";
      public const string PasswordPropertyEditor = AssemblyName + ".PasswordPropertyEditor";
      public const string RepositoryDbAliasDropDownListEditor = AssemblyName + ".RepositoryDbAliasDropDownListEditor";
      public const string RepositoryReferenceEditor = AssemblyName + ".RepositoryReferenceEditor";
      public const string UniversalTimerEditor = AssemblyName + ".UniversalTimerEditor";

      /// <summary>
      /// The folder browser of System.Design (<see cref="AssemblySystemDesign"/>).
      /// </summary>
      public const string FolderNameEditor = "System.Windows.Forms.Design.FolderNameEditor";
    }

    /// <summary>
    /// These names are built the same way, so a change to AssemblyName changes every one of them
    /// together with the UI names.
    /// </summary>
    public static class TypeConverter
    {
      public const string ExclusiveShortStringConverter = AssemblyName + ".ExclusiveShortStringConverter";
      public const string ExclusiveStringConverter = AssemblyName + ".ExclusiveStringConverter";
      public const string OdinEncodingTypeConverter = AssemblyName + ".OdinEncodingTypeConverter";
      public const string OdinOutputFormatTypeConverter = AssemblyName + ".OdinOutputFormatTypeConverter";
      public const string RepositoryDbAliasTypeConverter = AssemblyName + ".RepositoryDbAliasTypeConverter";
      public const string VersionNumberTypeConverter = AssemblyName + ".VersionNumberTypeConverter";
    }
  }
}
