/*
 * A form that gathers stimulus settings, then measures the frequency response of a drive loop.
 * Run_Click parses the fields into Data and hands them to Sweep on a worker thread; Sweep writes
 * samples to the loop's command parameter, reads its feedback after each sample period, and
 * estimates gain and phase at each frequency from single-bin Fourier sums. The result replaces
 * Data and fills the results list on the UI thread.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZALLETO;

namespace DorroBex
{
    /// <summary>
    /// Frequency stimulus: the settings of FFTData. Run drives the loop's command parameter with
    /// a sine at each of Steps frequencies from FStart to FEnd (or with one impulse), samples the
    /// loop's feedback every Period for Depth points, and gives gain (dB) and phase (degrees) of
    /// feedback over command at each frequency in FreqGainPhase.
    /// </summary>
    public class FreqStimulus : Form
    {
        /// <summary>
        /// Command and feedback parameter of each loop, indexed by IType.
        /// </summary>
        internal static readonly string[,] Loops = { { "IQREF", "IQ" }, { "VCMD", "VELF" }, { "TPOS", "FPOS" } };

        private readonly Main main;
        /// <summary>
        /// Axis 0 addresses parameters without a suffix; axis 2, for example, turns VCMD into
        /// VCMD@2.
        /// </summary>
        private readonly string suffix = string.Empty;
        private readonly ComboBox loop = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox impulse = new CheckBox { Text = "Impulse" };
        private readonly TextBox period = new TextBox { Text = "0.001" }, depth = new TextBox { Text = "100" }, steps = new TextBox { Text = "10" },
            fstart = new TextBox { Text = "1" }, fend = new TextBox { Text = "100" }, amplitude = new TextBox { Text = "0.1" };
        private readonly ListView results = new ListView { Dock = DockStyle.Fill, View = View.Details };
        private readonly Button run = new Button { Text = "Run", Dock = DockStyle.Bottom };
        public FFTData Data;

        public FreqStimulus(Main main, int axis)
        {
            this.main = main;
            if (axis > 0)
            {
                suffix = "@" + axis;
            }
            Text = "Frequency Stimulus";
            Size = new System.Drawing.Size(420, 520);
            StartPosition = FormStartPosition.CenterParent;
            Data.Axis = axis;
            loop.Items.AddRange(new object[] { "Current loop (IQREF/IQ)", "Velocity loop (VCMD/VELF)", "Position loop (TPOS/FPOS)" });
            // The entries follow the row order of Loops, so SelectedIndex can be used directly as
            // IType.
            loop.SelectedIndex = 0;

            TableLayoutPanel settings = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            Control[] fields = { loop, impulse, period, depth, steps, fstart, fend, amplitude };
            string[] names = { "Loop", "Stimulus", "Period (s)", "Depth (points)", "Steps", "Start (Hz)", "End (Hz)", "Amplitude" };
            for (int i = 0; i < fields.Length; i++)
            {
                settings.Controls.Add(new Label { Text = names[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                settings.Controls.Add(fields[i], 1, i);
            }
            results.Columns.Add("Freq (Hz)", 120);
            results.Columns.Add("Gain (dB)", 120);
            results.Columns.Add("Phase (deg)", 120);
            Controls.Add(results);
            Controls.Add(settings);
            Controls.Add(run);
            run.Click += Run_Click;
        }

        private async void Run_Click(object sender, EventArgs e)
        {
            try
            {
                Data.IType = loop.SelectedIndex;
                Data.IsImpulse = impulse.Checked;
                Data.Period = float.Parse(period.Text, CultureInfo.InvariantCulture);
                Data.Depth = int.Parse(depth.Text, CultureInfo.InvariantCulture);
                Data.Steps = int.Parse(steps.Text, CultureInfo.InvariantCulture);
                Data.FStart = float.Parse(fstart.Text, CultureInfo.InvariantCulture);
                Data.FEnd = float.Parse(fend.Text, CultureInfo.InvariantCulture);
                Data.Amplitude = float.Parse(amplitude.Text, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                DorroBexUtil.Error("Invalid stimulus settings.");
                return;
            }
            // Run is disabled until the sweep ends, so a second sweep cannot start on top of it.
            run.Enabled = false;
            results.Items.Clear();
            FFTData d = Data;
            // Sweep runs on the thread pool because it sleeps between samples; the await resumes
            // on the UI thread, where the results list is filled.
            Data = await Task.Run(() => Sweep(main.DriveOrController, d, suffix));
            foreach (FGP p in Data.FreqGainPhase)
            {
                results.Items.Add(new ListViewItem(new string[] { p.Freq.ToString("G5"), p.GainDB.ToString("F2"), p.PhaseDeg.ToString("F1") }));
            }
            run.Enabled = true;
        }

        /// <summary>
        /// Runs the stimulus on the device and fills FreqGainPhase and N. Frequencies are spaced
        /// logarithmically; a sine is run once per frequency, an impulse once for all of them.
        /// </summary>
        internal static FFTData Sweep(IALLNET dc, FFTData d, string suffix)
        {
            string command = Loops[d.IType, 0] + suffix, feedback = Loops[d.IType, 1] + suffix;
            // At least one frequency is measured even when Steps is zero or negative.
            int n = Math.Max(1, d.Steps);
            d.FreqGainPhase = new FGP[n];
            double[] u = null, y = null;
            for (int s = 0; s < n; s++)
            {
                // Log spacing: with FStart 1, FEnd 100 and 10 steps, step s is 100^(s/9) Hz, so 1,
                // about 1.67, about 2.78, up to 100.
                double f = n == 1 ? d.FStart : d.FStart * Math.Pow(d.FEnd / d.FStart, s / (double)(n - 1));
                // An impulse is captured once on the first pass and reused for every frequency; a
                // sine is rerun for each frequency.
                if (u == null || !d.IsImpulse)
                {
                    u = new double[d.Depth];
                    y = new double[d.Depth];
                    for (int k = 0; k < d.Depth; k++)
                    {
                        u[k] = d.IsImpulse ? (k == 0 ? d.Amplitude : 0) : d.Amplitude * Math.Sin(2 * Math.PI * f * k * d.Period);
                        dc.ChangeParameter(command, u[k]);
                        // Sleep truncates to whole milliseconds: Period 0.001 waits 1 ms, while a
                        // Period below 0.001 waits 0.
                        Thread.Sleep((int)(d.Period * 1000));
                        // A null feedback reading counts as 0.
                        y[k] = Convert.ToDouble(dc.ValueFor(feedback) ?? 0.0, CultureInfo.InvariantCulture);
                    }
                    // The command is returned to 0 after each capture.
                    dc.ChangeParameter(command, 0);
                }
                // Both sums evaluate the discrete Fourier transform of input and output at f only,
                // with k*Period as sample time.
                double ur = 0, ui = 0, yr = 0, yi = 0;
                for (int k = 0; k < d.Depth; k++)
                {
                    double w = 2 * Math.PI * f * k * d.Period;
                    ur += u[k] * Math.Cos(w); ui -= u[k] * Math.Sin(w);
                    yr += y[k] * Math.Cos(w); yi -= y[k] * Math.Sin(w);
                }
                // Gain is 20 log10 of the output over input magnitude, so an output half the input
                // gives about -6.02 dB; phase is the difference of the two angles, left unwrapped
                // in the range -360 to 360 degrees.
                d.FreqGainPhase[s] = new FGP
                {
                    Freq = (float)f,
                    GainDB = (float)(20 * Math.Log10(Math.Sqrt(yr * yr + yi * yi) / Math.Sqrt(ur * ur + ui * ui))),
                    PhaseDeg = (float)((Math.Atan2(yi, yr) - Math.Atan2(ui, ur)) * 180 / Math.PI)
                };
            }
            // N records how many entries FreqGainPhase holds.
            d.N = n;
            return d;
        }
    }
}
