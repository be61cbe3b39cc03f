/*
 * Supplies the fixed identity of the communication component: simple and display names, class and
 * assembly names, and component type. It also supplies a property set with a single entry. A
 * static constructor builds the TraceDirectory descriptor, attaches a folder-picker editor to it,
 * and stores the finished collection in a static field. PropertyCollection hands that field to
 * every instance, and GetAssembliesToReference extends the inherited reference list with the
 * component's DLL.
 */
namespace IxleRen.Common.Foundation
{
  using System;
  using System.ComponentModel;

  using IxleRen.Common.Types;
  using IxleRen.Common.Utils;

  /// <summary>
  ///   The mapper class for the <see cref="IxleRen.CCM.CommunicationComponent"/>
  /// </summary>
  public class ComponentCommunicationMapper : AbstractComponentMapper
  {
    #region Static Variables

    /// <summary>
    /// Shared by all instances and set once by the static constructor, which C# runs before the
    /// first instance exists, so any instance reading PropertyCollection gets the built collection.
    /// </summary>
    private static PropertyDescriptorCollection _propertyCollection;

    // The description of the property TraceDirectory
    private static readonly string _descriptionTraceDirectory =
      "Base directory path to write trace XMLs to. When not set, no trace XMLs will be written. The trace XMLs represent the intermediate states of the correspondence and communication rules.";
    #endregion

    #region Static Constructors

    /// <summary>
    /// The editor call below addresses index 0, which is TraceDirectory, the array's only entry;
    /// placing a new descriptor ahead of it would move the folder editor onto that new property.
    /// </summary>
    static ComponentCommunicationMapper ()
    {
      // The four booleans are in the positions the email and file-convert mappers label isLocked,
      // isVisible, isReadOnly and isModified, and the default value is an empty string.
      var lPropertyDescriptors = new IxleRenPropertyDescriptor[] {
        new IxleRenPropertyDescriptor(
          "traceDirectory", "TraceDirectory", typeof (string), String.Empty, false, true, true, true,
          _descriptionTraceDirectory, SR.Common, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1
          ),
      };

      // Set editors for the properties.
      lPropertyDescriptors[0].SetEditor(PropertyEditorConsts.AssemblySystemDesign, PropertyEditorConsts.UI.FolderNameEditor);

      // Create the collection of properties.
      _propertyCollection = CreatePropertyDescriptorCollection(lPropertyDescriptors, typeof (ComponentCommunicationMapper));
    }

    #endregion
    #region AbstractComponentMapper overrides

    public override string SimpleName
    {
      get
      {
        return "ccmcommunication";
      }
    }

    public override string DisplayName
    {
      get
      {
        return "CCM Communication";
      }
    }

    public override string FullClassName
    {
      get
      {
        return "IxleRen.CCM.CommunicationComponent";
      }
    }

    public override string AssemblyName
    {
      get
      {
        return "IxleRen.CCM";
      }
    }

    public override PropertyDescriptorCollection PropertyCollection
    {
      get
      {
        return _propertyCollection;
      }
    }
    #endregion

    /// <summary>
    /// Adds the communication assembly to the base reference list.
    /// </summary>
    protected override string[] GetAssembliesToReference ()
    {
      // Combines the inherited reference list with the component DLL; this entry carries the .dll
      // extension, whereas AssemblyName returns the bare name.
      return ArrayUtils.Concat(
        base.GetAssembliesToReference(), new[] {
          "IxleRen.CCM.dll"
        }
      );
    }

    public override IxleRenComponentType IxleRenComponentType
    {
      get
      {
        return IxleRenComponentType.CCMCommunication;
      }
    }
  }
}
