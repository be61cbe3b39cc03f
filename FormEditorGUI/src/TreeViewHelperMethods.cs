using System;
using System.Windows.Forms;
using System.Drawing;
using FormObjectClass;
using System.Runtime.InteropServices;

namespace FormEditorGUI
{
    /// <summary>
    ///  Helper class for Form Editor Control
    /// </summary>
    static class TreeViewHelperMethods
    {

        /// <summary>
        /// Used by DoDragScroll to post scroll messages straight to the native tree control, which
        /// TreeView does not expose as a method.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// Fill the treeView control with the given root element
        /// <param name="pTreeView">The treeview of the form editor</param>
        /// <param name="pFormElement">The root element</param>
        /// </summary>
        public static void initializeTreeView(TreeView pTreeView, ElementForm pFormElement)
        {
            // Any exception while building the tree is swallowed, so a failure can leave the view
            // empty or partly filled, but drawing is always resumed.
            try
            {
                // BeginUpdate suspends repainting while every node is rebuilt; EndUpdate must
                // follow or the control stays frozen.
                pTreeView.BeginUpdate();
                pTreeView.Nodes.Clear();
                // The root form becomes the single top-level node and all other elements are added
                // below it recursively.
                addElementToTreeNodeCollection(pTreeView, pTreeView.Nodes, pFormElement);
            }
            catch (Exception)
            {
            }
            finally
            {
                pTreeView.EndUpdate();
            }
            pTreeView.Refresh();
        }

        /// <summary>
        /// Add all elements to tree node collection
        /// <param name="baseTreeView">The basic TreeView element</param>
        /// <param name="targetCollection">The TreeNodeCollection</param>
        /// <param name="pElements">The elements which should be added</param>
        /// </summary>
        private static void addElementArrayToTreeNodeCollection(TreeView baseTreeView, TreeNodeCollection targetCollection, ElementBase[] pElements)
        {
            // A null child array means the element has no children and adds nothing.
            if (pElements != null)
            {
                foreach (ElementBase e in pElements)
                {
                    addElementToTreeNodeCollection(baseTreeView, targetCollection, e);
                }
            }
        }

        /// <summary>
        /// Add the element to tree node collection
        /// <param name="baseTreeView">The basic TreeView element</param>
        /// <param name="targetCollection">The TreeNodeCollection</param>
        /// <param name="pElement">The element which should be added</param>
        /// </summary>
        private static void addElementToTreeNodeCollection(TreeView baseTreeView, TreeNodeCollection targetCollection, ElementBase pElement)
        {
            // The order of the type checks matters only if the element classes derive from each
            // other; an element matching none of them is silently skipped along with its children.
            if (pElement is ElementForm)
            {
                // Add Form node
                TreeNode newFormNode = createFormNode(baseTreeView, ((ElementForm)(pElement as ElementForm)).FormTitle.ToString());
                newFormNode.Tag = pElement;
                // The index returned by Add is used to reach the node just inserted, so the
                // children are attached under the form node and not beside it.
                int nodeadded = targetCollection.Add(newFormNode);

                // Add Clildren
                addElementArrayToTreeNodeCollection(baseTreeView, targetCollection[nodeadded].Nodes, pElement.Children);
            }
            // Question
            else if (pElement is ElementQuestion)
            {
                ElementQuestion pQuestionElement = pElement as ElementQuestion;

                TreeNode newQuestionNode = createQuestionNode(baseTreeView, pQuestionElement.QuestionText.ToString(), pQuestionElement.QuestionType);
                newQuestionNode.Tag = pElement;
                // Questions never get child nodes, even if the element has children.
                targetCollection.Add(newQuestionNode);
            }
            else if (pElement is ElementText)
            {
                TreeNode newTextNode = createTextNode(baseTreeView, (pElement as ElementText).Text.ToString());
                newTextNode.Tag = pElement;
                targetCollection.Add(newTextNode);
            }
            else if (pElement is ElementGroup)
            {
                TreeNode newGroupNode = createGroupNode(baseTreeView, (pElement as ElementGroup).GroupTitle.ToString());
                newGroupNode.Tag = pElement;
                // Groups recurse like forms, so nested groups appear at any depth.
                int idx = targetCollection.Add(newGroupNode);

                // Add Clildren
                addElementArrayToTreeNodeCollection(baseTreeView, targetCollection[idx].Nodes, pElement.Children);
            }
        }

        /// <summary>
        /// Returns if the given treenode is form element
        /// </summary>
        public static bool nodeIsFormElement(TreeNode pTreeNode)
        {
            return pTreeNode != null && pTreeNode.Tag is ElementForm;
        }

