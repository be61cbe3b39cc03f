/*
 * A type description provider that, for any requested type, takes the descriptor built by the
 * provider registered for PropertiesClassGroup and wraps it in LocalizedCustomTypeDescriptor with
 * the application's resource manager.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using FormObjectClass;

namespace FormEditorGUI.PropertyClasses
{
    /// <summary>
    ///  Class of Typedescription of PropertiesClassQuestionBoolean
    /// </summary>
    public sealed class PropertiesClassQuestionBoolean_TDP : TypeDescriptionProvider
    {
        private TypeDescriptionProvider _baseProvider;

        /// <summary>
        ///  Constructor of PropertiesClassQuestionBoolean_TDP
        /// </summary>
        public PropertiesClassQuestionBoolean_TDP()
        {
            _baseProvider = TypeDescriptor.GetProvider(typeof(PropertiesClassGroup));
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // The instance argument is ignored, and a new wrapper is created for each request.
            return (new LocalizedCustomTypeDescriptor(_baseProvider.GetTypeDescriptor(objectType), Properties.Resources.ResourceManager));
        }
    }
}
