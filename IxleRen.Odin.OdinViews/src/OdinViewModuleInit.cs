using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Reflection;
using IxleRen.Common.Utils;

using Divelements.SandRibbon;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.ObjectBuilder;
using IxleRen.Common.Resources;
using IxleRen.Common.Types;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.OdinViews.WorkItems;
using IxleRen.Repository.Types;
using IxleRen.Security.Types;
using IxleRen.Common.SystemFramework;
using IxleRen.Studio.Common;
using IxleRen.Studio.Common.CAB;

namespace IxleRen.Odin.OdinViews
{
    /// <summary>
    /// Module initializer
    /// </summary>
    public partial class OdinViewModuleInit : IxleRenModuleInit
    {
        #region Declarations
        private string fRibbonTabId;
        private RibbonChunk fStackEditChunk;
        private RibbonChunk fStackEditViewChunk;
        private RibbonChunk fOdinViewChunk;
        private RibbonChunk fXpsViewerStreamChunk;
        private RibbonChunk fXpsViewerDocumentChunk;
        private Button fSaveButtonStackEdit;
        private Button fStackEditUpdateView;
        private Button fUpdateView;
        private Button fGotoPrev;
        private Button fGotoNext;
        private Button fDisplayInfo;
        private ComboBox fConditionOptions;
        private Button fChangeConditions;
        private Button fXpsViewerPageButtonFirst;
        private Button fXpsViewerPageButtonPrevious;
        private Button fXpsViewerPageButtonNext;
        private Button fXpsViewerPageButtonLast;
        private Label fXpsViewerPageLabel;
        private Button fXpsViewerDocButtonFirst;
        private Button fXpsViewerDocButtonPrevious;
        private Button fXpsViewerDocButtonNext;
        private Button fXpsViewerDocButtonLast;
        private Label fXpsViewerDocLabel;
        private Button fXpsViewerStreamGoToButton;
        private Button fXpsViewStreamInfoButton;
        private Popup ViewSelectorPopup;
        public RuntimeDatabaseVersion DatabaseVersion { get; private set; }

        /// <summary>
        /// Keep track of work items opened so that we can use it later to avoid
        /// updating works items when instances are closing.
        /// </summary>
        private Dictionary<Type, int> fOpenedWorkItemCounter;

        /// <summary>
        /// Database alias name that have been opened
        /// </summary>
        private IxleRen.Common.Types.RepositoryReference fDbAliasReference;

        /// <summary>
        /// System OId of the supported repository object for OdinViews when in STUDIO
        /// </summary>
        private string fOdinViewSystemOId;

        /// <summary>
        /// Configuration constant SystemOId for Odin Views from XML
        /// </summary>
        private const string fConst_CfgSystemOid = "odinviewsystemoid";

        /// <summary>
        /// Configuration constant DbAlias for Odin Views from XML
        /// </summary>
        private const string fConst_CfgDbAlias = "odinviewdbalias";
        #endregion

        #region Init

        /// <summary>
        /// Base class constructor, sets the work item type tracked by this module.
        /// </summary>
        /// <param name="workItem">This parameter is injected by CAB as we add it to
        /// the Modules collection in the shell configuration class.</param>
        [InjectionConstructor]
        public OdinViewModuleInit([ServiceDependency] WorkItem workItem)
        {
            // Seeds one counter per view kind that OpenWorkItem<T> can open, since it reads
            // fOpenedWorkItemCounter[typeof(T)] and a missing key would throw
            // KeyNotFoundException. StackEditViewWorkItem and XpsViewerWorkItem have no entry
            // because they are opened by other paths that never count instances.
            fOpenedWorkItemCounter = new Dictionary<Type, int>();
            fOpenedWorkItemCounter.Add(typeof(OpenJobViewWorkItem), 0);
            fOpenedWorkItemCounter.Add(typeof(ProcessViewWorkItem), 0);
            fOpenedWorkItemCounter.Add(typeof(StackViewWorkItem), 0);
            fOpenedWorkItemCounter.Add(typeof(EnvelopeViewWorkItem), 0);
            fOpenedWorkItemCounter.Add(typeof(CorrespondenceViewWorkItem), 0);
            fOpenedWorkItemCounter.Add(typeof(CommunicationViewWorkItem), 0);
            fOpenedWorkItemCounter.Add(typeof(RequestViewWorkItem), 0);
            fOpenedWorkItemCounter.Add(typeof(RequestSummaryViewWorkItem), 0);
            fOdinViewSystemOId = string.Empty;

            // RootWorkItem must be set before anything else uses the service properties below,
            // because each of them resolves its service from RootWorkItem on every access.
            RootWorkItem = workItem;

            // The same context name is later passed to RibbonService when the tab is created, so
            // the tab and the editing context are linked through this string.
            RibbonEditingContext = "ODINVIEWS";
            // WorkItemType is assigned once per work item type that this module opens. Every type
            // later passed to GetWorkItemTypeIndex appears in this list, so any new view kind
            // needs its own assignment here as well.
            WorkItemType = typeof(OpenJobViewWorkItem);
            WorkItemType = typeof(ProcessViewWorkItem);
            WorkItemType = typeof(StackViewWorkItem);
            WorkItemType = typeof(EnvelopeViewWorkItem);
            WorkItemType = typeof(StackEditViewWorkItem);
            WorkItemType = typeof(XpsViewerWorkItem);
            WorkItemType = typeof(CorrespondenceViewWorkItem);
            WorkItemType = typeof(CommunicationViewWorkItem);
            WorkItemType = typeof(RequestViewWorkItem);
            WorkItemType = typeof(RequestSummaryViewWorkItem);
        }

