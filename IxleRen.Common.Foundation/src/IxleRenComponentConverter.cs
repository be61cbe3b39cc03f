using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using IxleRen.Common.Types;
using JetBrains.Annotations;
#pragma warning disable 1591

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// This class is a custom implementation designed to expose objects of type <see cref="IxleRen.Common.Types.IxleRenComponent"/>
	/// and that have defined custom property descriptors for use in PropertyGrid's. This class implements the
	/// <see cref="GetProperties"/> method to return a property descriptor collection where each individual custom descriptor
	/// has defined own GetValue and SetValue methods, to be used by the PropertyGrid to read and set values on the
	/// <see cref="IxleRen.Common.Types.IxleRenComponent"/> object.
	/// </summary>
	public class IxleRenComponentConverter: ExpandableObjectConverter
	{
		/// <summary>
		/// Set when this converter serves a nested component. Edits are passed up to it, and its
		/// read-only state applies to every child property.
		/// </summary>
		private IxleRenPropertyDescriptor fParentPropertyDescriptor;

		public IxleRenPropertyDescriptor ParentPropertyDescriptor
		{
			get { return this.fParentPropertyDescriptor; }
			set { this.fParentPropertyDescriptor = value; }
		}

		/// <summary>
		/// Creates a new <see cref="IxleRen.Common.Types.IxleRenComponent"/> of the specific type
		/// as registered with the supplied descriptor. The default values for each of the properties
		/// are set.
		/// </summary>
		/// <param name="descriptor"> The IxleRenPropertyDescriptor that is the first (or only) one in the chain (use
		/// the MapperFactory.GetRootDescriptor) to find the first descriptor</param>
		/// <returns>The newly created instance</returns>
        public static IxleRenComponent CreateNewInstance(IxleRenPropertyDescriptor descriptor)
		{
            // Walks up to the first descriptor in the chain, whose default value holds the
            // component type to create.
            var root = MapperFactory.GetRootDescriptor(descriptor);

            // Returns null when the root has no default, so callers must handle a missing
            // instance.
            return root.DefaultValue != null ? CreateNewInstance((IxleRenComponentType)root.DefaultValue) : null;
		}

		/// <summary>
		/// Creates a new <see cref="IxleRen.Common.Types.IxleRenComponent"/> of the specific type
		/// as registered with the supplied descriptor. The default values for each of the properties
		/// are set.
		/// </summary>
		/// <param name="componentType"> The mapper to use when creating a new instance</param>
		/// <returns>The newly created instance</returns>
		public static IxleRenComponent CreateNewInstance(IxleRenComponentType componentType)
		{
			var component = new IxleRenComponent(componentType);

			var mapper = ContextService.GetComponentMapper(componentType);

			// Each property starts from a cloned default, so instances do not share mutable
			// default objects.
			foreach ( IxleRenPropertyDescriptor descriptor in mapper.PropertyCollection)
			{
				component.Attributes.SetAttribute(descriptor.Alias, descriptor.ClonedDefaultValue);
			}

			return component;
		}

		/// <summary>
		/// Throws for null or for any object that is not a IxleRenComponent, so the handlers
		/// never work on a foreign type.
		/// </summary>
		private IxleRenComponent GetComponent(object component)
		{
			if ( component == null )
				throw new ArgumentNullException("component");

			var relation = component as IxleRenComponent;

			if ( !(component is IxleRenComponent) )
				throw new ArgumentException(SR.ComponentNotAIxleRenComponent);

			return relation;
		}

        /// <summary>
        /// Writes the property value to the component.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="alias">The alias.</param>
        /// <param name="component">The component.</param>
        /// <param name="value">The value.</param>
		public void ChangePropertyValue(string propertyName, string alias, [NotNull] object component, [NotNull] object value)
		{
			// The value is stored under the alias. propertyName is not used.
			GetComponent(component).Attributes.SetAttribute(alias, value);
			if (ParentPropertyDescriptor != null)
			{
				// Writing the component back through the parent descriptor notifies the owning
				// object that a nested value changed.
				ParentPropertyDescriptor.SetValue(null, component);
			}
		}

        /// <summary>
        /// Gets the value of a property or null if none was found.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="alias">The alias.</param>
        /// <param name="component">The component.</param>
        /// <returns>The value</returns>
		[CanBeNull]
		public object GetPropertyValue(string propertyName, string alias, object component)
		{
			var componentObject = GetComponent(component);

            // TryGetAttribute leaves value null when the alias is missing, which is why the result
            // may be null.
            object value;
            componentObject.Attributes.TryGetAttribute(alias, out value);
			return value;
		}

		/// <summary>
		/// Returns a collection of property descriptors that are used to expose properties that this converter knows about.
		/// </summary>
		/// <param name="context"> An <see cref="ITypeDescriptorContext">ITypeDescriptorContext</see> that provides a format context. </param>
		/// <param name="value">An <see cref="object">object</see> that specifies the type of array for which to get properties. </param>
		/// <param name="attributes">An array of <see cref="Attribute">Attribute</see> objects that describe the properties. </param>
		/// <returns>A <see cref="PropertyDescriptorCollection">PropertyDescriptorCollection</see> with the properties that are exposed for this data type, or null if there are no properties.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Properties are read from the component type's mapper, not by reflection over the
			// object.
			var component = GetComponent(value);
			PropertyDescriptorCollection collection = new PropertyDescriptorCollection(null, false);

			AbstractComponentMapper mapper = ContextService.GetComponentMapper(component.ComponentType);
			ArrayList attributeList = new ArrayList();
			Type editorType = null;

			// Properties that are not browsable are skipped and never appear in the grid.
			foreach (IxleRenPropertyDescriptor descriptor in mapper.PropertyCollection)
			{
				if (descriptor != null && descriptor.IsBrowsable)
				{
					// Propagate readonly
					bool isReadOnly = descriptor.IsReadOnly || (fParentPropertyDescriptor != null ? fParentPropertyDescriptor.IsReadOnly : false);
					// The list is reused for each descriptor, so it must be cleared before each
					// one.
					attributeList.Clear();
					// The descriptor is cloned before handlers are attached, so the shared static
					// descriptor is never bound to this converter.
					IxleRenPropertyDescriptor exposedDescriptor = descriptor.Clone();

					// Overload the PropertyDescriptor "GetValue" and "SetValue" methods.
					exposedDescriptor.PropertyUpdatedNotificationHandler += ChangePropertyValue;
					// The grid reads and writes values through these handlers, which use the
					// component's attributes.
					exposedDescriptor.GetPropertyValueHandler += GetPropertyValue;

					// Check for custom editors
					if (exposedDescriptor.HasEditor)
					{
						editorType = exposedDescriptor.GetEditorType();

						if (editorType != null)
						{
							// Editors only take effect as an EditorAttribute of type UITypeEditor.
							attributeList.Add(new EditorAttribute(editorType, typeof(UITypeEditor)));
						}
					}

					// Set any other attributes (such as editors)
					if (!isReadOnly && attributeList.Count > 0)
					{
						// Editor attributes are applied only to writable properties, so read-only
						// properties get no editor.
						exposedDescriptor.SetAttributeArray((Attribute[])attributeList.ToArray(typeof(Attribute)));
					}
					exposedDescriptor.SetReadOnly(isReadOnly);

					// Save this in our new list
					collection.Add(exposedDescriptor);
				}
			}

			return collection;
		}
	}
}

#pragma warning restore 1591
