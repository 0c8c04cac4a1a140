/*
 * Lists the device's parameters whose names start with "S." in a grid and writes edited values
 * back. Fill runs on Load, adds one row per name in sorted order and stores each shown value as
 * text in the row's Tag. Apply compares every editable cell with that Tag, sends only the values
 * that changed and then updates the Tag. OK applies and then sets the dialog result, while Cancel
 * closes without writing anything further.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace DorroBex
{
    /// <summary>
    /// Sensorless configuration: the device's sensorless ("S.") parameters with their values,
    /// units and descriptions. Edited values are written to the device by Apply or OK.
    /// </summary>
    public class SensorlessConfiguration : Form
    {
        private const string PREFIX = "S.";
        private readonly Main main;
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };

        public SensorlessConfiguration(Main main)
        {
            this.main = main;
            Text = "Sensorless Configuration";
            Size = new System.Drawing.Size(640, 420);
            StartPosition = FormStartPosition.CenterParent;
            grid.Columns.Add("Parameter", "Parameter");
            grid.Columns.Add("Value", "Value");
            grid.Columns.Add("Units", "Units");
            grid.Columns.Add("Description", "Description");
            grid.Columns["Description"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK" };
            Button apply = new Button { Text = "Apply" };
            ok.Click += (sender, e) => { Apply(); DialogResult = DialogResult.OK; };
            apply.Click += (sender, e) => Apply();
            buttons.Controls.AddRange(new Control[] { cancel, ok, apply });
            Controls.Add(grid);
            Controls.Add(buttons);
            CancelButton = cancel;
            Load += (sender, e) => Fill();
        }

        /// <summary>
        /// One row per sensorless parameter. Only the writable ones (those in ParameterNames) can
        /// be edited.
        /// </summary>
        private void Fill()
        {
            grid.Rows.Clear();
            foreach (string name in main.Dictionary.Keys.Where(k => k.StartsWith(PREFIX)).OrderBy(k => k))
            {
                // Names missing from ParameterNames are read through ValueFor, and their rows are
                // made read-only.
                bool writable = main.DriveOrController.ParameterNames.Contains(name);
                object value = writable ? main.DriveOrController.ParameterValues[name] : main.DriveOrController.ValueFor(name);
                int row = grid.Rows.Add(name, value, main.UnitsOf(main.ParameterNameOf(name)), main.DescriptionOf(name));
                grid.Rows[row].ReadOnly = !writable;
                // The Tag is the baseline that Apply compares against; a null value leaves it
                // null.
                grid.Rows[row].Tag = value?.ToString();
            }
        }

        private void Apply()
        {
            // Commits a cell that is still being edited, otherwise a value typed but not yet left
            // would be missed.
            grid.EndEdit();
            foreach (DataGridViewRow row in grid.Rows)
            {
                string value = row.Cells["Value"].Value?.ToString();
                // Read-only rows, empty cells and unchanged text are skipped, and each write sends
                // the cell's text.
                if (!row.ReadOnly && value != null && value != (string)row.Tag)
                {
                    main.DriveOrController.ChangeParameter((string)row.Cells["Parameter"].Value, value);
                    // Moving the baseline means that pressing Apply again, or OK after Apply, does
                    // not send the same value twice.
                    row.Tag = value;
                }
            }
        }
    }
}
