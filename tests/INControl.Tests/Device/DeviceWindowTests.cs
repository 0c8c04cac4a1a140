using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using C1.Win.C1Chart;
using Container;
using DorroBex;
using Infragistics.UltraGauge.Resources;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGauge;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Logging.Interface;
using NUnit.Framework;
using static INControl.Tests.Ui;
using ZALLETO;

namespace INControl.Tests.Device
{
    /// <summary>The device window's jobs on the Virtual drive, each through Main as MainForm opens it.</summary>
    [TestFixture, Apartment(ApartmentState.STA), NonParallelizable]
    public class DeviceWindowTests
    {
        private static readonly string LogDir = Path.Combine(Path.GetTempPath(), "INControl.Tests.Device." + Guid.NewGuid().ToString("N"));
        private MainForm form;
        private Main main;

        [SetUp]
        public void Open()
        {
            // Unlike the IDE tests, this fixture passes the per-run temp path itself as the log
            // file path.
            Logger.Init(newLog: new Logging.DiagnosticLog(new LogFileInfo(level: LogLevel.Info, filePath: LogDir, fileSize: 5, numberOfLogFiles: 5, tags: "")));
            Logger.Log.Start();
            form = new MainForm();
            form.Show();
            var tree = Get<UltraTree>(form, "projTree");
            // Waits until discovery has named the root "Project" and added a node keyed by the
            // Virtual type's name.
            Assert.IsTrue(Pump(() => tree.Nodes[0].Text == "Project" && tree.Nodes[0].Nodes.IndexOf(typeof(Virtual).ToString()) >= 0), "discovery");
            // The double-click is aimed at the first child of the Virtual node, 2 pixels inside
            // its drawn bounds.
            var node = ((TreeView)tree).Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == typeof(Virtual).ToString()).Nodes[0];
            Call(form, "projTree_MouseDoubleClick", tree, new MouseEventArgs(MouseButtons.Left, 2, node.Bounds.X + 2, node.Bounds.Y + 2, 0));
            // Opening the device adds a "Virtual" tab, and the Main control is the first control
            // on that tab.
            main = Get<TabControl>(form, "tabControl").TabPages["Virtual"].Controls[0] as Main;
            Assert.IsTrue(Pump(() => main.DriveOrController.IsConnected() && Panel("onlinestat").Text == "ONLINE"), "connect");
        }

        [TearDown]
        public void Close()
        {
            // A test may already have closed the form, so Close is skipped in that case while
            // Dispose always runs.
            if (!form.IsDisposed)
                form.Close();
            form.Dispose();
            Logger.Log.Stop();
        }

