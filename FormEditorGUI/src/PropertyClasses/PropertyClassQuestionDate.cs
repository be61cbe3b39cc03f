/*
 * Shows a date question in a property grid, using the same pattern as the other question property
 * classes. The provider wraps the descriptor from the PropertiesClassGroup provider in
 * LocalizedCustomTypeDescriptor with the resource manager. The property class sits over a question
 * element and its tree node. Editing the text updates both the element and the node label. The
 * default answer is rendered, according to its type, as a "today", date, field or "none" string.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;


using System.Windows.Forms;

namespace FormEditorGUI.PropertyClasses
{
    public sealed class PropertiesClassQuestionDate_TDP : TypeDescriptionProvider
    {
        private TypeDescriptionProvider _baseProvider;
        public PropertiesClassQuestionDate_TDP()
        {
            _baseProvider = TypeDescriptor.GetProvider(typeof(PropertiesClassGroup));
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType,
             object instance)
        {
            // The instance is not passed to the base provider, so the descriptor depends only on
            // objectType.
            return new LocalizedCustomTypeDescriptor(_baseProvider.GetTypeDescriptor(objectType), FormEditorGUI.Properties.Resources.ResourceManager);
        }
    }

    [TypeDescriptionProvider(typeof(PropertiesClassQuestionDate_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionDate : PropertyGlobalizer
    {

        /// <summary>
        /// Protected so the read-only subclass can read the question text.
        /// </summary>
        protected FormObjectClass.ElementQuestion myQuestionElement;
        private TreeNode myNode;

        public PropertiesClassQuestionDate(FormObjectClass.ElementQuestion pQuestionElement, TreeNode pnode)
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
                // Element first, then node label, both from the same typed string.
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
        public string QuestionDefaultAnswer
        {
            get
            {
                // An external default is shown only as the "today" resource; the external value
                // itself is not printed. If it is null, no later check matches and the result is
                // "none".
                if (myQuestionElement.DefaultAnswerType == FormObjectClass.ElementQuestion.DefaultAnswerTypes.EXTERNALDATE)
                {
                    if (myQuestionElement.DefaultAnswerExternal != null)
                        return FormEditorGUI.Properties.Resources.Property_value_type_today;
                }
                if (myQuestionElement.DefaultAnswerType == FormObjectClass.ElementQuestion.DefaultAnswerTypes.EXPLICITDATE)
                {
                    // Formatted with the fixed pattern dd-MM-yyyy: two-digit day, two-digit month
                    // and four-digit year joined by hyphens. Unlike the other branches, there is
                    // no null check before formatting.
                    return FormEditorGUI.Properties.Resources.Property_value_type_date.Replace("$1",
                myQuestionElement.DefaultAnswerDate.ToString("dd-MM-yyyy"));
                }
                if (myQuestionElement.DefaultAnswerType == FormObjectClass.ElementQuestion.DefaultAnswerTypes.COPYFIELD)
                {
                    if (myQuestionElement.DefaultAnswerField != null)
                        return FormEditorGUI.Properties.Resources.Property_value_type_field.Replace("$1",myQuestionElement.DefaultAnswerField.ToString());
 
                }
                // Reached for any other type, or when the value for the matching type is missing.
                return FormEditorGUI.Properties.Resources.Property_value_type_none;
            }
        }
        
        /// <summary>
        /// ReadOnly(true) keeps the grid from editing the flag, while code can still set it through
        /// globalized_string2bool.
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
