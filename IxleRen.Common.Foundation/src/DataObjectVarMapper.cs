/*
 * Describes to the OR-mapping base how a data object variable item is stored. It sets the
 * properties it exposes, its typed DataSet and attribute table, and the stored procedure for
 * loading one item. The static constructor builds seven descriptors once, taking column ordinals
 * from typed DataTables created only for that purpose. Three of them map to the variable-specific
 * attribute table: field length, container-column flag and data link. The overriding properties
 * pass these and fixed table, key and procedure names to AbstractORMapper, and the static
 * collection is the only state shared between instances.
 */
using System.Data;
using System.ComponentModel;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;


namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Default Implementation of a mapper.
	/// Overwrites default implementation of some methods
	/// </summary>
	public class DataObjectVarMapper : AbstractORMapper
	{
		/// <summary>
		/// Filled once by the static constructor and shared by every instance; changing the
		/// collection returned by PropertyCollection changes it for all variable mappers.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;
		
		/// <summary>
		/// Runs once, before the type is first used. Each descriptor holds a key, a display name, a
		/// value type, a default, four flags, description and category resource texts, and the
		/// repository table and column ordinal its value maps to.
		/// </summary>
		static DataObjectVarMapper()
		{
			// Both tables are created only so that column ordinals can be read. The descriptors
			// therefore follow the column order of the generated DataSetDataObjectVar, and a
			// regenerated DataSet with another order shifts them.
			DataSetDataObjectVar.MrItemDataTable mrItemDataTable = new IxleRen.Repository.TypedDataSet.DataSetDataObjectVar.MrItemDataTable();
			DataSetDataObjectVar.MrDataObjectVarAttrDataTable mrAttrDataTable = new IxleRen.Repository.TypedDataSet.DataSetDataObjectVar.MrDataObjectVarAttrDataTable();
			
			// Description, name and id come from MrItem, and FieldLength, IsContainerColumn and
			// DataLink from the DOV_ attribute columns. ChildId has RepositoryTable.Undefined and
			// ordinal -1, so it has no column. Defaults follow each value type: FieldLength is 0
			// as an int, IsContainerColumn is false as a bool, and DataLink is an empty string.
			// Each default has to match the declared type, since both are passed side by side for
			// the same property.
			fPropertyCollection = 
				CreatePropertyDescriptorCollection(
				                                   new IxleRenPropertyDescriptor[] {
				                                   	new IxleRenPropertyDescriptor(
				                                       "description",
				                                       "Description",
				                                       typeof(string), 
				                                       string.Empty,
				                                       false,
				                                       false,
				                                       false,
				                                       true,
				                                       SR.Description,
				                                       SR.Common,
				                                       RepositoryTable.MrItem,
				                                       mrItemDataTable.ITM_DESCRIPTIONColumn.Ordinal),
				                                   	new IxleRenPropertyDescriptor(
				                                       "objectname",
				                                       "ObjectName",
				                                       typeof(string), 
				                                       string.Empty,
				                                       true,
				                                       true,
				                                       true,
				                                       false,
				                                       SR.Descrobjname,
				                                       SR.Identification,
				                                       RepositoryTable.MrItem,
				                                       mrItemDataTable.ITM_LABELColumn.Ordinal),
				                                   	new IxleRenPropertyDescriptor(
				                                   		"fieldlength",
				                                   		"FieldLength",
				                                        typeof (int),
				                                        0,
				                                        true,
				                                        true,
				                                        true,
				                                        false,
				                                        SR.XDataDOVar_FieldLength,
				                                        SR.Common,
				                                        RepositoryTable.SpecificAttributes,
				                                        mrAttrDataTable.DOV_FIELD_LENGTHColumn.Ordinal),
				                                   	new IxleRenPropertyDescriptor(
				                                   		"iscontainercolumn",
				                                   		"IsContainerColumn",
				                                        typeof (bool),
				                                        false,
				                                        false,
				                                        true,
				                                        true,
				                                        true,
				                                        SR.XDataDOVar_IsContainerColumn,
				                                        SR.Common,
				                                        RepositoryTable.SpecificAttributes,
				                                        mrAttrDataTable.DOV_IS_CONTAINER_COLColumn.Ordinal),
				                                   	new IxleRenPropertyDescriptor(
				                                   		"datalink",
				                                   		"DataLink",
				                                        typeof (string),
				                                        string.Empty,
				                                        false,
				                                        true,
				                                        true,
				                                        true,
				                                        SR.XDataDOVar_DataLink,
				                                        SR.Common,
				                                        RepositoryTable.SpecificAttributes,
				                                        mrAttrDataTable.DOV_DATA_LINKColumn.Ordinal),
				                                   	new IxleRenPropertyDescriptor(
				                                       "objectid",
				                                       "ObjectId",
				                                       typeof(string), 
				                                       string.Empty,
				                                       true,
				                                       false,
				                                       false,
				                                       false,
				                                       SR.Descrid,
				                                       SR.Identification,
				                                       RepositoryTable.MrItem,
				                                       mrItemDataTable.ITM_OIDColumn.Ordinal),
				                                   	new IxleRenPropertyDescriptor(
				                                       "childid",
				                                       "ChildId",
				                                       typeof(string), 
				                                       string.Empty,
				                                       true,
				                                       false,
				                                       false,
				                                       false,
				                                       SR.Descrid,
				                                       SR.Identification,
				                                       RepositoryTable.Undefined,
				                                       -1)
				                                   },
				                                   typeof(DataObjectVarMapper));
		}


		/// <summary>
		/// type of objects that are loaded via this mapper.
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			// XDataVariable marks this as the variable mapper, the one difference in kind from the
			// query and script mappers built the same way.
			get { return IxleRenObjectType.XDataVariable; }
		}
        
        
        /// <summary>
		/// "simple" name of DesignTables
		/// used for generated code
		/// </summary>
		public override string SimpleName
		{
			// Constant key, identical for every instance. Unlike the DataSet and table names it
			// spells out "variable" in full.
			get { return "dataobjectvariable"; }
		}
		
		
		/// <summary>
		/// Property Collection
		/// </summary>
		public override PropertyDescriptorCollection PropertyCollection
		{
			// Returns the shared static collection itself.
			get { return fPropertyCollection; }
		}


        /// <summary>
        /// Get the name of the specific attribute table
        /// </summary>
		public override string SpecificAttributeDataTableName 
        {
			// Typed DataSet name of the attribute table; per typed DataSet naming it is the
			// MrDataObjectVarAttrDataTable that supplies the three DOV_ ordinals above.
			get { return "MrDataObjectVarAttr"; }
	    }


        /// <summary>
        /// Get the name of the specific attribute table in the database
        /// </summary>
		public override string SpecificAttributeTableDatabaseName 
        {
			// Database name of the same table. It is kept apart from the DataSet name, so a rename
			// has to update both.
			get { return "MR_DATA_OBJECT_VAR_ATTR"; }
		}
        
        
        /// <summary>
		/// Get the primary key column for the specific attribute table.
		/// </summary>
		public override string SpecificAttributeDataTablePK 
        {
			// Primary key of the attribute table, sharing the DOV_ prefix with the field length,
			// container and data link columns.
			get { return "DOV_DBID"; }
		}
        
        
        /// <returns>a new typed DataSet</returns>
		public override DataSet CreateTypedDataSet()
		{
			// Gives a new empty typed DataSet on each call, so every load works on its own
			// DataSet.
			return new IxleRen.Repository.TypedDataSet.DataSetDataObjectVar();
		}
	
		
		/// <summary>
		/// Indicates, if objects of this type can have children.
		/// </summary>
		public override bool CanHavePersistedChildren 
        {            
			// Variable items are never treated as having persisted children, which matches the
			// null reference table below.
			get { return false; }
		}
		
		
		/// <summary>
		/// Name of the table that stores references.
		/// </summary>
		public override string ReferenceDataTableName
		{			
			// Returns null instead of a table name, so there is no reference table for variable
			// items.
			get { return null; }
		}


        /// <summary>
        /// Name of the "single item loading" stored procedure
        /// </summary>
		public override string StoredProcedureForSingleItemLoading
		{
			// Stored procedure for loading a single variable item, following the GET_DATA_OBJECT_
			// pattern of the sibling mappers.
			get { return "GET_DATA_OBJECT_VAR"; }
		}
	}
}
