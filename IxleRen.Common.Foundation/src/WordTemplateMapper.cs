/*
 * Describes the word-template repository object to the shared mapping base: its object type,
 * simple and display names, typed dataset, attribute DataTable and database table, key column and
 * single-item stored procedure. Its property descriptors all point at columns of the item table;
 * they are built once in the static constructor and shared by every instance. Unlike the
 * value-help mapper it reports itself as a versioned type, and it overrides CreateItem only to
 * hand every argument unchanged to the base implementation. Items report no persisted children.
 */
namespace IxleRen.Common.Foundation
{
	#region Using Directives
	using System.ComponentModel;
	using System.Data;
	using IxleRen.Common.Types;
	using IxleRen.Common.Utils;
	using IxleRen.Repository.TypedDataSet;
	#endregion

	#region WordTemplateMapper
	/// <summary>
	/// Provides specifics for the MR_WORD_TEMPLATE object
	/// </summary>
	
	public class WordTemplateMapper : AbstractORMapper
	{
		#region Фields
		/// <summary>
		/// Static and assigned only by the static constructor, so all instances return the same
		/// collection.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;
		#endregion Фields

		static WordTemplateMapper()
		{
			// The typed item table is created only for its column ordinals, which fix each
			// descriptor to a column of the item table.
			var MrItem = new DataSetWordTemplate.MrItemDataTable();
			new DataSetWordTemplate.MrWordTemplateAttrDataTable();

			// All five descriptors use RepositoryTable.IetmTable; none of them reads from the
			// word-template attribute table.
			var propertyDescriptor = new IxleRenPropertyDescriptor[]
				{
					new IxleRenPropertyDescriptor("objectname" 	, "ObjectName" 		, typeof(System.String)						, string.Empty 			, true , 
						true, true, false, 	SR.Descrobjname		, SR.Identification	, RepositoryTable.IetmTable, MrItem.ITM_LABELColumn.Ordinal),

						new IxleRenPropertyDescriptor("description", "Description" 	, typeof(System.String)						, string.Empty 			, false , 
						false, true, true, 	SR.Description		, SR.Identification	, RepositoryTable.IetmTable, MrItem.ITM_DESCRIPTIONColumn.Ordinal),

					new IxleRenPropertyDescriptor("objectid"  	, "ObjectId"  		, typeof(System.String)  					, string.Empty 		, true , 
						true, true, false, SR.Descrid	      	, SR.Identification	, RepositoryTable.IetmTable, MrItem.ITM_OIDColumn.Ordinal),
					
					new IxleRenPropertyDescriptor("vernr" 	, "Version" 			, typeof(System.Int32)						, 0						, true	 	,
						false, true, false, SR.VersionNumber	, SR.Identification	, RepositoryTable.IetmTable, MrItem.ITM_VERSION_NRColumn.Ordinal),

					new IxleRenPropertyDescriptor("verlabel"  , "VersionLabel"  	, typeof(System.String)  					, string.Empty 		, true 	, 
					false, true, false, SR.VersionLabel 	, SR.Identification	, RepositoryTable.IetmTable, MrItem.ITM_VERSION_LABELColumn.Ordinal)
				};

			// Index 3 is "vernr" here (objectname 0, description 1, objectid 2), unlike index 5 in
			// ValueHelpMapper, so this index has to change whenever the array above is reordered.
			propertyDescriptor[3].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);
			fPropertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(propertyDescriptor, typeof(WordTemplateMapper));
		}

		#region Properties
		/// <summary>
		/// Passes all eight arguments to the base in the same order, so the item built is exactly
		/// the one the base CreateItem returns.
		/// </summary>
		public override RepositoryItem CreateItem(DataRow itemRow, DataRow attributeRow, DataRow relationAttributeRow, DataRow[] referenceRows, long? parentRelationId, bool inheritAttributes, string parentRelationOId, string externalChild)
		{
			return base.CreateItem(itemRow,attributeRow,relationAttributeRow,referenceRows,parentRelationId,inheritAttributes,parentRelationOId, externalChild);
		}
		
		public override PropertyDescriptorCollection PropertyCollection
		{
			get{return fPropertyCollection;}
		}
		
		public override string SimpleName
		{
			get { return "wordtemplate"; }
		}

		public override string DisplayName
		{
			get { return "WordTemplate"; }
		}

		public override string SpecificAttributeDataTableName
		{
			get{return "MrWordTemplateAttr";}
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get{return "MR_WORD_TEMPLATE_ATTR";}
		}

		public override DataSet CreateTypedDataSet()
		{
			return new DataSetWordTemplate();	
		}

		public override IxleRenObjectType ObjectType
		{
			get { return IxleRenObjectType.ObjectwordtemplateObject; }
		}

		/// <summary>
		/// Key column of MR_WORD_TEMPLATE_ATTR, paired with the DataTable name MrWordTemplateAttr
		/// above.
		/// </summary>
		public override string SpecificAttributeDataTablePK
		{
			get{return "WTA_DBID";}
		}

		public override string StoredProcedureForSingleItemLoading
		{
			get { return "GET_WORD_TEMPLATE"; }
		}

		/// <summary>
		/// True marks word templates as versioned, alongside the Version and VersionLabel
		/// descriptors that read item-table columns.
		/// </summary>
		public override bool IsVersionedType
		{
			get { return true; }
		}

		public override bool CanHavePersistedChildren
		{
			get { return false; }
		}

		#endregion
	}
	#endregion
}
