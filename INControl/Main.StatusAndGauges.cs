/*
 * Keeps the main form in step with the connected drive or controller. Extended ping flags set the
 * status text, and the end of an ACC rereads the derived parameters. Firmware and POB progress
 * events set LastInfo and the progress bar, and parameter changes update the matching paramDS grid
 * row. Selecting a ribbon tab goes through SelectTSTab, which switches the tab page, moves
 * paramGrid and puts the four gauges back with MoveGauges. A FileSystemWatcher posts UpdateGauges
 * to rebuild the gauge list whenever GaugeList.txt changes. SetMonitorGauges builds the monitor
 * gauges for one loop, and UpdateMonitorGauges refreshes them a slice at a time through the shared
 * monitorGaugeIndex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ZALLETO;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGauge;
using Infragistics.UltraGauge.Resources;

using System.IO;

using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabControl;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;
using Container;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Shared;
using UIUtil = global::TalteDex.UIUtil;
using static Container.Logger;

namespace DorroBex {
    public partial class Main : System.Windows.Forms.Form, DriveOrControllerUI {

        /// <summary>
        /// The flags are a bitmask and INACC wins over every other flag. The inAcc field remembers
        /// that an earlier ping was in ACC, so the derived refresh below runs once, on the first
        /// ping after INACC clears.
        /// </summary>
        private void DriveOrController_ExtendedPingStatusUpdate(IALLNET dcon, EXTPFLAGS flags) {
            if ((flags & EXTPFLAGS.INACC) == EXTPFLAGS.INACC) {
                SetExtendedStatus(Color.Black, Color.Gold, "IN ACC");
                inAcc = true;
            } else {
                // A failed ACC clears inAcc, so the derived parameters are not reread after a
                // failure.
                if ((flags & EXTPFLAGS.INACC_FAIL) == EXTPFLAGS.INACC_FAIL) {
                    SetExtendedStatus(Color.Black, Color.Red, "ACC Fail");
                    inAcc = false;
                }
                // inAcc is cleared before the refresh so it runs only once. Each listed parameter
                // is read again with ValueFor, stored in ParameterValues and passed through
                // DriveOrController_ParameterChanged so its grid row shows the new value.
                if (inAcc) {
                    inAcc = false;
                    string[] derivedParms = {
                        "COFF", "CM", "DM", "EN", "VFF", "CVCS", "ARL", "DRL",  "ACCDS", "DECDS", "ACCDT", "DECDT", "CLH", "CLL", "DCV", "RM", "LM", "S.FLUX",
                        "IKPQ", "IKIQ"
                    };
                    foreach (string parm in derivedParms) {
                        // A name the connected device does not have is skipped, so one list serves
                        // every device.
                        if(DriveOrController.ParameterNames.Contains(parm)) { 
                            DriveOrController.ParameterValues[parm] = DriveOrController.ValueFor(parm);
                            DriveOrController_ParameterChanged(DriveOrController, parm, DriveOrController.ParameterValues[parm]);
                        }
                    }
                }
                // The status text is chosen by priority: overtravel, then quick stop, then current
                // limit, then torque limit, then moving. Only the highest flag that is set is
                // shown, and with no flag set the status text is cleared, unless it shows an ACC
                // failure from this ping.
                if ((flags & EXTPFLAGS.OTACTIVE) == EXTPFLAGS.OTACTIVE) {
                    SetExtendedStatus(Color.White, Color.Red, "OVTRAV");
                } else if ((flags & EXTPFLAGS.QSTOP) == EXTPFLAGS.QSTOP) {
                    SetExtendedStatus(Color.White, Color.Red, "QKSTOP");
                } else if ((flags & EXTPFLAGS.ILIMIT) == EXTPFLAGS.ILIMIT) {
                    SetExtendedStatus(Color.Black, Color.Yellow, "CURLIM");
                } else if ((flags & EXTPFLAGS.TLIMIT) == EXTPFLAGS.TLIMIT) {
                    SetExtendedStatus(Color.Black, Color.Yellow, "TRQLIM");
                } else if ((flags & EXTPFLAGS.MOVING) == EXTPFLAGS.MOVING) {
                    SetExtendedStatus(defaultForeColor, defaultBackingColor, "MOVING");
                } else if ((flags & EXTPFLAGS.INACC_FAIL) != EXTPFLAGS.INACC_FAIL) {
                    SetExtendedStatus(defaultForeColor, defaultBackingColor, string.Empty);
                }
            }
        }

        /// <summary>
        /// Turns each FLASHSTATUS into a LastInfo message. Only LOADING shows the progress bar,
        /// scaled by progress and maximum. Each other listed status hides it, and a status not
        /// listed leaves both the text and the bar as they were.
        /// </summary>
        private void DriveOrController_FirmwareStatus(IALLNET driveOrController, FLASHSTATUS status, int progress, int maximum) {

            switch (status) {
                case FLASHSTATUS.PROGRAMMING:
                    LastInfo = "Programming FW/FPGA...";
                    HideProgressBar();
                    // Queues Application.DoEvents on the form's Context so pending window messages
                    // are processed once the programming message has been set.
                    Context.Post((state) => { Application.DoEvents(); }, null);
                    break;
                case FLASHSTATUS.VERIFIED:
                    LastInfo = "FW/FPGA programmed and verified";
                    HideProgressBar();
                    break;
                case FLASHSTATUS.LOADING:
                    LastInfo = "Uploading FW/FPGA...";
                    UpdateProgressBar(progress, maximum);
                    break;
                case FLASHSTATUS.FAILED:
                    LastInfo = "Failed to write FW/FPGA (FAILED)";
                    HideProgressBar();
                    break;
                case FLASHSTATUS.ERROR:
                    LastInfo = "Failed to write FW/FPGA (ERROR)";
                    HideProgressBar();
                    break;
                case FLASHSTATUS.ERRORLOADING:
                    LastInfo = "Error uploading FW/FPGA";
                    HideProgressBar();
                    break;
                case FLASHSTATUS.ERRORPROGRAMMING:
                    LastInfo = "Error programming FW/FPGA";
                    HideProgressBar();
                    break;
                case FLASHSTATUS.ERRORVERIFYING:
                    LastInfo = "Error verifying FW/FPGA";
                    HideProgressBar();
                    break;
                case FLASHSTATUS.ERASING:
                    LastInfo = "Erasing...";
                    HideProgressBar();
                    break;
            }

        }

        /// <summary>
        /// Same pattern for the POB upload: LOADING updates the bar, and each listed end state
        /// hides it with its own message.
        /// </summary>
        private void DriveOrController_UPOBStatus(IALLNET dcon, UPOBSTATUS status, int progress, int max) {
            switch (status) {
                case UPOBSTATUS.LOADING:
                    LastInfo = "Loading POB...";
                    UpdateProgressBar(progress, max);
                    break;
                case UPOBSTATUS.VERIFIED:
                    LastInfo = "POB loaded and ready.";
                    HideProgressBar();
                    break;
                case UPOBSTATUS.ALLOCFAILED:
                    LastInfo = "Failed to allocate heap for POB";
                    HideProgressBar();
                    break;
                case UPOBSTATUS.ERRORLOADING:
                    LastInfo = "Failed to load POB";
                    HideProgressBar();
                    break;
            }
        }

        /// <summary>
        /// The grid row is found by the parameter's position in ParameterNames, so paramDS rows
        /// must keep the same order as that list. An index of -1, or one past the row count, is
        /// ignored.
        /// </summary>
        private void DriveOrController_ParameterChanged(IALLNET driveOrController, string parameter, object newvalue) {
            int i = driveOrController.ParameterNames.FindIndex(s => s == parameter);
            if (i >= 0 && i < paramDS.Rows.Count) {
                // Parameters without an alternate type (AltType _NONE) show the dictionary entry
                // itself, which formats the stored value. Parameters with one show the stored value
                // and reset the grid's cached value so the new one is shown.
                if (driveOrController.Dictionary[parameter].AltType == ALTTYPE._NONE) {
                    paramDS.Rows[i]["Value"] = driveOrController.Dictionary[parameter];
                } else {
                    paramDS.Rows[i]["Value"] = driveOrController.ParameterValues[parameter];
                    paramDS.Rows[i].ResetCachedValue("Value");
                }
                // On a controller, a change to the encoder type (PENCT@ plus the axis from
                // Util.GetAxis) of the axis picked in Axis Selector also sets that axis's DM:
                // RESOLVER gives BLR, and any other value gives BLE.
                if (driveOrController.IsController) {
                    ComboBoxTool c = UTM.Tools["Axis Selector"] as ComboBoxTool;
                    // SelectedIndex is -1 when no axis is selected; the DM rule is then skipped.
                    if (c.SelectedIndex >= 0) {
                        string parm = "PENCT@" + Util.GetAxis(c.SelectedIndex);
                        if (parameter.Equals(parm)) {
                            // The encoder type is read again with ValueFor on the form's
                            // DriveOrController; the newvalue argument is not used here.
                            string encoder = (string) DriveOrController.ValueFor(parm);
                            string pdmParm = "DM@" + Util.GetAxis(c.SelectedIndex);
                            string dm = (string) driveOrController.ParameterValues[pdmParm];
                            if (encoder != null && encoder == "RESOLVER") {
                                // ChangeParameter is called only when DM differs from the wanted
                                // value, so an unchanged mode causes no write.
                                if (!dm.Equals("BLR"))
                                    DriveOrController.ChangeParameter(pdmParm, "BLR");
                            } else {
                                if (!dm.Equals("BLE"))
                                    DriveOrController.ChangeParameter(pdmParm, "BLE");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after a ribbon tab is selected. Every branch first cancels any analyze activity
        /// with cancelAll, then shows the matching tab page, and each branch puts the four gauges
        /// back in defaultLayoutPanel. A null tab does nothing.
        /// </summary>
        private void SelectTSTab() {
            RibbonTab tab = UTM.Ribbon.SelectedTab;
            if (tab == null)
                return;
            switch (tab.Key) {
                case ("Configure"): {
                        analyze.cancelAll();
                        mainTS.SelectedTab = mainTS.Tabs["default"];

                        //This was changed to the whole grid to allow for alarms in Configure tab.
                        defaultLayoutPanel.Controls.Add(paramGrid, 0, 0);
                        paramGrid.Visible = true;
                        // The grid spans 9 rows and 2 columns, which leaves column 2 free for the
                        // gauges that MoveGauges places there.
                        defaultLayoutPanel.SetRowSpan(paramGrid, 9);
                        defaultLayoutPanel.SetColumnSpan(paramGrid, 2);
                        paramGrid.Dock = DockStyle.Fill;
                        paramGrid.DisplayLayout.Bands[0].HeaderVisible = true;
                        paramGrid.DisplayLayout.Bands[0].ColHeadersVisible = true;
                        // Configure shows the full grid, with headers, Units, Description and an 8
                        // point font. Analyze uses a compact form of the same grid.
                        paramGrid.DisplayLayout.Bands[0].Columns["Units"].Hidden = false;
                        paramGrid.DisplayLayout.Bands[0].Columns["Description"].Hidden = false;
                        paramGrid.DisplayLayout.Appearance.FontData.SizeInPoints = 8; //make this font smaller to display more columns
                        MoveGauges(defaultLayoutPanel);
                        break;
                    }
                case ("Monitor"): {
                        analyze.cancelAll();
                        // Restarts the rolling monitor refresh at the first gauge.
                        monitorGaugeIndex = 0;
                        mainTS.SelectedTab = mainTS.Tabs["monitor"];
                        MoveGauges(defaultLayoutPanel);
                        break;
                    }

                case ("Analyze"): {
                        analyze.cancelAll();
                        mainTS.SelectedTab = mainTS.Tabs["analyze"];
                        // The analyze page is cleared and given analyzeLayoutPanel again each time
                        // Analyze is chosen.
                        analyzeTabPage.Controls.Clear();
                        analyzeTabPage.Controls.Add(analyzeLayoutPanel);
                        // If the tab has a Configure group, its tools are replaced with the
                        // Configure container tool, and that tool then hosts paramGrid. This takes
                        // the grid out of defaultLayoutPanel until Configure is chosen again.
                        if (tab.Groups.IndexOf("Configure") >= 0) {
                            RibbonGroup rg = tab.Groups["Configure"];
                            rg.Tools.Clear();
                            rg.Tools.Add(UTM.Tools["Configure"]);
                            // The cast expects the Configure tool to be a ControlContainerTool.
                            ControlContainerTool cct = rg.Tools[0] as ControlContainerTool;
                            cct.Control = paramGrid;
                            paramGrid.DisplayLayout.Bands[0].HeaderVisible = false;
                            paramGrid.DisplayLayout.Bands[0].ColHeadersVisible = false;
                            paramGrid.DisplayLayout.Bands[0].Columns["Units"].Hidden = true;
                            paramGrid.DisplayLayout.Bands[0].Columns["Description"].Hidden = true;
                            paramGrid.DisplayLayout.Appearance.FontData.SizeInPoints = 7; //make this font smaller to display more columns
                            // The group caption repeats the grid band's header caption, because
                            // the band header itself is hidden here.
                            rg.Caption = "Configure: " + paramGrid.DisplayLayout.Bands[0].Header.Caption;
                            cct.SharedProps.MaxWidth = 280;
                        }

                        // realtime is set to false before initRT is called with the current drive
                        // or controller.
                        analyze.realtime = false;
                        analyze.initRT(DriveOrController);
                        MoveGauges(defaultLayoutPanel);
                        break;
                    }

                case ("Diagnose"): {
                        analyze.cancelAll();
                        mainTS.SelectedTab = mainTS.Tabs["diagnose"];
                        MoveGauges(defaultLayoutPanel);
                        // Diagnose refreshes the fault text as soon as its page is shown.
                        updateFaultInfo();
                        break;
                    }
                case ("Maintain"): {
                        analyze.cancelAll();
                        // Maintain has no page of its own and shows the blank tab.
                        mainTS.SelectedTab = mainTS.Tabs["blank"];
                        MoveGauges(defaultLayoutPanel);
                        break;
                    }

                default: {
                        analyze.cancelAll();
                        // Any other tab key also shows the blank page.
                        mainTS.SelectedTab = mainTS.Tabs["blank"];
                        MoveGauges(defaultLayoutPanel);
                        break;
                    }

            }
        }

        /// <summary>
        /// The control panel shows the four gauges in one row. Any other panel stacks them in
        /// column 2, rows 0 to 3. Adding a control to a new panel takes it out of its old one.
        /// </summary>
        private void MoveGauges(TableLayoutPanel panel) {
            if (panel == controlLayoutPanel) {
                panel.Controls.Add(user1, 0, 0);
                panel.Controls.Add(user2, 1, 0);
                panel.Controls.Add(user3, 2, 0);
                panel.Controls.Add(user4, 3, 0);
            } else {
                // Column 2 is the one left free by the grid's two-column span in Configure.
                panel.Controls.Add(user1, 2, 0);
                panel.Controls.Add(user2, 2, 1);
                panel.Controls.Add(user3, 2, 2);
                panel.Controls.Add(user4, 2, 3);
            }
        }

        /// <summary>
        /// Watches the user's Personal folder for .txt files being created, changed, deleted or
        /// renamed. If setup throws, gaugeFileWatcher is set to null, so RemoveGaugeFileMonitoring
        /// does nothing and the user is told the list will not update.
        /// </summary>
        private void AddGaugeFileMonitoring() {
            gaugeFileWatcher = new FileSystemWatcher();
            try {
                // Setting Path throws for a folder that is not valid, and the catch below handles
                // it.
                gaugeFileWatcher.Path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                gaugeFileWatcher.NotifyFilter = NotifyFilters.DirectoryName | NotifyFilters.FileName | NotifyFilters.LastWrite;
                gaugeFileWatcher.Filter = "*.txt"; //watch for all .txt files
                gaugeFileWatcher.Changed += GaugeFile_Changed;
                gaugeFileWatcher.Created += GaugeFile_Changed;
                gaugeFileWatcher.Deleted += GaugeFile_Changed;
                gaugeFileWatcher.Renamed += GaugeFile_Renamed;
                // Events are raised only from here, after every handler has been attached.
                gaugeFileWatcher.EnableRaisingEvents = true;
            } catch (Exception ex) {
                gaugeFileWatcher = null;
                Log.D(LOG_TAG, "GaugeFileWatcher exception", ex);
                UIUtil.Error(this, "Gauge File", "Unable to monitor changes, so gauge list will not update");
            }
        }

        private void RemoveGaugeFileMonitoring() {
            try {
                if (gaugeFileWatcher != null) {
                    // Raising is stopped before the handlers are detached, so no event fires while
                    // the watcher is half torn down.
                    gaugeFileWatcher.EnableRaisingEvents = false;
                    gaugeFileWatcher.Changed -= GaugeFile_Changed;
                    gaugeFileWatcher.Created -= GaugeFile_Changed;
                    gaugeFileWatcher.Deleted -= GaugeFile_Changed;
                    gaugeFileWatcher.Renamed -= GaugeFile_Renamed;
                    gaugeFileWatcher = null;
                }
            } catch (Exception ex) {
                Log.D(LOG_TAG, "GaugeFileWatcher exception", ex);
            }
        }


        // Define the event handlers.
        private void GaugeFile_Changed(System.Object source, FileSystemEventArgs e) {
            // e.Name is relative to the watched folder, and the match is exact and case-sensitive.
            if (e.Name.Equals("GaugeList.txt")) { //only update the gauge list when the GaugeList file changes
                switch (e.ChangeType) {
                    case WatcherChangeTypes.Deleted:
                    case WatcherChangeTypes.Created:
                    case System.IO.WatcherChangeTypes.Changed:
                        // Watcher events arrive on a pool thread, so the toolbar list is rebuilt on
                        // the UI thread.
                        this.Context.Post((state) => { this.UpdateGauges(); }, null);
                        Log.D(LOG_TAG, "Update Gauges");
                        break;
                }
            }
            // This is logged for every .txt event, whether it matched or not.
            Log.D(LOG_TAG, $"File - Path:\"{e.FullPath}\" ChangeType:{e.ChangeType}"); // Specify what is done when a file is changed
        }

        private void GaugeFile_Renamed(System.Object source, RenamedEventArgs e) {
            // A rename to or from GaugeList.txt causes a rebuild. Renaming the file away leaves
            // only the default gauges, because the file is then missing.
            if (e.OldName.Equals("GaugeList.txt") || e.Name.Equals("GaugeList.txt")) { //only update the gauge list when the GaugeList file changes
                this.Context.Post((state) => { this.UpdateGauges(); }, null);
                Log.D(LOG_TAG, "Update Gauges");
            }
            Log.D(LOG_TAG, $"FileRename - Old:{e.OldName} New:{e.Name}"); // Specify what is done when a file is renamed
        }

        /// <summary>
        /// Rebuilds the Gauge List combo: it is cleared, defaultGauges are added first, and then
        /// every line of GaugeList.txt that contains " - " is added. A line that starts with "*"
        /// has the star removed and is stored in preloadGauges, so "*A - B" adds "A - B" and sets
        /// preloadGauges to "A - B". If several lines start with "*", the last one wins. Any
        /// exception is dropped and the list keeps whatever had been added before it.
        /// </summary>
        private void UpdateGauges() {
            try {
                ComboBoxTool box = UTM.Tools["Gauge List"] as ComboBoxTool; // add the gauges from GaugeList to the boxes
                box.ValueList.ValueListItems.Clear();
                foreach (string item in defaultGauges) {
                    box.ValueList.ValueListItems.Add(item);
                }
                string filename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "GaugeList.txt");
                if (File.Exists(filename)) {
                    using (StreamReader sr = new StreamReader(filename)) {
                        // The loop ends when ReadLine returns null at the end of the file.
                        while (sr.ReadLine() is string item) {
                            if (item.Contains(" - ")) {
                                if (item.StartsWith("*")) {
                                    item = item.Substring(1); //remove the * for preloading gauges after connecting
                                    preloadGauges = item;
                                }
                                box.ValueList.ValueListItems.Add(item);
                            }
                        }
                    }
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Any current connection is closed first. A new one is opened, using the tool's caption,
        /// only when the tool has no small image, so clicking a tool that has an image only
        /// disconnects.
        /// </summary>
        private void Connect_ToolClick(object sender, ToolClickEventArgs e) {
            StateButtonTool ptool = sender as StateButtonTool;
            DriveOrController.Disconnect();
                if (ptool.SharedProps.AppearancesSmall.Appearance.Image == null) {
                    DriveOrController.Connect(ptool.SharedProps.Caption);
                }
        }

        /// <summary>
        /// The eight default gauges are updated one after another, each awaited before the next,
        /// with null for every trailing argument.
        /// </summary>
        private async Task UpdateDefaultGauges() {
            await GaugeUpdater.updateGaugeAsync(this, user1, null, null, null);
            await GaugeUpdater.updateGaugeAsync(this, user2, null, null, null);
            await GaugeUpdater.updateGaugeAsync(this, user3, null, null, null);
            await GaugeUpdater.updateGaugeAsync(this, user4, null, null, null);
            await GaugeUpdater.updateGaugeAsync(this, user5, null, null, null);
            await GaugeUpdater.updateGaugeAsync(this, user6, null, null, null);
            await GaugeUpdater.updateGaugeAsync(this, user7, null, null, null);
            await GaugeUpdater.updateGaugeAsync(this, user8, null, null, null);
        }

        /// <summary>
        /// Refreshes monitorGaugeUpdatesPerPing monitor gauges per call, starting at
        /// monitorGaugeIndex, so each ping moves on to the next slice. Parameter names are read
        /// back from annotation 1, where SetMonitorGauges stored them, and are fetched in one
        /// ValuesForAsync batch whose values[j] belongs to pgauges[j].
        /// </summary>
        private async Task UpdateMonitorGauges() {
            var tgauges = monitorLayoutPanel.Controls.OfType<UltraGauge>().ToArray();
            List<string> plist = new List<string>();
            List<UltraGauge> pgauges = new List<UltraGauge>();
            for (int counter = monitorGaugeIndex; counter < monitorGaugeIndex + monitorGaugeUpdatesPerPing; counter++) {
                // Running past the last gauge applies the partial batch and wraps the index to 0.
                // With 10 gauges and 4 per ping, calls cover 0-3, 4-7, then 8-9 before wrapping.
                // With 8 gauges and 4 per ping, the third call finds an empty batch, only resets
                // the index and updates nothing.
                if (counter >= tgauges.Length) {
                    monitorGaugeIndex = 0;
                    if (plist.Count > 0) {
                        object[] values = await ValuesForAsync(plist.ToArray());
                        for(int j=0; j<plist.Count; j++) {
                            GaugeUpdater.updateGauge(this, pgauges[j], null, null, null, values[j]);
                        }
                    }
                    return;
                }
                plist.Add((tgauges[counter].Annotations[1] as BoxAnnotation).Label.FormatString);
                pgauges.Add(tgauges[counter]);
            }
            if (plist.Count > 0) {
                object[] values = await ValuesForAsync(plist.ToArray());
                for(int j=0; j<plist.Count; j++) {
                    GaugeUpdater.updateGauge(this, pgauges[j], null, null, null, values[j]);
                }
            }
            // Only reached when the whole slice fitted, so the next call starts right after it.
            monitorGaugeIndex += monitorGaugeUpdatesPerPing;
        }

        private void UTM_AfterRibbonTabSelected(object sender, RibbonTabEventArgs e) {
            SelectTSTab();
        }

        /// <summary>
        /// Toolbars are not customized at run time, so the toolbar list is never shown.
        /// </summary>
        private void UTM_BeforeToolbarListDropdown(object sender, BeforeToolbarListDropdownEventArgs e) {
            e.Cancel = true;
        }

        /// <summary>
        /// Fills the Monitor page with the gauges of the chosen loop: MonCLOOP the current loop,
        /// MonVLOOP the velocity loop, MonPLOOP the position loop with its monitor channels.
        /// </summary>
        private void MonitorVariables(string key) {
            // The gauge set changes, so the rolling refresh starts again from the first gauge.
            monitorGaugeIndex = 0;
            switch (key) {
                case "MonCLOOP":
                    SetMonitorGauges(key, new List<CATEGORY> { CATEGORY.CILOOP }, new List<string>(), new List<string>());
                    break;
                case "MonVLOOP":
                    SetMonitorGauges(key, new List<CATEGORY> { CATEGORY.CVLOOP }, new List<string>(), new List<string>());
                    break;
                case "MonPLOOP":
                    // The position loop also shows the _PLOOP_MON names, whatever their category.
                    SetMonitorGauges(key, new List<CATEGORY> { CATEGORY.CPLOOP }, _PLOOP_MON, new List<string>());
                    break;
            }
        }

        /// <summary>
        /// Blanks the digital readout, the gauge at index 1, of all eight default gauges.
        /// </summary>
        private void zeroDefaultGauges() {
            (user1.Gauges[1] as SegmentedDigitalGauge).Text = string.Empty;
            (user2.Gauges[1] as SegmentedDigitalGauge).Text = string.Empty;
            (user3.Gauges[1] as SegmentedDigitalGauge).Text = string.Empty;
            (user4.Gauges[1] as SegmentedDigitalGauge).Text = string.Empty;
            (user5.Gauges[1] as SegmentedDigitalGauge).Text = string.Empty;
            (user6.Gauges[1] as SegmentedDigitalGauge).Text = string.Empty;
            (user7.Gauges[1] as SegmentedDigitalGauge).Text = string.Empty;
            (user8.Gauges[1] as SegmentedDigitalGauge).Text = string.Empty;
        }



        /// <summary>
        /// Rebuilds the monitor panel from scratch. A dictionary parameter gets a gauge when it is
        /// not SECURE, when it is not HIDEUI (or engineering mode is on), when it is not in omit,
        /// and when its category is in cat or its name is in plist. The monitor tools' check images
        /// are then updated to mark key.
        /// </summary>
        private void SetMonitorGauges(string key, List<CATEGORY> cat, List<string> plist, List<string> omit) {
            monitorLayoutPanel.Controls.Clear();

            // ToList takes a snapshot of the filtered parameters before the loop runs.
            foreach (PARAM p in DriveOrController.Dictionary.Values.Where(p => (p.PFlags & PFLAGS.SECURE) == 0).ToList()) {
                if ((p.PFlags & PFLAGS.HIDEUI) != PFLAGS.HIDEUI || MainForm.EngineeringMode) { //don't add if NOT in ENGMODE AND READONLYENG. READONLYENG is hidden in not ENGMODE
                    if (!omit.Contains(p.Name)) {
                        if (cat.Contains(p.Category) || plist.Contains(p.Name)) {
                            // Construct the gauge
                            int row = RowOf(p.Name);
                            int col = ColOf(p.Name);
                            // RowOf or ColOf returns a negative value for a parameter with no
                            // position; such a parameter gets no gauge.
                            if (row >= 0 && col >= 0) {
                                UltraGauge gauge = new UltraGauge();
                                gauge.Text = string.Empty;
                                // Each gauge loads the Basic_LED preset, whose annotations 0 and 1
                                // are taken to be BoxAnnotations.
                                gauge.LoadPreset(new StringReader(DorroBex.Properties.Resources.Basic_LED), true);
                                gauge.Dock = DockStyle.Fill;
                                gauge.Margin = new Padding(0);
                                // Add the gauge
                                monitorLayoutPanel.Controls.Add(gauge, col, row);
                                // Annotation 0 shows the units. Annotation 1 holds the parameter
                                // name, which UpdateMonitorGauges reads back to know what to
                                // fetch.
                                var box = gauge.Annotations[0] as BoxAnnotation;
                                (gauge.Annotations[1] as BoxAnnotation).Label.FormatString = p.Name;
                                box.Label.FormatString = UnitsOf(p.Name);
                            }
                        }
                    }
                }
            }

            // The MONITOR tool whose key matches gets the "checks" image, and every other MONITOR
            // tool gets "checks_fade".
            foreach (var tool in UTM.Tools) {
                if (tool.SharedProps.Category.Equals("MONITOR")) {
                    tool.SharedProps.AppearancesSmall.Appearance.Image =
                        tool.Key == key ? MIL.Images["checks"] : MIL.Images["checks_fade"];
                }
            }
        }

        /// <summary>
        /// Builds the fault text, made of the current faults followed by the fault history, and
        /// writes it to faultTB only when it differs from what is shown. Nothing happens when no
        /// drive or controller is set.
        /// </summary>
        private void updateFaultInfo() {
            string shownText = faultTB.Text;
            string faultText = string.Empty;

            if (DriveOrController == null) {
                return;
            }

            string[] res = null;
            if (DriveOrController.IsController) {
                // On a controller, the counter makes only every third call read the faults.
                // Counter 0 and 1 return, and counter 2 passes, so the counter becomes 3 and is
                // then reset to 0.
                if (faultUpdateCounter++ < 2) return;
                faultUpdateCounter = 0;

                bool success = true;
                List<string> reslist = new List<string>();
                // The loop runs from 0 to Axes inclusive, so Axes 2 reads indexes 0, 1 and 2. Each
                // fault is prefixed with its index, as in "1: " followed by the fault.
                for (int i = 0; i <= DriveOrController.Axes; i++) {
                    string[] s = DriveOrController.GetFaults(i);
                    if (s == null) {
                        success = false;
                    } else {
                        foreach (string f in s) {
                            reslist.Add(i + ": " + f);
                        }
                    }
                }
                // If any single read returns null, res stays null and the whole result is shown as
                // an error.
                if (success) {
                    res = reslist.ToArray();
                }
            } else {
                // A drive is read once, with index -1.
                res = DriveOrController.GetFaults(-1);
            }

            if (res == null) {
                faultText = "ERROR: Couldn't get fault status from drive/controller.";
            } else {
                if (res.Length == 0) {
                    faultText = "FAULTS: none.";
                } else {
                    faultText = "FAULTS:\r\n\r\n";
                    foreach (string f in res) {
                        faultText += "     " + f + "\r\n";
                    }
                }

                // The fault history is added only when the current faults were read, so the error
                // text stands alone.
                res = DriveOrController.FaultHistoryAsText();
                if (res.Length == 0) {
                    faultText += "\r\n\r\n\r\nPREVIOUS FAULTS: none.";
                } else {
                    faultText += "\r\n\r\n\r\nPREVIOUS FAULTS:\r\n\r\n";
                    foreach (string f in res) {
                        faultText += "     " + f + "\r\n";
                    }
                }
            }

            // Setting Text only on a change leaves the box alone on the calls that find nothing
            // new.
            if (faultText == shownText) return;
            faultTB.Text = faultText;
        }
    }
}
