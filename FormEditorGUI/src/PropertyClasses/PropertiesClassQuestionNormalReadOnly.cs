/*
 * Read-only form of the normal question properties. It inherits every other property and overrides
 * QuestionText with a getter marked ReadOnly(true), so the grid displays the question text but
 * does not offer editing it.
 */
using System.ComponentModel;
using System.Drawing.Design;


using System.Windows.Forms;

namespace FormEditorGUI.PropertyClasses
{
    [TypeDescriptionProvider(typeof(PropertiesClassQuestionNormal_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionNormalReadOnly : PropertiesClassQuestionNormal
    {
        public PropertiesClassQuestionNormalReadOnly(FormObjectClass.ElementQuestion pQuestionElement, TreeNode pnode) : base(pQuestionElement, pnode) { }

        [Browsable(true)]
        [ReadOnly(true)]
        public override string QuestionText
        {
            get
            { return myQuestionElement.QuestionText.ToString(); }

        }

    }
}
