/*
 * Describes to the OR-mapping base how a data object query item is stored. It sets which
 * properties the item exposes, which typed DataSet and attribute table hold it, and which stored
 * procedure loads one item. The static constructor builds the property list once, taking column
 * ordinals from typed DataTables created only for that purpose. The overriding properties then
 * hand that list and fixed table, key and procedure names to AbstractORMapper. The only shared
 * state is the static descriptor collection, which PropertyCollection returns unchanged.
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
	public class DataObjectQueryMapper : AbstractORMapper
	{
		/// <summary>
		/// Built once by the static constructor and shared by every instance of this mapper, so any
		/// change made through the collection PropertyCollection returns is seen by all of them.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;
		
		/// <summary>
		/// Runs once, before the type is first used. Each descriptor pairs a lower-case key and a
		/// display name with a value type, a default, four flags, resource texts for description
		/// and category, and the repository table plus column ordinal it maps to.
		/// </summary>
		static DataObjectQueryMapper()
		{
			// These tables are created only to read column ordinals, so each ordinal below follows
			// the column order of the generated typed DataSet. Regenerating it with columns in
			// another order shifts the ordinals with it.
			DataSetDataObjectQuery.MrItemDataTable mrItemDataTable = new IxleRen.Repository.TypedDataSet.DataSetDataObjectQuery.MrItemDataTable();
			DataSetDataObjectQuery.MrDataObjectQueryAttrDataTable mrAttrDataTable = new IxleRen.Repository.TypedDataSet.DataSetDataObjectQuery.MrDataObjectQueryAttrDataTable();
			
			// Query comes from the type-specific attribute table, while description, name and id
			// come from the shared MrItem table. ChildId is given RepositoryTable.Undefined and
			// ordinal -1, so it is tied to no column of either table.
			fPropertyCollection = 
				CreatePropertyDescriptorCollection(
				                                   new IxleRenPropertyDescriptor[] {
				                                   	new IxleRenPropertyDescriptor(
				                                   		"query",
				                                   		"Query",
				                                        typeof (string),
				                                        string.Empty,
				                                        false,
				                                        false,
				                                        false,
				                                        true,
				                                        SR.Query,
				                                        SR.Common,
				                                        RepositoryTable.SpecificAttributes,
				                                        mrAttrDataTable.DOQ_QUERYColumn.Ordinal),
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
				                                   typeof(DataObjectQueryMapper));
		}



		/// <summary>
		/// type of objects that are loaded via this mapper.
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			// Differs from the XData values returned by the script and variable mappers, which is
			// what sets this mapper apart from those near-identical classes.
			get { return IxleRenObjectType.XDataQuery; }
		}

        
        /// <summary>
		/// "simple" name of DesignTables
		/// used for generated code
		/// </summary>
		public override string SimpleName
		{
			// A constant literal, so it is the same for every instance and never depends on loaded
			// data.
			get { return "dataobjectquery"; }
		}
		
		
		/// <summary>
		/// Property Collection
		/// </summary>
		public override PropertyDescriptorCollection PropertyCollection
		{
			// Hands out the shared static collection itself rather than a copy.
			get { return fPropertyCollection; }
		}


        /// <summary>
        /// Get the name of the specific attribute table
        /// </summary>
		public override string SpecificAttributeDataTableName 
        {
			// Typed DataSet table name; by the generator's naming it is the table whose typed
			// class, MrDataObjectQueryAttrDataTable, supplies the DOQ_QUERY ordinal in the static
			// constructor.
			get { return "MrDataObjectQueryAttr"; }
	    }


        /// <summary>
        /// Get the name of the specific attribute table in the database
        /// </summary>
		public override string SpecificAttributeTableDatabaseName 
        {
			// Database-side name of the same attribute table. It differs from the DataSet name in
			// casing and underscores, so a rename has to touch both.
			get { return "MR_DATA_OBJECT_QUERY_ATTR"; }
		}
        
        
        /// <summary>
		/// Get the primary key column for the specific attribute table.
		/// </summary>
		public override string SpecificAttributeDataTablePK 
        {
			// Key column of the attribute table, carrying the same DOQ_ prefix as the DOQ_QUERY
			// column mapped above.
			get { return "DOQ_DBID"; }
		}
        
        
        /// <returns>a new typed DataSet</returns>
		public override DataSet CreateTypedDataSet()
		{
			// Creates a new, empty DataSetDataObjectQuery on each call, so two loads never share
			// one DataSet.
			return new IxleRen.Repository.TypedDataSet.DataSetDataObjectQuery();
		}
	
		
		/// <summary>
		/// Indicates, if objects of this type can have children.
		/// </summary>
		public override bool CanHavePersistedChildren 
        {            
			// Always false for this type, in line with the null reference table name that follows.
			get { return false; }
		}
		
		
		/// <summary>
		/// Name of the table that stores references.
		/// </summary>
		public override string ReferenceDataTableName
		{			
			// Returns null instead of a table name, so code reading it gets no reference table for
			// query items.
			get { return null; }
		}


        /// <summary>
        /// Name of the "single item loading" stored procedure
        /// </summary>
		public override string StoredProcedureForSingleItemLoading
		{
			// Procedure name for loading a single query item; it follows the same GET_DATA_OBJECT_
			// pattern as the script and variable mappers.
			get { return "GET_DATA_OBJECT_QUERY"; }
		}
	}
}
