/*
 * Describes one configurable property through the System.ComponentModel PropertyDescriptor
 * contract without holding any value itself: GetValue, SetValue and ResetValue forward to the
 * GetPropertyValueHandler and PropertyUpdatedNotificationHandler events, and the subscribers read
 * and store the real data. Besides the standard metadata it records where the value lives (a
 * RepositoryTable and a column index, -1 for none). It names the editor and type converter by
 * assembly and class name, holds validation rules and carries a flag for global attribute change.
 * Every constructor funnels into the seventeen-argument one, which derives the editor and the
 * useability flag from fields it has just assigned, so their order matters. Clone rebuilds a
 * descriptor through the twelve-argument constructor, widens reference and component types, and
 * then copies the remaining settings.
 */
#region Usings
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Reflection; 
using System.Text.RegularExpressions; 
using IxleRen.Common.Utils;
#endregion Usings

namespace IxleRen.Common.Types
{
    public class IxleRenPropertyDescriptor : PropertyDescriptor
    {
        #region Instance Variables

        /// <summary>
        /// Second name handed to both events alongside fPropertyName; Alias exposes it and Clone
        /// copies it.
        /// </summary>
        string fAlias;
        /// <summary>
        /// Also the member name given to the base class; DisplayName uses it lowercased as its
        /// lookup key.
        /// </summary>
        string fPropertyName;
        string fCategory;
        string fDescription;
        bool fIsReadOnly;
        bool fIsCompileable;
        bool fIsBrowsable;
        bool fCanReset;
        /// <summary>
        /// Declared type; IsRepositoryReference, IsIxleRenComponent, HasEditor and the base
        /// converter all read it.
        /// </summary>
        Type fPropertyType;
        /// <summary>
        /// Editor and converter are named by assembly and class rather than held as types, and are
        /// resolved only on demand by GetEditorType and Converter.
        /// </summary>
        string fEditorClassName;
        string fEditorAssemblyName;
        string fTypeConverterClassName;
        string fTypeConverterAssemblyName;
        object fDefaultValue;
        /// <summary>
        /// With the next field this forms the storage location: RepositoryTable.None means no table
        /// and a column index of -1, as the eleven-argument constructor passes, means no column of
        /// its own; HasValidORMappingInfo tests both.
        /// </summary>
        RepositoryTable fDataTable;
        int fDataColumnIndex;     
        bool fIsRelationProperty;
        Regex fValidFormatRegExpr;     
        string fInvalidFormatMsg;         
        ComplexPropertyInfo fComplexPropertyMapping;
        bool fIsXmlSerializable;
        Type fMapperType;
        /// <summary>
        /// Cache for Converter; once filled, either by SetTypeConverter(TypeConverter) or by the
        /// first resolution from the class name, it wins over the stored names.
        /// </summary>
        TypeConverter fTypeConverter;
        IxleRenComponentType fIxleRenComponentType;
        /// <summary>
        /// Initialised from GetInitialValueForUseability, but callers may overwrite it at any time.
        /// </summary>
        bool fIsUseableInGlobalAttributeChange;
        ScriptAndConditionContext fReferencedContext;
        IxleRenObjectType[] fReferencedCalvetroType;
        bool fIsNonEditorCreateable;
        bool fTranslateDisplayName;

        #endregion

        #region Constructors

        /// <summary>
        /// Passes null attributes to the base, with no relation flag, no format regex, no message
        /// and no validation function.
        /// </summary>
        public IxleRenPropertyDescriptor(
                    string propertyAlias, 
                    string propertyName, 
                    Type propertyType, 
                    object defaultValue,
                    bool readOnly, 
                    bool compileable,
                    bool browsable,
                    bool canReset,                
                    string description,
                    string category,
                    RepositoryTable dataTable,
                    int dataColumnIndex
             ) : this(             
                     propertyAlias, 
                     propertyName, 
                     propertyType, 
                     defaultValue,
                     readOnly, 
                     compileable,
                     browsable,
                     canReset,                
                     description,
                     category,
                     dataTable,
                     dataColumnIndex,     
                     null,
                     false,
                     null,
                     null,
                     null
         )
        {
            // The chained constructor already sets serializable and non-editor-createable; here
            // IxleRenComponentType is forced to Unknown before the default value may override it.
            fIsXmlSerializable = true;
            fIxleRenComponentType = IxleRenComponentType.Unknown;
            fIsNonEditorCreateable = true;

            // A component-type default also sets IxleRenComponentType, so a descriptor built
            // with, say, a Unknown default starts with that type.
            if (defaultValue != null && defaultValue.GetType() == typeof(IxleRenComponentType))
            {
                IxleRenComponentType = (IxleRenComponentType)defaultValue;
            }
        }

