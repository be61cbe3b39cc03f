/*
 * Gives the archive component its fixed identity through AbstractOdinComponentMapper overrides:
 * component type, lower-case simple name, display name, and the runtime class inside the shared
 * Odin runtime assembly. It defines no properties.
 */
using System.ComponentModel;
using IxleRen.Common.Types;


namespace IxleRen.Common.Foundation
{
  public class ComponentOdinArchiveMapper : AbstractOdinComponentMapper
  {
    /// <summary>
    /// Never assigned in this class, so PropertyCollection returns null instead of an empty
    /// collection.
    /// </summary>
    private static PropertyDescriptorCollection fPropertyCollection = null;


    #region AbstractMapper overrides
    #region AbstractComponentMapper overrides

    public override IxleRenComponentType
      IxleRenComponentType
    {
      get
      {
        return IxleRenComponentType.OdinArchive;
      }
    }

    public override string
      SimpleName
    {
      get
      {
        return "odinarchive";
      }
    }

    public override string
      DisplayName
    {
      get
      {
        return "OdinArchive";
      }
    }

    public override string
      FullClassName
    {
      get
      {
        return "IxleRen.Odin.RuntimeComponent.OdinArchiveComponent";
      }
    }

    public override string
      AssemblyName
    {
      get
      {
        // Every Odin mapper returns this same assembly name; only FullClassName tells the runtime
        // classes apart.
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
