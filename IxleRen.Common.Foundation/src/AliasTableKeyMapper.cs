/*
 * Maps alias-table keys. Three descriptors (description, object name and object id) all read
 * columns of MrItem, and the key's own attributes sit in MrAliasTableKeyAttr. CreateItem lets the
 * base build the item from its rows and then fills the item's reference pool from the same
 * reference rows with the AliasTableValue reference type. Keys report that they cannot have
 * persisted children, and only a single-item stored procedure is named.
 */
using System.Data;
using System.ComponentModel;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
    internal class AliasTableKeyMapper : AbstractORMapper
    {
        private static readonly PropertyDescriptorCollection fPropertyCollection;

        static AliasTableKeyMapper ()
        {
            // Created only to read column ordinals for the descriptors below.
            DataSetAliasTableKey.MrItemDataTable        itemTable = new DataSetAliasTableKey.MrItemDataTable();
            DataSetAliasTableKey.MrAliasTableKeyAttrDataTable aliasTableKeyAttrTable = new DataSetAliasTableKey.MrAliasTableKeyAttrDataTable();
            fPropertyCollection = CreatePropertyDescriptorCollection (new IxleRenPropertyDescriptor[] 
                {

				new IxleRenPropertyDescriptor( "description", "Description", typeof(string), string.Empty, false, false, false, true, SR.Description, SR.Common, RepositoryTable.MrItem, itemTable.ITM_DESCRIPTIONColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "objectname", "ObjectName", typeof(string), string.Empty, true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_LABELColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "objectid", "ObjectId", typeof(string), string.Empty, true, false, false, false, SR.Descrid, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_OIDColumn.Ordinal )
                }, typeof(AliasTableKeyMapper) );
        }

        public override IxleRenObjectType ObjectType
        {
            get { return IxleRenObjectType.AliasTableKeyPersistent; }
        }

        public override string SimpleName
        {
            get { return "aliastablekey"; }
        }

		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}


		public override string SpecificAttributeDataTableName
		{
			get { return "MrAliasTableKeyAttr"; }
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get { return "MR_ALIAS_TABLE_KEY_ATTR"; }
		}

		public override string SpecificAttributeDataTablePK
		{
			get { return "ATK_DBID"; }
		}

		public override DataSet CreateTypedDataSet()
		{
			return new DataSetAliasTableKey();
		}

		#region CreateItem()

		/// <summary>
		/// Passes every argument unchanged to the base, then adds the key's references to the item
		/// the base returned.
		/// </summary>
		public override RepositoryItem CreateItem(DataRow          itemRow,
											  DataRow          attributeRow,
											  DataRow          relationAttributeRow,
											  DataRow[]        referenceRows,
											  long?            parentRelationId,
											  bool             inheritAttributes,
											  string           parentRelationOId,
											  string           externalChild)
		{
			RepositoryItem item = base.CreateItem( itemRow,
										 attributeRow,
										 relationAttributeRow,
										 referenceRows,
										 parentRelationId,
										 inheritAttributes,
										 parentRelationOId,
										 externalChild );
            // Must follow the base call, since the item has to exist first. The reference type
            // passed here is AliasTableValue.
            PopulateReferencePool (item, referenceRows, RepositoryReferenceType.AliasTableValue, true );
            return item;
		}

		#endregion

		/// <summary>
		/// Keys are stored without children of their own.
		/// </summary>
		public override bool CanHavePersistedChildren
		{
			get { return false; }
		}

		/// <summary>
		/// No hierarchy-loading procedure is overridden here, unlike AliasTableMapper.
		/// </summary>
		public override string StoredProcedureForSingleItemLoading
		{
			get {return "GET_ALIAS_TABLE_KEY"; }
		}        
    }
}
