using System;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using Infragistics.Win.UltraWinGauge;

namespace DorroBex
{
    public partial class AutoConfig : Form
    {
        private DriveOrControllerUI ui;
        private ZALLETO.IALLNET drive;
        private BackgroundWorker worker = new BackgroundWorker();
        private int lastError;
        private readonly SynchronizationContext Context;

        private int axis;
        private string suffix = string.Empty;

        private string preSomValue = string.Empty;

        /// <summary>
        /// Normal run: START, START_AC, WAIT_AC, FINISHED, then back to INIT. A cancel goes CANCEL,
        /// CANCELWAIT, FINISHED. INIT is idle.
        /// </summary>
        public enum STATES { INIT, START, START_AC, WAIT_AC,
            CANCEL, CANCELWAIT, FINISHED
        };
        private STATES state;

        /// <summary>
        /// Guards 'state' between the button handler on the UI thread and the state machine on the
        /// worker.
        /// </summary>
        object sync = new object();

        // These are the status states that the controller's parameters
        // signify.  NOTE:  They do not directly correlate to the internal
        // 'STATES' (above), but are inputs to the internal state machine.
        public enum OPSTATE { INPROCESS, COMPLETE, FAILED, NOCOMM, FAULTED };


        // Constructor
        public AutoConfig(DriveOrControllerUI ui, int axis)
        {
            InitializeComponent();

            // Captured on the UI thread so the worker can post label and progress updates back to
            // the controls that own them.
            Context = SynchronizationContext.Current;

            this.ui = ui;
            this.axis = axis;
            if (axis > 0)
            {
                // Axis 0 gets no suffix. Axis 2 gives "@2", so the parameters read become
                // "FAULTED@2", ".CSTAT@2" and so on.
                suffix = "@" + axis;
            }

            // Update the cached drive object, since the ui object may be changing.
            this.drive = ui.DriveOrController;

            SetGauges(new string[] { "IQREF"+suffix, "TPWR"+suffix });

            // Setup Worker
            worker.WorkerReportsProgress = false;
            worker.WorkerSupportsCancellation = true;
            // Runs one state machine step about every 200 ms until CancelAsync is called from the
            // closing handler. Each step is waited for on the worker thread, so the worker stays
            // busy until the loop ends and the closing handler's wait covers the last step.
            worker.DoWork += (sender, args) =>
            {
                while (!worker.CancellationPending)
                {
                    Thread.Sleep(200);
                    StateMachineAsync().GetAwaiter().GetResult();
                }
            };
            worker.RunWorkerAsync();
        }


        /// <summary>
        /// State Machine for running autoconfig as a BackgroundWorker process.
        /// </summary>
        private async Task StateMachineAsync()
        {
            await UpdateGaugesAsync();
            lock (sync)
            {
                switch (state)
                {
                    case STATES.INIT:
                        lastError = 0;
                        break;

                    case STATES.START:
                        Context.Post(_ => InfoText.Text = String.Empty, null);
                        Context.Post(_ => ErrorText.Text = "None", null);
                        // CANCEL sets .CKILL to 1, so it is cleared before a new run.
                        drive.ChangeParameter(".CKILL" + suffix, 0);

                        if (drive.IsController)
                        {
                            // The previous SOM is saved so FINISHED can put it back after the run.
                            // This happens only on controllers.
                            preSomValue = (string)drive.ValueFor("SOM" + suffix);
                            drive.ChangeParameter("SOM" + suffix, "CONFIG");
                        }

                        UpdateProgress(0);
                        state = STATES.START_AC;
                        break;

                    case STATES.START_AC:
                        // START and START_AC run on separate ticks, so about 200 ms pass between
                        // preparing the drive and starting the routine.
                        drive.ChangeParameter("C.CONFIG" + suffix, 1);
                        UpdateProgress(0);
                        state = STATES.WAIT_AC;
                        break;

                    case STATES.WAIT_AC:
                        switch (OperationStatus())
                        {
                            case OPSTATE.NOCOMM:
                                Context.Post(_ => Stat.Text = "Can't get status.", null);
                                Context.Post(_ => ErrorText.Text = String.Empty, null);
                                UpdateProgress(0);
                                state = STATES.FINISHED;
                                break;
                            case OPSTATE.INPROCESS:
                                Context.Post(_ => Stat.Text = "Auto-configuration in progress...", null);
                                UpdateProgress();
                                break;
                            case OPSTATE.COMPLETE:
                                Context.Post(_ => Stat.Text = "Auto-configuration complete.", null);
                                // The designer sets prog.Maximum to 10000.
                                UpdateProgress(prog.Maximum);
                                state = STATES.FINISHED;
                                break;
                            case OPSTATE.FAULTED:
                                Context.Post(_ => Stat.Text = "Auto-configuration could not complete due to a fault.", null);
                                 UpdateProgress(prog.Minimum);
                                Context.Post(_ => ErrorText.Text = "Drive fault", null);
                                state = STATES.FINISHED;
                                break;
                            case OPSTATE.FAILED:
                                Context.Post(_ => Stat.Text = "Auto-configuration failed.", null);
                                UpdateProgress(prog.Minimum);
                                // lastError was set by the OperationStatus call in the switch
                                // above when .CSTAT was negative.
                                Context.Post(_ => ErrorText.Text = ZALLETO.Util.DecodeConfigurationFault(lastError), null);
                                state = STATES.FINISHED;
                                break;
                        }
                        break;

                    case STATES.CANCEL:
                        drive.ChangeParameter(".CKILL" + suffix, 1);
                        UpdateProgress(0);

                        Context.Post(_ => Stat.Text = "Canceling operation...", null);
                        state = STATES.CANCELWAIT;
                        break;

                    case STATES.CANCELWAIT:
                        // Polls until the drive leaves the in-process status after .CKILL was set.
                        if (CancelComplete())
                        {
                            Context.Post(_ => Stat.Text = "Canceled.", null);
                            state = STATES.FINISHED;
                        }
                        break;

                    case STATES.FINISHED:
                        // An empty preSomValue means nothing was saved, so SOM is left as it is.
                        if (drive.IsController
                                && !String.IsNullOrEmpty(preSomValue))
                        {
                            drive.ChangeParameter("SOM" + suffix, preSomValue);
                        }
                        UpdateProgress(0);
                        // The button text is also the run flag that the click and closing handlers
                        // test.
                        Context.Post(_ => StartCancel.Text = "Start", null);
                        state = STATES.INIT;
                        break;
                }
            }
        }

