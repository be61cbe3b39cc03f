/*
 * Edits one product definition held as a tree of elements rooted at prodDefObject, and mirrors
 * that tree into a TreeView whose node Tags are the elements themselves. Each structural edit
 * changes the element tree and then calls Changed, which sets the dirty flag, rebuilds the whole
 * view and reselects an element. That reselection raises AfterSelect and so rebuilds the property
 * grid. Lookups for textblocks, forms, views and fields come from the host as TreeNodeCollections:
 * the host's collections are kept for validation, and the trees show clones of them. Saving
 * validates the definition, marks the used data structures in the converter when there is data
 * input XML, writes the XML, and raises FormSaveEvent; closing asks to save only when the
 * definition is dirty, the close is not forced and the editor is not read-only.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ProductDefinitionObjectClass;
using ProductDefinitionObjectConverter;
using RepClientCB;

namespace ProductDefinitionEditorGui
{
    /// <summary>
    /// The editor window of a product definition (content wizard). The definition's elements are
    /// shown as a tree; sections, groups, lists, textblocks and views are added from the lookups
    /// beside it, edited in the property grid and given conditions. Saving, lookups and previews
    /// go to the host through the events.
    /// </summary>
    public class MainProductDefinitionEditorForm : Form
    {
        /// <summary>
        /// PickingProducts opens the editor as a window of its own; EditorControl has it embedded
        /// in a host page.
        /// </summary>
        public enum CallingContext { PickingProducts, EditorControl }

        /// <summary>
        /// pByteArray is the converter's XML; the four lists are semicolon-separated ids built by
        /// CollectUsed, and errorMessage is empty unless the definition is marked InValid after
        /// validation.
        /// </summary>
        public delegate void FormSaveEventHandler(object sender, byte[] pByteArray, string usedFormsList, string usedTextBlocksList, string usedViewsList, string usedFieldsList, string errorMessage);
        public delegate void FormLogEventHandler(object sender, string message);
        public delegate void FormErrorEventHandler(object sender, int errorCode, string errorMessage);
        public delegate TreeNodeCollection GetTextblockCollectionHandler(string language);
        public delegate TreeNodeCollection GetQFormCollectionHandler(string language);
        public delegate TreeNodeCollection GetViewCollectionHandler(string language);
        public delegate TreeNodeCollection GetFieldCollectionHandler(string language);
        /// <summary>
        /// htmlFile goes in with a suggested path inside htmlDir; the host may change or clear it,
        /// and PreviewSelected shows it only if a file exists at the returned path.
        /// </summary>
        public delegate void GetTextblockPreviewHandler(string language, string pResourcesFolder, uint textblock, ref string htmlFile, string htmlDir);
        /// <summary>
        /// Asked the first time a view is selected, and asked again after RefreshLookups clears the
        /// cached list.
        /// </summary>
        public delegate List<string> GetViewFilterCollectionHandler();

        public event FormSaveEventHandler FormSaveEvent;
        public event FormLogEventHandler FormLogEvent;
        public event FormErrorEventHandler FormErrorEvent;
        public event GetTextblockCollectionHandler GetTextblockCollectionEvent;
        public event GetQFormCollectionHandler GetQFormCollectionEvent;
        public event GetViewCollectionHandler GetViewCollectionEvent;
        public event GetFieldCollectionHandler GetFieldCollectionEvent;
        public event GetTextblockPreviewHandler GetTextblockPreviewEvent;
        public event GetViewFilterCollectionHandler GetViewFilterCollectionEvent;

        private const string C_TITLE = "Content Wizard Editor";
        /// <summary>
        /// The error code sent with FormErrorEvent when the converter returns no XML.
        /// </summary>
        private const int ERROR_WRITING = 1;

        private readonly ProductDefinitionObject myProductDefinition;
        private readonly XMLConverter myConverter;
        private readonly string myResourcesFolder;
        private readonly string myLanguage;
        private readonly bool myReadOnly;
        /// <summary>
        /// Set from the isNewProj argument; when true, condition fields come from the converter's
        /// data root and conditions mark structures on save.
        /// </summary>
        private readonly bool myIsDBBProj;
        /// <summary>
        /// Null unless isThereDBB; while null the data input tree stays empty, Save skips the
        /// used-structure marking, and null is what goes to the XML writer.
        /// </summary>
        private readonly byte[] myDataInputXml;
        /// <summary>
        /// These lookup collections are the host's own instances, passed to validation;
        /// RefreshLookups replaces each only when the host returns a new one.
        /// </summary>
        private TreeNodeCollection myTBCollection;
        private TreeNodeCollection myQFormCollection;
        private TreeNodeCollection myViewCollection;
        private TreeNodeCollection myFieldCollection;
        /// <summary>
        /// Null means not fetched yet; ShowProperties fills it lazily.
        /// </summary>
        private List<string> myViewFilters;
        /// <summary>
        /// Set by edits and cleared only by a successful Save; OnFormClosing reads it.
        /// </summary>
        private bool myDirty;
        /// <summary>
        /// Set only by ForceClose, so that OnFormClosing skips the save prompt.
        /// </summary>
        private bool myForced;

        private ToolStrip myToolStrip;
        private TreeView myDefinitionTree;
        private PropertyGrid myPropertyGrid;
        private TreeView myDataInputTree;
        private TreeView myTextblockTree;
        private TreeView myQFormTree;
        private TreeView myViewTree;

        public MainProductDefinitionEditorForm(CallingContext context,
                                               Interface callBackObject,
                                               ProductDefinitionObject productDefinition,
                                               string pResourcesFolder,
                                               string language,
                                               bool readOnly,
                                               string helppath,
                                               TreeNodeCollection tbCollection,
                                               TreeNodeCollection qformCollection,
                                               TreeNodeCollection viewCollection,
                                               TreeNodeCollection fieldCollection,
                                               string cmpvers,
                                               XMLConverter converter,
                                               Rectangle[] editorRects,
                                               bool isNewProj,
                                               bool isThereDBB,
                                               byte[] DataInputXml)
        {
            myProductDefinition = productDefinition;
            myConverter = converter;
            myResourcesFolder = pResourcesFolder;
            myLanguage = language;
            myReadOnly = readOnly;
            myIsDBBProj = isNewProj;
            myDataInputXml = isThereDBB ? DataInputXml : null;
            myTBCollection = tbCollection;
            myQFormCollection = qformCollection;
            myViewCollection = viewCollection;
            myFieldCollection = fieldCollection;

            // Must run after myReadOnly is assigned, because AddButton reads that flag to disable
            // the editing buttons, and before the fills below, which use the trees it creates.
            InitializeComponent();
            Text = C_TITLE + " - " + productDefinition.Name + " (" + productDefinition.Revision + ")" + (readOnly ? " [read only]" : "");
            // An embedded editor must not be top-level to be placed inside the host's control; a
            // separate window takes its position from the first rectangle only when one is given.
            if (context == CallingContext.EditorControl)
            {
                TopLevel = false;
                FormBorderStyle = FormBorderStyle.None;
                Dock = DockStyle.Fill;
            }
            else if ((editorRects != null) && (editorRects.Length > 0))
            {
                StartPosition = FormStartPosition.Manual;
                Bounds = editorRects[0];
            }

            FillLookup(myTextblockTree, tbCollection);
            FillLookup(myQFormTree, qformCollection);
            FillLookup(myViewTree, viewCollection);
            // A definition converted or repaired while loading counts as changed from the start.
            myDirty = productDefinition.prodDefObject.AmChanged;
            // Passing the root as the selection selects the content wizard node, which also fills
            // the property grid.
            RefreshDefinitionTree(productDefinition.prodDefObject);
        }

        #region layout

        /// <summary>
        /// Builds all controls in code. Buttons flagged allowedReadOnly (Preview, Refresh,
        /// Conditions) stay enabled in a read-only editor, and the conditions dialog then opens
        /// read-only. One image list serves every tree.
        /// </summary>
        private void InitializeComponent()
        {
            ImageList images = new ImageList();
            // Blank placeholders: the lookup trees index them by SelectionTypes, the data input
            // tree by 7 (record) and 10 (array), the definition tree by element kind.
            for (int i = 0; i < 12; i++)
            {
                images.Images.Add(new Bitmap(16, 16));
            }

            myToolStrip = new ToolStrip();
            myToolStrip.Name = "toolStrip";
            AddButton("Save", "save", delegate { Save(); }, false);
            AddButton("Preview", "preview", delegate { PreviewSelected(); }, true);
            AddButton("Refresh", "refresh", delegate { RefreshLookups(); }, true);
            myToolStrip.Items.Add(new ToolStripSeparator());
            AddButton("Section", "section", delegate { AddElement(new ElementSection("New section")); }, false);
            AddButton("Group", "group", delegate { AddElement(new ElementGroup("New group")); }, false);
            AddButton("List", "list", delegate { AddList(); }, false);
            AddButton("Textblock", "textblock", delegate { AddTextblock(); }, false);
            AddButton("View", "view", delegate { AddView(); }, false);
            AddButton("Form", "form", delegate { SetQForm(); }, false);
            myToolStrip.Items.Add(new ToolStripSeparator());
            AddButton("Up", "up", delegate { MoveSelected(-1); }, false);
            AddButton("Down", "down", delegate { MoveSelected(1); }, false);
            AddButton("Delete", "delete", delegate { DeleteSelected(); }, false);
            AddButton("Conditions", "conditions", delegate { EditConditions(); }, true);
            AddButton("Repair", "repair", delegate { RepairSelected(); }, false);

            myDefinitionTree = new TreeView();
            myDefinitionTree.Name = "definitionTree";
            myDefinitionTree.Dock = DockStyle.Fill;
            myDefinitionTree.HideSelection = false;
            myDefinitionTree.ImageList = images;
            myDefinitionTree.AfterSelect += delegate { ShowProperties(); };

            myPropertyGrid = new PropertyGrid();
            myPropertyGrid.Name = "propertyGrid";
            myPropertyGrid.Dock = DockStyle.Fill;
            myPropertyGrid.ToolbarVisible = false;
            myPropertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(OnPropertyValueChanged);

            myDataInputTree = NewLookupTree("dataInputTree", images);
            myDataInputTree.BeforeExpand += new TreeViewCancelEventHandler(OnDataInputBeforeExpand);
            myTextblockTree = NewLookupTree("textblockTree", images);
            myQFormTree = NewLookupTree("qformTree", images);
            myViewTree = NewLookupTree("viewTree", images);

            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            AddTab(tabs, "Properties", myPropertyGrid);
            AddTab(tabs, "Data input", myDataInputTree);
            AddTab(tabs, "Textblocks", myTextblockTree);
            AddTab(tabs, "Forms", myQFormTree);
            AddTab(tabs, "Views", myViewTree);

            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(myDefinitionTree);
            split.Panel2.Controls.Add(tabs);

            ClientSize = new Size(900, 600);
            Controls.Add(split);
            Controls.Add(myToolStrip);
            FormClosing += new FormClosingEventHandler(OnFormClosing);
        }

        /// <summary>
        /// The enabled state is fixed when the button is created; nothing updates it later.
        /// </summary>
        private void AddButton(string text, string name, EventHandler action, bool allowedReadOnly)
        {
            ToolStripButton button = new ToolStripButton(text);
            button.Name = name;
            button.Enabled = allowedReadOnly || !myReadOnly;
            button.Click += action;
            myToolStrip.Items.Add(button);
        }

        private static TreeView NewLookupTree(string name, ImageList images)
        {
            TreeView tree = new TreeView();
            tree.Name = name;
            tree.Dock = DockStyle.Fill;
            tree.HideSelection = false;
            tree.ShowNodeToolTips = true;
            tree.ImageList = images;
            return tree;
        }

        private static void AddTab(TabControl tabs, string text, Control control)
        {
            TabPage page = new TabPage(text);
            page.Controls.Add(control);
            tabs.TabPages.Add(page);
        }

        /// <summary>
        /// The converter's collections stay in place for validation; the trees show copies.
        /// </summary>
        private static void FillLookup(TreeView tree, TreeNodeCollection collection)
        {
            // Cleared first so a refresh replaces the nodes instead of adding to them; a null
            // collection leaves the tree empty.
            tree.Nodes.Clear();
            if (collection != null)
            {
                foreach (TreeNode node in collection)
                {
                    // Cloned because a TreeNode can belong to only one collection at a time, and
                    // the host's collection must stay intact for validation.
                    tree.Nodes.Add((TreeNode)node.Clone());
                }
                tree.ExpandAll();
            }
        }

        #endregion layout

        #region public methods

        /// <summary>
        /// Shows the data structure that CollectDataStructure read and ties the definition to it.
        /// </summary>
        public void initializeDataInput(string dataInputName, string dataInputId, ref TreeNodeCollection dataInputCollection)
        {
            // With no data input XML or no collection the tree stays empty and the definition's
            // data input name and id are left unchanged.
            myDataInputTree.Nodes.Clear();
            if ((myDataInputXml == null) || (dataInputCollection == null))
            {
                return;
            }
            // The root has no Tag, so AddList refuses it; only the cloned member nodes beneath it
            // can become lists.
            TreeNode root = new TreeNode(dataInputName, 7, 7);
            foreach (TreeNode node in dataInputCollection)
            {
                root.Nodes.Add((TreeNode)node.Clone());
            }
            myDataInputTree.Nodes.Add(root);
            root.Expand();
            // Ties the definition to the data structure shown, so that this structure is the one
            // written with it.
            myProductDefinition.prodDefObject.DataInputName = dataInputName;
            myProductDefinition.prodDefObject.DataInputId = dataInputId;
        }

        /// <summary>
        /// Closes without asking to save.
        /// </summary>
        public void ForceClose()
        {
            // The flag must be set before Close, since Close raises FormClosing synchronously.
            myForced = true;
            Close();
        }

        #endregion public methods

        #region definition tree

        private ElementBase SelectedElement
        {
            // Null both when nothing is selected and when the selected node's Tag is not an
            // element.
            get { return (myDefinitionTree.SelectedNode == null) ? null : myDefinitionTree.SelectedNode.Tag as ElementBase; }
        }

        /// <summary>
        /// Rebuilds the whole tree from the element tree. If select is null or no longer in the
        /// tree, nothing ends up selected and the grid is cleared. Setting SelectedNode after
        /// EndUpdate raises AfterSelect, which refreshes the property grid.
        /// </summary>
        private void RefreshDefinitionTree(ElementBase select)
        {
            myDefinitionTree.BeginUpdate();
            myDefinitionTree.Nodes.Clear();
            TreeNode selected = AddNode(myDefinitionTree.Nodes, myProductDefinition.prodDefObject, select);
            myDefinitionTree.ExpandAll();
            myDefinitionTree.EndUpdate();
            myDefinitionTree.SelectedNode = selected;
        }

        /// <summary>
        /// Builds nodes depth-first and returns the node whose Tag is select, so the caller can
        /// reselect it; if select occurs more than once, the last match wins.
        /// </summary>
        private TreeNode AddNode(TreeNodeCollection nodes, ElementBase element, ElementBase select)
        {
            TreeNode node = new TreeNode();
            node.Tag = element;
            UpdateNode(node);
            nodes.Add(node);
            TreeNode selected = (element == select) ? node : null;
            if (element.Children != null)
            {
                foreach (ElementBase child in element.Children)
                {
                    TreeNode found = AddNode(node.Nodes, child, select);
                    if (found != null)
                    {
                        selected = found;
                    }
                }
            }
            return selected;
        }

        private static void UpdateNode(TreeNode node)
        {
            ElementBase element = (ElementBase)node.Tag;
            int kind = KindIndex(element);
            string[] kinds = { "Content wizard", "Section", "Group", "List", "Textblock", "View" };
            ElementRepeatingGrp list = element as ElementRepeatingGrp;
            // Lists show their data input display name instead of the element name, and a
            // condition is flagged; for example, a section named Intro with a condition reads
            // "Section: Intro [condition]".
            node.Text = kinds[kind] + ": " + ((list != null) ? list.DataInputDisplayName : element.Name) + (element.UseCondition ? " [condition]" : "");
            node.ImageIndex = node.SelectedImageIndex = kind;
            // Red marks any validation, condition or answer-field error on this element alone; the
            // errors of its children do not colour it.
            node.ForeColor = HasErrors(element) ? Color.Red : SystemColors.WindowText;
        }

        /// <summary>
        /// The index is used both for the label text and for the image index of the node.
        /// </summary>
        private static int KindIndex(ElementBase element)
        {
            if (element is ElementSection) return 1;
            if (element is ElementGroup) return 2;
            if (element is ElementRepeatingGrp) return 3;
            if (element is ElementTBReference) return 4;
            if (element is ElementView) return 5;
            return 0;
        }

        /// <summary>
        /// Groups and lists always report 0 here, so they turn red only through condition or
        /// answer-field errors.
        /// </summary>
        private static int ErrorState(ElementBase element)
        {
            if (element is ElementProductDefinition) return ((ElementProductDefinition)element).ErrorState;
            if (element is ElementSection) return ((ElementSection)element).ErrorState;
            if (element is ElementTBReference) return ((ElementTBReference)element).ErrorState;
            if (element is ElementView) return ((ElementView)element).ErrorState;
            return 0;
        }

        private static bool HasErrors(ElementBase element)
        {
            return (ErrorState(element) != 0) || element.HasConditionErrors() || element.HasAnswerFieldErrors;
        }

        /// <summary>
        /// The common last step of every structural edit: it marks the definition dirty and redraws
        /// the tree with select highlighted.
        /// </summary>
        private void Changed(ElementBase select)
        {
            myDirty = true;
            RefreshDefinitionTree(select);
        }

        private void ShowProperties()
        {
            ElementBase element = SelectedElement;
            // Asked once; a null answer from the host, or no handler, becomes an empty list, so
            // the host is not asked again until RefreshLookups resets the cache.
            if ((element is ElementView) && (myViewFilters == null))
            {
                myViewFilters = (GetViewFilterCollectionEvent != null) ? GetViewFilterCollectionEvent() : null;
                if (myViewFilters == null)
                {
                    myViewFilters = new List<string>();
                }
            }
            // A new wrapper on each selection, so the rows always match the element's kind and the
            // current read-only flag.
            myPropertyGrid.SelectedObject = (element == null) ? null : new ElementProperties(element, myReadOnly, myViewFilters);
        }

        private void OnPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            ElementBase element = SelectedElement;
            // Matched by label, which equals the property name because the wrapper passes no
            // display-name attribute.
            if (e.ChangedItem.Label == "AnswerField")
            {
                // The typed field name is resolved to an id through the converter. For example, a
                // name with no id sets the error, while an empty name clears it whatever the id.
                element.AnswerFieldId = myConverter.getFieldId(element.AnswerField);
                element.HasAnswerFieldErrors = !String.IsNullOrEmpty(element.AnswerField) && String.IsNullOrEmpty(element.AnswerFieldId);
            }
            myDirty = true;
            // Only this node is redrawn, not the whole tree, so the grid and the selection stay as
            // they are.
            UpdateNode(myDefinitionTree.SelectedNode);
        }

        #endregion definition tree

        #region editing

        /// <summary>
        /// Views belong in groups and lists only; textblocks and views hold nothing.
        /// </summary>
        private static bool CanHold(ElementBase parent, ElementBase child)
        {
            // For example, a textblock can go into a section, but a view cannot; nothing can go
            // inside a textblock or a view.
            if ((parent is ElementTBReference) || (parent is ElementView))
            {
                return false;
            }
            return !(child is ElementView) || (parent is ElementGroup) || (parent is ElementRepeatingGrp);
        }

        /// <summary>
        /// Adds the element into the selected one, or after it where the selected one cannot hold
        /// it.
        /// </summary>
        private void AddElement(ElementBase element)
        {
            // With nothing selected, elements go into the root.
            ElementBase target = SelectedElement;
            if (target == null)
            {
                target = myProductDefinition.prodDefObject;
            }
            if (CanHold(target, element))
            {
                target.appendChild(element);
            }
            else if ((target.Parent != null) && CanHold(target.Parent, element))
            {
                // When the selected element cannot hold the new one, it goes directly after it in
                // the same parent; for example, a view added while a textblock inside a group is
                // selected lands right after that textblock.
                target.Parent.insertChild(element, target.Index + 1);
            }
            else
            {
                MessageBox.Show("A view can only be added to a group or a list.", C_TITLE);
                return;
            }
            // The new element becomes the selection, so its properties open at once.
            Changed(element);
        }

        private SelectionObject SelectedLookup(TreeView tree, params SelectionObject.SelectionTypes[] types)
        {
            SelectionObject selection = (tree.SelectedNode == null) ? null : tree.SelectedNode.Tag as SelectionObject;
            // A missing selection and a node of the wrong type give the same message; callers then
            // do nothing.
            if ((selection != null) && (Array.IndexOf(types, selection.SelectionType) >= 0))
            {
                return selection;
            }
            MessageBox.Show("Select an item in the lookup first.", C_TITLE);
            return null;
        }

        private void AddList()
        {
            // Only data input nodes tagged with a member element qualify; the untagged root and
            // the "dummy" placeholders do not.
            ElementRepeatingGrp member = (myDataInputTree.SelectedNode == null) ? null : myDataInputTree.SelectedNode.Tag as ElementRepeatingGrp;
            if (member == null)
            {
                MessageBox.Show("Select a record, array or fieldset array in the data input first.", C_TITLE);
                return;
            }
            ElementRepeatingGrp list = new ElementRepeatingGrp(member.DataInputName, member.DataInputPath, member.DataInputMemberId, member.DataInputMemberType);
            // Copied separately because the constructor does not take it.
            list.DataInputDefinedAs = member.DataInputDefinedAs;
            AddElement(list);
        }

        private void AddTextblock()
        {
            SelectionObject textblock = SelectedLookup(myTextblockTree, SelectionObject.SelectionTypes.Textblock, SelectionObject.SelectionTypes.TextblockRich);
            if (textblock != null)
            {
                ElementTBReference element = new ElementTBReference(textblock.Name);
                element.TextblockReferenceGid = textblock.Gid;
                element.TextblockReferenceId = textblock.Id;
                element.TextblockReferencePath = textblock.Path;
                // Whether the reference is rich follows the lookup item's type, textblock or rich
                // textblock.
                element.Rich = (textblock.SelectionType == SelectionObject.SelectionTypes.TextblockRich);
                AddElement(element);
            }
        }

        private void AddView()
        {
            SelectionObject view = SelectedLookup(myViewTree, SelectionObject.SelectionTypes.View);
            if (view != null)
            {
                ElementView element = new ElementView(view.Name);
                element.ViewGid = view.Gid;
                element.ViewId = view.Id;
                element.ViewPath = view.Path;
                AddElement(element);
            }
        }

        /// <summary>
        /// Gives the selected content wizard or section the form picked in the lookup; "(None)"
        /// clears it.
        /// </summary>
        private void SetQForm()
        {
            ElementBase element = SelectedElement;
            // The element kind is checked before the lookup, so the user learns of a wrong element
            // before being asked for a form.
            if (!(element is ElementProductDefinition) && !(element is ElementSection))
            {
                MessageBox.Show("Only the content wizard and sections have a form.", C_TITLE);
                return;
            }
            SelectionObject qform = SelectedLookup(myQFormTree, SelectionObject.SelectionTypes.QForm);
            if (qform != null)
            {
                ApplyQForm(element, qform);
                Changed(element);
            }
        }

        /// <summary>
        /// Besides copying the form's identity, this clears ErrorState and RepairSuggestion, so the
        /// node is no longer red until validation runs again. Callers ensure that anything other
        /// than a content wizard is a section.
        /// </summary>
        private static void ApplyQForm(ElementBase element, SelectionObject qform)
        {
            ElementProductDefinition definition = element as ElementProductDefinition;
            if (definition != null)
            {
                definition.QForm = qform.Name;
                definition.QFormGid = qform.Gid;
                definition.QFormId = qform.Id;
                definition.QFormPath = qform.Path;
                definition.ErrorState = 0;
                definition.RepairSuggestion = null;
                return;
            }
            ElementSection section = (ElementSection)element;
            section.QForm = qform.Name;
            section.QFormGid = qform.Gid;
            section.QFormId = qform.Id;
            section.QFormPath = qform.Path;
            section.ErrorState = 0;
            section.RepairSuggestion = null;
        }

        private void MoveSelected(int step)
        {
            ElementBase element = SelectedElement;
            // Only the lower bound is checked here; for example, the first child moved by -1 would
            // go to index -1, so nothing happens.
            if ((element != null) && (element.Parent != null) && (element.Index + step >= 0))
            {
                element.Parent.moveChild(element, element.Index + step);
                Changed(element);
            }
        }

        private void DeleteSelected()
        {
            ElementBase element = SelectedElement;
            if ((element != null) && (element.Parent != null))
            {
                ElementBase parent = element.Parent;
                // Removal needs a parent, so the root cannot be deleted; the parent is selected
                // afterwards because the removed element no longer appears in the tree.
                element.remove();
                Changed(parent);
            }
        }

        private void EditConditions()
        {
            ElementBase element = SelectedElement;
            // The content wizard itself takes no conditions.
            if ((element == null) || (element is ElementProductDefinition))
            {
                return;
            }
            using (ConditionsDialog dialog = new ConditionsDialog(element, ConditionFields(), myReadOnly))
            {
                // In a read-only editor an OK from the dialog leaves the definition unchanged.
                if ((dialog.ShowDialog(this) == DialogResult.OK) && !myReadOnly)
                {
                    Changed(element);
                }
            }
        }

        /// <summary>
        /// The status fields a condition can test: those of the data backbone in a data backbone
        /// project, otherwise those of the field lookup.
        /// </summary>
        private List<SelectionObject> ConditionFields()
        {
            List<SelectionObject> result = new List<SelectionObject>();
            if (myIsDBBProj)
            {
                Dictionary<string, string> fields = new Dictionary<string, string>();
                // Keys are dotted paths, split at the last dot: for "Order.Customer.Status",
                // "Status" and "Order.Customer" are passed as the last two constructor arguments,
                // and the value as the third.
                myConverter.getFieldsFromDBRoot(ref fields, true);
                foreach (KeyValuePair<string, string> field in fields)
                {
                    int dot = field.Key.LastIndexOf('.');
                    result.Add(new SelectionObject(SelectionObject.SelectionTypes.Field, "", field.Value, field.Key.Substring(dot + 1), field.Key.Substring(0, dot)));
                }
            }
            else
            {
                CollectFields(myFieldCollection, result);
            }
            return result;
        }

        /// <summary>
        /// Walks every level depth-first; nodes that are not fields are still searched for fields
        /// below them.
        /// </summary>
        private static void CollectFields(TreeNodeCollection nodes, List<SelectionObject> result)
        {
            if (nodes != null)
            {
                foreach (TreeNode node in nodes)
                {
                    SelectionObject field = node.Tag as SelectionObject;
                    if ((field != null) && (field.SelectionType == SelectionObject.SelectionTypes.Field))
                    {
                        result.Add(field);
                    }
                    CollectFields(node.Nodes, result);
                }
            }
        }

        /// <summary>
        /// Applies the repair suggestions that validation found for the selected element and its
        /// conditions.
        /// </summary>
        private void RepairSelected()
        {
            ElementBase element = SelectedElement;
            if (element == null)
            {
                return;
            }
            // Only the first branch that has a suggestion runs. Each copies the suggested item's
            // identity into the element and clears its error and suggestion, in the same way a
            // fresh pick from the lookup does.
            if ((element is ElementProductDefinition) && (((ElementProductDefinition)element).RepairSuggestion != null))
            {
                ApplyQForm(element, ((ElementProductDefinition)element).RepairSuggestion);
            }
            else if ((element is ElementSection) && (((ElementSection)element).RepairSuggestion != null))
            {
                ApplyQForm(element, ((ElementSection)element).RepairSuggestion);
            }
            else if ((element is ElementTBReference) && (((ElementTBReference)element).RepairSuggestion != null))
            {
                ElementTBReference textblock = (ElementTBReference)element;
                SelectionObject suggestion = textblock.RepairSuggestion;
                textblock.TextblockReference = suggestion.Name;
                textblock.TextblockReferenceGid = suggestion.Gid;
                textblock.TextblockReferenceId = suggestion.Id;
                textblock.TextblockReferencePath = suggestion.Path;
                textblock.Rich = (suggestion.SelectionType == SelectionObject.SelectionTypes.TextblockRich);
                textblock.ErrorState = 0;
                textblock.RepairSuggestion = null;
            }
            else if ((element is ElementView) && (((ElementView)element).RepairSuggestion != null))
            {
                ElementView view = (ElementView)element;
                view.ViewTitle = view.RepairSuggestion.Name;
                view.ViewGid = view.RepairSuggestion.Gid;
                view.ViewId = view.RepairSuggestion.Id;
                view.ViewPath = view.RepairSuggestion.Path;
                view.ErrorState = 0;
                view.RepairSuggestion = null;
            }
            // Conditions are repaired for every element kind, including groups and lists;
            // RepairConditions adds its text to report using the template given, and a false
            // result adds a closing note.
            string report = "";
            if (!element.RepairConditions(ref report, "Condition field $2.$1 replaced by $4.$3. "))
            {
                report += "Some condition fields have no replacement.";
            }
            Log(element.Name + ": " + report);
            Changed(element);
        }

        /// <summary>
        /// Reads the lookups again from the host and checks the definition against them.
        /// </summary>
        private void RefreshLookups()
        {
            // Each lookup is replaced only when a handler exists and returns a collection;
            // otherwise the previous one stays in use for both display and validation.
            TreeNodeCollection collection;
            if ((GetTextblockCollectionEvent != null) && ((collection = GetTextblockCollectionEvent(myLanguage)) != null))
            {
                myTBCollection = collection;
                FillLookup(myTextblockTree, collection);
            }
            if ((GetQFormCollectionEvent != null) && ((collection = GetQFormCollectionEvent(myLanguage)) != null))
            {
                myQFormCollection = collection;
                FillLookup(myQFormTree, collection);
            }
            if ((GetViewCollectionEvent != null) && ((collection = GetViewCollectionEvent(myLanguage)) != null))
            {
                myViewCollection = collection;
                FillLookup(myViewTree, collection);
            }
            if ((GetFieldCollectionEvent != null) && ((collection = GetFieldCollectionEvent(myLanguage)) != null))
            {
                // Fields have no tree of their own; this collection feeds ConditionFields and
                // validation.
                myFieldCollection = collection;
            }
            // Cleared before the rebuild below, because reselecting a view raises ShowProperties,
            // which then asks the host for fresh filters.
            myViewFilters = null;
            // The rebuild that follows recolours the nodes from whatever error states validation
            // leaves.
            myConverter.ValidateProductDefinition(myProductDefinition.prodDefObject, myQFormCollection, myTBCollection, myViewCollection, myFieldCollection, myIsDBBProj);
            RefreshDefinitionTree(SelectedElement);
        }

        #endregion editing

        #region save, preview, close

        /// <summary>
        /// Hands the definition's XML and what it uses to the host.
        /// </summary>
        private bool Save()
        {
            ElementProductDefinition definition = myProductDefinition.prodDefObject;
            // Validation runs before the write and before InValid is read for the save message.
            myConverter.ValidateProductDefinition(definition, myQFormCollection, myTBCollection, myViewCollection, myFieldCollection, myIsDBBProj);
            if (myDataInputXml != null)
            {
                // Only the structures the definition reaches are written with it.
                myConverter.ClearUsedStructs();
                // The marks are cleared first, so marks from an earlier save do not carry over to
                // this write.
                MarkUsedStructures(definition);
            }
            byte[] xml = myConverter.ProductDefinitionObject2XMLByteArray(definition, myDataInputXml);
            // On failure the host gets ERROR_WRITING, the definition stays dirty, and a close that
            // asked to save is cancelled.
            if (xml == null)
            {
                if (FormErrorEvent != null)
                {
                    FormErrorEvent(this, ERROR_WRITING, "The product definition '" + definition.Name + "' could not be written.");
                }
                return false;
            }
            string forms = "", textblocks = "", views = "", fields = "";
            CollectUsed(definition, ref forms, ref textblocks, ref views, ref fields);
            if (FormSaveEvent != null)
            {
                // An invalid definition is still handed over; only the message tells the host that
                // it refers to missing items.
                FormSaveEvent(this, xml, forms, textblocks, views, fields,
                    definition.InValid ? "The product definition '" + definition.Name + "' refers to items that are missing." : "");
            }
            // Both flags are cleared, so neither a close nor a later load treats the saved state
            // as changed.
            myDirty = false;
            definition.AmChanged = false;
            RefreshDefinitionTree(SelectedElement);
            return true;
        }

        private void MarkUsedStructures(ElementBase element)
        {
            ElementRepeatingGrp list = element as ElementRepeatingGrp;
            if (list != null)
            {
                // A list marks its structure from the first segment, passing whether it is a
                // fieldset.
                MarkUsed(list.Name, list.DataInputMemberType == ElementRepeatingGrp.ditype.FIELDSET, 1);
            }
            if (!String.IsNullOrEmpty(element.AnswerField))
            {
                // Answer fields are marked from the second segment on, as a fieldset.
                MarkUsed(element.AnswerField, true, 2);
            }
            if (element.UseCondition && myIsDBBProj)
            {
                foreach (Condition condition in element.ConditionList)
                {
                    if (condition.Operand1 != null)
                    {
                        MarkUsed(condition.Operand1.FieldDisplayMember, true, 2);
                    }
                    // The second operand is marked only when ValueField is 1.
                    if ((condition.ValueField == 1) && (condition.Operand2 != null))
                    {
                        MarkUsed(condition.Operand2.FieldDisplayMember, true, 2);
                    }
                }
            }
            if (element.Children != null)
            {
                foreach (ElementBase child in element.Children)
                {
                    MarkUsedStructures(child);
                }
            }
        }

        /// <summary>
        /// Marks the member a dotted path ends in, and every record member on the way to it from
        /// the root.
        /// </summary>
        private void MarkUsed(string fullname, bool isFs, int length)
        {
            // For example, "A.B.C.D" with length 2 makes a call with the given isFs at 2, then
            // calls with false at 3 and 4; when length already covers every segment, the loop does
            // not run.
            myConverter.UpdateStructureDictionary(fullname, isFs, length);
            int segments = fullname.Split('.').Length;
            for (int i = length + 1; i <= segments; i++)
            {
                myConverter.UpdateStructureDictionary(fullname, false, i);
            }
        }

        /// <summary>
        /// Empty or null ids are skipped and duplicates are kept; for example, "" then "12" then
        /// "34" gives "12;34".
        /// </summary>
        private static void Append(ref string list, string id)
        {
            if (!String.IsNullOrEmpty(id))
            {
                list += (list.Equals(String.Empty) ? id : (";" + id));
            }
        }

        /// <summary>
        /// Depth-first from the root; each element adds at most one form, textblock or view id by
        /// its kind, and every element adds its own status and condition fields.
        /// </summary>
        private static void CollectUsed(ElementBase element, ref string forms, ref string textblocks, ref string views, ref string fields)
        {
            if (element is ElementProductDefinition)
            {
                Append(ref forms, ((ElementProductDefinition)element).QFormId);
            }
            else if (element is ElementSection)
            {
                Append(ref forms, ((ElementSection)element).QFormId);
            }
            else if (element is ElementTBReference)
            {
                Append(ref textblocks, ((ElementTBReference)element).TextblockReferenceId);
            }
            else if (element is ElementView)
            {
                Append(ref views, ((ElementView)element).ViewId);
            }
            element.UsedStatusAndConditionFields(ref fields);
            if (element.Children != null)
            {
                foreach (ElementBase child in element.Children)
                {
                    CollectUsed(child, ref forms, ref textblocks, ref views, ref fields);
                }
            }
        }

        /// <summary>
        /// Shows the preview the host makes of the selected textblock reference, or of the
        /// textblock selected in the lookup.
        /// </summary>
        private void PreviewSelected()
        {
            // The selected textblock reference in the definition takes precedence over a selection
            // in the lookup.
            string id = (SelectedElement is ElementTBReference) ? ((ElementTBReference)SelectedElement).TextblockReferenceId : null;
            SelectionObject lookup = (myTextblockTree.SelectedNode == null) ? null : myTextblockTree.SelectedNode.Tag as SelectionObject;
            if ((id == null) && (lookup != null))
            {
                id = lookup.Id;
            }
            uint textblock;
            // The id must parse as an unsigned integer; a null or non-numeric id, or no preview
            // handler, gives the message instead.
            if ((GetTextblockPreviewEvent == null) || !UInt32.TryParse(id, out textblock))
            {
                MessageBox.Show("Select a textblock to preview.", C_TITLE);
                return;
            }
            // The folder is created if it is missing; each preview suggests the same file name in
            // it.
            string htmlDir = Path.Combine(Path.Combine(Path.GetTempPath(), "ProductDefinitionEditor"), "preview");
            Directory.CreateDirectory(htmlDir);
            string htmlFile = Path.Combine(htmlDir, "preview.html");
            GetTextblockPreviewEvent(myLanguage, myResourcesFolder, textblock, ref htmlFile, htmlDir);
            if (String.IsNullOrEmpty(htmlFile) || !File.Exists(htmlFile))
            {
                MessageBox.Show("There is no preview of this textblock.", C_TITLE);
                return;
            }
            Log("Preview of textblock " + textblock + ": " + htmlFile);
            Form preview = new Form();
            preview.Text = C_TITLE + " - preview";
            preview.Size = new Size(700, 500);
            WebBrowser browser = new WebBrowser();
            browser.Dock = DockStyle.Fill;
            preview.Controls.Add(browser);
            // The full path is needed because the Uri constructor accepts only an absolute file
            // path here.
            browser.Navigate(new Uri(Path.GetFullPath(htmlFile)));
            // Shown without blocking, and owned by this form.
            preview.Show(this);
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // No question is asked after ForceClose, with no unsaved change, or in a read-only
            // editor.
            if (myForced || !myDirty || myReadOnly)
            {
                return;
            }
            switch (MessageBox.Show("Save the changes to '" + myProductDefinition.Name + "'?", C_TITLE, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    // If Save fails, the window stays open; answering No closes it and discards
                    // the changes.
                    e.Cancel = !Save();
                    break;
                case DialogResult.Cancel:
                    e.Cancel = true;
                    break;
            }
        }

        private void Log(string message)
        {
            if (FormLogEvent != null)
            {
                FormLogEvent(this, message);
            }
        }

        /// <summary>
        /// Lists the data input members below a record the first time it is opened.
        /// </summary>
        private void OnDataInputBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            ElementRepeatingGrp member = e.Node.Tag as ElementRepeatingGrp;
            // A single untagged child named "dummy" marks a record whose members have not been
            // read. It is replaced on the first expand, so later expands leave the nodes alone.
            // The prefix appends the member name and a dot to its path: for path "Order." and name
            // "Items", the prefix is "Order.Items.".
            if ((member != null) && (e.Node.Nodes.Count == 1) && (e.Node.Nodes[0].Tag == null) && (e.Node.Nodes[0].Text == "dummy"))
            {
                e.Node.Nodes.Clear();
                myConverter.readDataInputStructure(member.DataInputMemberId, e.Node.Nodes, member.DataInputPath + member.DataInputName + ".");
            }
        }

        #endregion save, preview, close
    }
}
