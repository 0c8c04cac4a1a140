using System;
using System.Drawing;
using System.Windows.Forms;
using ZALLETO;
using AMLCompiler;

namespace AMLIDE {
    /// <summary>
    /// Shows the opcode listing of the chosen POB and, while connected, the POB states of each
    /// axis that the IDE's comm thread reads.
    /// </summary>
    public class OpCodeWindow : Form {
        private readonly TextBox listing = new TextBox();
        private readonly ListView states = new ListView();

        public OpCodeWindow() {
            this.Text = "Opcode";
            this.ClientSize = new Size(640, 480);
            this.listing.Multiline = true;
            this.listing.ReadOnly = true;
            this.listing.WordWrap = false;
            this.listing.ScrollBars = ScrollBars.Both;
            this.listing.Dock = DockStyle.Fill;
            this.listing.Font = new Font(FontFamily.GenericMonospace, 9F);
            this.states.View = View.Details;
            this.states.FullRowSelect = true;
            this.states.Dock = DockStyle.Bottom;
            this.states.Height = 120;
            this.states.Columns.Add("Axis", 50);
            this.states.Columns.Add("POB", 120);
            this.states.Columns.Add("State", 100);
            this.states.Columns.Add("Offset", 80);
            this.states.Columns.Add("Debug", 60);
            this.Controls.Add(this.listing);
            this.Controls.Add(this.states);
        }

        public void setCompileResult(string name, AMLCompileResult r) {
            this.Text = "Opcode - " + name;
            this.listing.Text = r.POBasText(name);
        }

        public void Connected(IP controller) {
            this.states.Visible = true;
        }

        public void Disconnected() {
            this.states.Items.Clear();
            this.states.Visible = false;
        }

        /// <summary>
        /// Called on the IDE's comm thread with its live array: a copy is shown on the UI thread.
        /// BeginInvoke, not Invoke, because the UI thread may be waiting for the comm thread to stop.
        /// </summary>
        public void ProcessPobStatusAxes(POBSTATUS?[] slots) {
            POBSTATUS?[] copy = (POBSTATUS?[])slots.Clone();
            this.BeginInvoke((MethodInvoker)delegate {
                this.states.BeginUpdate();
                this.states.Items.Clear();
                for (int axis = 0; axis < copy.Length; axis++) {
                    if (copy[axis] == null) {
                        continue;
                    }
                    foreach (POBSTATE s in copy[axis].Value.POBState) {
                        this.states.Items.Add(new ListViewItem(new string[] { axis.ToString(), s.Name, s.State.ToString(), s.CodeOffset.ToString("X6"), s.DebugMode ? "Yes" : "No" }));
                    }
                }
                this.states.EndUpdate();
            });
        }
    }
}