        /// <summary>
        /// Returns if the given treenode is group element
        /// </summary>
        public static bool nodeIsGroupElement(TreeNode pTreeNode)
        {
            return pTreeNode != null && pTreeNode.Tag is ElementGroup;
        }

        /// <summary>
        /// Returns if the given treenode is question element
        /// </summary>
        public static bool nodeIsQuestionElement(TreeNode pTreeNode)
        {
            return pTreeNode != null && pTreeNode.Tag is ElementQuestion;
        }

        /// <summary>
        /// Returns if the given treenode is text element
        /// </summary>
        public static bool nodeIsTextElement(TreeNode pTreeNode)
        {
            return pTreeNode != null && pTreeNode.Tag is ElementText;
        }

        /// <summary>
        /// returns the nearest previous group on the same level for the given TreeNode
        /// </summary>
        public static TreeNode getPrevGroupOnSameLevel(TreeNode pTreeNode)
        {
            if (pTreeNode == null)
            {
                return null;
            }

            // Only siblings are searched, walking backwards from the nearest one; nodes in other
            // branches are never returned.
            TreeNode nextNode = pTreeNode.PrevNode;

            while (nextNode != null)
            {   // Searching for Group
                if (nodeIsGroupElement(nextNode))
                {
                    return nextNode;
                }
                nextNode = nextNode.PrevNode;
            }
            return null;
        }

        /// <summary>
        /// Checks if the source node could be moved to target node
        /// </summary>
        public static bool isValidMoveTarget(TreeNode psourceNode, TreeNode ptargetNode)
        {
            // A node cannot be dropped onto itself.
            if (psourceNode == ptargetNode)
            {
                return false;
            }
            // Questions and texts are leaves and cannot receive a dropped node.
            if (nodeIsQuestionElement(ptargetNode))
            {
                return false;
            }
            if (nodeIsTextElement(ptargetNode))
            {
                return false;
            }
            // The form node is the root and can never be moved.
            if (nodeIsFormElement(psourceNode))
            {
                return false;
            }

            // Walks up from the target to the root; if the source is found among its ancestors,
            // the drop would move a node into its own subtree, so it is refused. ptargetNode must
            // not be null here.
            TreeNode parentOftargetNode = ptargetNode;
            while (parentOftargetNode.Parent != null)
            {
                if (parentOftargetNode.Parent == psourceNode)
                {
                    return false;
                }
                parentOftargetNode = parentOftargetNode.Parent;
            }
            return true;
        }

        /// <summary>
        /// Creates a node with the type of the formelement
        /// <param name="view">The treeview of the form editor</param>
        /// <param name="name">The title of the form</param>
        /// </summary>
        private static TreeNode createFormNode(TreeView view, string name)
        {
            // Image indexes refer to the tree's ImageList: 0 form, 1 unknown question type, 2
            // group, 3 text, 4 to 11 question types, 12 group with warning.
            TreeNode formNode = new TreeNode(createFormName(name), 0, 0);
            // The form node is created expanded so its children show as soon as it is added.
            formNode.Expand();
            return formNode;
        }

        /// <summary>
        /// Creates a node with the type of the formelement
        /// <param name="view">The treeview of the form editor</param>
        /// <param name="name">The title of the question</param>
        /// <param name="qtype">The type of the question</param>
        /// </summary>
        public static TreeNode createQuestionNode(TreeView view, string name, ElementQuestion.QuestionTypes qtype)
        {
            TreeNode questionNode;

            // Each question type maps to its own icon; any type not listed falls back to index 1.
            switch (qtype)
            {
                case ElementQuestion.QuestionTypes.radiogroup:
                    questionNode = new TreeNode(createQuestionName(name), 4, 4);
                    break;
                case ElementQuestion.QuestionTypes.checkbox:
                    questionNode = new TreeNode(createQuestionName(name), 5, 5);
                    break;
                case ElementQuestion.QuestionTypes.list:
                    questionNode = new TreeNode(createQuestionName(name), 6, 6);
                    break;
                case ElementQuestion.QuestionTypes.text:
                    questionNode = new TreeNode(createQuestionName(name), 7, 7);
                    break;
                case ElementQuestion.QuestionTypes.text_advanced:
                    questionNode = new TreeNode(createQuestionName(name), 11, 11);
                    break;
                case ElementQuestion.QuestionTypes.boolean:
                    questionNode = new TreeNode(createQuestionName(name), 8, 8);
                    break;
                case ElementQuestion.QuestionTypes.date:
                    questionNode = new TreeNode(createQuestionName(name), 9, 9);
                    break;
                case ElementQuestion.QuestionTypes.time:
                    questionNode = new TreeNode(createQuestionName(name), 10, 10);
                    break;
                default:
                   questionNode = new TreeNode(createQuestionName(name), 1, 1);
                   break;
            }

            return questionNode;
        }

