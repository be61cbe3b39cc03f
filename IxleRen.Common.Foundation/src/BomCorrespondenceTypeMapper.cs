using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// ObjectMapper for BomCorrespondenceType Items.
	/// </summary>
	public class BomCorrespondenceTypeMapper : AbstractORMapper
	{
		#region Private member fields

		/// <summary>
		/// Holds the PropertyDescriptorCollection.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the Objecttype for the mapper.
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			get { return IxleRenObjectType.BomCorrespondenceType; }
		}

		/// <summary>
		/// Gets the simplename for a BomCorrespondenceType Item.
		/// </summary>
		public override string SimpleName
		{
			get { return "bomcorrespondencetype"; }
		}

		/// <summary>
		/// Gets the displayname for a BomCorrespondenceType Item.
		/// </summary>
		public override string DisplayName
		{
			get { return "BomCorrespondenceType"; }
		}

		/// <summary>
		/// Verwaltet die PropertyDescriptors zu den einzelnen Objekttypen.
		/// </summary>
		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}

		/// <summary>
		/// Specific Attribute data table name.
		/// </summary>
		public override string SpecificAttributeDataTableName
		{
			get
			{
				// Must match the DataTable name inside DataSetBomCorrespondenceType.
				return "MrBomCorrespondenceTypeAttr";
			}
		}

		/// <summary>
		/// Specific Attribute table name.
		/// </summary>
		public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				// Database table that holds the attributes of correspondence types.
				return "MR_CORRESPONDENCE_TYPE_ATTR";
			}
		}
        
		/// <summary>
		/// 	Primary key of the BomCorrespondenceType attribute data table
		/// </summary>
		public override string SpecificAttributeDataTablePK
		{
			get
			{
				// Key column of the attribute table, with the COT column prefix.
				return "COT_DBID";
			}
		}
        
		/// <summary>
		/// Creates a TypedDataSet for the ObjectType of a mapper.
		/// </summary>
		/// <returns>DataSet to create.</returns>
		public override DataSet CreateTypedDataSet()
		{
            // A fresh DataSet per call; it is not shared between loads.
            return new DataSetBomCorrespondenceType();
		}

		/// <summary>
		/// Gets whether this mapper can have persisted children.
		/// </summary>
		public override bool CanHavePersistedChildren
		{
			get
			{
				return false;
			}
		}
		
		/// <summary>
		/// Returns the name of the store procedure used to load one item.<br/>
		/// <br/>
		/// The meaning of the input and output parameters of the store procedure
		/// is the same as for the store procedure GET_ITEMS, which loads complete nodes.
		/// </summary>
		public override string StoredProcedureForSingleItemLoading
		{
			get { return "GET_CORRESPONDENCE_TYPE"; }
		}

		/// <summary>
		/// Whether all references are marked as deleted when a data set is loaded.
		/// </summary>
		public override bool MarkAllReferencesAsDeletedIfLoadingDataSet
		{
			// Unlike the slot type mapper, references loaded with a data set start out marked as
			// deleted here.
			get { return true; }
		}

		/// <summary>
		/// Base creation runs first, so the item exists before its reference pool is filled from
		/// the same reference rows.
		/// </summary>
		public override RepositoryItem CreateItem(DataRow itemRow, DataRow attributeRow, DataRow relationAttributeRow, DataRow[] referenceRows,
										long? parentRelationId, bool inheritAttributes, string parentRelationOId, string externalChild)
		{
			RepositoryItem item = base.CreateItem(itemRow, attributeRow, relationAttributeRow, referenceRows, parentRelationId, inheritAttributes,
										parentRelationOId, externalChild);
			// create and load references
			PopulateReferencePool(item, referenceRows);
			return item;
		}
		#endregion
	}
}
