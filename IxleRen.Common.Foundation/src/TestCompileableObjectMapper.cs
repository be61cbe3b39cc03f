/*
 * Gives a test object type a full class name, a simple name, a display name and an object type,
 * with no attribute table, data set or stored procedure overridden here.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;


namespace IxleRen.Common.Foundation
{
  public class TestCompileableObjectMapper : AbstractORMapper
  {

    #region Members

    private static PropertyDescriptorCollection fPropertyCollection = null;

    #endregion


    #region AbstractMapper overrides

    /// <summary>
    /// A class in the UnitTest namespace; no AssemblyName override appears in this mapper.
    /// </summary>
    public override string FullClassName
    {
      get
      {
        return "UnitTest.TestCompileableObject";
      }
    }


    public override string SimpleName
    {
      get
      {
        return "testcompileableobject";
      }
    }

    public override string DisplayName
    {
      get
      {
        return "TestCompileableObject";
      }
    }


    public override PropertyDescriptorCollection PropertyCollection
    {
      get
      {
        return fPropertyCollection;
      }
    }
    
    public override IxleRenObjectType ObjectType
    {
      get
      {
        return IxleRenObjectType.TestCompileableObject;
      }
    }

    #endregion
  }
}
