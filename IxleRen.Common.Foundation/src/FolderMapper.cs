using System.Data;
using IxleRen.Common.Types;
using System.ComponentModel;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Default Implementation of a mapper.
	/// Overwrites default implementation of some methods
	/// </summary>
	public class FolderMapper : AbstractORMapper
	{
		/// <summary>
		/// Built once in the static constructor and shared by all instances.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;
		
		static FolderMapper()
		{
			// The folder attribute table is created but none of its ordinals are read here.
			// IsTopLevel is instead loaded by hand in CreateItem.
			DataSetFolder.MrItemDataTable mrItemDataTable = new IxleRen.Repository.TypedDataSet.DataSetFolder.MrItemDataTable();
			DataSetFolder.MrFolderAttrDataTable mrAttrDataTable = new IxleRen.Repository.TypedDataSet.DataSetFolder.MrFolderAttrDataTable();
				
				
			// IsTopLevel has no mapped column, so it uses Undefined. Its value comes from
			// FA_IS_TOP_LEVEL in CreateItem.
			fPropertyCollection = 
				CreatePropertyDescriptorCollection(
				                                   new IxleRenPropertyDescriptor[] {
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
				                                       "istoplevel",
				                                       "IsTopLevel",
				                                       typeof(bool), 
				                                       false,
				                                       true,
				                                       false,
				                                       false,
				                                       false,
				                                       SR.IsTopLevel,
				                                       SR.Common,
				                                       IxleRen.Common.Types.RepositoryTable.Undefined)
				                                   },
				                                   typeof(FolderMapper));
		}
		
		/// <summary>
		/// uses base repository item creation methods and then sets the IsTopLevel property.
		/// </summary>
        public override RepositoryItem CreateItem(DataRow itemRow, DataRow attributeRow, DataRow relationAttributeRow,
                                                  DataRow[] referenceRows, long? parentRelationId, bool inheritAttributes,
                                                  string parentRelationOId, string externalChild)
        {
        	// The base class builds the item first, and the folder-specific values are then
        	// layered on top. The attribute row must not be null, because FA_IS_TOP_LEVEL is read
        	// from it directly.
        	RepositoryItem repItem = base.CreateItem(itemRow,attributeRow, relationAttributeRow,referenceRows,parentRelationId, inheritAttributes,
                                        parentRelationOId,externalChild);
        	
        	// special attributes
			char isTopLevel = (char)attributeRow["FA_IS_TOP_LEVEL"];
			// The column holds a single char, not a bool, so it is converted before being stored
			// under the "istoplevel" property name used in the descriptor list.
			repItem.SetAttribute("istoplevel", ConvertCharToBool(isTopLevel));
			
			// references
			PopulateReferencePool(repItem, referenceRows, IxleRen.Common.Types.RepositoryReferenceType.Layout, true);
							
			// At this point the item has its base attributes, the top-level flag and its Layout
			// references.
			return repItem;
        }


		/// <summary>
		/// Property Collection
		/// </summary>
		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}
		
		
		/// <summary>
		/// "simple" name of Folder
		/// used for generated code
		/// </summary>
		public override string SimpleName
		{
			// Generated code relies on this name.
			get { return "folder"; }
		}
		
		
		/// <summary>
		/// Folder
		/// </summary>
		public override string DisplayName
		{
			// This overrides the base DisplayName with a fixed label.
			get { return "Folder"; }
		}

        
        /// <summary>
        /// Get the name of the specific attribute table
        /// </summary>
		public override string SpecificAttributeDataTableName 
        {
			// This must match the table name in DataSetFolder.
			get { return "MrFolderAttr"; }
	    }


        /// <summary>
        /// Get the name of the specific attribute table in the database
        /// </summary>
		public override string SpecificAttributeTableDatabaseName 
        {
			// This is the database counterpart of MrFolderAttr.
			get { return "MR_FOLDER_ATTR"; }
		}
		
		
		/// <returns>a new typed DataSet</returns>
		public override DataSet CreateTypedDataSet()
		{
			// Each call returns a new, empty DataSet.
			return new IxleRen.Repository.TypedDataSet.DataSetFolder();
		}

		
		/// <summary>
		/// type of objects that are loaded via this mapper.
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			// This value ties the mapper to the Folder object type.
			get { return IxleRenObjectType.Folder; }
		}
		
		
		/// <summary>
		/// Get the primary key column for the specific attribute table.
		/// </summary>
		public override string SpecificAttributeDataTablePK 
        {
			// This key column must exist in MrFolderAttr.
			get { return "FA_DBID"; }
		}


        /// <summary>
        /// Name of the "single item loading" stored procedure
        /// </summary>
		public override string StoredProcedureForSingleItemLoading
		{
			// Loads a single folder. GET_FOLDER_EX below loads the whole hierarchy.
			get { return "GET_FOLDER"; }
		}
		
		
		/// <summary>
		/// Name of the "complete hierarchy loading" stored procedure
		/// </summary>
		public override string StoredProcedureForCompleteHierarchyLoading
		{
			// The result sets of this procedure are matched to
			// TableNamesForCompleteHierarchyLoading.
			get { return "GET_FOLDER_EX"; }
		}
		
		
		/// <summary>
		/// Gets an array of table names that represent a complete
		/// hierarchy containing all necessary levels and their attributes
		/// - Hierarchy
		/// - Item
		/// - specific attributes
		/// - references
		/// </summary>
		public override string[] TableNamesForCompleteHierarchyLoading
		{
			// A new array is built on every read, so callers can change the one they get without
			// affecting the mapper.
			get { 
				// The order matters, because it presumably follows the sequence of result sets
				// returned by GET_FOLDER_EX.
				return new string[] {"MrHierarchy", "MrItem", "MrFolderAttr", "MrReference"};
			}
		}
		
		
		/// <summary>
		/// Determines if a "get"-Stored Procedure should be created for this type.
		/// </summary>
		public override bool CreateGetStoredProcedure
		{
			// No generated get procedure is wanted, since GET_FOLDER is named explicitly.
			get { return false; }
		}
		
		
		/// <summary>
		/// Determines, if the specified mapper is designed for versioned objects.
		/// </summary>
		public override bool IsVersionedType
		{
			// Folders are not treated as versioned.
			get { return false; }
		}
	}
}
