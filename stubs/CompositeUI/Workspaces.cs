// Stand-in for the Composite UI Application Block (CAB) smart-part workspaces: a workspace shows smart
// parts (controls), activates and closes them and tells its listeners. Only the members this project
// calls; TabWorkspace shows each smart part on its own tab page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.Utility;

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    public interface IWorkspace
    {
        object ActiveSmartPart { get; }

        IList<object> SmartParts { get; }

        event EventHandler<DataEventArgs<object>> SmartPartActivated;

        event EventHandler<CancelDataEventArgs<object>> SmartPartClosing;

        event EventHandler<DataEventArgs<object>> SmartPartClosed;

        void Show(object smartPart, string title);

        void Activate(object smartPart);

        void SetTitle(object smartPart, string title);

        /// <summary>Closes the smart part unless a SmartPartClosing listener cancels; returns whether it closed.</summary>
        bool Close(object smartPart);
    }
}

namespace Microsoft.Practices.CompositeUI.WinForms
{
    using Microsoft.Practices.CompositeUI.SmartParts;

    public class TabWorkspace : TabControl, IWorkspace
    {
        private readonly Dictionary<object, TabPage> fPages = new Dictionary<object, TabPage>();

        public event EventHandler<DataEventArgs<object>> SmartPartActivated;
        public event EventHandler<CancelDataEventArgs<object>> SmartPartClosing;
        public event EventHandler<DataEventArgs<object>> SmartPartClosed;

        public object ActiveSmartPart
        {
            get { return SelectedTab == null ? null : fPages.First(p => p.Value == SelectedTab).Key; }
        }

        public IList<object> SmartParts
        {
            get { return fPages.Keys.ToList(); }
        }

        public void Show(object smartPart, string title)
        {
            TabPage page;
            if (!fPages.TryGetValue(smartPart, out page))
            {
                Control control = (Control)smartPart;
                control.Dock = DockStyle.Fill;
                page = new TabPage(title);
                page.Controls.Add(control);
                fPages.Add(smartPart, page);
                TabPages.Add(page);
            }
            Activate(smartPart);
        }

        public void Activate(object smartPart)
        {
            TabPage page = fPages[smartPart];
            if (SelectedTab != page)
            {
                SelectedTab = page;
            }
            else
            {
                RaiseActivated(smartPart);
            }
        }

        public void SetTitle(object smartPart, string title)
        {
            TabPage page;
            if (fPages.TryGetValue(smartPart, out page))
            {
                page.Text = title;
            }
        }

        public bool Close(object smartPart)
        {
            TabPage page;
            // A smart part this workspace never showed just gives true here. CAB's workspaces
            // throw for a smart part that was not shown before.
            if (!fPages.TryGetValue(smartPart, out page))
            {
                return true;
            }
            CancelDataEventArgs<object> closing = new CancelDataEventArgs<object>(smartPart);
            if (SmartPartClosing != null)
            {
                SmartPartClosing(this, closing);
            }
            if (closing.Cancel)
            {
                return false;
            }
            fPages.Remove(smartPart);
            TabPages.Remove(page);
            page.Controls.Clear();
            page.Dispose();
            if (SmartPartClosed != null)
            {
                SmartPartClosed(this, new DataEventArgs<object>(smartPart));
            }
            return true;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            object active = ActiveSmartPart;
            if (active != null)
            {
                RaiseActivated(active);
            }
        }

        private void RaiseActivated(object smartPart)
        {
            if (SmartPartActivated != null)
            {
                SmartPartActivated(this, new DataEventArgs<object>(smartPart));
            }
        }
    }
}
