/*
 * Maps the activation-definition object type onto the repository. One static table of property
 * descriptors ties each property to a column of the MrItem or MrActivationDefinitionAttr data
 * table by ordinal, and the overrides name the runtime class, the attribute table and its key, and
 * the stored procedures for loading one item or a whole hierarchy. The descriptor collection is
 * built once in the static constructor and handed out unchanged by PropertyCollection to every
 * instance.
 */
using System.ComponentModel;
using System.Data;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	public class ActivationDefinitionMapper : AbstractORMapper
	{
        /// <summary>
        /// Shared by all instances; assigned once in the static constructor, so PropertyCollection
        /// returns the same object each time.
        /// </summary>
        private static readonly PropertyDescriptorCollection fPropertyCollection;
        
        static ActivationDefinitionMapper()
		{
            // These typed tables are created only to read column ordinals, so each descriptor
            // follows the typed dataset's column layout rather than a hard-coded index.
            DataSetActivationDefinition.MrItemDataTable itemTable = new DataSetActivationDefinition.MrItemDataTable();
			DataSetActivationDefinition.MrActivationDefinitionAttrDataTable activationDefAttrTable = new DataSetActivationDefinition.MrActivationDefinitionAttrDataTable();

            // childid and objectreference are tied to RepositoryTable.Unknown and given no
            // ordinal, unlike the rest. objectreference limits its target to ItemBase objects, and
            // textinsertionrule defaults to ProposalTextBaseOrBlockWithChildren.
            fPropertyCollection = CreatePropertyDescriptorCollection(new IxleRenPropertyDescriptor[] 
			{
                new IxleRenPropertyDescriptor("description", "Description", typeof(string), string.Empty, false, false, false, true, 
                                                    SR.Description, 
                                                    SR.Identification,
                                                    RepositoryTable.MrItem, 
                                                    itemTable.ITM_DESCRIPTIONColumn.Ordinal ),
                new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(string), string.Empty, true, false, true, false,
                                                    SR.Descrobjname,
                                                    SR.Identification, 
                                                    RepositoryTable.MrItem, 
                                                    itemTable.ITM_LABELColumn.Ordinal ),
				new IxleRenPropertyDescriptor("childid", "ChildId", typeof(string), string.Empty, true, false, true, false,
                                                    SR.DescriptionChildId,
                                                    SR.Identification, 
                                                    RepositoryTable.Unknown ), 
				new IxleRenPropertyDescriptor("treereference", "TreeReference", typeof(string), string.Empty, true, true, true, false,
                                                    SR.Descrobjname,
                                                    SR.Identification, 
                                                    RepositoryTable.MrActivationDefinitionAttr, 
                                                    activationDefAttrTable.ADA_TREE_REFERENCEColumn.Ordinal ),
				new IxleRenPropertyDescriptor("objectreference", "ObjectReference", typeof(RepositoryReferenceType), RepositoryReferenceType.Unknown, true, true, true, false,
                                                    SR.Descrobjname,
                                                    SR.Identification, 
                                                    RepositoryTable.Unknown )
										{ReferencedCalvetroType = new IxleRenObjectType[] { IxleRenObjectType.ItemBase } },
				new IxleRenPropertyDescriptor("textinsertionrule", "TextInsertionRule", typeof(TextInsertionRule), TextInsertionRule.ProposalTextBaseOrBlockWithChildren, true, true, true, false,
                                                    SR.Descrobjname,
                                                    SR.Identification, 
                                                    RepositoryTable.MrActivationDefinitionAttr,
                                                    activationDefAttrTable.ADA_TEXT_INSERTION_RULEColumn.Ordinal )
			}, typeof(ActivationDefinitionMapper));
		}

		/// <summary>
		/// The runtime class is named here, but AssemblyName is not overridden in this class, so
		/// the base class decides which assembly it comes from.
		/// </summary>
		public override string FullClassName
		{
			get { return "IxleRen.Calvetro.TextSystem.ActivationDefinition"; }
		}

		public override string SimpleName 
		{ 
			get { return "activationdefinition"; } 
		}

		public override string DisplayName
		{ 
			get { return "ActivationDefinition"; }
		}

		public override IxleRenObjectType ObjectType
		{
			get { return IxleRenObjectType.ActivationDefinitionPersistent; }
		}
		
		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}


		/// <summary>
		/// The same attribute table is called MrActivationDefinitionAttr in the typed dataset and
		/// MR_ACTIVATION_DEF_ATTR in the database, with ADA_DBID as its key column.
		/// </summary>
		public override string SpecificAttributeDataTableName
		{
			get { return "MrActivationDefinitionAttr"; }
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get { return "MR_ACTIVATION_DEF_ATTR"; }
		}

		public override string SpecificAttributeDataTablePK
		{
			get { return "ADA_DBID"; }
		}

		/// <summary>
		/// Returns a new dataset on each call; its tables are the same typed ones whose ordinals
		/// the descriptors were built from.
		/// </summary>
		public override DataSet CreateTypedDataSet()
		{
			return new DataSetActivationDefinition();
		}

		public override string StoredProcedureForSingleItemLoading
		{
			get {return "GET_ACTIVATION_DEFINITION"; }
		}

		/// <summary>
		/// The _EX procedure loads the full hierarchy, while GET_ACTIVATION_DEFINITION above loads
		/// a single item.
		/// </summary>
		public override string StoredProcedureForCompleteHierarchyLoading
		{
			get {return "GET_ACTIVATION_DEFINITION_EX"; }
		}

		/// <summary>
		/// Lists the data tables the hierarchy load fills; a fresh array is built on each call, so
		/// a caller that changes it affects no one else.
		/// </summary>
		public override string[] TableNamesForCompleteHierarchyLoading
		{
			get { return new string[] { "MrHierarchy", "MrItem","MrActivationDefinitionAttr", "MrReference" }; }
		}
    }
}