        /// <summary>
        /// Dummy function is needed to get that all functions has some arguments
        /// Just add more CommandHandlers as needed, don't need to implement a function
        /// to just connect actions (CAB magic)
        /// </summary>
        /// <param name="sender">Who wants to send stuff</param>
        /// <param name="e">Event arguments</param>
        [CommandHandler("UpdateView")]
        [CommandHandler("GotoPrev")]
        [CommandHandler("GotoNext")]
        [CommandHandler("DisplayInfo")]
        [CommandHandler("ConditionChanged")]
        [CommandHandler("FirstDoc")]
        [CommandHandler("PreviousDoc")]
        [CommandHandler("NextDoc")]
        [CommandHandler("LastDoc")]
        [CommandHandler("FirstPage")]
        [CommandHandler("PreviousPage")]
        [CommandHandler("NextPage")]
        [CommandHandler("LastPage")]
        [CommandHandler("GoToStreamDocument")]
        [CommandHandler("GoToStreamDocumentId")]
        [CommandHandler("GoToStreamPage")]
        [CommandHandler("ShowStreamInfo")]
        public void DummyCommandHandler(object sender, EventArgs e)
        {
        }

        protected IRepository RepositoryService { get { return RootWorkItem.Services.Get<IRepository>(); } }

        protected IModuleInformation ModuleInformation { get { return RootWorkItem.Services.Get<IModuleInformation>(); } }

        protected IShellApplicationService ShellApplication { get { return RootWorkItem.Services.Get<IShellApplicationService>(); } }

        /// <summary>
        /// Runs when the first work item of this module opens. It builds the tab, the context and
        /// all the chunks, then picks the database alias that every view opened afterwards will
        /// use.
        /// </summary>
        public override void FirstWorkItemOpened()
        {
            // Create main ribbon tab
            fRibbonTabId = RibbonService.AddNewTab(SR.RibbonTabName);

            // Add editing context for the Views ribbon tab
            RibbonService.AddEditingContext(RibbonEditingContext, SR.ContextOdin, Color.LightBlue);

            // Link the Views ribbon tab to the Odin Views editing context so that it appears when opened
            RibbonService.LinkTabToContext(fRibbonTabId, RibbonEditingContext);

            // Create content of RibbonChunks
            CreateRibbonChunks();
            // Sets fDbAliasReference. When it stays null, every open path below closes the newly
            // opened work item instead of setting it up.
            SelectOdinDatabaseAlias();

            // With no alias, DatabaseVersion is left as it was, so it may still hold the value
            // from an earlier session.
            if (fDbAliasReference != null)
            {
                // Set Database version
                DBAccess oDbAccess = DBAccessFactory.CreateConcreteDataAccessObject(DatabaseAlias.CreateFromRepositoryItem(RepositoryService.ReadItemByOId(fDbAliasReference.SystemOId, fDbAliasReference.ItemOId, 0, false)));
                // Reads the version from the same repository item that the opened views receive
                // through DbAliasReference.
                DatabaseVersion = oDbAccess.GetVersion();
            }
        }

        /// <summary>
        /// Creates the Ribbon chunks & buttons
        /// </summary>
        private void CreateRibbonChunks()
        {
            #region Stack Edit View
            // Ribbon chunk for views
            fStackEditViewChunk = CreateRibbonChunk(SR.RibbonChunkTitleView);

            // Button, Update view
            fStackEditUpdateView = new Button();
            // Unlike the other view buttons, this one starts enabled, so the stack edit view can
            // be refreshed as soon as its chunk is shown.
            fStackEditUpdateView.Enabled = true;
            fStackEditUpdateView.Text = SR.TitleUpdate;
            fStackEditUpdateView.TextContentRelation = TextContentRelation.Underneath;
            fStackEditUpdateView.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.DataRefresh);
            fStackEditUpdateView.ToolTip = new SuperToolTip(SR.Update, SR.View, null);
            fStackEditUpdateView.Activate += new EventHandler(stackEditUpdateViewButton_Activate);
            fStackEditViewChunk.Items.Add(fStackEditUpdateView);
            RibbonService.AddChunk(fStackEditViewChunk, fRibbonTabId);
            #endregion
            #region Stack Edit
            fStackEditChunk = CreateRibbonChunk(SR.RibbonChunkTitleEdit);

            // Button, Save
            fSaveButtonStackEdit = new Button();
            // Save starts disabled. Code outside this class is expected to enable it through
            // StackEditSaveButton.
            fSaveButtonStackEdit.Enabled = false;
            fSaveButtonStackEdit.Text = SR.Save;
            fSaveButtonStackEdit.TextContentRelation = TextContentRelation.Underneath;
            fSaveButtonStackEdit.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.Save);
            fSaveButtonStackEdit.ToolTip = new SuperToolTip(SR.Save, SR.View, null);
            fSaveButtonStackEdit.Activate += new EventHandler(saveButton_Activate);

            fStackEditChunk.Items.Add(fSaveButtonStackEdit);
            RibbonService.AddChunk(fStackEditChunk, fRibbonTabId);
            #endregion
            #region Odin View
            // Ribbon chunk for Odin view work item
            fOdinViewChunk = CreateRibbonChunk(SR.RibbonChunkTitleView);

