#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;

using IxleRen.Repository.TypedDataSet;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

#endregion Using Directives

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Zuständig für die Registrierung, Benachrichtigung und O/R-Mapping von Selektionen mit dem Typed DataSet.
	/// </summary>
	public class SelectionMapper :
        AbstractORMapper
	{
		#region Enum Definitions
		#endregion Enum Definitions

		#region Constant Definitions
		#endregion Constant Definitions

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the SelectionMapper class.
		/// </summary>
		public SelectionMapper() : base()
		{
		}// MConstructor

		/// <summary>
		/// static constructor to create static fields and do one-off initializations of the static class.
		/// </summary>
		static SelectionMapper()
		{
			// These table instances exist only to read column ordinals for the descriptors; the
			// ordinal stored in each descriptor must match the column layout of the tables in the
			// DataSetSelection that CreateTypedDataSet returns.
			DataSetSelection.MrItemDataTable                mrItemDataTable       = new DataSetSelection.MrItemDataTable();
			DataSetSelection.MrSelectionAttrDataTable       mrAttrDataTable       = new DataSetSelection.MrSelectionAttrDataTable();
			// Each descriptor pairs a property with a RepositoryTable and a column ordinal, so a
			// property whose table is SelectionAttr must take its ordinal from the MrSelectionAttr
			// table, not from MrItem.
			IxleRenPropertyDescriptor[] propertyDescriptors = new IxleRenPropertyDescriptor[] 
				{ 
					new IxleRenPropertyDescriptor("description", "Description", typeof(string),             string.Empty, isMandatory:false, readOnly:false, isAttribute: true, isIdentification: true,  description:SR.Description, 
                                                     group:SR.Identification, table:RepositoryTable.Item, column:mrItemDataTable.ITM_DESCRIPTIONColumn.Ordinal),
					new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(string), String.Empty, isMandatory:true,  readOnly:true,  isAttribute: true, isIdentification: false, description:SR.Descrobjname, 
                                                     group:SR.Identification, table:RepositoryTable.Item, column:mrItemDataTable.ITM_LABELColumn.Ordinal), 
					new IxleRenPropertyDescriptor("selectioninterface", SR.SelectionInterface, typeof(string), String.Empty, isMandatory:false, readOnly:true, isAttribute: true, isIdentification: true,  description:SR.XDataSel_SelInterface, 
                                                     group:SR.Common, table:RepositoryTable.SelectionAttr, column:mrAttrDataTable.SEL_SELECTION_INTERFACEColumn.Ordinal),
					new IxleRenPropertyDescriptor("objectid", "ObjectId", typeof(string),               String.Empty, isMandatory:true,  readOnly:false,  isAttribute: true, isIdentification: false, description:SR.Descrid, 
                                                     group:SR.Identification, table:RepositoryTable.Item, column:mrItemDataTable.ITM_OIDColumn.Ordinal), 
					new IxleRenPropertyDescriptor("vernr", "Version", typeof(int),                      0, isMandatory:true,  readOnly:false,  isAttribute: true, isIdentification: false, description:SR.VersionNumber, 
                                                     group:SR.Identification, table:RepositoryTable.Item, column:mrItemDataTable.ITM_VERSION_NRColumn.Ordinal),
					new IxleRenPropertyDescriptor("verlabel", "VersionLabel", typeof(string),           String.Empty, isMandatory:true,  readOnly:false,  isAttribute: true, isIdentification: false, description:SR.VersionLabel, 
                                                     group:SR.Identification, table:RepositoryTable.Item, column:mrItemDataTable.ITM_VERSION_LABELColumn.Ordinal)
				};
			// Indexes 2 and 4 point at the "selectioninterface" and "vernr" entries of the array
			// above, so reordering or inserting descriptors there silently moves these editors and
			// converters onto other properties.
			propertyDescriptors[2].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.GridEdit);
			propertyDescriptors[2].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.ExclusiveShortStringConverter);
			propertyDescriptors[4].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);
			// Built once per type in the static constructor, so every SelectionMapper instance
			// shares this collection and the setup runs before any instance member can be used.
			fPropertyCollection = CreatePropertyDescriptorCollection(propertyDescriptors, typeof(SelectionMapper));

		}// static constructor
		#endregion Constructors

		#region Instance Property Definitions
		/// <summary>
		/// Returns the IxleRen ObjectType that this particular mapper class supports
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			// Ties this mapper to selection objects; ObjectType and SimpleName must name the same
			// kind.
			get { return IxleRenObjectType.Selection; }
		}// MProp ObjectType

		/// <summary>
		/// Returns the name of the mapper that can be used to differentiate between the different mapper classes,
		/// i.e. Selection, Function, Algorithm, Process
		/// </summary>
		public override string SimpleName
		{
			get { return "selection"; }
		}// MProp SimpleName

		/// <summary>
		/// Returns the PropertyCollection: PropertyDescriptor instances that contain information about the properties of the mapped object.
		/// PropertyDescriptors are available both through the index or by name
		/// </summary>
		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}// MProp PropertyCollection

		/// <summary>
		/// Returns the name of the DataTable that contains the specific Attributes - different from the CustomAttributes
		/// </summary>
		public override string SpecificAttributeDataTableName
		{
			// Must stay equal to the typed DataTable name used in
			// TableNamesForCompleteHierarchyLoading and to the table the SelectionAttr descriptors
			// take their ordinals from.
			get { return ("MrSelectionAttr"); }
		}// MProp SpecificAttributeDataTableName

		/// <summary>
		/// Returns the name of the databasetable that contains the specific Attributes, i.e. MR_SELECTION_ATTR
		/// </summary>
		public override string SpecificAttributeTableDatabaseName
		{
			// Names the database table, whereas SpecificAttributeDataTableName names the DataTable
			// in the typed data set; the two are kept apart because their spellings differ.
			get { return ("MR_SELECTION_ATTR"); }
		}// MProp SpecificAttributeTableDatabaseName

		/// <summary>
		/// Returns the name of the primary key column in the DataTable that represents the SpecificAttributes
		/// </summary>
		public override string SpecificAttributeDataTablePK
		{
			// Key column of the MrSelectionAttr DataTable; it must exist in that table of
			// DataSetSelection.
			get { return ("SEL_DBID"); }
		}// MProp SpecificAttributeDataTablePK


		#endregion Instance Property Definitions

		#region Instance Method Definitions
		/// <summary>
		/// Standard guardrail method that may be used when the caller doesn't necessarily know which kind of
		/// AbstractORMapper it is dealing with. For example, this method could be called on the object type of
		/// an algorithm Mapper class.
		/// </summary>
		public override DataSet CreateTypedDataSet()
		{
			// A fresh, empty data set is returned on each call, so callers own and fill it
			// themselves.
			return new DataSetSelection();
		}// MFunc CreateTypedDataSet

		/// <summary>
		/// Returns the name of a possible DataTable that contains reference information, like the structure definition for functions.
		/// Used to differentiate this specific type of AbstractORMapper.
		/// </summary>
		public override string ReferenceDataTableName
		{
			// Selections have no reference data table, so callers must handle null here.
			get { return (null); }
		}// MFunc ReferenceDataTableName

		/// <summary>
		/// Returns the name of the stored procedure that should be used when loading
		/// individual objects from the repository.
		/// </summary>
		public override string StoredProcedureForSingleItemLoading
		{
			// Loads a single selection only; the complete hierarchy goes through GET_SELECTION_EX.
			get { return "GET_SELECTION"; }
		}// MFunc StoredProcedureForSingleItemLoading

		/// <summary>
		/// Returns the name of the stored procedure that should be used when
		/// loading a single complete hierarchy - including structure links and custom attributes.
		/// </summary>
		public override string StoredProcedureForCompleteHierarchyLoading
		{
			get { return "GET_SELECTION_EX"; }
		}// MFunc StoredProcedureForCompleteHierarchyLoading

		/// <summary>
		/// Return the names of tables that are involved when creating a complete object hierarchy with
		/// all variations, attributes, etc. Can be used to determine whether sufficient data have been
		/// loaded already or not.
		/// </summary>
		public override string[] TableNamesForCompleteHierarchyLoading 
		{
			// The order of these names is kept as listed; callers comparing this set with loaded
			// tables rely on each name matching a DataTable name exactly, including
			// "MrSelectionAttr" as returned by SpecificAttributeDataTableName. A new array is
			// returned on each call, so changes made by a caller never reach the mapper.
			get { return new string[] 
					          {
						          "MrHierarchy",
						          "CustomAttrLink",
						          "MrItem",
						          "MrSelectionAttr",
						          "MrDataObjectAttr",
                        "MrDataObjectVarAttr",
                        "MrDataObjectScriptAttr",
                        "MrDataObjectQueryAttr",
						          "MrReference",
                     };
			} // MProp TableNamesForCompleteHierarchyLoading

		}// MProp TableNamesForCompleteHierarchyLoading
		#endregion Instance Method Definitions

		#region Event Definitions
		#endregion Event Definitions

		#region Data Members
		/// <summary>
		/// static fields
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;
		#endregion Data Members

	}
}
