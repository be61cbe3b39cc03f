using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Editable wrapper around a RepositoryItem that a property grid sees through
	/// ICustomTypeDescriptor. Every ICustomTypeDescriptor member answers from the per-instance
	/// descriptor collection, so the grid shows only the descriptors that were inserted here.
	/// </summary>
	public class IxleRenDesignTimeObject : IxleRenAbstractObject, ICustomTypeDescriptor
	{
		private string[] fInvisibleProperties = null;
		private AbstractORMapper fMapper = null;
		private bool fReadOnly;
		private IxleRenDesignTimeHostObject fHostObject = null;
		private bool fSelected = false;
		private Dictionary<string, object> fCustomData = null;
		private RepositoryItem fRepositoryItem = null;
		private object fTag = null;
		private IxleRenDesignTimeObjectState fState = IxleRenDesignTimeObjectState.Unchanged;
		private List<string> fChangedPropertyNames = null;
		private PropertyDescriptorCollection fPropertyCollection = null;

		public event IxleRenDesignTimeObjectNotifyHandler OnNotify;

		/// <summary>
		/// The constructor leaves the descriptor collection empty. Use CreateDesignTimeObject, or
		/// call Initialize, before the object is shown in a grid.
		/// </summary>
		public IxleRenDesignTimeObject(RepositoryItem item, IxleRenDesignTimeObjectState state,
			bool readOnly, string[] invisibleProperties)
		{
			if (item == null)
				throw new System.ArgumentNullException("item");

			fRepositoryItem = item;
			fState = state;

			fInvisibleProperties = invisibleProperties;
			fReadOnly = readOnly;

			// The mapper is chosen once from the item's type. Assigning another RepositoryItem
			// later does not change ObjectType or the descriptors.
			fMapper = MapperFactory.GetORMapper(fRepositoryItem.ObjectType);

			ObjectName = fRepositoryItem.ObjectName;
			fSelected = false;
			fPropertyCollection = new PropertyDescriptorCollection(null);
		}

		public static IxleRenDesignTimeObject CreateDesignTimeObject(RepositoryItem item, IxleRenDesignTimeObjectState state,
			bool readOnly, string[] invisibleProperties)
		{
			// Initialize is virtual and runs after construction, so a subclass override sees fully
			// set fields.
			IxleRenDesignTimeObject obj = new IxleRenDesignTimeObject(item, state, readOnly, invisibleProperties);
			obj.Initialize();

			return obj;
		}

		public void Notify(IxleRenDesignTimeObject designTimeObject,
			IxleRenDesignTimeObjectNotify action)
		{
			if (OnNotify != null)
				OnNotify(designTimeObject, action);
		}

		public override void AddChild(IxleRenAbstractObject childObject, int? position)
		{
			base.AddChild(childObject, position);
			Notify(childObject as IxleRenDesignTimeObject, IxleRenDesignTimeObjectNotify.AddChild);
		}

		public override bool RemoveChild(IxleRenAbstractObject childObject)
		{
			// Observers are told before the base removal, so while they handle the notification
			// the child is still in the collection.
			Notify(childObject as IxleRenDesignTimeObject, IxleRenDesignTimeObjectNotify.RemoveChild);

			return base.RemoveChild(childObject);
		}
		
		public virtual IxleRenDesignTimeObject GetChild(string objectName, IxleRenDesignTimeObjectState excludeState)
		{
			// Name matching ignores case. A match whose State shares any flag with excludeState is
			// skipped, and the search continues to a later child with the same name.
			foreach (IxleRenDesignTimeObject obj in this)
			{
				if (string.Compare(objectName, obj.ObjectName, true) == 0)
				{
					if ((obj.State & excludeState) == 0)
						return obj;
				}
			}

			return null;
		}

		public override string ObjectName
		{
			get
			{
				string val = string.Empty;
				// The stored "objectname" attribute takes priority. The base name is used only
				// when the item has no such attribute.
				if (!fRepositoryItem.TryGetAttribute("objectname", out val))
				{
					val = base.ObjectName;
				}

				return val;
			}
			set
			{
				// The setter runs validation, then raises ChangedEvent, which marks "objectname"
				// as changed. SetObjectName below skips that event, so it renames the object
				// without recording a change.
				object val = SetPropertyValue("ObjectName", "objectname", value);
				PropertyHasChanged("ObjectName", "objectname", val);

				// Update the datarow object name as well
				base.ObjectName = (string)val;
			}
		}

		public void SetObjectName(string newName)
		{
			object val = SetPropertyValue("ObjectName", "objectname", newName);

			// Update the datarow object name as well
			base.ObjectName = (string)val;
		}

		public IxleRenDesignTimeHostObject HostObject
		{
			get { return fHostObject; }
			set { fHostObject = value; }
		}
		
		public Types.RepositoryReference GetRepositoryReference()
		{
			// Throws when the host has no repository reference, because the new reference copies
			// the host's SystemOId.
			if (fHostObject.RepositoryReference == null)
				throw new System.InvalidOperationException(SR.CouldNotGetReference);

			return new Types.RepositoryReference(RepositoryItem.ObjectName, RepositoryItem.DatabaseId,
				RepositoryItem.ObjectId, ObjectType, RepositoryReferenceType.Default, fHostObject.RepositoryReference.SystemOId);
		}

		public bool IsVisibleProperty(string alias)
		{
			// A null list means every property is visible. Alias comparison here is exact and
			// case-sensitive.
			if (fInvisibleProperties == null)
				return true;

			foreach (string prop in fInvisibleProperties)
			{
				if (prop == alias)
					return false;
			}

			return true;
		}

		public bool ChildAlreadyExists(string objectName, Types.IxleRenObjectType childType)
		{
			foreach (IxleRenAbstractObject obj in Children)
			{
				// Any child that is not a IxleRenDesignTimeObject becomes null here and fails on
				// the next line.
				IxleRenDesignTimeObject dsnObj = obj as IxleRenDesignTimeObject;

				if (dsnObj.ObjectType == childType && string.Compare(dsnObj.ObjectName, objectName, true) == 0)
					return true;
			}

			return false;
		}

		public static void InitializeRepositoryItem(RepositoryItem item)
		{
			// Seeds every mapped attribute with a cloned default, so items never share one mutable
			// default instance.
			AbstractORMapper ormapper = MapperFactory.GetORMapper(item.ObjectType);
			foreach (IxleRenPropertyDescriptor prd in ormapper.PropertyCollection)
			{
				if (prd != null)
				{
					item.SetAttribute(prd.Alias, prd.ClonedDefaultValue);
				}
			}
		}

		public virtual void Initialize()
		{
			// Initialize subscribes a handler on each call. Calling it twice records each change
			// twice and also throws, because descriptors with the same alias already exist.
			ChangedEvent += new DesignTimeObjectChangedHandler(OnRepositoryItemChanged);
			InitializeDescriptors(fReadOnly);
		}

		public virtual void ReInitializeDescriptors(bool readOnly)
		{
			// Clear is needed first: Insert throws for an alias that is already present.
			this.Clear();
			InitializeDescriptors(readOnly);
		}

		private void InitializeDescriptors(bool readOnly)
		{
			foreach (IxleRenPropertyDescriptor prd in fMapper.PropertyCollection)
			{
				if (prd != null && prd.IsBrowsable && IsVisibleProperty(prd.Alias))
				{
					// The mapper's collection is static and shared by every object of that type. A
					// clone is needed so that the read-only flag and handlers do not leak across
					// instances.
					IxleRenPropertyDescriptor newPrd = prd.Clone();
					if (readOnly)
						newPrd.SetReadOnly(true);

					Add(newPrd);
				}
			}
		}
		
		private void StoreProperty(string propertyName, object value)
		{
			fRepositoryItem.SetAttribute(propertyName, value);
		}

		private void OnRepositoryItemChanged(IxleRenDesignTimeObject item, string alias, object value)
		{
			SetChanged(alias);
		}

		public virtual IxleRenDesignTimeObject GetChildByObjectId(string objectId)
		{
			VerifyChildCollection();

			foreach (IxleRenDesignTimeObject child in Children)
			{
				// ObjectId matching ignores case.
				if (string.Compare(objectId, child.RepositoryItem.ObjectId, true) == 0)
					return child;
			}

			return null;
		}

		public event DesignTimeObjectChangedHandler ChangedEvent;

		public event DesignTimeObjectValidateHandler ValidateEvent;

		public event DesignTimeObjectConvertHandler ConvertEvent;

		public override IxleRenObjectType ObjectType
		{
			get { return fMapper.ObjectType; }
		}

		public RepositoryItem RepositoryItem
		{
			get { return fRepositoryItem; }
			set
			{
				if (value == null)
					throw new System.ArgumentNullException("RepositoryItem");

				fRepositoryItem = value;
			}
		}

		public object Tag
		{
			get { return fTag; }
			set { fTag = value; }
		}

		//############################################
		//## Designtime State Props
		//############################################
		public IxleRenDesignTimeObjectState State
		{
			get { return fState; }
			set { fState = value; }
		}

		private List<string> InternalChangedPropertyNames
		{
			get
			{
				if (fChangedPropertyNames == null)
					fChangedPropertyNames = new List<string>();

				return fChangedPropertyNames;
			}
		}

		public ReadOnlyCollection<string> ChangedPropertyNames
		{
			get { return InternalChangedPropertyNames.AsReadOnly(); }
		}

		public bool Selected
		{
			get { return fSelected; }
			set { fSelected = value; }
		}

		public Dictionary<string, object> CustomData
		{
			get
			{
				if (fCustomData == null)
					fCustomData = new Dictionary<string, object>();

				return fCustomData;
			}
		}

		//############################################
		//## Position handling
		//############################################
		/// <summary>
		/// Gets the 'real' position - that means e.g. the index of the object in
		/// in the et orgintal node list.
		/// Pay attention! If the real position isn't just the items position in
		/// its parents childs collection, the parent object must override
		/// IxleRenDesignTimeObject.GetChildsRealPosition and calculate it on its
		/// own.
		/// </summary>
		public int RealPosition
		{
			get
			{
				// A root object has no position and returns -1.
				if (Parent == null)
					return -1;

				else
					return (Parent as IxleRenDesignTimeObject).GetChildsRealPosition(this);
			}
		}

		/// <summary>
		/// Gets the 'real' position of a child object. That means regarding all
		/// properties like hidden, deleted etc.!
		/// Normal repository objects have no position where deleted objects
		/// still remain in the collection of its parents children.
		/// But especially After merge it could happen that a position of an
		/// object is greater or equal then the number of childrens in the
		/// originally (saved) node in the repository. That means if this occurs
		/// we have to perform a re-calculation.
		/// </summary>
		/// <param name="child"></param>
		/// <returns></returns>
		public virtual int GetChildsRealPosition(IxleRenDesignTimeObject child)
		{
			// Siblings flagged Deleted are not counted. Example: children A, B(Deleted), C give C
			// the position 1.
			int pos = 0;
			for (int i = 0; i < Children.Count; i++)
			{
				if (Children[i] == child)
					return pos;

				if ((((IxleRenDesignTimeObject)Children[i]).State &
					IxleRenDesignTimeObjectState.Deleted) != IxleRenDesignTimeObjectState.Deleted)
					pos++;
			}

			// -1 means the child is not in this collection.
			return -1;
		}

		//############################################
		//## Designtime State Handling
		//############################################
		public void SetChanged()
		{
			// The state flags accumulate. Only SetSaved resets them, and it replaces every flag
			// with Saved.
			fState |= IxleRenDesignTimeObjectState.Changed;
		}

		public void SetChanged(string propertyName)
		{
			SetChanged();
			// Each alias is recorded once, in the order of its first change.
			if (InternalChangedPropertyNames.IndexOf(propertyName) == -1)
				InternalChangedPropertyNames.Add(propertyName);
		}

		public void SetDeleted()
		{
			fState |= IxleRenDesignTimeObjectState.Deleted;
			Notify(this, IxleRenDesignTimeObjectNotify.Deleted);
		}

		public void SetNew()
		{
			fState |= IxleRenDesignTimeObjectState.New;
		}

		public void SetSaved()
		{
			fState = IxleRenDesignTimeObjectState.Saved;
		}

		internal void SetMoved()
		{
			fState |= IxleRenDesignTimeObjectState.Moved;
		}

		//############################################
		//## DB Transaction handling
		//############################################
		public void PropertyHasChanged(string propertyName, string alias, object value)
		{
			if (ChangedEvent != null)
				ChangedEvent(this, alias, value);
		}


		/// <summary>
		/// Sets the value of the property.
		/// The value is validated and stored as an attribute of the repository item.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="alias">The alias of the property. Pay attention. Normally this
		/// is just the lower string of PropertyName. If not the attribute would
		/// be ignored!</param>
		/// <param name="value">The value of the property.</param>
		/// <returns>The value to set</returns>
		public object SetPropertyValue(string propertyName, string alias, object value)
		{
			if (ValidateEvent != null)
			{
				// Validation receives the value stored before the change. A handler may replace
				// the value or throw, and if it throws nothing is stored.
				object previousValue = GetPropertyValue(propertyName, alias);
				value = ValidateEvent(this, alias, value, previousValue);
			}
			StoreProperty(alias, value);

			return value;
		}

		/// <summary>
		/// Sets the value of the property (using SetPropertyValue) and
		/// notifies the observers using PropertyHasChanged and SetChanged(alias).
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="alias">The alias of the property. Pay attention. Normally this
		/// is just the lower string of PropertyName. If not the attribute would
		/// be ignored!</param>
		/// <param name="value">The value of the property.</param>
		public object SetPropertyValueWithEvents(string propertyName, string alias, object value)
		{
			object newValue = SetPropertyValue(propertyName, alias, value);
			// The caller's raw value is passed on to observers, not the validated one that is
			// returned.
			PropertyHasChanged(propertyName, alias, value);
			SetChanged(alias);

			return newValue;
		}
		
		public object GetPropertyValue(string propertyName, string alias)
		{
			return fRepositoryItem.GetAttribute(alias);
		}

		public string GetText()
		{
			return fRepositoryItem.ObjectName;
		}
		
		public IEnumerable Properties
		{
			get { return fPropertyCollection; }
		}

		public string OwnerText
		{
			get { return GetText(); }
		}

		public override string ChildId
		{
			get { return fRepositoryItem.ChildId; }
			set { fRepositoryItem.ChildId = value; }
		}

		public override string ToString()
		{
			return OwnerText;
		}
		
		/// <summary>
		/// Adds a new descriptor for attribute editing.
		/// </summary>
		/// <param name="label">the desired label for the property</param>
		/// <param name="type">the desired type for the property value</param>
		/// <param name="defaultValue">the default value of the property</param>
		/// <param name="readOnly">parameter if the property is read-only</param>
		/// <param name="browsable">parameter if the property should be visible in the commonui</param>
		/// <param name="canReset">parameter if the property supports a reset function</param>
		public void Add(string label, Type type, object defaultValue, bool readOnly, bool browsable, bool canReset)
		{
			Add(label, type, defaultValue, readOnly, browsable, canReset, string.Empty, String.Empty);
		}

		/// <summary>
		/// Adds a new descriptor for attribute editing.
		/// </summary>
		/// <param name="label">the desired label for the property</param>
		/// <param name="type">the desired type for the property value</param>
		/// <param name="defaultValue">the default value of the property</param>
		/// <param name="readOnly">parameter if the property is read-only</param>
		/// <param name="browsable">parameter if the property should be visible in the commonui</param>
		/// <param name="canReset">parameter if the property supports a reset function</param>
		/// <param name="category">indicates the category of the new property</param>
		/// <param name="description">a short decription of the purpose of the property</param>
		public void Add(string label, Type type, object defaultValue, bool readOnly,
			bool browsable, bool canReset, string category, string description)
		{
			IxleRenPropertyDescriptor prd = new IxleRenPropertyDescriptor(label, label, type, defaultValue, readOnly, false, browsable, canReset, description, category, RepositoryTable.None, -1);
			Add(prd);
		}

		/// <summary>
		/// Adds a new descriptor for attribute editing.
		/// </summary>
		/// <param name="propertyDescriptor">
		/// the descriptor, retreived from an abstract mapper
		/// </param>
		public void Add(IxleRenPropertyDescriptor propertyDescriptor)
		{
			Insert(propertyDescriptor);
		}

		/// <summary>
		/// Clears the descriptor collection from current entries.
		/// </summary>
		public void Clear()
		{
			if (fPropertyCollection != null)
				fPropertyCollection.Clear();
		}

		/// <summary>
		/// Changes the value of an attribute and fires the event PropertyChanged
		/// </summary>
		/// <param name="propertyName">the name of the changed component</param>
		/// <param name="alias">the mapping alias in the repository</param>
		/// <param name="component">the object containing the property</param>
		/// <param name="value">the new value</param>
		public void ChangePropertyValue(string propertyName, string alias, object component, object value)
		{
			if (ConvertEvent != null)
			{
				value = ConvertEvent(this, alias, value);
			}

			string trimmedName;
			// Ordinal, case-sensitive match on the alias. The trimmed name is used only when the
			// checker accepts it, otherwise the untrimmed value is stored.
			if (string.Compare(alias, "objectname") == 0 &&
				CalvetroNameChecker.TrimAndCheckName((string)value, out trimmedName))
				value = trimmedName;

			// This keeps the value as it was before validation, for the comparison below.
			object oldVal = value;
			value = SetPropertyValue(propertyName, alias, value);
			// The change event fires only when validation returned an equal value, or both values
			// were null. A replaced value is stored but not announced.
			if ((oldVal != null && value != null ? oldVal.Equals(value) : oldVal == value))
				PropertyHasChanged(propertyName, alias, value);
		}

		/// <summary>
		/// Reads the value of an attribute.
		/// </summary>
		/// <param name="propertyName">the name of the changed component</param>
		/// <param name="alias">the mapping alias in the repository</param>
		/// <param name="component">the object containing the property</param>
		public object GetPropertyValue(string propertyName, string alias, object component)
		{
			return GetPropertyValue(propertyName, alias);
		}

		/// <summary>
		/// Returns the index of a named descriptor in the collection of descriptors.
		/// </summary>
		/// <param name="name">the name of the descriptor to find</param>
		private int ContainsIndex(string name)
		{
			int retInt = -1;
			// The loop stops at the first match. Alias comparison is ordinal and case-sensitive.
			for (int i = 0; i < fPropertyCollection.Count && retInt < 0; i++)
				if (((IxleRenPropertyDescriptor)fPropertyCollection[i]).Alias.Equals(name))
					retInt = i;
			return retInt;
		}

		public void AddProperty(IxleRenPropertyDescriptor descriptor)
		{
			if (descriptor == null)
				throw new ArgumentNullException("descriptor");

			Insert(descriptor);
		}

		/// <summary>
		/// Inserts a novel descriptor into the collection
		/// This method also performs, if existing, type-specific operations, e.g.
		/// - setting a type converter
		/// - activating notification handlers
		/// - eventually setting a custom UI editor
		/// </summary>
		/// <exception cref="System.InvalidOperationException">desriptor already exists in the collection</exception>
		private void Insert(IxleRenPropertyDescriptor descriptor)
		{
			int idx = ContainsIndex(descriptor.Alias);
			ArrayList attribList = new ArrayList();

			if (idx > -1)
				throw new System.InvalidOperationException(SR.DescAlreadyExists(descriptor.Alias));

			// apply notification
			descriptor.PropertyUpdatedNotificationHandler +=
				new IxleRenPropertyDescriptor.PropertyUpdated(ChangePropertyValue);

			descriptor.GetPropertyValueHandler +=
				new IxleRenPropertyDescriptor.GetPropertyValue(GetPropertyValue);

			// apply validation - if existing
			if (descriptor.ValidationFunction != null)
			{
				// Each validating descriptor adds its own handler to ValidateEvent. Only the
				// handler whose alias matches does any checking, and a failed check throws before
				// the value is stored.
				ValidateEvent += new DesignTimeObjectValidateHandler(
					delegate(IxleRenDesignTimeObject timeObject, string name, object value, object previousValue)
						{
							if (name.Equals(descriptor.Alias) && !descriptor.ValidationFunction(value))
							{
								throw new Exception(descriptor.InvalidFormatMsg ?? SR.GenericValidationError);
							}
							return value;
						});
			}

			// apply custom components
			Type customComponent = null;

			if (descriptor.PropertyType == typeof(IxleRenComponent))
			{
				// A null component makes the editor come from the descriptor's declared component
				// type rather than from the stored value.
				object comp = descriptor.GetValue(null);
				if (comp == null)
				{
					customComponent = ContextService.GetComponentEditorType(descriptor.IxleRenComponentType);
				}
				else
				{
					customComponent = ContextService.GetComponentEditorType((comp as IxleRenComponent).ComponentType);
				}

				if (customComponent != null)
					attribList.Add(new EditorAttribute(customComponent, typeof(System.Drawing.Design.UITypeEditor)));

				//Add Converter-Attribute
				IxleRenComponentConverter comConverter = new IxleRenComponentConverter();
				comConverter.ParentPropertyDescriptor = descriptor;
				descriptor.SetTypeConverter(comConverter);
			}
			else if (descriptor.HasEditor)
			{
				customComponent = descriptor.GetEditorType();
				if (customComponent != null)
					attribList.Add(new EditorAttribute(customComponent, typeof(System.Drawing.Design.UITypeEditor)));
			}

			// Editors are attached only to writable properties, but the component converter is set
			// either way.
			if (!descriptor.IsReadOnly && attribList.Count > 0)
			{
				descriptor.SetAttributeArray((Attribute[])attribList.ToArray(typeof(Attribute)));
			}

			// And finally add the descriptor to the collection
			fPropertyCollection.Add(descriptor);
		}

		#region ICustomTypeDescriptor Members

		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(fPropertyCollection, true);
		}

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(fPropertyCollection, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(fPropertyCollection, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(fPropertyCollection, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(fPropertyCollection, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(fPropertyCollection);
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(fPropertyCollection, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(fPropertyCollection, attributes, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(fPropertyCollection, true);
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// The attribute filter is ignored, so every inserted descriptor is returned.
			return fPropertyCollection;
		}

		public PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(null);
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			return fPropertyCollection;
		}

		#endregion ICustomTypeDescriptor Members
	}
}
