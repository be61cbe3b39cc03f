/*
 * Describes the value-help repository object to the shared mapping base: its object type, simple
 * and display names, typed dataset, attribute DataTable and database table, key column and
 * single-item stored procedure. The static constructor builds the property descriptors once, and
 * every instance shares them through PropertyCollection. Each descriptor ties a property to either
 * the item table or the value-help attribute table and to a column ordinal of the matching typed
 * DataTable. Items of this type report no persisted children and no reference table.
 */
namespace IxleRen.Common.Foundation
{
	#region Using Directives
	using System;
	using System.Data;
	using System.ComponentModel;

	using IxleRen.Repository.TypedDataSet;
	using IxleRen.Common.Types;
	#endregion

	#region ValueHelpMapper
	/// <summary>
	/// Provides specifics for the MR_VALUE_HELP object
	/// </summary>
	
	public class ValueHelpMapper : AbstractORMapper
	{
		/// <summary>
		/// Set once by the static constructor and returned by PropertyCollection for every
		/// instance.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;

		static ValueHelpMapper()
		{
			// These typed tables are built only so their column ordinals can be read, which keeps
			// each descriptor's column index in step with the typed dataset schema.
			var MrItem = new DataSetValueHelp.MrItemDataTable();
			var MValueHelp = new DataSetValueHelp.MrValueHelpAttrDataTable();

			// Array order matters, because the converter call below reaches the version descriptor
			// by its index.
			var propertyDescriptor = new IxleRenPropertyDescriptor[]
				{
					new IxleRenPropertyDescriptor("objectname" 	, "ObjectName" 		, typeof(System.String)						, String.Empty 			, true 	,
						true 	, true, false, SR.Descrobjname, 	SR.Identification	, RepositoryTable.IetmTable, MrItem.ITM_LABELColumn.Ordinal)
	
					, new IxleRenPropertyDescriptor("objectid"  , "ObjectId"  		, typeof(System.String)  					, String.Empty 		, true 	, 
					false, false, false, SR.Descrid	      	, SR.Identification	, RepositoryTable.IetmTable, MrItem.ITM_OIDColumn.Ordinal)

					, new IxleRenPropertyDescriptor("description", "Description" 	, typeof(System.String)						, String.Empty 			, false , 
						false, false, true, 	SR.Description		, SR.Common			, RepositoryTable.IetmTable, MrItem.ITM_DESCRIPTIONColumn.Ordinal)

					, new IxleRenPropertyDescriptor("valuehelptype"  , "ValueHelpType", typeof(ValueHelpType)		, ValueHelpType.TextBox	, false , 
						false, true, true, SR.ValueHelpType		, SR.Common			, RepositoryTable.AttrTable, MValueHelp.VHL_VALUE_HELP_TYPEColumn.Ordinal)

					, new IxleRenPropertyDescriptor("valuehelp"  , "ValueHelp"		, typeof(System.String)						, String.Empty			, false , 
						false, false, true, SR.ValueHelp		 	, SR.Common			, RepositoryTable.AttrTable, MValueHelp.VHL_VALUE_HELPColumn.Ordinal)

					, new IxleRenPropertyDescriptor("vernr" 	, "Version" 			, typeof(System.Int32)						, 0						, true	 	,
						false, true, false, SR.VersionNumber	, SR.Identification	, RepositoryTable.IetmTable, MrItem.ITM_VERSION_NRColumn.Ordinal)
					, new IxleRenPropertyDescriptor("verlabel"  , "VersionLabel"  	, typeof(System.String)  					, String.Empty 		, true 	, 
					false, true, false, SR.VersionLabel 	, SR.Identification	, RepositoryTable.IetmTable, MrItem.ITM_VERSION_LABELColumn.Ordinal)
				};

			// Index 5 is the "vernr" entry (objectname 0, objectid 1, description 2, valuehelptype
			// 3, valuehelp 4); inserting or reordering entries above it would attach the version
			// converter to the wrong property.
			propertyDescriptor[5].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);
			fPropertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(propertyDescriptor, typeof(ValueHelpMapper));
		}

		public override IxleRenObjectType ObjectType
		{
			get { return IxleRenObjectType.ObjectvaluehelpObject; }
		}

		public override string SimpleName
		{
			get { return "valuehelp"; }
		}

		public override string DisplayName
		{
			get { return "ValueHelp"; }
		}

		public override PropertyDescriptorCollection PropertyCollection
		{
			get{return fPropertyCollection;}
		}

		public override string SpecificAttributeDataTableName
		{
			get{return "MrValueHelpAttr";}
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get{return "MR_VALUE_HELP_ATTR";}
		}

		public override string SpecificAttributeDataTablePK
		{
			// Key column of the specific attribute table, used together with the DataTable name
			// MrValueHelpAttr and the database name MR_VALUE_HELP_ATTR.
			get{return "VHL_DBID";}
		}

		public override DataSet CreateTypedDataSet()
		{
			return new DataSetValueHelp();	
		}

		public override bool CanHavePersistedChildren
		{
			get { return false; }
		}

		public override string ReferenceDataTableName
		{
			// Null is returned, so no reference DataTable name is given for this type.
			get { return null; }
		}

		public override string StoredProcedureForSingleItemLoading
		{
			// Database procedure name used to load one value-help item.
			get { return "GET_VALUE_HELP"; }
		}
	}
	#endregion
}