        /// <summary>
        /// A property that is stored in no repository table.
        /// </summary>
        public IxleRenPropertyDescriptor(
                    string propertyAlias, 
                    string propertyName, 
                    Type propertyType, 
                    object defaultValue,
                    bool readOnly, 
                    bool compileable,
                    bool browsable,
                    bool canReset,                
                    string description,
                    string category
             ) : this(propertyAlias, propertyName, propertyType, defaultValue, readOnly, compileable, browsable, canReset,
                      description, category, RepositoryTable.None)
        {
        }

        /// <summary>
        /// A property of the given table that has no column of its own.
        /// </summary>
        public IxleRenPropertyDescriptor(
                    string propertyAlias, 
                    string propertyName, 
                    Type propertyType, 
                    object defaultValue,
                    bool readOnly, 
                    bool compileable,
                    bool browsable,
                    bool canReset,                
                    string description,
                    string category,
                    RepositoryTable dataTable
             ) : this(propertyAlias, propertyName, propertyType, defaultValue, readOnly, compileable, browsable, canReset,
                      description, category, dataTable, -1)
        {
        }

        /// <summary>
        /// The short constructor under the parameter names of an earlier version, for calls that name their
        /// arguments: isMandatory, readOnly, isAttribute and isIdentification stand in the places of readOnly,
        /// compileable, browsable and canReset, group in that of category.
        /// </summary>
        public IxleRenPropertyDescriptor(
                    string propertyAlias, 
                    string propertyName, 
                    Type propertyType, 
                    object defaultValue,
                    bool isMandatory,
                    bool readOnly,
                    bool isAttribute,
                    bool isIdentification,
                    string description,
                    string group,
                    RepositoryTable table,
                    int column,
                    Attribute[] attributes = null
             ) : this(propertyAlias, propertyName, propertyType, defaultValue, isMandatory, readOnly, isAttribute, isIdentification,
                      description, group, table, column)
        {
            // SetAttributeArray ignores null, so without attributes the descriptor keeps the empty
            // set the chained constructor gave the base.
            SetAttributeArray(attributes);
        }
        
        /// <summary>
        /// The full constructor; propertyName also becomes the member name under which the base
        /// class keeps the attributes.
        /// </summary>
        public IxleRenPropertyDescriptor(
                    string propertyAlias, 
                    string propertyName, 
                    Type propertyType, 
                    object defaultValue,
                    bool readOnly, 
                    bool compileable,
                    bool browsable,
                    bool canReset,                
                    string description,
                    string category,
                    RepositoryTable dataTable,
                    int dataColumnIndex,
                    Attribute[] attributes,
                    bool isRelationProperty,
                    Regex validFormat,     
                    string invalidFormatMsg,
                    Func<object, bool> validationFunction
             ) : base(propertyName, attributes) 
        {                                          
            fAlias = propertyAlias;
            fPropertyName = propertyName;
            fPropertyType = propertyType;
            // Must follow the assignment of fPropertyType because IsRepositoryReference reads it;
            // this is how RepositoryReferenceType properties get the repository reference editor.
            if (IsRepositoryReference)
            {
                SetEditor(
                    PropertyEditorConsts.AssemblyName,
                    PropertyEditorConsts.UI.RepositoryReferenceEditor
                );
            }
            fDefaultValue = defaultValue;
            fIsReadOnly = readOnly;
            fIsCompileable = compileable;
            fIsBrowsable = browsable;
            fCanReset = canReset;     
            fCategory = category;
            fDescription = description;
            fDataTable = dataTable;
            fDataColumnIndex = dataColumnIndex;     
            fIsRelationProperty = isRelationProperty;
            fValidFormatRegExpr = validFormat;
            fInvalidFormatMsg = invalidFormatMsg;
            ValidationFunction = validationFunction;
            fIsXmlSerializable = true;
            fReferencedContext = ScriptAndConditionContext.None;

            // Must stay below the assignments of fIsReadOnly, fIsBrowsable, fDataTable,
            // fDataColumnIndex and fPropertyType, which it reads; placed earlier it would see
            // default values and yield false.
            fIsUseableInGlobalAttributeChange = GetInitialValueForUseability();
            fTranslateDisplayName = true;
            fIsNonEditorCreateable = true;
             
            RemoveReferenceFromCustomRecord = false;              
        }

