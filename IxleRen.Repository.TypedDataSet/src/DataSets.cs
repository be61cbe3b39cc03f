/*
 * Declares one typed DataSet per repository object type, plus a hierarchy-only set and an empty
 * SQL set. Each constructor only passes its own class name and a fixed list of new table instances
 * to RepositoryDataSet. Most lists start with MrItemDataTable, with MrHierarchyDataTable and in
 * some CustomAttrLinkDataTable before it, and follow it with the type's own attribute table. Some
 * sets also hold the attribute tables of other object types after their own, and
 * MrReferenceDataTable, where present, is always last.
 */
namespace IxleRen.Repository.TypedDataSet
{
	// Each DataSet holds the tables that its mapper names, in the order of TableNamesForCompleteHierarchyLoading
	// where the mapper lists them.

	public class DataSetProcess : RepositoryDataSet
	{
		public DataSetProcess()
			: base("DataSetProcess", new MrItemDataTable(), new MrProcessAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// Starts with the hierarchy table, so its hierarchy rows come before the item rows.
	/// </summary>
	public class DataSetActivationDefinition : RepositoryDataSet
	{
		public DataSetActivationDefinition()
			: base("DataSetActivationDefinition", new MrHierarchyDataTable(), new MrItemDataTable(), new MrActivationDefinitionAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// Also holds the alias table key attribute table, the same one DataSetAliasTableKey holds, so
	/// one instance can carry both kinds of attribute rows.
	/// </summary>
	public class DataSetAliasTable : RepositoryDataSet
	{
		public DataSetAliasTable()
			: base("DataSetAliasTable", new MrHierarchyDataTable(), new MrItemDataTable(), new MrAliasTableAttrDataTable(), new MrAliasTableKeyAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetAliasTableKey : RepositoryDataSet
	{
		public DataSetAliasTableKey()
			: base("DataSetAliasTableKey", new MrItemDataTable(), new MrAliasTableKeyAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// Carries a second Rel attribute table besides its own and no reference table;
	/// DataSetPostageDefinition holds the same two annex tables.
	/// </summary>
	public class DataSetAnnex : RepositoryDataSet
	{
		public DataSetAnnex()
			: base("DataSetAnnex", new MrItemDataTable(), new MrAnnexAttrDataTable(), new MrAnnexRelAttrDataTable())
		{
		}
	}

	/// <summary>
	/// BomChannel, BomConfiguration and BomOverlay hold only the item and own attribute tables,
	/// while BomCorrespondenceType and BomSlotType add the reference table.
	/// </summary>
	public class DataSetBomChannel : RepositoryDataSet
	{
		public DataSetBomChannel()
			: base("DataSetBomChannel", new MrItemDataTable(), new MrBomChannelAttrDataTable())
		{
		}
	}

	public class DataSetBomConfiguration : RepositoryDataSet
	{
		public DataSetBomConfiguration()
			: base("DataSetBomConfiguration", new MrItemDataTable(), new MrBomConfigurationAttrDataTable())
		{
		}
	}

	public class DataSetBomCorrespondenceType : RepositoryDataSet
	{
		public DataSetBomCorrespondenceType()
			: base("DataSetBomCorrespondenceType", new MrItemDataTable(), new MrBomCorrespondenceTypeAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetBomOverlay : RepositoryDataSet
	{
		public DataSetBomOverlay()
			: base("DataSetBomOverlay", new MrItemDataTable(), new MrBomOverlayAttrDataTable())
		{
		}
	}

	public class DataSetBomSlotType : RepositoryDataSet
	{
		public DataSetBomSlotType()
			: base("DataSetBomSlotType", new MrItemDataTable(), new MrBomSlotTypeAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// Item and own attribute tables only; DataSetCustomUI, DataSetDatabaseAlias, DataSetEnvelope,
	/// DataSetForm, DataSetLookupTable, DataSetScript and DataSetValueHelp have the same shape.
	/// </summary>
	public class DataSetCondition : RepositoryDataSet
	{
		public DataSetCondition()
			: base("DataSetCondition", new MrItemDataTable(), new MrConditionAttrDataTable())
		{
		}
	}

	public class DataSetCustomUI : RepositoryDataSet
	{
		public DataSetCustomUI()
			: base("DataSetCustomUI", new MrItemDataTable(), new MrCustomUIAttrDataTable())
		{
		}
	}

	public class DataSetDatabaseAlias : RepositoryDataSet
	{
		public DataSetDatabaseAlias()
			: base("DataSetDatabaseAlias", new MrItemDataTable(), new MrDatabaseAliasAttrDataTable())
		{
		}
	}

	/// <summary>
	/// Its own table is followed by the variable, script and query attribute tables, which
	/// DataSetDataObjectVar, DataSetDataObjectScript and DataSetDataObjectQuery each hold alone
	/// with the item table.
	/// </summary>
	public class DataSetDataObject : RepositoryDataSet
	{
		public DataSetDataObject()
			: base("DataSetDataObject", new MrHierarchyDataTable(), new CustomAttrLinkDataTable(), new MrItemDataTable(), new MrDataObjectAttrDataTable(), new MrDataObjectVarAttrDataTable(), new MrDataObjectScriptAttrDataTable(), new MrDataObjectQueryAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetDataObjectQuery : RepositoryDataSet
	{
		public DataSetDataObjectQuery()
			: base("DataSetDataObjectQuery", new MrItemDataTable(), new MrDataObjectQueryAttrDataTable())
		{
		}
	}

	public class DataSetDataObjectScript : RepositoryDataSet
	{
		public DataSetDataObjectScript()
			: base("DataSetDataObjectScript", new MrItemDataTable(), new MrDataObjectScriptAttrDataTable())
		{
		}
	}

	public class DataSetDataObjectVar : RepositoryDataSet
	{
		public DataSetDataObjectVar()
			: base("DataSetDataObjectVar", new MrItemDataTable(), new MrDataObjectVarAttrDataTable())
		{
		}
	}

	public class DataSetDataProviderDefinition : RepositoryDataSet
	{
		public DataSetDataProviderDefinition()
			: base("DataSetDataProviderDefinition", new MrItemDataTable(), new MrDataProviderDefinitionAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// Like DataSetAnnex it carries a Rel attribute table next to its own, but it also has a
	/// reference table.
	/// </summary>
	public class DataSetDummy : RepositoryDataSet
	{
		public DataSetDummy()
			: base("DataSetDummy", new MrItemDataTable(), new MrDummyAttrDataTable(), new MrDummyRelAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// Same list as DataSetPrinter and DataSetOutsourcingPrinter apart from the own attribute
	/// table: each also holds the input bin and form attribute tables.
	/// </summary>
	public class DataSetEMailPrinter : RepositoryDataSet
	{
		public DataSetEMailPrinter()
			: base("DataSetEMailPrinter", new MrHierarchyDataTable(), new MrItemDataTable(), new MrEMailPrinterAttrDataTable(), new MrInputBinAttrDataTable(), new MrFormAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetEnvelope : RepositoryDataSet
	{
		public DataSetEnvelope()
			: base("DataSetEnvelope", new MrItemDataTable(), new MrEnvelopeAttrDataTable())
		{
		}
	}

	public class DataSetFolder : RepositoryDataSet
	{
		public DataSetFolder()
			: base("DataSetFolder", new MrHierarchyDataTable(), new MrItemDataTable(), new MrFolderAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetForm : RepositoryDataSet
	{
		public DataSetForm()
			: base("DataSetForm", new MrItemDataTable(), new MrFormAttrDataTable())
		{
		}
	}

	/// <summary>
	/// Holds the activation definition attribute table after its own, the same pair
	/// DataSetTextDocument and DataSetTextDocumentCollection carry.
	/// </summary>
	public class DataSetGroupDefinition : RepositoryDataSet
	{
		public DataSetGroupDefinition()
			: base("DataSetGroupDefinition", new MrHierarchyDataTable(), new MrItemDataTable(), new MrGroupDefinitionAttrDataTable(), new MrActivationDefinitionAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// The hierarchy of a loaded tree.
	/// </summary>
	public class DataSetHierarchy : RepositoryDataSet
	{
		/// <summary>
		/// The only set with exactly one table; it has no item table.
		/// </summary>
		public DataSetHierarchy()
			: base("DataSetHierarchy", new MrHierarchyDataTable())
		{
		}
	}

	public class DataSetInputBin : RepositoryDataSet
	{
		public DataSetInputBin()
			: base("DataSetInputBin", new MrItemDataTable(), new MrInputBinAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetLookupTable : RepositoryDataSet
	{
		public DataSetLookupTable()
			: base("DataSetLookupTable", new MrItemDataTable(), new MrLookupTableAttrDataTable())
		{
		}
	}

	public class DataSetOutsourcingPrinter : RepositoryDataSet
	{
		public DataSetOutsourcingPrinter()
			: base("DataSetOutsourcingPrinter", new MrHierarchyDataTable(), new MrItemDataTable(), new MrOutsourcingPrinterAttrDataTable(), new MrInputBinAttrDataTable(), new MrFormAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetPostage : RepositoryDataSet
	{
		public DataSetPostage()
			: base("DataSetPostage", new MrItemDataTable(), new MrPostageAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// Besides its own attributes it holds the postage table of DataSetPostage and both annex
	/// tables of DataSetAnnex, seven tables in all.
	/// </summary>
	public class DataSetPostageDefinition : RepositoryDataSet
	{
		public DataSetPostageDefinition()
			: base("DataSetPostageDefinition", new MrHierarchyDataTable(), new MrItemDataTable(), new MrPostageDefAttrDataTable(), new MrPostageAttrDataTable(), new MrAnnexAttrDataTable(), new MrAnnexRelAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetPrinter : RepositoryDataSet
	{
		public DataSetPrinter()
			: base("DataSetPrinter", new MrHierarchyDataTable(), new MrItemDataTable(), new MrPrinterAttrDataTable(), new MrInputBinAttrDataTable(), new MrFormAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// Carries the table of DataSetProfileAttribute and no reference table; DataSetRole holds both
	/// profile tables after its own role table.
	/// </summary>
	public class DataSetProfile : RepositoryDataSet
	{
		public DataSetProfile()
			: base("DataSetProfile", new MrHierarchyDataTable(), new MrItemDataTable(), new MrProfileAttrDataTable(), new MrProfileAttributeAttrDataTable())
		{
		}
	}

	public class DataSetProfileAttribute : RepositoryDataSet
	{
		public DataSetProfileAttribute()
			: base("DataSetProfileAttribute", new MrItemDataTable(), new MrProfileAttributeAttrDataTable())
		{
		}
	}

	public class DataSetRole : RepositoryDataSet
	{
		public DataSetRole()
			: base("DataSetRole", new MrHierarchyDataTable(), new CustomAttrLinkDataTable(), new MrItemDataTable(), new MrRoleAttrDataTable(), new MrProfileAttrDataTable(), new MrProfileAttributeAttrDataTable())
		{
		}
	}

	public class DataSetScript : RepositoryDataSet
	{
		public DataSetScript()
			: base("DataSetScript", new MrItemDataTable(), new MrScriptAttrDataTable())
		{
		}
	}

	/// <summary>
	/// Holds all four data object tables of DataSetDataObject after its own selection table, nine
	/// tables in all.
	/// </summary>
	public class DataSetSelection : RepositoryDataSet
	{
		public DataSetSelection()
			: base("DataSetSelection", new MrHierarchyDataTable(), new CustomAttrLinkDataTable(), new MrItemDataTable(), new MrSelectionAttrDataTable(), new MrDataObjectAttrDataTable(), new MrDataObjectVarAttrDataTable(), new MrDataObjectScriptAttrDataTable(), new MrDataObjectQueryAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetSimpleTextContainer : RepositoryDataSet
	{
		public DataSetSimpleTextContainer()
			: base("DataSetSimpleTextContainer", new MrItemDataTable(), new MrTextContainerAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// The SQL condition and column mappers name no table of their own.
	/// </summary>
	public class DataSetSQL : RepositoryDataSet
	{
		/// <summary>
		/// Only the name is passed, so no table is given to RepositoryDataSet.
		/// </summary>
		public DataSetSQL()
			: base("DataSetSQL")
		{
		}
	}

	public class DataSetSystem : RepositoryDataSet
	{
		public DataSetSystem()
			: base("DataSetSystem", new MrItemDataTable(), new MrSystemAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// Holds the text component variable table that DataSetTextComponentVar carries alone with its
	/// item and reference tables.
	/// </summary>
	public class DataSetTextComponent : RepositoryDataSet
	{
		public DataSetTextComponent()
			: base("DataSetTextComponent", new MrHierarchyDataTable(), new CustomAttrLinkDataTable(), new MrItemDataTable(), new MrTextComponentAttrDataTable(), new MrTextComponentVarAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetTextComponentVar : RepositoryDataSet
	{
		public DataSetTextComponentVar()
			: base("DataSetTextComponentVar", new MrItemDataTable(), new MrTextComponentVarAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetTextCopyReference : RepositoryDataSet
	{
		public DataSetTextCopyReference()
			: base("DataSetTextCopyReference", new MrItemDataTable(), new MrTextCopyRefAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetTextDataReference : RepositoryDataSet
	{
		public DataSetTextDataReference()
			: base("DataSetTextDataReference", new MrItemDataTable(), new MrTextDataRefAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// The largest list here, ten tables: the text component, component variable, group definition,
	/// activation definition and work variable attribute tables follow its own.
	/// </summary>
	public class DataSetTextDocument : RepositoryDataSet
	{
		public DataSetTextDocument()
			: base("DataSetTextDocument", new MrHierarchyDataTable(), new CustomAttrLinkDataTable(), new MrItemDataTable(), new MrTextDocAttrDataTable(), new MrTextComponentAttrDataTable(), new MrTextComponentVarAttrDataTable(), new MrGroupDefinitionAttrDataTable(), new MrActivationDefinitionAttrDataTable(), new MrTextWorkVarAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// Nine tables, with the attribute tables of DataSetTextDocumentReference,
	/// DataSetTextCopyReference and DataSetTextDataReference after its own, but no custom attribute
	/// link table.
	/// </summary>
	public class DataSetTextDocumentCollection : RepositoryDataSet
	{
		public DataSetTextDocumentCollection()
			: base("DataSetTextDocumentCollection", new MrHierarchyDataTable(), new MrItemDataTable(), new MrTextDocCollAttrDataTable(), new MrTextDocRefAttrDataTable(), new MrTextCopyRefAttrDataTable(), new MrTextDataRefAttrDataTable(), new MrGroupDefinitionAttrDataTable(), new MrActivationDefinitionAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetTextDocumentReference : RepositoryDataSet
	{
		public DataSetTextDocumentReference()
			: base("DataSetTextDocumentReference", new MrItemDataTable(), new MrTextDocRefAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetTextWorkVariable : RepositoryDataSet
	{
		public DataSetTextWorkVariable()
			: base("DataSetTextWorkVariable", new MrItemDataTable(), new MrTextWorkVarAttrDataTable())
		{
		}
	}

	public class DataSetTransferJob : RepositoryDataSet
	{
		public DataSetTransferJob()
			: base("DataSetTransferJob", new MrItemDataTable(), new MrTransferJobAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	public class DataSetValueHelp : RepositoryDataSet
	{
		public DataSetValueHelp()
			: base("DataSetValueHelp", new MrItemDataTable(), new MrValueHelpAttrDataTable())
		{
		}
	}

	public class DataSetWordTemplate : RepositoryDataSet
	{
		public DataSetWordTemplate()
			: base("DataSetWordTemplate", new MrItemDataTable(), new MrWordTemplateAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}

	/// <summary>
	/// Unlike DataSetSelection it has no hierarchy or data object tables, only the item, its own
	/// attributes and references.
	/// </summary>
	public class DataSetXsdSelection : RepositoryDataSet
	{
		public DataSetXsdSelection()
			: base("DataSetXsdSelection", new MrItemDataTable(), new MrXsdSelectionAttrDataTable(), new MrReferenceDataTable())
		{
		}
	}
}
