/*
 * Gives the database-task component its fixed identity through AbstractOdinComponentMapper
 * overrides: component type, lower-case simple name, display name, and runtime class within the
 * shared Odin runtime assembly. It has no property descriptors.
 */
using System.ComponentModel;
using IxleRen.Common.Types;


namespace IxleRen.Common.Foundation
{
  public class ComponentOdinDbTaskMapper : AbstractOdinComponentMapper
  {
    /// <summary>
    /// Left null because nothing in this class assigns it, so PropertyCollection returns null.
    /// </summary>
    private static PropertyDescriptorCollection fPropertyCollection = null;


    #region AbstractMapper overrides
    #region AbstractComponentMapper overrides

    public override IxleRenComponentType
      IxleRenComponentType
    {
      get
      {
        // The enum member is spelled OdinDBTasks, while the display and class names use DbTasks.
        return IxleRenComponentType.OdinDBTasks;
      }
    }

    public override string
      SimpleName
    {
      get
      {
        return "odindbtasks";
      }
    }

    public override string
      DisplayName
    {
      get
      {
        return "OdinDbTasks";
      }
    }

    public override string
      FullClassName
    {
      get
      {
        return "IxleRen.Odin.RuntimeComponent.OdinDbTasksComponent";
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
