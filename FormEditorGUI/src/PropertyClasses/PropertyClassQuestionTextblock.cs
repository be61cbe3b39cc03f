/*
 * Shows a textblock question in a property grid. The provider wraps the descriptor from the
 * PropertiesClassGroup provider in LocalizedCustomTypeDescriptor with the resource manager. The
 * property class holds the question element and its tree node. It shows the view, reference and
 * several boolean flags, and writes back only the question text and the read-only flag. Unlike the
 * other question classes, it has no answer or default answer property.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;


using System.Windows.Forms;

namespace FormEditorGUI.PropertyClasses
{
    public sealed class PropertiesClassQuestionTextblock_TDP : TypeDescriptionProvider
    {
        private TypeDescriptionProvider _baseProvider;
        public PropertiesClassQuestionTextblock_TDP()
        {
            _baseProvider = TypeDescriptor.GetProvider(typeof(PropertiesClassGroup));
        }
        
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType,
             object instance)
        {
            // The instance argument is not passed on, so the descriptor depends on the type alone.
            return new LocalizedCustomTypeDescriptor(_baseProvider.GetTypeDescriptor(objectType), FormEditorGUI.Properties.Resources.ResourceManager);
        }
    }

    [TypeDescriptionProvider(typeof(PropertiesClassQuestionTextblock_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionTextblock : PropertyGlobalizer
    {

        /// <summary>
        /// Protected so the read-only subclass can read the question text.
        /// </summary>
        protected FormObjectClass.ElementQuestion myQuestionElement;
        private TreeNode myNode;

        public PropertiesClassQuestionTextblock(FormObjectClass.ElementQuestion pQuestionElement, TreeNode pnode)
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
                // The element is updated first and the node label is rebuilt from the same string,
                // so the tree shows the edited text.
                myQuestionElement.QuestionText = new FormObjectClass.StringWithFields(value);
                myNode.Text = TreeViewHelperMethods.createQuestionName(value);
            }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        public string QuestionView
        {
            // A null View shows an empty string rather than failing on ToString.
            get { if (myQuestionElement.View == null) return ""; else return myQuestionElement.View.ToString(); }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        public string QuestionReference
        {
            // A null QuestionID shows an empty string.
            get { if (myQuestionElement.QuestionID == null) return ""; else return myQuestionElement.QuestionID.ToString(); }
        }

        /// <summary>
        /// Multiselect, Order and Autoinsert are display-only booleans converted by
        /// globalized_bool2string. None of them has a setter.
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
        
        [Browsable(true)]
        [ReadOnly(true)]
        [TypeConverter(typeof(GlobalizedBooleanConverter))]
        public string QuestionAutoInsert
        {
            get
            { return globalized_bool2string(myQuestionElement.Autoinsert); }
        }
        
        /// <summary>
        /// ReadOnly(true) keeps the grid from editing the flag; the setter still converts through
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