        /// <summary>
        /// Creates a node with the type of the formelement
        /// <param name="view">The treeview of the form editor</param>
        /// <param name="name">The title of the text phrase</param>
        /// </summary>
        public static TreeNode createTextNode(TreeView view, string name)
        {
            TreeNode textNode = new TreeNode(createTextName(name), 3, 3);
            return textNode;
        }

        /// <summary>
        /// Creates a node with the type of the formelement
        /// <param name="view">The treeview of the form editor</param>
        /// <param name="name">The title of the group</param>
        /// </summary>
        public static TreeNode createGroupNode(TreeView view, string name)
        {
            TreeNode groupNode = new TreeNode(createGroupName(name), 2, 2);
            return groupNode;
        }

        public static string createFormName(string name)
        {
            // The localized resource string is a template whose "$1" is replaced by the element
            // title, e.g. a template "Form: $1" with "Survey" gives "Form: Survey".
            return Properties.Resources.TREEVIEW_form.Replace("$1", name);
        }

        public static string createGroupName(string name)
        {
            return Properties.Resources.TREEVIEW_group.Replace("$1", name);
        }

        public static string createQuestionName(string name)
        {
            return Properties.Resources.TREEVIEW_question.Replace("$1", name);
        }

        public static string createTextName(string name)
        {
            return Properties.Resources.TREEVIEW_text.Replace("$1", name);
        }
        /// <summary>
        /// Draws a placeholder above a treenode
        /// <param name="pTreeView">The treeview of the form editor</param>
        /// <param name="graphics">the target of the drawing</param>
        /// <param name="targetNode">The target TreeNode of the placeholder</param>
        /// </summary>
        public static void DrawPlaceHolderAbove(TreeView pTreeView, Graphics graphics, TreeNode targetNode)
        {
            // The marker begins 32 pixels left of the node text so it also covers the icon, and
            // ends 4 pixels short of the visible width.
            int leftPos = targetNode.Bounds.Left - 32;
            int rightPos = pTreeView.DisplayRectangle.Width - 4;
            int yPos = targetNode.Bounds.Top;

            DrawPlaceHolder(graphics, leftPos, rightPos, yPos);
        }

        /// <summary>
        /// Draws a placeholder below a treenode
        /// <param name="pTreeView">The treeview of the form editor</param>
        /// <param name="graphics">the target of the drawing</param>
        /// <param name="targetNode">The target TreeNode of the placeholder</param>
        /// </summary>
        public static void DrawPlaceHolderBelow(TreeView pTreeView, Graphics graphics, TreeNode targetNode)
        {
            int leftPos = targetNode.Bounds.Left - 32;
            int rightPos = pTreeView.DisplayRectangle.Width - 4;
            // The "below" marker sits on the node's bottom edge, which is the same y as the
            // "above" marker of the next visible node.
            int yPos = targetNode.Bounds.Bottom;

            DrawPlaceHolder(graphics, leftPos, rightPos, yPos);
        }

        /// <summary>
        /// Draws a placeholder into a treenode
        /// <param name="pTreeView">The treeview of the form editor</param>
        /// <param name="graphics">the target of the drawing</param>
        /// <param name="targetNode">The target TreeNode of the placeholder</param>
        /// </summary>
        public static void DrawPlaceHolderInto(TreeView pTreeView, Graphics graphics, TreeNode targetNode)
        {
            // For a drop into a node, only one arrow is drawn, 6 pixels right of the text and
            // centred vertically, pointing left at the node.
            int rightPos = targetNode.Bounds.Right + 6;
            int yPos = targetNode.Bounds.Top + (targetNode.Bounds.Height / 2);

            Point[] rightArrow = { new Point(rightPos, yPos - 5), new Point(rightPos, yPos + 4), new Point(rightPos - 5, yPos) };
            graphics.FillPolygon(Brushes.Black, rightArrow);
        }

