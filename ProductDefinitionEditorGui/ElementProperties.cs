/*
 * Builds the set of rows the PropertyGrid shows for one definition element. The constructor picks
 * two name lists by the element's runtime type and looks each name up among the element's own
 * properties. It wraps each one in a descriptor that reads and writes the element directly: names
 * from the first list follow the editor's read-only flag, and names from the second are always
 * read-only. The finished collection is returned for every GetProperties call. The view filter
 * list is kept here so FilterConverter can reach it through the grid's context instance, and the
 * Filter and grpType rows get their own converters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using ProductDefinitionObjectClass;

namespace ProductDefinitionEditorGui
{
    /// <summary>
    /// What the property grid shows of an element: the properties a user edits for its kind, the
    /// references it holds read-only, and everything read-only in a read-only editor.
    /// </summary>
    internal class ElementProperties : CustomTypeDescriptor
    {
        /// <summary>
        /// Built once in the constructor and never changed afterwards; the second constructor
        /// argument marks the collection itself read-only.
        /// </summary>
        private readonly PropertyDescriptorCollection myProperties;
        /// <summary>
        /// Kept as passed and may be null, which FilterConverter treats as an empty list.
        /// </summary>
        private readonly List<string> myViewFilters;

        /// <summary>
        /// The type checks run in order and the first match wins; any element that matches none of
        /// the named types takes the last branch with the data input names.
        /// </summary>
        public ElementProperties(ElementBase element, bool readOnly, List<string> viewFilters)
        {
            myViewFilters = viewFilters;
            string[] editable;
            string[] references;
            if (element is ElementProductDefinition)
            {
                editable = new string[] { "DisplayName", "DisplayDescription", "ShowSelectionForm" };
                references = new string[] { "QForm", "QFormPath" };
            }
            else if (element is ElementSection)
            {
                editable = new string[] { "SectionTitle", "QuestionText", "Mandatory", "DefaultSelect", "AnswerField" };
                references = new string[] { "QForm", "QFormPath" };
            }
            else if (element is ElementGroup)
            {
                editable = new string[] { "GroupTitle", "QuestionText", "Mandatory", "DefaultSelect", "grpType", "MinItems", "MaxItems", "AnswerField" };
                references = new string[0];
            }
            else if (element is ElementTBReference)
            {
                editable = new string[] { "QuestionText", "Mandatory", "DefaultSelect", "Editable", "AnswerField" };
                references = new string[] { "TextblockReference", "TextblockReferencePath", "Rich" };
            }
            else if (element is ElementView)
            {
                editable = new string[] { "DefaultSelect", "Editable", "Filter" };
                references = new string[] { "ViewTitle", "ViewPath" };
            }
            else
            {
                editable = new string[] { "DataInputDisplayName" };
                references = new string[] { "DataInputFullName", "DataInputDefinedAs" };
            }

            // Indexing this collection by name yields the element's own descriptor for that
            // property, which the wrappers below delegate to.
            PropertyDescriptorCollection all = TypeDescriptor.GetProperties(element);
            List<PropertyDescriptor> shown = new List<PropertyDescriptor>();
            foreach (string name in editable)
            {
                // Editable names obey the editor's flag; the wrapper still reports read-only if
                // the underlying property has no setter.
                shown.Add(new ElementPropertyDescriptor(element, all[name], readOnly));
            }
            foreach (string name in references)
            {
                // References are shown for information only and stay locked even in an editable
                // editor.
                shown.Add(new ElementPropertyDescriptor(element, all[name], true));
            }
            myProperties = new PropertyDescriptorCollection(shown.ToArray(), true);
        }

        /// <summary>
        /// FilterConverter reads this through context.Instance, which is this object while it is
        /// the grid's SelectedObject.
        /// </summary>
        public List<string> ViewFilters
        {
            get { return myViewFilters; }
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return myProperties;
        }

        /// <summary>
        /// The attribute filter is ignored, so the grid always gets the same fixed rows whatever
        /// attributes it asks for.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return myProperties;
        }

        /// <summary>
        /// Reads and writes one property of the element itself, whatever component the grid
        /// passes.
        /// </summary>
        private class ElementPropertyDescriptor : PropertyDescriptor
        {
            private readonly ElementBase myElement;
            private readonly PropertyDescriptor myProperty;
            private readonly bool myReadOnly;

            /// <summary>
            /// Only the name is taken from the wrapped property; no attributes are passed on, so
            /// the grid's label for the row is the plain property name.
            /// </summary>
            public ElementPropertyDescriptor(ElementBase element, PropertyDescriptor property, bool readOnly)
                : base(property.Name, null)
            {
                myElement = element;
                myProperty = property;
                myReadOnly = readOnly;
            }

            /// <summary>
            /// Reports the wrapper type because that is the object the grid holds, not the element
            /// the value lives on.
            /// </summary>
            public override Type ComponentType
            {
                get { return typeof(ElementProperties); }
            }

            public override bool IsReadOnly
            {
                // Either flag locks the row: the editor-level flag or a property the element does
                // not let be set.
                get { return myReadOnly || myProperty.IsReadOnly; }
            }

            public override Type PropertyType
            {
                get { return myProperty.PropertyType; }
            }

            /// <summary>
            /// Chosen by property name, with a new converter on each call; for example, a view's
            /// Filter row gets the dropdown of view filters and a group's grpType row gets the two
            /// group kinds.
            /// </summary>
            public override TypeConverter Converter
            {
                get
                {
                    if (Name == "Filter")
                        return new FilterConverter();
                    if (Name == "grpType")
                        return new GroupTypeConverter();
                    return myProperty.Converter;
                }
            }

            public override object GetValue(object component)
            {
                return myProperty.GetValue(myElement);
            }

            /// <summary>
            /// Writes straight into the element; the form's PropertyValueChanged handler then marks
            /// the definition dirty and redraws the tree node.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                myProperty.SetValue(myElement, value);
            }

            /// <summary>
            /// With no reset and no serialization, the grid offers no Reset command and never shows
            /// a value in bold as changed from a default.
            /// </summary>
            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override void ResetValue(object component)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }

        /// <summary>
        /// Offers the two kinds of group the converter stores.
        /// </summary>
        private class GroupTypeConverter : EnumConverter
        {
            /// <summary>
            /// The base EnumConverter handles converting between the enum values and their names as
            /// text.
            /// </summary>
            public GroupTypeConverter()
                : base(typeof(ElementGroup.GroupType))
            {
            }

            /// <summary>
            /// Only these two values are offered in the dropdown.
            /// </summary>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new ElementGroup.GroupType[] { ElementGroup.GroupType.SECTIONS, ElementGroup.GroupType.TEXTBLOCKS });
            }
        }

        /// <summary>
        /// Offers the host's view filters for a view's Filter, which may also be typed.
        /// </summary>
        private class FilterConverter : StringConverter
        {
            /// <summary>
            /// Supported but not exclusive: the grid shows a dropdown, yet a typed filter that is
            /// not in the list is accepted as well.
            /// </summary>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return false;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Anything other than an ElementProperties instance, or a null filter list, gives
                // an empty dropdown rather than an error.
                ElementProperties properties = (context == null) ? null : context.Instance as ElementProperties;
                return new StandardValuesCollection((properties == null || properties.ViewFilters == null) ? new List<string>() : properties.ViewFilters);
            }
        }
    }
}
