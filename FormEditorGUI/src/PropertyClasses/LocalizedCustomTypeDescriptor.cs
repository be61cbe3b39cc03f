/*
 * Replaces each property descriptor from the wrapped type descriptor with one whose display name
 * is looked up in a resource manager as "Property_" plus the property name. The parameterless
 * GetProperties routes through the attribute overload, so both overloads return the same renamed
 * set. The inner descriptor forwards type, converter, read-only flag, get and set to the original,
 * while resetting is switched off and serialization is always reported as not needed.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace FormEditorGUI.PropertyClasses
{
    /// <summary>
    /// Wraps a type descriptor so the property grid shows each property under the resource string
    /// named "Property_" + property name, or under its own name when there is none.
    /// </summary>
    public class LocalizedCustomTypeDescriptor : CustomTypeDescriptor
    {
        private ResourceManager myResources;

        public LocalizedCustomTypeDescriptor(ICustomTypeDescriptor parent, ResourceManager resources) : base(parent)
        {
            myResources = resources;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // A null attribute array selects the unfiltered base overload, so no properties are
            // filtered out.
            PropertyDescriptorCollection properties = attributes == null ? base.GetProperties() : base.GetProperties(attributes);
            PropertyDescriptor[] localized = new PropertyDescriptor[properties.Count];
            for (int i = 0; i < properties.Count; i++)
            {
                // For example, a property named "Title" is shown under the resource
                // "Property_Title" in the current UI culture.
                localized[i] = new LocalizedPropertyDescriptor(properties[i], myResources.GetString("Property_" + properties[i].Name));
            }
            return new PropertyDescriptorCollection(localized);
        }

        private class LocalizedPropertyDescriptor : PropertyDescriptor
        {
            private PropertyDescriptor myBase;
            private string myDisplayName;

            public LocalizedPropertyDescriptor(PropertyDescriptor baseDescriptor, string displayName) : base(baseDescriptor)
            {
                myBase = baseDescriptor;
                // ResourceManager.GetString returns null for a missing key, which keeps the
                // original display name.
                myDisplayName = displayName ?? baseDescriptor.DisplayName;
            }

            public override string DisplayName { get { return myDisplayName; } }
            public override Type ComponentType { get { return myBase.ComponentType; } }
            public override bool IsReadOnly { get { return myBase.IsReadOnly; } }
            public override Type PropertyType { get { return myBase.PropertyType; } }
            public override TypeConverter Converter { get { return myBase.Converter; } }
            /// <summary>
            /// Reset is disabled, so ResetValue below is never expected to run.
            /// </summary>
            public override bool CanResetValue(object component) { return false; }
            public override object GetValue(object component) { return myBase.GetValue(component); }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { myBase.SetValue(component, value); }
            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }
}
