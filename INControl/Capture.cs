/*
 * Connects a panel of WinForms controls, found by their Tag strings, to a drive or controller and
 * plots its signals in up to four trace slots. Three modes share the same slots and chart:
 * realtime polling on a timer, a point stream, and a buffered device capture that is submitted as
 * work and reported back through progress and completion callbacks. The constructor wires the
 * controls, initRT adapts axis choices and capture type to the connected device, and
 * checkStreamCaptureOrRealTime picks the mode from the selected depth and refreshes the controls.
 * CAPTURE_Click starts or cancels a run, with the button text "Capture"/"Cancel" serving as the
 * running flag that the timer, cancel and stream paths all read. Device callbacks post their chart
 * and status work to ui.Context, and a finished or loaded capture goes through processGoodCapture,
 * which raises CaptureEvent.
 */
using ZALLETO;
using C1.Win.C1Chart;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace DorroBex
{
    public class Capture
    {
        /// <summary>
        /// One work object is reused for every request: submitCaptureWork fills it and hands it to
        /// ui.SubmitWork, and cancelCap writes -1 into its submode.
        /// </summary>
        private QWI_CAPTURE capturework = new QWI_CAPTURE();
        public int axes = 1;
        /// <summary>
        /// Each control field below is found by Tag in the constructor. All except XYY are used
        /// before the constructor returns, so a panel without one of them fails during
        /// construction.
        /// </summary>
        private readonly ToolStripStatusLabel AB, CAPSTAT, XYY;
        private readonly C1Chart achart;
        private readonly ToolStripDropDownButton CAPDEPTH, CAPINT;
        private readonly Button CAPTURE;
        private readonly ComboBox TRIGMODE, TRIGVAR, TRIGAX;
        private readonly TextBox TRIG1, TRIG2;
        private readonly ComboBox TRIGPOS;
        private readonly TableLayoutPanel panel;
        private readonly DriveOrControllerUI ui;
        /// <summary>
        /// Set by clearAndLoadMainChart to show whether the left (slots 1–2) or right (slots 3–4)
        /// chart group holds data; achart_MouseMove uses them to choose the readout format.
        /// </summary>
        private bool hasY1 = false, hasY2 = false;
        /// <summary>
        /// Dictionary names from the last _DictionaryChanged. It stays null until then, and
        /// updateVariables ignores a null list.
        /// </summary>
        private IList<string> variables = null;
        /// <summary>
        /// Maximum number of points kept in each realtime series; addPoint drops the oldest point
        /// past this length.
        /// </summary>
        private const int RTLEN = 200;
        /// <summary>
        /// realtime is recomputed by checkStreamCaptureOrRealTime from the selected depth.
        /// onlyRealtime is set by initRT for devices reporting no capture support, and it forces
        /// realtime on.
        /// </summary>
        public bool realtime = true, onlyRealtime = false;
        public bool stream = false;
        /// <summary>
        /// Gate for _StreamDataReceived: set just before a stream starts and cleared when it is
        /// cancelled or reaches maxStreamPoints, so later batches are ignored.
        /// </summary>
        private bool streamData = false;
        /// <summary>
        /// totalStreamPoints counts stream points already appended to the chart and sets their X
        /// position; maxStreamPoints is the depth tag read when the stream starts.
        /// </summary>
        public int totalStreamPoints = 0, maxStreamPoints = 0;
        private ChartDataSeries rt_cds1, rt_cds2, rt_cds3, rt_cds4;
        /// <summary>
        /// A WinForms timer, so timer_Tick runs on the UI thread and may update the chart directly.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        private CAPTYPE CapType = CAPTYPE.C100x2500;
        /// <summary>
        /// Prebuilt dropdown lists, swapped into CAPINT and CAPDEPTH by updateDisplay according to
        /// CapType and mode.
        /// </summary>
        private ToolStripItem[] nonrt_intervals_100, nonrt_intervals_250, nonrt_intervals_500, rt_intervals, depth2500, depth10000;
        /// <summary>
        /// Names read on each realtime tick. They are index-aligned with rtds, so value i from the
        /// read is plotted into series i.
        /// </summary>
        private string[] rtvars;
        private List<ChartDataSeries> rtds;
        /// <summary>
        /// Measures the time from the end of one tick to the start of the next. It is stopped
        /// before the awaited read and restarted after it, so the read's own duration is not
        /// counted.
        /// </summary>
        private readonly Stopwatch sw = new Stopwatch();
        /// <summary>
        /// recip_freq is seconds per stopwatch tick; ms_accum collects elapsed milliseconds until
        /// at least one timer interval has passed.
        /// </summary>
        private float recip_freq, ms_accum = 0;
        /// <summary>
        /// Fixed capture names expanded per axis by initRT; used as the variable list for the
        /// C250x10000 and C500x10000 capture types.
        /// </summary>
        private string[] FixedCapList;
        public delegate void CaptureEventHandler(CaptureEventType eventtype);

        /// <summary>
        /// Replaced as a whole by LoadOfflineCapture and filled in place by _CaptureComplete;
        /// saveCSV and clearAndLoadMainChart read it.
        /// </summary>
        private ZALLETO.CaptureResults _CaptureResult = new ZALLETO.CaptureResults();

        private static readonly String LOG_TAG = typeof(Capture).Name;

        /// <summary>
        /// The panel's direct children are scanned once, looking into StatusStrip items and nested
        /// TableLayoutPanels one level deep. Every status label, dropdown button, button, combo box
        /// and text box met in those places must have a non-null Tag, because Tag.ToString() is
        /// called on each without a null check. Only the top-level "VAR" combos are checked for
        /// null.
        /// </summary>
        public Capture(TableLayoutPanel panel, DriveOrControllerUI ui)
        {
            this.panel = panel;
            this.ui = ui;
            foreach (Object o in panel.Controls)
            {
                if (o is C1Chart)
                {
                    achart = o as C1Chart;
                }
                if (o is StatusStrip)
                {
                    foreach (Object o2 in (o as StatusStrip).Items)
                    {
                        if (o2 is ToolStripStatusLabel)
                        {
                            ToolStripStatusLabel tss = o2 as ToolStripStatusLabel;
                            if (tss.Tag.ToString() == "CAPSTAT") CAPSTAT = tss;
                            if (tss.Tag.ToString() == "AB") AB = tss;
                            if (tss.Tag.ToString() == "XYY") XYY = tss;
                        }
                        if (o2 is ToolStripDropDownButton)
                        {
                            ToolStripDropDownButton tsddb = o2 as ToolStripDropDownButton;
                            if (tsddb.Tag.ToString() == "CAPINT") CAPINT = tsddb;
                            if (tsddb.Tag.ToString() == "CAPDEPTH") CAPDEPTH = tsddb;
                        }
                    }
                }
                if (o is TableLayoutPanel)
                {
                    foreach (Control b in (o as TableLayoutPanel).Controls)
                    {
                        if (b is Button)
                        {
                            Button button = b as Button;
                            if (button.Tag.ToString() == "CAPTURE") CAPTURE = button;
                        }
                        if (b is ComboBox)
                        {
                            ComboBox cb = b as ComboBox;
                            if (cb.Tag.ToString() == "TRIGVAR") TRIGVAR = cb;
                            if (cb.Tag.ToString() == "TRIGMODE") TRIGMODE = cb;
                            if (cb.Tag.ToString() == "TRIGPOS") TRIGPOS = cb;
                            if (cb.Tag.ToString() == "TRIGAX") TRIGAX = cb;
                        }
                        if (b is TextBox)
                        {
                            TextBox tb = b as TextBox;
                            if (tb.Tag.ToString() == "TRIG1") TRIG1 = tb;
                            if (tb.Tag.ToString() == "TRIG2") TRIG2 = tb;
                        }
                    }
                }
                if (o is ComboBox)
                {
                    ComboBox cb = o as ComboBox;
                    if (cb.Tag != null && cb.Tag.ToString() == "VAR")
                    {
                        // The handler is posted rather than run inline, so the variable refresh
                        // happens after the combo's own selection change has finished.
                        cb.SelectedIndexChanged += delegate (object sender, EventArgs e)
                        {
                            ui.Context.Post(state => VariableItemChanged(), null);
                        };
                    }
                }
            }
            // Converts stopwatch ticks to seconds; with a Frequency of 10,000,000, one tick is
            // 1e-7 s.
            recip_freq = 1.0f / (float)Stopwatch.Frequency;
            // A starting value only; CAPTURE_Click sets the interval from the selected realtime
            // entry before starting the timer.
            timer.Interval = 100;
            timer.Enabled = false;
            timer.Tick += new System.EventHandler(timer_Tick);

            CAPINT.DropDownItemClicked += CAPINT_DropDownItemClicked;
            CAPDEPTH.DropDownItemClicked += CAPDEPTH_DropDownItemClicked;
            CAPTURE.Click += CAPTURE_Click;
            CAPTURE.Enabled = false;

            TRIGVAR.Enabled = false;
            TRIGMODE.Enabled = false;
            TRIGPOS.Enabled = false;
            TRIGAX.Enabled = false;
            TRIG1.Enabled = false;
            TRIG2.Enabled = false;

            // Must run while the designer's items are still in the dropdowns: it sets each
            // button's Tag to the item whose text matches the button text, and those items are
            // copied out and cleared just below.
            initDropDown(CAPINT);
            initDropDown(CAPDEPTH);

            // Both selections are made before the change handlers are attached, so they do not
            // trigger submitCaptureWork while construction is still in progress.
            TRIGMODE.SelectedIndex = 0; /* Manual Cap By default */
            TRIGPOS.SelectedIndex = 0;

            TRIGVAR.SelectedIndexChanged += TRIGVAR_SelectedIndexChanged;
            TRIGPOS.SelectedIndexChanged += TRIGPOS_SelectedIndexChanged;
            TRIGMODE.SelectedIndexChanged += TRIGMODE_SelectedIndexChanged;

            achart.MouseMove += new MouseEventHandler(achart_MouseMove);
            achart.DoubleClick += new EventHandler(achart_DoubleClick);
            achart.ChartChanged += new EventHandler(achart_ChartChanged);

            TRIG1.Text = TRIG2.Text = "0";
            TRIG1.Validating += TRIG_value_changed;
            TRIG2.Validating += TRIG_value_changed;

            // One colour per trace slot; the slot combo's ForeColor is later copied to the line
            // colour of that slot's series.
            Color[] traceColors = new Color[] { Color.Chocolate, Color.SeaGreen, Color.MediumBlue, Color.MediumOrchid };
            for (int i = 0; i < 4; i++)
            {
                ComboBox cp = panel.Controls["cpanel" + (i + 1).ToString()] as ComboBox;
                // Tag is later set by clearAndLoadMainChart to hold the series plotted for this
                // slot, or null when the slot is empty.
                cp.Tag = null;
                cp.ForeColor = traceColors[i];

                ComboBox ax = panel.Controls["ax" + (i + 1).ToString()] as ComboBox;
                for (int j = 1; j <= axes; j++)
                {
                    // Axis choices are listed as "@1"..."@axes" (initRT adds the rest once the
                    // device's axis count is known). Util.GetAxis turns the selected index plus one
                    // into an axis number, because the Axis Selector's index 0 is Master.
                    ax.Items.Add("@" + j.ToString());
                }
                ax.SelectedIndex = 0;
                ax.SelectedIndexChanged += ax_SelectedIndexChanged;
            }
            for (int j = 1; j <= axes; j++)
            {
                TRIGAX.Items.Add("@" + j.ToString());
            }
            TRIGAX.SelectedIndex = 0;
            TRIGAX.SelectedIndexChanged += ax_SelectedIndexChanged;

            // The designer's interval items become the list for the default capture type; the
            // dropdown itself is then emptied until updateDisplay fills it.
            nonrt_intervals_100 = new ToolStripItem[CAPINT.DropDownItems.Count];
            CAPINT.DropDownItems.CopyTo(nonrt_intervals_100, 0);
            CAPINT.DropDownItems.Clear();

            // The label is what the user sees, and the Tag is what submitCaptureWork sends as the
            // interval. This table and the next share the Tag sequence 0, 1, 2, 4, 8, 20, 40 but
            // carry different labels.
            nonrt_intervals_250 = new ToolStripItem[7];
            nonrt_intervals_250[0] = new ToolStripLabel("50 us");
            nonrt_intervals_250[0].Tag = "0";
            nonrt_intervals_250[1] = new ToolStripLabel("250 us");
            nonrt_intervals_250[1].Tag = "1";
            nonrt_intervals_250[2] = new ToolStripLabel("500 us");
            nonrt_intervals_250[2].Tag = "2";
            nonrt_intervals_250[3] = new ToolStripLabel("1 ms");
            nonrt_intervals_250[3].Tag = "4";
            nonrt_intervals_250[4] = new ToolStripLabel("2 ms");
            nonrt_intervals_250[4].Tag = "8";
            nonrt_intervals_250[5] = new ToolStripLabel("5 ms");
            nonrt_intervals_250[5].Tag = "20";
            nonrt_intervals_250[6] = new ToolStripLabel("10 ms");
            nonrt_intervals_250[6].Tag = "40";

            nonrt_intervals_500 = new ToolStripItem[7];
            nonrt_intervals_500[0] = new ToolStripLabel("50 us");
            nonrt_intervals_500[0].Tag = "0";
            nonrt_intervals_500[1] = new ToolStripLabel("500 us");
            nonrt_intervals_500[1].Tag = "1";
            nonrt_intervals_500[2] = new ToolStripLabel("1 ms");
            nonrt_intervals_500[2].Tag = "2";
            nonrt_intervals_500[3] = new ToolStripLabel("2 ms");
            nonrt_intervals_500[3].Tag = "4";
            nonrt_intervals_500[4] = new ToolStripLabel("4 ms");
            nonrt_intervals_500[4].Tag = "8";
            nonrt_intervals_500[5] = new ToolStripLabel("10 ms");
            nonrt_intervals_500[5].Tag = "20";
            nonrt_intervals_500[6] = new ToolStripLabel("20 ms");
            nonrt_intervals_500[6].Tag = "40";

            // These entries have no Tag; in realtime the period comes from the leading number of
            // the text, so "75 ms" gives a timer interval of 75.
            List<ToolStripItem> rtints = new List<ToolStripItem>();
            rtints.Add(new ToolStripLabel("10 ms"));
            rtints.Add(new ToolStripLabel("20 ms"));
            rtints.Add(new ToolStripLabel("30 ms"));
            rtints.Add(new ToolStripLabel("50 ms"));
            rtints.Add(new ToolStripLabel("75 ms"));
            rtints.Add(new ToolStripLabel("100 ms"));
            rtints.Add(new ToolStripLabel("150 ms"));
            rtints.Add(new ToolStripLabel("200 ms"));
            rtints.Add(new ToolStripLabel("250 ms"));
            rt_intervals = rtints.ToArray();

            // depth10000 is the designer depth list with 5000 and 10000 added at the end.
            // updateDisplay picks index 6 of either list as the default, so the designer list
            // needs at least seven items, and each Tag must parse as an integer point count.
            depth2500 = new ToolStripItem[CAPDEPTH.DropDownItems.Count];
            depth10000 = new ToolStripItem[CAPDEPTH.DropDownItems.Count + 2];
            CAPDEPTH.DropDownItems.CopyTo(depth2500, 0);
            CAPDEPTH.DropDownItems.CopyTo(depth10000, 0);
            depth10000[CAPDEPTH.DropDownItems.Count] = new ToolStripLabel("5000 pts");
            depth10000[CAPDEPTH.DropDownItems.Count].Tag = "5000";
            depth10000[CAPDEPTH.DropDownItems.Count + 1] = new ToolStripLabel("10000 pts");
            depth10000[CAPDEPTH.DropDownItems.Count + 1].Tag = "10000";
            CAPDEPTH.DropDownItems.Clear();

            // Clears the series and status text and hooks the A/B marker events, and it does all
            // this before any device has connected.
            initCharts();
        }

        /// <summary>
        /// The timer is turned off for the whole read, so slow reads never overlap. A point is
        /// added only after at least one interval has built up in ms_accum. For example, with a 50
        /// ms interval, ticks measured at 48 and then 49 ms add nothing first and then one point
        /// with a delta of 97.
        /// </summary>
        private async void timer_Tick(object sender, EventArgs e)
        {
            timer.Enabled = false;
            sw.Stop();
            object[] res = await ui.ValuesForAsync(rtvars);
            // A cancel while the read was pending has stopped the run: nothing is plotted and the
            // timer stays off.
            if (CAPTURE.Text != "Cancel") return;
            float maxx = 0;
            // Ticks times seconds per tick times 1000 gives milliseconds.
            ms_accum += (float)sw.ElapsedTicks * recip_freq * 1000.0f;
            if (ms_accum >= timer.Interval)
            {
                for (int i = 0; i < rtvars.Length; i++)
                {
                    // res is index-aligned with rtvars and so with rtds.
                    float val = Convert.ToSingle(res[i]);
                    float seriesMaxX = addPoint(rtds[i], val, ms_accum);
                    if (seriesMaxX > maxx) maxx = seriesMaxX;
                }

                // Reset only after a point is added, so sub-interval time carries over to the next
                // tick.
                ms_accum = 0;
                achart.ChartArea.AxisX.Min = 0.0;
                // The axis maximum is the oldest point's X rounded down to a multiple of 100, with
                // 100 as the floor. For example, 1234 gives 1200 and 80 gives 100.
                double rounded = Math.Floor(maxx / 100) * 100;
                achart.ChartArea.AxisX.Max = Math.Max(rounded, 100.0);
            }
            sw.Reset();
            timer.Enabled = true;
            sw.Start();
        }

        /// <summary>
        /// A null device or one without DriveInfo falls back to C100x2500, the same type the field
        /// starts with.
        /// </summary>
        internal ZALLETO.CAPTYPE GetCaptureType(ZALLETO.IALLNET dc)
        {
            if (dc!=null)
            {
                if (dc.DriveInfo.HasValue)
                {
                    return dc.DriveInfo.Value.CapType;
                }
            }
            return ZALLETO.CAPTYPE.C100x2500;  
        }

        /// <summary>
        /// Returns true only when drive info exists and reports no capture support; a null device
        /// or missing info returns false.
        /// </summary>
        internal bool isOnlyRealtime(ZALLETO.IALLNET dc)
        {
            if (dc != null)
            {
                if (dc.DriveInfo.HasValue)
                {
                    if (!dc.DriveInfo.Value.HasCapture) return true;
                }
            }
            return false;  
        }

        /* Returns x-value of rightmost point */
        private float addPoint(ChartDataSeries ds,float val,float delta)
        {
            ds.PointData.Insert(0, new PointF(0.0f,val));
            if (ds.Length>RTLEN) ds.PointData.RemoveAt(ds.Length - 1);
            float maxx = 0;
            // The loop starts at 1 so the point just inserted stays at 0.
            for (int i=1; i< ds.Length;i++)
            {
                PointF p = (PointF)ds.PointData[i];
                p.X += delta;
                if (p.X>maxx) maxx = p.X;
                ds.PointData[i] = p;
            }
            return maxx;
        }

        public ZALLETO.CaptureResults CaptureResult
        {
            get
            {
                return _CaptureResult;
            }
        }

        /// <summary>
        /// Public entry point for stopping any run in progress; checkStreamCaptureOrRealTime also
        /// calls it before every mode change.
        /// </summary>
        public void cancelAll()
        {
            cancelCap();
        }

        /// <summary>
        /// Does nothing unless the button shows "Cancel". streamData is cleared first, so stream
        /// batches that arrive afterwards are dropped. Realtime runs also take the non-stream
        /// branch, where stopping the timer ends polling.
        /// </summary>
        private void cancelCap()
        {
            if (CAPTURE.Text == "Cancel")
            {
                CAPTURE.Text = "Capture";
                CAPINT.Enabled = true;
                streamData = false;
                if (stream)
                {
                    /* cancel the stream, as we still have not closed it*/
                    ui.DriveOrController.StreamEnd();
                }
                else
                {
                    timer.Stop();
                    timer.Enabled = false;
                    capturework.submode = -1; // Try to cancel the capture, but it might already been too late
                }
            }
        }

        /// <summary>
        /// The button text is the run state: "Cancel" means a run is active, so a second click
        /// cancels it. The text is set to "Cancel" before any setup, and timer_Tick and cancelCap
        /// depend on that.
        /// </summary>
        private void CAPTURE_Click(object sender, EventArgs e)
        {
            if (CAPTURE.Text == "Cancel")
            {
                cancelCap();
            }
            else
            {
                CAPTURE.Text = "Cancel";
                if (realtime)
                {
                    // Axis combos are visible only when the variable list had "@" names (see
                    // updateVariables). In that case each name gets an "@" plus Util.GetAxis of
                    // the slot's axis index plus one.
                    bool perAxis = (panel.Controls["ax1"] as ComboBox).Visible;
                    ClearCharts();
                    List<string> sl = new List<string>();
                    rtds = new List<ChartDataSeries>();
                    ComboBox cp1 = panel.Controls["cpanel1"] as ComboBox;
                    ComboBox cp2 = panel.Controls["cpanel2"] as ComboBox;
                    ComboBox cp3 = panel.Controls["cpanel3"] as ComboBox;
                    ComboBox cp4 = panel.Controls["cpanel4"] as ComboBox;
                    ComboBox ax1 = panel.Controls["ax1"] as ComboBox;
                    ComboBox ax2 = panel.Controls["ax2"] as ComboBox;
                    ComboBox ax3 = panel.Controls["ax3"] as ComboBox;
                    ComboBox ax4 = panel.Controls["ax4"] as ComboBox;
                    // Slots 1 and 2 plot on chart group 0 (left Y axis), and slots 3 and 4 on
                    // group 1 (Y2). A slot set to "NONE" gets no series and no read name, so rtds
                    // holds only the active slots, in order.
                    if (cp1.SelectedItem.ToString() != "NONE")
                    {
                        sl.Add(cp1.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax1.SelectedIndex + 1).ToString() : string.Empty));
                        rt_cds1 = achart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
                        rt_cds1.Label = cp1.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax1.SelectedIndex + 1).ToString() : string.Empty);
                        rt_cds1.LineStyle.Color = cp1.ForeColor;
                        rt_cds1.SymbolStyle.Shape = SymbolShapeEnum.None;
                        rtds.Add(rt_cds1);
                    }
                    else
                    {
                        rt_cds1 = null;
                    }
                    if (cp2.SelectedItem.ToString() != "NONE")
                    {
                        sl.Add(cp2.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax2.SelectedIndex + 1).ToString() : string.Empty));
                        rt_cds2 = achart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
                        rt_cds2.Label = cp2.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax2.SelectedIndex + 1).ToString() : string.Empty);
                        rt_cds2.LineStyle.Color = cp2.ForeColor;
                        rt_cds2.SymbolStyle.Shape = SymbolShapeEnum.None;
                        rtds.Add(rt_cds2);
                    }
                    else
                    {
                        rt_cds2 = null;
                    }
                    if (cp3.SelectedItem.ToString() != "NONE")
                    {
                        sl.Add(cp3.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax3.SelectedIndex + 1).ToString() : string.Empty));
                        rt_cds3 = achart.ChartGroups[1].ChartData.SeriesList.AddNewSeries();
                        rt_cds3.Label = cp3.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax3.SelectedIndex + 1).ToString() : string.Empty);
                        rt_cds3.LineStyle.Color=cp3.ForeColor;
                        rt_cds3.SymbolStyle.Shape = SymbolShapeEnum.None;
                        rtds.Add(rt_cds3);
                    }
                    else
                    {
                        rt_cds3 = null;
                    }
                    if (cp4.SelectedItem.ToString() != "NONE")
                    {
                        sl.Add(cp4.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax4.SelectedIndex + 1).ToString() : string.Empty));
                        rt_cds4 = achart.ChartGroups[1].ChartData.SeriesList.AddNewSeries();
                        rt_cds4.Label = cp4.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax4.SelectedIndex + 1).ToString() : string.Empty);
                        rt_cds4.LineStyle.Color = cp4.ForeColor;
                        rt_cds4.SymbolStyle.Shape = SymbolShapeEnum.None;
                        rtds.Add(rt_cds4);
                    }
                    else
                    {
                        rt_cds4 = null;
                    }
                    rtvars = sl.ToArray();
                    CAPINT.Enabled = false;
                    // The number before the first space of the selected text; "150 ms" gives 150.
                    timer.Interval = Convert.ToInt32(CAPINT.Text.Split(' ')[0]);
                    /* Set X range before starting timer */
                    achart.ChartArea.AxisX.Max = RTLEN * timer.Interval;
                    timer.Start();
                    timer.Enabled = true;
                    sw.Start();
                }
                else
                {
                    if (stream)
                    {
                        // Builds the slots as in realtime, but each label also carries the units
                        // looked up for its name, for example "NAME(units)".
                        string capname = string.Empty;
                        string units = string.Empty;
                        bool perAxis = (panel.Controls["ax1"] as ComboBox).Visible;
                        ClearCharts();
                        List<string> sl = new List<string>();
                        rtds = new List<ChartDataSeries>();
                        ComboBox cp1 = panel.Controls["cpanel1"] as ComboBox;
                        ComboBox cp2 = panel.Controls["cpanel2"] as ComboBox;
                        ComboBox cp3 = panel.Controls["cpanel3"] as ComboBox;
                        ComboBox cp4 = panel.Controls["cpanel4"] as ComboBox;
                        ComboBox ax1 = panel.Controls["ax1"] as ComboBox;
                        ComboBox ax2 = panel.Controls["ax2"] as ComboBox;
                        ComboBox ax3 = panel.Controls["ax3"] as ComboBox;
                        ComboBox ax4 = panel.Controls["ax4"] as ComboBox;
                        if (cp1.SelectedItem.ToString() != "NONE")
                        {
                            capname = cp1.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax1.SelectedIndex + 1).ToString() : string.Empty);
                            sl.Add(capname);
                            units = Util.lookupInDB(ui.DriveOrController, capname, "units");
                            rt_cds1 = achart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
                            rt_cds1.Label = cp1.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax1.SelectedIndex + 1).ToString() : string.Empty) + "(" + units + ")";
                            rt_cds1.LineStyle.Color = cp1.ForeColor;
                            rt_cds1.SymbolStyle.Shape = SymbolShapeEnum.None;
                            rtds.Add(rt_cds1);
                        }
                        else
                        {
                            rt_cds1 = null;
                        }
                        if (cp2.SelectedItem.ToString() != "NONE")
                        {
                            capname = cp2.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax2.SelectedIndex + 1).ToString() : string.Empty);
                            sl.Add(capname);
                            units = Util.lookupInDB(ui.DriveOrController, capname, "units");
                            rt_cds2 = achart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
                            rt_cds2.Label = cp2.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax2.SelectedIndex + 1).ToString() : string.Empty) + "(" +units +")";
                            rt_cds2.LineStyle.Color = cp2.ForeColor;
                            rt_cds2.SymbolStyle.Shape = SymbolShapeEnum.None;
                            rtds.Add(rt_cds2);
                        }
                        else
                        {
                            rt_cds2 = null;
                        }
                        if (cp3.SelectedItem.ToString() != "NONE")
                        {
                            capname = cp3.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax3.SelectedIndex + 1).ToString() : string.Empty);
                            sl.Add(capname);
                            units = Util.lookupInDB(ui.DriveOrController, capname, "units");
                            rt_cds3 = achart.ChartGroups[1].ChartData.SeriesList.AddNewSeries();
                            rt_cds3.Label = cp3.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax3.SelectedIndex + 1).ToString() : string.Empty) + "(" +units +")";
                            rt_cds3.LineStyle.Color = cp3.ForeColor;
                            rt_cds3.SymbolStyle.Shape = SymbolShapeEnum.None;
                            rtds.Add(rt_cds3);
                        }
                        else
                        {
                            rt_cds3 = null;
                        }
                        if (cp4.SelectedItem.ToString() != "NONE")
                        {
                            capname = cp4.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax4.SelectedIndex + 1).ToString() : string.Empty);
                            sl.Add(capname);
                            units = Util.lookupInDB(ui.DriveOrController, capname, "units");
                            rt_cds4 = achart.ChartGroups[1].ChartData.SeriesList.AddNewSeries();
                            rt_cds4.Label = cp4.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax4.SelectedIndex + 1).ToString() : string.Empty) + "(" +units +")";
                            rt_cds4.LineStyle.Color = cp4.ForeColor;
                            rt_cds4.SymbolStyle.Shape = SymbolShapeEnum.None;
                            rtds.Add(rt_cds4);
                        }
                        else
                        {
                            rt_cds4 = null;
                        }

                        // The stream request takes up to five variable codes, split into high
                        // bytes (b1) and low bytes (b2); unused positions stay 0. For example, a
                        // code of 0x1234 puts 0x12 in b1 and 0x34 in b2.
                        byte[] b1 = new byte[5];
                        byte[] b2 = new byte[5];
                        for (int i = 0; i < 5; i++)
                        {
                            b1[i] = 0;
                            b2[i] = 0;
                            if (i < sl.Count)
                            {
                                ushort cv = IALLNET.ToCaptureVariable(sl[i]);
                                b1[i] = (byte)(cv >> 8);
                                b2[i] = (byte)(cv & 0x00ff);
                            }
                        }
                        // The gate and counter are reset before StreamAccumulate, so the first
                        // incoming batch is both accepted and treated as the start of the stream.
                        streamData = true;
                        totalStreamPoints = 0;

                        Container.Logger.Log.D(LOG_TAG, string.Format(CultureInfo.InvariantCulture, "CAPTURE_Click(): totalStreamPoints = {0}", totalStreamPoints));

                        // The selected depth item's Tag, as an integer, is the number of points
                        // after which _StreamDataReceived ends the stream.
                        maxStreamPoints = Convert.ToInt32(((CAPDEPTH.Tag as ToolStripItem).Tag as string));
                        ui.DriveOrController.ChangeParameter("SBUFD", 65);
                        ui.DriveOrController.StreamAccumulate(b1, b2, 0, false);
                    }
                    // Runs for both streaming and buffered capture; with stream set it only fills
                    // capturework and submits nothing.
                    submitCaptureWork(false);
                }
            }
        }

        internal void submitCaptureWork(bool informatory)
        {
            bool perAxis = (panel.Controls["ax1"] as ComboBox).Visible;
            capturework.submode = 0;
            capturework.informatory = informatory;
            capturework.trig = (TRIGVAR.Text.Length == 0 ? "NONE" : TRIGVAR.Text) + (perAxis ? "@" +  Util.GetAxis(TRIGAX.SelectedIndex + 1).ToString() : string.Empty);
            capturework.trigmode = TRIGMODE.SelectedIndex;
            // TRIG_value_changed resets unparseable text to "0" during validation, which keeps
            // these conversions working.
            capturework.trig1 = Convert.ToDouble(TRIG1.Text);
            capturework.trig2 = Convert.ToDouble(TRIG2.Text);
            capturework.capType = CapType;
            // Interval and depth come from the Tags of the selected dropdown items, not from their
            // displayed text.
            capturework.interval = Convert.ToInt32(((CAPINT.Tag as ToolStripItem).Tag as string));
            capturework.depth = Convert.ToInt32(((CAPDEPTH.Tag as ToolStripItem).Tag as string));
            // Index 0 keeps the whole depth before the trigger, and each later index keeps less.
            // For example, with a depth of 2500: 2500, 1875, 1250, 625, 0. Any other index leaves
            // the previous ptdepth in place.
            switch (TRIGPOS.SelectedIndex)
            {
                case 0:
                    capturework.ptdepth = capturework.depth;
                    break;
                case 1:
                    capturework.ptdepth = (int)(0.75f * (float)capturework.depth);
                    break;
                case 2:
                    capturework.ptdepth = (int)(0.5f * (float)capturework.depth);
                    break;
                case 3:
                    capturework.ptdepth = (int)(0.25f * (float)capturework.depth);
                    break;
                case 4:
                    capturework.ptdepth = 0;
                    break;
            }
            string[] v = new string[4];
            for (int i = 0; i < 4; i++)
            {
                ComboBox cp = panel.Controls["cpanel" + (i + 1).ToString()] as ComboBox;
                ComboBox ax = panel.Controls["ax" + (i + 1).ToString()] as ComboBox;
                // Only a slot with no selection becomes bare "NONE". A slot showing the "NONE"
                // item with axes visible becomes "NONE@n", and _CaptureComplete treats both as
                // unavailable because it checks StartsWith("NONE").
                if (cp.SelectedIndex < 0)
                {
                    v[i] = "NONE";
                }
                else
                {
                    v[i] = cp.SelectedItem?.ToString() + (perAxis ? "@" + Util.GetAxis(ax.SelectedIndex + 1).ToString() : string.Empty);
                }
            }
            capturework.vars = v;
            if (!stream)
            {
                ui.SubmitWork(capturework);
            }
        }

        /// <summary>
        /// Called when a device connects, with null allowed for none. It sets the axis count,
        /// rebuilds the per-axis fixed list, resizes the five axis combos, reads the capture type
        /// and then re-evaluates the mode with ChangedInfo.All.
        /// </summary>
        public void initRT(ZALLETO.IALLNET dc)
        {
            axes = dc != null ? dc.Axes : 1;

            /* Set up list of variables for fixed capture */
            String[] fixedCapList = IALLNET.FixedCaptureVariableNames;
            // Names are sorted and then expanded per axis. For example, "A" and "B" with two axes
            // give A@1, A@2, B@1, B@2.
            Array.Sort(fixedCapList);
            List<string> fcl = new List<string>();
            for (int i = 0; i < fixedCapList.Length; i++)
            {
                for (int j = 1; j <= axes; j++)
                {
                    fcl.Add(fixedCapList[i] + "@" + j.ToString());
                }
            }
            FixedCapList = fcl.ToArray();
            // The axis choices follow the axis count too. The selection is moved into range
            // first, so the selected item is never the one removed.
            for (int i = 0; i < 5; i++)
            {
                // Indexes 0–3 are the trace axis combos, and index 4 is the trigger axis combo.
                ComboBox ax = i < 4 ? panel.Controls["ax" + (i + 1).ToString()] as ComboBox : TRIGAX;
                ax.SelectedIndex = Math.Min(ax.SelectedIndex, axes - 1);
                while (ax.Items.Count > axes) ax.Items.RemoveAt(axes);
                while (ax.Items.Count < axes) ax.Items.Add("@" + (ax.Items.Count + 1).ToString());
            }

            CapType = GetCaptureType(dc);
            if (isOnlyRealtime(dc))
            {
                onlyRealtime = true;
                realtime = true;
            }
            // Also cancels any run in progress and rebuilds the dropdowns for the new capture
            // type.
            checkStreamCaptureOrRealTime(ChangedInfo.All);
        }

        /// <summary>
        /// Sets which controls are enabled, the dropdown lists and the chart axis for the chosen
        /// mode. changedInfo limits which lists are rebuilt, so an interval pick does not replace
        /// the list it was picked from.
        /// </summary>
        private void updateDisplay(ChangedInfo changedInfo, bool stream,bool allow)
        {
            if (stream)
            {
                CAPTURE.Enabled = allow;
                TRIGVAR.Enabled = false;
                TRIGMODE.Enabled = false;
                TRIGPOS.Enabled = false;
                TRIGAX.Enabled = false;
                TRIG1.Enabled = false;
                TRIG2.Enabled = false;
            }
            else
            {
                CAPTURE.Enabled = allow;
                TRIGVAR.Enabled = true;
                TRIGMODE.Enabled = true;
                TRIGPOS.Enabled = true;
                TRIGAX.Enabled = true;
                TRIG1.Enabled = true;
                TRIG2.Enabled = true;
            }
            // Realtime uses a reversed X axis of sample age, with markers A and B moved to -1, off
            // the plotted range. Trigger controls are reset and disabled because polling has no
            // trigger.
            if (realtime)
            {
                achart.ChartArea.AxisX.ScrollBar.Visible = false;
                achart.ChartArea.AxisX.ScrollBar.Scale = 1.0;
                achart.ChartArea.AxisX.Min = 0.0f;
                achart.ChartArea.AxisX.Max = 200.0f;
                achart.ChartArea.AxisX.Reversed = true;
                achart.ChartArea.AxisX.ValueLabels["A"].Value = -1;
                achart.ChartArea.AxisX.ValueLabels["B"].Value = -1;

                TRIGMODE.SelectedIndex = 0;
                TRIGMODE.Enabled = false;
                TRIGVAR.SelectedIndex = -1;
                TRIGVAR.Enabled = false;
                TRIGPOS.SelectedIndex = 0;                
                TRIGPOS.Enabled = false;

                XYY.Text = string.Empty;
                AB.Text = string.Empty;

                TRIG1.Enabled = false;
                TRIG1.Text = "0";
                TRIG2.Enabled = false;
                TRIG2.Text = "0";

                CAPTURE.Enabled = allow;

                // The realtime interval list is reset to its first entry only on a full update or
                // a depth change; otherwise the user's interval choice stays.
                if (changedInfo == ChangedInfo.All || changedInfo == ChangedInfo.CaptureDepth)
                {
                    CAPINT.DropDownItems.Clear();
                    CAPINT.DropDownItems.AddRange(rt_intervals);
                    CAPINT.Text = rt_intervals[0].Text;
                }
                // if RT only, handle data depth
                if (onlyRealtime)
                {
                    // On a realtime-only device, the depth list is filled once for the capture
                    // type and then locked.
                    if (changedInfo == ChangedInfo.All)
                    {
                        CAPDEPTH.DropDownItems.Clear();
                        // For C250x10000 and C500x10000, the extended depth list is used; other types use
                        // the standard list.
                        switch (CapType)
                        {
                            case CAPTYPE.C250x10000:
                            case CAPTYPE.C500x10000:
                                CAPDEPTH.DropDownItems.AddRange(depth10000);
                                CAPDEPTH.Text = depth10000[0].Text;
                                CAPDEPTH.Tag = depth10000[0];
                                break;
                            default:
                                CAPDEPTH.DropDownItems.AddRange(depth2500);
                                CAPDEPTH.Text = depth2500[0].Text;
                                CAPDEPTH.Tag = depth2500[0];
                                break;
                        }
                        CAPDEPTH.Enabled = false;
                    }
                    CAPINT.Enabled = true;
                }
                else
                {
                    CAPDEPTH.Enabled = true;
                    CAPINT.Enabled = true;
                }
                // Switching depth from a fixed-list type back to realtime restores the dictionary
                // variable list.
                if (changedInfo == ChangedInfo.CaptureDepth)
                {
                    updateVariables(variables);
                }
            }
            else
            {
                achart.ChartArea.AxisX.ValueLabels["A"].Value = 0;
                achart.ChartArea.AxisX.ValueLabels["B"].Value = 0;
                achart.ChartArea.AxisX.ScrollBar.Visible = true;
                achart.ChartArea.AxisX.Reversed = false;
                ToolStripItem[] intervalItems;
                ToolStripItem intToBeSet;
                ToolStripItem[] depths;
                ToolStripItem depthTobeSet;
                // The 250 and 500 tables start on their second entry; the default table starts on
                // its first. Every type starts on depth index 6.
                switch (CapType)
                {
                    case ZALLETO.CAPTYPE.C250x10000:
                        intervalItems = nonrt_intervals_250;
                        intToBeSet = intervalItems[1];
                        depths = depth10000;
                        depthTobeSet = depth10000[6];
                        break;
                    case ZALLETO.CAPTYPE.C500x10000:
                        intervalItems = nonrt_intervals_500;
                        intToBeSet = intervalItems[1];
                        depths = depth10000;
                        depthTobeSet = depth10000[6];
                        break;
                    default:
                        intervalItems = nonrt_intervals_100;
                        intToBeSet = intervalItems[0];
                        depths = depth2500;
                        depthTobeSet = depth2500[6];
                        break;
                }
                CAPINT.Enabled = true;
                CAPDEPTH.Enabled = true;
                CAPDEPTH.Visible = true;
                if (changedInfo==ChangedInfo.All || changedInfo == ChangedInfo.CaptureDepth)
                {
                    // Lists are compared by item text, so an unchanged list is not rebuilt and the
                    // current selection and its Tag stay.
                    if (!CompareDropDownItems(CAPINT, intervalItems))
                    {
                        CAPINT.DropDownItems.Clear();
                        CAPINT.DropDownItems.AddRange(intervalItems);
                        CAPINT.Text = intToBeSet.Text;
                        CAPINT.Tag = intToBeSet;
                    }
                }
                if (changedInfo == ChangedInfo.All)
                {
                    if (!CompareDropDownItems(CAPDEPTH, depths))
                    {
                        CAPDEPTH.DropDownItems.Clear();
                        CAPDEPTH.DropDownItems.AddRange(depths);
                        CAPDEPTH.Text = depthTobeSet.Text;
                        CAPDEPTH.Tag = depthTobeSet;
                    }
                }
                // C250x10000 and C500x10000 offer only the fixed capture variable list, and other types
                // offer the device dictionary.
                switch (CapType)
                {
                    case CAPTYPE.C250x10000:
                    case CAPTYPE.C500x10000:
                        updateVariables(FixedCapList);
                        break;
                    default:
                        updateVariables(variables);
                        break;
                }
                AB.Text = string.Empty;
                // The current trigger variable is kept; if none is selected, the first item is
                // chosen, and an empty list leaves the selection at -1.
                TRIGVAR.SelectedIndex = (TRIGVAR.Items.Count > 0) ? (TRIGVAR.SelectedIndex == -1 ? 0 : TRIGVAR.SelectedIndex) : -1;
            }
        }

        /// <summary>
        /// Acts only when the button is enabled and idle. The click is posted to ui.Context, so it
        /// runs on the UI context whatever thread calls this.
        /// </summary>
        public void DoCapture()
        {
            if (CAPTURE.Enabled && CAPTURE.Text == "Capture")
            {
                ui.Context.Post(state => CAPTURE_Click(null,null), null);
            }
        }

        /// <summary>
        /// Equal means the same count and the same item texts in the same order; Tags are not
        /// compared.
        /// </summary>
        internal bool CompareDropDownItems(ToolStripDropDownButton b, ToolStripItem[] items)
        {
            if (b.DropDownItems.Count != items.Count()) return false;
            int i = 0;
            foreach (ToolStripItem t in b.DropDownItems)
            {
                if (t.Text != items[i++].Text) return false;
            }
            return true;
        }

        internal void VariableItemChanged()
        {
            checkStreamCaptureOrRealTime(ChangedInfo.CaptureVariable);
        }

        /// <summary>
        /// A value that parses is accepted and sent as an informatory update. Otherwise validation
        /// is cancelled, which keeps focus in the box, and the text is reset to "0" and selected.
        /// </summary>
        private void TRIG_value_changed(object sender, CancelEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (Double.TryParse(tb.Text, out double _))
            {
                e.Cancel = false;
                submitCaptureWork(true);
            }
            else
            {
                e.Cancel = true;
                tb.Text = "0";
                tb.SelectAll();
            }
        }

        private void TRIGVAR_SelectedIndexChanged(object sender, EventArgs e)
        {
            submitCaptureWork(true);
        }

        private void TRIGPOS_SelectedIndexChanged(object sender, EventArgs e)
        {
            submitCaptureWork(true);
        }

        private void ax_SelectedIndexChanged(object sender, EventArgs e)
        {
            submitCaptureWork(true); 
        }

        private void TRIGMODE_SelectedIndexChanged(object sender, EventArgs e)
        {
            submitCaptureWork(true);
        }

        /// <summary>
        /// Writes a header of TIME plus the legend of each available column, then one row per
        /// sample with invariant-culture numbers. For example: "TIME,A,B" followed by rows such as
        /// "0.0005,1.25,3". The writer is flushed but not disposed; disposing a StreamWriter would
        /// also close s.
        /// </summary>
        public void saveCSV(Stream s)
        {
            StreamWriter sw = new StreamWriter(s);
            string all = "TIME";
            for (int i = 0; i < 4; i++)
            {
                if (CaptureResult.dataAvailable[i]) all += "," + CaptureResult.legendNames[i];
            }
            sw.WriteLine(all);
            for (int i = 0; i < CaptureResult.datalength; i++)
            {
                all = CaptureResult.time[i].ToString(CultureInfo.InvariantCulture);
                for (int j = 0; j < 4; j++)
                {
                    if (CaptureResult.dataAvailable[j]) all += "," + string.Format(CultureInfo.InvariantCulture, "{0:G10}", CaptureResult.data[j][i]);
                }
                sw.WriteLine(all);
            }
            sw.Flush();
        }

        /// <summary>
        /// vars is a comma-separated list. "left" fills slots 1 and 2, "right" fills slots 3 and 4,
        /// and any other axis value changes nothing. Only the first two names are used, and a
        /// single name sets the second slot to "NONE".
        /// </summary>
        public void setVars(string axis, string vars)
        {
            string[] v = vars.Split(',');
            if (v.Length == 0) return;

            switch (axis)
            {
                case "left":
                {
                        ComboBox firstSlot = panel.Controls["cpanel1"] as ComboBox;
                        ComboBox secondSlot = panel.Controls["cpanel2"] as ComboBox;
                        firstSlot.SelectedItem = v[0];
                        if (v.Length == 1)
                        {
                            secondSlot.SelectedItem = "NONE";
                        }
                        else
                        {
                            secondSlot.SelectedItem = v[1];
                        }
                        break;
                    }
                case "right":
                    {
                        ComboBox firstSlot = panel.Controls["cpanel3"] as ComboBox;
                        ComboBox secondSlot = panel.Controls["cpanel4"] as ComboBox;
                        firstSlot.SelectedItem = v[0];
                        if (v.Length == 1)
                        {
                            secondSlot.SelectedItem = "NONE";
                        }
                        else
                        {
                            secondSlot.SelectedItem = v[1];
                        }
                        break;
                    }
            }
        }

        /* Continuous data streaming */
        public void _StreamDataReceived(ZALLETO.IALLNET dcon, List<STREAMDATA> data)
        {
            // X positions use 5.0e-5 per point, so for example a depth of 20000 gives an X range
            // of 1.0.
            float X_RANGE = maxStreamPoints * 5.0e-5f; // 100000 pts = 5 secs

            if (streamData)
            {
                // The first batch of a stream sets up the scrollbar range, axes and markers,
                // posted to the UI context.
                if (totalStreamPoints == 0)
                {
                    ui.Context.Post(state =>
                    {
                        achart.ChartArea.AxisX.ScrollBar.Min = 0.0;
                        achart.ChartArea.AxisX.ScrollBar.Max = X_RANGE;
                        resetMainChartAxes();
                        adjustAxisPositions();
                        achart.ChartArea.AxisX.ValueLabels["A"].Value = achart.ChartArea.AxisX.Min;
                        achart.ChartArea.AxisX.ValueLabels["B"].Value = achart.ChartArea.AxisX.Max;
                        achart.ChartArea.AxisX.ValueLabels["X"].Value = (achart.ChartArea.AxisX.Max - achart.ChartArea.AxisX.Min) / 2.0;

                        Container.Logger.Log.D(LOG_TAG, "_StreamDataReceived(): totalStreamPoints == 0");

                    }, null);
                }
                else if (totalStreamPoints >= maxStreamPoints)
                {

                    streamData = false;

                    ui.Context.Post(state => {
                        CAPSTAT.Text = maxStreamPoints.ToString() + "p @ " + DateTime.Now.ToShortTimeString();
                        cancelCap();

                        Container.Logger.Log.D(LOG_TAG, string.Format(CultureInfo.InvariantCulture, "_StreamDataReceived(): totalStreamPoints = {0}, maxStreamPoints = {1}", totalStreamPoints, maxStreamPoints));

                    }, null);

                }

                ui.Context.Post(state =>
                {
                    try
                    {
                        foreach (STREAMDATA sd in data)
                        {

                            // Data is indexed [series, point], with series in rtds order. Every
                            // series in a packet uses the same X values because the counter is
                            // advanced only after all series are added. For example, with a total
                            // of 1000 and p = 3, x = 0.05015.
                            for (int c = 0; c < rtds.Count; c++)
                            {
                                for (int p = 0; p < sd.NPoints; p++)
                                {
                                    float x = (totalStreamPoints + p) * 5.0e-5f;
                                    float y = (float)sd.Data[c, p];
                                    rtds[c].PointData.Add(new PointF(x, y));
                                }
                            }
                            totalStreamPoints += sd.NPoints;
                            Container.Logger.Log.D(LOG_TAG, string.Format(CultureInfo.InvariantCulture, "_StreamDataReceived(): Data: totalStreamPoints = {0}, seq = {1}", totalStreamPoints, sd.SequenceNumber));
                        }

                    }
                    catch (Exception e)
                    {
                        Container.Logger.Log.Fatal(LOG_TAG, "Stream Exception", e);
                    }

                }, null);
            }
            // else do nothing - stream stop has been initiated
        }

        /// <summary>
        /// Progress is an integer percentage, 100 × (progress + 1) / (max + 1). For example,
        /// progress 49 of max 99 shows 50%. Failed and aborted captures restore the button to
        /// "Capture" so the next click starts a new run instead of cancelling.
        /// </summary>
        public void _CaptureProgress(ZALLETO.IALLNET dcon, ZALLETO.CAPTURESTATUS status, int progress, int max, object obj)
        {
            ui.Context.Post(state =>
            {
                switch (status)
                    {
                        case ZALLETO.CAPTURESTATUS.CAPTURING:
                            CAPSTAT.Text = "Capturing... " + (100 * (progress + 1) / (1 + max)).ToString() + "%";
                            break;
                         case ZALLETO.CAPTURESTATUS.DOWNLOADING:
                            CAPSTAT.Text = "Loading... " + (100 * (progress + 1) / (1 + max)).ToString() + "%";
                            break;
                        case ZALLETO.CAPTURESTATUS.WAITING:
                            CAPSTAT.Text = "Waiting...";
                            break;
                        case ZALLETO.CAPTURESTATUS.FAILED:
                            CAPSTAT.Text = "Capture Failed";
                            CAPTURE.Enabled = true;
                            CAPTURE.Text = "Capture";
                            break;
                        case ZALLETO.CAPTURESTATUS.LOADING:
                            CAPSTAT.Text = "Loading...";
                            break;
                        case ZALLETO.CAPTURESTATUS.ABORTED:
                            CAPSTAT.Text = "Capture Aborted";
                            CAPTURE.Enabled = true;
                            CAPTURE.Text = "Capture";
                            break;
                    }
                }
                , null);
        }

        /// <summary>
        /// Fills the existing CaptureResult in place on the UI context. Data is indexed [row,
        /// column] with four columns. A column whose name starts with "NONE" stays all zeros and is
        /// flagged unavailable. Units, when found, are appended to the legend, and time i is
        /// Interval × i.
        /// </summary>
        public void _CaptureComplete(ZALLETO.IALLNET dcon, CAPDATA data)
        {
            ui.Context.Post(state =>
            {
                CAPTURE.Text = "Capture";
                CAPTURE.Enabled = true;
                CaptureResult.data = new List<double[]>();
                CaptureResult.datalength = data.Info.Rows;
                for (int i = 0; i < 4; i++)
                {
                    double[] dd = new double[data.Info.Rows];
                    CaptureResult.data.Add(dd);
                    CaptureResult.legendNames[i] = data.Info.ColumnNames[i];
                    string u = Util.lookupInDB(dcon, data.Info.ColumnNames[i], "units");
                    if (u != null)
                    {
                        CaptureResult.legendNames[i] += "(" + u + ")";
                    }

                    CaptureResult.dataAvailable[i] = !data.Info.ColumnNames[i].StartsWith("NONE");
                    if (CaptureResult.dataAvailable[i])
                    {
                        for (int j = 0; j < data.Info.Rows; j++)
                        {
                            dd[j] = data.Data[j, i];
                        }
                    }
                }
                CaptureResult.time = new double[data.Info.Rows];
                for (int i = 0; i < data.Info.Rows; i++)
                {
                    CaptureResult.time[i] = data.Info.Interval * i;
                }
                CAPSTAT.Text = data.Info.Rows.ToString() + "p @ " + DateTime.Now.ToShortTimeString();
                processGoodCapture();
            }, null);
        }

        /* Initialize drop downs so which matches tag */
        internal void initDropDown(ToolStripDropDownButton b)
        {
            foreach (ToolStripMenuItem tmi in b.DropDownItems)
            {
                if (tmi.Text == b.Text)
                {
                    b.Tag = tmi;
                    break;
                }
            }
        }

        /// <summary>
        /// Every change of interval, depth or variable comes through here and first cancels any run
        /// in progress. Realtime is chosen for realtime-only devices or when the selected depth Tag
        /// is "0". Capture is allowed when any slot has an index above 0, meaning a variable other
        /// than the leading "NONE" item.
        /// </summary>
        private void checkStreamCaptureOrRealTime(ChangedInfo changedInfo)
        {
            Container.Logger.Log.D(LOG_TAG, "checkStreamCaptureOrRealTime");
            cancelAll();
            stream = false;
            bool allow = false;
            if (onlyRealtime || (CAPDEPTH.Tag as ToolStripItem).Tag as string == "0")
            {
                realtime = true; // depth 0
            }
            else
            {
                realtime = false;
            }
            for (int i = 0; i < 4; i++)
            {
                ComboBox cp = panel.Controls["cpanel" + (i + 1).ToString()] as ComboBox;
                if (cp != null)
                {
                    if (cp.SelectedIndex > 0) allow = true;
                }
            }
            updateDisplay(changedInfo, stream, allow);
            // Buffered mode with at least one variable sends an informatory update of the settings
            // right away.
            if (!realtime & allow)
            {
                submitCaptureWork(true);
            }
        }

        private void CAPINT_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            /* The change event fires multiple times, only do action if the last remaining event occurs */
            if (CAPINT.Tag != e.ClickedItem)
            {
                CAPINT.Text = e.ClickedItem.Text;
                CAPINT.Tag = e.ClickedItem;
                checkStreamCaptureOrRealTime(ChangedInfo.CaptureInterval);
            }
        }
        private void CAPDEPTH_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            /* The change event fires multiple times, only do action if the last remaining event occurs */
            if (CAPDEPTH.Tag != e.ClickedItem)
            {
                CAPDEPTH.Text = e.ClickedItem.Text;
                CAPDEPTH.Tag = e.ClickedItem;
                checkStreamCaptureOrRealTime(ChangedInfo.CaptureDepth);
            }
        }

        public void _DictionaryChanged(ZALLETO.IALLNET dcon)
        {
            // Drops writable and HIDEUI dictionary entries, and any name containing "@0". What
            // remains is sorted by name.
            variables = dcon.Dictionary.Values.
                Where(p => (p.PFlags & (PFLAGS.WRITEABLE | PFLAGS.HIDEUI)) == 0 && !p.Name.Contains("@0")).OrderBy(p => p.Name).Select(p => p.Name).ToList();
            updateVariables(variables);
        }

        /// <summary>
        /// If any name contains "@", the axis combos are shown and names are cut at the "@" and
        /// de-duplicated, so POS@1, POS@2 and VEL become POS and VEL. Names without "@" are added
        /// as they are. Control updates are posted to ui.Context.
        /// </summary>
        private void updateVariables(IList<string> v)
        {
            if (v == null) return;

            bool multi = false;
            foreach (string va in v)
            {
                if (va.Contains("@"))
                {
                    multi = true;
                    break;
                }
            }

            ui.Context.Post(state =>
            {
                for (int i = 0; i < 4; i++)
                {
                    if (panel != null)
                    {
                        if (panel.Controls != null)
                        {
                            string s = "ax" + (i + 1).ToString();
                            if (panel.Controls.ContainsKey(s))
                            {
                                (panel.Controls[s] as ComboBox).Visible = multi;
                            }
                        }
                    }
                }
                TRIGAX.Visible = multi;
            }, null);

            if (multi)
            {
                List<string> vv = new List<string>();
                
                foreach (string va in v)
                {
                    if (va.Contains("@"))
                    {
                        string s = va.Substring(0, va.IndexOf("@"));
                        if (!vv.Contains(s)) vv.Add(s);
                    }
                    else
                    {
                        vv.Add(va);
                    }
                }
                v = vv.ToArray();
            }

            // only do the values are different from the existing set
            if (v.Count() == TRIGVAR.Items.Count - 1)
            {
                bool same = true;
                for (int i = 0; i < v.Count(); i++)
                {
                    string s1 = v[i];
                    string s2 = TRIGVAR.Items[i + 1].ToString();
                    if (s1 != s2)
                    {
                        same = false;
                        break;
                    }
                }
                if (same) return;
            }

            for (int i = 0; i < 4; i++)
            {
                // cp is declared inside the loop, so each posted block clears and refills its own
                // slot combo.
                ComboBox cp = panel.Controls["cpanel" + (i + 1).ToString()] as ComboBox;
                ui.Context.Post(state =>
                {
                    cp.Items.Clear();
                    cp.Items.Add("NONE");
                    cp.Items.AddRange(v.ToArray());
                    cp.SelectedIndex = 0;
                }, null);
            }
            ui.Context.Post(state =>
            {
                TRIGVAR.Items.Clear();
                TRIGVAR.Items.Add("NONE");
                TRIGVAR.Items.AddRange(v.ToArray());
                TRIGVAR.SelectedIndex = 0;
            }, null);
        }

        /// <summary>
        /// Only active outside realtime. The pointer is converted through both chart groups: group
        /// 0 gives Y1 and group 1 gives Y2, and each moves its axis's "X" marker. The status text
        /// shows only the Y values for groups that hold data. For example: "X=0.125 Y1=3.14159".
        /// </summary>
        private void achart_MouseMove(object sender, MouseEventArgs e)
        {
            Container.Logger.Log.D(LOG_TAG, "achart_MouseMove");
            if (realtime) return;

            ChartRegionEnum region = achart.ChartRegionFromCoord(e.X, e.Y);
            double xvalue = 0.0, yvalue = 0.0, yyvalue = 0.0;
            if (region == ChartRegionEnum.PlotArea)
            {
                for(int i=0;i<2;i++)
                {
                    ChartGroup cg = achart.ChartGroups[i];
                    float x=0, y=0;
                    if (cg.CoordToDataCoord(e.X, e.Y, ref x, ref y))
                    {
                        achart.ChartArea.AxisX.ValueLabels["X"].Value = x;
                        xvalue = x;
                        if (i == 0)
                        {
                            yvalue = y;
                            achart.ChartArea.AxisY.ValueLabels["X"].Value = y;
                        }
                        else
                        {
                            yyvalue = y;
                            achart.ChartArea.AxisY2.ValueLabels["X"].Value = y;
                        }
                    }
                }
                if (hasY1 && hasY2)
                {
                    XYY.Text = string.Format(CultureInfo.InvariantCulture, "X={0:#0.000} Y1={1:g6} Y2={2:g6}", xvalue, yvalue, yyvalue);
                }
                else if (hasY1)
                {
                    XYY.Text = string.Format(CultureInfo.InvariantCulture, "X={0:#0.000} Y1={1:g6}", xvalue, yvalue);
                }
                else if (hasY2)
                {
                    XYY.Text = string.Format(CultureInfo.InvariantCulture, "X={0:#0.000} Y2={1:g6}", xvalue, yyvalue);
                }
                else
                {
                    XYY.Text = string.Empty;
                }
            }
        }

        private void achart_DoubleClick(object sender, EventArgs e)
        {
            Container.Logger.Log.D(LOG_TAG, "achart_DoubleClick");
            // Outside realtime, a double-click undoes zoom through resetMainChartAxes.
            if (realtime) return;
            resetMainChartAxes();
        }

        private void achart_ChartChanged(object sender, EventArgs e)
        {
        }

        public void initCharts()
        {
            Container.Logger.Log.D(LOG_TAG, "initCharts");
            enableMarkerValueChange();
            updateAB();
            achart.ChartGroups.Group0.ChartData.SeriesList.Clear();
            achart.ChartGroups.Group1.ChartData.SeriesList.Clear();
            CAPSTAT.Text = string.Empty;
        }

        /// <summary>
        /// true shows mixed annotation and the X scrollbar; false shows values only and hides the
        /// scrollbar.
        /// </summary>
        public void Labels(bool state)
        {
            Container.Logger.Log.D(LOG_TAG, "Labels");
            achart.ChartArea.AxisX.AnnoMethod = state ? AnnotationMethodEnum.Mixed : AnnotationMethodEnum.Values;
            achart.ChartArea.AxisY.AnnoMethod = state ? AnnotationMethodEnum.Mixed : AnnotationMethodEnum.Values;
            achart.ChartArea.AxisY2.AnnoMethod = state ? AnnotationMethodEnum.Mixed : AnnotationMethodEnum.Values;
            achart.ChartArea.AxisX.ScrollBar.Visible = state;
        }

        internal void ClearCharts()
        {
            Container.Logger.Log.D(LOG_TAG, "ClearCharts");
            achart.ChartGroups.Group0.ChartData.SeriesList.Clear();
            achart.ChartGroups.Group1.ChartData.SeriesList.Clear();
        }

        /// <summary>
        /// Slots 1–2 go to chart group 0 (Y) and slots 3–4 to group 1 (Y2), coloured from the slot
        /// combo. Each slot combo's Tag holds its series, or null. If no column has data, an
        /// unlabelled series carrying only the time values is added and the legend is hidden.
        /// </summary>
        internal void clearAndLoadMainChart()
        {
            Container.Logger.Log.D(LOG_TAG, "clearAndLoadMainChart");
            achart.ChartGroups.Group0.ChartData.SeriesList.Clear();
            achart.ChartGroups.Group1.ChartData.SeriesList.Clear();
            int count = 0;
            hasY1 = false;
            hasY2 = false;
            for (int i = 0; i < 4; i++)
            {
                ComboBox cp = panel.Controls["cpanel" + (i + 1).ToString()] as ComboBox;
                if (_CaptureResult.dataAvailable[i])
                {
                    if (i < 2)
                    {
                        hasY1 = true;
                    }
                    else
                    {
                        hasY2 = true;
                    }
                    ChartDataSeries cds = achart.ChartGroups[i < 2 ? 0 : 1].ChartData.SeriesList.AddNewSeries();
                    cds.X.CopyDataIn(_CaptureResult.time);
                    cds.LineStyle.Color = cp.ForeColor;
                    cds.SymbolStyle.Shape = SymbolShapeEnum.None;
                    cds.Y.CopyDataIn(_CaptureResult.data[i]);
                    cds.Label = _CaptureResult.legendNames[i];
                    cp.Tag = cds;
                    count++;
                }
                else
                {
                    cp.Tag = null;
                }
            }
            if (count == 0)
            {
                ChartDataSeries cds = achart.ChartGroups[0].ChartData.SeriesList.AddNewSeries();
                cds.X.CopyDataIn(_CaptureResult.time);
                cds.Label = string.Empty;
                achart.Legend.Visible = false;
            }
            else
            {
                achart.Legend.Visible = true;
            }
            {
                // The scrollbar spans the first to the last sample time, and markers A and B are
                // then clamped into that span.
                achart.ChartArea.AxisX.ScrollBar.Min = _CaptureResult.time[0];
                achart.ChartArea.AxisX.ScrollBar.Max = _CaptureResult.time[_CaptureResult.datalength - 1];
                resetMainChartAxes();
                adjustAxisPositions();
                if (achart.ChartArea.AxisX.ValueLabels["A"].Value < achart.ChartArea.AxisX.ScrollBar.Min)
                {
                    achart.ChartArea.AxisX.ValueLabels["A"].Value = achart.ChartArea.AxisX.ScrollBar.Min;
                }
                if (achart.ChartArea.AxisX.ValueLabels["A"].Value > achart.ChartArea.AxisX.ScrollBar.Max)
                {
                    achart.ChartArea.AxisX.ValueLabels["A"].Value = achart.ChartArea.AxisX.ScrollBar.Max;
                }
                if (achart.ChartArea.AxisX.ValueLabels["B"].Value < achart.ChartArea.AxisX.ScrollBar.Min)
                {
                    achart.ChartArea.AxisX.ValueLabels["B"].Value = achart.ChartArea.AxisX.ScrollBar.Min;
                }
                if (achart.ChartArea.AxisX.ValueLabels["B"].Value > achart.ChartArea.AxisX.ScrollBar.Max)
                {
                    achart.ChartArea.AxisX.ValueLabels["B"].Value = achart.ChartArea.AxisX.ScrollBar.Max;
                }
            }
        }

        /// <summary>
        /// A scale of 1.0 shows the full scrollbar range, and both Y axes return to autoscaling.
        /// </summary>
        internal void resetMainChartAxes()
        {
            Container.Logger.Log.D(LOG_TAG, "resetMainChartAxes");
            achart.ChartArea.AxisX.ScrollBar.Scale = 1.0;

            achart.ChartArea.AxisY.AutoMin = true;
            achart.ChartArea.AxisY.AutoMax = true;
            achart.ChartArea.AxisY2.AutoMin = true;
            achart.ChartArea.AxisY2.AutoMax = true;
        }

        internal void enableMarkerValueChange()
        {
            Container.Logger.Log.D(LOG_TAG, "enableMarkerValueChange");
            achart.ChartArea.AxisX.ValueLabels["A"].ValueChanged += AB_ValueChanged;
            achart.ChartArea.AxisX.ValueLabels["B"].ValueChanged += AB_ValueChanged;
        }

        internal void disableMarkerValueChange()
        {
            Container.Logger.Log.D(LOG_TAG, "disableMarkerValueChange");
            achart.ChartArea.AxisX.ValueLabels["A"].ValueChanged -= AB_ValueChanged;
            achart.ChartArea.AxisX.ValueLabels["B"].ValueChanged -= AB_ValueChanged;
        }

        internal void AB_ValueChanged(object sender, EventArgs e)
        {
            Container.Logger.Log.D(LOG_TAG, "AB_ValueChanged");
            updateAB();
        }

        /// <summary>
        /// Shows both marker positions and their absolute distance. For example, A=0.010 and
        /// B=0.035 give ΔAB=0.025.
        /// </summary>
        internal void updateAB()
        {
            Container.Logger.Log.D(LOG_TAG, "updatedAB");
            double v = Math.Abs(achart.ChartArea.AxisX.ValueLabels["A"].Value - achart.ChartArea.AxisX.ValueLabels["B"].Value);
            AB.Text = string.Format(CultureInfo.InvariantCulture, "A={0:#0.000} B={1:#0.000} ΔAB={2:#0.000}", achart.ChartArea.AxisX.ValueLabels["A"].Value, achart.ChartArea.AxisX.ValueLabels["B"].Value, v);
        }

        /// <summary>
        /// Renders the chart to an image and discards it; a null image returns early.
        /// </summary>
        private void adjustAxisPositions()
        {
            Container.Logger.Log.D(LOG_TAG, "adjustAxisPosition");
            Image i = achart.GetImage();
            if (i == null) return;
            i.Dispose();
        }

        /// <summary>
        /// Runs on the UI context, since both callers post it there. It loads the chart, puts A at
        /// the axis minimum and B at the maximum, and puts X at half the axis span (for example,
        /// 1.0 for 0 to 2). It then raises GOOD_CAPTURE.
        /// </summary>
        internal void processGoodCapture()
        {
            Container.Logger.Log.D(LOG_TAG, "processGoodCapture");
            clearAndLoadMainChart();
            achart.ChartArea.AxisX.ValueLabels["A"].Value = achart.ChartArea.AxisX.Min;
            achart.ChartArea.AxisX.ValueLabels["B"].Value = achart.ChartArea.AxisX.Max;
            achart.ChartArea.AxisX.ValueLabels["X"].Value = (achart.ChartArea.AxisX.Max - achart.ChartArea.AxisX.Min) / 2.0;
            OnCaptureEvent(CaptureEventType.GOOD_CAPTURE);
        }

        /// <summary>
        /// Returns null unless the first 16-bit value is 0 and the buffer is long enough. The
        /// header is read as a 16-bit length at 2, an interval byte at 4, 12 more bytes up to 17,
        /// and four 16-bit variable codes at 17–24, so at least 25 bytes are needed. Then come
        /// length floats for each of the four columns, including columns with code 0. For example,
        /// a length of 100 needs 25 + 1600 bytes.
        /// </summary>
        internal CaptureResults ToCaptureResults(byte[] b)
        {
            Container.Logger.Log.D(LOG_TAG, "ToCaptureResults");
            if (b.Length < 2) return null;
            int index = 2;
            if (BitConverter.ToUInt16(b, 0) == 0)
            {
                if (b.Length < 25) return null;
                ushort length = BitConverter.ToUInt16(b, index);
                index += 2;
                ushort interval = b[index];
                index++;
                BitConverter.ToUInt16(b, index);
                index += 2;
                BitConverter.ToUInt16(b, index);
                index += 2;
                BitConverter.ToSingle(b, index);
                index += 4;
                BitConverter.ToSingle(b, index);
                index += 4;
                ushort[] varnames = new ushort[4];
                for (int i = 0; i < 4; i++)
                {
                    varnames[i] = BitConverter.ToUInt16(b, index);
                    index += 2;
                }
                CaptureResults r = new CaptureResults();
                r.data = new List<double[]>();
                r.datalength = length;
                for (int i = 0; i < 4; i++)
                {
                    double[] dd = new double[length];
                    r.data.Add(dd);

                    // A code of 0 marks an empty column; its floats are still read so the index
                    // stays aligned for the next column.
                    if (varnames[i] > 0)
                    {
                        r.legendNames[i] = IALLNET.FromCaptureVariable(varnames[i]);
                        string u = Util.lookupInDB(ui.DriveOrController, r.legendNames[i], "units");
                        if (u != null)
                        {
                            r.legendNames[i] += "(" + u + ")";
                        }
                        r.dataAvailable[i] = true;
                    }
                    else
                    {
                        r.dataAvailable[i] = false;
                    }
                    for (int j = 0; j < length; j++)
                    {
                        // A float needs bytes index through index+3; a truncated buffer returns
                        // null instead of a partial result.
                        if ((index + 3) >= b.Length) return null;
                        dd[j] = BitConverter.ToSingle(b, index);
                        index += 4;
                    }
                }
                r.time = new double[length];
                for (int i = 0; i < length; i++)
                {
                    // The sample step is 0.00025 × (interval + 1). For example, interval 3 gives
                    // 0.001 per sample.
                    r.time[i] = 0.00025 * (interval + 1) * i;
                }
                return r;
            }
            return null;
        }

        /// <summary>
        /// An empty file or one that ToCaptureResults rejects leaves the current result and chart
        /// unchanged. A valid one replaces CaptureResult on the UI context and is plotted.
        /// </summary>
        public void LoadOfflineCapture(string file)
        {
            Container.Logger.Log.D(LOG_TAG, "LoadOfflineCapture");
            byte[] b = ui.DriveOrController.ReadFile(file);
            if (b.Length > 0)
            {
                CaptureResults cr = ToCaptureResults(b);
                if (cr == null) return;
                ui.Context.Post(state =>
                {
                    _CaptureResult = cr;
                    CAPSTAT.Text = cr.datalength.ToString() + "p";
                    processGoodCapture();
                }, null);
            }
        }

        /// <summary>
        /// Raised only through OnCaptureEvent, which in the shown code is called from
        /// processGoodCapture on the UI context.
        /// </summary>
        public event CaptureEventHandler CaptureEvent;
        protected virtual void OnCaptureEvent(CaptureEventType eventtype)
        {
            if (CaptureEvent != null)
                CaptureEvent(eventtype);
        }
    }
}
