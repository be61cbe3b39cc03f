using System;
using System.ComponentModel;
using System.Data;
using IxleRen.Repository.TypedDataSet;
using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// AbstractORMapper for the Calvetro organizational level.
	/// </summary>
	public class CalvetroSystemMapper : AbstractORMapper
	{
		#region Fields

		/// <summary>
		/// Never assigned in the code shown, so PropertyCollection returns null for this mapper
		/// unless set elsewhere.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;

		#endregion

		#region Public properties

		public override IxleRenObjectType ObjectType
		{
			get
			{
				return IxleRenObjectType.System;
			}
		}

		public override PropertyDescriptorCollection PropertyCollection
		{
			get
			{
				return fPropertyCollection;
			}
		}

		public override string DisplayName
		{
			get
			{
				return "Calvetro";
			}
		}
		
		/// <summary>
		/// The root cannot be fetched by a linear stored procedure (e.g, 
		/// we have not root field, as we do in the catalog), so it 
		/// cannot be getted by our CreateGetStoredProcedure algorithm)
		/// </summary>
		public override bool CreateGetStoredProcedure
		{
			get
			{
				return false;
			}
		}

		public override string SpecificAttributeDataTableName
		{
			get
			{
				return "MrSystemAttr";
			}
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				return "MR_SYSTEM_ATTR";
			}
		}

		public override string SpecificAttributeDataTablePK
		{
			get
			{
				return "SYA_DBID";
			}
		}

		#endregion

		#region Index CTORS

		/// <summary>
		/// Each call returns a new, empty DataSetSystem that the caller fills and owns.
		/// </summary>
		public override DataSet CreateTypedDataSet()
		{
			return new DataSetSystem();
		}

		public override bool CanHavePersistedChildren
		{
			get
			{
				// Only true when more organizational levels are implemented
				return false;
			}
		}

		/// <summary>
		/// Builds the item through the base mapper, then adds its references of type Enterprise to
		/// the item's reference pool.
		/// </summary>
		public override RepositoryItem CreateItem(DataRow itemRow, DataRow attributeRow, DataRow relationAttributeRow, DataRow[] referenceRows, long? parentRelationId, bool inheritAttributes, string parentRelationOId, string externalChildId)
		{
			RepositoryItem item = base.CreateItem(itemRow, attributeRow, relationAttributeRow, referenceRows, parentRelationId, inheritAttributes, parentRelationOId, externalChildId);
			// Runs after base.CreateItem, because the pool is filled on the item that call
			// returns.
			PopulateReferencePool(item, referenceRows, RepositoryReferenceType.Enterprise, false);
			return item;
		}

		#endregion

		#region AbstractMapper

		public override string StoredProcedureForSingleItemLoading
		{
			get
			{
				return "GET_SYSTEM_FROM_DBID";
			}
		}

		/// <summary>
		/// The system root is stored without versions, so version handling does not apply to it.
		/// </summary>
		public override bool IsVersionedType
		{
			get
			{
				return false;
			}
		}

		#endregion
	}
}
