/*
 * Runs one XPS viewer document window. Initialize takes an XpsViewerEventArgs, titles the window
 * with the file name and passes the id, mode and name to the view. The two download methods call
 * the Odin web service and return its Base64 output only for result code 0; every other code
 * becomes an InvalidOperationException. The command handlers are bound by name through the
 * CommandHandler attribute, and each forwards to the view only while IsActive is true, so a
 * command reaches only the active viewer.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;

using System.Collections;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;

using IxleRen.Studio.Common;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;
using IxleRen.Odin.OdinViews.Dialogs;

using SR = IxleRen.Odin.OdinViews.Properties.Resources;
using System.Windows.Forms;
using IxleRen.Common.Forms;

#endregion

namespace IxleRen.Odin.OdinViews.WorkItems
{
    public class XpsViewerWorkItem : AbstractOdinBaseWorkItem
    {
        #region Fields
        /// <summary>
        /// Set by Initialize; IsInitialized reports true once it is non-empty.
        /// </summary>
        private string fFileName;
        #endregion

        #region Constructor
        public XpsViewerWorkItem(IWorkspace workspace)
            : base(workspace)
        {
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Only the visible case does work: it shows the chunk items for this work item's type and
        /// then refreshes the view's buttons and labels.
        /// </summary>
        protected override void SetMenuItemsVisibility(bool visible)
        {
            if (visible)
            {
                OdinViewModuleInit.ToggleControlChunkItemsVisibility(GetType());

                XpsView.UpdateControls();
            }
        }

        /// <summary>
        /// Releases the view's dialog and cache files before the base class handles the close.
        /// </summary>
        public override void DocumentClosed(object sender, Microsoft.Practices.CompositeUI.Utility.DataEventArgs<object> e)
        {
            XpsView.CleanUpView();

            base.DocumentClosed(sender, e);
        }

        /// <summary>
        /// Opens with the title "XpsViewer" when no title is given.
        /// </summary>
        public override void Show()
        {
            Show("XpsViewer");
        }

        public override void Show(string title)
        {
            VerifyInitializedView<XpsViewerView, XpsViewerController>();

            base.Show(title);
        }

        /// <summary>
        /// The window title is the file name without its directory, so "out\job.xps" becomes
        /// "job.xps". The view's result is returned unchanged, so false means the content failed to
        /// load.
        /// </summary>
        public bool Initialize(XpsViewerEventArgs args)
        {
            fFileName = args.FileName;
            WindowTitle = Path.GetFileName(fFileName);
            return XpsView.Initialize(args.Id, args.IsJob, args.FileName);
        }

        /// <summary>
        /// Maps the web service result: 0 returns the payload; -1, -2 and -3 throw with resource
        /// messages, and -3 includes the returned text; -100 uses the returned text itself as the
        /// message; any other code throws an unknown-error message with that code. For example, -2
        /// throws with the no-rendition text.
        /// </summary>
        public string DownloadJobRenditionFile(string jobId)
        {
            // Init output
            string stackRenditionResource = String.Empty;

            ViewTraceSource.TraceInformation("Loading rendition of Job '{0}'", jobId);
            // Call the web method to get the job's rendition.
            int result = OdinWebService.DownloadJobRenditionFile(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, jobId, out stackRenditionResource);
            ViewTraceSource.TraceInformation(" rendition loaded, result={0}", result);

            // Check the result code, returns 0 if OK, throw exceptions otherwise.
            switch (result)
            {
                case 0:
                    break;
                case -1:
                    throw new InvalidOperationException(SR.ErrorJobIdNotFound);
                case -2:
                    throw new InvalidOperationException(SR.ErrorJobHasNoRendition);
                case -3:
                    throw new InvalidOperationException(SR.ErrorRenditionNotFound(stackRenditionResource));
                case -100:
                    throw new InvalidOperationException(stackRenditionResource);
                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(result, stackRenditionResource));
            }

            return stackRenditionResource;
        }

        /// <summary>
        /// Sends the file type as its integer value. Result codes map the same way as for rendition
        /// downloads, with the same messages.
        /// </summary>
        public string DownloadStackStreamFile(string stackId, OdinStreamFileType fileType, int id)
        {
            // Init output
            string fileOutput = String.Empty;

            ViewTraceSource.TraceInformation("Loading {0} (Id: {1}) of Stack '{2}'", fileType.ToString(), id, stackId);
            int result = OdinWebService.DownloadStackStreamFile(OdinViewSystemOId, DbAliasReference.ItemLabel, CurrentUser, stackId, (int)fileType, id, out fileOutput);
            ViewTraceSource.TraceInformation(" {0} (Id: {1}) of Stack '{2}' loaded", fileType.ToString(), id, stackId);

            // Check the result code, returns 0 if OK, throw exceptions otherwise.
            switch (result)
            {
                case 0:
                    break;
                case -1:
                    throw new InvalidOperationException(SR.ErrorJobIdNotFound);
                case -2:
                    throw new InvalidOperationException(SR.ErrorJobHasNoRendition);
                case -3:
                    throw new InvalidOperationException(SR.ErrorRenditionNotFound(fileOutput));
                case -100:
                    throw new InvalidOperationException(fileOutput);
                default:
                    throw new InvalidOperationException(SR.ErrorUnknown(result, fileOutput));
            }
            return fileOutput;
        }

        #endregion

        #region Properties

        public XpsViewerView XpsView
        {
            get { return (XpsViewerView)base.View; }
        }

        /// <summary>
        /// True once Initialize has stored a non-empty file name.
        /// </summary>
        public bool IsInitialized
        {
            get { return !String.IsNullOrEmpty(fFileName); }
        }

        #endregion

        #region Command Methods

        /// <summary>
        /// The twelve navigation and go-to handlers below follow one pattern: they act only while
        /// this work item is active and otherwise ignore the command.
        /// </summary>
        [CommandHandler("FirstDoc")]
        public void FirstDocument(object sender, EventArgs e)
        {
            if (IsActive)
            {
                XpsView.FirstDocument();
            }
        }

        [CommandHandler("PreviousDoc")]
        public void PreviousDocument(object sender, EventArgs e)
        {
            if (IsActive)
            {
                XpsView.PreviousDocument();
            }
        }

        [CommandHandler("NextDoc")]
        public void NextDocument(object sender, EventArgs e)
        {
            if (IsActive)
            {
                XpsView.NextDocument();
            }
        }

        [CommandHandler("LastDoc")]
        public void LastDocument(object sender, EventArgs e)
        {
            if (IsActive)
            {
                XpsView.LastDocument();
            }
        }

        [CommandHandler("FirstPage")]
        public void FirstPage(object sender, EventArgs e)
        {
            if (IsActive)
            {
                XpsView.FirstPage();
            }
        }

        [CommandHandler("PreviousPage")]
        public void PreviousPage(object sender, EventArgs e)
        {
            if (IsActive)
            {
                XpsView.PreviousPage();
            }
        }

        [CommandHandler("NextPage")]
        public void NextPage(object sender, EventArgs e)
        {
            if (IsActive)
            {
                XpsView.NextPage();
            }
        }

        [CommandHandler("LastPage")]
        public void LastPage(object sender, EventArgs e)
        {
            if (IsActive)
            {
                XpsView.LastPage();
            }
        }

        [CommandHandler("GoToStreamDocument")]
        public void GoToStreamDocument(object sender, EventArgs e)
        {
            if (IsActive)
            {
                XpsView.GoToStreamDocument();
            }
        }

        [CommandHandler("GoToStreamDocumentId")]
        public void GoToStreamDocumentId(object sender, EventArgs e)
        {
            if (IsActive)
            {
                XpsView.GoToStreamDocumentId();
            }
        }

        [CommandHandler("GoToStreamPage")]
        public void GoToStreamPage(object sender, EventArgs e)
        {
            if (IsActive)
            {
                XpsView.GoToStreamPage();
            }
        }

        /// <summary>
        /// Fills the dialog from the current stream's infos and OMR settings and shows it modally;
        /// the using block disposes it after it closes.
        /// </summary>
        [CommandHandler("ShowStreamInfo")]
        public void ShowStreamInfo(object sender, EventArgs e)
        {
            if (IsActive)
            {
                using (ViewStreamInfoDialog streamInfoDialog = new ViewStreamInfoDialog())
                {
                    streamInfoDialog.Populate(XpsView.XpsViewerControl.CurrentStream.StreamInfos, XpsView.XpsViewerControl.CurrentStream.Stream.OmrSettings);
                    streamInfoDialog.ShowDialog();
                }
            }
        }

        #endregion
    }
}