        /// <summary>
        /// Logically handle the OperationStatus() of the various configuration parameters.
        /// </summary>
        private OPSTATE OperationStatus()
        {
            // Get the FAULTED parameter for this axis.
            object faulted = drive.ValueFor("FAULTED"+suffix);
            if (faulted == null)
            {
                return OPSTATE.NOCOMM;
            }
            try
            {
                // Only a value equal to the string "ON" counts as faulted. Any other value goes on
                // to the .CSTAT check.
                if (faulted.Equals("ON"))
                {
                    return OPSTATE.FAULTED;
                }
            }
            catch (Exception)
            {
                // do nothing.  drop through to ACSTATUS.
            }

            // Get AC-STATUS, Convert?, check for result.
            object acstatus = drive.ValueFor(".CSTAT"+suffix);
            if (acstatus == null) 
            {
                return OPSTATE.NOCOMM;
            }
            try
            {
                // Sign rule for .CSTAT: a value above 0 means in progress, 0 means complete, and a
                // value below 0 is an error code kept for decoding. For example, -3 is stored in
                // lastError and returns FAILED.
                int stat = Convert.ToInt32(acstatus);
                if (stat > 0)
                {
                    return OPSTATE.INPROCESS;
                }
                if (stat == 0)
                {
                    return OPSTATE.COMPLETE;
                }
                if (stat < 0)
                {
                    this.lastError = stat;
                    return OPSTATE.FAILED;
                }
            }
            catch (Exception)
            {
               // fall out and return NOCOMM...
            }

            // Reached only when .CSTAT cannot be converted to an int.
            return OPSTATE.NOCOMM;
        }

