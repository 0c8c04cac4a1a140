// Stand-in for Infragistics.Win.Misc, written for this project from its callers; it is not the
// vendor's library. The popup container shows its control in a borderless window just under a given
// control; the window closes when Close is called or when it loses focus, raising Closed.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraPopupControlContainer : Component
    {
        private Form window;

        public UltraPopupControlContainer() { }
        public UltraPopupControlContainer(IContainer container) : this() { container?.Add(this); }

        public Control PopupControl { get; set; }

        public event EventHandler Opened;
        public event EventHandler Closed;

        /// <summary>Shows PopupControl with its top-left corner at the bottom-left of owner.</summary>
        public void Show(Control owner)
        {
            Close();
            if (PopupControl == null) return;
            window = new Form
            {
                FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual,
                ClientSize = PopupControl.Size, Location = owner.PointToScreen(new Point(0, owner.Height))
            };
            PopupControl.Dock = DockStyle.Fill;
            window.Controls.Add(PopupControl);
            window.Deactivate += (s, e) => Close();
            window.Show(owner.FindForm());
            Opened?.Invoke(this, EventArgs.Empty);
        }

        public void Close()
        {
            Form w = window;
            if (w == null) return;
            window = null;
            w.Controls.Remove(PopupControl);
            w.Close();
            w.Dispose();
            Closed?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) window?.Dispose();
            base.Dispose(disposing);
        }
    }
}
