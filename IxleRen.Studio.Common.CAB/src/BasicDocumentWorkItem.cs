/*
 * Defines the document work item contract and its base class, which ties one view to the shell's
 * workspace. A subclass calls VerifyInitializedView to create the controller and view once, and
 * Show then places the view in the workspace. The workspace's activated, closing and closed events
 * are filtered to this view and passed to virtual hooks. Close either goes through the workspace,
 * whose closed event ends in Detach, or detaches directly. Detach unsubscribes, tells the module
 * initializer and terminates the work item.
 */
using System;
using System.ComponentModel;
using IxleRen.Common.Foundation;
using IxleRen.Common.Types;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;

namespace IxleRen.Studio.Common.CAB
{
    /// <summary>
    /// A document opened by a module: a work item that shows one view in the shell's workspace.
    /// </summary>
    public interface IDocumentWorkItem
    {
        IxleRenModuleInit ModuleInit { get; }

        string WindowTitle { get; set; }

        bool IsActive { get; }

        void Close(CancelEventArgs e);
    }

    /// <summary>
    /// Base of the document work items: creates its view and controller, shows the view in the
    /// workspace and follows the workspace's activate/close of that view.
    /// </summary>
    public abstract class BasicDocumentWorkItem : WorkItem, IDocumentWorkItem
    {
        private readonly IWorkspace fWorkspace;
        private string fWindowTitle;

        protected BasicDocumentWorkItem(IWorkspace workspace)
        {
            fWorkspace = workspace;
            // These handlers receive the workspace's events for every smart part, not only this
            // one; Detach removes them again.
            fWorkspace.SmartPartActivated += Workspace_SmartPartActivated;
            fWorkspace.SmartPartClosing += Workspace_SmartPartClosing;
            fWorkspace.SmartPartClosed += Workspace_SmartPartClosed;
        }

        public IxleRenModuleInit ModuleInit { get; internal set; }

        public IWorkspace Workspace
        {
            get { return fWorkspace; }
        }

        public CommonStudioView View { get; private set; }

        public CommonStudioController Controller { get; private set; }

        /// <summary>True while this document's view is the workspace's active one.</summary>
        public bool IsActive
        {
            get { return View != null && fWorkspace.ActiveSmartPart == View; }
        }

        public bool IsModified { get; set; }

        public string WindowTitle
        {
            get { return fWindowTitle; }
            // The field is set here and again in SetWindowTitle, which also passes the title on to
            // the workspace once a view exists.
            set { fWindowTitle = value; SetWindowTitle(value); }
        }

        public void SetWindowTitle(string title)
        {
            // The title is kept even before a view exists, so that a later Show uses it.
            fWindowTitle = title;
            if (View != null)
            {
                fWorkspace.SetTitle(View, title);
            }
        }

        public virtual IPropertyGridObjectsContainer PropertyGridObjectsContainer
        {
            get { return null; }
        }

        /// <summary>Called before the document opens; false keeps it closed.</summary>
        public virtual bool InitialPreOpenCheck(RepositoryReference referenceToOpen, RepositoryItem itemToOpen)
        {
            return true;
        }

        /// <summary>Creates the view and its controller once, and adds both to this work item.</summary>
        protected void VerifyInitializedView<TView, TController>()
            where TView : CommonStudioView, new()
            where TController : CommonStudioController, new()
        {
            if (View != null)
            {
                return;
            }
            TController controller = new TController();
            // The controller gets its work item before the view is given the controller. View is
            // assigned last, and a non-null View makes later calls return at once.
            controller.DocumentWorkItem = this;
            Controller = Items.Add(controller);
            TView view = new TView();
            view.Controller = controller;
            View = Items.Add(view);
        }

        public virtual void Show()
        {
            Show(WindowTitle);
        }

        /// <summary>Shows the view in the workspace; the first time, ViewInitialized follows.</summary>
        public virtual void Show(string title)
        {
            // A title that is already set wins over the argument. Show() passes WindowTitle
            // itself, so only a caller of Show(title) can fill an empty title.
            if (string.IsNullOrEmpty(fWindowTitle))
            {
                fWindowTitle = title;
            }
            // Checked before showing, since showing puts the view among the workspace's smart
            // parts; this makes ViewInitialized run only on the first showing.
            bool first = !fWorkspace.SmartParts.Contains(View);
            fWorkspace.Show(View, fWindowTitle);
            if (first)
            {
                ViewInitialized();
            }
        }

        public virtual void ViewInitialized()
        {
        }

        protected virtual void SetMenuItemsVisibility(bool visible)
        {
        }

        public virtual bool SaveDocument(object sender, EventArgs e)
        {
            return false;
        }

        public virtual void DocumentActivated(object sender, DataEventArgs<object> e)
        {
            SetMenuItemsVisibility(true);
        }

        public virtual void DocumentClosing(object sender, CancelDataEventArgs<object> e)
        {
        }

        public virtual void DocumentClosed(object sender, DataEventArgs<object> e)
        {
            Detach();
        }

        /// <summary>Closes the document; a cancelled CancelEventArgs (as the callers pass) closes it without asking.</summary>
        public void Close(CancelEventArgs e)
        {
            // A shown view is closed through the workspace, whose SmartPartClosed event reaches
            // DocumentClosed and then Detach. A view never shown raises no such event, so Detach
            // is called here. The argument e is not read.
            if (View != null && fWorkspace.SmartParts.Contains(View))
            {
                fWorkspace.Close(View);
            }
            else
            {
                Detach();
            }
        }

        private void Detach()
        {
            fWorkspace.SmartPartActivated -= Workspace_SmartPartActivated;
            fWorkspace.SmartPartClosing -= Workspace_SmartPartClosing;
            fWorkspace.SmartPartClosed -= Workspace_SmartPartClosed;
            if (ModuleInit != null)
            {
                // Lets the module initializer drop this item from its open lists before the work
                // item is terminated.
                ModuleInit.WorkItemClosed(this);
            }
            Terminate();
        }

        private void Workspace_SmartPartActivated(object sender, DataEventArgs<object> e)
        {
            // Only events about this View are passed on, and none arrive while no view exists.
            if (View != null && e.Data == View)
            {
                DocumentActivated(sender, e);
            }
        }

        private void Workspace_SmartPartClosing(object sender, CancelDataEventArgs<object> e)
        {
            if (View != null && e.Data == View)
            {
                DocumentClosing(sender, e);
            }
        }

        private void Workspace_SmartPartClosed(object sender, DataEventArgs<object> e)
        {
            if (View != null && e.Data == View)
            {
                DocumentClosed(sender, e);
            }
        }
    }
}
