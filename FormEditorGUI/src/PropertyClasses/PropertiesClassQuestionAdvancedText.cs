/*
 * Exposes a question element to a property grid as editable question text plus read-only answer,
 * reference and default-answer strings. The provider class is attached to both property classes by
 * attribute. It takes the descriptor that the provider registered for PropertiesClassGroup builds
 * for the requested type, and wraps it in LocalizedCustomTypeDescriptor together with the
 * application's resource manager. Setting the question text writes a new StringWithFields into the
 * shared element and relabels the linked tree node in the same step, so the grid and the tree stay
 * in step. The ReadOnly subclass re-declares QuestionText with a ReadOnly attribute.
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
    ///  Class of Typedescription of QuestionAdvancedTextProperties
    /// </summary>
    public sealed class PropertiesClassQuestionAdvancedText_TDP : TypeDescriptionProvider
    {
        /// <summary>
        /// Looked up once, in the constructor; every descriptor request is delegated to it.
        /// </summary>
        private TypeDescriptionProvider _baseProvider;

        /// <summary>
        ///  Constructor
        /// </summary>
        public PropertiesClassQuestionAdvancedText_TDP()
        {
            _baseProvider = TypeDescriptor.GetProvider(typeof(PropertiesClassGroup));
        }

        /// <summary>
        ///  Typedescriptor function
        /// </summary>
        /// <param name="objectType">the type</param>
        /// <param name="instance">the object</param>
        /// <returns>The typedescription for the given option</returns>
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // Only objectType is passed to the base provider, so instance is ignored. A new
            // wrapper is built on every call.
            return (new LocalizedCustomTypeDescriptor(_baseProvider.GetTypeDescriptor(objectType), Properties.Resources.ResourceManager));
        }
    }

    /// <summary>
    ///  Readonly class for the QuestionAdvancedText element
    /// </summary>
    [TypeDescriptionProvider(typeof(PropertiesClassQuestionAdvancedText_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionAdvancedText : PropertyGlobalizer
    {
        /// <summary>
        ///  Internal question element
        /// </summary>
        protected ElementQuestion myQuestionElement;

        /// <summary>
        ///  Internal treenode
        /// </summary>
        TreeNode myNode;

        /// <summary>
        ///  Constructor for the QuestionAdvancedText class
        /// </summary>
        /// <param name="pQuestionElement">the given question element</param>
        /// <param name="pnode">the internal treenode</param>
        public PropertiesClassQuestionAdvancedText(ElementQuestion pQuestionElement, TreeNode pnode)
        {
            // Both are kept as references, not copies, so edits made in the grid change the
            // caller's element and node. Nothing is null-checked here, so a null element fails on
            // the first property read.
            myQuestionElement = pQuestionElement;
            myNode = pnode;

        }

        /// <summary>
        /// This is the only property with a setter, and DefaultProperty selects it as the grid's
        /// initial property.
        /// </summary>
        [Browsable(true)]
        public virtual string QuestionText
        {
            get
            {
                // QuestionText is not null-checked, unlike Answer and QuestionID below, so the
                // element must always have a text.
                return myQuestionElement.QuestionText.ToString();
            }
            set
            {
                // The element is updated before the node. createQuestionName substitutes the value
                // for every "$1" in the TREEVIEW_question resource to form the node label.
                myQuestionElement.QuestionText = new StringWithFields(value);
                myNode.Text = TreeViewHelperMethods.createQuestionName(value);
            }
        }
        [Browsable(true), ReadOnly(true)]
        public string QuestionAnswer
        {
            get
            {
                // An element with no answer yet is shown as an empty string rather than failing.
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
                // The same empty-string rule applies to a missing question ID.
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
                // A value default is shown only when SelObj exists. For example, type value with a
                // null SelObj skips both branches and shows the "none" text.
                if (myQuestionElement.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.value && myQuestionElement.SelObj != null)
                {
                    // The name of the selected object replaces each "$1" in the localized
                    // template.
                    return Properties.Resources.Property_value_type_text.Replace("$1", myQuestionElement.SelObj.Name);
                }
                else if (myQuestionElement.DefaultAnswerType == ElementQuestion.DefaultAnswerTypes.field && myQuestionElement.DefaultAnswerField != null)
                {
                    return Properties.Resources.Property_value_type_field.Replace("$1", myQuestionElement.DefaultAnswerField.ToString());
                }
                else
                {
                    return Properties.Resources.Property_value_type_none;
                }
            }
        }
    }

    /// <summary>
    ///  Readonly class for the QuestionAdvancedText element
    /// </summary>
    [TypeDescriptionProvider(typeof(PropertiesClassQuestionAdvancedText_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionAdvancedTextReadOnly : PropertiesClassQuestionAdvancedText
    {
        /// <summary>
        ///  Constructor for the QuestionAdvancedText class
        /// </summary>
        /// <param name="pQuestionElement">the given question element</param>
        /// <param name="pnode">the internal treenode</param>
        public PropertiesClassQuestionAdvancedTextReadOnly(ElementQuestion pQuestionElement, TreeNode pnode) : base (pQuestionElement, pnode)
        {
        }

        /// <summary>
        /// Only the getter is overridden; the ReadOnly attribute is what keeps the grid from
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
