/*
 * Supplies the xsd-selection object's type, simple name, typed dataset, attribute DataTable and
 * database table names, key column and single-item stored procedure to the shared mapping base.
 * The class is internal to its assembly, declares no constructor of its own, and reports that its
 * items have no persisted children.
 */
namespace IxleRen.Common.Foundation
{
	#region Using Directives
	using System.ComponentModel;
	using System.Data;
	using IxleRen.Common.Utils;
	using IxleRen.Common.Types;
	using IxleRen.Repository.TypedDataSet;
	#endregion

	#region XsdSelectionMapper
	///<summary>
	///This defines specific features
	///for XsdSelectionMapper
	///</summary>
	internal class XsdSelectionMapper : AbstractORMapper
	{
		#region Fields
		/// <summary>
		/// Static, so one collection is shared by every instance through PropertyCollection.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;
		#endregion

		#region Properties
		public override string SimpleName
		{
			get {return "xsdselection";}
		}

		public override IxleRenObjectType ObjectType
		{
			get {return IxleRenObjectType.ObjectxsdselectionObject;}
		}

		public override PropertyDescriptorCollection PropertyCollection
		{
			get{return fPropertyCollection;}
		}

		public override string SpecificAttributeDataTableName
		{
			get{return "MrXsdSelectionAttr";}
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get{return "MR_XSD_SELECTION_ATTR";}
		}

		public override string SpecificAttributeDataTablePK
		{
			get{return "XS_DBID";}
		}
		
		public override DataSet CreateTypedDataSet()
		{
			return new DataSetXsdSelection();	
		}
		
		public override bool CanHavePersistedChildren
		{
			get { return false; }
		}

		public override string StoredProcedureForSingleItemLoading
		{
			// Database procedure name used to load one xsd-selection item.
			get { return "GET_XSD_SELECTION"; }
		}
		#endregion
	}
	#endregion
}
