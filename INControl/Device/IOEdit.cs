/*
 * IOEdit lets the user edit a per-channel array of I/O codes. The caller sets n, values, config
 * and prefix, then calls PreShow before showing the dialog. PreShow splits each code into a
 * function choice and an inverted flag. OK_Click joins them back into config and sets OK_Pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorroBex
{
    /// <summary>
    /// I/O configuration dialog: one row per channel with its function (the low seven bits of the
    /// channel's code index into values) and the 0x80 flag. config is edited in place when OK is
    /// pressed.
    /// </summary>
    public class IOEdit : Form
    {
        /// <summary>
        /// This bit is the Inverted checkbox; every other bit of a config entry is the function
        /// code.
        /// </summary>
        private const int FLAG = 0x80;

        /// <summary>
        /// PreShow and OK_Click both read config[0] to config[n-1], so config must hold at least n
        /// entries.
        /// </summary>
        public int n;
        public string[] values;
        public int[] config;
        public string prefix;
        public bool OK_Pressed;

        private readonly TableLayoutPanel rows = new TableLayoutPanel();
        private ComboBox[] functions;
        private CheckBox[] flags;

        public IOEdit()
        {
            Text = "IO Configuration";
            Size = new Size(420, 480);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;

            Panel scroll = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            rows.AutoSize = true;
            rows.ColumnCount = 3;
            scroll.Controls.Add(rows);

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK" };
            ok.Click += OK_Click;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(scroll);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Builds the rows from n, values, config and prefix. A code whose function has no name
        /// is listed by its number.
        /// </summary>
        public void PreShow()
        {
            rows.Controls.Clear();
            rows.RowCount = n;
            functions = new ComboBox[n];
            flags = new CheckBox[n];
            for (int i = 0; i < n; i++)
            {
                // For example, 0x83 gives code 3 with the flag checked.
                int code = config[i] & ~FLAG;
                ComboBox cb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
                cb.Items.AddRange(values);
                // With three names and code 5, item "5" is added at index 3, and Math.Min below
                // selects it.
                if (code >= values.Length)
                {
                    cb.Items.Add(code.ToString());
                }
                cb.SelectedIndex = Math.Min(code, values.Length);
                CheckBox flag = new CheckBox { Text = "Inverted", Checked = (config[i] & FLAG) != 0, AutoSize = true };
                rows.Controls.Add(new Label { Text = prefix + i, AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                rows.Controls.Add(cb, 1, i);
                rows.Controls.Add(flag, 2, i);
                functions[i] = cb;
                flags[i] = flag;
            }
        }

        private void OK_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < n; i++)
            {
                // The extra numbered item sits at index values.Length, and its text is never
                // parsed back, so picking it keeps the original code.
                int code = functions[i].SelectedIndex < values.Length ? functions[i].SelectedIndex : config[i] & ~FLAG;
                // 0x80 is added back only when Inverted is checked, so unchecking it clears that
                // bit.
                config[i] = code | (flags[i].Checked ? FLAG : 0);
            }
            OK_Pressed = true;
            // Setting DialogResult closes a dialog shown with ShowDialog.
            DialogResult = DialogResult.OK;
        }
    }
}