        /// <summary>
        /// Draws a placeholder
        /// <param name="graphics">the target of the drawing</param>
        /// <param name="leftPos">The left point of the placeholder</param>
        /// <param name="rightPos">The right point of the placeholder</param>
        /// <param name="yPos">The y level of the placeholder</param>
        /// </summary>
        private static void DrawPlaceHolder(Graphics graphics, int leftPos, int rightPos, int yPos)
        {
            // Both arrows are triangles 9 pixels tall around yPos, pointing inward, 5 pixels deep,
            // joined by a 2-pixel line.
            Point[] leftArrow = { new Point(leftPos, yPos - 5), new Point(leftPos, yPos + 4), new Point(leftPos + 5, yPos) };
            Point[] rightArrow = { new Point(rightPos, yPos - 5), new Point(rightPos, yPos + 4), new Point(rightPos - 5, yPos) };

            graphics.FillPolygon(Brushes.Black, leftArrow);
            graphics.FillPolygon(Brushes.Black, rightArrow);
            // The Pen created here is not disposed by this method.
            graphics.DrawLine(new Pen(Color.Black, 2), new Point(leftPos, yPos), new Point(rightPos, yPos));
        }
     
        /// <summary>
        /// Handles the scrolling during the drag progress
        /// <param name="sender">The object which sends the event</param>
        /// <param name="e">The DragEventArgs</param>
        /// <param name="tv">The treeview of the form editor</param>
        /// </summary>
        public static void DoDragScroll(object sender, System.Windows.Forms.DragEventArgs e, System.Windows.Forms.TreeView tv)
        {
            // Cursor.Position is in screen coordinates and must be converted to the tree's client
            // coordinates before it can be compared with the tree height.
            Point p = tv.PointToClient(Cursor.Position);

            // Scrolling starts within 20 pixels of the bottom or top edge. 277 is passed as the
            // scroll message; wParam 1 scrolls one line down and 0 one line up.
            if ((p.Y + 20) > tv.Height)
            {
                SendMessage(tv.Handle, 277, 1, 0);
            }
            else if (p.Y < (tv.Top + 20))
            {
                SendMessage(tv.Handle, 277, 0, 0);
            }
        }

        /// <summary>
        /// Creates the children from the given Element recursive
        /// <param name="treeView">The treeview of the form editor</param>
        /// <param name="parentData">The element of which the children should be created</param>
        /// <param name="parentTreeNode">The parent node of the children</param>
        /// </summary>
        public static void createChildrenTree(TreeView treeView, ElementBase parentData, TreeNode parentTreeNode)
        {
            // Unlike initializeTreeView, this appends below an existing node, and each new node is
            // scrolled into view.
            if (parentData.Children != null)
            {
                foreach (ElementBase pElementData in parentData.Children)
                {
                    TreeNode newTreeNode = null;
                    if (pElementData is ElementText)
                    {
                        newTreeNode =  createTextNode(treeView, (pElementData as ElementText).Text.ToString());
                    }
                    else if (pElementData is ElementGroup)
                    {
                        newTreeNode = createGroupNode(treeView, (pElementData as ElementGroup).GroupTitle.ToString());
                    }
                    else if (pElementData is ElementQuestion)
                    {
                        newTreeNode = createQuestionNode(treeView, (pElementData as ElementQuestion).QuestionText.ToString(), (pElementData as ElementQuestion).QuestionType);
                    }
                    else
                    {
                        // An element of an unknown type ends the whole loop, so its later siblings
                        // are not added either.
                        return;
                    }

                    newTreeNode.Tag = pElementData;
                    int idx = parentTreeNode.Nodes.Add(newTreeNode);
                    // EnsureVisible expands ancestors and scrolls, so newly created nodes show up
                    // at once.
                    parentTreeNode.Nodes[idx].EnsureVisible();
                    createChildrenTree(treeView, pElementData, newTreeNode);
                }
            }
        }

