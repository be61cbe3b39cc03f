/*
 * Keeps an editable tree of design-time objects built from repository items: it builds the tree,
 * changes it, and hands it to other walkers or to XML. Tree building goes through the walker
 * callbacks Start, OpenObject, CloseObject and Stop. Initialize drives them from a repository
 * item, and InsertTree drives them from clipboard XML. While the tree is built, fItemStack holds
 * the current parent chain. Deleting and moving change the tree in place and set state flags on
 * the objects. DriveStrategyWithDesignTimeObjects and DriveStrategyWithRepositoryItems walk the
 * finished tree and feed a second strategy; CopyTree uses the first of these to produce XML.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
    public class IxleRenDesignTimeHostObject : IxleRenAbstractHostObject,
        IObjectTreeWalkerStrategy<RepositoryItem>, IPropertyGridObjectsContainer
    {
        /// <summary>
        /// Set only while InsertTree runs. It makes Start keep the insert node already pushed on
        /// fItemStack, instead of clearing the stack and pushing null.
        /// </summary>
        bool fDontClearStackAtStart = false;
        RepositoryReference fRepositoryReference;
        /// <summary>
        /// During a build, the top entry is the parent for the next OpenObject. A null entry at the
        /// bottom gives top-level objects no parent.
        /// </summary>
        protected Stack<IxleRenDesignTimeObject> fItemStack;

        public RepositoryReference RepositoryReference
        {
            get { return fRepositoryReference; }
            set { fRepositoryReference = value; }
        }

        public event DesignTimeObjectChangedHandler DesignTimeObjectChanged;
        public event DesignTimeObjectValidateHandler DesignTimeObjectValidate;
        public event DesignTimeObjectConvertHandler DesignTimeObjectConvert;
        public event DropDownListControlHandler OnFillDropDownControl;
        public IEnumerable<IxleRenDesignTimeObject> FilteredObjects(IxleRenDesignTimeObjectState includeState,
            IxleRenDesignTimeObjectState excludeState)
        {
            return ObjectsByState(includeState, excludeState, fObjectDictionary);
        }

        public IEnumerable<IxleRenDesignTimeObject> FilteredObjects(IxleRenAbstractObject calvetroObject,
            IxleRenDesignTimeObjectState includeState, IxleRenDesignTimeObjectState excludeState)
        {
            return ObjectsByState(includeState, excludeState, calvetroObject.Children);
        }

        /// <summary>
        /// Lazy iterator, so the filter runs as the caller enumerates. Example: with State =
        /// New|Moved, include New and exclude Deleted, (New|Moved)&amp;New equals New and
        /// (New|Moved)&amp;Deleted is 0, so the object is yielded. An include of 0 matches every
        /// state.
        /// </summary>
        private IEnumerable<IxleRenDesignTimeObject> ObjectsByState(IxleRenDesignTimeObjectState includeStates, IxleRenDesignTimeObjectState excludeStates, ICollection<IxleRenAbstractObject> objectCollection)
        {
            foreach (IxleRenAbstractObject calvetroObject in objectCollection)
            {
                IxleRenDesignTimeObject designTimeObject = calvetroObject as IxleRenDesignTimeObject;
                IxleRenDesignTimeObjectState state = designTimeObject.State;
                // Every include bit must be set. An object is left out when any of the exclude
                // bits is set.
                if ((state & includeStates) == includeStates && (state & excludeStates) == 0)
                {
                    yield return designTimeObject;
                }
            }
        }

        protected override void Cleanup(bool disposing)
        {
        }

        /// <summary>
        /// Raises DesignTimeObjectChanged only if it has subscribers, passing an empty string and
        /// null after the object.
        /// </summary>
        public void ExecuteChangedEvent(IxleRenDesignTimeObject changedObject)
        {
            if (DesignTimeObjectChanged != null)
                DesignTimeObjectChanged(changedObject, string.Empty, null);
        }

        /// <summary>
        /// Calls SetSaved on every object in fObjectDictionary, whatever its current state.
        /// </summary>
        protected virtual void SetSaved()
        {
            foreach (IxleRenAbstractObject calvetroObject in fObjectDictionary)
                (calvetroObject as IxleRenDesignTimeObject).SetSaved();
        }

        #region Public Methods
        /// <summary>
        /// Passes this host as the walker strategy, so the reader's callbacks below build the tree,
        /// with each object starting in the Saved state.
        /// </summary>
        public void Initialize(RepositoryItem item)
        {
            ObjectTreeNativeReader.Read<RepositoryItem>(item, this);
        }

        /// <summary>
        /// An object flagged New is taken out of the tree at once. Any other object stays in place
        /// and is only marked through SetDeleted, and GetObjectsForGrid then hides objects flagged
        /// Deleted.
        /// </summary>
        private void InternalDeleteObject(IxleRenDesignTimeObject designTimeObject)
        {
            if ((designTimeObject.State & IxleRenDesignTimeObjectState.New) == IxleRenDesignTimeObjectState.New)
            {
                RemoveObject(designTimeObject);
                return;
            }
            designTimeObject.SetDeleted();
        }
        /// <summary>
        /// Deletes depth-first, children before their parent. Children are copied into a list first
        /// because deleting a New child removes it from Children, which would otherwise change the
        /// collection during enumeration.
        /// </summary>
        public void DeleteObject(IxleRenDesignTimeObject designTimeObject)
        {
            List<IxleRenDesignTimeObject> nodesToDelete = new List<IxleRenDesignTimeObject>();
            foreach (IxleRenDesignTimeObject child in designTimeObject.Children)
                nodesToDelete.Add(child);
            foreach (IxleRenDesignTimeObject child in nodesToDelete)
                DeleteObject(child);
            InternalDeleteObject(designTimeObject);
        }
        /// <summary>
        /// Objects loaded from the repository start as Saved and are not read-only.
        /// </summary>
        protected virtual IxleRenDesignTimeObject CreateDesignTimeObject(RepositoryItem item)
        {
            return InternalCreateDesignTimeObject(item, IxleRenDesignTimeObjectState.Saved, false, null);
        }

        protected virtual IxleRenDesignTimeObject CreateDesignTimeObject(RepositoryItem item, string[] invisibleProperties)
        {
            return InternalCreateDesignTimeObject(item, IxleRenDesignTimeObjectState.Saved, false, invisibleProperties);
        }

        /// <summary>
        /// The += lines add each host event's handlers as they are at this moment, because
        /// delegates are immutable. A handler added to the host later does not reach objects that
        /// already exist.
        /// </summary>
        protected IxleRenDesignTimeObject InternalCreateDesignTimeObject(RepositoryItem item,
            IxleRenDesignTimeObjectState state, bool readOnly, string[] invisibleProperties)
        {
            string objectName = item.ObjectName;
            IxleRenDesignTimeObject designTimeObject = new IxleRenDesignTimeObject(item, state, readOnly, invisibleProperties) { ObjectName = objectName, HostObject = this };
            designTimeObject.ChangedEvent += DesignTimeObjectChanged;
            designTimeObject.ValidateEvent += DesignTimeObjectValidate;
            designTimeObject.ConvertEvent += DesignTimeObjectConvert;
            return designTimeObject;
        }

        /// <summary>
        /// Keeps the same parent and re-inserts at newIndex. Removing the object first shifts later
        /// siblings down by one, so a forward move is reduced by one. Example: Position 1 and
        /// newIndex 4 give index 3 after removal. A null newIndex is passed to AddObject unchanged.
        /// </summary>
        public void MoveObject(IxleRenDesignTimeObject obj, int? newIndex)
        {
            IxleRenAbstractObject parent = obj.Parent;

            if (newIndex.HasValue && obj.Position < newIndex)
                newIndex = newIndex - 1;

            RemoveObject(obj);
            AddObject(obj, parent, newIndex);
            obj.SetMoved();
        }

        /// <summary>
        /// The sibling's Position is read after the removal, so it already reflects the shifted
        /// indexes. A null sibling passes a null index, the same index OpenObject uses.
        /// </summary>
        public void MoveObject(IxleRenDesignTimeObject obj, IxleRenAbstractObject newNextSibling)
        {
            IxleRenAbstractObject parent = obj.Parent;

            RemoveObject(obj);
            if (newNextSibling == null)
                AddObject(obj, parent, null);
            else
                AddObject(obj, parent, newNextSibling.Position);
            obj.SetMoved();
        }

        /// <summary>
        /// An empty tree returns before strategy is checked, so a null strategy throws only when a
        /// root exists.
        /// </summary>
        public void DriveStrategyWithDesignTimeObjects(IObjectTreeWalkerStrategy<IxleRenDesignTimeObject> strategy)
        {
            if (RootObject == null)
                return;
            if (strategy == null)
                throw new ArgumentNullException("strategy");
            IxleRenDesignTimeObject designTimeObject = (IxleRenDesignTimeObject)RootObject;
            AbstractORMapper mapper = MapperFactory.GetORMapper(designTimeObject.ObjectType);
            strategy.Start(mapper, designTimeObject);
            // The enumerator raises OnOpenObject and OnCloseObject as it advances. The empty
            // foreach below exists only to drive it through the whole tree.
            CalvetroObjectTreeEnumerator enumerator = new CalvetroObjectTreeEnumerator();
            enumerator.OnOpenObject += delegate(IxleRenAbstractObject calvetroObject)
            {
                designTimeObject = calvetroObject as IxleRenDesignTimeObject;
                mapper = MapperFactory.GetORMapper(designTimeObject.ObjectType);
                strategy.OpenObject(mapper, designTimeObject);
            };
            enumerator.OnCloseObject += delegate(IxleRenAbstractObject calvetroObject)
            {
                designTimeObject = calvetroObject as IxleRenDesignTimeObject;
                strategy.CloseObject(designTimeObject);
            };
            foreach (IxleRenAbstractObject calvetroObject in enumerator.CalvetroObjects(RootObject))
            { }
            strategy.Stop();
        }

        /// <summary>
        /// Same walk as DriveStrategyWithDesignTimeObjects, but it hands over RepositoryItems.
        /// </summary>
        public void DriveStrategyWithRepositoryItems(IObjectTreeWalkerStrategy<RepositoryItem> strategy)
        {
            if (RootObject == null)
                return;
            if (strategy == null)
                throw new ArgumentNullException("strategy");
            RepositoryItem item = ((IxleRenDesignTimeObject)RootObject).RepositoryItem;
            AbstractORMapper mapper = MapperFactory.GetORMapper(item.ObjectType);
            strategy.Start(mapper, item);
            CalvetroObjectTreeEnumerator enumerator = new CalvetroObjectTreeEnumerator();
            enumerator.OnOpenObject += delegate(IxleRenAbstractObject calvetroObject)
            {
                IxleRenDesignTimeObject designTimeObject = calvetroObject as IxleRenDesignTimeObject;
                // Objects flagged New are skipped on both open and close, so each open still has a
                // matching close. Their descendants are still judged by their own flags.
                if ((designTimeObject.State & IxleRenDesignTimeObjectState.New)
                    != IxleRenDesignTimeObjectState.New)
                {
                    item = designTimeObject.RepositoryItem;
                    mapper = MapperFactory.GetORMapper(item.ObjectType);
                    strategy.OpenObject(mapper, item);
                }
            };
            enumerator.OnCloseObject += delegate(IxleRenAbstractObject calvetroObject)
            {
                IxleRenDesignTimeObject designTimeObject = calvetroObject as IxleRenDesignTimeObject;
                if ((designTimeObject.State & IxleRenDesignTimeObjectState.New)
                    != IxleRenDesignTimeObjectState.New)
                    strategy.CloseObject(designTimeObject.RepositoryItem);
            };
            foreach (IxleRenAbstractObject calvetroObject in enumerator.CalvetroObjects(RootObject))
            { }
            strategy.Stop();
        }

        /// <summary>
        /// Returns XML wrapped in a clipboardcopy element in the IxleRen namespace.
        /// </summary>
        public string CopyTree(bool selectedOnly, bool includeRoot)
        {
            IxleRenDesignTimeObject root = RootObject as IxleRenDesignTimeObject;
            bool toggle = root.Selected;
            // The root's Selected flag is cleared during the walk and restored afterwards, so the
            // strategy never treats the root as part of a selection.
            root.Selected = false;
            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb, new XmlWriterSettings()))
            {
                writer.WriteStartElement(ObjectTreeXmlReader.IxleRenNamespacePrefix,
                    "clipboardcopy", ObjectTreeXmlReader.IxleRenNamespace);
                IObjectTreeWalkerStrategy<IxleRenDesignTimeObject> strategy =
                    new DesignTimeObjectTreeToXmlStrategy(writer, selectedOnly, includeRoot);

                DriveStrategyWithDesignTimeObjects(strategy);
                writer.WriteEndElement();
                writer.Close();
            }
            root.Selected = toggle;
            return sb.ToString();
        }

        /// <summary>
        /// Returns the first selected object in RootObject.CalvetroObjects order. If nothing is
        /// selected, or atSelection is false, it returns the root. nodeSelected makes later
        /// selected objects ignored.
        /// </summary>
        private IxleRenDesignTimeObject FindInsertNode(bool atSelection)
        {
            IxleRenDesignTimeObject insertNode = RootObject as IxleRenDesignTimeObject;
            if (atSelection)
            {
                bool nodeSelected = false;
                foreach (IxleRenAbstractObject calvetroObject in RootObject.CalvetroObjects)
                {
                    IxleRenDesignTimeObject child = calvetroObject as IxleRenDesignTimeObject;
                    if (child.Selected && !nodeSelected)
                    {
                        insertNode = child;
                        nodeSelected = true;
                    }
                }
            }
            return insertNode;
        }
        public void InsertTree(bool atSelection, string xml)
        {
            if (string.IsNullOrEmpty(xml))
                throw new ArgumentNullException("xml");
            if (fItemStack == null)
                fItemStack = new Stack<IxleRenDesignTimeObject>();
            // This flag and the pushed node make Start keep the stack, so the first objects read
            // from the XML are attached under the insert node. Stop clears the stack again at the
            // end.
            fDontClearStackAtStart = true;
            fItemStack.Push(FindInsertNode(atSelection));
            IxleRenAbstractObject root = RootObject;
            // RootObject is nulled while the reader runs and is restored in the finally block even
            // if reading fails.
            RootObject = null;
            try
            {
                ObjectTreeXmlReader.ReadFromString(xml, this);
            }
            catch (InvalidOperationException ioe)
            {
                // Only the message is kept; the original exception and its stack trace are not
                // passed on.
                throw new InvalidOperationException(ioe.Message);
            }
            finally
            {
                RootObject = root;
                fDontClearStackAtStart = false;
            }
        }

        /// <summary>
        /// Each entry is a child index at the next level down. Example: [2, 0] selects the first
        /// child of the root's third child. An empty path throws.
        /// </summary>
        public IxleRenAbstractObject FindObjectByPositionPath(List<int> positionPath)
        {
            if (positionPath == null)
            {
                throw new ArgumentNullException("positionPath");
            }
            if (positionPath.Count == 0)
            {
                throw new InvalidDataException(SR.NoObjectToSelect);
            }
            return RecursivelyFindObjectByPositionPath(RootObject, positionPath, 0);
        }

        private IxleRenAbstractObject RecursivelyFindObjectByPositionPath(IxleRenAbstractObject parentObject,
            List<int> positionPath, int pathIndex)
        {
            if (parentObject == null)
            {
                throw new ArgumentNullException("parentObject");
            }
            if (positionPath == null)
            {
                throw new ArgumentNullException("positionPath");
            }
            // A path index past the end throws.
            if (pathIndex >= positionPath.Count)
            {
                throw new InvalidDataException(SR.CannotGoBeyondBoundaries);
            }
            IxleRenAbstractObject foundObject = null;
            int position = positionPath[pathIndex];
            // Each level's index must lie in 0..ChildCount-1, otherwise it throws. The object at
            // the last path entry is returned.
            if (position >= 0 && position < parentObject.ChildCount)
            {
                foundObject = parentObject.Children[position];
                if (pathIndex < positionPath.Count - 1)
                {
                    foundObject = RecursivelyFindObjectByPositionPath(foundObject, positionPath, pathIndex + 1);
                }
            }
            else
            {
                throw new InvalidDataException(SR.CurrentPositionDoesNotMatch);
            }
            return foundObject;
        }

        /// <summary>
        /// In a normal build, the stack is cleared and a null parent marker is pushed. During
        /// InsertTree both steps are skipped, so the pushed insert node stays on top.
        /// </summary>
        public virtual void Start(AbstractMapper mapper, RepositoryItem concreteObject)
        {
            if (fItemStack == null)
                fItemStack = new Stack<IxleRenDesignTimeObject>();
            else if (!fDontClearStackAtStart)
                fItemStack.Clear();
            if (!fDontClearStackAtStart)
                fItemStack.Push(null);
        }

        /// <summary>
        /// Creates the object, attaches it to the parent on top of the stack, then pushes it so
        /// that nested items become its children.
        /// </summary>
        public virtual void OpenObject(AbstractMapper mapper, RepositoryItem concreteObject)
        {
            IxleRenDesignTimeObject parent = fItemStack.Peek();
            IxleRenDesignTimeObject rootNode = CreateDesignTimeObject(concreteObject);
            AddObject(rootNode, parent, null);
            fItemStack.Push(rootNode);
        }

        public virtual void CloseObject(RepositoryItem concreteObject)
        {
            // Pops the object and initializes it. Because of nested open/close order, this happens
            // after all its children were added.
            fItemStack.Pop().Initialize();
        }

        public virtual void Stop()
        {
            // Also drops the null marker or the InsertTree insert node, so the next build starts
            // from an empty stack.
            fItemStack.Clear();
        }

        #endregion

        /// <summary>
        /// Forwards to OnFillDropDownControl when it has subscribers and does nothing otherwise.
        /// </summary>
        public virtual void FillDropDownControl(IxleRenDesignTimeObject designTimeObject, string alias, object listBox)
        {
            if (OnFillDropDownControl != null)
                OnFillDropDownControl(designTimeObject, alias, listBox);
        }

        /// <summary>
        /// Returns all objects in fObjectDictionary that are not flagged Deleted, as an array.
        /// </summary>
        public virtual object[] GetObjectsForGrid()
        {
            List<IxleRenDesignTimeObject> designTimeObjects = new List<IxleRenDesignTimeObject>();
            foreach (IxleRenDesignTimeObject designTimeObject in fObjectDictionary)
                if ((designTimeObject.State & IxleRenDesignTimeObjectState.Deleted)
                    != IxleRenDesignTimeObjectState.Deleted)
                    designTimeObjects.Add(designTimeObject);
            return designTimeObjects.ToArray();
        }
    }
}
