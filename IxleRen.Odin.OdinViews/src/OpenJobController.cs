/*
 * Controller for the open-jobs view: it exposes its document work item as an OpenJobViewWorkItem
 * and wraps stack creation from selected job rows in a wait cursor and an error dialog.
 */
using System;
using System.Windows.Forms;
using IxleRen.Common.Forms;
using IxleRen.Common.Types;

namespace IxleRen.Odin.OdinViews
{
    public class OpenJobController : AbstractController
    {
        public OpenJobViewWorkItem JobWorkItem
        {
            get
            {
                // The cast throws InvalidCastException if the document work item is of another
                // type.
                return (OpenJobViewWorkItem)DocumentWorkItem;
            }
        }

        public override IOdinViewWorkItem OdinViewWorkItem
        {
            get { return JobWorkItem; }
        }

        public void CreateStackFromOpenJobs(OdinStackState state, System.Data.DataRow[] rows)
        {
            using (CommonCursor.WaitCursor)
            {
                try
                {
                    JobWorkItem.CreateStackFromOpenJobs(state, rows);
                }
                catch (Exception ex)
                {
                    // The error is shown and swallowed, so the caller carries on without learning
                    // whether any stacks were created.
                    MessageBox.Show(SR.ErrorProcessCreateStack(ex.Message), SR.TitleProcessCreateStack, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }
    }
}
