/*
 * Presents a time question in a property grid: editable question text that also relabels its tree
 * node, and read-only strings for the answer, reference, default answer and read-only flag. The
 * provider builds each descriptor from the one that PropertiesClassGroup's registered provider
 * gives for the requested type, wrapped for localization with the resource manager. The
 * default-answer text is chosen by DefaultAnswerType and filled in from resource templates. The
 * ReadOnly subclass re-declares QuestionText with a ReadOnly attribute so the grid does not edit
 * it.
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
    ///  Class of Typedescription of PropertiesClassQuestionTime
    /// </summary>
    public sealed class PropertiesClassQuestionTime_TDP : TypeDescriptionProvider
    {
        private TypeDescriptionProvider _baseProvider;

        /// <summary>
        ///  Constructor of PropertiesClassQuestionTime_TDP
        /// </summary>
        public PropertiesClassQuestionTime_TDP()
        {
            _baseProvider = TypeDescriptor.GetProvider(typeof(PropertiesClassGroup));
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return (new LocalizedCustomTypeDescriptor(_baseProvider.GetTypeDescriptor(objectType), Properties.Resources.ResourceManager));
        }
    }

    /// <summary>
    ///  ReadOnly-Class of the Question Time User definitision
    /// </summary>
    [TypeDescriptionProvider(typeof(PropertiesClassQuestionTime_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionTime : PropertyGlobalizer
    {
        /// <summary>
        /// Shared with the subclass so its QuestionText override can read the element; the node
        /// stays private to this class.
        /// </summary>
        protected ElementQuestion myQuestionElement;
        TreeNode myNode;

        /// <summary>
        /// Stores references only; neither argument is checked for null.
        /// </summary>
        public PropertiesClassQuestionTime(ElementQuestion pQuestionElement, TreeNode pnode)
        {
            myQuestionElement = pQuestionElement;
            myNode = pnode;
        }
        [Browsable(true)]
        public virtual string QuestionText
        {
            get
            {
                return myQuestionElement.QuestionText.ToString();
            }
            set
            {
                // The element receives a new StringWithFields first. The node label is then built
                // from the same value through the TREEVIEW_question template.
                myQuestionElement.QuestionText = new StringWithFields(value);
                myNode.Text = TreeViewHelperMethods.createQuestionName(value);
            }
        }
        [Browsable(true), ReadOnly(true)]
        public string QuestionAnswer
        {
            get
            {
                // A missing answer or question ID yields an empty string instead of an exception.
                if (myQuestionElement.Answer == null)
                {
                    return "";
                }
                else
                {
                    return myQuestionElement.Answer.ToString();
                }
            }
        }
        [Browsable(true), ReadOnly(true)]
        public string QuestionReference
        {
            get
            {
                if (myQuestionElement.QuestionID == null)
                {
                    return "";
                }
                else
                {
                    return myQuestionElement.QuestionID.ToString();
                }
            }
        }
        [Browsable(true), ReadOnly(true)]
        public string QuestionDefaultAnswer
        {
            get
            {
                // Branch order matters. An external default shows the fixed "now" text whatever
                // DefaultAnswerExternal contains, but only when that object is non-null. An
                // external type with no object matches none of the branches and shows the "none"
                // text.
                if (myQuestionElement.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.external && myQuestionElement.DefaultAnswerExternal != null)
                {
                    return Properties.Resources.Property_value_type_now;
                }

                else if (myQuestionElement.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.time)
                {
                    // The time branch checks nothing further. HH:mm is the 24-hour format with
                    // leading zeros, so 9:30 PM becomes "21:30" and 7:05 AM becomes "07:05".
                    return Properties.Resources.Property_value_type_time.Replace("$1", myQuestionElement.DefaultAnswerTime.ToString("HH:mm"));
                }

                else if (myQuestionElement.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.field && myQuestionElement.DefaultAnswerField != null)
                {
                    // A field default needs a non-null DefaultAnswerField; without one the "none"
                    // text is returned.
                    return Properties.Resources.Property_value_type_field.Replace("$1", myQuestionElement.DefaultAnswerField.ToString());
                }
                else
                {
                    return Properties.Resources.Property_value_type_none;
                }
            }
        }

        [Browsable(true), ReadOnly(true)]
        [TypeConverter(typeof(PropertyGlobalizer.GlobalizedBooleanConverter))]
        public string QuestionReadOnly
        {
            get
            {
                // The element's boolean is shown through PropertyGlobalizer as a localized string,
                // and the attribute's converter handles the grid's conversions.
                return PropertyGlobalizer.globalized_bool2string(myQuestionElement.ReadOnly);
            }
            set
            {
                // The setter maps the localized string back to a boolean through
                // globalized_string2bool.
                myQuestionElement.ReadOnly = PropertyGlobalizer.globalized_string2bool(value);
            }
        }

    }

    /// <summary>
    ///  ReadOnly-Class of the Question Time User definitision
    /// </summary>
    [TypeDescriptionProvider(typeof(PropertiesClassQuestionTime_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionTimeReadOnly : PropertiesClassQuestionTime
    {
        /// <summary>
        ///  Constructor 
        /// </summary>
        /// <param name="pQuestionElement">QuestionElement Object</param>
        /// <param name="pnode">treeview node</param>
        public PropertiesClassQuestionTimeReadOnly(ElementQuestion pQuestionElement, TreeNode pnode) : base (pQuestionElement, pnode)
        {
        }

        /// <summary>
        /// The base setter is still inherited; only the ReadOnly attribute stops the grid from
        /// editing the text.
        /// </summary>
        [Browsable(true), ReadOnly(true)]
        public override string QuestionText
        {
            get
            {
                return myQuestionElement.QuestionText.ToString();
            }
        }
    }
}
