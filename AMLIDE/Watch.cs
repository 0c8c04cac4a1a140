/*
 * Lists the controller's global variables in a two-column grid and refreshes their values on a
 * timer while connected. Connected stores the controller, loads the names and starts the timer;
 * Disconnected stops it and clears everything. Name changes arrive from another thread and are
 * marshalled through BeginInvoke, and an edited value is sent back with SetGlobalVar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALLETO;

namespace AMLIDE {
    /// <summary>
    /// The controller's global variables with their values, read once a second while connected.
    /// A value typed into the Value column is written to the controller.
    /// </summary>
    public class Watch : Form {
        private readonly DataGridView grid = new DataGridView();
        /// <summary>
        /// A Windows Forms timer, so Tick and RefreshValues run on the UI thread.
        /// </summary>
        private readonly Timer refresh = new Timer();
        private IP controller;

        public Watch() {
            this.Text = "Watch";
            this.ClientSize = new Size(360, 400);
            this.grid.Dock = DockStyle.Fill;
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.RowHeadersVisible = false;
            this.grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.grid.Columns.Add("Name", "Name");
            this.grid.Columns.Add("Value", "Value");
            this.grid.Columns[0].ReadOnly = true;
            this.grid.CellEndEdit += this.grid_CellEndEdit;
            this.Controls.Add(this.grid);
            this.refresh.Interval = 1000;
            this.refresh.Tick += delegate (object sender, EventArgs e) {
                this.RefreshValues();
            };
            this.FormClosed += delegate (object sender, FormClosedEventArgs e) {
                this.refresh.Dispose();
            };
        }

        public void Connected(IP controller) {
            this.controller = controller;
            this.RefreshNames();
            this.refresh.Start();
        }

        public void Disconnected() {
            this.refresh.Stop();
            this.controller = null;
            this.grid.Rows.Clear();
        }

        /// <summary>
        /// Raised on the controller's worker thread when its variable table changes.
        /// </summary>
        public void DictionaryChanged() {
            // BeginInvoke needs a window handle; before the form has one the change is dropped,
            // and Connected loads the names itself.
            if (this.IsHandleCreated) {
                this.BeginInvoke((MethodInvoker)this.RefreshNames);
            }
        }

        private void RefreshNames() {
            // Rows are rebuilt from scratch with empty values, then filled by RefreshValues.
            this.grid.Rows.Clear();
            if (this.controller == null) {
                return;
            }
            foreach (string name in this.controller.GlobalDictionary()) {
                this.grid.Rows.Add(name, String.Empty);
            }
            this.RefreshValues();
        }

        private void RefreshValues() {
            // Skipped while a cell is being edited so the timer does not overwrite what the user
            // is typing.
            if (this.controller == null || this.grid.IsCurrentCellInEditMode) {
                return;
            }
            SortedDictionary<string, float> values = this.controller.GetGlobalVars();
            if (values == null) {
                return;
            }
            foreach (DataGridViewRow row in this.grid.Rows) {
                float value;
                // Names missing from the returned values keep their previous text.
                if (values.TryGetValue((string)row.Cells[0].Value, out value)) {
                    row.Cells[1].Value = value.ToString();
                }
            }
        }

        private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e) {
            if (this.controller == null) {
                return;
            }
            DataGridViewRow row = this.grid.Rows[e.RowIndex];
            // Column 0 is read-only, so only a Value edit reaches here; the raw cell value is
            // sent, then the grid is reread to show what the controller kept.
            this.controller.SetGlobalVar((string)row.Cells[0].Value, row.Cells[1].Value);
            this.RefreshValues();
        }
    }
}