        /// <summary>Runs act on the first shown form of type T once a modal loop is running.</summary>
        private static void OnDialog<T>(Action<T> act) where T : Form
        {
            // The timer is started before the dialog exists because the tool call that shows the
            // dialog blocks in its modal loop. Ticks run inside that loop.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) => {
                var f = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                if (f == null) return;
                // The timer stops before act runs, so an act that pumps messages itself, as the
                // SensoredRMLM handler does, cannot re-enter and run twice. If no dialog ever
                // appears, the timer keeps ticking.
                timer.Stop();
                act(f);
            };
            timer.Start();
        }

        private UltraToolbarsManager UTM => Get<UltraToolbarsManager>(main, "UTM");
        private UltraStatusPanel Panel(string key) => Get<UltraStatusBar>(main, "statusBar").Panels[key];
        private void Tool(string key) => Call(main, "UTM_ToolClick", UTM, new ToolClickEventArgs(UTM.Tools[key]));

        private void Ribbon(string key)
        {
            var tab = UTM.Ribbon.NonInheritedRibbonTabs[key];
            // Along with selecting the tab, the test calls the after-selected handler directly,
            // which is what switches the page.
            UTM.Ribbon.SelectedTab = tab;
            Call(main, "UTM_AfterRibbonTabSelected", UTM, new RibbonTabEventArgs(tab));
        }

        private string Page => Get<UltraTabControl>(main, "mainTS").SelectedTab.Key;

        [Test]
        public void ConnectShowsStatusAndRibbonTabsSwitchPages()
        {
            Assert.AreEqual("Virtual", Panel("constat").Text);
            Assert.IsTrue(Pump(() => Panel("enastat").Text == "ENA" && Panel("fltstat").Text == "OK" && Panel("tickstat").Appearance.Image != null));
            StringAssert.StartsWith("Connected to", Panel("lastinfo").Text);
            foreach (var tab in new[] { "Monitor", "Analyze", "Diagnose", "Maintain", "Configure" }) {
                Ribbon(tab);
                // The two arrays are parallel: Maintain maps to the "blank" page and Configure to
                // "default".
                Assert.AreEqual(new[] { "monitor", "analyze", "diagnose", "blank", "default" }[Array.IndexOf(new[] { "Monitor", "Analyze", "Diagnose", "Maintain", "Configure" }, tab)], Page);
            }
        }

        [Test]
        public void AccFailureStaysOnTheExtendedStatus()
        {
            // Raises the extended ping status with the INACC_FAIL flag by calling the handler
            // directly, as if the drive had reported it.
            Call(main, "DriveOrController_ExtendedPingStatusUpdate", main.DriveOrController, EXTPFLAGS.INACC_FAIL);
            Application.DoEvents();
            Assert.AreEqual("ACC Fail", Panel("exstat").Text);
        }

        [Test]
        public void ParameterGridFiltersShowsEditsAndKeepsValueOnInvalidEntry()
        {
            var ds = Get<UltraDataSource>(main, "paramDS");
            var grid = Get<UltraGrid>(main, "paramGrid");
            var names = main.DriveOrController.ParameterNames;
            Ribbon("Configure");
            Tool("Current Loop");
            Assert.AreEqual("Current Loop", grid.DisplayLayout.Bands[0].Header.Caption);
            // names[r.Index] depends on the grid rows being in ParameterNames order. Every row
            // left visible by the Current Loop filter must belong to CILOOP.
            var shown = grid.DisplayLayout.Rows.Where(r => !r.Hidden).Select(r => names[r.Index]).ToList();
            CollectionAssert.Contains(shown, "IKPQ");
            Assert.IsTrue(shown.All(n => main.Dictionary[n].Category == CATEGORY.CILOOP));
            int rm = names.IndexOf("RM");
            Assert.AreEqual("RM", ds.Rows[rm]["Parameter"]);
            Assert.AreEqual(main.UnitsOf("RM"), ds.Rows[rm]["Units"]);
            Assert.AreEqual(main.DescriptionOf("RM"), ds.Rows[rm]["Description"]);
            // A value that parses is written through to the drive. The non-numeric "abc" below has
            // to leave the drive's 3.5 unchanged.
            Call(main, "paramDS_CellDataUpdating", ds, new CellDataUpdatingEventArgs(ds.Rows[rm], ds.Band.Columns["Value"], "3.5"));
            Assert.AreEqual(3.5, Convert.ToDouble(main.DriveOrController.ValueFor("RM")));
            Call(main, "paramDS_CellDataUpdating", ds, new CellDataUpdatingEventArgs(ds.Rows[rm], ds.Band.Columns["Value"], "abc"));
            Assert.AreEqual(3.5, Convert.ToDouble(main.DriveOrController.ValueFor("RM")));
            // Enumerated parameters such as CVCS get a combo box editor whose items are the
            // drive's allowed values.
            var combo = grid.DisplayLayout.Rows[names.IndexOf("CVCS")].Cells["Value"].EditorComponent as ComboBox;
            CollectionAssert.AreEqual(main.DriveOrController.EnumeratedValues("CVCS"), combo.Items.Cast<string>());
        }

        [Test]
        public void ParameterRowsAreInReachAfterAnalyze()
        {
            var grid = Get<UltraGrid>(main, "paramGrid");
            var view = Get<DataGridView>(grid, "View");
            Ribbon("Analyze");
            // RaiseIdle is sent on every poll to trigger the idle work that moves the grid out of
            // its TableLayoutPanel.
            Assert.IsTrue(Pump(() => { Application.RaiseIdle(EventArgs.Empty); return !(grid.Parent is TableLayoutPanel); }), "grid on the ribbon");
            Ribbon("Configure");
            Tool("IO");
            Application.DoEvents();
            var io = main.DriveOrController.ParameterNames.Where(n => main.Dictionary[n].Category == CATEGORY.IO).ToList();
            // Hit-tests the point 5 pixels inside each row slot below the column headers. The i-th
            // IO parameter must be the i-th visible row, and a miss gives -1, which becomes null
            // and fails the comparison.
            var rows = io.Select((n, i) => view.HitTest(5, view.ColumnHeadersHeight + i * view.RowTemplate.Height + 5).RowIndex);
            CollectionAssert.AreEqual(io, rows.Select(r => r < 0 ? null : view.Rows[r].Cells["Parameter"].Value));
        }

        [Test]
        public void DropDownChoiceReachesTheDriveBeforeTheCellIsLeft()
        {
            var view = Get<DataGridView>(Get<UltraGrid>(main, "paramGrid"), "View");
            Ribbon("Configure");
            Tool("Current Loop");
            Application.DoEvents();
            view.CurrentCell = view.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Parameter"].Value == "CVCS").Cells["Value"];
            var combo = (ComboBox)view.EditingControl;
            combo.SelectedItem = "VOLTAGE";
            // Raising SelectionChangeCommitted while the cell is still in edit mode checks that
            // the choice reaches the drive before the cell is left.
            Call(combo, "OnSelectionChangeCommitted", EventArgs.Empty);
            Assert.IsTrue(view.IsCurrentCellInEditMode);
            Assert.AreEqual("VOLTAGE", main.DriveOrController.ValueFor("CVCS"));
        }

        [Test]
        public void GaugePickerTypedSearchThenClickPicksTheRowUnderTheMouse()
        {
            var user1 = Get<UltraGauge>(main, "user1");
            Call(main, "userGaugeClick", user1, EventArgs.Empty);
            var tree = Get<Infragistics.Win.Misc.UltraPopupControlContainer>(main, "upop").PopupControl as UltraTree;
            // Each typed key goes through the popup tree's key-press handler, which narrows the
            // visible nodes to matches of "ve".
            foreach (var c in "ve")
                Call(main, "tree_KeyPress", tree, new KeyPressEventArgs(c));
            // The parameters sit two levels below the root's second child, and the first visible
            // one is the first match.
            var match = tree.Nodes[0].Nodes[1].Nodes.Cast<UltraTreeNode>().SelectMany(c => c.Nodes.Cast<UltraTreeNode>()).First(n => n.Visible);
            var bounds = Get<TreeNode>(match, "treeNode").Bounds;
            // The match must already be scrolled into view. Otherwise the click below would fall
            // on a different row.
            Assert.IsTrue(tree.ClientRectangle.Contains(bounds.X + 2, bounds.Bottom - 2), "match shown");
            foreach (var press in new[] { "OnMouseDown", "OnMouseUp" })
                Call(tree, press, new MouseEventArgs(MouseButtons.Left, 1, bounds.X + 2, bounds.Y + bounds.Height / 2, 0));
            Assert.AreEqual(match.Key, (user1.Annotations[1] as BoxAnnotation).Label.FormatString);
            StringAssert.StartsWith("VE", match.Key);
        }

        [Test]
        public void GaugesUpdatePickParameterLoadListsAndMonitorLoops()
        {
            var list = UTM.Tools["Gauge List"] as ComboBoxTool;
            list.SelectedIndex = 1;
            // Choosing list entry 1 and closing the drop-down loads that list onto the gauges,
            // starting with TPOS on user1.
            Call(main, "GaugeList_AfterToolCloseup", UTM, new ToolDropdownEventArgs(list));
            var user1 = Get<UltraGauge>(main, "user1");
            Assert.AreEqual("TPOS", (user1.Annotations[1] as BoxAnnotation).Label.FormatString);
            Assert.IsTrue(Pump(() => (user1.Gauges[1] as SegmentedDigitalGauge).Text.Length > 0), "gauge value");
            Call(main, "userGaugeClick", user1, EventArgs.Empty);
            var tree = Get<Infragistics.Win.Misc.UltraPopupControlContainer>(main, "upop").PopupControl as UltraTree;
            foreach (UltraTreeNode n in tree.Nodes[0].Nodes[1].Nodes.Cast<UltraTreeNode>().SelectMany(c => c.Nodes.Cast<UltraTreeNode>()))
                n.Selected = n.Key == "IQ";
            Call(main, "upop_Closed", null, EventArgs.Empty);
            Assert.AreEqual("IQ", (user1.Annotations[1] as BoxAnnotation).Label.FormatString);
            Ribbon("Monitor");
            Tool("MonPLOOP");
            Assert.IsTrue(Get<TableLayoutPanel>(main, "monitorLayoutPanel").Controls.OfType<UltraGauge>().Any());
        }

        [Test]
        public void GaugeListFileEditReachesTheListOnTheUiThread()
        {
            var items = (UTM.Tools["Gauge List"] as ComboBoxTool).ValueList.ValueListItems;
            var watcher = Get<FileSystemWatcher>(main, "gaugeFileWatcher");
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "GaugeList.txt");
            bool? listedOnWatcherThread = null;
            // The ?? keeps only the first observation, made on the watcher's thread, of whether
            // the list already holds the new entry.
            FileSystemEventHandler seen = (s, e) => listedOnWatcherThread = listedOnWatcherThread ?? items.Any(i => (string)i.DataValue == "Mine - RM,LM");
            watcher.Changed += seen;
            try {
                File.WriteAllText(file, "Mine - RM,LM\n");
                var end = DateTime.Now.AddSeconds(10);
                while (listedOnWatcherThread == null && DateTime.Now < end)
                    Thread.Sleep(20);
                // The entry must not yet be in the list while the watcher thread runs. It may only
                // arrive later through the UI thread, and the count of exactly 1 rules out
                // duplicates.
                Assert.AreEqual(false, listedOnWatcherThread);
                Assert.IsTrue(Pump(() => items.Count(i => (string)i.DataValue == "Mine - RM,LM") == 1), "listed");
            } finally {
                watcher.Changed -= seen;
                File.Delete(file);
            }
        }

        [Test]
        public void AutoConfigGaugesStopOnceItIsClosed()
        {
            var ac = new AutoConfig(main, 0);
            ac.Show();
            // user2 is the last gauge a step updates, so a change to it marks the end of a step.
            var gauge = Get<UltraGauge>(ac, "user2").Gauges[1] as SegmentedDigitalGauge;
            Assert.IsTrue(Pump(() => gauge.Text.Length > 0), "gauge value");
            var shown = gauge.Text;
            // Waiting for one change in the value guarantees at least one full step ran before the
            // window closes.
            Assert.IsTrue(Pump(() => gauge.Text != shown), "gauge update");
            ac.Close();
            shown = gauge.Text;
            // A condition that never holds is used only to keep the UI running for 600 ms, giving
            // any leftover step time to change the gauge.
            Pump(() => false, 600);
            Assert.AreEqual(shown, gauge.Text);
            ac.Dispose();
        }

        [Test]
        public void ToolMenusWriteTheDeviceAndOpenTheirDialogs()
        {
            Tool("SLCalibration");
            Assert.AreEqual(-1, Convert.ToInt32(main.DriveOrController.ValueFor("S.READY")));
            // OnDialog is registered before each tool that opens a modal dialog. This one checks
            // the first output's first box and accepts, which sets bit 0x80 of the first output's
            // configuration.
            OnDialog<IOEdit>(d => { d.Controls.OfType<Panel>().First().Controls[0].Controls.OfType<CheckBox>().First().Checked = true; d.AcceptButton.PerformClick(); });
            Tool("Output Config");
            Assert.AreEqual(0x80, main.DriveOrController.GetDriveConfiguration().Value.Outs[0] & 0x80);
            OnDialog<SensoredRMLM>(d => {
                d.Controls.OfType<Button>().First().PerformClick();
                Pump(() => d.Controls.OfType<Label>().Any(l => l.Text.Contains("complete")));
                d.Close();
            });
            Tool("Auto RM/LM");
            OnDialog<FileManager>(d => d.Close());
            Tool("File Manager");
            var fs = new FreqStimulus(main, 0);
            // Sweep is private and static, so it is called directly. Three steps from 1 to 10 Hz
            // give 3 points, and the last point is at 10 Hz.
            var data = (FFTData)typeof(FreqStimulus).GetMethod("Sweep", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { main.DriveOrController, new FFTData { IType = 0, Period = 0.001f, Depth = 8, Steps = 3, FStart = 1, FEnd = 10, Amplitude = 0.1f }, "" });
            Assert.AreEqual(3, data.N);
            Assert.AreEqual(10, data.FreqGainPhase[2].Freq, 0.01);
            fs.Dispose();
        }

        [Test]
        public void SavedConfigurationLoadsBack()
        {
            var file = new MemoryStream();
            main.DriveOrController.ChangeParameter("RM", 1.25);
            Call(main, "SaveConfiguration", file);
            StringAssert.Contains("RM=1.25", System.Text.Encoding.UTF8.GetString(file.ToArray()));
            main.DriveOrController.ChangeParameter("RM", 9.0);
            // ToArray still works after the save may have closed the stream, and the fresh copy
            // starts at position 0 for loading.
            Call(main, "LoadConfiguration", new MemoryStream(file.ToArray()), "x.dcf");
            Assert.AreEqual(1.25, Convert.ToDouble(main.DriveOrController.ValueFor("RM")));
        }

        [Test]
        public void DiagnosePageShowsFaultsAndHistory()
        {
            Ribbon("Diagnose");
            var faults = Get<TextBox>(main, "faultTB");
            StringAssert.StartsWith("FAULTS:", faults.Text);
            StringAssert.Contains("PREVIOUS FAULTS:", faults.Text);
        }

        [Test]
        public void AnalyzeCaptureEnablesSavesAndQuickLoadSetsVariables()
        {
            Ribbon("Analyze");
            var label = Get<Label>(main, "leftanalyzelabel");
            Call(main, "leftaxisQuickLoad_Click", label, EventArgs.Empty);
            // The left axis label records "left" on the quick-load tool, so the next menu choice
            // is applied to that side.
            Assert.AreEqual("left", UTM.Tools["Axis Quick Load"].Tag);
            Call(main, "UTM_ToolClick", UTM, new ToolClickEventArgs((UTM.Tools["Axis Quick Load"] as PopupMenuTool).Tools["VCMD,VELF"]));
            Assert.IsTrue(Pump(() => (Get<ComboBox>(main, "cpanel2").SelectedItem as string) == "VELF"));
            Assert.IsFalse(UTM.Tools["Save As CSV"].SharedProps.Enabled);
            var capture = Get<global::DorroBex.Capture>(main, "analyze");
            // Feeds a synthetic two-row capture straight into the completion handler, which is
            // what enables the CSV and PDF saves.
            capture._CaptureComplete(main.DriveOrController, new CAPDATA { Info = new CAPINFO { Rows = 2, Interval = 0.001f, ColumnNames = new[] { "VCMD", "VELF", "NONE", "NONE" } }, Data = new float[,] { { 1, 2, 0, 0 }, { 3, 4, 0, 0 } } });
            Assert.IsTrue(Pump(() => UTM.Tools["Save As CSV"].SharedProps.Enabled && UTM.Tools["Save As PDF"].SharedProps.Enabled));
            var csv = new MemoryStream();
            capture.saveCSV(csv);
            StringAssert.StartsWith("TIME,VCMD", System.Text.Encoding.UTF8.GetString(csv.ToArray()));
        }

        [Test]
        public void RealTimeCaptureCancelledDuringAReadStaysStopped()
        {
            Ribbon("Analyze");
            var capture = Get<global::DorroBex.Capture>(main, "analyze");
            var depth = Get<ToolStripDropDownButton>(main, "CaptureDepth");
            Call(capture, "CAPDEPTH_DropDownItemClicked", depth, new ToolStripItemClickedEventArgs(depth.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Real-time")));
            Get<ComboBox>(main, "cpanel1").SelectedItem = "ADC1";
            var button = Get<Button>(main, "capButton");
            Assert.IsTrue(Pump(() => button.Enabled), "capture allowed");
            button.PerformClick();
            // One manual timer tick stands in for a real-time read that is in progress when the
            // second click cancels the capture.
            Call(capture, "timer_Tick", null, EventArgs.Empty);
            button.PerformClick();
            Pump(() => false, 500);
            Assert.IsFalse(Get<System.Windows.Forms.Timer>(capture, "timer").Enabled);
        }

        [Test]
        public void FirmwareUpdateReportsProgrammedAndEngineeringModeShowsTools()
        {
            // Queues a firmware load of 64 zero bytes for the primary image. The status panel must
            // then report success.
            main.SubmitWork(new QWI_LOADFW { addr = 0, bytes = new byte[64], totalbytes = 64, type = FWTYPE.PRIMARY });
            Assert.IsTrue(Pump(() => Panel("lastinfo").Text == "FW/FPGA programmed and verified"));
            Call(main, "MainForm_EngineeringModeChanged", true);
            Assert.IsTrue(UTM.Tools["Update Firmware"].SharedProps.Visible && UTM.Tools["LLF"].SharedProps.Visible && Panel("engmode").Visible);
            Call(main, "MainForm_EngineeringModeChanged", false);
            Assert.IsFalse(UTM.Tools["Update Firmware"].SharedProps.Visible);
        }

        [Test]
        public void SavedConfigurationHoldsNoReadOnlyOrCommandAndSinCosFollowsTheDrive()
        {
            var file = new MemoryStream();
            Call(main, "SaveConfiguration", file);
            // Every key=value line in the saved file is mapped back to its dictionary entry. An
            // unknown key would throw here.
            var saved = System.Text.Encoding.UTF8.GetString(file.ToArray()).Split('\n').Where(l => l.Contains("=")).Select(l => main.Dictionary[l.Substring(0, l.IndexOf('='))]).ToList();
            Assert.IsTrue(saved.Count > 0 && saved.All(p => (p.PFlags & PFLAGS.WRITEABLE) != 0 && p.Category != CATEGORY.CMD));
            // The SinCos tool is enabled exactly when the drive reports the SINCOSCAL capability.
            Assert.AreEqual(main.DriveOrController.CalConfigCapable(CALCONFIG.SINCOSCAL, -1), UTM.Tools["SinCos"].SharedProps.Enabled);
            Assert.IsTrue(UTM.Tools["EN=ON"].SharedProps.Enabled && UTM.Tools["Calculate Current Loop Gains"].SharedProps.Enabled);
        }

        [Test]
        public void AnalyzeOnATwoAxisControllerOffersAxis2AndCapturesIt()
        {
            var standIn = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "DeviceStandIn.exe") + "\" --address 127.0.0.6 --name AxesStandIn --controller 2") { UseShellExecute = false, RedirectStandardOutput = true });
            try {
                StringAssert.Contains("listening", standIn.StandardOutput.ReadLine());
                var tree = Get<UltraTree>(form, "projTree");
                TreeNode node = null;
                Assert.IsTrue(Pump(() => (node = ((TreeView)tree).Nodes[0].Nodes.Cast<TreeNode>().SelectMany(t => t.Nodes.Cast<TreeNode>()).FirstOrDefault(n => n.Text.Contains("'AxesStandIn'"))) != null, 20000), "discovery");
                Call(form, "projTree_MouseDoubleClick", tree, new MouseEventArgs(MouseButtons.Left, 2, node.Bounds.X + 2, node.Bounds.Y + 2, 0));
                main = Get<TabControl>(form, "tabControl").SelectedTab.Controls[0] as Main;
                Assert.IsTrue(Pump(() => main.DriveOrController.IsConnected() && main.DriveOrController.Axes == 2), "connect");
                Ribbon("Analyze");
                var ax1 = Get<ComboBox>(main, "ax1");
                foreach (var ax in new[] { ax1, Get<ComboBox>(main, "trigax") })
                    CollectionAssert.AreEqual(new[] { "@1", "@2" }, ax.Items.Cast<string>());
                Assert.IsTrue(Pump(() => ax1.Visible && Get<ComboBox>(main, "cpanel1").Items.Contains("TPOS")), "fixed list");
                Get<ComboBox>(main, "cpanel1").SelectedItem = "TPOS";
                // Index 1 selects "@2", so the capture reads TPOS on the second axis.
                ax1.SelectedIndex = 1;
                var button = Get<Button>(main, "capButton");
                Assert.IsTrue(Pump(() => button.Enabled), "capture allowed");
                button.PerformClick();
                var result = Get<global::DorroBex.Capture>(main, "analyze").CaptureResult;
                Assert.IsTrue(Pump(() => result.datalength > 0, 30000), "capture");
                StringAssert.StartsWith("TPOS@2", result.legendNames[0]);
                // The first sample must match TPOS@2 as read from the drive, within 1e-3.
                Assert.AreEqual(Convert.ToDouble(main.DriveOrController.ValueFor("TPOS@2")), result.data[0][0], 1e-3);
            } finally {
                standIn.Kill();
                standIn.WaitForExit();
            }
        }
    }
}
