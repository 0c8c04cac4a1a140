/*
 * Runs the device's sensored RM/LM measurement from a small dialog and reports how it ended. Start
 * clears the cancel flag and writes the start command, then a 200 ms timer polls fault, status and
 * progress until the status leaves the running range, and Finish stops polling and reads RM and LM
 * back. While the timer runs, the same button acts as Cancel and the form refuses to close. Every
 * parameter name carries the axis suffix chosen in the constructor.
 */
using System;
using System.Windows.Forms;

namespace DorroBex
{
    /// <summary>
    /// Auto RM/LM for a motor with sensors. Like AutoConfig it clears .CKILL, starts the
    /// device's routine (C.RMLM), follows FAULTED, .CSTAT (above 0 running, 0 done, below 0
    /// error) and .CPROG (0..10000), cancels with .CKILL, and ends by showing the RM and LM it
    /// read back.
    /// </summary>
    public class SensoredRMLM : Form
    {
        private readonly Main main;
        private readonly string suffix = string.Empty;
        private readonly Timer poll = new Timer { Interval = 200 };
        private readonly ProgressBar prog = new ProgressBar { Dock = DockStyle.Bottom, Maximum = 10000 };
        private readonly Label stat = new Label { Dock = DockStyle.Top, Height = 24, Text = "Idle." };
        private readonly Label result = new Label { Dock = DockStyle.Fill };
        private readonly Button startCancel = new Button { Text = "Start", Dock = DockStyle.Bottom };

        public SensoredRMLM(Main main, int axis)
        {
            this.main = main;
            // Axis 0 leaves the suffix empty, so the master's names are used; axis 2 gives names
            // such as ".CSTAT@2".
            if (axis > 0)
            {
                suffix = "@" + axis;
            }
            Text = "Auto RM/LM";
            Size = new System.Drawing.Size(360, 200);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(result);
            Controls.Add(stat);
            Controls.Add(startCancel);
            Controls.Add(prog);
            startCancel.Click += StartCancel_Click;
            poll.Tick += Poll_Tick;
            // Closing is refused while the timer runs, so the dialog can't go away while a
            // measurement is still being followed.
            FormClosing += (sender, e) => e.Cancel = poll.Enabled;
            ShowRMLM();
        }

        private void StartCancel_Click(object sender, EventArgs e)
        {
            if (poll.Enabled)
            {
                // Cancel only raises the kill flag; polling carries on until the device reports an
                // end status, which Finish then shows.
                main.DriveOrController.ChangeParameter(".CKILL" + suffix, 1);
                stat.Text = "Canceling operation...";
                return;
            }
            // The kill flag is cleared before the start command, so a flag left at 1 by an earlier
            // cancel is no longer set when the new run starts.
            main.DriveOrController.ChangeParameter(".CKILL" + suffix, 0);
            main.DriveOrController.ChangeParameter("C.RMLM" + suffix, 1);
            prog.Value = 0;
            stat.Text = "RM/LM measurement in progress...";
            startCancel.Text = "Cancel";
            poll.Start();
        }

        private void Poll_Tick(object sender, EventArgs e)
        {
            object faulted = main.DriveOrController.ValueFor("FAULTED" + suffix);
            object cstat = main.DriveOrController.ValueFor(".CSTAT" + suffix);
            // The checks run in a fixed order: a missing reading, then a fault, then a negative
            // status, then zero, and only a positive status reaches the progress update.
            if (faulted == null || cstat == null)
            {
                Finish("Can't get status.");
            }
            else if (faulted.Equals("ON"))
            {
                Finish("RM/LM measurement could not complete due to a fault.");
            }
            else if (Convert.ToInt32(cstat) < 0)
            {
                Finish("RM/LM measurement failed: " + ZALLETO.Util.DecodeConfigurationFault(Convert.ToInt32(cstat)));
            }
            else if (Convert.ToInt32(cstat) == 0)
            {
                prog.Value = prog.Maximum;
                Finish("RM/LM measurement complete.");
            }
            else
            {
                // Progress is clamped to 0..10000 and never moves back: with the bar at 4000, a
                // reading of 3000 leaves it at 4000, and a reading of 12000 sets 10000; a missing
                // reading counts as 0.
                prog.Value = Math.Max(prog.Value, Math.Min(prog.Maximum, Math.Max(0, Convert.ToInt32(main.DriveOrController.ValueFor(".CPROG" + suffix) ?? 0))));
            }
        }

        private void Finish(string text)
        {
            poll.Stop();
            stat.Text = text;
            startCancel.Text = "Start";
            ShowRMLM();
        }

        private void ShowRMLM()
        {
            result.Text = "RM" + suffix + " = " + main.DriveOrController.ValueFor("RM" + suffix) + " " + main.UnitsOf("RM") + "\r\n"
                + "LM" + suffix + " = " + main.DriveOrController.ValueFor("LM" + suffix) + " " + main.UnitsOf("LM");
        }
    }
}
