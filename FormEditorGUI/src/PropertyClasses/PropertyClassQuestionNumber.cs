/*
 * Shows a number question in a property grid. The provider asks the PropertiesClassGroup provider
 * for the requested type's descriptor and wraps it in LocalizedCustomTypeDescriptor with the
 * resource manager. The property class wraps the question element and its tree node. It writes
 * back only the question text and read-only flag. Digit counts, answer, reference and default
 * answer are shown as strings read from the element.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;


using System.Windows.Forms;

namespace FormEditorGUI.PropertyClasses
{
    public sealed class PropertiesClassQuestionNumber_TDP : TypeDescriptionProvider
    {
        private TypeDescriptionProvider _baseProvider;
        public PropertiesClassQuestionNumber_TDP()
        {
            _baseProvider = TypeDescriptor.GetProvider(typeof(PropertiesClassGroup));
        }
        
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType,
             object instance)
        {
            // Only the type is forwarded, so the descriptor depends on the type alone and not on
            // the instance.
            return new LocalizedCustomTypeDescriptor(_baseProvider.GetTypeDescriptor(objectType), FormEditorGUI.Properties.Resources.ResourceManager);
        }
    }

    [TypeDescriptionProvider(typeof(PropertiesClassQuestionNumber_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionNumber : PropertyGlobalizer
    {
        /// <summary>
        /// Protected so the read-only subclass can read the question text.
        /// </summary>
        protected FormObjectClass.ElementQuestion myQuestionElement;
        private TreeNode myNode;

        public PropertiesClassQuestionNumber(FormObjectClass.ElementQuestion pQuestionElement, TreeNode pnode)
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
                // Updating the element and then the node label from the same value keeps the tree
                // text in line with the grid.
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
            // A null QuestionID shows an empty string.
            get { if (myQuestionElement.QuestionID == null) return ""; else return myQuestionElement.QuestionID.ToString(); }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        public string QuestionIntegralDigits
        {
            // The integral and decimal digit counts are shown exactly as stored, zero included,
            // with no substitute value.
            get { return myQuestionElement.IntegralDigits.ToString(); }
        }
        [Browsable(true)]
        [ReadOnly(true)]
        public string QuestionDecimalDigits
        {
            get { return myQuestionElement.DecimalDigits.ToString(); }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        public string QuestionDefaultAnswer
        {
            get
            {
                // EXPLICIT with text puts that text into the text template at $1. COPYFIELD with a
                // field puts the field's text into the field template. If the value for the
                // matching type is null, the result falls to "none".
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
                // Also returned for any other default answer type.
                return FormEditorGUI.Properties.Resources.Property_value_type_none;
            }
        }
        
        /// <summary>
        /// ReadOnly(true) keeps the grid from editing the flag. The setter converts a string back
        /// through globalized_string2bool for callers in code.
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
