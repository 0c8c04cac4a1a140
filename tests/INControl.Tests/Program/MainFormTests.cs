/*
 * Drives MainForm through its private fields and handlers, reached by name with Ui's Get and Call,
 * covering start-up, port discovery, tabs, packaged firmware, update checks, the debug window and
 * error handling. Each test installs a DiagnosticLog writing to a temporary folder as Logger.Log,
 * clears the saved window geometry and shows a new form. TearDown closes and disposes the form and
 * puts the previous logger back. Background results are awaited with Pump, and dialogs are read
 * and dismissed by WinForms timers that look for them on each tick.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Container;
using DorroBex;
using DorroBex.Properties;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Logging.Interface;
using Utils;
using NUnit.Framework;
using static INControl.Tests.Ui;
using ZALLETO;

namespace INControl.Tests.Program
{
    /// <summary>The main window's jobs, each run through MainForm as the program joins it.</summary>
    [TestFixture, Apartment(ApartmentState.STA), NonParallelizable]
    public class MainFormTests
    {
        /// <summary>
        /// Static and made once per run, so every test logs into the same folder, which LogText
        /// then reads in full.
        /// </summary>
        private static readonly string LogDir = Path.Combine(Path.GetTempPath(), "INControl.Tests.007." + Guid.NewGuid().ToString("N"));
        private MainForm form;
        private Logging.Interface.ILog previousLog;

        [SetUp]
        public void Open()
        {
            // Keeps the logger set up by LoggerSetUp so TearDown can restore it after this test's
            // own log.
            previousLog = Logger.Log;
            Logger.Init(newLog: new Logging.DiagnosticLog(new LogFileInfo(level: LogLevel.Info, filePath: LogDir, fileSize: 5, numberOfLogFiles: 5, tags: "")));
            Logger.Log.Start();
            // Cleared so a geometry saved by an earlier test, such as the closing test, does not
            // place the new window.
            Settings.Default.WindowGeometry = "";
            form = new MainForm();
            form.Show();
        }

        [TearDown]
        public void Close()
        {
            // A test may already have closed the form, so Close is skipped then; Dispose always
            // runs.
            if (!form.IsDisposed)
                form.Close();
            form.Dispose();
            Logger.Log.Stop();
            Logger.Init(previousLog);
        }

        /// <summary>
        /// Concatenates every .log file under LogDir, including subfolders, and opens each with
        /// FileShare.ReadWrite so the read still works while the running log holds the file for
        /// writing.
        /// </summary>
        private static string LogText() =>
            string.Concat(Directory.GetFiles(LogDir, "*.log", SearchOption.AllDirectories).Select(f => {
                using (var r = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) return r.ReadToEnd();
            }));

        /// <summary>
        /// Acts as a ribbon click by passing the tool with this key to the form's UTM_ToolClick
        /// handler.
        /// </summary>
        private void Tool(string key) =>
            Call(form, "UTM_ToolClick", form, new ToolClickEventArgs(Get<UltraToolbarsManager>(form, "UTM").Tools[key]));

        /// <summary>
        /// Waits until the tree root reads "Project" and holds a group keyed by the full type name
        /// of Virtual, then returns the root.
        /// </summary>
        private UltraTreeNode Discovered()
        {
            var root = Get<UltraTree>(form, "projTree").Nodes[0];
            Assert.IsTrue(Pump(() => root.Text == "Project" && root.Nodes.IndexOf(typeof(Virtual).ToString()) >= 0), "discovery");
            return root;
        }

        /// <summary>
        /// Double-clicks two pixels inside the Virtual port node's bounds, then takes the Main
        /// control on the "Virtual" tab and waits for its device to connect.
        /// </summary>
        private Main OpenVirtualTab()
        {
            var node = Discovered().Nodes[typeof(Virtual).ToString()].Nodes["Virtual"];
            var at = Get<TreeNode>(node, "treeNode").Bounds.Location;
            Call(form, "projTree_MouseDoubleClick", Get<UltraTree>(form, "projTree"), new MouseEventArgs(MouseButtons.Left, 2, at.X + 2, at.Y + 2, 0));
            var main = Get<TabControl>(form, "tabControl").TabPages["Virtual"].Controls[0] as Main;
            Assert.IsTrue(Pump(() => main.DriveOrController.IsConnected()), "connect");
            return main;
        }

        [Test]
        public void StartShowsRibbonWithVersionTitleAndWritesLog()
        {
            var utm = Get<UltraToolbarsManager>(form, "UTM");
            StringAssert.StartsWith("IN Control 3.001.00002", utm.Ribbon.Caption);
            Assert.AreEqual("IP Scan", utm.Tools["IPScan"].SharedProps.Caption);
            Assert.AreEqual("AML IDE", utm.Tools["AML"].SharedProps.Caption);
            Assert.IsTrue(Pump(() => Directory.Exists(LogDir) && LogText().Contains(utm.Ribbon.Caption), 5000), "log file");
        }

        [Test]
        public void DiscoveryGroupsPortsByType()
        {
            var root = Discovered();
            var group = root.Nodes[typeof(Virtual).ToString()];
            Assert.IsInstanceOf<PortNode>(group.Nodes["Virtual"]);
            Assert.AreEqual(typeof(Virtual), group.Nodes["Virtual"].Tag);
        }

        [Test]
        public void VirtualPortOpensConnectedTabAndConnectionMenuReconnectsAndCloses()
        {
            var main = OpenVirtualTab();
            var tabs = Get<TabControl>(form, "tabControl");
            var first = main.DriveOrController;
            var tab = tabs.GetTabRect(0);
            // A right-click on the first tab comes before the Reconnect and Close tools. Reconnect
            // must put a new, connected object in DriveOrController, and Close must remove the
            // only tab.
            Call(form, "tabControl_MouseDown", tabs, new MouseEventArgs(MouseButtons.Right, 1, tab.X + 2, tab.Y + 2, 0));
            Tool("Reconnect");
            Assert.AreNotSame(first, main.DriveOrController);
            Assert.IsTrue(Pump(() => main.DriveOrController.IsConnected()), "reconnect");
            Tool("Close");
            Assert.AreEqual(0, tabs.TabCount);
        }

        [Test]
        public void IpScanToolFindsTheDeviceStandInOnLoopback()
        {
            var standIn = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono",
                "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "DeviceStandIn.exe") + "\" --address 127.0.0.3 --name ScanStandIn") {
                UseShellExecute = false, RedirectStandardOutput = true });
            try {
                StringAssert.Contains("listening", standIn.StandardOutput.ReadLine());
                Tool("IPScan");
                var scan = Get<IpScanForm>(form, "ipScanForm");
                Assert.IsTrue(scan.Visible);
                var adapters = scan.Controls.OfType<ComboBox>().Single().Items.Cast<NetworkAdapterInfo>().ToList();
                // The adapter list is expected to hold only loopback addresses, so scanning
                // adapters[0] reaches 127.0.0.3.
                Assert.IsTrue(adapters.Count > 0 && adapters.All(a => System.Net.IPAddress.IsLoopback(a.IpAddress)));
                var task = scan.Scan(adapters[0]);
                Assert.IsTrue(Pump(() => task.IsCompleted, 60000), "scan");
                // The scan's results are read from IP.ConnectDeviceInfos, which must list this
                // process by both name and address.
                Assert.IsTrue(IP.ConnectDeviceInfos.Any(d => d.Name == "ScanStandIn" && d.IpAddress.ToString() == "127.0.0.3"));
            } finally {
                standIn.Kill();
                standIn.WaitForExit();
            }
        }

        [Test]
        public void CtrlAltETogglesEngineeringMode()
        {
            // seen stays null unless the event fires, so comparing it with true shows the event
            // carried the new mode.
            bool? seen = null;
            MainForm.EngineeringModeChangedEventHandler handler = mode => seen = mode;
            MainForm.EngineeringModeChanged += handler;
            try {
                // The same Ctrl+Alt+E is sent twice: once to turn engineering mode on, then to
                // turn it back off. finally unsubscribes because the event is static.
                Call(form, "MainForm_KeyDown", form, new KeyEventArgs(Keys.E | Keys.Control | Keys.Alt));
                Assert.IsTrue(MainForm.EngineeringMode);
                Assert.AreEqual(true, seen);
                Call(form, "MainForm_KeyDown", form, new KeyEventArgs(Keys.E | Keys.Control | Keys.Alt));
                Assert.IsFalse(MainForm.EngineeringMode);
            } finally {
                MainForm.EngineeringModeChanged -= handler;
            }
        }

        [Test]
        public void ClosingClosesIdesAndTabsAndSavesGeometryThatTheNextWindowRestores()
        {
            var main = OpenVirtualTab();
            Tool("AML");
            var ide = Get<System.Collections.Generic.List<global::AMLIDE.IDE>>(form, "ideList").Single();
            // Set just before Close, so the saved geometry must begin "40|30|900|600|Normal|".
            form.Location = new System.Drawing.Point(40, 30);
            form.Size = new System.Drawing.Size(900, 600);
            form.Close();
            Assert.IsFalse(ide.Visible);
            Assert.IsTrue(main.IsDisposed);
            Assert.IsFalse(main.DriveOrController.IsConnected());
            StringAssert.StartsWith("40|30|900|600|Normal|", Settings.Default.WindowGeometry);
            // A new window reads that geometry back; DoEvents runs pending messages before its
            // Location is compared.
            using (var next = new MainForm()) {
                next.Show();
                Application.DoEvents();
                Assert.AreEqual(new System.Drawing.Point(40, 30), next.Location);
                next.Close();
            }
        }

        /// <summary>A firmware package: entry names, each followed by its content (Latin-1, so "\xf0" is the byte 0xf0).</summary>
        private static MemoryStream Package(params string[] entries)
        {
            // Entries come in name/content pairs, so the count must be even. leaveOpen keeps zip
            // usable after the archive is disposed, and Position is reset so the reader starts at
            // the first byte.
            var zip = new MemoryStream();
            using (var archive = new System.IO.Compression.ZipArchive(zip, System.IO.Compression.ZipArchiveMode.Create, true))
                for (int i = 0; i < entries.Length; i += 2)
                    using (var w = new StreamWriter(archive.CreateEntry(entries[i]).Open(), System.Text.Encoding.GetEncoding(28591))) w.Write(entries[i + 1]);
            zip.Position = 0;
            return zip;
        }

        /// <summary>
        /// Runs the packaged upgrade of a device until it ends (or, with stopAt, until the progress text
        /// satisfies it) and returns the message it shows; an upgrade still running after ms is stopped
        /// as closing the window does, and fails the test.
        /// </summary>
        private string Upgrade(Type device, Stream zip, Func<string, bool> stopAt = null, int ms = 15000)
        {
            // message stays null until a message box is caught.
            string message = null;
            var end = DateTime.Now.AddMilliseconds(ms);
            using (var timer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true }) {
                // Every 100 ms the tick stops the upgrade thread once stopAt matches the progress
                // text or the time is up. It then takes any open MessageBoxForm, joins all of its
                // private string fields with "|" into message, and closes it.
                timer.Tick += (s, e) => {
                    var progress = Get<ProgressForm>(form, "upgradeProgressForm");
                    if ((stopAt != null && progress != null && stopAt(progress.ProgressText)) || DateTime.Now > end)
                        Get<AmThread>(form, "upgradePackagedFirmwareThread")?.Stop();
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box == null)
                        return;
                    message = string.Join("|", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                        .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box)));
                    box.Close();
                };
                form.UpdatePackagedFirmware(device, "Virtual", zip);
                // Passes when a box was caught, or when stopAt was given, and the thread field has
                // been cleared; with stopAt, message may stay null.
                Assert.IsTrue(Pump(() => (message != null || stopAt != null) && Get<AmThread>(form, "upgradePackagedFirmwareThread") == null, ms), "result");
            }
            return message;
        }

        [Test]
        public void PackagedFirmwareUpgradeShowsProgressAndReportsItsResult()
        {
            // A package without a firmware image must end with the missing-FW message, with the
            // progress window titled "Update Progress" and hidden by the end.
            string message = Upgrade(typeof(Virtual), Package("README.TXT", "no firmware"));
            var progress = Get<ProgressForm>(form, "upgradeProgressForm");
            Assert.AreEqual("Update Progress", progress.Text);
            Assert.IsFalse(progress.Visible);
            StringAssert.Contains("Needed FW file is missing from package", message);
        }

        [Test]
        public void PackagedFirmwareIsCheckedByTheProductIdentifierInItsImages()
        {
            // firmware for hardware with a second FPGA needs the FPGA image in the package
            StringAssert.Contains("Needed FPGA file is missing from package", Upgrade(typeof(Virtual), Package("MAIN.BIN", "\0\x01PID::[SXC7.A00 0001] 1.20\0")));

            // high-memory hardware needs the slave firmware too; with it and the FPGA image the upload starts
            string seen = null;
            // The callback records each progress text and stops the upgrade once "to Disconnect"
            // appears, so the upload is shown to have started without waiting for the device. No
            // box appears, so message stays null.
            string message = Upgrade(typeof(Virtual), Package("MAIN.BIN", "\0\x01PID::[MXM.A00 0001] 1.20\0", "SLAVE.BIN", "\0FWCI::[SLV400.A00 F4] 2.0\0",
                                                             "FPGA.BIT", "\0\x09\x0f\xf0\x0f\xf0" + new string('\x55', 2000)),
                                     text => (seen = text).Contains("to Disconnect"));
            Assert.IsNull(message);
            StringAssert.Contains("for FW to Disconnect", seen);
        }

        /// <summary>A drive that takes a firmware upload and never tells how flashing went.</summary>
        private class SilentFlashDrive : Virtual
        {
            /// <summary>
            /// Every work item other than QWI_LOADFW still goes to Virtual, so connecting and other
            /// jobs work as usual.
            /// </summary>
            protected override void ProcessWorkItem(QWI item)
            {
                if (!(item is QWI_LOADFW))
                    base.ProcessWorkItem(item);
            }
        }

        [Test]
        public void PackagedUpgradeGivesUpWhenTheDeviceNeverReportsAFlashStatus()
        {
            // The longer 30 s limit leaves the upgrade time to give up by itself and show its
            // failure message before Upgrade stops the thread.
            StringAssert.Contains("Update of FW failed", Upgrade(typeof(SilentFlashDrive), Package("MAIN.BIN", "\0firmware\0"), ms: 30000));
        }

        [Test]
        public void AcceptedUpdateOpensTheBrowserWithTheInstallerAddressAsOneArgument()
        {
            // the "browser" is a script that writes each argument it gets on a line of its own
            Assume.That(Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("htmlfile"), Is.Null);
            string browser = Path.Combine(LogDir, "browser.sh"), got = Path.Combine(LogDir, "arguments.txt");
            Directory.CreateDirectory(LogDir);
            File.WriteAllText(browser, "#!/bin/sh\nfor a in \"$@\"; do echo \"$a\"; done > '" + got + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + browser + "\"").WaitForExit();
            var server = new System.Net.HttpListener();
            // Listens on the host and port of UpdateUri, so the update check is answered locally
            // with the version 9.999.99999.
            server.Prefixes.Add(new Uri(Settings.Default.UpdateUri).GetLeftPart(UriPartial.Authority) + "/");
            server.Start();
            var timer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true };
            // Clicks Yes or OK on any message box, accepting the update offer.
            timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")?
                .Controls.OfType<Button>().FirstOrDefault(b => b.Text == "Yes" || b.Text == "OK")?.PerformClick();
            try {
                // The htmlfile open command runs the script with %1, so the address the program
                // opens arrives as the script's argument.
                Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(@"htmlfile\shell\open\command").SetValue(null, "\"" + browser + "\" %1");
                server.GetContextAsync().ContinueWith(t => {
                    var reply = System.Text.Encoding.ASCII.GetBytes("<version>9.999.99999</version>");
                    t.Result.Response.OutputStream.Write(reply, 0, reply.Length);
                    t.Result.Response.Close();
                });
                Call(form, "StartUpdateChecker");
                // Accepting is expected to close the main window too; the trailing-newline check
                // waits until the script has finished writing.
                Assert.IsTrue(Pump(() => form.IsDisposed && File.Exists(got) && File.ReadAllText(got).EndsWith("\n"), 15000), "browser");
                // Exactly one line shows the address, spaces included, was passed as a single
                // argument rather than split.
                Assert.AreEqual(new[] { Settings.Default.UpdateUri + "IN Control Install.exe" }, File.ReadAllLines(got));
            } finally {
                timer.Dispose();
                server.Close();
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree("htmlfile", false);
            }
        }

        [Test]
        public void DebugWindowShowsTheDiagnosticLogWhileOpen()
        {
            // debugLogWindow is a static field filled by ShowDebugWindow; SubItems[4] is the
            // column the test reads for the message text.
            MainForm.ShowDebugWindow();
            var browser = MainForm.debugLogWindow.Controls.OfType<TraceBrowser>().Single();
            Logger.Log.I("DebugWindowTest", "seen in the window");
            Assert.IsTrue(Pump(() => browser.Items.Cast<ListViewItem>().Any(i => i.SubItems[4].Text.Contains("seen in the window")), 5000));
            MainForm.debugLogWindow.Close();
            // Closing the window must leave no HtmlTraceListener in Trace.Listeners.
            Assert.IsFalse(System.Diagnostics.Trace.Listeners.OfType<HtmlTraceListener>().Any());
        }

        [Test]
        public void UnhandledExceptionShowsErrorDialogAndIsLogged()
        {
            string shown = null;
            // The timer is disposed right after the Call, so the test relies on the dialog being
            // shown and closed during that Call.
            var timer = new System.Windows.Forms.Timer { Interval = 200, Enabled = true };
            timer.Tick += (s, e) => {
                var dialog = Application.OpenForms.OfType<ExceptionProcessing.ErrorDialog>().FirstOrDefault();
                if (dialog == null)
                    return;
                shown = dialog.Text + dialog.Controls.OfType<TextBox>().Single().Text;
                dialog.Close();
            };
            // The handler is found on DorroBex.Program by name and given a null sender with the
            // exception wrapped in ThreadExceptionEventArgs.
            Call(typeof(MainForm).Assembly.GetType("DorroBex.Program"), "Application_ThreadException", null,
                 new ThreadExceptionEventArgs(new InvalidOperationException("broken job")));
            timer.Dispose();
            StringAssert.Contains("Fatal Exception", shown);
            StringAssert.Contains("broken job", shown);
            // The exception text must reach both the dialog and the log files.
            StringAssert.Contains("broken job", LogText());
        }
    }
}
