/*
 * Shows one boolean form question in a property grid by wrapping the question element and the tree
 * node that represents it. Most properties read a value from the element and turn it into a
 * display string. Only the question text and the read-only flag are written back. Changing the
 * text updates both the element and the node label, so the tree and the grid stay in step. Type
 * metadata comes from the provider named in the class attribute.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;


using System.Windows.Forms;

namespace FormEditorGUI.PropertyClasses
{
    [TypeDescriptionProvider(typeof(PropertiesClassQuestionBoolean_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionBoolean : PropertyGlobalizer
    {
        /// <summary>
        /// Question being shown; protected so the read-only subclass can read it.
        /// </summary>
        protected FormObjectClass.ElementQuestion myQuestionElement;
        /// <summary>
        /// Tree node whose label follows the question text.
        /// </summary>
        private TreeNode myNode;

        public PropertiesClassQuestionBoolean(FormObjectClass.ElementQuestion pQuestionElement, TreeNode pnode)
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
                // The element gets a new StringWithFields built from the typed string. The node
                // label is then rebuilt from the same string so the tree shows the edit.
                myQuestionElement.QuestionText = new FormObjectClass.StringWithFields(value);
                myNode.Text = TreeViewHelperMethods.createQuestionName(value);
            }
        }
        [Browsable(true)]
        [ReadOnly(true)]
        public string QuestionAnswer
        {
            // A question with no answer shows an empty string rather than failing on ToString.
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
        public string QuestionDefaultStatus
        {
            get
            {
                // Picked by default answer type. NONE shows the "no" resource, and EXPLICITBOOLEAN
                // shows yes or no from DefaultAnswerBoolean. COPYFIELD puts the field's text where
                // $1 is in the field template, so field Age gives the template with Age in place
                // of $1. A COPYFIELD with a null field, or any other type, gives an empty string.
                if (myQuestionElement.DefaultAnswerType == FormObjectClass.ElementQuestion.DefaultAnswerTypes.NONE)
                    return FormEditorGUI.Properties.Resources.BOOLEAN_NO;
                if (myQuestionElement.DefaultAnswerType == FormObjectClass.ElementQuestion.DefaultAnswerTypes.EXPLICITBOOLEAN)
                    if (myQuestionElement.DefaultAnswerBoolean == false)
                        return FormEditorGUI.Properties.Resources.BOOLEAN_NO;
                    else
                        return FormEditorGUI.Properties.Resources.BOOLEAN_YES;
                if (myQuestionElement.DefaultAnswerType == FormObjectClass.ElementQuestion.DefaultAnswerTypes.COPYFIELD)
                    if (myQuestionElement.DefaultAnswerField != null)
                        return FormEditorGUI.Properties.Resources.Property_value_type_field.Replace("$1", myQuestionElement.DefaultAnswerField.ToString());
                return "";
            }
        }

        /// <summary>
        /// ReadOnly(true) keeps the grid from editing this value. The setter still converts a
        /// string back through globalized_string2bool when code calls it.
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
