/*
 * Supplies the fixed identity of the MWS assistant manager component and the two DLLs it needs
 * referenced, and defines no property descriptors of its own.
 */
using System.ComponentModel;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
  public class ComponentMwsAssistantMapper : AbstractComponentMapper
  {
    /// <summary>
    /// No constructor assigns this field, so PropertyCollection returns null for this mapper rather
    /// than an empty collection.
    /// </summary>
    private static PropertyDescriptorCollection fPropertyCollection = null;

    public override IxleRenComponentType IxleRenComponentType
    {
      get
      {
        return IxleRenComponentType.MwsAssistantManager;
      }
    }

    protected override string[] GetAssembliesToReference()
    {
      // The inherited list is combined with the assistant DLL, whose bare name AssemblyName
      // returns, and with a second types DLL.
      return ArrayUtils.Concat(
        base.GetAssembliesToReference(), new string[] { 
          "IxleRen.MWS.MwsAssistant.dll", 
          "IxleRen.MWS.Types.dll",
      } );
    }

    public override string SimpleName
    {
      get
      {
        return "mwsassistant";
      }
    }

    public override string DisplayName
    {
      get
      {
        return "MwsAssistantManager";
      }
    }

    public override string FullClassName
    {
      get
      {
        return "IxleRen.MWS.MwsAssistantManager";
      }
    }

    public override string AssemblyName
    {
      get
      {
        return "IxleRen.MWS.MwsAssistant";
      }
    }

    public override PropertyDescriptorCollection PropertyCollection
    {
      get
      {
        return fPropertyCollection;
      }
    }
  }
}
