/*
 * Maps the printer item type onto the repository and onto its runtime class in the RuntimeObjects
 * assembly. GetAssembliesToReference adds the types DLL and the runtime objects DLL to the base
 * list. The other members name the attribute table and its key, the typed data set, and the
 * single-item and complete-hierarchy stored procedures. They also list the tables the hierarchy
 * load fills, which include the input bin and form attribute tables next to the printer's own.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;


using IxleRen.Repository.TypedDataSet;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Repository;

namespace IxleRen.Common.Foundation
{
	public class PrinterMapper:AbstractORMapper
	{
    #region Member
    private static PropertyDescriptorCollection fPropertyCollection = null;
    #endregion



    #region AbstractMapper overrides

    public override String AssemblyName
    {
      get
      {
        return "IxleRen.Odin.RuntimeObjects";
      }
    }

    public override string FullClassName
    {
      get
      {
        return "IxleRen.Odin.RuntimeObjects.Printer";
      }
    }

		public override string SimpleName
		{
			get
			{
        return "printer";
			}
		}

    public override string DisplayName
    {
      get
      {
        return "Printer";
      }
    }

    /// <summary>
    /// Appends the two DLL names to whatever the base returns rather than replacing that list.
    /// </summary>
    protected override string[] GetAssembliesToReference()
		{
			return ArrayUtils.Concat( base.GetAssembliesToReference(), new string[] { "IxleRen.Odin.Types.dll", "IxleRen.Odin.RuntimeObjects.dll" } );
		}


    public override IxleRenObjectType ObjectType
		{
			get
			{
        return IxleRenObjectType.Printer;
			}
		}


    public override String SpecificAttributeDataTableName
    {
      get
      {
        return "MrPrinterAttr";
      }
    }


    public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				return "MR_PRINTER_ATTR";
			}
		}


    public override string SpecificAttributeDataTablePK
    {
      get
      {
        return "PR_DBID";
      }
    }


    /// <summary>
    /// Returns a new DataSetPrinter on each call.
    /// </summary>
    public override System.Data.DataSet CreateTypedDataSet()
		{
			return new DataSetPrinter();
		}


    public override PropertyDescriptorCollection PropertyCollection
    {
      get
      {
        return fPropertyCollection;
      }
    }

    public override string StoredProcedureForSingleItemLoading 
    {
      get
      {
        return "GET_PRINTER";
      }
    }

    public override string StoredProcedureForCompleteHierarchyLoading
    {
      get
      {
        return "GET_PRINTER_EX";
      }
    }

    /// <summary>
    /// Copies the names into a new list and then into a new array, so each get returns a separate
    /// array that a caller may change without affecting later calls.
    /// </summary>
    public override String[] TableNamesForCompleteHierarchyLoading
    {
      get
      {
        List<String> tableNames = new List<string>( new string[] {
              "MrHierarchy",
              "MrItem",
              "MrPrinterAttr",
              "MrInputBinAttr",
              "MrFormAttr",
              "MrReference"
            } );

        return tableNames.ToArray();
      }
    }
    #endregion
  }
}