        #endregion

        /// <summary>
        /// Only writable, browsable properties qualify. With no table, only repository references
        /// and component types count, so a string property with RepositoryTable.None gives false.
        /// With Header or Details the property needs mapping info: Details with column 4 gives
        /// true, while Details with column -1 gives false unless the type is
        /// RepositoryReferenceType. Any other table value leaves false.
        /// </summary>
        private bool GetInitialValueForUseability() 
        {
            bool result = false;

            if (!fIsReadOnly && fIsBrowsable)
            {
                switch (fDataTable)
                {
                    case RepositoryTable.None:
                        result = IsRepositoryReference || IsIxleRenComponent;
                        break;
                    case RepositoryTable.Header:
                    case RepositoryTable.Details:
                        result = HasValidORMappingInfo;
                        break;                    
                }
            }

            return result;
        }

        #region Event Handling

        /// <summary>
        /// SetValue and ResetValue raise this; the descriptor stores nothing, so a write with no
        /// subscriber is dropped.
        /// </summary>
        public delegate void PropertyUpdated(string propertyName, string alias, object component, object value);
        public event PropertyUpdated PropertyUpdatedNotificationHandler;

        public void PropertyUpdatedNotify(string propertyName, string alias, object component, object value)
        {
            if (PropertyUpdatedNotificationHandler != null)
            {
                PropertyUpdatedNotificationHandler(propertyName, alias, component, value);
            }            
        }

        /// <summary>
        /// GetValue asks through this; with no subscriber GetValue yields null, and with several
        /// subscribers the return value of the last one is used, as for any multicast delegate.
        /// </summary>
        public delegate object GetPropertyValue(string propertyName, string alias, object component);
        public event GetPropertyValue GetPropertyValueHandler;

        public object GetPropertyValueNotify(string propertyName, string alias, object component)
        {
            if (GetPropertyValueHandler != null)
            {
                return GetPropertyValueHandler(propertyName, alias, component);
            }            
            return null;
        }       

        #endregion

        #region Overridden and Public Methods

        /// <summary>
        /// Order of resolution: a cached or explicitly set converter, then one created from
        /// TypeConverterAssemblyName and TypeConverterClassName, and last the base converter for
        /// PropertyType.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                if (fTypeConverter != null)
                {
                    return fTypeConverter;
                }

                if (!string.IsNullOrEmpty(fTypeConverterClassName))
                {
                    // CreateInstance by assembly and type name returns a handle that must be
                    // unwrapped; if the object is not a TypeConverter the cast gives null, null is
                    // returned, and the next read tries to create it again.
                    var fromClassName = Activator.CreateInstance(fTypeConverterAssemblyName, fTypeConverterClassName);
                    fTypeConverter = fromClassName.Unwrap() as TypeConverter;
                    return fTypeConverter;
                }

