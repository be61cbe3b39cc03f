/*
 * Read-only form of the number question properties. Only QuestionText is overridden, keeping its
 * getter and adding ReadOnly(true), so the grid lists the text as not editable while the other
 * properties come from the base.
 */
using System.ComponentModel;
using System.Drawing.Design;


using System.Windows.Forms;

namespace FormEditorGUI.PropertyClasses
{
    [TypeDescriptionProvider(typeof(PropertiesClassQuestionNumber_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionNumberReadOnly : PropertiesClassQuestionNumber
    {
        public PropertiesClassQuestionNumberReadOnly(FormObjectClass.ElementQuestion pQuestionElement, TreeNode pnode) : base(pQuestionElement, pnode) { }
        [Browsable(true)]
        [ReadOnly(true)]
        public override string QuestionText
        {
            get
            { return myQuestionElement.QuestionText.ToString(); }
        }
    }
}
