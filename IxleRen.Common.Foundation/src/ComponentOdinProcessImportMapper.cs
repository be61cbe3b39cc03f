/*
 * Gives the process-importer component its fixed identity through AbstractOdinComponentMapper
 * overrides: component type, lower-case simple name, display name, and runtime class in the shared
 * Odin runtime assembly. It has no property descriptors.
 */
using System.ComponentModel;
using IxleRen.Common.Types;


namespace IxleRen.Common.Foundation
{
  public class ComponentOdinProcessImportMapper : AbstractOdinComponentMapper
  {
    /// <summary>
    /// Left null because no constructor assigns it, so PropertyCollection returns null.
    /// </summary>
    private static PropertyDescriptorCollection fPropertyCollection = null;


    #region AbstractMapper overrides
    #region AbstractComponentMapper overrides

    public override IxleRenComponentType
      IxleRenComponentType
    {
      get
      {
        return IxleRenComponentType.OdinProcessImporter;
      }
    }

    public override string
      SimpleName
    {
      get
      {
        return "odinprocessimporter";
      }
    }

    public override string
      DisplayName
    {
      get
      {
        return "OdinProcessImporter";
      }
    }

    public override string
      FullClassName
    {
      get
      {
        // The strings here say ProcessImporter and carry no Component suffix, even though the
        // mapper class is named ProcessImport.
        return "IxleRen.Odin.RuntimeComponent.OdinProcessImporter";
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