                return base.Converter;
                 
            }
        }

        public void SetTypeConverter(TypeConverter converter)
        {
            fTypeConverter = converter;
        }
         
        /// <summary>
        /// Stores the names only, and nothing is loaded until Converter is read; a converter that
        /// is already cached or was set by the other overload still takes precedence. Returns this
        /// so calls can be chained.
        /// </summary>
        public IxleRenPropertyDescriptor SetTypeConverter(string typeConverterAssemblyName, string typeConverterClassName)
        {
            if (string.IsNullOrEmpty(typeConverterAssemblyName))
            {
                throw new ArgumentNullException("typeConverterAssemblyName");
            }
            if (string.IsNullOrEmpty(typeConverterClassName))
            {
                throw new ArgumentNullException("typeConverterClassName");
            }

            TypeConverterAssemblyName = typeConverterAssemblyName;
            TypeConverterClassName = typeConverterClassName;

            return this;
        }

        public Type MapperType
        {
            set
            {
                fMapperType = value;
            }
            get
            {
                return fMapperType;
            }
        }

        public string Alias
        {
            get
            {
                return fAlias;
            }
        }

        public bool IsRelationProperty
        {
            get
            {
                return fIsRelationProperty;
            }
            set
            {
                fIsRelationProperty = value;
            }
        }

        public bool IsComplexTypeSerializer
        {
            get 
            {
                // GetInterface looks the interface up by its full name, so this is true when
                // PropertyType implements IComplexTypeSerializer.
                return (fPropertyType.GetInterface(typeof(IComplexTypeSerializer).ToString()) != null); 
            }
        }

        public bool IsIxleRenComponent
        {
            get
            {
                return ((fPropertyType == typeof(IxleRenComponentType)) || (fPropertyType == typeof(IxleRenComponent)));
            }
        }

        public bool IsRepositoryReference
        {
            get
            {
                return fPropertyType == typeof(RepositoryReferenceType);
            }
        }

        public bool HasValidORMappingInfo
        {
            get
            {                
                // Example: Header with column 2 is valid and Header with column -1 is not, while a
                // repository reference is valid even with no table.
                return ((DataTableIndex != RepositoryTable.None && DataColumnIndex > -1) || IsRepositoryReference);
            }
        }


        public object DefaultValue
        {
            get
            {
                return fDefaultValue;
            }
        }

        /// <summary>
        /// Default value handed to a clone. Repository reference and component-type defaults become
        /// null. A component default becomes a new IxleRenComponent with the same ComponentType, so
        /// the clone does not share the instance, and any other default is returned as the same
        /// object.
        /// </summary>
        public object ClonedDefaultValue
        {
            get
            {
                if (fDefaultValue == null)
                {
                    return null;
                }

                var defaultType = fDefaultValue.GetType();
                if (defaultType == typeof(RepositoryReferenceType))
                {
                    return null;
                }

                if (defaultType == typeof(IxleRenComponentType))
                {
                    return null;
                }

                if (defaultType == typeof(IxleRenComponent))
                {
                    return new IxleRenComponent(((IxleRenComponent)fDefaultValue).ComponentType);
                }

                return fDefaultValue;
            }
        }

        public RepositoryTable DataTableIndex
        {
            get
            {
                return fDataTable; 
            }
        }

        public int DataColumnIndex
        {
            get
            {
                return fDataColumnIndex; 
            }
        }

        public bool HasEditor
        {
            get
            {
                // RepositoryReference is included because clones of RepositoryReferenceType
                // descriptors carry that type instead.
                return IsRepositoryReference || fPropertyType == typeof(RepositoryReference) || !string.IsNullOrEmpty(EditorClassName);                                   
            }
        }

        public bool IsXmlSerializable
        {
            get
            {
                return fIsXmlSerializable;                
            }
            set
            {
                fIsXmlSerializable = value;                
            }
        }

        public virtual string EditorClassName 
        {
            get
            {
                return fEditorClassName;                    
            }
            set
            {
                fEditorClassName = value;
            }
        }

        public virtual string EditorAssemblyName
        {
            get
            {  
                return fEditorAssemblyName;                    
            }
            set
            {
                fEditorAssemblyName = value;
            } 
        }

        public virtual string TypeConverterClassName
        {
            get
            {
                return fTypeConverterClassName;
            }
            set
            {
                fTypeConverterClassName = value;
            }
        }

        public virtual string TypeConverterAssemblyName
        {
            get
            {
                return fTypeConverterAssemblyName;
            }
            set
            {
                fTypeConverterAssemblyName = value;
            }
        }

        public virtual IxleRenComponentType IxleRenComponentType
        {
            get
            {
                return fIxleRenComponentType;
            }
            set
            {
                fIxleRenComponentType = value;
            }
        }

        public virtual Regex ValidFormatRegEx
        {
            get
            {
                return fValidFormatRegExpr;
            }
            set
            {
                fValidFormatRegExpr = value;
            } 
        }

        public virtual string InvalidFormatMsg
        {
            get
            {
                return fInvalidFormatMsg;
            }
            set
            {
                fInvalidFormatMsg = value;
            }
        }

        public virtual bool RemoveReferenceFromCustomRecord { get; set; }

        /// <summary>
        /// The private setter leaves the constructor and Clone as the only places that assign it.
        /// </summary>
        public virtual Func<object, bool> ValidationFunction { get; private set; }

        public override string Category 
        {
            get 
            {
                return fCategory; 
            }
        }

        public override string Description 
        {
            get 
            {
                return fDescription;
            }
        }

        public override string DisplayName
        {
            get
            {
                // When translation is on, the lowercased property name is the lookup key; a null
                // result, or translation switched off, falls back to the property name as given.
                string displayName = null;
                if (fTranslateDisplayName)
                {
                    displayName = SR.Keys.GetString(fPropertyName.ToLower());
                }

                if (displayName == null)
                {
                    displayName = fPropertyName;
                }

                return displayName;                
            }
        }

        public override bool CanResetValue(object component) 
        {
            return fCanReset;             
        }

        public override Type ComponentType
        {
            get 
            {
                // Reports the runtime type of the descriptor itself, not the type of the component
                // that holds the value.
                return this.GetType();
            }
        }

        public override bool IsReadOnly 
        {
            get 
            {
                return fIsReadOnly; 
            }
        }

        public override bool IsBrowsable
        {
            get
            {
                return fIsBrowsable;
            }
        }

        public bool IsCompileable
        {
            get
            {
                return fIsCompileable;
            }
        }

        public override Type PropertyType 
        {
            get 
            {
                return fPropertyType; 
            }
        }

        public ComplexPropertyInfo ComplexPropertyMapping
        {
            set
            {
                fComplexPropertyMapping = value; 
            }
            get
            {
               return fComplexPropertyMapping;         
            }
        }

        public bool IsComplexProperty
        {
            get
            {
               return fComplexPropertyMapping != null;
            }
        }


        public bool IsUseableInGlobalAttributeChange
        {
            get
            {
                return fIsUseableInGlobalAttributeChange;
            }
            set
            {
                fIsUseableInGlobalAttributeChange = value;
            }
        }

        public ScriptAndConditionContext ReferencedContext
        {
            get
            {
                return fReferencedContext;
            }
            set
            {
                fReferencedContext = value;
            }
        }

        public IxleRenObjectType[] ReferencedCalvetroType
        {
            get
            {
                return fReferencedCalvetroType;
            }
            set
            {
                fReferencedCalvetroType = value;
            }
        }

        public bool TranslateDisplayName 
        { 
            get
            {
                return fTranslateDisplayName;
            }
            set
            {
                fTranslateDisplayName = value;  
            }
        }

        public bool IsNonEditorCreateable 
        { 
            get
            {
                return fIsNonEditorCreateable;
            }
            set
            {
                fIsNonEditorCreateable = value;
            }
        }

        /// <summary>
        /// Only EditorAssemblyName decides whether anything is loaded; Assembly.Load throws if the
        /// assembly cannot be found, and Assembly.GetType returns null for an unknown class name.
        /// </summary>
        public Type GetEditorType()
        {
            if (!string.IsNullOrEmpty(EditorAssemblyName))
            {
                var currentAssembly = Assembly.Load(EditorAssemblyName);
                return currentAssembly.GetType(EditorClassName);
            }

            return null;
        }

        /// <summary>
        /// Both names are required, and a missing one throws ArgumentNullException with that
        /// parameter's name; returns this for chaining.
        /// </summary>
        public IxleRenPropertyDescriptor SetEditor(string editorAssemblyName, string editorClassName)
        {
            if (string.IsNullOrEmpty(editorAssemblyName))
            {
                throw new ArgumentNullException("editorAssemblyName");
            }
            if (string.IsNullOrEmpty(editorClassName))
            {
                throw new ArgumentNullException("editorClassName");
            }
            EditorAssemblyName = editorAssemblyName;
            EditorClassName = editorClassName;

            return this;
        }

        /// <summary>
        /// Clones carry the broader runtime type: RepositoryReferenceType becomes
        /// RepositoryReference and either component type becomes IxleRenComponent.
        /// </summary>
        private Type CheckTransformType()
        {
            if (IsRepositoryReference)
            {
                return typeof(RepositoryReference);
            }

            if (IsIxleRenComponent)
            {
                return typeof(IxleRenComponent);
            }

            return fPropertyType;
        }

        public IxleRenPropertyDescriptor Clone()
        {
            // Worked out before construction so the twelve-argument constructor already sees the
            // adjusted default.
            var defaultValueCopy = ClonedDefaultValue;
            Type type = CheckTransformType();

            var result = new IxleRenPropertyDescriptor(
                    fAlias,
                    Name,
                    type,
                    defaultValueCopy,
                    fIsReadOnly,
                    fIsCompileable,
                    fIsBrowsable,
                    fCanReset,
                    fDescription,
                    fCategory,
                    fDataTable,
                    fDataColumnIndex);

            // These settings are not constructor arguments, so they are copied after construction
            // and overwrite what the constructor chain set.
            result.MapperType = fMapperType;
            result.IsXmlSerializable = fIsXmlSerializable;
            result.EditorAssemblyName = fEditorAssemblyName;
            result.EditorClassName = fEditorClassName;
            result.IsRelationProperty = fIsRelationProperty;
            result.ValidFormatRegEx = fValidFormatRegExpr;
            result.InvalidFormatMsg = fInvalidFormatMsg;
            result.ValidationFunction = ValidationFunction;
            result.ComplexPropertyMapping = fComplexPropertyMapping;
            // Needed because ClonedDefaultValue turns an IxleRenComponentType default into null,
            // so the constructor cannot take the component type from it.
            result.IxleRenComponentType = IxleRenComponentType;
            result.ReferencedCalvetroType = fReferencedCalvetroType;
            result.ReferencedContext = fReferencedContext;
            result.TranslateDisplayName = fTranslateDisplayName;
            result.IsNonEditorCreateable = fIsNonEditorCreateable;
            result.RemoveReferenceFromCustomRecord = RemoveReferenceFromCustomRecord; 
            
            // The resolved converter instance is handed over, not the class names, and the clone
            // shares it with the original. It was resolved against the original PropertyType, so a
            // widened clone keeps the original's converter. Repository references skip this step,
            // and their clones fall back to the base converter of RepositoryReference.
            if (!IsRepositoryReference)
            {
                result.SetTypeConverter(Converter);
            }

            return result;
        }

        public IxleRenPropertyDescriptor Clone(Attribute[] attributes)
        {
            var result = Clone();
            // Clone passes null attributes to the base, so a clone keeps none of the original's
            // attributes unless they are given here.
            if (attributes != null) 
            {
                result.SetAttributeArray(attributes); 
            }

            return result;
        }

        public void SetAttributeArray(Attribute[] attributes)
        {
            if (attributes != null)
            {
                // AttributeArray is the base-class store behind Attributes; assigning it replaces
                // the whole set.
                AttributeArray = attributes;
            }                        
        }

        public void SetReadOnly(bool readOnly)
        {
            fIsReadOnly = readOnly;
        }

        public bool IsValidInput(string input)
        {
            // Match succeeds if the pattern occurs anywhere in input, so a whole-string check
            // needs an anchored regex.
            return fValidFormatRegExpr.Match(input).Success;
        }

        #endregion

        #region Abstract methods of PropertyDescriptor

        public override void ResetValue(object component) 
        {
            // Goes through SetValue and therefore through the update event, passing the stored
            // default itself rather than the copy that ClonedDefaultValue would give.
            SetValue(component, fDefaultValue);               
        }

        public override object GetValue(object component) 
        {
            return GetPropertyValueNotify(fPropertyName, fAlias, component);            
        }    

        public override void SetValue(object component, object value) 
        {
            PropertyUpdatedNotify(fPropertyName, fAlias, component, value);                            
        }

        public override bool ShouldSerializeValue(object component) 
        {
            // Always false, so consumers of PropertyDescriptor never see the value as needing to
            // be persisted.
            return false;                     
        }

        public override void AddValueChanged(object component, EventHandler handler)
        {
         
            base.AddValueChanged(component, handler);

        }


        #endregion
    }    
}
