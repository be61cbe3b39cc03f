/*
 * Gives the convert component its fixed identity through AbstractOdinComponentMapper overrides:
 * component type, lower-case simple name, display name, and runtime class within the shared Odin
 * runtime assembly. It has no property descriptors.
 */
using System.ComponentModel;
using IxleRen.Common.Types;


namespace IxleRen.Common.Foundation
{
  public class ComponentOdinConvertMapper : AbstractOdinComponentMapper
  {
    /// <summary>
    /// Never assigned here, so PropertyCollection yields null for this mapper.
    /// </summary>
    private static PropertyDescriptorCollection fPropertyCollection = null;


    #region AbstractMapper overrides
    #region AbstractComponentMapper overrides

    public override IxleRenComponentType
      IxleRenComponentType
    {
      get
      {
        return IxleRenComponentType.OdinConvert;
      }
    }

    public override string
      SimpleName
    {
      get
      {
        return "odinconvert";
      }
    }

    public override string
      DisplayName
    {
      get
      {
        return "OdinConvert";
      }
    }

    public override string
      FullClassName
    {
      get
      {
        // Only this string differs from the sibling Odin mappers, because the assembly name is the
        // same for all of them.
        return "IxleRen.Odin.RuntimeComponent.OdinConvertComponent";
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
