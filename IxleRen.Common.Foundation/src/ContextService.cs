/*
 * Keeps one shared component mapper per component type, filled once by the static constructor and
 * only read afterwards, and looks mappers up by enum value, by exact mapper class or by simple
 * name ignoring case. InitializeComponent and StoreComponent use a mapper's property descriptors
 * to copy values by reflection between a component object's same-named properties and the proxy's
 * attribute bag, keyed by each descriptor's alias. The remaining methods find the field of
 * ScriptAndConditionContext named by a given value and return the attributes declared on that
 * field.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Collections.Concurrent;

using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation {
	/// <summary>
	/// Registry of one shared AbstractComponentMapper per IxleRenComponentType, plus helpers that
	/// copy component settings through reflection and read attributes declared on
	/// ScriptAndConditionContext members.
	/// </summary>
	public static class ContextService {
		#region variables

		/// <summary>
		/// Component type to its single shared mapper; a ConcurrentDictionary, though after the
		/// static constructor it is only enumerated and read.
		/// </summary>
		private static ConcurrentDictionary<IxleRenComponentType, AbstractComponentMapper> fComponentMapperDictionary;

		#endregion

		#region constructor

		static ContextService() {
			// The runtime runs this static constructor once, before any member of the class is
			// used, so every lookup sees the full table. TryAdd keeps the first mapper if a key
			// repeats and ignores the later one.
			fComponentMapperDictionary = new ConcurrentDictionary<IxleRenComponentType, AbstractComponentMapper>();
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.UnitimerComponent, new ComponentUnitimerMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.DocumentCollectionComponent, new ComponentDocumentCollectionMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.VariableObjectDefinitionComponent, new ComponentVariableObjectDefinitionMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.XmlProcessorComponent, new ComponentXmlProcessorMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.SelectionExecuterComponent, new ComponentSelectionExecuterMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.OdinFilterComponent, new ComponentOdinFilterMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.PrintDefinitionComponent, new ComponentPrintDefinitionMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.OdinProcessImportComponent, new ComponentOdinProcessImportMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.OdinRenditionComponent, new ComponentOdinRenditionMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.CalvetroBatchComponent, new TallaFenBatchMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.OdinPrintComponent, new ComponentOdinPrintMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.OdinConvertComponent, new ComponentOdinConvertMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.OdinStreamComponent, new ComponentOdinStreamMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.MwsActivityStatusComponent, new ComponentMwsActivityStatus());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.OdinDbTaskComponent, new ComponentOdinDbTaskMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.MwsAssistantComponent, new ComponentMwsAssistantMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.XwsSelectionExecuterComponent, new ComponentXwsSelectionExecuterMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.OdinFileConvertComponent, new ComponentOdinFileConvertMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.OdinStreamPrintComponent, new ComponentOdinStreamPrintMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.OdinArchiveComponent, new ComponentOdinArchiveMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.OdinCustomProcessComponent, new ComponentOdinCustomProcessMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.OdinEmailComponent, new ComponentOdinEmailMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.TransferComponent, new ComponentTransferMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.FlatFileConverterComponent, new ComponentFlatFileConverterMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.CsvConverterComponent, new ComponentCsvConverterMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.CcmComponent, new ComponentCcmMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.RegistrationComponent, new ComponentRegistrationMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.CommunicationComponent, new ComponentCommunicationMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.PrintDeliveryComponent, new ComponentPrintDeliveryMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.BundlingComponent, new ComponentBundlingMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.StackingComponent, new ComponentStackingMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.StreamingComponent, new ComponentStreamingMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.ConversionComponent, new ComponentConversionMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.XpsConversionComponent, new ComponentXpsConversionMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.ElectronicDeliveryComponent, new ComponentElectronicDeliveryMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.GarbageCollectionComponent, new ComponentGarbageCollectionMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.ApplicationComponent, new ComponentApplicationMapper());
			fComponentMapperDictionary.TryAdd(IxleRenComponentType.DistributionComponent, new ComponentDistributionMapper());
		}

		#endregion
		#region methods

		/// <exception cref="System.Collections.Generic.KeyNotFoundException">\if mapper for type not registered \endif</exception>
		public static AbstractComponentMapper GetComponentMapper(IxleRenComponentType type) {
			// Indexer lookup: a value with no registered mapper, including None, throws
			// KeyNotFoundException rather than returning null.
			return fComponentMapperDictionary[type];
		}

		/// <exception cref="System.ArgumentNullException">\if type argument is null \endif</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">\if mapper for type not registered \endif</exception>
		public static AbstractComponentMapper GetComponentMapper(Type type) {
			// Checked first because type.Name is read on the not-found path below.
			if(type == null) {
				throw new ArgumentNullException("type");
			}
			// Linear scan comparing the exact runtime type of each registered instance, so a
			// subclass or base class of a registered mapper does not match; the shared instance
			// itself is returned.
			foreach(AbstractComponentMapper mapper in fComponentMapperDictionary.Values) {
				if(mapper.GetType() == type) {
					return mapper;
				}
			}
			// Unlike the enum overload, an unregistered type surfaces as
			// ArgumentOutOfRangeException, with a message built from the class name.
			throw new ArgumentOutOfRangeException(SR.ComponentMapperNotRegistered(type.Name));
		}

		/// <returns>the mapper registered under the name, or null if no mapper has that name</returns>
		public static AbstractComponentMapper GetComponentMapper(string typeName) {
			// Resolving the name to an enum value first means an unknown name comes back as None
			// and yields null here instead of an exception.
			IxleRenComponentType type = GetTypeFromName(typeName);
			if(type == IxleRenComponentType.None) {
				return null;
			}
			return ContextService.GetComponentMapper(type);
		}

		/// <summary>
		/// Returns None when nothing matches; the constructor registers no mapper under None, so
		/// callers test for it before indexing.
		/// </summary>
		public static IxleRenComponentType GetTypeFromName(string typeName) {
			foreach(AbstractComponentMapper mapper in fComponentMapperDictionary.Values) {
				// string.Compare with ignoreCase true compares under the current culture, ignoring
				// case; the first mapper enumerated whose SimpleName matches decides the result.
				if(string.Compare(typeName, mapper.SimpleName, true) == 0)
					return mapper.IxleRenComponentType;
			}
			return IxleRenComponentType.None;
		}

		/// <exception cref="System.Collections.Generic.KeyNotFoundException">\if mapper for type not registered \endif</exception>
		public static Type GetComponentEditorType(IxleRenComponentType componentType) {
			// Same KeyNotFoundException path as the enum lookup; the editor type itself comes from
			// the mapper.
			return ContextService.GetComponentMapper(componentType).GetEditorType();
		}

		/// <param name="component">arbitrary component object to be initialized, not null</param>
		/// <param name="proxy">proxy used to initialize component, not null</param>
		/// <exception cref="System.InvalidOperationException">\if any property in controller cannot be found in proxy </exception>
		public static void InitializeComponent(object component, IxleRenComponent proxy) {
			Type controllerType = component.GetType();
			AbstractComponentMapper mapper = GetComponentMapper(proxy.ComponentType);
			foreach(IxleRenPropertyDescriptor descriptor in mapper.PropertyCollection) {
				PropertyInfo controllerPropertyInfo = controllerType.GetProperty(descriptor.Name);
				if(controllerPropertyInfo == null) {
					throw new InvalidOperationException(SR.ComponentPropertyNotFound(descriptor.Name, controllerType.Name));
				}
				object controllerPropertyValue;
				if(controllerPropertyInfo.CanWrite && proxy.Attributes.TryGetAttribute(descriptor.Alias, out controllerPropertyValue)) {
					controllerPropertyInfo.SetValue(component, controllerPropertyValue, null);
				}
			}
		}

		/// <param name="component">arbitrary component object to be stored into proxy, not null</param>
		/// <param name="proxy">proxy used to store component, not null</param>
		/// <exception cref="System.InvalidOperationException">\if any property in controller cannot be found in proxy</exception>
		public static void StoreComponent(object component, IxleRenComponent proxy) {
			// Reverse direction of InitializeComponent: values flow from the component's
			// properties into the proxy's attributes under the same aliases that
			// InitializeComponent reads back.
			Type controllerType = component.GetType();
			// The mapper is chosen by proxy.ComponentType, not by the component's class, so the
			// component must expose every property that mapper describes.
			AbstractComponentMapper mapper = GetComponentMapper(proxy.ComponentType);
			// Walks the mapper's descriptors, not the component's properties; a descriptor without
			// a matching public property throws InvalidOperationException, possibly after
			// attributes for earlier descriptors were already written to the proxy.
			foreach(IxleRenPropertyDescriptor descriptor in mapper.PropertyCollection) {
				PropertyInfo controllerPropertyInfo = controllerType.GetProperty(descriptor.Name);
				if(controllerPropertyInfo == null) {
					throw new InvalidOperationException(SR.ComponentPropertyNotFound(descriptor.Name, controllerType.Name));
				}
				// Write-only properties are skipped without error; readable ones are copied
				// whatever their value, null included.
				if(controllerPropertyInfo.CanRead) {
					proxy.Attributes.SetAttribute(descriptor.Alias, controllerPropertyInfo.GetValue(component, null));
				}
			}
		}

		public static ContextDefinitionAttribute GetContextDefinition(ScriptAndConditionContext context) {
			// ToString of the context value gives the member name used to find its field; the
			// attributes are read from that field with inherit set to false.
			FieldInfo field = typeof(ScriptAndConditionContext).GetField(context.ToString());
			ContextDefinitionAttribute[] attr = (ContextDefinitionAttribute[])field.GetCustomAttributes(typeof(ContextDefinitionAttribute), false);

			// Returns null when the member carries no ContextDefinitionAttribute; otherwise only
			// the first instance found is returned.
			if(attr.Length == 0) {
				return null;
			}

			return attr[0];
		}

		public static SupportedPoolsAttribute GetSupportedPools(ScriptAndConditionContext context) {
			// Same field lookup by member name as GetContextDefinition.
			FieldInfo field = typeof(ScriptAndConditionContext).GetField(context.ToString());
			SupportedPoolsAttribute[] attr = (SupportedPoolsAttribute[])field.GetCustomAttributes(typeof(SupportedPoolsAttribute), false);

			// Same rule as GetContextDefinition: null when absent, else the first attribute only.
			if(attr.Length == 0) {
				return null;
			}

			return attr[0];
		}

		public static ImportNamespace[] GetImportNamespaces(ScriptAndConditionContext context) {
			FieldInfo field = typeof(ScriptAndConditionContext).GetField(context.ToString());
			ImportNamespace[] attr = (ImportNamespace[])field.GetCustomAttributes(typeof(ImportNamespace), false);

			// Unlike GetSupportedComponents and the two activity lookups, which return an empty
			// array when nothing is declared, this returns null, so callers must check for it;
			// otherwise every declared ImportNamespace is returned.
			if(attr.Length == 0) {
				return null;
			}
			return attr;
		}

		public static SupportedComponentAttribute[] GetSupportedComponents(ScriptAndConditionContext context) {
			FieldInfo field = typeof(ScriptAndConditionContext).GetField(context.ToString());
			// GetCustomAttributes with a type argument returns an array of that attribute type,
			// which makes the cast valid; it is empty when the member declares none.
			return (SupportedComponentAttribute[])field.GetCustomAttributes(typeof(SupportedComponentAttribute), false);
		}

		public static SupportedSimpleActivityAttribute[] GetSupportedSimpleActivities(ScriptAndConditionContext context) {
			FieldInfo field = typeof(ScriptAndConditionContext).GetField(context.ToString());
			// Same pattern as GetSupportedComponents: every declared attribute, or an empty array.
			return (SupportedSimpleActivityAttribute[])field.GetCustomAttributes(typeof(SupportedSimpleActivityAttribute), false);
		}

		public static SupportedComplexActivityAttribute[] GetSupportedComplexActivities(ScriptAndConditionContext context) {
			FieldInfo field = typeof(ScriptAndConditionContext).GetField(context.ToString());
			// Same pattern again; no null return, only an empty array when nothing is declared.
			return (SupportedComplexActivityAttribute[])field.GetCustomAttributes(typeof(SupportedComplexActivityAttribute), false);
		}
		#endregion
	}
}
