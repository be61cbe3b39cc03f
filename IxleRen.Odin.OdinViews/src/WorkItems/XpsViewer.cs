/*
 * Shows an XPS job rendition or a stack stream of documents in a hosted XpsViewerControl, and
 * keeps the shared toolbar in step with where the user is in that content. The isJob flag given to
 * Initialize picks the mode. In either mode, Base64 text comes from the controller, is decoded to
 * bytes and is wrapped for the control. While the user browses, the control raises LoadFile to
 * fetch further files, and these are also downloaded through the controller. UpdateControls runs
 * after loading and on every MasterPageChanged event. It recomputes the enabled state, labels and
 * tooltips of toolbar items owned by OdinViewModuleInit. XpsViewerEventArgs carries the id, mode
 * and file name that start this process.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using IxleRen.Common.Forms;
using IxleRen.Odin.Stream;
using IxleRen.Studio.Common.CAB;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;

using IxleRen.Common.Utils;
using IxleRen.Studio.Common;
using IxleRen.Odin.Xps.Controls;
using IxleRen.Odin.Types;

using SR = IxleRen.Odin.OdinViews.Properties.Resources;
#endregion

namespace IxleRen.Odin.OdinViews.WorkItems
{
    #region XpsViewerView Class

    public class XpsViewerView : CommonStudioView
    {
        #region Fields

        /// <summary>
        /// File name given to Initialize, kept as received.
        /// </summary>
        private string fFileName;
        /// <summary>
        /// Job id or stack id from Initialize; LoadFile uses it later as the stack id for
        /// per-document stream downloads.
        /// </summary>
        private long fId;
        /// <summary>
        /// True for a job rendition, false for a stack stream; ViewingStream returns its negation,
        /// and most stream-only toolbar rules depend on it.
        /// </summary>
        private bool fIsJob;
        /// <summary>
        /// Created on first use by GoToStreamDocumentId and kept for reuse; CleanUpView disposes it
        /// and sets it back to null.
        /// </summary>
        private DocumentSelectForm fDocumentSelectForm;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The hosted viewer, created in InitializeComponent; every navigation call and toolbar
        /// rule reads its state.
        /// </summary>
        private XpsViewerControl xpsViewerControl;

        #endregion
        #region Constructor

        public XpsViewerView()
        {
            Tracer.TraceInformation("Create XpsViewer");
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// cleanup any leftover files that the view will otherwise lock until we quit.
        /// 
        /// it seems the Dispose() method of the XpsViewerView isn't called when closing the XPS viewer
        /// tab.
        /// </summary>
        public void CleanUpView()
        {
            // clean up document select dialog
            if (fDocumentSelectForm != null)
            {
                // Disposing alone would leave a dead form in the field, so the next line clears it
                // and GoToStreamDocumentId then builds a fresh one.
                fDocumentSelectForm.Dispose();
                fDocumentSelectForm = null;
            }

            // clean up viewer control cache files
            this.xpsViewerControl.ClearCache();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Returns true when content was shown. Any exception is traced and shown in a message box,
        /// and false is returned, so callers never see the exception: this covers web-service
        /// result codes that the work item turns into InvalidOperationException, bad Base64 text
        /// and viewer failures.
        /// </summary>
        internal bool Initialize(long id, bool isJob, string fileName)
        {
            Tracer.TraceInformation("Initialize XpsViewer, Id: {0} - FileName: {1}", id, fileName);
            try
            {
                fId = id;
                fIsJob = isJob;
                fFileName = fileName;

                // Set before the download, so the stream chunk visibility already fits the mode if
                // the download throws and UpdateControls is skipped.
                OdinViewModuleInit.XpsViewerStreamChunk.Visible = !fIsJob;
                bool result;
                if (isJob)
                {
                    // The job id goes to the web call as text. The returned Base64 string is
                    // decoded to raw XPS bytes, and invalid text throws a FormatException that the
                    // catch below handles.
                    byte[] xpsData = Convert.FromBase64String(this.XpsViewerController.DownloadJobRenditionFile(id.ToString()));

                    // Ok, we need the job rendition
                    Tracer.TraceInformation("XpsViewer initialize document");
                    result = InitializeDocument(fileName, xpsData);
                }
                else
                {
                    Tracer.TraceInformation("XpsViewer load stream");
                    // Requests the stack file of type Stream, passing 0 as the id argument. Single
                    // documents are fetched later through LoadFile with their own ids.
                    byte[] streamData = Convert.FromBase64String(this.XpsViewerController.DownloadStackStreamFile(id.ToString(), OdinStreamFileType.Stream, 0));

                    result = InitializeStream(fileName, streamData);
                }
                // Must follow Show, because the button states and labels read page and document
                // counts from the content just loaded.
                UpdateControls();
                return result;
            }
            catch (Exception ex)
            {
                Tracer.TraceEvent(TraceEventType.Error, 0, "Error initializing XpsViewer: {0}", ex.Message);
                MessageBox.Show(SR.ErrorShowDocument(ex.Message), SR.TitleXpsViewer, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Sets all eight document and page navigation buttons to the given value, so passing true
        /// enables them and false disables them.
        /// </summary>
        private void DisableControls(bool enabled)
        {
            OdinViewModuleInit.XpsViewerDocButtonFirst.Enabled = enabled;
            OdinViewModuleInit.XpsViewerDocButtonLast.Enabled = enabled;
            OdinViewModuleInit.XpsViewerDocButtonNext.Enabled = enabled;
            OdinViewModuleInit.XpsViewerDocButtonPrevious.Enabled = enabled;
            OdinViewModuleInit.XpsViewerPageButtonFirst.Enabled = enabled;
            OdinViewModuleInit.XpsViewerPageButtonLast.Enabled = enabled;
            OdinViewModuleInit.XpsViewerPageButtonNext.Enabled = enabled;
            OdinViewModuleInit.XpsViewerPageButtonPrevious.Enabled = enabled;
        }

        /// <summary>
        /// Recomputes every toolbar item from the control's current position. The initial load,
        /// each MasterPageChanged event and the work item (when its menu items become visible) all
        /// call it. In job mode the stream buttons are hidden or disabled.
        /// </summary>
        public void UpdateControls()
        {
            // Stream buttons
            OdinViewModuleInit.XpsViewerStreamChunk.Visible = ViewingStream;
            OdinViewModuleInit.XpsViewerStreamGoToButton.Enabled = ViewingStream;
            OdinViewModuleInit.XpsViewerStreamInfoButton.Enabled = ViewingStream;

            // Document buttons
            OdinViewModuleInit.XpsViewerDocButtonFirst.Enabled = ViewingStream &&
                xpsViewerControl.CurrentDocumentNumber > 1 &
                xpsViewerControl.CurrentDocumentNumber != 1 &
                xpsViewerControl.DocumentCount > 1;
            // Enabled only in stream mode, with more than one document and the current one not the
            // last; for example, document 5 of 5 disables it and document 3 of 5 enables it. The
            // First rule above follows the same pattern, requiring a current document number above
            // 1.
            OdinViewModuleInit.XpsViewerDocButtonLast.Enabled = ViewingStream &&
                xpsViewerControl.CurrentDocumentNumber < xpsViewerControl.DocumentCount &
                xpsViewerControl.DocumentCount > 1;
            // Next and Previous document take the control's own flags and, unlike First and Last,
            // are not tied to stream mode.
            OdinViewModuleInit.XpsViewerDocButtonNext.Enabled = xpsViewerControl.CanGoToNextDocument;
            OdinViewModuleInit.XpsViewerDocButtonPrevious.Enabled = xpsViewerControl.CanGoToPreviousDocument;

            // Page buttons
            OdinViewModuleInit.XpsViewerPageButtonNext.Enabled = xpsViewerControl.PageCount > 1 & xpsViewerControl.CanGoToNextPage;
            // Page Next and Previous also need more than one page, so a one-page document disables
            // both whatever the control reports.
            OdinViewModuleInit.XpsViewerPageButtonPrevious.Enabled = xpsViewerControl.PageCount > 1 & xpsViewerControl.CanGoToPreviousPage;
            OdinViewModuleInit.XpsViewerPageButtonFirst.Enabled =
                xpsViewerControl.PageCount > 1 &
                xpsViewerControl.CurrentPageNumber != 1;
            // Reads back the Next button's enabled state, which is assigned a few lines earlier,
            // so that assignment must stay ahead of this one.
            OdinViewModuleInit.XpsViewerPageButtonLast.Enabled =
                xpsViewerControl.PageCount > 1 &
                xpsViewerControl.CurrentPageNumber != xpsViewerControl.PageCount
                & OdinViewModuleInit.XpsViewerPageButtonNext.Enabled;

            // Document label
            OdinViewModuleInit.XpsViewerDocLabel.Text = SR.DocLabel(xpsViewerControl.CurrentDocumentNumber, xpsViewerControl.DocumentCount);

            // Page label 
            if (xpsViewerControl.Viewer.PageViews.Count > 1)
            {
                // Several pages are on screen, so the label shows a range: the last visible page
                // is the current page plus the number of page views minus one. For example, page 4
                // with two views shows 4 to 5 of the page count; in stream mode the same range is
                // also given in stream page numbers.
                if (ViewingStream)
                {
                    OdinViewModuleInit.XpsViewerPageLabel.Text = SR.PageLabelStreamMulti(
                        xpsViewerControl.CurrentPageNumber, xpsViewerControl.CurrentPageNumber + xpsViewerControl.Viewer.PageViews.Count - 1,
                        xpsViewerControl.PageCount,
                        xpsViewerControl.CurrentStreamPageNumber, xpsViewerControl.CurrentStreamPageNumber + xpsViewerControl.Viewer.PageViews.Count - 1,
                        xpsViewerControl.StreamPageCount);
                }
                else
                {
                    OdinViewModuleInit.XpsViewerPageLabel.Text = SR.PageLabelMulti(
                        xpsViewerControl.CurrentPageNumber, xpsViewerControl.CurrentPageNumber + xpsViewerControl.Viewer.PageViews.Count - 1,
                        xpsViewerControl.PageCount);
                }
            }
            else
            {
                // One page is visible, so only single page numbers appear, with stream numbering
                // added in stream mode.
                if (ViewingStream)
                {
                    OdinViewModuleInit.XpsViewerPageLabel.Text = SR.PageLabelStream(xpsViewerControl.CurrentPageNumber, xpsViewerControl.PageCount,
                                                                                                     xpsViewerControl.CurrentStreamPageNumber, xpsViewerControl.StreamPageCount);
                }
                else
                {
                    OdinViewModuleInit.XpsViewerPageLabel.Text = SR.PageLabel(xpsViewerControl.CurrentPageNumber, xpsViewerControl.PageCount);
                }
            }


            // With one page across, the plain tooltips are used; otherwise the count goes into the
            // text. For example, MaxPagesAcross of 2 gives the tooltips for moving two pages at
            // once.
            OdinViewModuleInit.XpsViewerPageButtonNext.ToolTip.FeatureName = xpsViewerControl.Viewer.MaxPagesAcross == 1 ? SR.ToolTipNextPage : SR.ToolTipNextPages(xpsViewerControl.Viewer.MaxPagesAcross);
            OdinViewModuleInit.XpsViewerPageButtonPrevious.ToolTip.FeatureName = xpsViewerControl.Viewer.MaxPagesAcross == 1 ? SR.ToolTipPreviousPage : SR.ToolTipPreviousPages(xpsViewerControl.Viewer.MaxPagesAcross);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Wraps the stream bytes for the control and reports success only if the control has a
        /// current document after Show.
        /// </summary>
        private bool InitializeStream(string fileName, byte[] streamBytes)
        {
            Tracer.TraceInformation("XpsViewer initialize stream");
            XpsViewerStream xpsViewerStream = new XpsViewerStream(fileName, streamBytes);

            xpsViewerControl.Show(xpsViewerStream);
            return xpsViewerStream != null && xpsViewerControl.CurrentDocument != null;
        }

        /// <summary>
        /// Wraps the rendition bytes as a single document and shows it; failures come back as
        /// exceptions, which Initialize catches.
        /// </summary>
        private bool InitializeDocument(string fileName, byte[] xpsBytes)
        {
            Tracer.TraceInformation("XpsViewer load job");
            XpsViewerDocument xpsViewerDocument = new XpsViewerDocument(fileName, xpsBytes);

            xpsViewerControl.Show(xpsViewerDocument);
            return xpsViewerDocument != null;
        }

        /// <summary>
        /// Serves the control's on-demand requests: it downloads Base64 text for the requested file
        /// type and id and puts the decoded bytes into e.LoadedObject. Rendition requests use e.Id
        /// directly as a job id. Stream and original-document requests use the stored stack id and
        /// parse e.Id as an integer, and a non-numeric id throws FormatException here.
        /// </summary>
        private void xpsViewerControl_LoadFile(object sender, XpsViewerLoadEventArgs e)
        {
            Tracer.TraceInformation("XpsViewer load {0}, Id: {1}", e.FileType, e.Id);

            string fileData = String.Empty;

            switch (e.FileType)
            {
                case XpsViewerFileType.RenditionFile:
                    fileData = XpsViewerController.DownloadJobRenditionFile(e.Id);
                    break;
                case XpsViewerFileType.StreamFile:
                    fileData = XpsViewerController.DownloadStackStreamFile(fId.ToString(), OdinStreamFileType.SingleDocument, Int32.Parse(e.Id));
                    break;
                case XpsViewerFileType.OriginalDocumentFile:
                    fileData = XpsViewerController.DownloadStackStreamFile(fId.ToString(), OdinStreamFileType.OriginalDocument, Int32.Parse(e.Id));
                    break;
            }

            // Reached with an empty string when a file type has no case above, as well as when the
            // download returns nothing; the user is told and LoadedObject is left unset.
            if (String.IsNullOrEmpty(fileData))
            {
                MessageBox.Show(SR.ErrorLoadRendtionDocImage);
                return;
            }

            e.LoadedObject = Convert.FromBase64String(fileData);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Casts the base Controller, which throws InvalidCastException if a controller of another
        /// type is attached.
        /// </summary>
        public XpsViewerController XpsViewerController
        {
            get { return (XpsViewerController)Controller; }
        }
        /// <summary>
        /// Reaches the toolbar owner through the controller's work item; every toolbar update in
        /// this class goes through this chain.
        /// </summary>
        public OdinViewModuleInit OdinViewModuleInit
        {
            get { return XpsViewerController.XpsViewerWorkItem.OdinViewModuleInit; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// These eight methods forward to the control; the work item's command handlers call them
        /// only while that work item is active.
        /// </summary>
        internal void FirstDocument()
        {
            xpsViewerControl.FirstDocument();
        }

        internal void NextDocument()
        {
            xpsViewerControl.NextDocument();
        }

        internal void PreviousDocument()
        {
            xpsViewerControl.PreviousDocument();
        }

        internal void LastDocument()
        {
            xpsViewerControl.LastDocument();
        }

        internal void FirstPage()
        {
            xpsViewerControl.FirstPage();
        }

        internal void PreviousPage()
        {
            xpsViewerControl.PreviousPage();
        }

        internal void NextPage()
        {
            xpsViewerControl.NextPage();
        }

        internal void LastPage()
        {
            xpsViewerControl.LastPage();
        }

        /// <summary>
        /// Prefills the prompt with the current document number and states the stream's document
        /// count. A non-numeric entry, or a number the control rejects, shows the exception message
        /// instead of moving.
        /// </summary>
        internal void GoToStreamDocument()
        {
            string toDocument = xpsViewerControl.CurrentDocumentNumber.ToString();
            if (InputBox.Show(SR.TitleGoTo, SR.QuestionGotoStreamDocument(xpsViewerControl.CurrentStream.DocumentCount), ref toDocument) == DialogResult.OK)
            {
                try
                {
                    int toDocumentCounter = Int32.Parse(toDocument);
                    xpsViewerControl.GoToStreamDocument(toDocumentCounter);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, SR.TitleError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// CurrentDocumentNumber counts from 1 and DocumentIndex from 0, so document 1 maps to
        /// entry 0.
        /// </summary>
        internal void GoToStreamDocumentId()
        {
            // Take the current index as a default value
            OdinStreamDocumentIndex selectedIndex = xpsViewerControl.CurrentStream.Stream.DocumentIndex[xpsViewerControl.CurrentDocumentNumber - 1];

            // The document id selection dialog is created once and reused, so that its layout
            // is kept when the user opens it again.
            if (fDocumentSelectForm == null)
            {
                fDocumentSelectForm = new DocumentSelectForm();
                fDocumentSelectForm.Initialize(xpsViewerControl.CurrentStream.Stream.DocumentIndex, selectedIndex);
            }

            // The current entry is preselected on each opening; on OK, the chosen entry's
            // DocumentCounter is passed to the control.
            if (fDocumentSelectForm.Show(selectedIndex) == DialogResult.OK)
            {
                selectedIndex = fDocumentSelectForm.SelectedIndex;
                xpsViewerControl.GoToStreamDocument(selectedIndex.DocumentCounter);
            }
        }

        /// <summary>
        /// Asks for a page number counted across the whole stream, starting from 1. GoToStreamPage
        /// returns the matching page inside the document it moves to, and pending window messages
        /// are processed before that page is selected.
        /// </summary>
        internal void GoToStreamPage()
        {
            string toPage = "1";
            if (InputBox.Show(SR.TitleGoTo, SR.QuestionGotoStreamPage(xpsViewerControl.CurrentStream.PageCount), ref toPage) == DialogResult.OK)
            {
                try
                {
                    int toStreamPageCounter = Int32.Parse(toPage);

                    int toFirstPageOnDoc = xpsViewerControl.GoToStreamPage(toStreamPageCounter);

                    Application.DoEvents();

                    // Dont know why it dont work with GoToPage. The Viewer does not accept to be last.
                    if (toFirstPageOnDoc == xpsViewerControl.PageCount)
                    {
                        xpsViewerControl.LastPage();
                    }
                    else
                    {
                        xpsViewerControl.GoToPage(toFirstPageOnDoc);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, SR.TitleError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Keeps the toolbar in step with every position change the control reports.
        /// </summary>
        private void xpsViewerControl_MasterPageChanged(object sender, XpsViewerMasterPageChangedEventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// True when a stack stream was loaded, false for a job rendition.
        /// </summary>
        public bool ViewingStream
        {
            get { return !fIsJob; }
        }

        /// <summary>
        /// Exposes the hosted control so the work item can read the current stream for the info
        /// dialog.
        /// </summary>
        public XpsViewerControl XpsViewerControl
        {
            get { return xpsViewerControl; }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container only when called from Dispose and the container exists,
        /// then defers to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides building the control, this wires the LoadFile and MasterPageChanged handlers;
        /// without them, on-demand file loading and toolbar refresh would stop.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(XpsViewerView));
            this.xpsViewerControl = new XpsViewerControl();
            this.SuspendLayout();
            // 
            // xpsViewerControl
            // 
            resources.ApplyResources(this.xpsViewerControl, "xpsViewerControl");
            this.xpsViewerControl.Name = "xpsViewerControl";
            this.xpsViewerControl.MasterPageChanged += new XpsViewerMasterPageChangedEventHandler(this.xpsViewerControl_MasterPageChanged);
            this.xpsViewerControl.LoadFile += new XpsViewerLoadEventHandler(this.xpsViewerControl_LoadFile);
            // 
            // XpsViewerView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.xpsViewerControl);
            this.Name = "XpsViewerView";
            this.ResumeLayout(false);
        }

        #endregion
    }
    #endregion

    #region XpsViewerEventArgs Class
    /// <summary>
    /// Immutable carrier for the id, mode flag and file name that XpsViewerWorkItem.Initialize
    /// hands to the view; the values are set once in the constructor and exposed as read-only
    /// properties.
    /// </summary>
    public class XpsViewerEventArgs
    {
        #region Fields
        private long fId;
        private bool fIsJob;
        private string fFileName;
        #endregion

        #region Constructor
        public XpsViewerEventArgs(long id, bool isJob, string fileName)
        {
            fId = id;
            fIsJob = isJob;
            fFileName = fileName;
        }
        #endregion

        #region Properties
        public long Id
        {
            get { return fId; }
        }
        public bool IsJob
        {
            get { return fIsJob; }
        }
        public string FileName
        {
            get { return fFileName; }
        }

        #endregion
    }
    #endregion
}
