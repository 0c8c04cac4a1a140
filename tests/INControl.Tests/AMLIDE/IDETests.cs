/*
 * Drives the AML IDE form the way a user would, by calling its private tool-click and editor
 * handlers through reflection and then checking the project tree, the tabs, the title and the
 * documents. Each test gets a fresh IDE from SetUp, with logging into a per-fixture temp folder
 * and an emptied recent-projects key. Modal message boxes and file dialogs block the calling code,
 * so CloseMessageBoxes and Dialog start a WinForms timer before the job runs. That timer ticks
 * inside the modal loop and dismisses the box or dialog. Background compiles and tool enabling
 * only show up after Pump has let queued UI work run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using AMLIDE;
using Container;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Logging.Interface;
using NUnit.Framework;
using static INControl.Tests.Ui;
using ZALLETO;

namespace INControl.Tests.AMLIDE
{
    /// <summary>The AML IDE's offline jobs, each run through the IDE form as a user starts them.</summary>
    [TestFixture, Apartment(ApartmentState.STA), NonParallelizable]
    public class IDETests
    {
        /// <summary>
        /// The directory is static, so all tests in one run share it, and the Guid keeps it apart
        /// from other runs.
        /// </summary>
        private static readonly string Dir = Path.Combine(Path.GetTempPath(), "INControl.Tests.AMLIDE." + Guid.NewGuid().ToString("N"));
        private IDE ide;

        [SetUp]
        public void Open()
        {
            // CreateDirectory does nothing when the folder already exists, so each SetUp can call
            // it again safely.
            Directory.CreateDirectory(Dir);
            Logger.Init(newLog: new Logging.DiagnosticLog(new LogFileInfo(level: LogLevel.Info, filePath: Path.Combine(Dir, "log"), fileSize: 5, numberOfLogFiles: 5, tags: "")));
            Logger.Log.Start();
            // The recent list starts empty, whether or not an earlier run made its key.
            TalteDex.RegistryUtil.OpenDataKey("MRU_AMLProjects").Close();
            TalteDex.RegistryUtil.DeleteDataKey("MRU_AMLProjects");
            ide = new IDE();
            ide.Show();
            Application.DoEvents();
        }

        [TearDown]
        public void Close()
        {
            // The private edited flag is cleared by reflection so that teardown does not depend on
            // whatever unsaved state the test left behind.
            Set(ide, "edited", false);
            ide.Close();
            ide.Dispose();
            Logger.Log.Stop();
        }

        /// <summary>
        /// GetField looks only at fields declared on the runtime type. A misspelled name gives
        /// null, and SetValue then throws a NullReferenceException.
        /// </summary>
        private static void Set(object o, string name, object value) =>
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

        /// <summary>
        /// Waits the full time in 20 ms slices and processes queued messages in each slice, so
        /// timer ticks and work posted to the UI thread can run. Nothing here checks a condition.
        /// </summary>
        private static void Pump(int ms)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private UltraToolbarsManager UTM => Get<UltraToolbarsManager>(ide, "UTM");
        private UltraTabStripControl Tabs => Get<UltraTabStripControl>(ide, "editTS");

        /// <summary>
        /// Calls the IDE's private click handler directly with the tool looked up by key, so no
        /// toolbar needs to be on screen.
        /// </summary>
        private void Tool(string key) =>
            typeof(IDE).GetMethod("UTM_ToolClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ide, new object[] { ide, new ToolClickEventArgs(UTM.Tools[key]) });

        /// <summary>Types a name into the node's label editor and commits it, as the user does.</summary>
        private void EditLabel(UltraTreeNode node, string name)
        {
            // Single requires exactly one visible TextBox, so a label edit must already be open,
            // either from BeginEdit or from the NewPOB tool.
            var box = ide.projectTree.Controls.OfType<TextBox>().Single(b => b.Visible);
            box.Text = name;
            // EndEdit(false) commits the typed text instead of cancelling it. DoEvents then lets
            // the IDE's rename handling finish.
            node.EndEdit(false);
            Application.DoEvents();
        }

        /// <summary>
        /// The NewPOB tool appends a node and opens its label editor. Last() takes that node for
        /// granted, and the text lands in whatever document the code editor shows after the rename.
        /// </summary>
        private POBNode NewPOB(string name, string text = "")
        {
            Tool("NewPOB");
            var node = ide.project.POBs.Nodes.Cast<POBNode>().Last();
            EditLabel(node, name);
            ide.codeEditor.Document.Text = text;
            return node;
        }

        /// <summary>Closes each message box that the job shows and returns their texts.</summary>
        private static List<string> CloseMessageBoxes(Action job)
        {
            // The ToList copy is needed because closing a box changes Application.OpenForms while
            // it is being enumerated. The recorded Text is the box's caption.
            var shown = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true };
            timer.Tick += (s, e) => {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList()) {
                    shown.Add(box.Text);
                    box.Close();
                }
            };
            // The timer keeps ticking until the job returns. A job that shows no box returns an
            // empty list.
            job();
            timer.Dispose();
            return shown;
        }

        [Test]
        public void NewPobIsNamedInTheTreeRenamedSelectedAndDeleted()
        {
            var main = NewPOB("main");
            var loop = NewPOB("loop");
            // Names typed in lower case come back upper-cased, both in the tree and on the tabs.
            Assert.AreEqual(new[] { "MAIN", "LOOP" }, ide.project.POBs.Nodes.Cast<POBNode>().Select(n => n.Text));
            Assert.AreEqual(new[] { "MAIN", "LOOP" }, Enumerable.Range(0, Tabs.Tabs.Count).Select(i => Tabs.Tabs[i].Text));
            // The trailing asterisk in the title marks the project as unsaved.
            Assert.AreEqual("AML IDE - Untitled*", ide.Text);

            main.Selected = true;
            Assert.AreEqual(main.Key, Tabs.SelectedTab.Key);
            Assert.AreSame(main.Document, ide.codeEditor.Document);

            main.BeginEdit();
            EditLabel(main, "start");
            Assert.AreEqual("START", Tabs.SelectedTab.Text);
            Assert.AreEqual("START", ide.documents[main.Key].Name);

            // DeletePOB removes the selected POB, which is MAIN here, along with its document and
            // its tab.
            Tool("DeletePOB");
            Assert.AreEqual(new[] { loop.Key }, ide.documents.Keys);
            Assert.AreEqual(1, Tabs.Tabs.Count);
            Assert.AreEqual(new[] { "LOOP" }, ide.project.POBs.Nodes.Cast<POBNode>().Select(n => n.Text));

            // Starting New with unsaved work raises this prompt. Once the box is closed, the
            // project is cleared down to the bare POBs root.
            Assert.AreEqual(new[] { "Unsaved Work - Continue?" }, CloseMessageBoxes(() => Tool("New")));
            Assert.AreEqual(0, ide.project.POBs.Nodes.Count);
            Assert.AreEqual(0, ide.documents.Count);
            Assert.AreSame(ide.project.POBs, ide.projectTree.Nodes.Cast<UltraTreeNode>().Single());

            // Accepting the offered name opens the POB's tab too.
            Tool("NewPOB");
            // Committing without typing anything keeps the offered name, POB1.
            ide.project.POBs.Nodes.Cast<POBNode>().Single().EndEdit(false);
            Assert.AreEqual(new[] { "POB1" }, Tabs.Tabs.Select(t => t.Text));
        }

        [Test]
        public void BadOrDuplicateNameIsReplacedWithAUniqueOne()
        {
            NewPOB("main");
            var other = NewPOB("other");
            other.BeginEdit();
            // A name that is already in use is rejected with the message below, and the node falls
            // back to a generated unique name.
            var shown = CloseMessageBoxes(() => EditLabel(other, "main"));
            Assert.AreEqual(new[] { "Invalid POB name" }, shown);
            Assert.AreEqual("POB1", other.Text);
            Assert.AreEqual("POB1", ide.documents[other.Key].Name);

            other.BeginEdit();
            // A name that starts with a digit and contains a space is rejected as well, and the
            // earlier name stays.
            CloseMessageBoxes(() => EditLabel(other, "2 BAD"));
            Assert.AreEqual("POB1", other.Text);
        }

        [Test]
        public void EditingCompilesInTheBackgroundAndMarksErrors()
        {
            var main = NewPOB("main", "        SETOUT 1\n        BOGUS 3\nDONE:   END\n");
            // Right after the text is set, no compile has run yet, so the result still has no
            // errors.
            Assert.AreEqual(0, main.Document.CompileResult.Errors.Count);
            Pump(600);
            var error = main.Document.CompileResult.Errors.Single();
            var squiggles = main.Document.SpanIndicatorLayers["errors"];
            Assert.AreEqual(1, squiggles.Count);
            var squiggle = (SquiggleLineIndicator)squiggles[0];
            Assert.AreEqual(error.offset, squiggle.Offset);
            Assert.AreEqual(error.length, squiggle.Length);

            // Hovering the bad mnemonic shows the error message.
            int at = main.Document.Text.IndexOf("BOGUS");
            var token = main.Document.Tokens.IndexOf(at);
            // Both event-args types have only non-public constructors. A hit-test on the token
            // that holds the offending mnemonic stands in for the mouse position.
            var args = (EditorViewMouseEventArgs)Activator.CreateInstance(typeof(EditorViewMouseEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { Activator.CreateInstance(typeof(HitTestResult), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { main.Document.GetTokenStream(token).Read() }, null) }, null);
            typeof(Editor).GetMethod("OnViewMouseHover", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ide.codeEditor, new object[] { args });
            Assert.AreEqual(error.message, args.ToolTipText);

            main.Document.Text = "        SETOUT 1\nDONE:   END\n";
            Pump(600);
            Assert.AreEqual(0, main.Document.CompileResult.Errors.Count);
            Assert.AreEqual(0, main.Document.SpanIndicatorLayers["errors"].Count);
            // A clean compile also puts an image on the POB's tree node.
            Assert.IsNotNull(main.Override.NodeAppearance.Image);
        }

        [Test]
        public void SmartIndentAndContextMenuEditCommands()
        {
            var main = NewPOB("main", "LOOP: {");
            ide.codeEditor.ScrollTo(7);
            // The caret sits at offset 7, just after the brace. The handler raises the offered
            // indent of 2 to 6.
            var indent = new SmartIndentEventArgs { IndentAmount = 2 };
            typeof(Editor).GetMethod("Editor_SmartIndent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ide.codeEditor, new object[] { ide.codeEditor, indent });
            Assert.AreEqual(6, indent.IndentAmount);

            Assert.AreEqual(new[] { "Cut", "Copy", "Paste", "Undo", "Redo" }, ((PopupMenuTool)UTM.Tools["POBDocument"]).Tools.Select(t => t.Key));
            // Selecting offsets 0 through 5 covers "LOOP:", which Cut removes and Paste later
            // brings back.
            ide.codeEditor.SelectedView.Selection.StartOffset = 0;
            ide.codeEditor.SelectedView.Selection.EndOffset = 5;
            Tool("Cut");
            Assert.AreEqual(" {", main.Document.Text);
            Tool("Undo");
            Assert.AreEqual("LOOP: {", main.Document.Text);
            Tool("Redo");
            Assert.AreEqual(" {", main.Document.Text);
            // Here ScrollTo moves the caret to offset 2, the end of " {", so Paste appends the cut
            // text there.
            ide.codeEditor.ScrollTo(2);
            Tool("Paste");
            Assert.AreEqual(" {LOOP:", main.Document.Text);
        }

        [Test]
        public void SaveAsSaveOpenAndRecentRoundTripTheProject()
        {
            string file = Path.Combine(Dir, "project.aml");
            var main = NewPOB("main", "        SETOUT 1\nDONE:   END\n");
            NewPOB("loop", "L: BR L\n");

            var save = Get<SaveFileDialog>(ide, "saveProject");
            save.FileName = file;
            // Dialog accepts the save dialog with the file name already preset through the private
            // field.
            Dialog(() => Tool("Save As..."));
            Assert.IsTrue(File.Exists(file), "saved as");
            Assert.AreEqual("AML IDE - " + file, ide.Text);

            main.Selected = true;
            main.Document.Text = "        SETOUT 2\nDONE:   END\n";
            // Pumping lets the edit register before the Save tool is checked for being enabled.
            Pump(400);
            Assert.IsTrue(UTM.Tools["Save"].SharedProps.Enabled, "save enabled");
            Tool("Save");
            Assert.AreEqual("AML IDE - " + file, ide.Text);

            // New raises no prompt here because the project was just saved.
            Tool("New");
            Get<OpenFileDialog>(ide, "openProject").FileName = file;
            Dialog(() => Tool("Open"));
            AssertLoaded(file, main.Key);

            Tool("New");
            // The recent-projects entry is found by its MRU category and its caption, which is the
            // full file path.
            var recent = UTM.Tools.Cast<ToolBase>().First(t => t.SharedProps.Category == "MRU" && t.SharedProps.Caption == file);
            typeof(IDE).GetMethod("UTM_ToolClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ide, new object[] { ide, new ToolClickEventArgs(recent) });
            AssertLoaded(file, main.Key);
        }

        /// <summary>
        /// MAIN is looked up by its node key, which the saved file restores. LOOP is found by name
        /// because the test kept no key for it.
        /// </summary>
        private void AssertLoaded(string file, string mainKey)
        {
            Assert.AreEqual("AML IDE - " + file, ide.Text);
            Assert.AreEqual(new[] { "MAIN", "LOOP" }, ide.project.POBs.Nodes.Cast<POBNode>().Select(n => n.Text));
            Assert.AreEqual("        SETOUT 2\nDONE:   END\n", ide.documents[mainKey].Text);
            Assert.AreEqual("L: BR L\n", ide.documents.Values.Single(d => d.Name == "LOOP").Text);
            Assert.AreEqual(2, Tabs.Tabs.Count);
        }

        /// <summary>Accepts the file dialog that the job opens with the file name already set.</summary>
        private static void Dialog(Action job)
        {
            // The filter keeps only forms from the WinForms assembly itself, which leaves out the
            // IDE's own forms. It then clicks each kept form's accept button, which confirms the
            // preset file name.
            var timer = new System.Windows.Forms.Timer { Interval = 300, Enabled = true };
            timer.Tick += (s, e) => {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.AcceptButton != null && f.GetType().Assembly == typeof(Form).Assembly).ToList())
                    form.AcceptButton.PerformClick();
            };
            job();
            timer.Dispose();
        }

        [Test]
        public void OpenAndNewWithTwoPobTabsOpenLeaveTheOpenedOrNewProject()
        {
            string file = Path.Combine(Dir, "two.aml");
            NewPOB("main");
            NewPOB("loop");
            Get<SaveFileDialog>(ide, "saveProject").FileName = file;
            Dialog(() => Tool("Save As..."));
            Get<OpenFileDialog>(ide, "openProject").FileName = file;
            // Opening the same file while its two tabs are open must still give exactly two tabs,
            // with none duplicated.
            Dialog(() => Tool("Open"));
            Assert.AreEqual("AML IDE - " + file, ide.Text);
            Assert.AreEqual(new[] { "MAIN", "LOOP" }, Tabs.Tabs.Select(t => t.Text));

            ide.project.POBs.Nodes.Cast<POBNode>().Last().Selected = true;
            Tool("New");
            Assert.AreEqual("AML IDE - Untitled", ide.Text);
            Assert.AreEqual(0, Tabs.Tabs.Count);
            Assert.AreEqual(0, ide.documents.Count);
        }

        [Test]
        public void ClickOnAPobNameSelectsItAndCtrlSSaves()
        {
            string file = Path.Combine(Dir, "keys.aml");
            var main = NewPOB("main", "DONE: END\n");
            NewPOB("loop", "L: BR L\n");
            Get<SaveFileDialog>(ide, "saveProject").FileName = file;
            Dialog(() => Tool("Save As..."));
            Pump(600);

            // A press and release on the middle of the name, which is drawn after the compiled POB's image.
            var bounds = ((TreeView)ide.projectTree).Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Tag == main).Bounds;
            // The 18 pixels skip the image drawn before the name. Adding half the text width then
            // lands on the middle of the name.
            int x = bounds.X + 18 + TextRenderer.MeasureText(main.Text, ide.projectTree.Font).Width / 2, y = bounds.Y + bounds.Height / 2;
            // 0x201 and 0x202 are the Win32 left-button down and up messages. wParam 1 reports the
            // left button as held, and lParam packs y into the high word and x into the low word.
            foreach (int msg in new[] { 0x201, 0x202 })
                Call(ide.projectTree, "WndProc", Message.Create(ide.projectTree.Handle, msg, (IntPtr)1, (IntPtr)(y << 16 | x)));
            Assert.IsTrue(main.Selected);
            Assert.AreEqual(main.Key, Tabs.SelectedTab.Key);

            main.Document.Text = "        SETOUT 2\nDONE:   END\n";
            Pump(400);
            Assert.AreEqual("AML IDE - " + file + "*", ide.Text);
            // 0x100 is the Win32 key-down message. ProcessCmdKey returns true when the form
            // handles Ctrl+S itself.
            Assert.IsTrue((bool)Call(ide, "ProcessCmdKey", Message.Create(ide.codeEditor.Handle, 0x100, (IntPtr)Keys.S, IntPtr.Zero), Keys.Control | Keys.S));
            Assert.AreEqual("AML IDE - " + file, ide.Text);
        }

        [Test]
        public void OpcodeWindowListsTheCurrentPob()
        {
            NewPOB("main", "        SETOUT 1\nDONE:   END\n");
            Pump(600);
            Tool("Opcode");
            var listing = ide.opCodeWin.Controls.OfType<TextBox>().Single();
            StringAssert.Contains("< POB MAIN >", listing.Text);
            // 0x040C,0x0001 is SETOUT 1 and 0x0401 is END, the same words the compiler tests
            // expect in decimal.
            StringAssert.Contains("0x040C,0x0001", listing.Text);
            StringAssert.Contains("0x0401", listing.Text);
            ide.opCodeWin.Close();
            // Closing the window sets the IDE's opCodeWin reference back to null.
            Assert.IsNull(ide.opCodeWin);
        }

        [Test]
        public void UploadWithoutAControllerReportsFailure()
        {
            NewPOB("main", "DONE: END\n");
            Assert.IsFalse((bool)typeof(IDE).GetMethod("UploadPOBs", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ide, null));
        }

        [Test]
        public void ControllerJobsRunOnTheDeviceStandIn()
        {
            var standIn = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "DeviceStandIn.exe") + "\" --address 127.0.0.4 --controller 2 --global COUNT=3") { UseShellExecute = false, RedirectStandardOutput = true });
            try {
                StringAssert.Contains("listening", standIn.StandardOutput.ReadLine());
                NewPOB("MAIN", "SETOUT 1\nWAITRISE 2\nDONE: END\n");
                Pump(600);
                Tool("Watch");
                Tool("Opcode");
                // Polls for up to 10 seconds, pumping in 100 ms steps, and returns the last check,
                // so a timeout shows up as a failed assertion with a message.
                Func<Func<bool>, bool> until = done => { for (var end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; ) Pump(100); return done(); };
                // Edit > Connect To lists what discovery found; the user clicks the stand-in's entry.
                var menu = new ContextMenuStrip();
                ToolStripItem entry = null;
                // The spaces around the address keep it from matching longer addresses that begin
                // the same way, such as 127.0.0.40.
                Assert.IsTrue(until(() => { Call(UTM, "FillMenu", UTM.Tools["Connect To"], menu.Items); return (entry = menu.Items.Cast<ToolStripItem>().FirstOrDefault(i => i.Text.Contains(" 127.0.0.4 "))) != null; }), "discovered");
                entry.PerformClick();
                Assert.IsTrue(until(() => Get<bool>(ide, "connected")), "connected");

                Tool("Upload POBs");
                Assert.AreEqual("MAIN.POB", Get<ListView>(ide, "POBList").Items.Cast<ListViewItem>().Single().Text);
                var states = ide.opCodeWin.Controls.OfType<ListView>().Single();
                // In the state list, column 0 holds the task number, column 1 the POB and column 2
                // the task state.
                Func<string, bool> state = s => states.Items.Cast<ListViewItem>().Any(i => i.Text == "0" && i.SubItems[1].Text == "MAIN" && i.SubItems[2].Text == s);
                Tool("Run MAIN");
                Assert.IsTrue(until(() => state("ACTIVE_FG")), "running");
                Tool("Stop");
                Assert.IsTrue(until(() => state("STOPPED")), "stopped");

                var grid = ide.watchWin.Controls.OfType<DataGridView>().Single();
                Assert.IsTrue(until(() => grid.Rows.Count == 1 && (string)grid.Rows[0].Cells[1].Value == "3"), "watch reads COUNT");
                grid.Rows[0].Cells[1].Value = "7";
                // The edit is committed by calling the grid's end-edit handler for row 0, column
                // 1. The test then reads COUNT back from the controller.
                typeof(Watch).GetMethod("grid_CellEndEdit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ide.watchWin, new object[] { grid, new DataGridViewCellEventArgs(1, 0) });
                Assert.AreEqual(7f, Get<IP>(ide, "controller").GetGlobalVars()["COUNT"]);
            } finally {
                standIn.Kill();
                standIn.WaitForExit();
            }
        }
    }
}
