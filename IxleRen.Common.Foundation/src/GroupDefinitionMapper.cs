/*
 * Describes group definition items to the repository layer: the class they map to, their item and
 * MrGroupDefinitionAttr attribute tables, and the properties shown for them. A static constructor
 * builds four property descriptors once, takes each column ordinal from new typed data tables, and
 * caches the collection that every instance returns. Items load one at a time through
 * GET_GROUP_DEFINITION, or with their hierarchy through GET_GROUP_DEFINITION_EX, whose data tables
 * are named by TableNamesForCompleteHierarchyLoading.
 */
using System.Data;
using System.ComponentModel;
using System.Drawing.Design;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Common.Foundation;
using IxleRen.Repository.TypedDataSet;
#pragma warning disable 1591

namespace IxleRen.Common.Foundation
{
	public class GroupDefinitionMapper : AbstractORMapper
	{
		#region Static data

		/// <summary>
		/// Shared by all instances and set only by the static constructor.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;

		static GroupDefinitionMapper()
		{
		    DataSetGroupDefinition.MrItemDataTable item = new DataSetGroupDefinition.MrItemDataTable();
		    DataSetGroupDefinition.MrGroupDefinitionAttrDataTable gda = new DataSetGroupDefinition.MrGroupDefinitionAttrDataTable();
			// ChildId gets no table or ordinal, so it is not bound to a column. GroupFunction
			// defaults to And and is read from GDA_GROUP_FUNCTION in the attribute table.
			IxleRenPropertyDescriptor[] descriptors =
			{
				new IxleRenPropertyDescriptor("description", "Description", typeof(string), string.Empty, false, false, false, true, SR.Description, SR.Identification, RepositoryTable.Item, item.ITM_DESCRIPTIONColumn.Ordinal),
				new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(string), string.Empty, true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.Item, item.ITM_LABELColumn.Ordinal),
				new IxleRenPropertyDescriptor("childid", "ChildId", typeof(string), string.Empty, true, false, true, false, SR.DescriptionChildId, SR.Identification),
				new IxleRenPropertyDescriptor( "groupfunction", "Function", typeof (GroupFunction), GroupFunction.And, true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.GroupDefinitionAttr, gda.GDA_GROUP_FUNCTIONColumn.Ordinal),
			};

			fPropertyCollection = CreatePropertyDescriptorCollection(descriptors, typeof (GroupDefinitionMapper));
		}

		#endregion

		#region Public properties

		public override string FullClassName { get { return "IxleRen.Calvetro.TextSystem.GroupDefinition"; } }
		public override string SimpleName { get { return "groupdefinition"; } }
		public override string DisplayName { get { return "GroupDefinition"; } }
		public override IxleRenObjectType ObjectType { get { return IxleRenObjectType.GroupDefinition; } }

		public override PropertyDescriptorCollection PropertyCollection
		{
			get
			{
				return fPropertyCollection;
			}
		}

		public override string SpecificAttributeDataTableName { get { return "MrGroupDefinitionAttr"; } }
        public override string SpecificAttributeTableDatabaseName { get { return "MR_GROUP_DEFINITION_ATTR"; } }
		public override string SpecificAttributeDataTablePK { get { return "GDA_DBID"; } }

		#endregion

		#region Public methods
		public override DataSet CreateTypedDataSet()
		{
            return new DataSetGroupDefinition();
		}

		public override string StoredProcedureForSingleItemLoading { get { return "GET_GROUP_DEFINITION"; } }
		/// <summary>
		/// Used instead of the single-item procedure when the whole hierarchy is loaded.
		/// </summary>
		public override string StoredProcedureForCompleteHierarchyLoading { get { return "GET_GROUP_DEFINITION_EX"; } }

		/// <summary>
		/// Builds a new array on every read, so a caller that changes it does not affect later
		/// calls. Besides this type's own tables, the list also names MrHierarchy, MrReference and
		/// MrActivationDefinitionAttr.
		/// </summary>
		public override string[] TableNamesForCompleteHierarchyLoading
		{
			get
			{
				return new []
				{
					"MrHierarchy",
                    "MrItem",
                    "MrGroupDefinitionAttr",
                    "MrActivationDefinitionAttr",
                    "MrReference"
				};
			}
		}

		#endregion
	}
}
#pragma warning restore 1591
