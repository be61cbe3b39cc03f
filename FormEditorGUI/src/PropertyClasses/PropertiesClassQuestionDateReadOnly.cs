/*
 * Read-only form of the date question properties. It reuses the base properties and overrides only
 * QuestionText, keeping its getter and marking it ReadOnly(true) so the grid displays the question
 * text uneditable.
 */
using System.ComponentModel;
using System.Drawing.Design;


using System.Windows.Forms;

namespace FormEditorGUI.PropertyClasses
{
    [TypeDescriptionProvider(typeof(PropertiesClassQuestionDate_TDP))]
    [DefaultProperty("QuestionText")]
    public class PropertiesClassQuestionDateReadOnly : PropertiesClassQuestionDate
    {
        public PropertiesClassQuestionDateReadOnly(FormObjectClass.ElementQuestion pQuestionElement, TreeNode pnode) : base(pQuestionElement, pnode) { }
        [Browsable(true)]
        [ReadOnly(true)]
        public override string QuestionText
        {
            get
            { return myQuestionElement.QuestionText.ToString(); }
        }
    }
}