            // Button, Update view
            fUpdateView = new Button();
            // The view controls below all start disabled, and their enabled state is driven from
            // outside through the public properties of this class.
            fUpdateView.Enabled = false;
            fUpdateView.TextContentRelation = TextContentRelation.Underneath;
            fUpdateView.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.DataRefresh);
            fUpdateView.ToolTip = new SuperToolTip(SR.Update, 
                /* No description */ string.Empty);
            fUpdateView.Activate += new EventHandler(UpdateView_Activate);
            fOdinViewChunk.Items.Add(fUpdateView);

            // Separator
            Separator oUpdateViewSeparator = new Separator();
            fOdinViewChunk.Items.Add(oUpdateViewSeparator);

            // Button, goto previous
            fGotoPrev = new Button();
            fGotoPrev.Enabled = false;
            fGotoPrev.TextContentRelation = TextContentRelation.Underneath;
            fGotoPrev.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.DataPrevious);
            fGotoPrev.ToolTip = new SuperToolTip(SR.Previous, 
                /* No description */ string.Empty);
            fGotoPrev.Activate += new EventHandler(GotoPrev_Activate);
            fOdinViewChunk.Items.Add(fGotoPrev);

            // Button, goto next
            fGotoNext = new Button();
            fGotoNext.Enabled = false;
            fGotoNext.TextContentRelation = TextContentRelation.Underneath;
            fGotoNext.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.DataNext);
            fGotoNext.ToolTip = new SuperToolTip(SR.Next, 
                /* No description */ string.Empty);
            fGotoNext.Activate += new EventHandler(GotoNext_Activate);
            fOdinViewChunk.Items.Add(fGotoNext);

            // Separator
            Separator oNavigationSeparator = new Separator();
            fOdinViewChunk.Items.Add(oNavigationSeparator);

            // Combo box, dropdown selecting condition for the view
            fConditionOptions = new ComboBox();
            fConditionOptions.Enabled = false;
            // The sizes are in pixels: a 121 x 25 box that opens a 180 x 250 dropdown list.
            fConditionOptions.DisplaySize = new Size(121, 25);
            fConditionOptions.DropDownSize = new Size(180, 250);
            fConditionOptions.Editable = false;
            // Changes are forwarded as the ConditionChanged command only while Tag is null; see
            // fConditionOptions_SelectedItemChanged.
            fConditionOptions.SelectedItemChanged += new EventHandler(fConditionOptions_SelectedItemChanged);
            fConditionOptions.ToolTip = new SuperToolTip(SR.FilterCombo, 
                /* No description */ string.Empty);
            fOdinViewChunk.Items.Add(fConditionOptions);

            // Button, Change filter intervals
            fChangeConditions = new Button();
            fChangeConditions.Activate += new EventHandler(fChangeConditions_Activate);
            fChangeConditions.Enabled = false;
            fChangeConditions.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.Magnifier);
            fChangeConditions.ToolTip = new SuperToolTip(SR.ChangeFilter);
            fOdinViewChunk.Items.Add(fChangeConditions);

            // Separator
            Separator oFilterSeparator = new Separator();
            fOdinViewChunk.Items.Add(oFilterSeparator);

            // Button, Display Info about the current view
            fDisplayInfo = new Button();
            fDisplayInfo.Enabled = false;
            fDisplayInfo.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.About);
            fDisplayInfo.ToolTip = new SuperToolTip(SR.About, 
                /* No description */ string.Empty);
            fDisplayInfo.Activate += new EventHandler(DisplayInfo_Activate);
            fOdinViewChunk.Items.Add(fDisplayInfo);

            RibbonService.AddChunk(fOdinViewChunk, fRibbonTabId);
            #endregion
            #region Xps Viewer - Stream Controls
            fXpsViewerStreamChunk = CreateRibbonChunk(SR.RibbonChunkTitleViewerStream);

            // Button, Goto first document
            fXpsViewerDocButtonFirst = new Button();
            fXpsViewerDocButtonFirst.Enabled = false;
            fXpsViewerDocButtonFirst.TextContentRelation = TextContentRelation.Underneath;
            fXpsViewerDocButtonFirst.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.NavigateBeginning);
            fXpsViewerDocButtonFirst.ToolTip = new SuperToolTip(SR.ToolTipFirstDoc, 
                /* No description */ string.Empty);
            fXpsViewerDocButtonFirst.Activate += XpsViewerDocButtonFirst_Activate;

            // Button, Goto previous document
            fXpsViewerDocButtonPrevious = new Button();
            fXpsViewerDocButtonPrevious.Enabled = false;
            fXpsViewerDocButtonPrevious.TextContentRelation = TextContentRelation.Underneath;
            fXpsViewerDocButtonPrevious.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.NavigateLeft);
            fXpsViewerDocButtonPrevious.ToolTip = new SuperToolTip(SR.ToolTipPreviousDoc, 
                /* No description */ string.Empty);
            fXpsViewerDocButtonPrevious.Activate += XpsViewerDocButtonPrevious_Activate;

            // Button, Goto next document
            fXpsViewerDocButtonNext = new Button();
            fXpsViewerDocButtonNext.Enabled = false;
            fXpsViewerDocButtonNext.TextContentRelation = TextContentRelation.Underneath;
            fXpsViewerDocButtonNext.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.NavigateRight);
            fXpsViewerDocButtonNext.ToolTip = new SuperToolTip(SR.ToolTipNextDoc, 
                /* No description */ string.Empty);
            fXpsViewerDocButtonNext.Activate += XpsViewerDocButtonNext_Activate;

            // Button, Goto last document
            fXpsViewerDocButtonLast = new Button();
            fXpsViewerDocButtonLast.Enabled = false;
            fXpsViewerDocButtonLast.TextContentRelation = TextContentRelation.Underneath;
            fXpsViewerDocButtonLast.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.NavigateEnd);
            fXpsViewerDocButtonLast.ToolTip = new SuperToolTip(SR.ToolTipLastDoc, 
                /* No description */ string.Empty);
            fXpsViewerDocButtonLast.Activate += XpsViewerDocButtonLast_Activate;

            // Label, Current document
            fXpsViewerDocLabel = new Label();
            // Starts as document 1 of 1 until the viewer reports real values through
            // XpsViewerDocLabel.
            fXpsViewerDocLabel.Text = SR.ToolTipDocumentLabel(1, 1);

            // Menu Item, Goto Doc
            MenuItem docMenuItem = new MenuItem();
            docMenuItem.Text = SR.MenuItemGoToDocNum;
            docMenuItem.Activate += XpsViewerMenuGoToDocumentEventHandler;

            // Menu Item, Goto Doc ID
            MenuItem docIdMenuItem = new MenuItem();
            docIdMenuItem.Text = SR.MenuItemGoToDocId;
            docIdMenuItem.Activate += XpsViewerMenuGoToDocumentIdEventHandler;

            // Menu Item, Goto Page
            MenuItem pageMenuItem = new MenuItem();
            pageMenuItem.Text = SR.MenuItemGoToPage;
            pageMenuItem.Activate += XpsViewerMenuGoToStreamPageEventHandler;

            // Menu to contain the menu items
            Menu containerMenuStream = new Menu();
            containerMenuStream.Items.AddRange(new WidgetBase[] { docMenuItem, docIdMenuItem, pageMenuItem });

            // Popup to contain the menu
            Popup gotoPopup = new Popup();
            // The three go-to actions are reached only through this popup, which is attached to
            // the go-to button as its PopupWidget.
            gotoPopup.Items.AddRange(new WidgetBase[] { containerMenuStream });

            // Button, Goto
            fXpsViewerStreamGoToButton = new Button();
            fXpsViewerStreamGoToButton.ToolTip = new SuperToolTip(SR.ToolTipGoTo, SR.ToolTipGoToDescription, null);
            fXpsViewerStreamGoToButton.TextContentRelation = TextContentRelation.Beside;
            fXpsViewerStreamGoToButton.Text = SR.StreamButtonGoTo;
            fXpsViewerStreamGoToButton.PopupWidget = gotoPopup;

            // Button, OMR Info
            fXpsViewStreamInfoButton = new Button();
            fXpsViewStreamInfoButton.TextContentRelation = TextContentRelation.Underneath;
            fXpsViewStreamInfoButton.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.About);
            fXpsViewStreamInfoButton.ToolTip = new SuperToolTip(SR.ToolTipStreamInfo, 
                /* No description */ string.Empty);
            fXpsViewStreamInfoButton.Activate += XpsViewStreamInfoButton_Activate;

            // Add buttons to the chunk
            fXpsViewerStreamChunk.Items.Add(fXpsViewerDocButtonFirst);
            fXpsViewerStreamChunk.Items.Add(fXpsViewerDocButtonPrevious);
            fXpsViewerStreamChunk.Items.Add(fXpsViewerDocLabel);
            fXpsViewerStreamChunk.Items.Add(fXpsViewerDocButtonNext);
            fXpsViewerStreamChunk.Items.Add(fXpsViewerDocButtonLast);
            fXpsViewerStreamChunk.Items.Add(new Separator());
            // The XpsViewerStreamGoToButton property returns the same instance as
            // fXpsViewerStreamGoToButton.
            fXpsViewerStreamChunk.Items.Add(XpsViewerStreamGoToButton);
            fXpsViewerStreamChunk.Items.Add(new Separator());
            fXpsViewerStreamChunk.Items.Add(fXpsViewStreamInfoButton);

            // Add the chunk to the ribbon tab
            RibbonService.AddChunk(fXpsViewerStreamChunk, fRibbonTabId);
            #endregion
            #region Xps Viewer - Document Controls
            fXpsViewerDocumentChunk = CreateRibbonChunk(SR.RibbonChunkTitleViewerDocument);

            // Button, Goto first page
            fXpsViewerPageButtonFirst = new Button();
            fXpsViewerPageButtonFirst.Enabled = false;
            fXpsViewerPageButtonFirst.TextContentRelation = TextContentRelation.Underneath;
            fXpsViewerPageButtonFirst.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.NavigateBeginning);
            fXpsViewerPageButtonFirst.ToolTip = new SuperToolTip(SR.ToolTipFirstPage, 
                /* No description */ string.Empty);
            fXpsViewerPageButtonFirst.Activate += XpsViewerPageButtonFirst_Activate;

            // Button, Goto previous page
            fXpsViewerPageButtonPrevious = new Button();
            fXpsViewerPageButtonPrevious.Enabled = false;
            fXpsViewerPageButtonPrevious.TextContentRelation = TextContentRelation.Underneath;
            fXpsViewerPageButtonPrevious.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.NavigateLeft);
            fXpsViewerPageButtonPrevious.ToolTip = new SuperToolTip(SR.ToolTipPreviousPage, 
                /* No description */ string.Empty);
            fXpsViewerPageButtonPrevious.Activate += XpsViewerPageButtonPrevious_Activate;

            // Button, Goto next page
            fXpsViewerPageButtonNext = new Button();
            fXpsViewerPageButtonNext.Enabled = false;
            fXpsViewerPageButtonNext.TextContentRelation = TextContentRelation.Underneath;
            fXpsViewerPageButtonNext.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.NavigateRight);
            fXpsViewerPageButtonNext.ToolTip = new SuperToolTip(SR.ToolTipNextPage, 
                /* No description */ string.Empty);
            fXpsViewerPageButtonNext.Activate += XpsViewerPageButtonNext_Activate;

            // Button, Goto last page
            fXpsViewerPageButtonLast = new Button();
            fXpsViewerPageButtonLast.Enabled = false;
            fXpsViewerPageButtonLast.TextContentRelation = TextContentRelation.Underneath;
            fXpsViewerPageButtonLast.Image = GlobalImageList.GetImage(ImageListType.Small, ImageConstants.NavigateEnd);
            fXpsViewerPageButtonLast.ToolTip = new SuperToolTip(SR.ToolTipLastPage, 
                /* No description */ string.Empty);
            fXpsViewerPageButtonLast.Activate += XpsViewerPageButtonLast_Activate;

            // Label, Page count in current XPS document
            fXpsViewerPageLabel = new Label();
            // Starts as page 1 of 1 until the viewer updates the label through XpsViewerPageLabel.
            fXpsViewerPageLabel.Text = SR.ToolTipPageLabel(1, 1);

            // Add buttons to the chunk
            fXpsViewerDocumentChunk.Items.Add(fXpsViewerPageButtonFirst);
            fXpsViewerDocumentChunk.Items.Add(fXpsViewerPageButtonPrevious);
            fXpsViewerDocumentChunk.Items.Add(fXpsViewerPageLabel);
            fXpsViewerDocumentChunk.Items.Add(fXpsViewerPageButtonNext);
            fXpsViewerDocumentChunk.Items.Add(fXpsViewerPageButtonLast);

            // Add the chunk to the ribbon tab
            RibbonService.AddChunk(fXpsViewerDocumentChunk, fRibbonTabId);
            #endregion
        }
        /// <summary>
        /// Button OMR Info click handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void XpsViewStreamInfoButton_Activate(object sender, EventArgs e)
        {
            // Each ribbon handler only runs a named command on RootWorkItem. The actual behaviour
            // lives in whichever handler the active work item registers for that name.
            RootWorkItem.Commands["ShowStreamInfo"].Execute();
        }
        /// <summary>
        /// Xps Viewer button Goto StreamPage click handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void XpsViewerMenuGoToStreamPageEventHandler(object sender, EventArgs e)
        {
            RootWorkItem.Commands["GoToStreamPage"].Execute();
        }
        /// <summary>
        /// Xps Viewer button Goto Doc ID click handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void XpsViewerMenuGoToDocumentIdEventHandler(object sender, EventArgs e)
        {
            RootWorkItem.Commands["GoToStreamDocumentId"].Execute();
        }
        /// <summary>
        /// Xps Viewer button Goto Doc Cnt click handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void XpsViewerMenuGoToDocumentEventHandler(object sender, EventArgs e)
        {
            RootWorkItem.Commands["GoToStreamDocument"].Execute();
        }
        /// <summary>
        /// Xps Viewer button LastPage click handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void XpsViewerPageButtonLast_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["LastPage"].Execute();
        }
        /// <summary>
        /// Xps Viewer button NextPage click handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void XpsViewerPageButtonNext_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["NextPage"].Execute();
        }
        /// <summary>
        /// Xps Viewer button PreviousPage click handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void XpsViewerPageButtonPrevious_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["PreviousPage"].Execute();
        }
        /// <summary>
        /// Xps Viewer button FirstPage click handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void XpsViewerPageButtonFirst_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["FirstPage"].Execute();
        }
        /// <summary>
        /// Xps Viewer button LastDoc click handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void XpsViewerDocButtonLast_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["LastDoc"].Execute();
        }
        /// <summary>
        /// Xps Viewer button NextDoc click handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void XpsViewerDocButtonNext_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["NextDoc"].Execute();
        }
        /// <summary>
        /// Xps Viewer button PreviousDoc click handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void XpsViewerDocButtonPrevious_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["PreviousDoc"].Execute();
        }
        /// <summary>
        /// Xps Viewer button FirstDoc click handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void XpsViewerDocButtonFirst_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["FirstDoc"].Execute();
        }
        /// <summary>
        /// Change condition event handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void fChangeConditions_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["ConditionChanged"].Execute();
        }
        /// <summary>
        /// ComboBox condition changed event handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void fConditionOptions_SelectedItemChanged(object sender, EventArgs e)
        {
            // This check was performed due to a bug in SandRibbon, where the first occurance of the index of the items in the combo box changes
            if (fConditionOptions.Tag == null)
            {
                // Any non-null Tag suppresses the command, so code that refills the combo box can
                // set Tag first to avoid firing ConditionChanged for changes that the user did not
                // make.
                RootWorkItem.Commands["ConditionChanged"].Execute();
            }
        }

        /// <summary>
        /// Save button event handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void saveButton_Activate(object sender, EventArgs e)
        {
            // SaveDocument is not one of the names on DummyCommandHandler, unlike the other
            // commands that this class runs.
            RootWorkItem.Commands["SaveDocument"].Execute();
        }

        /// <summary>
        /// HandleStackEditUpdateViewButtonClick button event handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void stackEditUpdateViewButton_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["UpdateView"].Execute();
        }
        /// <summary>
        /// Update View button event handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void UpdateView_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["UpdateView"].Execute();
        }
        /// <summary>
        /// Previous button event handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void GotoPrev_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["GotoPrev"].Execute();
        }
        /// <summary>
        /// Next button event handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void GotoNext_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["GotoNext"].Execute();
        }
        /// <summary>
        /// The DisplayInfo button event handler
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void DisplayInfo_Activate(object sender, EventArgs e)
        {
            RootWorkItem.Commands["DisplayInfo"].Execute();
        }

        /// <summary>
        /// The save button on the stack edit widget
        /// </summary>
        public Button StackEditSaveButton
        {
            get { return fSaveButtonStackEdit; }
        }

        /// <summary>
        /// The update button - for all views
        /// </summary>
        public Button UpdateViewButton
        {
            get { return fUpdateView; }
        }

        /// <summary>
        /// The gotoprev button
        /// </summary>
        public Button GotoPrevButton
        {
            get { return fGotoPrev; }
        }

        /// <summary>
        /// The gotonext button
        /// </summary>
        public Button GotoNextButton
        {
            get { return fGotoNext; }
        }
        /// <summary>
        /// The DisplayInfo button
        /// </summary>
        public Button DisplayInfoButton
        {
            get { return fDisplayInfo; }
        }
        /// <summary>
        /// The ChangeConditions button
        /// </summary>
        public Button ChangeConditions
        {
            get { return fChangeConditions; }
        }
        /// <summary>
        /// The ConditionOptions combo box
        /// </summary>
        public ComboBox ConditionOptions
        {
            get { return fConditionOptions; }
        }
        /// <summary>
        /// The XpsViewerDocButtonFirst button
        /// </summary>
        public Button XpsViewerDocButtonFirst
        {
            get { return fXpsViewerDocButtonFirst; }
        }
        /// <summary>
        /// The XpsViewerDocButtonPrevious button
        /// </summary>
        public Button XpsViewerDocButtonPrevious
        {
            get { return fXpsViewerDocButtonPrevious; }
        }
        /// <summary>
        /// The XpsViewerDocButtonNext button
        /// </summary>
        public Button XpsViewerDocButtonNext
        {
            get { return fXpsViewerDocButtonNext; }
        }
        /// <summary>
        /// The XpsViewerDocButtonLast button
        /// </summary>
        public Button XpsViewerDocButtonLast
        {
            get { return fXpsViewerDocButtonLast; }
        }
        /// <summary>
        /// The XpsViewerDocLabel label
        /// </summary>
        public Label XpsViewerDocLabel
        {
            get { return fXpsViewerDocLabel; }
        }
        /// <summary>
        /// The XpsViewerPageButtonFirst button
        /// </summary>
        public Button XpsViewerPageButtonFirst
        {
            get { return fXpsViewerPageButtonFirst; }
        }
        /// <summary>
        /// The XpsViewerPageButtonPrevious button
        /// </summary>
        public Button XpsViewerPageButtonPrevious
        {
            get { return fXpsViewerPageButtonPrevious; }
        }
        /// <summary>
        /// The XpsViewerPageButtonNext button
        /// </summary>
        public Button XpsViewerPageButtonNext
        {
            get { return fXpsViewerPageButtonNext; }
        }
        /// <summary>
        /// The XpsViewerPageButtonLast button
        /// </summary>
        public Button XpsViewerPageButtonLast
        {
            get { return fXpsViewerPageButtonLast; }
        }
        /// <summary>
        /// The XpsViewerPageLabel label
        /// </summary>
        public Label XpsViewerPageLabel
        {
            get { return fXpsViewerPageLabel; }
        }
        /// <summary>
        /// The XpsViewerStreamGoToButton button
        /// </summary>
        public Button XpsViewerStreamGoToButton
        {
            get { return fXpsViewerStreamGoToButton; }
        }
        /// <summary>
        /// The XpsViewerStreamChunk
        /// </summary>
        public RibbonChunk XpsViewerStreamChunk
        {
            get { return fXpsViewerStreamChunk; }
        }
        /// <summary>
        /// The XpsViewerStreamInfoButton button
        /// </summary>
        public Button XpsViewerStreamInfoButton
        {
            get { return fXpsViewStreamInfoButton; }
        }

        /// <summary>
        /// System OId of the supported repository object for OdinViews
        /// </summary>
        public string OdinViewSystemOId
        {
            // Outside studio mode the id is read from configuration on first use and cached. In
            // studio mode the property returns whatever was last set, which is an empty string
            // until a value is assigned.
            get
            {
                if (!ShellApplication.IsCalvetroStudio)
                {
                    if (string.IsNullOrEmpty(fOdinViewSystemOId))
                    {
                        // Key "odinviewsystemoid" in the application settings.
                        fOdinViewSystemOId = IxleRenConfigurationManager.AppSettings[OdinViewModuleInit.fConst_CfgSystemOid];

                        if (string.IsNullOrEmpty(fOdinViewSystemOId))
                        {
                            // A missing or empty setting fails at first use, not at load time.
                            throw new ConfigurationErrorsException(SR.OdinViewSystemOIdNotConfigured);
                        }
                    }
                }

                return fOdinViewSystemOId;
            }

            set
            {
                // Assigning null or an empty string outside studio mode makes the next get read
                // the configuration again.
                fOdinViewSystemOId = value;
            }
        }
        #endregion

        #region Generic Views Stuff

        /// <summary>
        /// Invoked when the last work item is closed.
        /// Removes the views ribbon tab.
        /// </summary>
        public override void LastWorkItemClosed()
        {
            // Remove tab
            RibbonService.RemoveTab(fRibbonTabId);

            // Cleared so that the next FirstWorkItemOpened selects the alias again rather than
            // reusing the one from the closed session.
            fDbAliasReference = null;
        }

        public override void LastWorkItemOfTypeClosed(Type workItemType, IDocumentWorkItem workItem)
        {
            // The indexer assignment below also creates an entry for a type that was never seeded,
            // for example StackEditViewWorkItem, rather than throwing.
            base.LastWorkItemOfTypeClosed(workItemType, workItem);

            // Reset the work item counter for the specific work item type
            fOpenedWorkItemCounter[workItemType] = 0;
        }

        /// <summary>
        /// Module load
        /// </summary>
        public override void Load()
        {
            // Registers this assembly as module information when the module loads, before any work
            // item of this module exists.
            ModuleInformation.Register(Assembly.GetAssembly(this.GetType()));
            CreateLaunchButton();
        }

        /// <summary>
        /// Creates the standalone / Odin View launch button
        /// </summary>
        private void CreateLaunchButton()
        {
            // Process view launch item
            MenuItem oOpenProcessViewItem = new MenuItem();
            // The launch menu and its button are built once at load time, so permission changes
            // made later in the session are not reflected until the module loads again.
            oOpenProcessViewItem.Text = SR.MenuTitleProcessView;
            oOpenProcessViewItem.Activate += OpenProcessViewClickEventHandler;

            // Stack view item
            MenuItem oOpenStackViewItem = new MenuItem();
            oOpenStackViewItem.Text = SR.MenuTitleStackView;
            oOpenStackViewItem.Activate += new EventHandler(OpenStackViewClickEventHandler);

            // Job view item
            MenuItem oOpenJobViewItem = new MenuItem();
            oOpenJobViewItem.Text = SR.MenuTitleOpenJobView;
            oOpenJobViewItem.Activate += OpenJobViewClickEventHandler;

            // Envelope view item
            MenuItem oOpenEnvelopeViewItem = new MenuItem();
            oOpenEnvelopeViewItem.Text = "Envelope";
            oOpenEnvelopeViewItem.Activate += OpenEnvelopeViewClickEventHandler;

            MenuItem oOpenCorrespondenceViewItem = new MenuItem();
            oOpenCorrespondenceViewItem.Text = SR.MenuTitleCorrespondenceView;
            oOpenCorrespondenceViewItem.Activate += OpenCorrespondenceViewClickEventHandler;

            MenuItem oOpenCommunicationViewItem = new MenuItem();
            oOpenCommunicationViewItem.Text = SR.MenuTitleCommunicationView;
            oOpenCommunicationViewItem.Activate += OpenCommunicationViewClickEventHandler;

            MenuItem oOpenRequestViewItem = new MenuItem();
            oOpenRequestViewItem.Text = SR.MenuTitleRequestView;
            oOpenRequestViewItem.Activate += OpenRequestViewClickEventHandler;

            MenuItem oOpenRequestSummaryViewItem = new MenuItem();
            oOpenRequestSummaryViewItem.Text = SR.MenuTitleRequestSummaryView;
            oOpenRequestSummaryViewItem.Activate += OpenRequestSummaryViewClickEventHandler;

            // Menu for special (there can only be one) items
            Menu oSpecialMenu = new Menu();
            // The special menu holds exactly one item and is added first to the popup, and
            // ViewButton_Activate relies on both facts.
            oSpecialMenu.Items.Add(oOpenRequestSummaryViewItem);

            // Menu for categorizing default actions
            Menu oDefaultMenu = new Menu();

            // Add actions to default menu depending on what permissions that has been configured
            List<WidgetBase> itemList = new List<WidgetBase>();
            // Request, correspondence and communication views are always offered, and only the
            // four views below depend on a permission check.
            itemList.Add(oOpenRequestViewItem);
            itemList.Add(oOpenCorrespondenceViewItem);
            itemList.Add(oOpenCommunicationViewItem);
            if (HasViewPermission(CalvetroPermission.MwsViewOpenJob))
            {
                itemList.Add(oOpenJobViewItem);
            }
            if (HasViewPermission(CalvetroPermission.MwsViewProcess))
            {
                itemList.Add(oOpenProcessViewItem);
            }
            if (HasViewPermission(CalvetroPermission.MwsViewOpenEnvelope))
            {
                itemList.Add(oOpenEnvelopeViewItem);
            }
            if (HasViewPermission(CalvetroPermission.MwsViewStack))
            {
                itemList.Add(oOpenStackViewItem);
            }

            oDefaultMenu.Items.AddRange(itemList.ToArray());

            // Popup for selecting nature of view
            ViewSelectorPopup = new Popup();
            ViewSelectorPopup.Items.Add(oSpecialMenu);
            ViewSelectorPopup.Items.Add(oDefaultMenu);

            // Because three items are always added above, the count is at least 3 here.
            if (itemList.Count > 0)
            {
                // Add Odin View launch button
                Button oModuleButton = new Button();
                oModuleButton.Image = GlobalImageList.GetImage(ImageListType.Medium, ImageConstants.OdinView);
                oModuleButton.ToolTip = new SuperToolTip(SR.OdinViewTitle, SR.ModuleDescription, null);
                oModuleButton.TextContentRelation = TextContentRelation.Underneath;
                oModuleButton.Text = SR.OdinViewTitle;
                oModuleButton.PopupWidget = ViewSelectorPopup;
                oModuleButton.Activate += ViewButton_Activate;

                // The launch button goes into the shared administration chunk, not into this
                // module's own tab, so it is visible before any view is open.
                RibbonService.AddWidget(oModuleButton, StudioConstants.AdministrationRibbonChunk);
            }
        }

        /// <summary>
        /// Event handler called when Odin View launch button is clicked
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void ViewButton_Activate(object sender, EventArgs e)
        {
            // Index 0 is the special menu, because it is the first item added to ViewSelectorPopup
            // in CreateLaunchButton.
            Menu oMenu = (Menu)ViewSelectorPopup.Items[0];

            // Open popup menu to let the user select type of view
            // unless there is exactly one special menu item
            if (oMenu.Items.Count == 1)
            {
                oMenu.Items[0].PerformActivate();
            }
            else
            {
                ViewSelectorPopup.ShowParented(false);
            }
        }

        /// <summary>
        /// Has permission to view function
        /// </summary>
        private bool HasViewPermission(CalvetroPermission permission)
        {
            // The check depends on the enum order: only values from ProcessView through JobView
            // count as view permissions, so EnvelopeView and StackView must stay inside that
            // range, and any other value is refused.
            if (permission < CalvetroPermission.MwsViewProcess || permission > CalvetroPermission.MwsViewOpenJob)
            {
                return false;
            }

            // Studio mode grants every view without asking the user's permissions.
            bool bHasPerm = ShellApplication.IsCalvetroStudio;
            if (!bHasPerm)
            {
                bHasPerm = CalvetroSecurityStatics.UserInfo.HasPermission(permission);
            }

            return bHasPerm;
        }

        /// <summary>
        /// Opens the Process View
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void OpenProcessViewClickEventHandler(object sender, EventArgs e)
        {
            // The new Guid makes the key unique, so each click opens a separate instance rather
            // than bringing an existing one to the front. The same applies to the other view
            // handlers.
            ObjectKey = SR.ProcessView + Guid.NewGuid();
            OpenWorkItem<ProcessViewWorkItem>(sender, e);
        }
        /// <summary>
        /// Opens the Stack View
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void OpenStackViewClickEventHandler(object sender, EventArgs e)
        {
            ObjectKey = SR.StackView + Guid.NewGuid();
            OpenWorkItem<StackViewWorkItem>(sender, e);
        }

        /// <summary>
        /// Opens the Job View
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void OpenJobViewClickEventHandler(object sender, EventArgs e)
        {
            ObjectKey = SR.JobViewPrefix + Guid.NewGuid();
            OpenWorkItem<OpenJobViewWorkItem>(sender, e);
        }

        /// <summary>
        /// Opens the Envelope View
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void OpenEnvelopeViewClickEventHandler(object sender, EventArgs e)
        {
            ObjectKey = SR.EnvelopeViewPrefix + Guid.NewGuid();
            OpenWorkItem<EnvelopeViewWorkItem>(sender, e);
        }

        /// <summary>
        /// Opens the Correspondence View
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void OpenCorrespondenceViewClickEventHandler(object sender, EventArgs e)
        {
            ObjectKey = SR.CorrespondenceViewPrefix + Guid.NewGuid();
            OpenWorkItem<CorrespondenceViewWorkItem>(sender, e);
        }

        /// <summary>
        /// Opens the Communication View
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void OpenCommunicationViewClickEventHandler(object sender, EventArgs e)
        {
            ObjectKey = SR.CommunicationViewPrefix + Guid.NewGuid();
            OpenWorkItem<CommunicationViewWorkItem>(sender, e);
        }

        /// <summary>
        /// Opens the Request View
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void OpenRequestViewClickEventHandler(object sender, EventArgs e)
        {
            ObjectKey = SR.RequestViewPrefix + Guid.NewGuid();
            OpenWorkItem<RequestViewWorkItem>(sender, e);
        }

        /// <summary>
        /// Opens the Request Summary View
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void OpenRequestSummaryViewClickEventHandler(object sender, EventArgs e)
        {
            ObjectKey = SR.RequestSummaryViewPrefix + Guid.NewGuid();
            OpenWorkItem<RequestSummaryViewWorkItem>(sender, e);
        }
        /// <summary>
        /// Opens the work item of the kind passed and setups it to current environment.
        /// </summary>
        /// <typeparam name="T">Type of work item to be opened</typeparam>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        private void OpenWorkItem<T>(object sender, EventArgs e) where T : BasicDocumentWorkItem, IOdinViewWorkItem
        {
            // Open is expected to leave an entry in OpenedObjectsService under the ObjectKey. If
            // nothing was opened, the lookup below returns null and no setup happens.
            Open(sender, GetWorkItemTypeIndex(typeof(T)));

            // Initially setup new instance only if they are actually opened.
            if (!string.IsNullOrEmpty(ObjectKey))
            {
                T item = (T)OpenedObjectsService.IsOpen(ObjectKey);
                if (item != null)
                {
                    if (fDbAliasReference == null)
                    {
                        // Without a database alias the view cannot work, so it is closed straight
                        // away; the true passed in the CancelEventArgs is its cancel flag.
                        item.Close(new CancelEventArgs(true));
                    }
                    else
                    {
                        // Increment count
                        int count = (int)fOpenedWorkItemCounter[typeof(T)];
                        // The count only grows while instances of this type stay open. For
                        // example, opening three process views numbers them 1, 2 and 3, and it
                        // returns to 1 only after LastWorkItemOfTypeClosed has reset it to 0.
                        count++;
                        fOpenedWorkItemCounter[typeof(T)] = count;

                        // Let the work item do its stuff
                        item.WorkItemCounter = count;
                        // The alias must be set before UpdateView, because the view reads its data
                        // through it.
                        item.DbAliasReference = fDbAliasReference;
                        item.UpdateView();
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for hooking up stack view widget to the event broker.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [EventSubscription("topic://CalvetroStudio/OdinViews/ShowStack", ThreadOption.UserInterface)]
        public void OnShowStack(object sender, DataEventArgs<StackEditEventArgs> e)
        {
            StackEditEventArgs param = e.Data;
            // Keyed by stack id, so asking again for a stack that is already open finds the
            // existing instance instead of opening a second one.
            ObjectKey = "StackEditView" + param.StackId;

            Open(sender, GetWorkItemTypeIndex(typeof(StackEditViewWorkItem)));

            // Initially setup new instance only if they are actually opened.
            StackEditViewWorkItem wi = (StackEditViewWorkItem)OpenedObjectsService.IsOpen(ObjectKey);
            if (wi != null)
            {
                if (fDbAliasReference == null)
                {
                    wi.Close(new CancelEventArgs(true));
                }
                else
                {
                    // Let the work item do its stuff
                    wi.DbAliasReference = fDbAliasReference;

                    // An existing instance that was already initialized keeps its state, and only
                    // the alias is assigned again.
                    if (!wi.IsInitialized)
                    {
                        wi.Initialize(param);
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for opening the xps viewer.
        /// </summary>
        /// <param name="sender">Control generating the event</param>
        /// <param name="e">Event parameters</param>
        [EventSubscription("topic://CalvetroStudio/OdinViews/ShowXpsViewer", ThreadOption.UserInterface)]
        public void OnShowXpsViewer(object sender, DataEventArgs<XpsViewerEventArgs> e)
        {
            XpsViewerEventArgs param = e.Data;
            // Keyed by file name, so one viewer exists per XPS file.
            ObjectKey = "XpsView" + param.FileName;

            Open(sender, GetWorkItemTypeIndex(typeof(XpsViewerWorkItem)));

            // Initially setup new instance only if they are actually opened.
            XpsViewerWorkItem wi = (XpsViewerWorkItem)OpenedObjectsService.IsOpen(ObjectKey);
            if (wi != null)
            {
                if (fDbAliasReference == null)
                {
                    wi.Close(new CancelEventArgs(true));
                }
                else
                {
                    // Let the workitem do its stuff
                    wi.DbAliasReference = fDbAliasReference;

                    // A new viewer whose Initialize returns false is closed again instead of
                    // staying open and empty.
                    if (!wi.IsInitialized && !wi.Initialize(param))
                    {
                        wi.Close(new CancelEventArgs(true));
                    }
                }
            }
        }

        /// <summary>
        /// Toggle the visibility of the control chunk items. Only one command chunk should be visible in the perspective at a time.
        /// </summary>
        /// <param name="workItemType">Type, specifying the command chunk that should be visible</param>
        public void ToggleControlChunkItemsVisibility(Type workItemType)
        {
            // Set all command chunks invisible
            fStackEditChunk.Visible = false;
            // All chunks are hidden first, so exactly one group is visible when this method
            // returns. The chunks exist only after FirstWorkItemOpened, so calling this earlier
            // fails on null.
            fStackEditViewChunk.Visible = false;
            fOdinViewChunk.Visible = false;
            fXpsViewerStreamChunk.Visible = false;
            fXpsViewerDocumentChunk.Visible = false;

            // The stack edit type is tested before the interface check, so it gets its own chunks
            // even if it implements IOdinViewWorkItem.
            if (workItemType == typeof(StackEditViewWorkItem))
            {
                fStackEditChunk.Visible = true;
                fStackEditViewChunk.Visible = true;
            }
            else if (workItemType.GetInterface("IOdinViewWorkItem") != null)
            {
                fOdinViewChunk.Visible = true;
            }
            else if (workItemType == typeof(XpsViewerWorkItem))
            {
                fXpsViewerStreamChunk.Visible = true;
                fXpsViewerDocumentChunk.Visible = true;
            }
            else
            {
                // Any type outside these three groups is rejected, so a new kind of view must be
                // added to one of the branches.
                throw new InvalidOperationException(SR.ErrorUnknownWorkItemType);
            }
        }

        /// <summary>
        /// Retrieve the category of the module (Archiving, Production, Administration etc)
        /// </summary>
        public override IxleRenCategory IxleRenCategory
        {
            get { return IxleRenCategory.Views; }
        }
        #endregion
    }
}
