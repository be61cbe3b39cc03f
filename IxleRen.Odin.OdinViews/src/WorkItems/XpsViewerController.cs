/*
 * Passes the view's two download requests to the work item, each wrapped in a using block around
 * CommonCursor.WaitCursor, which is disposed whether the call returns or throws. The Base64 text
 * from the work item is returned unchanged.
 */
#region Using Directives


using IxleRen.Odin.Types;
using IxleRen.Studio.Common.CAB;

using SR = IxleRen.Odin.OdinViews.Properties.Resources;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using IxleRen.Common.Forms;

#endregion

namespace IxleRen.Odin.OdinViews.WorkItems
{
    public class XpsViewerController : CommonStudioController
    {
        #region Initialize

        public string DownloadJobRenditionFile(string jobId)
        {
            using (CommonCursor.WaitCursor)
            {
                return XpsViewerWorkItem.DownloadJobRenditionFile(jobId);
            }
        }

        public string DownloadStackStreamFile(string stackId, OdinStreamFileType fileType, int id)
        {
            using (CommonCursor.WaitCursor)
            {
                return XpsViewerWorkItem.DownloadStackStreamFile(stackId, fileType, id);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Casts the base DocumentWorkItem, which the downloads and the view's toolbar access both
        /// depend on.
        /// </summary>
        public XpsViewerWorkItem XpsViewerWorkItem
        {
            get { return (XpsViewerWorkItem)DocumentWorkItem; }
        }

        #endregion
    }
}
