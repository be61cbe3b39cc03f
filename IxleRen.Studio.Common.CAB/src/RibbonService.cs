/*
 * Implements the ribbon on a WinForms TabControl: each tab page holds one ToolStrip, and each
 * chunk added to a tab becomes a run of tool strip items built from the chunk's widgets. Items are
 * created per widget type and kept in step through each widget's Changed event. A change to a
 * chunk's item collection rebuilds its run, and the chunk's own Changed event updates visibility.
 * Named chunks get a tab of their own and are filled later through AddWidget. Editing contexts
 * only record a title, which linking a tab turns into that tab's tool tip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Divelements.SandRibbon;
using Button = Divelements.SandRibbon.Button;
using ComboBox = Divelements.SandRibbon.ComboBox;
using Label = Divelements.SandRibbon.Label;
using MenuItem = Divelements.SandRibbon.MenuItem;
using Menu = Divelements.SandRibbon.Menu;

namespace IxleRen.Studio.Common.CAB
{
    /// <summary>
    /// The shell's ribbon: tabs of chunks whose widgets are shown as tool strip items. Modules add
    /// tabs, chunks and widgets; a widget's Enabled/Visible/Text changes show at once.
    /// </summary>
    public class RibbonService
    {
        private readonly TabControl fTabs;
        /// <summary>
        /// Maps a tab id to the tool strip on that tab. The id is also the TabPage's Name, which
        /// RemoveTab uses as the key.
        /// </summary>
        private readonly Dictionary<string, ToolStrip> fStrips = new Dictionary<string, ToolStrip>();
        /// <summary>
        /// Holds the chunks created by AddNamedChunk, by name. AddWidget looks them up here and
        /// throws KeyNotFoundException for an unknown name.
        /// </summary>
        private readonly Dictionary<string, WidgetBase> fNamedChunks = new Dictionary<string, WidgetBase>();
        /// <summary>
        /// Maps a context name to its title; the color given to AddEditingContext is not kept.
        /// </summary>
        private readonly Dictionary<string, string> fContexts = new Dictionary<string, string>();

        public RibbonService(TabControl tabs)
        {
            fTabs = tabs;
        }

        /// <summary>Adds a tab and returns its id.</summary>
        public string AddNewTab(string title)
        {
            // Format "N" gives 32 hex digits without hyphens; the same id is the dictionary key
            // and the page's Name.
            string id = Guid.NewGuid().ToString("N");
            TabPage page = new TabPage(title) { Name = id };
            ToolStrip strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden, ImageScalingSize = new Size(16, 16) };
            page.Controls.Add(strip);
            fTabs.TabPages.Add(page);
            fStrips.Add(id, strip);
            return id;
        }

        public void RemoveTab(string tabId)
        {
            ToolStrip strip;
            // A null or unknown id is ignored.
            if (tabId != null && fStrips.TryGetValue(tabId, out strip))
            {
                fStrips.Remove(tabId);
                fTabs.TabPages.RemoveByKey(tabId);
            }
        }

        public void AddEditingContext(string context, string title, Color color)
        {
            fContexts[context] = title;
        }

        public void LinkTabToContext(string tabId, string context)
        {
            string title;
            // Nothing happens unless the context was added and the tab exists. Linking also
            // selects the tab.
            if (fContexts.TryGetValue(context, out title) && fTabs.TabPages.ContainsKey(tabId))
            {
                fTabs.TabPages[tabId].ToolTipText = title;
                fTabs.SelectedTab = fTabs.TabPages[tabId];
            }
        }

        /// <summary>Adds a tab holding a named chunk (such as StudioConstants.AdministrationRibbonChunk).</summary>
        public void AddNamedChunk(string chunkName, string tabTitle)
        {
            string tabId = AddNewTab(tabTitle);
            RibbonChunk chunk = new RibbonChunk { Text = chunkName };
            fNamedChunks[chunkName] = chunk;
            // The chunk is still empty here, so AddChunk adds no items yet. Each later AddWidget
            // changes chunk.Items, and the CollectionChanged handler rebuilds the chunk.
            AddChunk(chunk, tabId);
        }

        /// <summary>Adds a widget to a named chunk.</summary>
        public void AddWidget(WidgetBase widget, string chunkName)
        {
            ((RibbonChunk)fNamedChunks[chunkName]).Items.Add(widget);
        }

        public void AddChunk(RibbonChunk chunk, string tabId)
        {
            // Throws KeyNotFoundException for an unknown tab id.
            ToolStrip strip = fStrips[tabId];
            List<ToolStripItem> items = new List<ToolStripItem>();
            // items holds the tool strip items this chunk currently owns on the strip, so a
            // rebuild removes exactly those before adding new ones.
            Action rebuild = null;
            rebuild = () =>
            {
                foreach (ToolStripItem old in items)
                {
                    strip.Items.Remove(old);
                }
                items.Clear();
                // A separator leads the chunk when other items remain on the strip, for example
                // for a second chunk on a tab. Items are appended, so a rebuilt chunk moves after
                // any chunks that followed it.
                if (strip.Items.Count > 0)
                {
                    items.Add(new ToolStripSeparator());
                }
                items.AddRange(chunk.Items.Select(w => CreateItem(w, chunk)));
                foreach (ToolStripItem item in items)
                {
                    // CreateItem tags each item with its widget. Only the leading separator is
                    // untagged here, and it gets the chunk, which UpdateChunk shows whenever the
                    // chunk is visible.
                    item.Tag = item.Tag ?? chunk;
                    strip.Items.Add(item);
                }
                UpdateChunk(chunk, items);
            };
            // The handlers capture strip, chunk and items, so each chunk keeps its own list for
            // every later rebuild.
            chunk.Items.CollectionChanged += (s, e) => rebuild();
            chunk.Changed += (s, e) => UpdateChunk(chunk, items);
            rebuild();
        }

        private static void UpdateChunk(RibbonChunk chunk, List<ToolStripItem> items)
        {
            foreach (ToolStripItem item in items)
            {
                WidgetBase widget = item.Tag as WidgetBase;
                // An item shows only while its chunk is visible and, for a widget item, while that
                // widget is visible.
                item.Visible = chunk.Visible && (widget == null || widget == chunk || widget.Visible);
            }
        }

        private static ToolStripItem CreateItem(WidgetBase widget, RibbonChunk chunk)
        {
            ToolStripItem item;
            // Separator is tested before the others. A Button with a popup becomes a split button,
            // and any other widget becomes a plain button.
            if (widget is Separator)
            {
                item = new ToolStripSeparator();
            }
            else if (widget is ComboBox)
            {
                item = CreateComboBox((ComboBox)widget);
            }
            else if (widget is Label)
            {
                item = new ToolStripLabel();
            }
            else if (widget is Button && ((Button)widget).PopupWidget != null)
            {
                Button button = (Button)widget;
                ToolStripSplitButton split = new ToolStripSplitButton();
                // Clicking the button part activates the widget. The drop-down is filled here,
                // from the popup's menus as they are at this moment.
                split.ButtonClick += (s, e) => button.PerformActivate();
                FillDropDown(split.DropDownItems, button.PopupWidget);
                // When the popup is asked to show, the split button opens its drop-down instead.
                button.PopupWidget.ShowRequested += (s, e) => split.ShowDropDown();
                item = split;
            }
            else
            {
                ToolStripButton toolButton = new ToolStripButton();
                ActivatableWidget activatable = widget as ActivatableWidget;
                if (activatable != null)
                {
                    toolButton.Click += (s, e) => activatable.PerformActivate();
                }
                item = toolButton;
            }
            item.Tag = widget;
            item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            // Copies the widget's state into the item now and on every Changed. Combo boxes keep
            // their own text, which CreateComboBox manages.
            EventHandler update = (s, e) =>
            {
                if (!(item is ToolStripComboBox))
                {
                    // A widget without text (an icon button) shows its tool tip's title instead.
                    item.Text = string.IsNullOrEmpty(widget.Text) && widget.ToolTip != null ? widget.ToolTip.Title : widget.Text;
                }
                item.Image = widget.Image;
                item.Enabled = widget.Enabled;
                item.Available = widget.Visible && chunk.Visible;
                item.ToolTipText = widget.ToolTip == null ? widget.Text : widget.ToolTip.ToString();
            };
            widget.Changed += update;
            update(widget, EventArgs.Empty);
            return item;
        }

        private static void FillDropDown(ToolStripItemCollection target, Popup popup)
        {
            // Only Menu children are read, and each menu after the first is preceded by a
            // separator. Entries that are not MenuItems are shown but do nothing when clicked.
            foreach (WidgetBase child in popup.Items)
            {
                Menu menu = child as Menu;
                if (menu == null)
                {
                    continue;
                }
                if (target.Count > 0)
                {
                    target.Add(new ToolStripSeparator());
                }
                foreach (WidgetBase entry in menu.Items)
                {
                    MenuItem menuItem = entry as MenuItem;
                    ToolStripMenuItem toolItem = new ToolStripMenuItem(entry.Text);
                    if (menuItem != null)
                    {
                        toolItem.Click += (s, e) => menuItem.PerformActivate();
                    }
                    target.Add(toolItem);
                }
            }
        }

        private static ToolStripItem CreateComboBox(ComboBox combo)
        {
            ToolStripComboBox box = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            if (!combo.DisplaySize.IsEmpty)
            {
                // A set display width is raised to at least 150 pixels: 80 becomes 150, and 200
                // stays 200. The height stays as it is.
                box.Size = new Size(Math.Max(combo.DisplaySize.Width, 150), box.Size.Height);
            }
            // Set while the widget's state is copied into the box, so that the
            // SelectedIndexChanged this causes is not sent back to the widget.
            bool updating = false;
            combo.Changed += (s, e) =>
            {
                updating = true;
                try
                {
                    List<string> texts = combo.Items.Select(i => i.Text).ToList();
                    // The list is replaced only when the texts differ, so a plain change of
                    // selection keeps the box's items.
                    if (!texts.SequenceEqual(box.Items.Cast<string>()))
                    {
                        box.Items.Clear();
                        box.Items.AddRange(texts.ToArray());
                    }
                    // IndexOf gives -1 when nothing is selected or the item is not listed, and
                    // that clears the box's selection.
                    box.SelectedIndex = combo.Items.IndexOf(combo.SelectedItem);
                }
                finally
                {
                    updating = false;
                }
            };
            box.SelectedIndexChanged += (s, e) =>
            {
                // A user's choice sets the widget item at the same index as the selection. A
                // cleared selection (-1) is not passed on.
                if (!updating && box.SelectedIndex >= 0)
                {
                    combo.SelectedItem = combo.Items[box.SelectedIndex];
                }
            };
            return box;
        }
    }
}
