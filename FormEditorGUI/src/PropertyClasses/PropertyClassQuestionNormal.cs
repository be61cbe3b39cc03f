/*
 * Shows a plain text question in a property grid. The provider wraps the descriptor from the
 * PropertiesClassGroup provider in LocalizedCustomTypeDescriptor using the application's
 * resources. The property class holds the question element and its tree node. The question text
 * and read-only flag are written back. Answer, reference, maximum length and default answer are
 * shown as display strings derived from the element.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;


using System.Windows.Forms;

namespace FormEditorGUI.PropertyClasses
{
    public sealed class PropertiesClassQuestionNormal_TDP : TypeDescriptionProvider
    {
        private TypeDescriptionProvider _baseProvider;
        public PropertiesClassQuestionNormal_TDP()
        {
            _baseProvider = TypeDescriptor.GetProvider(typeof(PropertiesClassGroup));
        }
        
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType,
            object instance)
        {
            // The instance argument is not passed on, so every call for the same type yields an
            // equivalent localized descriptor.
            return new LocalizedCustomTypeDescriptor(_baseProvider.GetTypeDescriptor(objectType), FormEditorGUI.Properties.Resources.ResourceManager);
        }
    }

    [TypeDescriptionProvider(typeof(PropertiesClassQuestionNormal_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionNormal : PropertyGlobalizer
    {
        /// <summary>
        /// Protected so the read-only subclass can read the question text.
        /// </summary>
        protected FormObjectClass.ElementQuestion myQuestionElement;
        private TreeNode myNode;

        public PropertiesClassQuestionNormal(FormObjectClass.ElementQuestion pQuestionElement, TreeNode pnode)
        {
            myQuestionElement = pQuestionElement;
            myNode = pnode;
        }

        [Browsable(true)]
        public virtual string QuestionText
        {
            get { return myQuestionElement.QuestionText.ToString(); }
            set
            {
                // The element takes a new StringWithFields and the node label is rebuilt from the
                // same input, so the tree reflects the edit.
                myQuestionElement.QuestionText = new FormObjectClass.StringWithFields(value);
                myNode.Text = TreeViewHelperMethods.createQuestionName(value);
            }
        }
        [Browsable(true)]
        [ReadOnly(true)]
        public string QuestionAnswer
        {
            // A question with no answer shows an empty string.
            get { if (myQuestionElement.Answer == null) return ""; else return myQuestionElement.Answer.ToString(); }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        public string QuestionReference
        {
            get { if (myQuestionElement.QuestionID == null) return ""; else return myQuestionElement.QuestionID.ToString(); }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        public string QuestionMaxLength
        {
            get
            {
                // A stored length of zero is displayed as 255. Any other value, such as 40, is
                // shown as that number.
                if (myQuestionElement.MaxTextLength == 0)
                    return "255";
                return myQuestionElement.MaxTextLength.ToString();
            }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        public string QuestionDefaultAnswer
        {
            get
            {
                // EXPLICIT puts the default text into the text template at $1, so Hello gives the
                // template with Hello in place of $1. COPYFIELD does the same with the field
                // template. A matching type with a null value falls through to "none".
                if (myQuestionElement.DefaultAnswerType == FormObjectClass.ElementQuestion.DefaultAnswerTypes.EXPLICIT)
                {
                    if (myQuestionElement.DefaultAnswerText != null)
                        return FormEditorGUI.Properties.Resources.Property_value_type_text.Replace("$1",myQuestionElement.DefaultAnswerText.ToString());
                }
                if (myQuestionElement.DefaultAnswerType == FormObjectClass.ElementQuestion.DefaultAnswerTypes.COPYFIELD)
                {
                    if (myQuestionElement.DefaultAnswerField != null)
                        return FormEditorGUI.Properties.Resources.Property_value_type_field.Replace("$1",myQuestionElement.DefaultAnswerField.ToString());
                }
                // Also used for every other default answer type.
                return FormEditorGUI.Properties.Resources.Property_value_type_none;
            }
        }
        
        /// <summary>
        /// ReadOnly(true) keeps the grid from editing this value; the setter goes through
        /// globalized_string2bool when code calls it.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [TypeConverter(typeof(GlobalizedBooleanConverter))]
        public string QuestionReadOnly
        {
            get
            { return globalized_bool2string(myQuestionElement.ReadOnly); }
            set
            { myQuestionElement.ReadOnly = globalized_string2bool(value); }
        }
    }
}
