// Stand-in for Infragistics.Win.UltraWinStatusBar, written for this project from its callers; it is
// not the vendor's library. The status bar is a Windows Forms StatusStrip: each panel is a label (or a
// progress bar for PanelStyle.Progress) showing the panel's text, visibility, width and its
// appearance's colours and image. Appearances are plain objects, so the bar also copies them on a
// short timer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinStatusBar
{
    public enum PanelStyle { Text, AutoStatusText, Button, StateButton, ControlContainer, Date, Time, Progress, MDIList, CapsLock, NumLock, InsertKey, ScrollLock, KeyState, Marquee }
    public enum PanelSizingMode { Fixed, Automatic, Adjustable, Spring }
    public enum ViewStyle { Standard, Office2007, VisualStudio2005 }

    public class ProgressBarInfo
    {
        internal UltraStatusPanel Panel;
        private int maximum = 100, value;
        public int Maximum { get { return maximum; } set { maximum = value; Panel?.Sync(); } }
        public int Value { get { return value; } set { this.value = value; Panel?.Sync(); } }
    }

    public class UltraStatusPanel
    {
        private string text = string.Empty;
        private bool visible = true;
        private int width;
        private PanelStyle style;
        private ToolStripItem item;
        private Color shownBack = Color.Empty, shownFore = Color.Empty;
        private readonly ProgressBarInfo progressBarInfo = new ProgressBarInfo();

        public UltraStatusPanel() { progressBarInfo.Panel = this; }

        public string Key { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public PanelSizingMode SizingMode { get; set; }
        public ProgressBarInfo ProgressBarInfo { get { return progressBarInfo; } }
        public string Text { get { return text; } set { text = value ?? string.Empty; Sync(); } }
        public bool Visible { get { return visible; } set { visible = value; Sync(); } }
        public int Width { get { return width; } set { width = value; Sync(); } }
        public PanelStyle Style { get { return style; } set { style = value; item = null; } }

        /// <summary>The strip item that shows this panel, made once for its style.</summary>
        internal ToolStripItem Item
        {
            get
            {
                if (item == null)
                {
                    // Every style but Progress becomes a plain label that shows the panel's Text.
                    // So Date, Time, key-state and Marquee panels show nothing of their own, and
                    // Button panels raise no click. Infragistics fills those panels in and handles
                    // the button.
                    item = style == PanelStyle.Progress ? (ToolStripItem)new ToolStripProgressBar() : new ToolStripStatusLabel { BorderSides = ToolStripStatusLabelBorderSides.Right };
                    Sync();
                }
                return item;
            }
        }

        /// <summary>Copies the panel's state to its strip item.</summary>
        internal void Sync()
        {
            if (item == null) return;
            if (item.Available != visible) { item.Available = visible; item.Owner?.PerformLayout(); }
            var host = item as ToolStripControlHost;
            if (host != null && host.Control.Visible != visible) host.Control.Visible = visible;
            if (width > 0 && item.Width != width) { item.AutoSize = false; item.Width = width; }
            var bar = item as ToolStripProgressBar;
            if (bar != null)
            {
                bar.Maximum = progressBarInfo.Maximum;
                bar.Value = Math.Max(bar.Minimum, Math.Min(progressBarInfo.Value, bar.Maximum));
                return;
            }
            var label = (ToolStripStatusLabel)item;
            label.Spring = SizingMode == PanelSizingMode.Spring;
            if (label.Text != text) label.Text = text;
            Color back = Appearance == null ? Color.Empty : Appearance.BackColor;
            Color fore = Appearance == null ? Color.Empty : Appearance.ForeColor;
            if (back != shownBack) label.BackColor = shownBack = back;
            if (fore != shownFore) label.ForeColor = shownFore = fore;
            Image image = Appearance?.Image as Image;
            if (label.Image != image) label.Image = image;
            HAlign align = Appearance == null ? HAlign.Default : Appearance.TextHAlign;
            ContentAlignment textAlign = align == HAlign.Center ? ContentAlignment.MiddleCenter : align == HAlign.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
            if (label.TextAlign != textAlign) label.TextAlign = textAlign;
        }
    }

    public class UltraStatusPanelsCollection : IEnumerable<UltraStatusPanel>
    {
        private readonly UltraStatusBar bar;
        private readonly List<UltraStatusPanel> list = new List<UltraStatusPanel>();
        internal UltraStatusPanelsCollection(UltraStatusBar bar) { this.bar = bar; }
        public int Count { get { return list.Count; } }
        public UltraStatusPanel this[int index] { get { return list[index]; } }
        public UltraStatusPanel this[string key] { get { return list.Find(p => p.Key == key); } }
        public void AddRange(UltraStatusPanel[] panels)
        {
            foreach (UltraStatusPanel p in panels)
            {
                list.Add(p);
                bar.Items.Add(p.Item);
            }
        }
        public IEnumerator<UltraStatusPanel> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class UltraStatusBar : StatusStrip, ISupportInitialize
    {
        private readonly UltraStatusPanelsCollection panels;
        private readonly Timer timer = new Timer { Interval = 200 };

        public UltraStatusBar()
        {
            panels = new UltraStatusPanelsCollection(this);
            SizingGrip = false;
            AutoSize = false;
            Height = 24;
            timer.Tick += (s, e) => { foreach (UltraStatusPanel p in panels) p.Sync(); };
            timer.Start();
        }

        public UltraStatusPanelsCollection Panels { get { return panels; } }
        /// <summary>
        /// Stored only: the strip looks the same whatever the view style, whereas Infragistics
        /// changes the bar's look by it.
        /// </summary>
        public ViewStyle ViewStyle { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
