/*
 * Gives the print component its fixed identity through AbstractOdinComponentMapper overrides:
 * component type, lower-case simple name, display name, and runtime class within the shared Odin
 * runtime assembly. It defines no properties.
 */
using System.ComponentModel;
using IxleRen.Common.Types;


namespace IxleRen.Common.Foundation
{
  public class ComponentOdinPrintMapper : AbstractOdinComponentMapper
  {
    /// <summary>
    /// Never assigned in this class, so PropertyCollection yields null.
    /// </summary>
    private static PropertyDescriptorCollection fPropertyCollection = null;


    #region AbstractMapper overrides
    #region AbstractComponentMapper overrides

    public override IxleRenComponentType
      IxleRenComponentType
    {
      get
      {
        return IxleRenComponentType.OdinPrint;
      }
    }

    public override string
      SimpleName
    {
      get
      {
        return "odinprint";
      }
    }

    public override string
      DisplayName
    {
      get
      {
        return "OdinPrint";
      }
    }

    public override string
      FullClassName
    {
      get
      {
        // Unlike most sibling mappers, this runtime class name has no Component suffix.
        return "IxleRen.Odin.RuntimeComponent.OdinPrint";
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
