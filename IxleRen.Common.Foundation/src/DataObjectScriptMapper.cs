/*
 * Describes to the OR-mapping base how a data object script item is stored. It covers its
 * properties, its typed DataSet and attribute table, and the stored procedure that loads one item.
 * The static constructor builds the descriptor list once, taking column ordinals from typed
 * DataTables made only for that lookup. The overriding properties pass that list and fixed names
 * to AbstractORMapper. Apart from its own table, key, procedure and object-type names and the
 * ScriptCode column, it has the same shape as the query mapper.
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
	public class DataObjectScriptMapper : AbstractORMapper
	{
		/// <summary>
		/// Created once in the static constructor and shared by all instances. Whatever is done to
		/// the collection through PropertyCollection affects every script mapper.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;
		
		/// <summary>
		/// Runs once, before the type is first used. Each descriptor gives a key, a display name, a
		/// value type, a default, four flags, description and category resource texts, and the
		/// repository table and column ordinal that back the value.
		/// </summary>
		static DataObjectScriptMapper()
		{
			// Only the Ordinal of single columns is read from these tables, so the descriptors
			// track whatever column order the typed DataSetDataObjectScript was generated with.
			DataSetDataObjectScript.MrItemDataTable mrItemDataTable = new IxleRen.Repository.TypedDataSet.DataSetDataObjectScript.MrItemDataTable();
			DataSetDataObjectScript.MrDataObjectScriptAttrDataTable mrAttrDataTable = new IxleRen.Repository.TypedDataSet.DataSetDataObjectScript.MrDataObjectScriptAttrDataTable();
			
			// ScriptCode is read from the specific attribute table's DOS_SCRIPT_CODE column, and
			// the name, description and id from MrItem. ChildId has RepositoryTable.Undefined with
			// ordinal -1 and so maps to no column.
			fPropertyCollection = 
				CreatePropertyDescriptorCollection(
				                                   new IxleRenPropertyDescriptor[] {
				                                   	new IxleRenPropertyDescriptor(
				                                   		"scriptcode",
				                                   		"ScriptCode",
				                                        typeof (string),
				                                        string.Empty,
				                                        false,
				                                        false,
				                                        false,
				                                        true,
				                                        SR.Script,
				                                        SR.Common,
				                                        RepositoryTable.SpecificAttributes,
				                                        mrAttrDataTable.DOS_SCRIPT_CODEColumn.Ordinal),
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
				                                   typeof(DataObjectScriptMapper));
		}



		/// <summary>
		/// type of objects that are loaded via this mapper.
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			// The XDataScript value distinguishes this mapper from the query and variable mappers,
			// whose other members are built the same way.
			get { return IxleRenObjectType.XDataScript; }
		}

        
        /// <summary>
		/// "simple" name of DesignTables
		/// used for generated code
		/// </summary>
		public override string SimpleName
		{
			// Constant key for this type, the same for every instance.
			get { return "dataobjectscript"; }
		}
		
		
		/// <summary>
		/// Property Collection
		/// </summary>
		public override PropertyDescriptorCollection PropertyCollection
		{
			// Returns the shared static collection, not a per-instance copy.
			get { return fPropertyCollection; }
		}


        /// <summary>
        /// Get the name of the specific attribute table
        /// </summary>
		public override string SpecificAttributeDataTableName 
        {
			// Name of the attribute table inside the typed DataSet; by typed DataSet naming it
			// matches the MrDataObjectScriptAttrDataTable class whose DOS_SCRIPT_CODE ordinal is
			// read above.
			get { return "MrDataObjectScriptAttr"; }
	    }


        /// <summary>
        /// Get the name of the specific attribute table in the database
        /// </summary>
		public override string SpecificAttributeTableDatabaseName 
        {
			// Database name for the same table. Because it differs from the DataSet name in form,
			// renaming the table means changing both strings.
			get { return "MR_DATA_OBJECT_SCRIPT_ATTR"; }
		}
        
        
        /// <summary>
		/// Get the primary key column for the specific attribute table.
		/// </summary>
		public override string SpecificAttributeDataTablePK 
        {
			// Primary key of the attribute table, with the DOS_ prefix shared by the
			// DOS_SCRIPT_CODE column.
			get { return "DOS_DBID"; }
		}
        
        
        /// <returns>a new typed DataSet</returns>
		public override DataSet CreateTypedDataSet()
		{
			// Returns a fresh, empty typed DataSet on each call, so separate loads do not share
			// one DataSet.
			return new IxleRen.Repository.TypedDataSet.DataSetDataObjectScript();
		}
	
		
		/// <summary>
		/// Indicates, if objects of this type can have children.
		/// </summary>
		public override bool CanHavePersistedChildren 
        {            
			// Script items are never treated as having persisted children; this goes together with
			// the null reference table below.
			get { return false; }
		}
		
		
		/// <summary>
		/// Name of the table that stores references.
		/// </summary>
		public override string ReferenceDataTableName
		{			
			// Null rather than a table name: script items have no reference table.
			get { return null; }
		}


        /// <summary>
        /// Name of the "single item loading" stored procedure
        /// </summary>
		public override string StoredProcedureForSingleItemLoading
		{
			// Stored procedure used to load one script item, named in the same GET_DATA_OBJECT_
			// pattern as its sibling mappers.
			get { return "GET_DATA_OBJECT_SCRIPT"; }
		}
	}
}
