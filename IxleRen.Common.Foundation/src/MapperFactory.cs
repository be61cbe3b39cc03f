/*
 * Keeps one shared object-relational mapper per object type, filled once in the static
 * constructor, and from those mappers derives a second table, keyed ignoring case, that gives each
 * specific or relation attribute data table its history database name, revision column and foreign
 * key. Mappers are looked up by enum value, exact mapper class, simple name, or the item type
 * stored in a DataSet's MrItem row. GetRootDescriptor spans both registries: it picks
 * ContextService or this class by the descriptor's mapper type and returns that shared mapper's
 * descriptor for the alias.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Collections.Concurrent;

using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation {
	/// <summary>
	/// Registry of one shared AbstractORMapper instance per IxleRenObjectType, built once in the
	/// static constructor and only read afterwards.
	/// </summary>
	public static class MapperFactory {
		#region variables

		/// <summary>
		/// Object type to its single shared mapper; written only in the static constructor.
		/// </summary>
		private static ConcurrentDictionary<IxleRenObjectType, AbstractORMapper> fORMapperDictionary;
		/// <summary>
		/// Table name to its history metadata; keys compare ignoring case, so "Foo" and "FOO"
		/// address the same entry.
		/// </summary>
		private static ConcurrentDictionary<string, ORDataTableInfo> fORDataTableInfoDictionary;

		#endregion

		#region constructor

		static MapperFactory() {
			// Must be filled before PopulateORDataTableInfoDictionary runs at the end, since the
			// second table is built by enumerating these mappers. TryAdd ignores a repeated key
			// and keeps the first mapper.
			fORMapperDictionary = new ConcurrentDictionary<IxleRenObjectType, AbstractORMapper>();

			fORMapperDictionary.TryAdd(IxleRenObjectType.Process, new ProcessMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.StandardProcess, new StandardProcessMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.MwsProcess, new MwsProcessMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.ProcessCheck, new ProcessCheckMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.ProcessCheckCondition, new ProcessCheckConditionMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.ProcessInvokeScript, new ProcessInvokeScriptMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.ProcessComment, new ProcessCommentMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.ProcessLoop, new ProcessLoopMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.ProcessComponent, new ProcessComponentMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.ProcessUniversalTimer, new ProcessUniversalTimerMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.Script, new ScriptMapper());
			
			fORMapperDictionary.TryAdd(IxleRenObjectType.TextComponent, new TextComponentMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.TextComponentVariable, new TextComponentVariableMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.TextDocument, new TextDocumentMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.TextWorkVariable, new TextWorkVariableMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.TextDocumentReference, new TextDocumentReferenceMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.TextCopyReference, new TextCopyReferenceMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.TextDataReference, new TextDataReferenceMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.TextDocumentCollection, new TextDocumentCollectionMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.Folder, new FolderMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.Condition, new ConditionMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.DataObject, new DataObjectMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.DataObjectVar, new DataObjectVarMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.AliasTable, new AliasTableMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.AliasTableKey, new AliasTableKeyMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.AliasTableValue, new AliasTableValueMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.LookupTable, new LookupTableMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.CalvetroSystem, new CalvetroSystemMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.Selection, new SelectionMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.DbAlias, new DatabaseAliasMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.DataObjectScript, new DataObjectScriptMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.DataObjectQuery, new DataObjectQueryMapper());
			
			fORMapperDictionary.TryAdd(IxleRenObjectType.Dummy, new DummyMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.TransferJob, new TransferJobMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.SystemAdministration, new SystemAdministrationMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.Annex, new AnnexMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.Envelope, new EnvelopeMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.Postage, new PostageMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.PostageDefinition, new PostageDefinitionMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.XsdSelection, new XsdSelectionMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.Printer, new PrinterMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.InputBin, new InputBinMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.TestCompileableObject, new TestCompileableObjectMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.Form, new FormMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.ActivationDefinition, new ActivationDefinitionMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.GroupDefinition, new GroupDefinitionMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.DataProviderDefinition, new DataProviderDefinitionMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.SqlCondition, new SQLConditionMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.SqlConditionParameter, new SQLConditionParameterMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.SqlColumns, new SQLColumnsMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.SqlColumn, new SQLColumnMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.EMailPrinter, new EMailPrinterMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.OutsourcingPrinter, new OutsourcingPrinterMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.CustomUI, new CustomUIMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.ValueHelp, new ValueHelpMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.Role, new RoleMapper());
            fORMapperDictionary.TryAdd(IxleRenObjectType.ObjectPermission, new ObjectPermissionMapper());
            fORMapperDictionary.TryAdd(IxleRenObjectType.ObjectPermissions, new ObjectPermissionsMapper());
            fORMapperDictionary.TryAdd(IxleRenObjectType.ProfileAttribute, new ProfileAttributeMapper());
            fORMapperDictionary.TryAdd(IxleRenObjectType.Profile, new ProfileMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.SimpleTextContainer, new SimpleTextContainerMapper());
            fORMapperDictionary.TryAdd(IxleRenObjectType.RoleMapping, new RoleMappingMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.WordTemplate, new WordTemplateMapper());

			fORMapperDictionary.TryAdd(IxleRenObjectType.BomConfiguration, new BomConfigurationMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.BomChannel, new BomChannelMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.BomOverlay, new BomOverlayMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.BomSlotType, new BomSlotTypeMapper());
			fORMapperDictionary.TryAdd(IxleRenObjectType.BomCorrespondenceType, new BomCorrespondenceTypeMapper());

			// Runs last so that every mapper registered above contributes its table names.
			PopulateORDataTableInfoDictionary();
		}

		#endregion

		#region populate

		private static void PopulateORDataTableInfoDictionary() {
			// InvariantCultureIgnoreCase here is what makes later GetORDataTableInfo lookups
			// ignore case.
			fORDataTableInfoDictionary = new ConcurrentDictionary<string, ORDataTableInfo>(StringComparer.InvariantCultureIgnoreCase);

			string tableName;

			foreach(AbstractORMapper mapper in fORMapperDictionary.Values) {
				// A mapper whose SpecificAttributeDataTableName throws NotImplementedException is
				// treated as having no specific table. Only this getter is guarded; an exception
				// from the other getters read below escapes the static constructor and surfaces as
				// TypeInitializationException on first use of the class.
				try {
					tableName = mapper.SpecificAttributeDataTableName;
				}
				catch(NotImplementedException) {
					tableName = string.Empty;
				}

				if(!string.IsNullOrEmpty(tableName)) {
					// Indexer assignment overwrites: if two mappers name the same table, ignoring
					// case, the one enumerated later wins, and a relation table with the same name
					// as a specific table replaces that entry too.
					fORDataTableInfoDictionary[tableName] = new ORDataTableInfo() {
						HistoryTableDatabaseName = mapper.SpecificAttributeHistoryTableDatabaseName,
						HistoryTableRevisionColumnName = mapper.RevisionColumnName,
						SpecificAttributeDataTableFK = mapper.SpecificAttributeDataTableFK,
					};
				}

				// Relation tables take the relation history database, relation revision column and
				// relation foreign key; the entry has the same shape as for specific tables.
				if(!string.IsNullOrEmpty(mapper.RelationAttributeDataTableName)) {
					fORDataTableInfoDictionary[mapper.RelationAttributeDataTableName] = new ORDataTableInfo() {
						HistoryTableDatabaseName = mapper.RelationAttributeHistoryTableDatabaseName,
						HistoryTableRevisionColumnName = mapper.RelationRevisionColumnName,
						SpecificAttributeDataTableFK = mapper.RelationAttributeDataTableFK,
					};
				}
			}
		}

		#endregion

		#region public

		/// <param name="attributeDataTableName">name of specific or relation attribute data table</param>
		/// <exception cref="KeyNotFoundException">if name of table cannot be found</exception>
		public static ORDataTableInfo GetORDataTableInfo(string attributeDataTableName) {
			// Empty strings are rejected with ArgumentNullException as well, not only null.
			if(string.IsNullOrEmpty(attributeDataTableName)) {
				throw new ArgumentNullException("attributeDataTableName", "MapperFactory.GetORDataTableInfo: parameter 'attributeDataTableName' must not be null or empty");
			}

			// ContainsKey followed by the indexer is two lookups; nothing writes this dictionary
			// after the static constructor, so the entry cannot disappear between them.
			if(fORDataTableInfoDictionary.ContainsKey(attributeDataTableName)) {
				return fORDataTableInfoDictionary[attributeDataTableName];
			}

			// key not found
			throw new KeyNotFoundException(string.Format("key '{0}' not found in ORDataTableInfoDictionary (MapperFactory.GetORDataTableInfo)", attributeDataTableName));
		}

		/// <exception cref="System.Collections.Generic.KeyNotFoundException">\if mapper for type not registered \endif</exception>
		public static AbstractORMapper GetORMapper(IxleRenObjectType type) {
			// Indexer lookup: an unregistered value, including None, throws KeyNotFoundException.
			return fORMapperDictionary[type];
		}

		/// <exception cref="System.ArgumentNullException">\if type argument is null \endif</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">\if mapper for type not registered \endif</exception>
		public static AbstractORMapper GetORMapper(Type type) {
			// Checked first because type.Name is read on the not-found path below.
			if(type == null) {
				throw new ArgumentNullException("type");
			}
			// Exact runtime-type match only; subclasses and base classes of a registered mapper do
			// not match.
			foreach(AbstractORMapper mapper in fORMapperDictionary.Values) {
				if(mapper.GetType() == type) {
					return mapper;
				}
			}
			throw new ArgumentOutOfRangeException(SR.MapperNotRegistered(type.Name));
		}

		/// <returns>the mapper registered under the name, or null if no mapper has that name</returns>
		public static AbstractORMapper GetORMapper(string typeName) {
			// An unknown name becomes None and yields null rather than an exception.
			IxleRenObjectType type = GetTypeFromName(typeName);
			if(type == IxleRenObjectType.None) {
				return null;
			}
			return MapperFactory.GetORMapper(type);
		}

		/// <summary>
		/// Determines the correct Mapper from Element MrItem->ITM_ITEM_TYPE_DBID within a DataSet.
		/// </summary>
		/// <param name="set">A DataSet, that may contain a single MrItem.</param>
		/// <returns>The Mapper responsible for mapping the first MrItem found in set.</returns>
		/// <exception cref="KeyNotFoundException">\if mapper for type not registered \endif</exception>
		public static AbstractORMapper GetORMapper(DataSet set) {
			// Preconditions: the DataSet has a table named MrItem with at least one row, and only
			// row 0 is read. The unboxing cast needs ITM_ITEM_TYPE_DBID to hold the enum or its
			// underlying integral type, else InvalidCastException; a value with no registered
			// mapper gives KeyNotFoundException.
			return MapperFactory.GetORMapper((IxleRenObjectType)set.Tables["MrItem"].Rows[0]["ITM_ITEM_TYPE_DBID"]);
		}

		public static IxleRenObjectType GetTypeFromName(string typeName) {
			foreach(AbstractORMapper mapper in fORMapperDictionary.Values) {
				// Comparison ignores case under the current culture; the first mapper enumerated
				// with a matching SimpleName decides the result.
				if(string.Compare(typeName, mapper.SimpleName, true) == 0)
					return mapper.ObjectType;
			}
			return IxleRenObjectType.None;
		}

		/// <param name="sourceDescriptor">property descriptor, which is either collected from proxy property path (required by the calling code) or obtained direct from one of the mappers.</param>
		/// <returns>property descriptor from respective mapper.</returns>
		/// <exception cref="System.ArgumentNullException">if the source descriptor is a null reference</exception>
		/// <exception cref="System.InvalidOperationException">if the source descriptor does not contain type information about from where the root / source descriptor is from</exception>
		public static IxleRenPropertyDescriptor GetRootDescriptor(IxleRenPropertyDescriptor sourceDescriptor) {
			if(sourceDescriptor == null) {
				throw new ArgumentNullException("sourceDescriptor");
			}
			// Only the incoming descriptor's mapper type and alias are used; the result comes from
			// the registered shared mapper, so a copied or path-collected descriptor resolves to
			// that mapper's own descriptor.
			Type mapperType = sourceDescriptor.MapperType;
			if(mapperType == null) {
				// A missing mapper type raises ArgumentNullException with this message;
				// InvalidOperationException is reserved for a mapper type outside both
				// hierarchies.
				throw new ArgumentNullException("sourceDescriptor", "Mappers type is not assigned in descriptor.");
			}
			AbstractMapper mapper;
			// IsSubclassOf is strict, so AbstractComponentMapper or AbstractORMapper itself falls
			// through to the exception. Component mappers are tried first and resolved through
			// ContextService, which throws ArgumentOutOfRangeException when that exact class is
			// not registered.
			if(mapperType.IsSubclassOf(typeof(AbstractComponentMapper))) {
				mapper = ContextService.GetComponentMapper(mapperType);
			}
			else if(mapperType.IsSubclassOf(typeof(AbstractORMapper))) {
				mapper = MapperFactory.GetORMapper(mapperType);
			}
			else {
				throw new InvalidOperationException(SR.InvalidMapper);
			}
			// Lookup by alias, the same key the component methods use for proxy attributes.
			return mapper.GetPropertyDescriptorByAlias(sourceDescriptor.Alias);
		}
		#endregion
	}

	/// <summary>
	/// Plain holder for one table's history metadata, filled by PopulateORDataTableInfoDictionary
	/// and returned by GetORDataTableInfo.
	/// </summary>
	public class ORDataTableInfo {
		public ORDataTableInfo() {
		}

		/// <summary>
		/// Set from SpecificAttributeHistoryTableDatabaseName for specific-table entries and from
		/// RelationAttributeHistoryTableDatabaseName for relation-table entries.
		/// </summary>
		public string HistoryTableDatabaseName { 
			get;
			set;
		}

		/// <summary>
		/// Set from RevisionColumnName for specific-table entries and from
		/// RelationRevisionColumnName for relation-table entries.
		/// </summary>
		public string HistoryTableRevisionColumnName {
			get;
			set;
		}

		/// <summary>
		/// Holds SpecificAttributeDataTableFK for specific-table entries and
		/// RelationAttributeDataTableFK for relation-table entries.
		/// </summary>
		public string SpecificAttributeDataTableFK {
			get;
			set;
		}
	}
}
