// Stand-in for Infragistics.Win.UltraWinTabControl and UltraWinTabs, written for this project
// from its callers; it is not the vendor's library. Tab headers are a ToolStrip of buttons;
// pages are panels of which only the selected one shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabs
{
    /// <summary>Lays out the tabs of a tab control (a handle for creation filters).</summary>
    public class TabManager
    {
        internal TabManager(Control control) { Control = control; }
        public Control Control { get; private set; }
    }

    public class TabLineUIElement : UIElement
    {
        public TabLineUIElement(UIElement parent, TabManager tabManager) : base(parent) { TabManager = tabManager; }
        public TabManager TabManager { get; private set; }
    }
}

namespace Infragistics.Win.UltraWinTabControl
{
    using Infragistics.Win.UltraWinTabs;

    public enum ViewStyle { Default, Standard, Office2003, Office2007, VisualStudio2005, Office2010 }
    public enum UltraTabControlStyle { Default, Flat, Wizard, PropertyPage, Office2007Ribbon }

    public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);

    public class SelectedTabChangedEventArgs : EventArgs
    {
        public SelectedTabChangedEventArgs(UltraTab tab) { Tab = tab; }
        public UltraTab Tab { get; private set; }
    }

    public class TabHeaderAreaUIElement : UIElement
    {
        public TabHeaderAreaUIElement(TabManager tabManager) { TabManager = tabManager; }
        public TabManager TabManager { get; private set; }
    }

    public class UltraTabPageControl : Panel
    {
        public UltraTab Tab { get; internal set; }
    }

    public class UltraTabSharedControlsPage : Panel { }

    public class UltraTab
    {
        private string text = string.Empty;
        internal UltraTabStripControlBase owner;
        public UltraTab() { }
        public UltraTab(string key, string text) { Key = key; this.text = text ?? string.Empty; }
        public string Key { get; set; }
        public string Text { get { return text; } set { text = value ?? string.Empty; owner?.RefreshHeaders(); } }
        public UltraTabPageControl TabPage { get; set; }
        public bool Selected
        {
            get { return owner != null && owner.SelectedTab == this; }
            set { if (value && owner != null) owner.SelectedTab = this; }
        }
    }

    public class UltraTabsCollection : IEnumerable<UltraTab>
    {
        private readonly List<UltraTab> list = new List<UltraTab>();
        private readonly UltraTabStripControlBase owner;
        internal UltraTabsCollection(UltraTabStripControlBase owner) { this.owner = owner; }

        public int Count { get { return list.Count; } }
        public UltraTab this[int index] { get { return list[index]; } }
        public UltraTab this[string key] { get { return list.Find(t => t.Key == key); } }
        public int IndexOf(string key) { return list.FindIndex(t => t.Key == key); }

        public UltraTab Add(string key, string text)
        {
            UltraTab tab = new UltraTab(key, text);
            AddRange(new[] { tab });
            return tab;
        }

        public void AddRange(UltraTab[] tabs)
        {
            foreach (UltraTab t in tabs)
            {
                t.owner = owner;
                if (t.TabPage != null) t.TabPage.Tab = t;
                list.Add(t);
            }
            owner.TabsChanged();
        }

        public void Remove(UltraTab tab)
        {
            int i = list.IndexOf(tab);
            if (i < 0) return;
            list.RemoveAt(i);
            tab.owner = null;
            owner.TabRemoved(tab, i);
        }

        /// <summary>Selects no tab on the way: one SelectedTabChanged with no tab once the strip is empty.</summary>
        public void Clear()
        {
            foreach (UltraTab t in list) t.owner = null;
            list.Clear();
            owner.TabRemoved(owner.SelectedTab, 0);
        }

        public IEnumerator<UltraTab> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>Shared work of the tab control and the tab strip.</summary>
    public abstract class UltraTabStripControlBase : Panel, ISupportInitialize
    {
        private readonly ToolStrip headers = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
        private UltraTab selected;
        private UltraTabSharedControlsPage sharedPage;
        private readonly TabManager tabManager;

        protected UltraTabStripControlBase()
        {
            Tabs = new UltraTabsCollection(this);
            tabManager = new TabManager(this);
            Controls.Add(headers);
        }

        public UltraTabsCollection Tabs { get; private set; }
        /// <summary>
        /// Stored only: the headers look the same for every view style, unlike Infragistics, which
        /// draws the tabs by it.
        /// </summary>
        public ViewStyle ViewStyle { get; set; }
        /// <summary>
        /// Stored only: the header buttons cannot be dragged, so tabs keep their order even when
        /// this is true. In Infragistics, true lets the user move them.
        /// </summary>
        public bool AllowTabMoving { get; set; }
        public IUIElementCreationFilter CreationFilter { get; set; }
        public event SelectedTabChangedEventHandler SelectedTabChanged;

        public UltraTabSharedControlsPage SharedControlsPage
        {
            get { return sharedPage; }
            set
            {
                sharedPage = value;
                if (value != null)
                {
                    value.Dock = DockStyle.Fill;
                    if (value.Parent != this) Controls.Add(value);
                }
                Arrange();
            }
        }

        /// <summary>The controls shown on every tab.</summary>
        public Control.ControlCollection SharedControls
        {
            get
            {
                if (sharedPage == null) SharedControlsPage = new UltraTabSharedControlsPage();
                return sharedPage.Controls;
            }
        }

        public UltraTab SelectedTab
        {
            get { return selected; }
            set
            {
                if (selected == value) return;
                selected = value;
                Arrange();
                SelectedTabChanged?.Invoke(this, new SelectedTabChangedEventArgs(value));
            }
        }

        public void BeginInit() { }
        public void EndInit() { Arrange(); }

        internal virtual bool HeadersHidden
        {
            get
            {
                // The filter is offered only this one header-area element, and a true result hides
                // the whole header strip. Infragistics offers the filter every UI element of the
                // control as it builds them.
                if (CreationFilter == null) return false;
                TabHeaderAreaUIElement area = new TabHeaderAreaUIElement(tabManager) { Rect = headers.Bounds };
                return CreationFilter.BeforeCreateChildElements(area);
            }
        }

        internal void TabsChanged()
        {
            if (selected == null && Tabs.Count > 0) SelectedTab = Tabs[0];
            else Arrange();
        }

        internal void TabRemoved(UltraTab tab, int index)
        {
            if (selected == tab)
            {
                selected = null;
                SelectedTab = Tabs.Count == 0 ? null : Tabs[Math.Min(index, Tabs.Count - 1)];
                if (Tabs.Count == 0) SelectedTabChanged?.Invoke(this, new SelectedTabChangedEventArgs(null));
            }
            Arrange();
        }

        internal void RefreshHeaders()
        {
            headers.Items.Clear();
            foreach (UltraTab t in Tabs)
            {
                UltraTab tab = t;
                ToolStripButton b = new ToolStripButton(t.Text) { Name = t.Key, Checked = t == selected };
                b.Click += delegate { SelectedTab = tab; };
                headers.Items.Add(b);
            }
            headers.Visible = !HeadersHidden;
        }

        /// <summary>Shows the selected tab's page over the shared controls page.</summary>
        internal void Arrange()
        {
            RefreshHeaders();
            foreach (UltraTab t in Tabs)
            {
                if (t.TabPage == null) continue;
                if (t.TabPage.Parent != this) Controls.Add(t.TabPage);
                t.TabPage.Dock = DockStyle.Fill;
                t.TabPage.Visible = t == selected;
            }
            if (selected?.TabPage != null) selected.TabPage.BringToFront();
            else sharedPage?.BringToFront();
            if (sharedPage != null) sharedPage.Visible = selected?.TabPage == null || sharedPage.Controls.Count > 0;
            headers.SendToBack();
        }
    }

    /// <summary>Tabs with pages.</summary>
    public class UltraTabControl : UltraTabStripControlBase
    {
        public UltraTabControlStyle Style { get; set; }
        /// <summary>
        /// Wizard is the only style that changes anything here, by hiding the headers. The other
        /// styles keep the same plain buttons, which Infragistics would draw differently.
        /// </summary>
        internal override bool HeadersHidden { get { return Style == UltraTabControlStyle.Wizard || base.HeadersHidden; } }
    }

    /// <summary>Tabs over one shared set of controls.</summary>
    public class UltraTabStripControl : UltraTabStripControlBase { }
}
