/*
 * A fixed, centred dialog with a status line above a progress bar, which the caller drives through
 * ProgressText and the exposed ProgressBar.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DorroBex {
    /// <summary>
    /// Progress window of the packaged firmware upgrade: a status line over a progress bar.
    /// </summary>
    public class ProgressForm : Form {
        private readonly Label progressLabel = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleLeft };

        public ProgressBar ProgressBar { get; } = new ProgressBar { Dock = DockStyle.Top, Height = 24 };

        public string ProgressText {
            get => progressLabel.Text;
            set => progressLabel.Text = value;
        }

        public ProgressForm() {
            ClientSize = new Size(420, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // With no control box, the user can't close the window from its title bar, so the
            // caller must close it.
            MaximizeBox = MinimizeBox = ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Padding = new Padding(8);
            Controls.Add(ProgressBar);
            Controls.Add(progressLabel);
        }
    }
}
