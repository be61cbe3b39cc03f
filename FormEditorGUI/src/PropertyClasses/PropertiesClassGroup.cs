/*
 * Exposes one ElementGroup to a property grid, with the title and the expandable and expanded
 * flags editable, and the reference and the two condition counts read-only. Editing the title
 * updates both the group element and the label of its tree node, so the grid, the element and the
 * tree stay in step. The two flags pass through the localized yes/no words of PropertyGlobalizer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FormObjectClass;

namespace FormEditorGUI.PropertyClasses
{
    /// <summary>
    /// Property grid wrapper over one group; the question classes take their type descriptions
    /// from this class's provider.
    /// </summary>
    [DefaultProperty("GroupTitle")]
    public class PropertiesClassGroup : PropertyGlobalizer
    {
        protected ElementGroup myGroupElement;
        /// <summary>
        /// The tree node that shows this group; its text is rewritten whenever the title changes.
        /// </summary>
        private TreeNode myNode;

        public PropertiesClassGroup(ElementGroup pGroupElement, TreeNode pnode)
        {
            myGroupElement = pGroupElement;
            myNode = pnode;
        }

        [Browsable(true)]
        public virtual string GroupTitle
        {
            get { return myGroupElement.GroupTitle.ToString(); }
            set
            {
                // The element keeps the title as a StringWithFields built from the raw text, while
                // the node below gets its label from createGroupName instead of the raw text.
                myGroupElement.GroupTitle = new StringWithFields(value);
                myNode.Text = TreeViewHelperMethods.createGroupName(value);
            }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        public string GroupReference
        {
            // A group without an ID shows an empty reference rather than null.
            get { if (myGroupElement.GroupID == null) return ""; else return myGroupElement.GroupID; }
        }

        [Browsable(true)]
        [TypeConverter(typeof(GlobalizedBooleanConverter))]
        public virtual string GroupExpandable
        {
            get { return globalized_bool2string(myGroupElement.GroupExpandable); }
            // Any text other than the localized yes word, compared ignoring case, turns the flag
            // off.
            set { myGroupElement.GroupExpandable = globalized_string2bool(value); }
        }

        [Browsable(true)]
        [TypeConverter(typeof(GlobalizedBooleanConverter))]
        public virtual string GroupExpanded
        {
            get { return globalized_bool2string(myGroupElement.GroupExpanded); }
            set { myGroupElement.GroupExpanded = globalized_string2bool(value); }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        public string GroupShowConditions
        {
            // The stored conditions count only while the group is conditional, so 3 conditions
            // with GroupShowConditional false still show 0.
            get { return myGroupElement.GroupShowConditional ? myGroupElement.ShowConditions.Count.ToString() : "0"; }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        public string GroupToggleConditions
        {
            // Either dynamic show or dynamic hide makes the toggle conditions count; with both off
            // it reads 0.
            get { return (myGroupElement.GroupDynamicShow || myGroupElement.GroupDynamicHide) ? myGroupElement.ToggleConditions.Count.ToString() : "0"; }
        }
    }
}
