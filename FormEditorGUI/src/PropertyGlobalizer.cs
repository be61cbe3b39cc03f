using System;
using System.ComponentModel;

namespace FormEditorGUI
{
    /// <summary>
    /// Base of the property grid classes: booleans are shown as the localized yes/no words and read
    /// back from them.
    /// </summary>
    public class PropertyGlobalizer
    {
        public static string globalized_bool2string(bool value)
        {
            return value ? Properties.Resources.BOOLEAN_YES : Properties.Resources.BOOLEAN_NO;
        }

        public static bool globalized_string2bool(string value)
        {
            return Properties.Resources.BOOLEAN_YES.Equals(value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Offers the localized yes/no words as the only values of a string property.
        /// </summary>
        public class GlobalizedBooleanConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(new string[] { Properties.Resources.BOOLEAN_YES, Properties.Resources.BOOLEAN_NO });
            }
        }
    }
}