        /// <summary>
        /// finds the treenode of the given element in the given treeview control
        /// <param name="element">the element</param>
        /// <param name="treeView">The treeview of the form editor</param>
        /// <param name="thisTreeNode">the current treenode should be </param>
        /// <param name="element">the result element if found</param> 
        /// </summary>
        public static bool FindTreeNode(ElementBase element, ref TreeNode elementTreeNode, TreeView treeView, TreeNode thisTreeNode)
        {
            // A null start node means a search from the first top-level node; an empty tree
            // returns false and leaves elementTreeNode unchanged.
            if (thisTreeNode == null)
            {
                if (treeView.Nodes.Count == 0)
                    return false;
                thisTreeNode = treeView.Nodes[0];
            }

            // Matching is by reference on Tag, so only the exact element instance is found, not an
            // equal copy.
            if (thisTreeNode.Tag == element)
            {
                elementTreeNode = thisTreeNode;
                return true;
            }

            // Depth-first search; the first match in tree order wins.
            foreach (TreeNode tvn in thisTreeNode.Nodes)
            {
                if (FindTreeNode(element, ref elementTreeNode, treeView, tvn))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// updates the warning 
        /// <param name="thisTreeNode">the treenode to update</param>
        /// <param name="reset">resets the warning</param> 
        /// <param name="all">if true the warning of all children will be updated </param> 
        /// </summary>
        public static void updateIndexForTreeNode(TreeNode thisTreeNode, bool reset, bool all)
        {
            // Only group nodes change icon: 12 when the group has a warning, otherwise the normal
            // group icon 2. Other nodes are only descended into.
            if(nodeIsGroupElement(thisTreeNode))
            {
                ElementGroup gref = thisTreeNode.Tag as ElementGroup;
                // With reset, the warning flag is cleared on the element itself, not only on its
                // icon.
                if (reset)
                    gref.HasWarning = false;
                
                if (gref.HasWarning)
                {
                    thisTreeNode.ImageIndex = 12;
                    thisTreeNode.SelectedImageIndex = 12;
                }
                else
                {
                    thisTreeNode.ImageIndex = 2;
                    thisTreeNode.SelectedImageIndex = 2;
                }
            }

            // Without all, only this node is updated.
            if (all && thisTreeNode.Nodes != null)
            {
                foreach (TreeNode tvn in thisTreeNode.Nodes)
                {
                    updateIndexForTreeNode(tvn, reset, all);
                }
            }

        }

        /// <summary>
        /// update the warning of nodes in the given treenode control
        /// <param name="pTreeView">the treeview control</param>
        /// <param name="reset">resets the warning</param>
        /// </summary>
        public static void updateIndexes(TreeView pTreeView, bool reset)
        {
            if (pTreeView.Nodes != null)
            {
                // Repainting is suspended while icons change across the whole tree.
                pTreeView.BeginUpdate();
                foreach (TreeNode tvn in pTreeView.Nodes)
                {
                    updateIndexForTreeNode(tvn, reset, true);
                }
                pTreeView.EndUpdate();
            }
        }

        /// <summary>
        /// Sets the human readable representation of the given operator
        /// <param name="groupToggleOperator">the current operator</param>
        /// <param name="condType">The current type</param>
        /// </summary>
        public static void setOperatorHumanReadableRepresentation(GroupToggleOperator groupToggleOperator, string condType)
        {

            // condType must not be null. Each matching branch overwrites
            // HumanReadableRepresentation; a type or operator that matches no branch leaves the
            // previous value as it is.
            if (condType.Equals("toggle"))
            {
                if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.equal))
                {
                    groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_TOGGLE_EQUAL;
                }
                if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.not_equal))
                {
                    groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_TOGGLE_NOT_EQUAL;
                }
                if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.in_list))
                {
                    groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_TOGGLE_IN;
                }
                if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.not_in_list))
                {
                    groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_TOGGLE_CONTAINS;
                }
                if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.less))
                {
                    groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_TOGGLE_LESS;
                }
                if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.less_or_equal))
                {
                    groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_TOGGLE_LESS_EQUAL;
                }
                if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.greater))
                {
                    groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_TOGGLE_GREATER;
                }
                if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.greater_or_equal))
                {
                    groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_TOGGLE_GREATER_EQUAL;
                }
            }
            else
            {
                // "text" conditions only label equal and not_equal; other operators keep their old
                // label.
                if (condType.Equals("text"))
                {
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_TXT_EQUAL;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.not_equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_TXT_NOT_EQUAL;
                    }
                }
                if (condType.Equals("number"))
                {
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_NUM_EQUAL;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.not_equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_NUM_NOT_EQUAL;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.less))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_NUM_LESS;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.less_or_equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_NUM_LESS_EQUAL;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.greater))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_NUM_GREATER;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.greater_or_equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_NUM_GREATER_EQUAL;
                    }
                }
                if (condType.Equals("date"))
                {
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_DATE_EQUAL;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.not_equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_DATE_NOT_EQUAL;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.less))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_DATE_LESS;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.less_or_equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_DATE_LESS_EQUAL;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.greater))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_DATE_GREATER;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.greater_or_equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_DATE_GREATER_EQUAL;
                    }
                }
                if (condType.Equals("time"))
                {
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_TIME_EQUAL;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.not_equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_TIME_NOT_EQUAL;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.less))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_TIME_LESS;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.less_or_equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_TIME_LESS_EQUAL;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.greater))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_TIME_GREATER;
                    }
                    if (groupToggleOperator.OpType.Equals(GroupToggleOperatorTypes.greater_or_equal))
                    {
                        groupToggleOperator.HumanReadableRepresentation = Properties.Resources.GRP_OP_TIME_GREATER_EQUAL;
                    }
                }
            }
        }

    }
}
