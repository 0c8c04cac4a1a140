// Stand-in for Infragistics.Win.UltraWinDock, written for this project from its callers; it is
// not the vendor's library. Panes stay where the designer put them: the dock areas and windows
// are plain panels, and a window shows its pane's text as a caption.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinDock
{
    public enum DockedLocation { Floating, DockedLeft, DockedRight, DockedTop, DockedBottom }
    public enum WindowStyle { Standard, VisualStudio2005, VisualStudio2008, Office2007, WindowsVista }

    public class DockablePaneSettings
    {
        public DefaultableBoolean AllowClose { get; set; }
        public DefaultableBoolean AllowDragging { get; set; }
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean AllowPin { get; set; }
    }

    public abstract class DockablePaneBase
    {
        private string text = string.Empty;
        public Size Size { get; set; }
        public DockablePaneSettings Settings { get; } = new DockablePaneSettings();
        public virtual string Text { get { return text; } set { text = value ?? string.Empty; } }
    }

    public class DockableControlPane : DockablePaneBase
    {
        public DockableControlPane() { }
        /// <summary>
        /// The ids and indexes are ignored in this stub, so a pane has no Id or parent here, unlike
        /// Infragistics, where they give the pane its Id and its floating and docked places.
        /// </summary>
        public DockableControlPane(Guid id, Guid floatingParentId, int floatingIndex, Guid dockedParentId, int dockedIndex) { }
        public Control Control { get; set; }
        public Rectangle OriginalControlBounds { get; set; }
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Control?.Parent?.Invalidate(); }
        }
    }

    public class DockAreaPane : DockablePaneBase
    {
        public DockAreaPane(DockedLocation location, Guid id) { DockedLocation = location; }
        public DockedLocation DockedLocation { get; private set; }
        public Guid DockedBefore { get; set; }
        public int SelectedTabIndex { get; set; }
        public List<DockablePaneBase> Panes { get; } = new List<DockablePaneBase>();
    }

    public class ControlPanesCollection
    {
        private readonly UltraDockManager manager;
        internal ControlPanesCollection(UltraDockManager manager) { this.manager = manager; }
        public DockableControlPane this[Control control]
        {
            get
            {
                foreach (DockAreaPane a in manager.DockAreas)
                    foreach (DockablePaneBase p in a.Panes)
                        if (p is DockableControlPane && ((DockableControlPane)p).Control == control) return (DockableControlPane)p;
                return null;
            }
        }
    }

    public class UltraDockManager : Component, ISupportInitialize
    {
        public UltraDockManager() { ControlPanes = new ControlPanesCollection(this); }
        public UltraDockManager(IContainer container) : this() { container?.Add(this); }
        public List<DockAreaPane> DockAreas { get; } = new List<DockAreaPane>();
        public ControlPanesCollection ControlPanes { get; private set; }
        public Control HostControl { get; set; }
        /// <summary>
        /// These flags and WindowStyle are never read in this stub, so no close or pin button is
        /// drawn, unlike Infragistics, which shows them on the pane captions.
        /// </summary>
        public bool ShowCloseButton { get; set; }
        public bool ShowPinButton { get; set; }
        public WindowStyle WindowStyle { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A panel that belongs to the dock manager.</summary>
    public class DockPanelBase : Panel
    {
        public UltraDockManager Owner { get; set; }
    }

    public class AutoHideControl : DockPanelBase { }
    public class UnpinnedTabArea : DockPanelBase { }
    public class WindowDockingArea : DockPanelBase { }

    /// <summary>Holds a pane's control and draws the pane's text above it.</summary>
    public class DockableWindow : DockPanelBase
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Control c in Controls)
            {
                DockableControlPane pane = Owner?.ControlPanes[c];
                if (pane == null) continue;
                Rectangle r = new Rectangle(0, 0, Width, Math.Max(c.Top, Font.Height + 2));
                e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, r);
                TextRenderer.DrawText(e.Graphics, pane.Text, Font, r, SystemColors.ActiveCaptionText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
        }
    }
}
