/*
 * Defines the column layouts of the repository's typed DataSets: an abstract DataSet base takes a
 * name and the tables it should own, and a nested abstract table base builds its columns in its
 * constructor. Each concrete table passes its table name, an optional key prefix and a flat list
 * of alternating column names and types. When a prefix is given, the base adds three long key
 * columns first, then the listed pairs in order. Derived tables add read-only properties that look
 * their columns up by name on each call. Instances share no state; each table and DataSet builds
 * its own columns.
 */
using System;
using System.Data;

namespace IxleRen.Repository.TypedDataSet
{
	/// <summary>
	/// Base of the typed DataSets that the mappers of IxleRen.Common.Foundation read and fill: one DataSet per
	/// repository object type, holding the tables that its stored procedures return. The tables are nested here,
	/// so that each DataSet names them as its own (DataSetFolder.MrItemDataTable). A table carries the columns
	/// that the mappers name, in a fixed order, so that a column's ordinal is the same in every instance; a fill
	/// from the database adds any further column that a stored procedure returns.
	/// </summary>
	public abstract class RepositoryDataSet : DataSet
	{
		/// <summary>
		/// A derived DataSet passes its own newly built tables here. A DataTable can belong to only
		/// one DataSet, and table names must be unique within one, so passing a table already held
		/// elsewhere or two tables with the same name makes the add throw. With no tables the
		/// DataSet stays empty.
		/// </summary>
		protected RepositoryDataSet(string dataSetName, params DataTable[] tables)
		{
			DataSetName = dataSetName;
			// AddRange keeps the argument order, so Tables[0] is the first table passed and each
			// table's ordinal is fixed by the derived class.
			Tables.AddRange(tables);
		}

		/// <summary>
		/// A table of the repository. The attribute tables of a type (keyPrefix "FA" for MrFolderAttr) begin with
		/// their key, the key of their item and their revision (FA_DBID, FA_ITEM_DBID, FA_REVISION); columns
		/// holds the further names and types in pairs.
		/// </summary>
		public abstract class RepositoryDataTable : DataTable
		{
			/// <summary>
			/// Columns are added in a fixed order: the three key columns when keyPrefix is not
			/// null, then the pairs. For prefix "FA" with one pair that gives FA_DBID at ordinal 0,
			/// FA_ITEM_DBID at 1, FA_REVISION at 2 and FA_IS_TOP_LEVEL at 3; with a null prefix the
			/// first pair takes ordinal 0.
			/// </summary>
			protected RepositoryDataTable(string tableName, string keyPrefix, params object[] columns) : base(tableName)
			{
				// A null prefix skips the key columns entirely, as for MrItem, whose own ITM_DBID
				// comes first among the pairs and so sits at ordinal 0.
				if (keyPrefix != null)
				{
					Columns.Add(keyPrefix + "_DBID", typeof(long));
					Columns.Add(keyPrefix + "_ITEM_DBID", typeof(long));
					Columns.Add(keyPrefix + "_REVISION", typeof(long));
				}
				// The list must alternate a string name and a Type. With an odd count, columns[i +
				// 1] runs past the end on the last step, and a value of another type fails its
				// cast. An empty list adds nothing, and a repeated name, or one equal to a key
				// column, makes Columns.Add throw.
				for (int i = 0; i < columns.Length; i += 2)
				{
					Columns.Add((string)columns[i], (Type)columns[i + 1]);
				}
			}
		}

		/// <summary>
		/// The item row that every repository object has: MR_ITEM.
		/// </summary>
		public class MrItemDataTable : RepositoryDataTable
		{
			/// <summary>
			/// Nine columns with no key prefix, so ITM_DBID sits at ordinal 0 and ITM_REVISION at
			/// ordinal 8; the item's type id is a short and the deleted flag a single char.
			/// </summary>
			public MrItemDataTable() : base("MrItem", null,
				"ITM_DBID", typeof(long),
				"ITM_OID", typeof(string),
				"ITM_LABEL", typeof(string),
				"ITM_DESCRIPTION", typeof(string),
				"ITM_ITEM_TYPE_DBID", typeof(short),
				"ITM_VERSION_NR", typeof(int),
				"ITM_VERSION_LABEL", typeof(string),
				"ITM_IS_DELETED", typeof(char),
				"ITM_REVISION", typeof(long))
			{
			}

