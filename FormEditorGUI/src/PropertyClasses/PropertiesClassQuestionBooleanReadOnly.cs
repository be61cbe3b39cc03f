/*
 * Read-only form of the boolean question properties. It keeps every base property and overrides
 * only QuestionText, keeping the getter and marking it ReadOnly(true) so the grid shows the text
 * without offering an edit.
 */
using System.ComponentModel;
using System.Drawing.Design;


using System.Windows.Forms;

namespace FormEditorGUI.PropertyClasses
{
    [TypeDescriptionProvider(typeof(PropertiesClassQuestionBoolean_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionBooleanReadOnly : PropertiesClassQuestionBoolean
    {
        public PropertiesClassQuestionBooleanReadOnly(FormObjectClass.ElementQuestion pQuestionElement, TreeNode pnode) : base(pQuestionElement, pnode) { }
        [Browsable(true)]
        [ReadOnly(true)]
        public override string QuestionText
        {
            get
            { return myQuestionElement.QuestionText.ToString(); }
        }
    }
}
