using System.Collections.Generic;
using System.Windows.Forms;
using FormObjectClass;

namespace FormEditorGUI.Dialogs
{
    /// <summary>
    /// A dialog that edits one question type: Initialize, LoadQuestion, ShowDialog, then
    /// GetResults once it returned OK.
    /// </summary>
    public interface IQuestionDialog
    {
        void Initialize(Dictionary<string, FieldSet> pFieldSets, Dictionary<string, FormObjectClass.View> pViews);
        void LoadQuestion(ElementQuestion pElement);
        DialogResult ShowDialog(IWin32Window owner);
        void GetResults(ElementQuestion pElement);
    }
}
