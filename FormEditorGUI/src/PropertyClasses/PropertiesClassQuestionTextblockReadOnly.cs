/*
 * Read-only form of the textblock question properties. QuestionText is overridden with a getter
 * and ReadOnly(true), so the grid shows it uneditable. The view, reference and boolean flags are
 * inherited unchanged from the base class.
 */
using System.ComponentModel;
using System.Drawing.Design;


using System.Windows.Forms;

namespace FormEditorGUI.PropertyClasses
{
    [TypeDescriptionProvider(typeof(PropertiesClassQuestionTextblock_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionTextblockReadOnly : PropertiesClassQuestionTextblock
    {
        public PropertiesClassQuestionTextblockReadOnly(FormObjectClass.ElementQuestion pQuestionElement, TreeNode pnode) : base(pQuestionElement, pnode) { }
        [Browsable(true)]
        [ReadOnly(true)]
        public override string QuestionText
        {
            get
            { return myQuestionElement.QuestionText.ToString(); }
        }
    }
}
