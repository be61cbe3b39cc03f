/*
 * Read-only form of the choice question properties. It keeps the base properties and overrides
 * only QuestionText, leaving the getter and marking it ReadOnly(true) so the grid displays the
 * text but does not offer editing.
 */
using System.ComponentModel;
using System.Drawing.Design;


using System.Windows.Forms;

namespace FormEditorGUI.PropertyClasses
{
    [TypeDescriptionProvider(typeof(PropertiesClassQuestionChoice_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionChoiceReadOnly : PropertiesClassQuestionChoice
    {
        public PropertiesClassQuestionChoiceReadOnly(FormObjectClass.ElementQuestion pQuestionElement, TreeNode pnode) : base(pQuestionElement, pnode) { }
        [Browsable(true)]
        [ReadOnly(true)]
        public override string QuestionText
        {
            get
            { return myQuestionElement.QuestionText.ToString(); }

        }
    }
}