			/// <summary>
			/// Each accessor looks the column up by name on every call, so this returns the same
			/// DataColumn as Columns[1]. Only five of the nine columns have an accessor; the rest
			/// are reached through Columns by name or ordinal.
			/// </summary>
			public DataColumn ITM_OIDColumn => Columns["ITM_OID"];

			public DataColumn ITM_LABELColumn => Columns["ITM_LABEL"];

			public DataColumn ITM_DESCRIPTIONColumn => Columns["ITM_DESCRIPTION"];

			public DataColumn ITM_VERSION_NRColumn => Columns["ITM_VERSION_NR"];

			public DataColumn ITM_VERSION_LABELColumn => Columns["ITM_VERSION_LABEL"];
		}

		/// <summary>
		/// The references of an item (MR_REFERENCE), each joined with the label, id, type, revision, version and deleted flag of the item it uses.
		/// </summary>
		public class MrReferenceDataTable : RepositoryDataTable
		{
			/// <summary>
			/// Eleven columns and no key prefix. The five ITR_ columns describe the reference
			/// itself and the six USED_ columns the item it points at, from USED_ITEM_DBID at
			/// ordinal 5 to USED_ITM_IS_DELETED at ordinal 10. The table has no accessors, so
			/// readers go by name or ordinal.
			/// </summary>
			public MrReferenceDataTable() : base("MrReference", null,
				"ITR_USER_ITEM_DBID", typeof(long),
				"ITR_USER_ITEM_ATTR_DBID", typeof(long),
				"ITR_USED_ITEM_OID", typeof(string),
				"ITR_SYSTEM_OID_OF_USED_ITEM", typeof(string),
				"ITR_REFERENCE_TYPE_DBID", typeof(short),
				"USED_ITEM_DBID", typeof(long),
				"USED_ITM_LABEL", typeof(string),
				"USED_ITM_ITEM_TYPE_DBID", typeof(short),
				"USED_ITM_REVISION", typeof(long),
				"USED_ITM_VERSION_NR", typeof(int),
				"USED_ITM_IS_DELETED", typeof(char))
			{
			}
		}

		/// <summary>
		/// The parent and child links of a loaded hierarchy (MR_HIERARCHY); its columns come with the fill.
		/// </summary>
		public class MrHierarchyDataTable : RepositoryDataTable
		{
			/// <summary>
			/// With no prefix and no pairs, a new instance has no columns at all. Ordinal 0 is
			/// whichever column a fill adds first, and a row added before any fill has no fields to
			/// set.
			/// </summary>
			public MrHierarchyDataTable() : base("MrHierarchy", null)
			{
			}
		}

		/// <summary>
		/// The links to the custom attributes of a loaded hierarchy; its columns come with the fill.
		/// </summary>
		public class CustomAttrLinkDataTable : RepositoryDataTable
		{
			/// <summary>
			/// Built like MrHierarchyDataTable with no columns and without accessors, so code
			/// reading it must name its columns as the fill delivers them.
			/// </summary>
			public CustomAttrLinkDataTable() : base("CustomAttrLink", null)
			{
			}
		}

		// The attribute tables of the object types, by name.
		public class MrActivationDefinitionAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// The key prefix adds three long columns first, so this table has five:
			/// ADA_TREE_REFERENCE at ordinal 3 and ADA_TEXT_INSERTION_RULE, a short, at ordinal 4.
			/// </summary>
			public MrActivationDefinitionAttrDataTable() : base("MrActivationDefinitionAttr", "ADA",
				"ADA_TREE_REFERENCE", typeof(string),
				"ADA_TEXT_INSERTION_RULE", typeof(short))
			{
			}

			/// <summary>
			/// Like every accessor here it returns Columns by name, and that lookup yields null if
			/// the column is not in the table.
			/// </summary>
			public DataColumn ADA_TREE_REFERENCEColumn => Columns["ADA_TREE_REFERENCE"];

			public DataColumn ADA_TEXT_INSERTION_RULEColumn => Columns["ADA_TEXT_INSERTION_RULE"];
		}

		public class MrAliasTableAttrDataTable : RepositoryDataTable
		{
			public MrAliasTableAttrDataTable() : base("MrAliasTableAttr", "AT",
				"AT_MULTIPLE_VALUES", typeof(char))
			{
			}