        /// <summary>
        /// Determine if the Cancel routine is done.
        /// </summary>
        private bool CancelComplete()
        {
            // Every status except INPROCESS ends the wait, including a lost connection.
            OPSTATE status = OperationStatus();
            if (status == OPSTATE.COMPLETE)
            {
                return true;
            }
            if (status == OPSTATE.NOCOMM)
            {
                return true;
            }
            if (status == OPSTATE.FAILED)
            {
                return true;
            }
            if (status == OPSTATE.FAULTED)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set the ProgressBar value given an integer or by using the .CPROG value.
        /// </summary>
        /// <param name="progress">Pass -1 in 'progress' to cause this routine to determine the progress-value based upon the .CPROG value.</param>
        private void UpdateProgress(int progress=-1)
        {
            if (progress < 0)
            {
                object cstat = drive.ValueFor(".CPROG"+suffix);
                if (cstat == null)
                {
                    progress = prog.Minimum;
                }
                else
                {
                    try
                    {
                        // Clamped to the bar's range, and the bar never moves backward. With the
                        // bar at 4000, a reading of 3500 stays at 4000, and 12000 becomes 10000. A
                        // null or unconvertible reading resets the bar to Minimum.
                        int tmp = Convert.ToInt32(cstat);
                        if (tmp < prog.Minimum)
                            tmp = prog.Minimum;
                        if (tmp > prog.Maximum)
                            tmp = prog.Maximum;
                        progress = tmp;
                        if (progress < prog.Value)
                        {
                            progress = prog.Value;
                        }
                    }
                    catch (Exception)
                    {
                        progress = prog.Minimum;
                    }
                }
            }
            // Posted because this runs on the worker thread.
            Context.Post(_ => prog.Value = progress, null);
        }

        private void StartCancel_Click(object sender, EventArgs e)
        {
            // "Start" means idle, so the click begins a run. Any other text means a run is active,
            // so the click requests a cancel.
            if (StartCancel.Text.Equals("Start"))
            {
                lock (sync)
                {
                    state = STATES.START;
                }
                StartCancel.Text = "Cancel";
                return;
            }
            lock (sync)
            {
                state = STATES.CANCEL;
            }
            return;
        }

        /// <summary>
        /// Set the labels and units of the gauges for the given parameters.
        /// </summary>
        private void SetGauges(string[] list)
        {
            // For Gauges 1 and 2, make sure we have things set correctly.
            UltraGauge[] gg = new UltraGauge[2] { this.user1, this.user2 };
            for (int i = 0; i < gg.Length; i++)
            {
                // The designer adds the units box (bounds 80,70) first and the name box (bounds
                // 0,70) second. Index 0 is units and index 1 is the name.
                Infragistics.UltraGauge.Resources.BoxAnnotation unitsBox =  gg[i].Annotations[0] as Infragistics.UltraGauge.Resources.BoxAnnotation;
                Infragistics.UltraGauge.Resources.BoxAnnotation nameBox = gg[i].Annotations[1] as Infragistics.UltraGauge.Resources.BoxAnnotation;

                if (i < list.Length)
                {
                    string parameter = list[i].ToUpper();
                    // "NONE" blanks both labels.
                    if (parameter.Equals("NONE"))
                    {
                        nameBox.Label.FormatString = string.Empty;
                        unitsBox.Label.FormatString  = string.Empty;
                    }
                    else
                    {
                        // For "IQREF@2" the name label shows "IQREF@2", and units are looked up
                        // for "IQREF" without the axis suffix.
                        string pchar = (parameter.Contains("@")) ? "@" : string.Empty;
                        string paramN = (list[i].Contains("@"))
                            ? parameter.Substring(0, parameter.IndexOf("@"))
                            : parameter;

                        nameBox.Label.FormatString = parameter + ( parameter.Contains("@") 
                            ? string.Empty : pchar);

                        unitsBox.Label.FormatString  = UnitsOf(paramN);
                    }
                }
                else
                {
                    nameBox.Label.FormatString = string.Empty;
                    unitsBox.Label.FormatString  = string.Empty;
                }
            }
        }

        /// <summary>
        /// Get the proper string to set for the specific parameter.
        /// </summary>
        private string UnitsOf(string parameter)
        {
            if (drive.Dictionary.ContainsKey(parameter.ToUpper()))
            {
                ZALLETO.PARAM p = drive.Dictionary[parameter.ToUpper()];
                // Hex parameters are shown as "(hex)", quoted parameters get no units, and all
                // others are looked up in the database.
                if ((p.PFlags & ZALLETO.PFLAGS.VIEWHEX) == ZALLETO.PFLAGS.VIEWHEX)
                {
                    return "(hex)";
                }
                if ((p.PFlags & ZALLETO.PFLAGS.UNITLESS) == ZALLETO.PFLAGS.UNITLESS)
                {
                    return String.Empty;
                }
            }
            return ZALLETO.Util.lookupInDB(drive, parameter, "units");
        }

        private async Task UpdateGaugesAsync()
        {
            await GaugeUpdater.updateGaugeAsync(ui, this.user1);
            await GaugeUpdater.updateGaugeAsync(ui, this.user2);
        }

        private void AC_FormClosing(object sender, FormClosingEventArgs e)
        {
            //
            // This sends the worker-cancel request.  Before exiting the GUI, need to
            // verify that the state-machine has finished properly to avoid leaving the
            // drive in a state that is ... undefined.
            //
            if (StartCancel.Text.Equals("Start")) {
                // Closing is allowed only when idle. Messages are pumped while waiting so the UI
                // stays responsive until the worker stops.
                worker.CancelAsync();
                while (worker.IsBusy) {
                    // Allow the Worker to run and complete.
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                return;
            }
            // If the button currently reads 'Cancel', an operation is running,
            // so the form stays open.
            e.Cancel = true;
            return;
        }

        async private void AutoConfig_Load(object sender, EventArgs e)
        {
            // If the DriveMode is not BrushLess, there's no need to even
            // do the autoconfig...
            //
            // Check if the DM (drive-mode) is truly set to Brushless.
            object dmsetting = await ui.ValueForAsync("DM"+suffix);
            // A null DM means the drive gave no reply, so the dialog closes before anything is
            // started.
            if (dmsetting == null)
            {
                DorroBexUtil.Error("Cannot determine Drive Mode (DM): cannot Auto-Configure.");
                Close();
                return;
            }
            {
                // A DM value that is not a string is treated as undeterminable.
                if (dmsetting is string)
                {
                    // Only an exact, case-sensitive "BLE" or "BLE_NH" keeps the dialog open.
                    if ((dmsetting as string).Equals("BLE") ||
                        (dmsetting as string).Equals("BLE_NH"))
                    {
                        return;
                    }
                    else
                    {
                        DorroBexUtil.Error("Drive Mode (DM) is not 'BLE' or 'BLE_NH': cannot Auto-Configure.");
                        Close();
                    }
                }
                else
                {
                    DorroBexUtil.Error("Cannot determine Drive Mode (DM): cannot Auto-Configure.");
                    Close();
                }
            }
        }
    }

}
