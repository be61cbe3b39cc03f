/*
 * Gives the custom-process component its fixed identity through AbstractOdinComponentMapper
 * overrides: component type, lower-case simple name, display name, and the runtime class in the
 * shared Odin runtime assembly. No properties are defined for it.
 */
using System.ComponentModel;
using IxleRen.Common.Types;

using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
  public class ComponentOdinCustomProcessMapper : AbstractOdinComponentMapper
  {
    /// <summary>
    /// No constructor assigns this field, so PropertyCollection returns null.
    /// </summary>
    private static PropertyDescriptorCollection fPropertyCollection = null;


    #region AbstractMapper overrides
    #region AbstractComponentMapper overrides

    public override IxleRenComponentType
      IxleRenComponentType
    {
      get
      {
        return IxleRenComponentType.OdinCustomProcess;
      }
    }

    public override string
      SimpleName
    {
      get
      {
        return "odincustomprocess";
      }
    }

    public override string
      DisplayName
    {
      get
      {
        return "OdinCustomProcess";
      }
    }

    public override string
      FullClassName
    {
      get
      {
        // The runtime class name ends in Component, while SimpleName and DisplayName drop that
        // suffix.
        return "IxleRen.Odin.RuntimeComponent.OdinCustomProcessComponent";
      }
    }

    public override string
      AssemblyName
    {
      get
      {
        return "IxleRen.Odin.RuntimeComponent";
      }
    }

    public override PropertyDescriptorCollection
      PropertyCollection
    {
      get
      {
        return fPropertyCollection;
      }
    }

    #endregion
    #endregion
  }
}
