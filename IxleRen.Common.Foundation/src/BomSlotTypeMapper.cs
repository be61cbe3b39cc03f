using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// ObjectMapper for BomSlotType Items.
	/// </summary>
	public class BomSlotTypeMapper : AbstractORMapper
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
			get { return IxleRenObjectType.BomSlotType; }
		}

		/// <summary>
		/// Gets the simplename for a BomSlotType Item.
		/// </summary>
		public override string SimpleName
		{
			get { return "bomslottype"; }
		}

		/// <summary>
		/// Gets the displayname for a BomSlotType Item.
		/// </summary>
		public override string DisplayName
		{
			get { return "BomSlotType"; }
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
				// Must match the DataTable name inside DataSetBomSlotType.
				return "MrBomSlotTypeAttr";
			}
		}
        
		/// <summary>
		/// Specific Attribute table name.
		/// </summary>
		public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				// Database table that holds the attributes of slot types.
				return "MR_BOM_SLOT_TYPE_ATTR";
			}
		}
        
		/// <summary>
		/// 	Primary key of the BomSlotType attribute data table
		/// </summary>
		public override string SpecificAttributeDataTablePK
		{
			get
			{
				// Key column of the slot type attribute table, with the SLT prefix.
				return "SLT_DBID";
			}
		}
        
		/// <summary>
		/// Creates a TypedDataSet for the ObjectType of a mapper.
		/// </summary>
		/// <returns>DataSet to create.</returns>
		public override DataSet CreateTypedDataSet()
		{
            // A fresh DataSet per call; it is not shared between loads.
            return new DataSetBomSlotType();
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
			// Single-item load procedure, with the same parameter contract as GET_ITEMS.
			get { return "GET_BOM_SLOT_TYPE"; }
		}
		#endregion
	}
}
