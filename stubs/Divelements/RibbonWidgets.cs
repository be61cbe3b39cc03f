// Stand-in for the widgets of the third-party Divelements SandRibbon control, which no served package
// gives: plain widget objects (buttons, combo boxes, labels, menus, popups, chunks) that a ribbon shows
// as tool strip items. Only the members this project calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Divelements.SandRibbon
{
    public enum TextContentRelation { Beside, Underneath }

    public class SuperToolTip
    {
        public SuperToolTip(string title)
            : this(title, null)
        {
        }

        public SuperToolTip(string title, string text)
            : this(title, text, null)
        {
        }

        public SuperToolTip(string title, string text, Image image)
            : this(title, text, image, false)
        {
        }

        public SuperToolTip(string title, string text, Image image, bool showHelpText)
        {
            Title = title;
            Text = text;
            Image = image;
        }

        public string Title { get; private set; }
        public string Text { get; private set; }

        /// <summary>The tool tip's heading (its title).</summary>
        public string FeatureName
        {
            get { return Title; }
            set { Title = value; }
        }
        public Image Image { get; private set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Text) ? Title : Title + "\n" + Text;
        }
    }

    /// <summary>Base of every widget; Changed fires when a shown property changes.</summary>
    public class WidgetBase
    {
        private string fText;
        private bool fEnabled = true;
        private bool fVisible = true;
        private Image fImage;

        public event EventHandler Changed;

        public string Text { get { return fText; } set { fText = value; OnChanged(); } }
        public bool Enabled { get { return fEnabled; } set { fEnabled = value; OnChanged(); } }
        public bool Visible { get { return fVisible; } set { fVisible = value; OnChanged(); } }
        public Image Image { get { return fImage; } set { fImage = value; OnChanged(); } }
        public SuperToolTip ToolTip { get; set; }
        public object Tag { get; set; }
        public Size MinimumSize { get; set; }
        public TextContentRelation TextContentRelation { get; set; }

        /// <summary>Activates the widget as a click would; widgets that do nothing on activation ignore it.</summary>
        public virtual void PerformActivate()
        {
        }

        protected void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }

    public class WidgetCollection : List<WidgetBase>
    {
        public event EventHandler CollectionChanged;

        public new void Add(WidgetBase widget)
        {
            base.Add(widget);
            OnCollectionChanged();
        }

        public new void AddRange(IEnumerable<WidgetBase> widgets)
        {
            base.AddRange(widgets);
            OnCollectionChanged();
        }

        public new void Remove(WidgetBase widget)
        {
            base.Remove(widget);
            OnCollectionChanged();
        }

        public new void Clear()
        {
            base.Clear();
            OnCollectionChanged();
        }

        private void OnCollectionChanged()
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, EventArgs.Empty);
            }
        }
    }

    public class ActivatableWidget : WidgetBase
    {
        public event EventHandler Activate;

        public override void PerformActivate()
        {
            if (Enabled && Activate != null)
            {
                Activate(this, EventArgs.Empty);
            }
        }
    }

    public class Button : ActivatableWidget
    {
        public Button()
        {
        }

        public Button(string text)
        {
            Text = text;
        }

        public Popup PopupWidget { get; set; }
    }

    public class GalleryButton : Button
    {
        public bool Stretch { get; set; }

        public GalleryButton()
        {
        }

        public GalleryButton(string text)
            : base(text)
        {
        }
    }

    public class MenuItem : ActivatableWidget
    {
    }

    public class Separator : WidgetBase
    {
    }

    public class Label : WidgetBase
    {
    }

    public class Menu : WidgetBase
    {
        public Menu()
        {
            Items = new WidgetCollection();
        }

        public WidgetCollection Items { get; private set; }
    }

    public class Popup : WidgetBase
    {
        public Popup()
        {
            Items = new WidgetCollection();
        }

        public WidgetCollection Items { get; private set; }

        /// <summary>Asks the ribbon that shows the popup's button to drop it down.</summary>
        public event EventHandler ShowRequested;

        public void ShowParented(bool keyboard)
        {
            if (ShowRequested != null)
            {
                ShowRequested(this, EventArgs.Empty);
            }
        }
    }

    public class ComboBox : WidgetBase
    {
        private WidgetBase fSelectedItem;

        public ComboBox()
        {
            Items = new WidgetCollection();
            Items.CollectionChanged += (s, e) => OnChanged();
        }

        public WidgetCollection Items { get; private set; }
        public Size DisplaySize { get; set; }
        public Size DropDownSize { get; set; }
        public bool Editable { get; set; }

        public event EventHandler SelectedItemChanged;

        public WidgetBase SelectedItem
        {
            get { return fSelectedItem; }
            set
            {
                if (fSelectedItem == value) return;
                fSelectedItem = value;
                OnChanged();
                if (SelectedItemChanged != null)
                {
                    SelectedItemChanged(this, EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>A titled group of widgets on a ribbon tab.</summary>
    public class RibbonChunk : WidgetBase
    {
        public RibbonChunk()
        {
            Items = new WidgetCollection();
        }

        public WidgetCollection Items { get; private set; }
    }
}
