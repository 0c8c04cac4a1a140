// Stand-in for Infragistics.Win.UltraWinToolTip, written for this project from its callers; it is not
// the vendor's library. The manager hands the text of each control's tooltip on to a Windows Forms
// ToolTip.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolTip
{
    public class UltraToolTipInfo
    {
        public UltraToolTipInfo(string toolTipText, ToolTipImage toolTipImage, string toolTipTitle, DefaultableBoolean enabled)
        {
            ToolTipText = toolTipText; Enabled = enabled;
        }
        public string ToolTipText { get; set; }
        public DefaultableBoolean Enabled { get; set; }
    }

    public class UltraToolTipManager : Component
    {
        private readonly System.Windows.Forms.ToolTip tip = new System.Windows.Forms.ToolTip();

        public UltraToolTipManager() { }
        public UltraToolTipManager(IContainer container) : this() { container?.Add(this); }

        public Appearance Appearance { get; set; }
        public ContainerControl ContainingControl { get; set; }
        public ToolTipDisplayStyle DisplayStyle { get; set; }

        public void SetUltraToolTip(Control control, UltraToolTipInfo info)
        {
            tip.SetToolTip(control, info == null || info.Enabled == DefaultableBoolean.False ? null : info.ToolTipText);
        }

        /// <summary>Shows the control's tooltip now, beside the mouse pointer.</summary>
        public void ShowToolTip(Control control)
        {
            string text = tip.GetToolTip(control);
            if (string.IsNullOrEmpty(text)) return;
            Point p = control.PointToClient(Cursor.Position);
            tip.Show(text, control, p.X + 12, p.Y + 16, tip.AutoPopDelay);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) tip.Dispose();
            base.Dispose(disposing);
        }
    }
}
