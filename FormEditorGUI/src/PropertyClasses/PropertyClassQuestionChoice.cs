/*
 * Shows a choice question in a property grid. The provider class builds each type descriptor by
 * asking the provider registered for PropertiesClassGroup about the requested type. It then wraps
 * the result in LocalizedCustomTypeDescriptor with the application's resource manager. The
 * property class wraps the question element and its tree node. The grid reads display strings from
 * it, and only the question text and read-only flag are written back. The answer lists and default
 * option lists are each flattened into one quoted, comma-separated string.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;


using System.Windows.Forms;

namespace FormEditorGUI.PropertyClasses
{
    public sealed class PropertiesClassQuestionChoice_TDP : TypeDescriptionProvider
    {
        /// <summary>
        /// Looked up once in the constructor and reused for every descriptor request.
        /// </summary>
        private TypeDescriptionProvider _baseProvider;
        public PropertiesClassQuestionChoice_TDP()
        {
            _baseProvider = TypeDescriptor.GetProvider(typeof(PropertiesClassGroup));
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType,
            object instance)
        {
            // Only the type is passed on and the instance argument is not used, so the descriptor
            // depends on the type alone.
            return new LocalizedCustomTypeDescriptor(_baseProvider.GetTypeDescriptor(objectType), FormEditorGUI.Properties.Resources.ResourceManager);
        }
    }

    [TypeDescriptionProvider(typeof(PropertiesClassQuestionChoice_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionChoice : PropertyGlobalizer
    {
        /// <summary>
        /// Protected so the read-only subclass can read the question text.
        /// </summary>
        protected FormObjectClass.ElementQuestion myQuestionElement;
        private TreeNode myNode;

        public PropertiesClassQuestionChoice(FormObjectClass.ElementQuestion pQuestionElement, TreeNode pnode)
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
                // The element is updated first, then the node label is rebuilt from the same
                // input, keeping the tree label matched to the new text.
                myQuestionElement.QuestionText = new FormObjectClass.StringWithFields(value);
                myNode.Text = TreeViewHelperMethods.createQuestionName(value);
            }
        }
        
        [Browsable(true)]
        [ReadOnly(true)]
        public string QuestionAnswer
        {
            // A null answer shows an empty string rather than failing on ToString.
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
                // Each default answer type is checked in turn. A matching type whose value is null
                // or empty falls through to the "none" resource at the end, not to an empty
                // string.
                if (myQuestionElement.DefaultAnswerType == FormObjectClass.ElementQuestion.DefaultAnswerTypes.EXPLICIT)
                {
                    if (myQuestionElement.DefaultAnswerText != null)
                        return FormEditorGUI.Properties.Resources.Property_value_type_text.Replace("$1", myQuestionElement.DefaultAnswerText.ToString());
                }
                if (myQuestionElement.DefaultAnswerType == FormObjectClass.ElementQuestion.DefaultAnswerTypes.COPYFIELD)
                {
                    if (myQuestionElement.DefaultAnswerField != null)
                        return FormEditorGUI.Properties.Resources.Property_value_type_field.Replace("$1", myQuestionElement.DefaultAnswerField.ToString());
                }
                // Option-list defaults are joined in the same way as QuestionAnswers below.
                if (myQuestionElement.DefaultAnswerType == FormObjectClass.ElementQuestion.DefaultAnswerTypes.EXPLICITOPTIONLISTS)
                {
                    if (myQuestionElement.DefaultAnswerList != null && myQuestionElement.DefaultAnswerList.Length > 0)
                    {
                        string tempAnswerstring = "";
                        foreach (FormObjectClass.StringWithFields ans in myQuestionElement.DefaultAnswerList)
                        {
                            // A comma is added before every item except the first. Each item adds
                            // at least its two quotes, so the string is non-empty after the first
                            // pass and an empty option still gets a separator: options "" and B
                            // give '','B'.
                            tempAnswerstring += (tempAnswerstring != "" ? ",":"");
                            tempAnswerstring += "'"+ans.ToString()+"'";
                        }
                        return tempAnswerstring;
                    }
                }
                // Reached for any other type, or when the value for the matching type is missing.
                return FormEditorGUI.Properties.Resources.Property_value_type_none;
            }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        public string QuestionAnswers
        {
            get
            {
                // A null or zero-length Answers array shows an empty string. Otherwise Red and
                // Blue become 'Red','Blue'.
                if (myQuestionElement.Answers != null && myQuestionElement.Answers.Length > 0)
                {
                    string tempAnswerstring = "";
                    foreach (FormObjectClass.StringWithFields ans in myQuestionElement.Answers)
                    {
                        tempAnswerstring += (tempAnswerstring != "" ? "," : "");
                        tempAnswerstring += "'" + ans.ToString() + "'";
                    }
                    return tempAnswerstring;
                }
                return "";
            }
        }

        /// <summary>
        /// Multiselect and Order are shown through globalized_bool2string and have no setter, so
        /// they cannot be changed from here.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [TypeConverter(typeof(GlobalizedBooleanConverter))]
        public string QuestionMultiselect
        {
            get
            { return globalized_bool2string(myQuestionElement.Multiselect); }
        }
        
        [Browsable(true)]
        [ReadOnly(true)]
        [TypeConverter(typeof(GlobalizedBooleanConverter))]
        public string QuestionOrdered
        {
            get
            { return globalized_bool2string(myQuestionElement.Order); }
        }
        
        /// <summary>
        /// ReadOnly(true) keeps the grid from editing the flag. The setter converts a string back
        /// through globalized_string2bool when code calls it.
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
