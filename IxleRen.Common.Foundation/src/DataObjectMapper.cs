/*
 * Describes how the data object item type maps onto the repository. It names the object type, its
 * specific attribute table under both its data set name and its database name, and that table's
 * key column. It also names the typed data set to fill and the two stored procedures, one for
 * loading a single item and one for loading its complete hierarchy.
 * TableNamesForCompleteHierarchyLoading lists the data tables for the hierarchy load.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
  /// <summary>
  /// Summary description for DataObjectMapper.
  /// </summary>
  public class DataObjectMapper : AbstractORMapper
  {

    #region Member

    private static PropertyDescriptorCollection fPropertyCollection = null;

    #endregion


    #region AbstractMapper overrides



    public override IxleRenObjectType ObjectType
    {
      get
      {
        return IxleRenObjectType.DataObject;
      }
    }


    public override string SimpleName
    {
      get
      {
        return "dataobject";
      }
    }

    public override PropertyDescriptorCollection PropertyCollection
    {
      get
      {
        return fPropertyCollection;
      }
    }


    /// <summary>
    /// Data set name of the attribute table; SpecificAttributeTableDatabaseName gives the same
    /// table as spelled in the database.
    /// </summary>
    public override String SpecificAttributeDataTableName
    {
      get
      {
        return "MrDataObjectAttr";
      }
    }


    public override string SpecificAttributeTableDatabaseName
    {
      get
      {
        return "MR_DATA_OBJECT_ATTR";
      }
    }


    public override string SpecificAttributeDataTablePK
    {
      get
      {
        return "DO_DBID";
      }
    }



    /// <summary>
    /// Each call returns a new, empty DataSetDataObject, so callers never share loaded rows through
    /// this mapper.
    /// </summary>
    public override System.Data.DataSet CreateTypedDataSet()
    {
      return new DataSetDataObject();
    }

    public override string StoredProcedureForSingleItemLoading 
    {
      get
      {
        return "GET_DATA_OBJECT";
      }
    }

    public override string StoredProcedureForCompleteHierarchyLoading
    {
      get
      {
        return "GET_DATA_OBJECT_EX";
      }
    }

    /// <summary>
    /// A new array is built on every get, so a caller that edits the result cannot change what
    /// later calls return; besides the data object attribute table, it names its var, script and
    /// query attribute tables.
    /// </summary>
    public override String[] TableNamesForCompleteHierarchyLoading
    {
      get
      {
        return new string[] {
              "MrHierarchy",
              "CustomAttrLink",
              "MrItem",
              "MrDataObjectAttr",
              "MrDataObjectVarAttr",
              "MrDataObjectScriptAttr",
              "MrDataObjectQueryAttr",
              "MrReference"
            };
      }
    }
    #endregion
  }
}
