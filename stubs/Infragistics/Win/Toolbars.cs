// Stand-in for Infragistics.Win.UltraWinToolbars, written for this project from its callers;
// it is not the vendor's library. The ribbon, application menu, quick-access toolbar and
// toolbars are shown as ToolStrip rows in the top dock area; popup menus are drop-downs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum ToolDisplayStyle { Default, DefaultForToolType, ImageOnlyOnToolbars, TextOnlyAlways, TextOnlyInMenus, ImageAndText }
    public enum DockedPosition { Top, Left, Right, Bottom, Floating }
    public enum StateButtonToolbarDisplayStyle { Button, Glyph }
    public enum GrabHandleStyle { Default, None, Office2003, Office2007, Standard, VisualStudio2005 }
    [Flags] public enum RuntimeCustomizationOptions { None = 0, AllowAltClickToolDragging = 1, AllowCustomizeDialog = 2, AllowImageEditing = 4, AllowToolbarCustomization = 8 }
    public enum FileMenuStyle { Default, ApplicationMenu, ApplicationMenu2010, None }
    public enum FormDisplayStyle { Default, Standard, RoundedFixed, RoundedSizable }

    public class ToolAppearances
    {
        public Appearance Appearance { get; set; } = new Appearance();
    }

    /// <summary>Properties that every instance of a tool key shares.</summary>
    public class SharedProps
    {
        public string Caption { get; set; } = string.Empty;
        public string Category { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public string ToolTipText { get; set; } = string.Empty;
        public ToolDisplayStyle DisplayStyle { get; set; }
        public ToolAppearances AppearancesSmall { get; } = new ToolAppearances();
        public ToolAppearances AppearancesLarge { get; } = new ToolAppearances();
        public Shortcut Shortcut { get; set; }
        public int MaxWidth { get; set; }
        public int Width { get; set; }
        public bool ShowInCustomizer { get; set; } = true;
        public bool Spring { get; set; }
        /// <summary>
        /// Rows always show the small image when it is set and fall back to the large one.
        /// Infragistics chooses between them by how large the tool is shown, such as large ribbon
        /// tools.
        /// </summary>
        internal Image Image { get { return (AppearancesSmall.Appearance?.Image ?? AppearancesLarge.Appearance?.Image) as Image; } }
    }

    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
    }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);
    public delegate void ToolEventHandler(object sender, ToolEventArgs e);
    public delegate void ToolDropdownEventHandler(object sender, ToolDropdownEventArgs e);
    public delegate void BeforeToolDropdownEventHandler(object sender, BeforeToolDropdownEventArgs e);
    public delegate void RibbonTabEventHandler(object sender, RibbonTabEventArgs e);
    public delegate void BeforeToolbarListDropdownEventHandler(object sender, BeforeToolbarListDropdownEventArgs e);

    public class ToolEventArgs : EventArgs
    {
        public ToolEventArgs(ToolBase tool) { Tool = tool; }
        public ToolBase Tool { get; private set; }
    }
    public class ToolClickEventArgs : ToolEventArgs { public ToolClickEventArgs(ToolBase tool) : base(tool) { } }
    public class ToolDropdownEventArgs : ToolEventArgs { public ToolDropdownEventArgs(ToolBase tool) : base(tool) { } }
    public class BeforeToolDropdownEventArgs : ToolEventArgs
    {
        public BeforeToolDropdownEventArgs(ToolBase tool) : base(tool) { }
        public bool Cancel { get; set; }
    }
    public class RibbonTabEventArgs : EventArgs
    {
        public RibbonTabEventArgs(RibbonTab tab) { Tab = tab; }
        public RibbonTab Tab { get; private set; }
    }
    public class BeforeToolbarListDropdownEventArgs : CancelEventArgs { }

    /// <summary>
    /// A tool. The manager's Tools hold the root tools; tools in groups, toolbars and menus are
    /// instances that resolve their shared state through the root tool of the same key.
    /// </summary>
    public abstract class ToolBase
    {
        private readonly SharedProps sharedProps;
        internal ToolsCollectionBase owner;

        protected ToolBase(string key)
        {
            Key = key;
            sharedProps = new SharedProps();
        }

        public string Key { get; private set; }
        public object Tag { get; set; }
        public InstanceProps InstanceProps { get; private set; } = new InstanceProps();
        public SharedProps SharedProps { get { return Root.sharedProps; } }
        public SharedProps SharedPropsInternal { get { return Root.sharedProps; } }
        public UltraToolbarsManager ToolbarsManager { get { return owner?.Manager; } }
        /// <summary>The popup menu whose Tools hold this instance, or null.</summary>
        public PopupMenuTool OwningMenu { get { return owner?.OwnerTool as PopupMenuTool; } }

        internal ToolBase Root
        {
            get
            {
                UltraToolbarsManager m = ToolbarsManager;
                if (m != null && owner != m.Tools)
                {
                    ToolBase r = m.Tools.Find(Key);
                    if (r != null) return r;
                }
                return this;
            }
        }

        internal ToolBase NewInstance()
        {
            ToolBase t = (ToolBase)MemberwiseClone();
            t.owner = null;
            t.InstanceProps = new InstanceProps();
            t.ToolClick = null; t.ToolValueChanged = null; t.AfterToolCloseup = null; t.BeforeToolDropdown = null;
            return t;
        }

        public event ToolClickEventHandler ToolClick;
        public event ToolEventHandler ToolValueChanged;
        public event ToolDropdownEventHandler AfterToolCloseup;
        public event BeforeToolDropdownEventHandler BeforeToolDropdown;

        internal void RaiseToolClick(ToolClickEventArgs e) { ToolClick?.Invoke(this, e); }
        internal void RaiseToolValueChanged(ToolEventArgs e) { ToolValueChanged?.Invoke(this, e); }
        internal void RaiseAfterToolCloseup(ToolDropdownEventArgs e) { AfterToolCloseup?.Invoke(this, e); }
        internal void RaiseBeforeToolDropdown(BeforeToolDropdownEventArgs e) { BeforeToolDropdown?.Invoke(this, e); }
    }

    public class ButtonTool : ToolBase { public ButtonTool(string key) : base(key) { } }

    public class LabelTool : ToolBase { public LabelTool(string key) : base(key) { } }

    public class TextBoxTool : ToolBase
    {
        public TextBoxTool(string key) : base(key) { }
    }

    public class StateButtonTool : ToolBase
    {
        private bool isChecked;
        /// <summary>
        /// The option set key is ignored, so checking one tool leaves the others of its set
        /// checked. In Infragistics, tools that share an option set key act as one exclusive group.
        /// </summary>
        public StateButtonTool(string key, string optionSetKey) : base(key) { }
        public bool Checked { get { return ((StateButtonTool)Root).isChecked; } set { ((StateButtonTool)Root).isChecked = value; } }
        public StateButtonToolbarDisplayStyle ToolbarDisplayStyle { get; set; }
    }

    public class ComboBoxTool : ToolBase
    {
        private ValueList valueList = new ValueList();
        private int selectedIndex = -1;
        public ComboBoxTool(string key) : base(key) { }
        public ValueList ValueList { get { return ((ComboBoxTool)Root).valueList; } set { ((ComboBoxTool)Root).valueList = value ?? new ValueList(); } }
        public int SelectedIndex
        {
            get { ComboBoxTool r = (ComboBoxTool)Root; return r.selectedIndex < r.valueList.ValueListItems.Count ? r.selectedIndex : -1; }
            set { ((ComboBoxTool)Root).selectedIndex = value; }
        }
        public object SelectedItem { get { int i = SelectedIndex; return i < 0 ? null : ValueList.ValueListItems[i]; } }
        public object Value { get { return (SelectedItem as ValueListItem)?.DataValue; } }
    }

    public class ControlContainerTool : ToolBase
    {
        private Control control;
        /// <summary>Holds the contained control wherever the tool is shown.</summary>
        internal Panel holder;
        public ControlContainerTool(string key) : base(key) { }
        public Control Control
        {
            get { return ((ControlContainerTool)Root).control; }
            set
            {
                ControlContainerTool r = (ControlContainerTool)Root;
                r.control = value;
                if (r.holder != null)
                {
                    r.holder.Controls.Clear();
                    if (value != null) r.holder.Controls.Add(value);
                }
            }
        }
    }

    public class PopupMenuTool : ToolBase
    {
        public PopupMenuTool(string key) : base(key) { Tools = new ToolsCollection(this); }
        public ToolsCollection Tools { get; private set; }

        /// <summary>Opens the popup at the mouse position.</summary>
        public void ShowPopup() { ToolbarsManager?.ShowPopup(Key, Cursor.Position); }
    }

    // ------------------------------------------------------------------------------------
    // Collections

    public abstract class ToolsCollectionBase : IEnumerable<ToolBase>
    {
        protected readonly List<ToolBase> list = new List<ToolBase>();
        internal abstract UltraToolbarsManager Manager { get; }
        internal virtual ToolBase OwnerTool { get { return null; } }

        public int Count { get { return list.Count; } }
        public ToolBase this[int index] { get { return list[index]; } }
        public ToolBase this[string key]
        {
            get
            {
                ToolBase t = Find(key);
                if (t == null) throw new KeyNotFoundException(key);
                return t;
            }
        }
        public bool Exists(string key) { return Find(key) != null; }
        public int IndexOf(string key) { return list.FindIndex(t => t.Key == key); }
        internal ToolBase Find(string key) { return list.Find(t => t.Key == key); }

        protected void Insert(ToolBase tool)
        {
            tool.owner = this;
            list.Add(tool);
            Manager?.Changed(this);
        }
        public void Remove(ToolBase tool)
        {
            if (list.Remove(tool)) tool.owner = null;
            Manager?.Changed(this);
        }
        public void Clear()
        {
            foreach (ToolBase t in list) t.owner = null;
            list.Clear();
            Manager?.Changed(this);
        }

        public IEnumerator<ToolBase> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>The manager's own tools, one per key.</summary>
    public class RootToolsCollection : ToolsCollectionBase
    {
        private readonly UltraToolbarsManager manager;
        internal RootToolsCollection(UltraToolbarsManager manager) { this.manager = manager; }
        internal override UltraToolbarsManager Manager { get { return manager; } }

        public ToolBase Add(ToolBase tool)
        {
            if (Exists(tool.Key)) throw new ArgumentException("A tool with key '" + tool.Key + "' already exists.");
            Insert(tool);
            return tool;
        }
        public void AddRange(ToolBase[] tools) { foreach (ToolBase t in tools) Add(t); }
    }

    /// <summary>Tool instances in a menu, ribbon group or toolbar.</summary>
    public class ToolsCollection : ToolsCollectionBase
    {
        private readonly object owner;
        internal ToolsCollection(object owner) { this.owner = owner; }
        internal override ToolBase OwnerTool { get { return owner as ToolBase; } }
        internal override UltraToolbarsManager Manager
        {
            get
            {
                if (owner is ToolBase) return ((ToolBase)owner).ToolbarsManager;
                if (owner is RibbonGroup) return ((RibbonGroup)owner).Tab?.Ribbon?.Manager;
                if (owner is UltraToolbar) return ((UltraToolbar)owner).Manager;
                return (owner as Ribbon)?.Manager;
            }
        }

        /// <summary>Adds an instance of a tool; a tool already placed elsewhere is copied.</summary>
        public ToolBase Add(ToolBase tool)
        {
            ToolBase inst = tool.owner == null ? tool : tool.NewInstance();
            Insert(inst);
            return inst;
        }
        public void AddRange(ToolBase[] tools) { foreach (ToolBase t in tools) Add(t); }

        /// <summary>Adds an instance of the manager's tool with this key.</summary>
        public ToolBase AddTool(string key)
        {
            UltraToolbarsManager m = Manager;
            if (m == null) throw new InvalidOperationException("The collection has no toolbars manager.");
            return Add(m.Tools[key]);
        }
    }

    // ------------------------------------------------------------------------------------
    // Ribbon, toolbars

    public class RibbonGroup
    {
        public RibbonGroup(string key) { Key = key; Caption = key; Tools = new ToolsCollection(this); }
        public string Key { get; private set; }
        public string Caption { get; set; }
        public ToolsCollection Tools { get; private set; }
        internal RibbonTab Tab { get; set; }
    }

    public class RibbonGroupCollection : IEnumerable<RibbonGroup>
    {
        private readonly List<RibbonGroup> list = new List<RibbonGroup>();
        private readonly RibbonTab tab;
        internal RibbonGroupCollection(RibbonTab tab) { this.tab = tab; }
        public int Count { get { return list.Count; } }
        public RibbonGroup this[int index] { get { return list[index]; } }
        public RibbonGroup this[string key] { get { return list[IndexOf(key)]; } }
        public int IndexOf(string key) { return list.FindIndex(g => g.Key == key); }
        public RibbonGroup Add(string key) { RibbonGroup g = new RibbonGroup(key); AddRange(new[] { g }); return g; }
        public void AddRange(RibbonGroup[] groups)
        {
            foreach (RibbonGroup g in groups) { g.Tab = tab; list.Add(g); }
            tab.Ribbon?.Manager?.Changed(this);
        }
        public IEnumerator<RibbonGroup> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class RibbonTabSettings
    {
        public Appearance Appearance { get; set; }
    }

    public class RibbonTab
    {
        public RibbonTab(string key) { Key = key; Caption = key; Groups = new RibbonGroupCollection(this); }
        public string Key { get; private set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public RibbonGroupCollection Groups { get; private set; }
        public RibbonTabSettings Settings { get; } = new RibbonTabSettings();
        internal Ribbon Ribbon { get; set; }
    }

    public class RibbonTabCollection : IEnumerable<RibbonTab>
    {
        private readonly List<RibbonTab> list = new List<RibbonTab>();
        private readonly Ribbon ribbon;
        internal RibbonTabCollection(Ribbon ribbon) { this.ribbon = ribbon; }
        public int Count { get { return list.Count; } }
        public RibbonTab this[int index] { get { return list[index]; } }
        public RibbonTab this[string key] { get { return list.Find(t => t.Key == key); } }
        public void AddRange(RibbonTab[] tabs)
        {
            foreach (RibbonTab t in tabs) { t.Ribbon = ribbon; list.Add(t); }
            ribbon.Manager.Changed(this);
        }
        public IEnumerator<RibbonTab> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class ToolAreaSettings
    {
        public DefaultableBoolean UseLargeImages { get; set; }
        public ToolDisplayStyle ToolDisplayStyle { get; set; }
    }

    /// <summary>An area of the application menu or the quick-access toolbar.</summary>
    public class ToolArea
    {
        internal ToolArea(Ribbon ribbon) { NonInheritedTools = new ToolsCollection(ribbon); }
        public ToolsCollection NonInheritedTools { get; private set; }
        public ToolAreaSettings Settings { get; } = new ToolAreaSettings();
    }

    public class ApplicationMenu
    {
        internal ApplicationMenu(Ribbon ribbon)
        {
            ToolAreaLeft = new ToolArea(ribbon);
            ToolAreaRight = new ToolArea(ribbon);
            FooterToolbar = new ToolArea(ribbon);
        }
        public ToolArea ToolAreaLeft { get; private set; }
        public ToolArea ToolAreaRight { get; private set; }
        public ToolArea FooterToolbar { get; private set; }
    }

    public class Ribbon
    {
        private RibbonTab selectedTab;
        private string caption;
        internal Ribbon(UltraToolbarsManager manager)
        {
            Manager = manager;
            NonInheritedRibbonTabs = new RibbonTabCollection(this);
            ApplicationMenu = new ApplicationMenu(this);
            QuickAccessToolbar = new ToolArea(this);
        }
        internal UltraToolbarsManager Manager { get; private set; }
        public RibbonTabCollection NonInheritedRibbonTabs { get; private set; }
        public ApplicationMenu ApplicationMenu { get; private set; }
        public ToolArea QuickAccessToolbar { get; private set; }
        public Image ApplicationMenuButtonImage { get; set; }
        /// <summary>
        /// Stored only: the application menu item is added even for FileMenuStyle.None, which in
        /// Infragistics leaves the ribbon without an application menu.
        /// </summary>
        public FileMenuStyle FileMenuStyle { get; set; }
        public UIElementBorderStyle GroupBorderStyle { get; set; }
        public bool Visible { get; set; }

        /// <summary>The ribbon caption is the title text of the form the manager docks in.</summary>
        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                Form f = Manager.DockWithinContainer as Form;
                if (f != null && !string.IsNullOrEmpty(value)) f.Text = value;
            }
        }

        public RibbonTab SelectedTab
        {
            get { return selectedTab; }
            set
            {
                if (selectedTab == value) return;
                selectedTab = value;
                Manager.Changed(this);
            }
        }
    }

    public class UltraToolbarSettings
    {
        public DefaultableBoolean AllowCustomize { get; set; }
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean AllowHiding { get; set; }
        public GrabHandleStyle GrabHandleStyle { get; set; }
    }

    public class UltraToolbar
    {
        public UltraToolbar(string key) { Text = key; NonInheritedTools = new ToolsCollection(this); }
        public string Text { get; set; }
        public int DockedColumn { get; set; }
        public int DockedRow { get; set; }
        public Point FloatingLocation { get; set; }
        public Size FloatingSize { get; set; }
        public bool ShowInToolbarList { get; set; } = true;
        public ToolsCollection NonInheritedTools { get; private set; }
        public UltraToolbarSettings Settings { get; } = new UltraToolbarSettings();
        internal UltraToolbarsManager Manager { get; set; }
    }

    public class UltraToolbarsCollection : IEnumerable<UltraToolbar>
    {
        private readonly List<UltraToolbar> list = new List<UltraToolbar>();
        private readonly UltraToolbarsManager manager;
        internal UltraToolbarsCollection(UltraToolbarsManager manager) { this.manager = manager; }
        public int Count { get { return list.Count; } }
        public UltraToolbar this[int index] { get { return list[index]; } }
        public void AddRange(UltraToolbar[] toolbars)
        {
            foreach (UltraToolbar t in toolbars) { t.Manager = manager; list.Add(t); }
            manager.Changed(this);
        }
        public IEnumerator<UltraToolbar> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class MiniToolbar
    {
        public int ToolRowCount { get; set; }
    }

    public class RibbonCaptionAreaUIElement : UIElement { public RibbonCaptionAreaUIElement(UIElement parent) : base(parent) { } }
    public class QatQuickCustomizeToolUIElement : UIElement { public QatQuickCustomizeToolUIElement(UIElement parent) : base(parent) { } }

    // ------------------------------------------------------------------------------------
    // Dock area

    /// <summary>Docks itself by DockedPosition and holds the manager's rows (top area only).</summary>
    public class UltraToolbarsDockArea : Control
    {
        private DockedPosition dockedPosition;
        private UltraToolbarsManager manager;
        private int laidWidth;

        public UltraToolbarsDockArea() { Dock = DockStyle.Top; }

        public DockedPosition DockedPosition
        {
            get { return dockedPosition; }
            set
            {
                dockedPosition = value;
                Dock = value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right
                    : value == DockedPosition.Bottom ? DockStyle.Bottom : DockStyle.Top;
                manager?.Changed(this);
            }
        }

        public int InitialResizeAreaExtent { get; set; }

        public UltraToolbarsManager ToolbarsManager
        {
            get { return manager; }
            set { manager = value; manager?.AddDockArea(this); }
        }

        /// <summary>The sum of the rows' heights (or widths for side areas).</summary>
        private int Extent
        {
            get
            {
                int n = 0;
                foreach (Control c in Controls)
                    if (c.Visible) n += Dock == DockStyle.Left || Dock == DockStyle.Right ? c.Width : c.Height;
                return n;
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (Dock == DockStyle.Left || Dock == DockStyle.Right) width = Extent; else height = Extent;
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>The ribbon's groups are laid out in rows again when the width changes.</summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Width != laidWidth) { laidWidth = Width; manager?.Changed(this); }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Size old = Size;
            Size = Size;
            if (Size != old) Parent?.PerformLayout();
        }
    }

    /// <summary>Hosts a control container tool's holder at the holder's own size (Mono's rows ask
    /// the item for its preferred size, which a panel reports as empty).</summary>
    internal class ContainerHost : ToolStripControlHost
    {
        internal Size Wanted;
        internal ContainerHost(Control c) : base(c) { Wanted = c.Size; }
        public override Size GetPreferredSize(Size constrainingSize) { return Wanted; }
    }

    // ------------------------------------------------------------------------------------
    // Manager

    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        private readonly List<UltraToolbarsDockArea> dockAreas = new List<UltraToolbarsDockArea>();
        private readonly List<Action> syncs = new List<Action>();
        private bool dirty = true, initializing, tabEventRaised;
        private Control dockWithin;
        private ToolStripMenuItem shortcuts;

        public UltraToolbarsManager() { Tools = new RootToolsCollection(this); Ribbon = new Ribbon(this); Toolbars = new UltraToolbarsCollection(this); Application.Idle += OnIdle; }
        public UltraToolbarsManager(IContainer container) : this() { container?.Add(this); }

        public RootToolsCollection Tools { get; private set; }
        public Ribbon Ribbon { get; private set; }
        public UltraToolbarsCollection Toolbars { get; private set; }
        public MiniToolbar MiniToolbar { get; } = new MiniToolbar();
        public int DesignerFlags { get; set; }
        public Control DockWithinContainer { get { return dockWithin; } set { dockWithin = value; } }
        public Type DockWithinContainerBaseType { get; set; }
        /// <summary>
        /// Stored only: the form keeps its own Windows border and caption, which Infragistics
        /// redraws for the rounded styles.
        /// </summary>
        public FormDisplayStyle FormDisplayStyle { get; set; }
        /// <summary>
        /// Stored only: nothing is merged into an MDI parent's toolbars here, which Infragistics
        /// does when this is true.
        /// </summary>
        public bool MdiMergeable { get; set; }
        public bool Office2007UICompatibility { get; set; }
        /// <summary>
        /// Stored only: no runtime customizing, such as Alt-dragging tools or the customize dialog,
        /// is offered here, whatever the flags.
        /// </summary>
        public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }
        public int ShowFullMenusDelay { get; set; }
        public bool ShowQuickCustomizeButton { get; set; }
        /// <summary>
        /// Stored only: this filter is never called here, while Infragistics passes it each UI
        /// element of the toolbars and ribbon as they are built.
        /// </summary>
        public IUIElementCreationFilter CreationFilter { get; set; }

        public event ToolClickEventHandler ToolClick;
        public event RibbonTabEventHandler AfterRibbonTabSelected;
        /// <summary>
        /// Never raised here, since no toolbar list is shown; Infragistics raises it before its
        /// list of toolbars drops down.
        /// </summary>
        public event BeforeToolbarListDropdownEventHandler BeforeToolbarListDropdown;

        public void BeginInit() { initializing = true; }
        public void EndInit() { initializing = false; Build(); }

        /// <summary>Opens the popup menu tool with this key at a screen point.</summary>
        public void ShowPopup(string key, Point screenPoint)
        {
            ToolBase tool = Tools.Find(key);
            if (tool == null) return;
            ContextMenuStrip menu = new ContextMenuStrip();
            FillMenu(tool, menu.Items);
            menu.Show(screenPoint);
        }

        public void ShowPopup(string key) { ShowPopup(key, Cursor.Position); }

        /// <summary>A right click on the control or on any control inside it opens the popup.</summary>
        public void SetContextMenuUltra(Control control, string key)
        {
            Action<Control> hook = null;
            hook = c =>
            {
                c.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) ShowPopup(key, c.PointToScreen(e.Location)); };
                c.ControlAdded += (s, e) => hook(e.Control);
                foreach (Control child in c.Controls) hook(child);
            };
            hook(control);
        }

        internal void AddDockArea(UltraToolbarsDockArea area)
        {
            if (!dockAreas.Contains(area)) dockAreas.Add(area);
            dirty = true;
        }

        /// <summary>Marks the shown layout stale when something shown in a row changes.</summary>
        internal void Changed(object what)
        {
            if (what is RootToolsCollection || (what is ToolsCollection && ((ToolsCollection)what).OwnerTool != null)) return;
            dirty = true;
        }

        protected override void Dispose(bool disposing)
        {
            Application.Idle -= OnIdle;
            shortcuts?.Dispose();
            base.Dispose(disposing);
        }

        private void OnIdle(object sender, EventArgs e)
        {
            // The first tab is selected once the form is shown, as a user would see it.
            if (!tabEventRaised && dockWithin != null && dockWithin.IsHandleCreated && Ribbon.Visible)
            {
                tabEventRaised = true;
                foreach (RibbonTab t in Ribbon.NonInheritedRibbonTabs)
                    if (t.Visible) { SelectTab(Ribbon.SelectedTab ?? t); break; }
            }
            if (dirty) Build();
            foreach (Action a in syncs) a();
        }

        internal void SelectTab(RibbonTab tab)
        {
            Ribbon.SelectedTab = tab;
            AfterRibbonTabSelected?.Invoke(this, new RibbonTabEventArgs(tab));
        }

        internal void OnToolClick(ToolBase inst)
        {
            ToolBase root = inst.Root;
            if (!root.SharedProps.Enabled) return;
            StateButtonTool state = root as StateButtonTool;
            if (state != null) state.Checked = !state.Checked;
            ToolClickEventArgs e = new ToolClickEventArgs(inst);
            root.RaiseToolClick(e);
            ToolClick?.Invoke(this, e);
        }

        internal void OnValueChanged(ToolBase inst)
        {
            ToolEventArgs e = new ToolEventArgs(inst);
            inst.Root.RaiseToolValueChanged(e);
        }

        internal void OnCloseup(ToolBase inst)
        {
            ToolDropdownEventArgs e = new ToolDropdownEventArgs(inst);
            inst.Root.RaiseAfterToolCloseup(e);
        }

        /// <summary>Raises BeforeToolDropdown, then lists the popup's tools as they are now.</summary>
        internal void FillMenu(ToolBase popupInst, ToolStripItemCollection items)
        {
            PopupMenuTool popup = popupInst.Root as PopupMenuTool;
            items.Clear();
            if (popup == null) return;
            BeforeToolDropdownEventArgs e = new BeforeToolDropdownEventArgs(popupInst);
            popup.RaiseBeforeToolDropdown(e);
            if (e.Cancel) return;
            foreach (ToolBase t in popup.Tools)
            {
                if (t.InstanceProps.IsFirstInGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(MakeItem(t, true, null));
            }
            if (items.Count == 0) items.Add(new ToolStripMenuItem("(none)") { Enabled = false });
        }

        /// <summary>Makes the item that shows a tool instance, and keeps it in step with the tool.</summary>
        internal ToolStripItem MakeItem(ToolBase inst, bool inMenu, List<Action> keep)
        {
            ToolBase root = inst.Root;
            ToolStripItem item;
            bool syncing = false;
            Action sync = null;
            if (root is PopupMenuTool)
            {
                ToolStripDropDownItem dd = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
                dd.DropDownItems.Add(new ToolStripMenuItem("(none)") { Enabled = false });
                dd.DropDownOpening += delegate { FillMenu(inst, dd.DropDownItems); };
                item = dd;
            }
            else if (root is ComboBoxTool)
            {
                ComboBoxTool combo = (ComboBoxTool)inst;
                ToolStripComboBox cb = new ToolStripComboBox();
                // The box is always a pick-only list, so text cannot be typed in; the Infragistics
                // combo tool can also be an editable box.
                cb.DropDownStyle = ComboBoxStyle.DropDownList;
                cb.Width = root.SharedProps.Width > 0 ? root.SharedProps.Width : 150;
                cb.SelectedIndexChanged += delegate
                {
                    if (syncing) return;
                    combo.SelectedIndex = cb.SelectedIndex;
                    OnValueChanged(inst);
                };
                cb.DropDownClosed += delegate { OnCloseup(inst); };
                item = cb;
                sync = delegate
                {
                    syncing = true;
                    ValueListItemsCollection vl = combo.ValueList.ValueListItems;
                    bool same = cb.Items.Count == vl.Count;
                    for (int i = 0; same && i < vl.Count; i++) same = Equals(cb.Items[i], vl[i].DisplayText);
                    if (!same)
                    {
                        cb.Items.Clear();
                        foreach (ValueListItem v in vl) cb.Items.Add(v.DisplayText);
                    }
                    if (cb.SelectedIndex != combo.SelectedIndex) cb.SelectedIndex = combo.SelectedIndex;
                    syncing = false;
                };
            }
            else if (root is LabelTool)
            {
                item = new ToolStripLabel();
            }
            else if (root is TextBoxTool)
            {
                // The text box is not wired to the tool, so typing raises no ToolValueChanged,
                // which the Infragistics text box tool raises as its text changes.
                item = new ToolStripTextBox();
            }
            else if (root is ControlContainerTool)
            {
                ControlContainerTool cct = (ControlContainerTool)root;
                if (cct.holder == null)
                {
                    cct.holder = new Panel { Size = new Size(280, 84) };
                    if (cct.Control != null) cct.holder.Controls.Add(cct.Control);
                }
                ContainerHost host = new ContainerHost(cct.holder) { AutoSize = false, Size = cct.holder.Size };
                item = host;
                sync = delegate
                {
                    int w = root.SharedProps.MaxWidth > 0 ? root.SharedProps.MaxWidth : root.SharedProps.Width > 0 ? root.SharedProps.Width : 280;
                    if (host.Wanted.Width != w) { host.Wanted = new Size(w, host.Wanted.Height); host.Size = host.Wanted; host.Owner?.PerformLayout(); }
                };
            }
            else
            {
                item = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
                item.Click += delegate { OnToolClick(inst); };
            }

            Action common = delegate
            {
                SharedProps sp = root.SharedProps;
                string text = sp.Caption;
                if (item.Text != text && !(item is ToolStripComboBox) && !(item is ToolStripTextBox) && !(item is ToolStripControlHost)) item.Text = text;
                if (item.ToolTipText != sp.ToolTipText) item.ToolTipText = sp.ToolTipText;
                if (item.Enabled != sp.Enabled) item.Enabled = sp.Enabled;
                if (item.Available != sp.Visible)
                {
                    item.Available = sp.Visible;
                    // Mono does not lay out a shown row again for this, so the rows are built anew.
                    if (item.Owner != null) dirty = true;
                }
                Image img = sp.Image;
                if (item.Image != img && !(item is ToolStripControlHost)) item.Image = img;
                if (root is StateButtonTool)
                {
                    bool c = ((StateButtonTool)root).Checked;
                    if (item is ToolStripMenuItem && ((ToolStripMenuItem)item).Checked != c) ((ToolStripMenuItem)item).Checked = c;
                    if (item is ToolStripButton && ((ToolStripButton)item).Checked != c) ((ToolStripButton)item).Checked = c;
                }
                sync?.Invoke();
            };
            item.Name = inst.Key;
            // Every item shows image and text whatever SharedProps.DisplayStyle or a tool area's
            // ToolDisplayStyle says. Infragistics honours those settings, for example image only
            // on toolbars, or text only.
            item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            item.Tag = inst;
            common();
            keep?.Add(common);
            return item;
        }

        private ToolStrip NewRow(UltraToolbarsDockArea area, ToolStrip row)
        {
            row.Dock = DockStyle.Top;
            row.GripStyle = ToolStripGripStyle.Hidden;
            row.CanOverflow = true;
            area.Controls.Add(row);
            row.BringToFront();
            return row;
        }

        private void AddTools(ToolStripItemCollection items, ToolsCollection tools)
        {
            foreach (ToolBase t in tools)
            {
                if (t.InstanceProps.IsFirstInGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(MakeItem(t, false, syncs));
            }
        }

        /// <summary>Builds the rows of the top dock area from the ribbon and toolbars.</summary>
        internal void Build()
        {
            if (initializing) return;
            UltraToolbarsDockArea area = dockAreas.Find(a => a.DockedPosition == DockedPosition.Top);
            if (area == null) return;
            dirty = false;
            syncs.Clear();
            area.SuspendLayout();
            List<Control> old = new List<Control>();
            foreach (Control c in area.Controls) old.Add(c);
            area.Controls.Clear();
            foreach (Control c in old)
            {
                // Rows are dropped without disposing, so contained controls live on.
                ((ToolStrip)c).Items.Clear();
            }

            if (Ribbon.Visible)
            {
                // Row 1: application menu, quick-access tools and the ribbon tabs.
                ToolStrip top = NewRow(area, new MenuStrip());
                ToolStripMenuItem app = new ToolStripMenuItem(Ribbon.ApplicationMenuButtonImage != null ? string.Empty : "Menu");
                app.Image = Ribbon.ApplicationMenuButtonImage;
                app.ImageScaling = ToolStripItemImageScaling.None;
                app.DropDownItems.Add(new ToolStripMenuItem("(none)") { Enabled = false });
                app.DropDownOpening += delegate
                {
                    app.DropDownItems.Clear();
                    // The three areas run one after another in a single drop-down, split by
                    // separators. Infragistics shows the left and right areas side by side with
                    // the footer below them.
                    foreach (ToolArea ta in new[] { Ribbon.ApplicationMenu.ToolAreaLeft, Ribbon.ApplicationMenu.ToolAreaRight, Ribbon.ApplicationMenu.FooterToolbar })
                    {
                        if (ta.NonInheritedTools.Count > 0 && app.DropDownItems.Count > 0) app.DropDownItems.Add(new ToolStripSeparator());
                        foreach (ToolBase t in ta.NonInheritedTools) app.DropDownItems.Add(MakeItem(t, true, null));
                    }
                };
                top.Items.Add(app);
                AddTools(top.Items, Ribbon.QuickAccessToolbar.NonInheritedTools);
                if (Ribbon.NonInheritedRibbonTabs.Count > 0) top.Items.Add(new ToolStripSeparator());
                foreach (RibbonTab tab in Ribbon.NonInheritedRibbonTabs)
                {
                    RibbonTab t = tab;
                    ToolStripButton b = new ToolStripButton(t.Caption) { Name = "RibbonTab_" + t.Key, Tag = t };
                    b.Image = t.Settings.Appearance?.Image as Image;
                    b.Click += delegate { if (Ribbon.SelectedTab != t) SelectTab(t); };
                    top.Items.Add(b);
                    syncs.Add(delegate
                    {
                        if (b.Text != t.Caption) b.Text = t.Caption;
                        if (b.Checked != (Ribbon.SelectedTab == t)) b.Checked = Ribbon.SelectedTab == t;
                        if (b.Available != t.Visible) b.Available = t.Visible;
                    });
                }

                // Row 2 on: the groups of the selected tab; a group that does not fit starts a new row.
                RibbonTab sel = Ribbon.SelectedTab;
                if (sel != null)
                {
                    ToolStrip groups = NewRow(area, new ToolStrip());
                    foreach (RibbonGroup g in sel.Groups)
                    {
                        RibbonGroup group = g;
                        List<ToolStripItem> items = new List<ToolStripItem>();
                        ToolStripLabel caption = new ToolStripLabel(g.Caption) { ForeColor = SystemColors.GrayText, Name = "RibbonGroup_" + g.Key };
                        items.Add(caption);
                        syncs.Add(delegate { if (caption.Text != group.Caption) caption.Text = group.Caption; });
                        foreach (ToolBase t in g.Tools)
                        {
                            if (t.InstanceProps.IsFirstInGroup && items.Count > 1) items.Add(new ToolStripSeparator());
                            items.Add(MakeItem(t, false, syncs));
                        }
                        int start = groups.Items.Count, width = 0;
                        if (start > 0) groups.Items.Add(new ToolStripSeparator());
                        foreach (ToolStripItem it in items) groups.Items.Add(it);
                        foreach (ToolStripItem it in groups.Items) if (it.Available) width += it.GetPreferredSize(Size.Empty).Width + it.Margin.Horizontal;
                        // Infragistics keeps a tab's groups on one ribbon row and collapses the
                        // groups that do not fit, rather than wrapping them onto further rows as
                        // here.
                        if (start > 0 && width + 20 > area.Width)
                        {
                            while (groups.Items.Count > start) groups.Items.RemoveAt(start);
                            groups = NewRow(area, new ToolStrip());
                            foreach (ToolStripItem it in items) groups.Items.Add(it);
                        }
                    }
                }
            }

            foreach (UltraToolbar tb in Toolbars)
            {
                // Each toolbar takes its own row in the top area whatever its DockedRow,
                // DockedColumn, floating or settings values. Infragistics docks toolbars by those
                // values and lets them float.
                ToolStrip row = NewRow(area, new ToolStrip());
                AddTools(row.Items, tb.NonInheritedTools);
            }
            // Tools with a Shortcut are hidden menu items in the first row, which the form's
            // ProcessCmdKey clicks; the items built before are disposed, which unlists their keys.
            shortcuts?.Dispose();
            shortcuts = new ToolStripMenuItem { Available = false };
            foreach (ToolBase t in Tools)
            {
                ToolBase tool = t;
                if (t.SharedProps.Shortcut != Shortcut.None)
                    shortcuts.DropDownItems.Add(new ToolStripMenuItem(null, null, delegate { OnToolClick(tool); }) { ShortcutKeys = (Keys)t.SharedProps.Shortcut });
            }
            if (area.Controls.Count > 0) ((ToolStrip)area.Controls[0]).Items.Add(shortcuts);
            foreach (Action a in syncs) a();
            // A row that holds a control container tool is as tall as that control.
            foreach (ToolStrip r in area.Controls)
                foreach (ToolStripItem it in r.Items)
                    if (it is ContainerHost && ((ContainerHost)it).Wanted.Height + r.Padding.Vertical + 2 > r.Height)
                    {
                        r.AutoSize = false;
                        r.Height = ((ContainerHost)it).Wanted.Height + r.Padding.Vertical + 2;
                    }
            area.ResumeLayout(true);
            area.Size = area.Size;
        }
    }
}
