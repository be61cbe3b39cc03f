using System;
using System.Collections.Generic;
using System.Linq;
using Divelements.SandRibbon;
using IxleRen.Common.Types;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace IxleRen.Studio.Common.CAB
{
    /// <summary>
    /// Base of a module's initializer: the shell adds it to the root work item and calls Load; it
    /// opens the module's document work items in the shell's workspace, one per object key.
    /// </summary>
    public abstract class IxleRenModuleInit
    {
        private readonly List<Type> fWorkItemTypes = new List<Type>();
        private readonly List<BasicDocumentWorkItem> fOpened = new List<BasicDocumentWorkItem>();

        public WorkItem RootWorkItem { get; set; }

        /// <summary>The ribbon context that the module's tab belongs to.</summary>
        public string RibbonEditingContext { get; set; }

        /// <summary>Each assignment registers one more work item type that Open can create.</summary>
        public Type WorkItemType
        {
            get { return fWorkItemTypes.LastOrDefault(); }
            set { fWorkItemTypes.Add(value); }
        }

        /// <summary>Key of the object that the next Open opens (or activates when already open).</summary>
        public string ObjectKey { get; set; }

        public virtual IxleRenCategory IxleRenCategory
        {
            get { return default(IxleRenCategory); }
        }

        protected RibbonService RibbonService
        {
            get { return RootWorkItem.Services.Get<RibbonService>(true); }
        }

        protected OpenedObjectsService OpenedObjectsService
        {
            get { return RootWorkItem.Services.Get<OpenedObjectsService>(true); }
        }

        public virtual void Load()
        {
        }

        public virtual void FirstWorkItemOpened()
        {
        }

        public virtual void LastWorkItemClosed()
        {
        }

        public virtual void LastWorkItemOfTypeClosed(Type workItemType, IDocumentWorkItem workItem)
        {
        }

        protected RibbonChunk CreateRibbonChunk(string title)
        {
            return new RibbonChunk { Text = title };
        }

        protected int GetWorkItemTypeIndex(Type workItemType)
        {
            return fWorkItemTypes.IndexOf(workItemType);
        }

        /// <summary>
        /// Opens a work item of the registered type for ObjectKey, or activates the one already open
        /// under that key. A work item whose InitialPreOpenCheck fails is not opened.
        /// </summary>
        protected void Open(object sender, int workItemTypeIndex)
        {
            BasicDocumentWorkItem open = OpenedObjectsService.IsOpen(ObjectKey) as BasicDocumentWorkItem;
            if (open != null)
            {
                open.Show();
                return;
            }
            if (fOpened.Count == 0)
            {
                FirstWorkItemOpened();
            }
            IWorkspace workspace = RootWorkItem.Services.Get<IWorkspace>(true);
            BasicDocumentWorkItem workItem = (BasicDocumentWorkItem)Activator.CreateInstance(fWorkItemTypes[workItemTypeIndex], workspace);
            workItem.ModuleInit = this;
            RootWorkItem.WorkItems.Add(workItem);
            if (!workItem.InitialPreOpenCheck(null, null))
            {
                workItem.Terminate();
                if (fOpened.Count == 0)
                {
                    LastWorkItemClosed();
                }
                return;
            }
            fOpened.Add(workItem);
            OpenedObjectsService.Add(ObjectKey, workItem);
            workItem.Show();
        }

        internal void WorkItemClosed(BasicDocumentWorkItem workItem)
        {
            if (!fOpened.Remove(workItem))
            {
                return;
            }
            OpenedObjectsService.Remove(workItem);
            if (!fOpened.Any(w => w.GetType() == workItem.GetType()))
            {
                LastWorkItemOfTypeClosed(workItem.GetType(), workItem);
            }
            if (fOpened.Count == 0)
            {
                LastWorkItemClosed();
            }
        }
    }
}
