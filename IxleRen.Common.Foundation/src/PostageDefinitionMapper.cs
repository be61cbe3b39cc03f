/*
 * Maps the postage definition item type onto the repository and onto its runtime class. The static
 * constructor builds the property descriptors once, taking column ordinals from typed data tables,
 * and PropertyCollection hands them to every instance. AssemblyName and FullClassName name the
 * runtime class, and GetAssembliesToReference adds the DLLs it lives in to the base list. The rest
 * names the attribute table, its key column, the typed data set and the two loading procedures. It
 * also lists the tables that the complete hierarchy load fills, which include the postage and
 * annex attribute tables.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Schema;

using IxleRen.Repository.TypedDataSet;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Summary description for PostageDefinitionMapper.
	/// </summary>
	public class PostageDefinitionMapper : AbstractORMapper
	{
		#region Members

		/// <summary>
		/// Shared by all instances; assigned once by the static constructor.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection = null;

		#endregion

		#region  Constructors

		static PostageDefinitionMapper()
		{
			// create collection of IxleRenPropertyDescr
			//            (needed for infrastructure -> access to property grid)
			DataSetPostageDefinition.MrItemDataTable miDataTable = new DataSetPostageDefinition.MrItemDataTable();
			// Created only so that descriptors can take ordinals from the item and postage
			// definition attribute columns.
			DataSetPostageDefinition.MrPostageDefAttrDataTable paDataTable = new DataSetPostageDefinition.MrPostageDefAttrDataTable();

			// Unlike the other descriptors, xml is bound to the attribute table (POD_XML column).
			// Slot 5 is a null placeholder that is set further down.
			IxleRenPropertyDescriptor[] properties = new IxleRenPropertyDescriptor[]
			{
				new IxleRenPropertyDescriptor("objectname",     "ObjectName",  typeof(string), string.Empty, true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.Item,        miDataTable.ITM_LABELColumn.Ordinal),
				new IxleRenPropertyDescriptor("description",    "Description", typeof(string), string.Empty, false,false, true, true,  SR.Description,SR.Common,         RepositoryTable.Item,        miDataTable.ITM_DESCRIPTIONColumn.Ordinal),
				new IxleRenPropertyDescriptor("xml",            "Xml",         typeof(string), string.Empty, false,true,  false,true, SR.Xml,        SR.Common,         RepositoryTable.Attributes,  paDataTable.POD_XMLColumn.Ordinal),
				new IxleRenPropertyDescriptor("objectid",       "ObjectId",    typeof(string), string.Empty, true, true,  false, false,   SR.Descrid,       SR.Identification, RepositoryTable.Item,        miDataTable.ITM_OIDColumn.Ordinal),
        new IxleRenPropertyDescriptor("vernr",          "Version",     typeof(int),    0,         true,    false,    true, false,  SR.VersionNumber,SR.Identification, RepositoryTable.Item,        miDataTable.ITM_VERSION_NRColumn.Ordinal),
        null
			};

      // Index 4 is vernr; the version number descriptor gets its own type converter before the
      // collection is built.
      properties[4].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);
			
      // Fills the placeholder at index 5 so no null slot is left in the array.
      properties[5] = new IxleRenPropertyDescriptor("verlabel", "VersionLabel", typeof(string), string.Empty, true, false, true, false, SR.VersionLabel, SR.Identification, RepositoryTable.Item, miDataTable.ITM_VERSION_LABELColumn.Ordinal);

			fPropertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(properties, typeof(PostageDefinitionMapper));

		}
		#endregion

		#region Overrides

    public override IxleRenObjectType ObjectType
    {
      get
      {
        return IxleRenObjectType.PostageDefinition;
      }
    }

    /// <summary>
    /// Names the assembly holding the class given by FullClassName.
    /// </summary>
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
        return "IxleRen.Odin.RuntimeObjects.OdinPostageDefinition";
      }
    }

		public override string SimpleName
		{
			get
			{
        return "postagedefinition";
			}
		}

    public override string DisplayName
    {
      get
      {
        return "PostageDefinition";
      }
    }

		/// <summary>
		/// Starts from the base list and appends the two DLL names, one for the types assembly and
		/// one for the RuntimeObjects assembly that AssemblyName names.
		/// </summary>
		protected override string[] GetAssembliesToReference()
		{
			return ArrayUtils.Concat( base.GetAssembliesToReference(), new string[] { "IxleRen.Odin.Types.dll", "IxleRen.Odin.RuntimeObjects.dll" } );
		}


    public override PropertyDescriptorCollection PropertyCollection
    {
      get
      {
        return fPropertyCollection;
      }
    }


    public override String SpecificAttributeDataTableName
    {
      get
      {
        return "MrPostageDefAttr";
      }
    }


    public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				return "MR_POSTAGEDEF_ATTR";
			}
		}


    public override string SpecificAttributeDataTablePK
    {
      get
      {
        return "POD_DBID";
      }
    }


		public override System.Data.DataSet CreateTypedDataSet()
		{
			return new DataSetPostageDefinition();
		}


    public override string StoredProcedureForSingleItemLoading 
    {
      get
      {
        return "GET_POSTAGEDEF";
      }
    }

    public override string StoredProcedureForCompleteHierarchyLoading
    {
      get
      {
        return "GET_POSTAGEDEF_EX";
      }
    }

    /// <summary>
    /// Builds a new array from a fresh list on each get, so changes a caller makes to the result do
    /// not carry over to later calls.
    /// </summary>
    public override String[] TableNamesForCompleteHierarchyLoading
    {
      get
      {
        List<String> tableNames = new List<string>( new string[] {
              "MrHierarchy",
              "MrItem",
              "MrPostageDefAttr",
              "MrPostageAttr",
              "MrAnnexAttr",
              "MrAnnexRelAttr",
              "MrReference"
            } );

        return tableNames.ToArray();
      }
    }

		
    #endregion

	}

}
