/*
 * Runs the main IDE window: it manages the project, keeps one shared code editor for the edit
 * tabs, builds the dynamic toolbar menus, and drives a single controller connection. Project tree
 * nodes, edit tabs and entries in `documents` all share the same key, so most handlers map between
 * them through that key or through `FindKeyByName`. Controller and discovery events arrive through
 * `context.Post`, so `Connected`, `Disconnected` and the port list are only changed on the UI
 * thread. After a connection, `commThread` runs `Run`, which polls each axis for POB status
 * through the controller's work queue and the `CommandProcess` handler. `UpdateTitleBarAndTools`
 * turns the shared flags into the window title and the enabled state of each toolbar button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using ZALLETO;
using TalteDex;
using DorroBex;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Utils;

using static Container.Logger;

namespace AMLIDE {
    public partial class IDE : Form {
        /// <summary>
        /// Tag passed with every log message written by this form.
        /// </summary>
        private static readonly string LOG_TAG = typeof(IDE).Name;

        /// <summary>
        /// One editor serves every tab: it sits in the tab strip's shared controls, and changing
        /// tabs swaps its AMLEditorDocument instead of creating a new editor.
        /// </summary>
        public Editor codeEditor;
        /// <summary>
        /// Keyed by POB node key, which is also the edit tab key (a GUID string for nodes made by
        /// NewPOB). OpenEdit adds entries, DeletePOB removes them and NewProject clears the map.
        /// Each value's Name follows the tab text, and FindKeyByName relies on that.
        /// </summary>
        public Dictionary<string, AMLEditorDocument> documents = new Dictionary<string, AMLEditorDocument>();
        public AMLProject project;
        /// <summary>
        /// Recent-project list, filled by ReloadState and SaveState; UTM_ToolClick treats tools in
        /// category "MRU" as its entries and uses each caption as the file path.
        /// </summary>
        private MRU mruList = new MRU("AMLProjects");
        /// <summary>
        /// Empty means the project has no file yet: the title shows "Untitled" and Save stays
        /// disabled.
        /// </summary>
        private string projectFileName = String.Empty;
        /// <summary>
        /// The single controller connection. Its events may come from other threads, so the
        /// handlers below post UI work through context.
        /// </summary>
        private IP controller = new IP();
        /// <summary>
        /// Port name to port type, replaced by the discovery callback and read by the Connect To
        /// dropdown; both sides lock this dictionary.
        /// </summary>
        private Dictionary<string, Type> ports = new Dictionary<string, Type>();
        /// <summary>
        /// Null while the window is closed; its FormClosed handler resets it, and it is told about
        /// connects and disconnects.
        /// </summary>
        public OpCodeWindow opCodeWin;
        /// <summary>
        /// Same lifecycle as opCodeWin: null when closed, and notified of connection changes and
        /// dictionary changes.
        /// </summary>
        public Watch watchWin;

        /// <summary>
        /// True while the project has unsaved changes; drives the title's trailing "*" and the
        /// unsaved-work prompts.
        /// </summary>
        private bool edited;
        private bool connected;
        /// <summary>
        /// Set by UpdatePOBList when the controller's file listing contains MAIN.POB; Run and Debug
        /// need it when Upload on Run is off.
        /// </summary>
        private bool hasMain;
        /// <summary>
        /// Written only by Run after a full polling pass, and read by UpdateTitleBarAndTools on the
        /// UI thread.
        /// </summary>
        private bool debugMode;

        /// <summary>
        /// One slot per axis index from 0 to controller.Axes, made again on each connect. Run sets
        /// a slot to null before it asks for status, so a null slot means no reply has come yet.
        /// </summary>
        private POBSTATUS?[] pobStatusAxes;

        /// <summary>
        /// Set by driveOrController_CommandProcess after it stores a status; commThread waits on it
        /// in Run.
        /// </summary>
        private AutoResetEvent pobStatusReceivedEvent;
        /// <summary>
        /// Run compares the wait result to this value to detect that the status event fired.
        /// </summary>
        private const int POB_STATUS_RECEIVED_EVENT_FIRED = 1;
        /// <summary>
        /// Run compares the short wait's result to this value; on a match it clears that axis slot
        /// and submits a new status request.
        /// </summary>
        private const int WAIT_TIMEOUT = 258;

        /// <summary>
        /// UI-thread context used by background callbacks to run work on the form's thread.
        /// </summary>
        private readonly SynchronizationContext context;

        /// <summary>
        /// Created by Connected; Disconnected and FormClosing stop it and set it back to null.
        /// </summary>
        private AmThread commThread;
        private PortDiscoveryAgent theAgent;

        public IDE() {
            // InitializeComponent must run first: every later line looks up tools in UTM or uses
            // controls it creates.
            InitializeComponent();

            // Captured after InitializeComponent has created controls, when WinForms has a context
            // in place for this UI thread.
            this.context = SynchronizationContext.Current;

            Load += new EventHandler(this.IDE_Load);
            this.mruList.Attach(this.UTM.Tools["Recent"] as PopupMenuTool);
            // The editor is created once and hosted in the shared controls page, so it appears
            // under whichever tab is selected.
            this.codeEditor = NewEditor();
            this.editTS.SharedControls.Add(this.codeEditor);
            this.codeEditor.BringToFront();

            this.controller.SkipDictionaryRead = true;
            // These three subscriptions are removed again in IDE_FormClosing before communications
            // stop.
            this.controller.ConnectionChanged += this.driveOrController_ConnectionChanged;
            this.controller.GlobalDictionaryChanged += this.driveOrController_GlobalDictionaryChanged;
            this.controller.CommandProcess += this.driveOrController_CommandProcess;

            theAgent = new PortDiscoveryAgent();

            // Inside the delegate, ports is the discovered map and this.ports is the field. The
            // whole field is replaced on the UI thread each time, so ports that are no longer
            // reported drop out of the Connect To menu.
            theAgent.Discovered += delegate (Dictionary<string, Type> ports) {
                context.Post(
                    state => {
                        lock (this.ports) {
                            this.ports.Clear();
                            foreach (KeyValuePair<string, Type> pair in ports) {
                                this.ports.Add(pair.Key, pair.Value);
                            }
                        }
                    }, null
                );
            };
            // Started only after the Discovered handler is attached, so the first report has a
            // handler to receive it.
            theAgent.Start();

            // Sets the initial not-connected state: pane caption, an empty hidden file list and
            // disabled tools. commThread is still null, so no thread is stopped.
            this.Disconnected();

            // The three columns are fitted to their content again whenever the Files pane changes
            // size.
            this.POBPanel.Resize += delegate(Object sender, EventArgs e) {
                NameCol.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                SizeCol.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                DateTimeCol.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            };

            // Edit -> Connect To
            (this.UTM.Tools["Connect To"] as PopupMenuTool).BeforeToolDropdown += delegate(Object sender, BeforeToolDropdownEventArgs e) {
                lock(this.ports) {
                    (this.UTM.Tools["Connect To"] as PopupMenuTool).Tools.Clear();
                    // Remove pre-existing tools created for the Connect To submenu.
                    List<ToolBase> tools = new List<ToolBase>();
                    // Tools are collected first and removed afterward; removing them inside this
                    // foreach would change the collection while it is being enumerated.
                    foreach(ToolBase tool in this.UTM.Tools) {
                        if (tool.SharedProps.Category == "IDEConnect") {
                            tools.Add(tool);
                        }
                    }
                    foreach (ToolBase tool in tools) {
                        this.UTM.Tools.Remove(tool);
                    }

                    // Create a button tool for each discovered port.
                    int n = 0;
                    // Only ports whose discovered type is IP are offered; ports of any other type
                    // are skipped.
                    foreach(KeyValuePair<string, Type> pair in this.ports) {
                        if (pair.Value != typeof(IP)) {
                            continue;
                        }

                        // Numbering starts again at 0 on each dropdown, so the keys IDEConnect_0,
                        // IDEConnect_1 and so on are reused after the old tools are removed. The
                        // port name is kept in the caption, and UTM_ToolClick opens the connection
                        // by that caption.
                        string key = "IDEConnect_" + (n++);

                        ButtonTool portTool = new ButtonTool(key);
                        portTool.SharedProps.Category = "IDEConnect";
                        portTool.SharedProps.Caption = pair.Key;

                        this.UTM.Tools.Add(portTool);

                        (this.UTM.Tools["Connect To"] as PopupMenuTool).Tools.AddTool(key);
                    }
                }
            };

            // Control -> Run OTF.
            (this.UTM.Tools["Run On-The-Fly"] as PopupMenuTool).BeforeToolDropdown += delegate(Object sender, BeforeToolDropdownEventArgs e) {
                lock (this.ports) {
                    (this.UTM.Tools["Run On-The-Fly"] as PopupMenuTool).Tools.Clear();
                    // Remove pre-existing tools created for the Run OTF submenu.
                    List<ToolBase> tools = new List<ToolBase>();
                    foreach (ToolBase tool in this.UTM.Tools) {
                        if (tool.SharedProps.Category == "ROTF") {
                            tools.Add(tool);
                        }
                    }
                    foreach (ToolBase tool in tools) {
                        this.UTM.Tools.Remove(tool);
                    }

                    // OTF command needs to execute the current open POB tab.

                    foreach (int axis in new int[] { 1, 2, 3, 4, 5, 6 }) {
                        // Each axis needs a submenu for FG/BG
                        PopupMenuTool popup = new PopupMenuTool("ROTFTools_Popup" + axis);
                        // The "ROTF" category lets the next dropdown find and remove these tools,
                        // and lets UTM_ToolClick route their clicks.
                        popup.SharedProps.Category = "ROTF";
                        popup.SharedProps.Caption = "Axis " + axis;

                        this.UTM.Tools.Add(popup);
                        (this.UTM.Tools["Run On-The-Fly"] as PopupMenuTool).Tools.AddTool("ROTFTools_Popup" + axis);

                        // The FG key uses the positive axis, for example "ROTFTools_3". The BG key
                        // below uses the negative, "ROTFTools_-3". UTM_ToolClick reads the number
                        // from character 10 onward and uses its sign to choose between FG and BG.
                        string key = "ROTFTools_" + axis;

                        ButtonTool axisTool = new ButtonTool(key);
                        axisTool.SharedProps.Category = "ROTF";
                        // Reads editTS.SelectedTab.Text, so a tab must be selected when this menu
                        // drops down. The click handler later finds the document by that same tab
                        // text.
                        axisTool.SharedProps.Caption = "Execute POB " + "'" + editTS.SelectedTab.Text + "' (FG)";

                        this.UTM.Tools.Add(axisTool);

                        popup.Tools.AddTool(key);

                        // BG
                        key = "ROTFTools_" + (-axis);

                        axisTool = new ButtonTool(key);
                        axisTool.SharedProps.Category = "ROTF";
                        axisTool.SharedProps.Caption = "Execute POB " + "'" + editTS.SelectedTab.Text + "' (BG)";

                        this.UTM.Tools.Add(axisTool);

                        popup.Tools.AddTool(key);
                    }
                }
            };

            // Control -> Upload On Run.
            (this.UTM.Tools["Upload on Run"] as StateButtonTool).ToolClick += delegate(Object sender, ToolClickEventArgs e) {
                // Toggling Upload on Run changes which condition enables Run MAIN and Debug, so
                // the tools are recomputed.
                UpdateTitleBarAndTools();
            };

            // Editor -> context menu of the edit tabs (the designer attaches "POBDocument").
            PopupMenuTool pobDocument = new PopupMenuTool("POBDocument");
            // Each edit tool's key equals its caption, and UTM_ToolClick routes the key straight
            // to the shared codeEditor.
            this.UTM.Tools.Add(pobDocument);
            foreach (string key in new string[] { "Cut", "Copy", "Paste", "Undo", "Redo" }) {
                ButtonTool editTool = new ButtonTool(key);
                editTool.SharedProps.Caption = key;
                this.UTM.Tools.Add(editTool);
                pobDocument.Tools.AddTool(key);
            }
            // Checked again each time the menu opens, so each entry is enabled only when a
            // document is loaded and the editor reports that the action is possible.
            pobDocument.BeforeToolDropdown += delegate(Object sender, BeforeToolDropdownEventArgs e) {
                bool hasDocument = this.codeEditor.Document != null;
                this.UTM.Tools["Cut"].SharedProps.Enabled = hasDocument && this.codeEditor.CanCut();
                this.UTM.Tools["Copy"].SharedProps.Enabled = hasDocument && this.codeEditor.CanCopy();
                this.UTM.Tools["Paste"].SharedProps.Enabled = hasDocument && this.codeEditor.CanPaste();
                this.UTM.Tools["Undo"].SharedProps.Enabled = hasDocument && this.codeEditor.CanUndo();
                this.UTM.Tools["Redo"].SharedProps.Enabled = hasDocument && this.codeEditor.CanRedo();
            };

            // Runs last because NewProject uses codeEditor and the UTM tools set up above.
            this.NewProject();
        }

        /// <summary>
        /// Lets an open Watch window refresh after the controller's dictionary changes; nothing
        /// happens while the window is closed.
        /// </summary>
        void driveOrController_GlobalDictionaryChanged(IALLNET driveOrController) {
            if (this.watchWin != null) {
                this.watchWin.DictionaryChanged();
            }
        }

        /// <summary>
        /// Only CONNECTED, FAILED and DISCONNECTED are acted on, with FAILED handled like a
        /// disconnect. Any other status, with its progress and max, is ignored. Connected and
        /// Disconnected change controls, so they are posted to the UI thread.
        /// </summary>
        void driveOrController_ConnectionChanged(IALLNET driveOrController, CONNECTSTATUS status, int progress, int max, object obj) {
            switch (status) {
                case CONNECTSTATUS.CONNECTED: {
                        // Schedule task to run on UI thread
                        this.context.Post(
                            state => {
                                Connected();
                            }, null
                        );
                        break;
                    }
                case CONNECTSTATUS.FAILED:
                case CONNECTSTATUS.DISCONNECTED: {
                        // Schedule task to run on UI thread
                        this.context.Post(
                            state => {
                                Disconnected();
                            }, null
                        );
                        break;
                    }
                default: {
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles the status requests that Run submits: the work item's byte is the axis index.
        /// The handler fetches that axis's status, stores it, and signals the event so Run's wait
        /// can return. Other work item types are ignored, and exceptions are only logged.
        /// </summary>
        void driveOrController_CommandProcess(IALLNET driveOrController, QWI qwi) {
            try {
                if (qwi is QWI_COMMAND_PROCESS_WITH_PARAM<byte>) {
                    byte arg = ((QWI_COMMAND_PROCESS_WITH_PARAM<byte>)qwi).param;
                    // arg comes from Run's loop over 0..controller.Axes, which fits the Axes + 1
                    // slots made in Connected.
                    this.pobStatusAxes[arg] = this.controller.GetPOBStatus(arg);

                    this.pobStatusReceivedEvent.Set();
                }
            } catch (Exception e) {
                Log.E(LOG_TAG, "driveOrController_CommandProcess failed.", e);
            }
        }

        private void IDE_Load(object sender, System.EventArgs e) {
        }

        #region PersistCode
        /// <summary>
        /// Starts with NewProject, so if loading fails the user is left with an empty untitled
        /// project, not the previous one. This method does not set projectFileName; callers set it
        /// on success and then refresh the title. Any exception is logged and the method returns
        /// false.
        /// </summary>
        internal bool ReloadState(string filename) {
            NewProject();
            try {
                // FileShare.None keeps other openers out of the file while it is read.
                using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None)) {
                    project = Persist.LoadFromStream(stream).Attach(this);
                }

                // Each OpenEdit adds a tab and selects it, so after this loop the last POB is
                // selected; the first tab is selected again below.
                foreach (POBNode n in project.POBs.Nodes) {
                    this.OpenEdit(n);
                }

                if (this.project.POBs.Nodes.Count > 0) {
                    this.editTS.SelectedTab = this.editTS.Tabs[0];
                    this.codeEditor.Visible = true;
                } else {
                    this.codeEditor.Visible = false;
                }

                // Moves the loaded file into the recent list only after a successful load.
                this.mruList.Insert(filename);
                this.UpdateTitleBarAndTools();
                return true;
            } catch (Exception e) {
                Log.E(LOG_TAG, "ReloadState failed.", e);
            }
            return false;
        }

        /// <summary>
        /// FileMode.Create replaces any existing file. The edited flag is left as it is; callers
        /// clear it only when this returns true.
        /// </summary>
        internal bool SaveState(string filename) {
            try {
                using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None)) {
                    Persist.SaveToStream(stream, project);
                }
                this.mruList.Insert(filename);
                return true;
            } catch (Exception e) {
                Log.E(LOG_TAG, "SaveState failed.", e);
            }
            return false;
        }
        #endregion PersistCode

        #region ProjectCode
        /// <summary>
        /// Resets the project, document map, tabs and file name, and hides the editor until a POB
        /// is opened. Edited(false) also refreshes the title and tools.
        /// </summary>
        internal void NewProject() {
            project = new AMLProject().Attach(this);
            projectFileName = string.Empty;
            this.documents.Clear();
            this.editTS.Tabs.Clear();
            this.codeEditor.Visible = false;
            this.Edited(false);
            UpdateTitleBarAndTools();
        }

        /// <summary>
        /// A POB node's key is also its tab key. An existing tab is selected and renamed to match
        /// the node. A new POB gets its document registered first and then a new selected tab.
        /// </summary>
        public void OpenEdit(POBNode pob) {
            int index = editTS.Tabs.IndexOf(pob.Key);

            if (index >= 0) {
                // Re-assign the editor to be sure we are showing the current object.
                editTS.SelectedTab = this.editTS.Tabs[index];
                editTS.SelectedTab.Text = pob.Text;
                documents[pob.Key].Name = pob.Text;
                documents[pob.Key].ForceTextChanged();
            } else {
                // Insert the edit in Documents, so that the event handlers can do the right thing.
                documents[pob.Key] = pob.Document;
                documents[pob.Key].Name = pob.Text;
                // The editor doesn't display the document itself - it just lets the document interact with the buffer.
                codeEditor.AMLEditorDocument = pob.Document;
                // Make and display a new tab.
                editTS.Tabs.Add(pob.Key, pob.Text).Selected = true;
            }
        }

        /// <summary>
        /// Each editor reports text changes, which mark the project edited, and finished parses,
        /// which update icons and tool states.
        /// </summary>
        internal Editor NewEditor() {
            Editor codeEditor = new Editor();

            codeEditor.DidParse += this.editor_DidParse;
            codeEditor.DocumentTextChanged += this.editor_DocumentTextChanged;
            codeEditor.Dock = DockStyle.Fill;
            codeEditor.LineNumberMarginVisible = true;
            return codeEditor;
        }
        #endregion ProjectCode

        #region ProtectedCode
        /// <summary>
        /// Any change to document text marks the whole project as unsaved.
        /// </summary>
        private void editor_DocumentTextChanged(object sender, ActiproSoftware.SyntaxEditor.DocumentModificationEventArgs e) {
            this.Edited(true);
        }

        /// <summary>
        /// Finds the POB by the parsed document's name. Its tree icon becomes POB_ERR when the
        /// compile result has one or more errors, otherwise POB_OK. An open opcode window receives
        /// the compile result, and the tools are recomputed since they depend on errors and on
        /// MAIN.
        /// </summary>
        internal void editor_DidParse(object sender) {
            Editor editor = sender as Editor;
            String key = FindKeyByName(editor.AMLEditorDocument.Name);

            project.POBs.Nodes[key].Override.NodeAppearance.Image = editor.AMLEditorDocument.CompileResult.Errors.Count > 0
                ? this.IL.Images["POB_ERR"]
                : this.IL.Images["POB_OK"];

            if(this.opCodeWin != null) {
                this.opCodeWin.setCompileResult(editor.AMLEditorDocument.Name, editor.AMLEditorDocument.CompileResult);
            }

            this.UpdateTitleBarAndTools();
        }

        /// <summary>
        /// Linear search on document Name, which holds the uppercased POB name. The first match
        /// wins, and null is returned when no document has that name.
        /// </summary>
        internal string FindKeyByName(string name) {
            foreach (KeyValuePair<string, AMLEditorDocument> pair in this.documents) {
                if (pair.Value.Name == name) {
                    return pair.Key;
                }
            }
            return null;
        }

        /// <summary>
        /// Every change to the edited flag goes through here, so the title's "*" and the Save
        /// button stay in step with it.
        /// </summary>
        public void Edited(bool state) {
            this.edited = state;
            UpdateTitleBarAndTools();
        }

        /// <summary>
        /// Computes every tool state from the shared flags and compile results, and is called after
        /// almost every change. Title example: file "C:\p.aml" with unsaved edits gives "AML IDE -
        /// C:\p.aml*".
        /// </summary>
        private void UpdateTitleBarAndTools() {
            this.Text = "AML IDE - " + (projectFileName.Length == 0 ? "Untitled" : projectFileName) + (edited ? "*" : String.Empty);
            // Save needs a file name and unsaved edits; a project without a file name has to use
            // Save As.
            this.UTM.Tools["Save"].SharedProps.Enabled = projectFileName.Length > 0 && edited;

            // Are there any POB's in the project?
            bool hasPOBs = project != null && project.POBs.Nodes.Count > 0;

            bool hasErrors = false;
            bool mainCompiled = false;
            // Stops at the first document with errors. mainCompiled becomes true only when a
            // document named "MAIN" compiled with no errors and came before any failing document;
            // when errors exist, the conditions that use it are false anyway.
            foreach (KeyValuePair<string, AMLEditorDocument> pair in this.documents) {
                if (pair.Value.CompileResult.Errors.Count > 0) {
                    hasErrors = true;
                    break;
                } else if(pair.Value.Name == "MAIN") {
                    mainCompiled = true;
                }
            }

            // Defaults to true, which disables Run On-The-Fly unless the selected tab's document
            // compiled without a data region.
            bool hasDataRegion = true;
            if (hasPOBs && this.editTS.SelectedTab != null) {
                String key = FindKeyByName(this.editTS.SelectedTab.Text);
                if (key != null) {
                    hasDataRegion = this.documents[key].CompileResult.HasDataRegion;
                }
            }

            bool uploadOnRun = (this.UTM.Tools["Upload on Run"] as StateButtonTool).Checked;

            this.UTM.Tools["Upload POBs"].SharedProps.Enabled = (this.connected & hasPOBs & !hasErrors);
            // Requires a connection and no active debug session. With Upload on Run checked, MAIN
            // must compile and no document may have errors, because everything is uploaded first.
            // When unchecked, MAIN.POB must already be on the controller. Example: connected, not
            // debugging, box unchecked, listing has MAIN.POB gives true.
            bool runDebug = this.connected & !debugMode & (uploadOnRun ? mainCompiled & hasPOBs & !hasErrors : this.hasMain );
            this.UTM.Tools["Run MAIN"].SharedProps.Enabled = runDebug;
            this.UTM.Tools["Debug"].SharedProps.Enabled = runDebug;
            // runDebug is false whenever debugMode is true, so this equals debugMode: Step and
            // Continue are enabled only during a debug session.
            bool debug = !runDebug && this.debugMode;
            this.UTM.Tools["Step"].SharedProps.Enabled = debug;
            this.UTM.Tools["Continue"].SharedProps.Enabled = debug;
            this.UTM.Tools["Stop"].SharedProps.Enabled = this.connected;
            // On-the-fly runs need a connection, no debug session, error-free POBs and a selected
            // document without a data region.
            bool runOnTheFly = (this.connected && !debugMode) & hasPOBs & !hasErrors & !hasDataRegion;
            this.UTM.Tools["Run On-The-Fly"].SharedProps.Enabled = runOnTheFly;

            Log.D(LOG_TAG, String.Format("runDebug:{0}, debug:{1}, runOnTheFly:{2}", runDebug, debug, runOnTheFly));
        }

        /// <summary>
        /// Runs on the UI thread through context.Post. The status array and event must exist before
        /// commThread starts, because Run and the CommandProcess handler use both. Example:
        /// controller.Axes of 6 gives slots 0 through 6.
        /// </summary>
        internal void Connected() {
            this.connected = true;
            // The Files pane caption shows the connected port in place of "Not connected.".
            this.UDM.ControlPanes[this.POBPanel].Text = this.controller.Port;
            UpdatePOBList();
            UpdateTitleBarAndTools();

            if(opCodeWin != null) {
                opCodeWin.Connected(this.controller);
            }
            if(watchWin != null) {
                watchWin.Connected(this.controller);
            }

            this.pobStatusAxes = new POBSTATUS?[this.controller.Axes + 1];
            this.pobStatusReceivedEvent = new AutoResetEvent(false);
            this.commThread = new AmThread(new ThreadStart(Run));
            // Run expects the wait call to report this event, the only one registered, as
            // POB_STATUS_RECEIVED_EVENT_FIRED.
            this.commThread.AddEventWait(this.pobStatusReceivedEvent);
            this.commThread.Start();
        }

        /// <summary>
        /// Rebuilds the Files list from the controller's directory. It also sets hasMain by an
        /// uppercase name compare, so "main.pob" on the controller counts as MAIN.POB.
        /// </summary>
        internal void UpdatePOBList() {
            this.POBList.Items.Clear();
            FSDIR[] files = this.controller.FSDirectory();
            this.hasMain = false;
            if (files != null) {
                foreach (FSDIR file in files) {
                    // Columns are the uppercased name, size in bytes, and local time as a
                    // two-digit year, month and day followed by 12-hour hours and minutes with a
                    // one-letter AM/PM designator.
                    this.POBList.Items.Add(new ListViewItem(new string[] { file.FileName.ToUpper(), file.LengthInBytes.ToString(), file.Stamp.ToLocalTime().ToString("yyMMdd hhmmt") }));
                    if (file.FileName.ToUpper() == "MAIN.POB") {
                        this.hasMain = true;
                    }
                }
                // The list is hidden both for an empty listing and when the directory call returns
                // null.
                this.POBList.Visible = files.Length != 0;
            } else {
                this.POBList.Visible = false;
            }

            this.NameCol.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            this.SizeCol.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            this.DateTimeCol.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Returns the UI to its not-connected state and stops the polling thread. Checking
        /// IsExiting avoids stopping the thread twice, and clearing the field lets the next
        /// Connected start a fresh one.
        /// </summary>
        internal void Disconnected() {
            Log.D(LOG_TAG, "Disconnect called.");
            this.connected = false;
            this.UDM.ControlPanes[this.POBPanel].Text = "Not connected.";
            this.POBList.Items.Clear();
            this.UTM.Tools["Upload POBs"].SharedProps.Enabled = false;
            this.POBList.Visible = false;
            this.hasMain = false;
            UpdateTitleBarAndTools();

            if(this.watchWin != null) {
                this.watchWin.Disconnected();
            }
            if(this.opCodeWin != null) {
                this.opCodeWin.Disconnected();
            }
            if(this.commThread != null) {
                Log.D(LOG_TAG, "CommThread.Stop called.");
                if (!this.commThread.IsExiting()) {
                    this.commThread.Stop();
                }

                this.commThread = null;
            }
        }
        #endregion ProtectedCode

        #region EventHandlers
        /// <summary>
        /// Dispatches by category first (recent files, connect ports, on-the-fly runs); every other
        /// tool is dispatched by its key. Project-changing actions ask before unsaved work is
        /// discarded.
        /// </summary>
        private void UTM_ToolClick(object sender, ToolClickEventArgs e) {
            if (e.Tool.SharedProps.Category == "MRU") {
                if (this.edited) {
                    if (UIUtil.getYesNo(this, "Unsaved Work - Continue?", "'" + (this.projectFileName.Length == 0 ? "Untitled" : this.projectFileName) + "' is not saved. Continue without saving?") == System.Windows.Forms.DialogResult.No) {
                        return;
                    }
                }
                String file = e.Tool.SharedProps.Caption;
                if (this.ReloadState(file)) {
                    this.projectFileName = file;
                    this.UpdateTitleBarAndTools();
                }
            } else if (e.Tool.SharedProps.Category == "IDEConnect") {
                // Only starts opening the port; the UI changes later, when ConnectionChanged
                // reports CONNECTED or FAILED.
                this.controller.Open(e.Tool.SharedProps.Caption);
            } else if(e.Tool.SharedProps.Category == "ROTF") {
                // ROTF.
                int val = Convert.ToInt32(e.Tool.Key.Substring(10));

                // The document is found by the selected tab's text, matching the POB name shown in
                // the menu caption.
                String docKey = this.FindKeyByName(this.editTS.SelectedTab.Text);
                AMLEditorDocument doc = this.documents[docKey];
                this.controller.ExecuteOTFPOB(Math.Abs(val), val >= 0, doc.CompileResult.POBasBytes());
            } else {
                switch (e.Tool.Key) {
                    #region New
                    case "New": {
                            if (this.edited) {
                                if (UIUtil.getYesNo(this, "Unsaved Work - Continue?", "'" + (this.projectFileName.Length == 0 ? "Untitled" : this.projectFileName) + "' is not saved. Continue without saving?") == System.Windows.Forms.DialogResult.No) {
                                    return;
                                }
                            }
                            NewProject();
                            break;
                        }
                    #endregion New
                    #region Open
                    case "Open": {
                            if (this.edited) {
                                if (UIUtil.getYesNo(this, "Unsaved Work - Continue?", "'" + (this.projectFileName.Length == 0 ? "Untitled" : this.projectFileName) + "' is not saved. Continue without saving?") == System.Windows.Forms.DialogResult.No) {
                                    return;
                                }
                            }

                            if (this.openProject.ShowDialog() != DialogResult.OK) {
                                break;
                            }

                            if (this.ReloadState(this.openProject.FileName)) {
                                this.projectFileName = this.openProject.FileName;
                                this.UpdateTitleBarAndTools();
                            }
                            break;
                        }
                    #endregion Open
                    #region Save
                    case "Save": {
                            // Edited(false) runs only when the save succeeds; a failed save keeps
                            // the "*" and the prompts.
                            if (!this.SaveState(this.projectFileName)) {
                                break;
                            }
                            Edited(false);
                            break;
                        }
                    #endregion Save
                    #region SaveAs
                    case "Save As...": {
                            if (this.saveProject.ShowDialog() != DialogResult.OK) {
                                break;
                            }

                            if (!this.SaveState(this.saveProject.FileName)) {
                                break;
                            }
                            // The new file name is kept only after a successful write, so a failed
                            // Save As keeps the old name.
                            this.projectFileName = this.saveProject.FileName;
                            Edited(false);
                            break;
                        }
                    #endregion SaveAs
                    #region NewPOB
                    case "NewPOB": {
                            // The GUID string becomes the key for the tree node, tab and document.
                            // No tab is opened yet; projectTree_AfterLabelEdit opens it once the
                            // name edit ends.
                            Guid guid = Guid.NewGuid();
                            POBNode n = new POBNode(guid.ToString(), this.project.UniquePOBName);
                            this.project.POBs.Nodes.Add(n);
                            n.BeginEdit();
                            n.BringIntoView();
                            Edited(true);
                            break;
                        }
                    #endregion NewPOB
                    #region DeletePOB
                    // Deletes the POB shown in the selected tab, not the node selected in the
                    // tree.
                    case "DeletePOB": {
                            if(this.editTS.SelectedTab == null) {
                                break;
                            }
                            String guid = this.editTS.SelectedTab.Key;
                            this.editTS.Tabs.Remove(this.editTS.SelectedTab);
                            // When the last tab closes, the editor is detached from its document
                            // and hidden.
                            if(this.editTS.Tabs.Count == 0) {
                                this.codeEditor.AMLEditorDocument = null;
                                this.codeEditor.Visible = false;
                            }

                            this.project.POBs.Nodes.Remove(this.project.POBs.Nodes[guid]);
                            this.documents.Remove(guid);
                            Edited(true);
                            break;
                        }
                    #endregion DeletePOB
                    #region UploadPOBs
                    case "Upload POBs": {
                            this.UploadPOBs();
                            break;
                        }
                    #endregion UploadPOBs
                    #region RunMain
                    case "Run MAIN": {
                            // With Upload on Run checked, all documents are uploaded before the
                            // start command; the upload result is not checked before MAIN is
                            // started.
                            if((this.UTM.Tools["Upload on Run"] as StateButtonTool).Checked) {
                                this.UploadPOBs();
                            }
                            this.controller.POBControl(POBOPERATION.STARTFG, 0, "MAIN");
                            break;
                        }
                    #endregion RunMain
                    #region Stop
                    case "Stop": {
                            this.controller.POBControl(POBOPERATION.STOPALL, -1);
                            break;
                        }
                    #endregion Stop
                    #region DebugMain
                    case "Debug": {
                            if((this.UTM.Tools["Upload on Run"] as StateButtonTool).Checked) {
                                this.UploadPOBs();
                            }
                            this.controller.POBControl(POBOPERATION.DEBUG, 0, "MAIN");
                            break;
                        }
                    #endregion DebugMain
                    #region Step
                    case "Step": {
                            this.controller.POBControl(POBOPERATION.STEP, 0, "MAIN");
                            break;
                        }
                    #endregion Step
                    #region Continue
                    case "Continue": {
                            this.controller.POBControl(POBOPERATION.CONTINUE, 0, "MAIN");
                            break;
                        }
                    #endregion Continue
                    #region Watch
                    case "Watch": {
                            // Created only once and reused until the user closes it, then made
                            // again on the next click. Its first state matches the current
                            // connection.
                            if (this.watchWin == null) {
                                this.watchWin = new Watch();
                                this.watchWin.FormClosed += delegate(object wsender, FormClosedEventArgs we) {
                                    this.watchWin = null;
                                };
                                if (this.connected) {
                                    this.watchWin.Connected(this.controller);
                                } else {
                                    this.watchWin.Disconnected();
                                }
                            }
                            if (!this.watchWin.Visible) {
                                this.watchWin.Show();
                            } else {
                                this.watchWin.Activate();
                            }
                            break;
                        }
                    #endregion Watch
                    #region OpCode
                    case "Opcode": {
                            if(this.opCodeWin == null) {
                                this.opCodeWin = new OpCodeWindow();
                                this.opCodeWin.FormClosed += delegate (object dsender, FormClosedEventArgs de) {
                                    this.opCodeWin = null;
                                };
                                if (this.connected) {
                                    this.opCodeWin.Connected(this.controller);
                                } else {
                                    this.opCodeWin.Disconnected();
                                }
                            }
                            if (!this.opCodeWin.Visible) {
                                this.opCodeWin.Show();
                            } else {
                                this.opCodeWin.Activate();
                            }

                            // Determine the open POB.
                            foreach(string guid in this.documents.Keys) {
                                if (this.project.POBs.Nodes[guid].Selected) {
                                    this.codeEditor.AMLEditorDocument = this.documents[guid];
                                    this.codeEditor.Visible = true;
                                    break;
                                }
                            }

                            break;
                        }
                    #endregion OpCode
                    #region EditCommands
                    case "Cut": {
                            this.codeEditor.Cut();
                            break;
                        }
                    case "Copy": {
                            this.codeEditor.Copy();
                            break;
                        }
                    case "Paste": {
                            this.codeEditor.Paste();
                            break;
                        }
                    case "Undo": {
                            this.codeEditor.Undo();
                            break;
                        }
                    case "Redo": {
                            this.codeEditor.Redo();
                            break;
                        }
                    #endregion EditCommands
                }
            }
        }

        /// <summary>
        /// Uploads every open document as its upper-cased name plus ".POB", so "main" goes up as
        /// "MAIN.POB", the name UpdatePOBList looks for. Uploads run only when POBPrepare returns
        /// false. IP returns true on failure, so the result is true only when POBPrepare and every
        /// upload succeed.
        /// </summary>
        internal bool UploadPOBs() {
            // Starts true; one failed file makes it false, but the loop still uploads the
            // remaining documents.
            bool allLoaded = true;
            // First put the line ups at addr 1 in the table for this POB.
            if (!this.controller.POBPrepare()) {
                foreach (string key in documents.Keys) {
                    AMLEditorDocument edit = documents[key];
                    String name = edit.Name.ToUpper() + ".POB";
                    allLoaded &= !this.controller.UploadPOBFile(name, edit.CompileResult.POBasBytes(), true);
                }
            } else {
                allLoaded = false;
            }

            // The listing is read again so hasMain reflects an uploaded MAIN.POB before the tools
            // are recomputed.
            this.UpdatePOBList();
            this.UpdateTitleBarAndTools();
            return allLoaded;
        }

        /// <summary>
        /// Keeps the tree selection and the editor in step with the selected tab. A null tab means
        /// none is selected, so every POB node is deselected.
        /// </summary>
        private void editTS_SelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e) {
            if (e.Tab == null) {
                // We are closing a document
                foreach (POBNode pobNode in this.project.POBs.Nodes) {
                    pobNode.Selected = false;
                }
                return;
            }

            foreach (String documentKey in documents.Keys) {
                if (documentKey.Equals(e.Tab.Key)) {
                    this.project.POBs.Nodes[documentKey].Selected = true;
                    this.codeEditor.AMLEditorDocument = documents[documentKey];
                    this.codeEditor.Visible = true;
                    return;
                }
            }
            // Every tab key must have an entry in documents; OpenEdit registers the document
            // before it adds the tab.
            throw new Exception();
        }

        private void projectTree_MouseClick(object sender, MouseEventArgs e) {
        }

        /// <summary>
        /// Double-clicking a POB node starts renaming it; clicks on empty space or other nodes do
        /// nothing.
        /// </summary>
        private void projectTree_MouseDoubleClick(object sender, MouseEventArgs e) {
            UltraTreeNode node = this.projectTree.GetNodeFromPoint(e.Location);

            if (node == null) {
                return;
            }

            // A double-clicked POB needs to go into edit mode
            if (node is POBNode) {
                // Edit the node:
                node.BeginEdit();
            }
        }

        /// <summary>
        /// DeletePOB is enabled only when the new selection holds a POB node. Only the first such
        /// node matters: its tab is selected if it is already open.
        /// </summary>
        private void projectTree_AfterSelect(object sender, SelectEventArgs e) {
            this.UTM.Tools["DeletePOB"].SharedProps.Enabled = false;
            foreach (UltraTreeNode node in e.NewSelections) {
                if (node is POBNode) {
                    this.UTM.Tools["DeletePOB"].SharedProps.Enabled = true;

                    // Search the open tabs and select the tab to edit, otherwise ignore.
                    int tab = editTS.Tabs.IndexOf(node.Key);
                    if (tab >= 0) {
                        editTS.SelectedTab = this.editTS.Tabs[tab];
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Names are forced to uppercase, so "main" becomes "MAIN", the name that the Run/Debug
        /// checks and the upload look for. An invalid name is replaced by project.UniquePOBName,
        /// and the user is told after the tab is opened.
        /// </summary>
        private void projectTree_AfterLabelEdit(object sender, NodeEventArgs e) {
            bool forcedName = false;
            string s;
            // Always uppercase.
            s = e.TreeNode.Text = e.TreeNode.Text.ToUpper();
            // Verify that the pob is a fixed qualified name.
            if (this.project.IsInvalidName(s)) {
                e.TreeNode.EndEdit(true);
                s = e.TreeNode.Text = this.project.UniquePOBName;
                forcedName = true;
            }
            e.TreeNode.Selected = true;
            // For a new POB this creates its tab. For an open one it updates the tab text and
            // document name, which FindKeyByName matches on.
            this.OpenEdit(e.TreeNode as POBNode);
            this.Edited(true);

            if (forcedName) {
                UIUtil.Error(this, "Invalid POB name", "The name '" + s + "' is invalid and has been changed.");
            }
        }

        /// <summary>
        /// After the user confirms, shuts down in order: polling thread, child windows, controller
        /// event handlers, then communications and port discovery.
        /// </summary>
        private void IDE_FormClosing(object sender, FormClosingEventArgs e) {
            if (this.edited) {
                if (UIUtil.getYesNo(this, "Unsaved Work - Continue?", "'" + (this.projectFileName.Length == 0 ? "Untitled" : this.projectFileName) + "' is not saved. Close without saving?") == System.Windows.Forms.DialogResult.No) {
                    e.Cancel = true;
                }
            }

            if (e.Cancel) {
                return;
            }

            if (this.commThread != null) {
                Log.D(LOG_TAG, "FC: CommThread.Stop called.");
                if (!this.commThread.IsExiting()) {
                    this.commThread.Stop();
                }

                this.commThread = null;
            }
            if (this.opCodeWin != null) {
                this.opCodeWin.Close();
            }
            if (this.watchWin != null) {
                this.watchWin.Close();
            }
            // Handlers are removed before StopCommunications, so connection events raised while
            // communications stop no longer reach this closing form.
            this.controller.CommandProcess -= this.driveOrController_CommandProcess;
            this.controller.ConnectionChanged -= this.driveOrController_ConnectionChanged;
            this.controller.GlobalDictionaryChanged -= this.driveOrController_GlobalDictionaryChanged;
            this.controller.StopCommunications();
            this.theAgent.Stop();
        }
        #endregion EventHandlers

        /// <summary>
        /// Body of commThread; it loops until the thread is asked to exit. Each pass goes through
        /// every axis: after a short wait it requests fresh status, waits for the reply event, and
        /// ORs the DebugMode of every POB that is not stopped. After a pass, the statuses go to the
        /// opcode window on this thread, and a change in debug state is posted to the UI.
        /// </summary>
        protected void Run() {
            if (this.commThread != null) {
                while (!this.commThread.IsExiting()) {
                    try {
                        // The local value is collected over one full pass and copied to the field
                        // only when it differs.
                        bool debugMode = false;
                        // Inclusive bound: with Axes = 6 the loop polls axes 0 through 6, one per
                        // slot of pobStatusAxes.
                        for (byte pob = 0; pob <= this.controller.Axes; ++pob) {
                            if (this.commThread.IsExiting()) {
                                break;
                            }
                            // Wait briefly for any pending result.
                            int waitResult = this.commThread.WaitForExitOrEventWaits(200);

                            // A status request is sent only when the short wait ran out. If the
                            // event fired instead, no new request is made for this axis.
                            if (waitResult == WAIT_TIMEOUT) {
                                // Ask for updated status.
                                this.pobStatusAxes[pob] = null;
                                var work = new QWI_COMMAND_PROCESS_WITH_PARAM<byte>();
                                work.param = pob;
                                this.controller.SubmitWork(work);
                            }

                            if (this.commThread.IsExiting()) {
                                break;
                            }

                            // Process the result.
                            waitResult = this.commThread.WaitForExitOrEventWaits(Timeout.Infinite);
                            // The null check skips axes whose slot was cleared and not yet filled
                            // by the CommandProcess handler.
                            if (waitResult == POB_STATUS_RECEIVED_EVENT_FIRED && this.pobStatusAxes[pob] != null) {
                                POBSTATUS status = this.pobStatusAxes[pob].Value;
                                foreach (POBSTATE pobState in status.POBState) {
                                    if (pobState.State != PSTATE.STOPPED) {
                                        debugMode |= pobState.DebugMode;
                                    }
                                }
                            }
                        }

                        if (this.commThread.IsExiting()) {
                            break;
                        }

                        if (this.opCodeWin != null) {
                            this.opCodeWin.ProcessPobStatusAxes(this.pobStatusAxes);
                        }
                        
                        // Change the button state if the status has changed.
                        if (this.debugMode != debugMode) {
                            this.debugMode = debugMode;
                            // Only a change is posted, which keeps UI updates off the polling path
                            // when the debug state is steady.
                            this.context.Post(delegate (object state) {
                                this.UpdateTitleBarAndTools();
                            }, null);
                        }
                    } catch (Exception e) {
                        // Not supposed to happen.
                        Log.E(LOG_TAG, string.Empty, e);
                    }
                }
                Log.D(LOG_TAG, "commThread exiting");
            }
        }
    }
}