			public DataColumn AT_MULTIPLE_VALUESColumn => Columns["AT_MULTIPLE_VALUES"];
		}

		public class MrAliasTableKeyAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// Holds only the three key columns, ATK_DBID, ATK_ITEM_DBID and ATK_REVISION; any
			/// other column would come from a fill.
			/// </summary>
			public MrAliasTableKeyAttrDataTable() : base("MrAliasTableKeyAttr", "ATK")
			{
			}
		}

		public class MrAnnexAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// AN_WEIGHT is a decimal at ordinal 3 and AN_TRAY an int at ordinal 4.
			/// </summary>
			public MrAnnexAttrDataTable() : base("MrAnnexAttr", "AN",
				"AN_WEIGHT", typeof(decimal),
				"AN_TRAY", typeof(int))
			{
			}

			public DataColumn AN_WEIGHTColumn => Columns["AN_WEIGHT"];

			public DataColumn AN_TRAYColumn => Columns["AN_TRAY"];
		}

		public class MrAnnexRelAttrDataTable : RepositoryDataTable
		{
			public MrAnnexRelAttrDataTable() : base("MrAnnexRelAttr", "ARA",
				"ARA_IS_FIX_ANNEX", typeof(char))
			{
			}

			public DataColumn ARA_IS_FIX_ANNEXColumn => Columns["ARA_IS_FIX_ANNEX"];
		}

		public class MrBomChannelAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// Nine columns: the keys at ordinals 0 to 2, then BCL_OUTPUT_TYPE at 3 through
			/// BCL_DP_PROJECT at 8. The cover letter flag is a single char, and the interval and
			/// priority are ints.
			/// </summary>
			public MrBomChannelAttrDataTable() : base("MrBomChannelAttr", "BCL",
				"BCL_OUTPUT_TYPE", typeof(short),
				"BCL_DELIVERY_INTERVAL", typeof(int),
				"BCL_PRIORITY", typeof(int),
				"BCL_COVER_LETTER_FLAG", typeof(char),
				"BCL_DP_NAME", typeof(string),
				"BCL_DP_PROJECT", typeof(string))
			{
			}

			public DataColumn BCL_OUTPUT_TYPEColumn => Columns["BCL_OUTPUT_TYPE"];

			public DataColumn BCL_DELIVERY_INTERVALColumn => Columns["BCL_DELIVERY_INTERVAL"];

			public DataColumn BCL_PRIORITYColumn => Columns["BCL_PRIORITY"];

			public DataColumn BCL_COVER_LETTER_FLAGColumn => Columns["BCL_COVER_LETTER_FLAG"];

			public DataColumn BCL_DP_NAMEColumn => Columns["BCL_DP_NAME"];

			public DataColumn BCL_DP_PROJECTColumn => Columns["BCL_DP_PROJECT"];
		}

		public class MrBomConfigurationAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// BXC_XML is a plain string column; nothing in this table reads or checks its content.
			/// </summary>
			public MrBomConfigurationAttrDataTable() : base("MrBomConfigurationAttr", "BXC",
				"BXC_XML", typeof(string),
				"BXC_CONFIGURATION_TYPE", typeof(short))
			{
			}

			public DataColumn BXC_XMLColumn => Columns["BXC_XML"];

			public DataColumn BXC_CONFIGURATION_TYPEColumn => Columns["BXC_CONFIGURATION_TYPE"];
		}

		public class MrBomCorrespondenceTypeAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// Key columns only, like every other table here built with a prefix and no pairs.
			/// </summary>
			public MrBomCorrespondenceTypeAttrDataTable() : base("MrBomCorrespondenceTypeAttr", "COT")
			{
			}
		}

		public class MrBomOverlayAttrDataTable : RepositoryDataTable
		{
			public MrBomOverlayAttrDataTable() : base("MrBomOverlayAttr", "OVL",
				"OVL_OVERLAY_FILEPATH", typeof(string),
				"OVL_OVERLAY_MODE", typeof(short))
			{
			}

			public DataColumn OVL_OVERLAY_FILEPATHColumn => Columns["OVL_OVERLAY_FILEPATH"];

			public DataColumn OVL_OVERLAY_MODEColumn => Columns["OVL_OVERLAY_MODE"];
		}

		public class MrBomSlotTypeAttrDataTable : RepositoryDataTable
		{
			public MrBomSlotTypeAttrDataTable() : base("MrBomSlotTypeAttr", "SLT")
			{
			}
		}

		public class MrConditionAttrDataTable : RepositoryDataTable
		{
			public MrConditionAttrDataTable() : base("MrConditionAttr", "COA",
				"COA_CONDITION_CODE", typeof(string),
				"COA_CONTEXT", typeof(short))
			{
			}

			public DataColumn COA_CONDITION_CODEColumn => Columns["COA_CONDITION_CODE"];

			public DataColumn COA_CONTEXTColumn => Columns["COA_CONTEXT"];
		}

		public class MrCustomUIAttrDataTable : RepositoryDataTable
		{
			public MrCustomUIAttrDataTable() : base("MrCustomUIAttr", "CUI",
				"CUI_CUSTOM_UI", typeof(string))
			{
			}

			public DataColumn CUI_CUSTOM_UIColumn => Columns["CUI_CUSTOM_UI"];
		}

		public class MrDataObjectAttrDataTable : RepositoryDataTable
		{
			public MrDataObjectAttrDataTable() : base("MrDataObjectAttr", "DO")
			{
			}
		}

		public class MrDataObjectQueryAttrDataTable : RepositoryDataTable
		{
			public MrDataObjectQueryAttrDataTable() : base("MrDataObjectQueryAttr", "DOQ",
				"DOQ_QUERY", typeof(string))
			{
			}

			public DataColumn DOQ_QUERYColumn => Columns["DOQ_QUERY"];
		}

		public class MrDataObjectScriptAttrDataTable : RepositoryDataTable
		{
			public MrDataObjectScriptAttrDataTable() : base("MrDataObjectScriptAttr", "DOS",
				"DOS_SCRIPT_CODE", typeof(string))
			{
			}

			public DataColumn DOS_SCRIPT_CODEColumn => Columns["DOS_SCRIPT_CODE"];
		}

		public class MrDataObjectVarAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// DOV_FIELD_LENGTH is an int at ordinal 3, DOV_IS_CONTAINER_COL a char at 4 and
			/// DOV_DATA_LINK a string at 5.
			/// </summary>
			public MrDataObjectVarAttrDataTable() : base("MrDataObjectVarAttr", "DOV",
				"DOV_FIELD_LENGTH", typeof(int),
				"DOV_IS_CONTAINER_COL", typeof(char),
				"DOV_DATA_LINK", typeof(string))
			{
			}

			public DataColumn DOV_FIELD_LENGTHColumn => Columns["DOV_FIELD_LENGTH"];

			public DataColumn DOV_IS_CONTAINER_COLColumn => Columns["DOV_IS_CONTAINER_COL"];

			public DataColumn DOV_DATA_LINKColumn => Columns["DOV_DATA_LINK"];
		}

		public class MrDataProviderDefinitionAttrDataTable : RepositoryDataTable
		{
			public MrDataProviderDefinitionAttrDataTable() : base("MrDataProviderDefinitionAttr", "DPD")
			{
			}
		}

		public class MrDatabaseAliasAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// Eight columns, from DBA_DATABASE_TYPE at ordinal 3 to DBA_SQL_FIELD_TEMPLATE at 7.
			/// The type is a short and the other four are strings, stored as given, since the table
			/// does nothing to its values.
			/// </summary>
			public MrDatabaseAliasAttrDataTable() : base("MrDatabaseAliasAttr", "DBA",
				"DBA_DATABASE_TYPE", typeof(short),
				"DBA_CONNECTION_STRING", typeof(string),
				"DBA_ENCRYPTED_PASSWORD", typeof(string),
				"DBA_SQL_TEMPLATE", typeof(string),
				"DBA_SQL_FIELD_TEMPLATE", typeof(string))
			{
			}

			public DataColumn DBA_DATABASE_TYPEColumn => Columns["DBA_DATABASE_TYPE"];

			public DataColumn DBA_CONNECTION_STRINGColumn => Columns["DBA_CONNECTION_STRING"];

			public DataColumn DBA_ENCRYPTED_PASSWORDColumn => Columns["DBA_ENCRYPTED_PASSWORD"];

			public DataColumn DBA_SQL_TEMPLATEColumn => Columns["DBA_SQL_TEMPLATE"];

			public DataColumn DBA_SQL_FIELD_TEMPLATEColumn => Columns["DBA_SQL_FIELD_TEMPLATE"];
		}

		public class MrDummyAttrDataTable : RepositoryDataTable
		{
			public MrDummyAttrDataTable() : base("MrDummyAttr", "DUM",
				"DUM_TEXT", typeof(string))
			{
			}

			public DataColumn DUM_TEXTColumn => Columns["DUM_TEXT"];
		}

		public class MrDummyRelAttrDataTable : RepositoryDataTable
		{
			public MrDummyRelAttrDataTable() : base("MrDummyRelAttr", "DRA",
				"DRA_REL_TEXT", typeof(string))
			{
			}

			public DataColumn DRA_REL_TEXTColumn => Columns["DRA_REL_TEXT"];
		}

		public class MrEMailPrinterAttrDataTable : RepositoryDataTable
		{
			public MrEMailPrinterAttrDataTable() : base("MrEMailPrinterAttr", "EPR")
			{
			}
		}

		public class MrEnvelopeAttrDataTable : RepositoryDataTable
		{
			public MrEnvelopeAttrDataTable() : base("MrEnvelopeAttr", "ENV",
				"ENV_WEIGHT", typeof(decimal))
			{
			}

			public DataColumn ENV_WEIGHTColumn => Columns["ENV_WEIGHT"];
		}

		public class MrFolderAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// The default is set after base(...) has run, because the column exists only once the
			/// base constructor has added it. It applies to rows made by NewRow, while rows a fill
			/// loads take the value the database returns. No other table here sets a default, so
			/// their columns start as DBNull.
			/// </summary>
			public MrFolderAttrDataTable() : base("MrFolderAttr", "FA",
				"FA_IS_TOP_LEVEL", typeof(char))
			{
				// A new folder is not a top-level folder.
				Columns["FA_IS_TOP_LEVEL"].DefaultValue = 'n';
			}
		}

		public class MrFormAttrDataTable : RepositoryDataTable
		{
			public MrFormAttrDataTable() : base("MrFormAttr", "FO",
				"FO_WEIGHT", typeof(decimal))
			{
			}

			public DataColumn FO_WEIGHTColumn => Columns["FO_WEIGHT"];
		}

		public class MrGroupDefinitionAttrDataTable : RepositoryDataTable
		{
			public MrGroupDefinitionAttrDataTable() : base("MrGroupDefinitionAttr", "GDA",
				"GDA_GROUP_FUNCTION", typeof(short))
			{
			}

			public DataColumn GDA_GROUP_FUNCTIONColumn => Columns["GDA_GROUP_FUNCTION"];
		}

		public class MrInputBinAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// Nine columns, IB_NEXT_INPUT_BIN at ordinal 3 through IB_BIN_TYPE at 8; the duplex
			/// setting and the bin type are shorts, the other four strings.
			/// </summary>
			public MrInputBinAttrDataTable() : base("MrInputBinAttr", "IB",
				"IB_NEXT_INPUT_BIN", typeof(string),
				"IB_DUPLEX", typeof(short),
				"IB_OUTPUT_FORMAT", typeof(string),
				"IB_BIN_ID", typeof(string),
				"IB_PHYSICAL_NAME", typeof(string),
				"IB_BIN_TYPE", typeof(short))
			{
			}

			public DataColumn IB_NEXT_INPUT_BINColumn => Columns["IB_NEXT_INPUT_BIN"];

			public DataColumn IB_DUPLEXColumn => Columns["IB_DUPLEX"];

			public DataColumn IB_OUTPUT_FORMATColumn => Columns["IB_OUTPUT_FORMAT"];

			public DataColumn IB_BIN_IDColumn => Columns["IB_BIN_ID"];

			public DataColumn IB_PHYSICAL_NAMEColumn => Columns["IB_PHYSICAL_NAME"];

			public DataColumn IB_BIN_TYPEColumn => Columns["IB_BIN_TYPE"];
		}

		public class MrLookupTableAttrDataTable : RepositoryDataTable
		{
			public MrLookupTableAttrDataTable() : base("MrLookupTableAttr", "LT",
				"LT_LOOKUP_TABLE_CONTENT", typeof(string))
			{
			}

			public DataColumn LT_LOOKUP_TABLE_CONTENTColumn => Columns["LT_LOOKUP_TABLE_CONTENT"];
		}

		public class MrOutsourcingPrinterAttrDataTable : RepositoryDataTable
		{
			public MrOutsourcingPrinterAttrDataTable() : base("MrOutsourcingPrinterAttr", "OPR")
			{
			}
		}

		public class MrPostageAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// PO_MAX_WEIGHT is a decimal, the same type as the weights of MrAnnexAttr,
			/// MrEnvelopeAttr and MrFormAttr, so weights read from these tables can be compared
			/// without conversion.
			/// </summary>
			public MrPostageAttrDataTable() : base("MrPostageAttr", "PO",
				"PO_MAX_WEIGHT", typeof(decimal))
			{
			}

			public DataColumn PO_MAX_WEIGHTColumn => Columns["PO_MAX_WEIGHT"];
		}

		public class MrPostageDefAttrDataTable : RepositoryDataTable
		{
			public MrPostageDefAttrDataTable() : base("MrPostageDefAttr", "POD",
				"POD_XML", typeof(string))
			{
			}

			public DataColumn POD_XMLColumn => Columns["POD_XML"];
		}

		public class MrPrinterAttrDataTable : RepositoryDataTable
		{
			public MrPrinterAttrDataTable() : base("MrPrinterAttr", "PR")
			{
			}
		}

		public class MrProcessAttrDataTable : RepositoryDataTable
		{
			public MrProcessAttrDataTable() : base("MrProcessAttr", "PRC")
			{
			}
		}

		public class MrProfileAttrDataTable : RepositoryDataTable
		{
			public MrProfileAttrDataTable() : base("MrProfileAttr", "PRO")
			{
			}
		}

		public class MrProfileAttributeAttrDataTable : RepositoryDataTable
		{
			public MrProfileAttributeAttrDataTable() : base("MrProfileAttributeAttr", "PRA",
				"PRA_MAPPING", typeof(string),
				"PRA_VALUE", typeof(string))
			{
			}

			public DataColumn PRA_MAPPINGColumn => Columns["PRA_MAPPING"];

			public DataColumn PRA_VALUEColumn => Columns["PRA_VALUE"];
		}

		public class MrRoleAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// ROL_PRIORITY is an int at ordinal 4, after the string ROL_XML at 3.
			/// </summary>
			public MrRoleAttrDataTable() : base("MrRoleAttr", "ROL",
				"ROL_XML", typeof(string),
				"ROL_PRIORITY", typeof(int))
			{
			}

			public DataColumn ROL_XMLColumn => Columns["ROL_XML"];

			public DataColumn ROL_PRIORITYColumn => Columns["ROL_PRIORITY"];
		}

		public class MrScriptAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// Six columns: SCA_SCRIPT_CODE at ordinal 3, the short SCA_CONTEXT at 4 and
			/// SCA_DEFINITION at 5.
			/// </summary>
			public MrScriptAttrDataTable() : base("MrScriptAttr", "SCA",
				"SCA_SCRIPT_CODE", typeof(string),
				"SCA_CONTEXT", typeof(short),
				"SCA_DEFINITION", typeof(string))
			{
			}

			public DataColumn SCA_SCRIPT_CODEColumn => Columns["SCA_SCRIPT_CODE"];

			public DataColumn SCA_CONTEXTColumn => Columns["SCA_CONTEXT"];

			public DataColumn SCA_DEFINITIONColumn => Columns["SCA_DEFINITION"];
		}

		public class MrSelectionAttrDataTable : RepositoryDataTable
		{
			public MrSelectionAttrDataTable() : base("MrSelectionAttr", "SEL",
				"SEL_SELECTION_INTERFACE", typeof(string))
			{
			}

			public DataColumn SEL_SELECTION_INTERFACEColumn => Columns["SEL_SELECTION_INTERFACE"];
		}

		public class MrSystemAttrDataTable : RepositoryDataTable
		{
			public MrSystemAttrDataTable() : base("MrSystemAttr", "SYA")
			{
			}
		}

		public class MrTextComponentAttrDataTable : RepositoryDataTable
		{
			public MrTextComponentAttrDataTable() : base("MrTextComponentAttr", "TCA")
			{
			}
		}

		public class MrTextComponentVarAttrDataTable : RepositoryDataTable
		{
			public MrTextComponentVarAttrDataTable() : base("MrTextComponentVarAttr", "TCV")
			{
			}
		}

		public class MrTextContainerAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// STC_CONTENT is a string at ordinal 3 and the short STC_CONTENT_TYPE at 4.
			/// </summary>
			public MrTextContainerAttrDataTable() : base("MrTextContainerAttr", "STC",
				"STC_CONTENT", typeof(string),
				"STC_CONTENT_TYPE", typeof(short))
			{
			}

			public DataColumn STC_CONTENTColumn => Columns["STC_CONTENT"];

			public DataColumn STC_CONTENT_TYPEColumn => Columns["STC_CONTENT_TYPE"];
		}

		public class MrTextCopyRefAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// This and the next four tables, through MrTextDocRefAttr, take only a prefix, so each
			/// holds just its three key columns until a fill adds more.
			/// </summary>
			public MrTextCopyRefAttrDataTable() : base("MrTextCopyRefAttr", "TCR")
			{
			}
		}

		public class MrTextDataRefAttrDataTable : RepositoryDataTable
		{
			public MrTextDataRefAttrDataTable() : base("MrTextDataRefAttr", "TDL")
			{
			}
		}

		public class MrTextDocAttrDataTable : RepositoryDataTable
		{
			public MrTextDocAttrDataTable() : base("MrTextDocAttr", "TDA")
			{
			}
		}

		public class MrTextDocCollAttrDataTable : RepositoryDataTable
		{
			public MrTextDocCollAttrDataTable() : base("MrTextDocCollAttr", "TDC")
			{
			}
		}

		public class MrTextDocRefAttrDataTable : RepositoryDataTable
		{
			public MrTextDocRefAttrDataTable() : base("MrTextDocRefAttr", "TDR")
			{
			}
		}

		public class MrTextWorkVarAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// TWV_VARIABLE_TYPE is a short at ordinal 3, TWV_DEFAULT_VALUE a string at 4 and
			/// TWV_IS_MANUAL a char at 5. The default value here is data held in a column, not a
			/// DataColumn.DefaultValue, so new rows leave it DBNull.
			/// </summary>
			public MrTextWorkVarAttrDataTable() : base("MrTextWorkVarAttr", "TWV",
				"TWV_VARIABLE_TYPE", typeof(short),
				"TWV_DEFAULT_VALUE", typeof(string),
				"TWV_IS_MANUAL", typeof(char))
			{
			}

			public DataColumn TWV_VARIABLE_TYPEColumn => Columns["TWV_VARIABLE_TYPE"];

			public DataColumn TWV_DEFAULT_VALUEColumn => Columns["TWV_DEFAULT_VALUE"];

			public DataColumn TWV_IS_MANUALColumn => Columns["TWV_IS_MANUAL"];
		}

		public class MrTransferJobAttrDataTable : RepositoryDataTable
		{
			public MrTransferJobAttrDataTable() : base("MrTransferJobAttr", "TFJ",
				"TFJ_TARGET_INFO", typeof(string))
			{
			}

			public DataColumn TFJ_TARGET_INFOColumn => Columns["TFJ_TARGET_INFO"];
		}

		public class MrValueHelpAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// VHL_VALUE_HELP_TYPE, a short, comes before VHL_VALUE_HELP, a string, at ordinals 3
			/// and 4.
			/// </summary>
			public MrValueHelpAttrDataTable() : base("MrValueHelpAttr", "VHL",
				"VHL_VALUE_HELP_TYPE", typeof(short),
				"VHL_VALUE_HELP", typeof(string))
			{
			}

			public DataColumn VHL_VALUE_HELP_TYPEColumn => Columns["VHL_VALUE_HELP_TYPE"];

			public DataColumn VHL_VALUE_HELPColumn => Columns["VHL_VALUE_HELP"];
		}

		public class MrWordTemplateAttrDataTable : RepositoryDataTable
		{
			public MrWordTemplateAttrDataTable() : base("MrWordTemplateAttr", "WTA")
			{
			}
		}

		public class MrXsdSelectionAttrDataTable : RepositoryDataTable
		{
			/// <summary>
			/// The last of the key-only tables; like the others it gets XS_DBID, XS_ITEM_DBID and
			/// XS_REVISION from the prefix alone.
			/// </summary>
			public MrXsdSelectionAttrDataTable() : base("MrXsdSelectionAttr", "XS")
			{
			}
		}
	}
}
