/*
 * Main window that connects to one drive or controller at a time, shows its parameters in a grid,
 * and reflects its connection and ping state in the status bar. ConnectTo builds the device object
 * from a type, wires its events to this form and to the Capture helper, and starts the connection;
 * connection events then switch the window between the Unconnected and Connected layouts. Device
 * event handlers change status text, tick image and progress only through setters that post to the
 * SynchronizationContext captured in the constructor, and they post Connected and Unconnected
 * explicitly, so control changes run on the thread that built the form. Grid rows mirror the
 * device's ParameterNames by index: cell data is fetched on request, edits go back through
 * ChangeParameter, and ParamFilterBy hides rows outside the chosen group, axis or mode.
 */
namespace DorroBex
{
    using ZALLETO;
    using DorroBex.ELDENIA;
    using C1.C1Pdf;
    using C1.Win.C1Chart;
    using Infragistics.Shared;
    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.UltraWinGauge;
    using Infragistics.Win.UltraWinGrid;
    using Infragistics.Win.UltraWinStatusBar;
    using Infragistics.Win.UltraWinTabControl;
    using Infragistics.Win.UltraWinToolbars;
    using Infragistics.Win.UltraWinToolTip;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.IO.Ports;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    /// <summary>
    /// Main user interface for DorroBex application
    /// </summary>
    public partial class Main : Form, DriveOrControllerUI
    {
        #region Constants

        /// <summary>
        /// Number of gauge updates per ping request
        /// </summary>
        private const Int32 monitorGaugeUpdatesPerPing = 32;

        private const String AXIS_MASTER = "Master";

        private const String AXIS_PREFIX = "Axis ";

        /// <summary>
        /// Each entry is "label - comma list"; Connected keeps only the text two characters past
        /// the first '-'. For the first entry that gives the eight names IQ through RPM.
        /// </summary>
        private readonly String[] defaultGauges = {
            "Default - IQ,IQAVG,VELF,ADC1,INS,OUTS,TPWR,RPM",
            "Position - TPOS,FPOS,PERR,IQ,TPOSC,FPOSC,INS,OUTS",
            "IO - ADC1,ADC2,INS,OUTS" };
        #endregion Constants

        #region Fields

        /// <summary>
        /// Capture class to handle all the analyze intricacies.
        /// </summary>
        private readonly Capture analyze;

        /// <summary>
        /// These status panels are looked up by key in the constructor, right after
        /// InitializeComponent. Code running outside the UI thread reaches them only through the
        /// posting setters further down.
        /// </summary>
        private readonly UltraStatusPanel connectionStatus;

        /// <summary>
        /// Taken from the tick panel's appearance at construction. Together with defaultForeColor
        /// it is the colour pair that resets the extended status panel.
        /// </summary>
        private readonly Color defaultBackingColor;

        private readonly Color defaultForeColor;

        private readonly UltraStatusPanel enableStatus;

        private readonly UltraStatusPanel faultStatus;

        private readonly UltraStatusPanel lastInfoStatus;

        private readonly UltraStatusPanel onlineStatus;

        private readonly UltraStatusPanel progressStatus;

        private readonly UltraStatusPanel extendedStatus;

        private readonly UltraStatusPanel tickStatus;

        private readonly UltraStatusPanel engineeringModeStatus;

        /// <summary>
        /// The current monitor gauge index
        /// </summary>
        private int monitorGaugeIndex = 0;

        /// <summary>
        /// Operating in current loop mode.
        /// </summary>
        private Boolean inAcc = false;

        /// <summary>
        /// Used as a "defacto" event to indicate if editor has changed dropdown selection.
        /// </summary>
        private string lastFilterKey;

        /// <summary>
        /// The file system watcher for gauge configuration files.
        /// </summary>
        private FileSystemWatcher gaugeFileWatcher = null;

        /// <summary>
        /// The fault update counter
        /// </summary>
        private int faultUpdateCounter = 0;

        /// <summary>
        /// The type of device connected currently.
        /// </summary>
        internal Type connectionType;

        /// <summary>
        /// The port name of the device connected currently.
        /// </summary>
        internal string connectionPort;

        /// <summary>
        /// Controls and components used below. The constructor reads statusBar, analyzeLayoutPanel,
        /// UTM and mainTS immediately after InitializeComponent, so these must exist by then.
        /// </summary>
        private IContainer components;
        private UltraToolbarsManager UTM;
        private UltraToolbarsDockArea _Main_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _Main_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _Main_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _Main_Toolbars_Dock_Area_Bottom;
        private UltraStatusBar statusBar;
        private UltraTabControl mainTS;
        private UltraTabSharedControlsPage mainTS_Shared;
        private UltraTabPageControl blankTabPage;
        private UltraTabPageControl defaultTabPage;
        private TableLayoutPanel defaultLayoutPanel;
        private OpenFileDialog openBIN;
        private OpenFileDialog openPackagedFirmware;
        private UltraGrid paramGrid;
        private UltraDataSource paramDS;
        private ImageList MIL;
        private UltraTabPageControl controlTabPage;
        private TableLayoutPanel controlLayoutPanel;
        private UltraTabPageControl monitorTabPage;
        private UltraTabPageControl analyzeTabPage;
        private UltraTabPageControl diagnoseTabPage;
        private UltraGauge user1;
        private UltraPopupControlContainer upop;
        private TableLayoutPanel analyzeLayoutPanel;
        private C1Chart achart;
        private StatusStrip aStatStrip;
        private ToolStripStatusLabel XYYValues;
        private ToolStripStatusLabel ABValues;
        private ToolStripStatusLabel CaptureStatus;
        private ToolStripDropDownButton CaptureInterval;
        private ToolStripMenuItem capinterval1;
        private ToolStripMenuItem capinterval5;
        private ToolStripMenuItem capinterval10;
        private ToolStripMenuItem capinterval20;
        private ToolStripMenuItem capinterval50;
        private ToolStripMenuItem capinterval2;
        private ToolStripMenuItem capinterval15;
        private ToolStripMenuItem capinterval25;
        private ToolStripMenuItem capinterval100;
        private ToolStripMenuItem capinterval200;
        private ToolStripDropDownButton CaptureDepth;
        private ToolStripMenuItem capd100;
        private ToolStripMenuItem capd250;
        private ToolStripMenuItem capd500;
        private ToolStripMenuItem capd1000;
        private ToolStripMenuItem capd1500;
        private ToolStripMenuItem capd2000;
        private ToolStripMenuItem capd2500;
        private Label leftanalyzelabel;
        private Label rightanalyzelabel;
        private ImageList tickStatusImages;
        private ImageList mainIL;
        private UltraToolTipManager UTTM;
        private TableLayoutPanel monitorLayoutPanel;
        private TableLayoutPanel CapTrigLayoutPanel;
        private Button capButton;
        private Label trigModeLabel;
        private Label TRIG2Label;
        private Label TRIG1Label;
        private Label trigVarLabel;
        private ComboBox trigMode;
        private ComboBox trigVar;
        private TextBox trig1;
        private TextBox trig2;
        private C1PdfDocument PDF;
        private SaveFileDialog savePDF;
        private TextBox faultTB;
        private TableLayoutPanel diagLayoutPanel;
        private SaveFileDialog saveCSV;
        private SaveFileDialog saveCONFIG;
        private OpenFileDialog loadCONFIG;
        private UltraTabPageControl debugPage;
        private OpenFileDialog openPOB;
        private UltraGauge user4;
        private UltraGauge user3;
        private UltraGauge user2;
        private UltraGauge user5;
        private UltraGauge user8;
        private UltraGauge user7;
        private UltraGauge user6;
        private OpenFileDialog openBIT;
        private ComboBox cpanel1;
        private ComboBox cpanel2;
        private ComboBox cpanel3;
        private ComboBox cpanel4;
        private ComboBox ax4;
        private ComboBox ax3;
        private ComboBox ax2;
        private ComboBox ax1;
        private Label trigPosLabel;
        private ComboBox trigP;
        private ComboBox trigax;
        private ToolStripMenuItem capdRT;
        /// <summary>
        /// When non-empty it replaces defaultGauges[0] in Connected. It must have the same "label -
        /// list" shape, because Connected cuts at the first '-'.
        /// </summary>
        private string preloadGauges = String.Empty;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Order matters here. Controls must exist before the panels are looked up, and the context
        /// must be captured before Unconnected posts status changes. InitGrid runs with no device,
        /// so it only strips cell editors and returns.
        /// </summary>
        public Main()
        {
            InitializeComponent();
            // Captured on the thread that builds the form. Every status setter, progress update
            // and posted layout change later runs through this context, so the form must be
            // constructed on the UI thread.
            this.Context = SynchronizationContext.Current;
            this.connectionStatus = this.statusBar.Panels["constat"];
            this.onlineStatus = this.statusBar.Panels["onlinestat"];
            this.tickStatus = this.statusBar.Panels["tickstat"];
            this.faultStatus = this.statusBar.Panels["fltstat"];
            this.enableStatus = this.statusBar.Panels["enastat"];
            this.progressStatus = this.statusBar.Panels["progress"];
            this.lastInfoStatus = this.statusBar.Panels["lastinfo"];
            this.extendedStatus = this.statusBar.Panels["exstat"];
            this.engineeringModeStatus = this.statusBar.Panels["engmode"];
            // The tick panel's colours at start-up are kept as the neutral colours used whenever
            // the extended status is cleared.
            this.defaultBackingColor = this.tickStatus.Appearance.BackColor;
            this.defaultForeColor = this.tickStatus.Appearance.ForeColor;

            // Capture receives the analyze layout panel and this form. AddHandlers later routes
            // the device's stream, capture and dictionary events straight to its handlers.
            this.analyze = new Capture(this.analyzeLayoutPanel, this);
            this.UTM.CreationFilter = new UTMCreationFilter();
            this.mainTS.CreationFilter = new HideTabHeaders();

            // This puts the window in its no-device state before it is shown: the grid has zero
            // rows, the blank tab is selected, and Reconnect and Close are enabled.
            this.Unconnected();
            this.InitGrid();
        }

        #endregion Constructors

        #region Methods

        #region Form Events

        /// <summary>
        /// Load finishes the setup that needs the live toolbar. It subscribes to capture events,
        /// hooks the toolbar's dropdown and value events, disables export until later, sets the
        /// initial parameter group, fades the MONITOR tool images and refreshes the gauges.
        /// </summary>
        private void Main_Load(object _sender, EventArgs _e)
        {
            this.TickStatus = TickStatusColors.CLEAR;
            this.progressStatus.Visible = false;
            this.UpdateEngineeringMode(MainForm.EngineeringMode);

            // Load runs on the UI thread, so the panels are written directly instead of through
            // the posting setters.
            this.connectionStatus.Text = this.onlineStatus.Text = this.faultStatus.Text = this.enableStatus.Text = String.Empty;

            this.analyze.CaptureEvent += this.analyze_CaptureEvent;

            // The chained assignment disables both export tools in one statement.
            this.UTM.Tools["Save As CSV"].SharedProps.Enabled = this.UTM.Tools["Save As PDF"].SharedProps.Enabled = false;
            this.UTM.Tools["Gauge List"].AfterToolCloseup += this.GaugeList_AfterToolCloseup;
            this.UTM.Tools["Axis Selector"].ToolValueChanged += this.AxisSelector_ToolValueChanged;
            this.UTM.BeforeToolbarListDropdown += this.UTM_BeforeToolbarListDropdown;

            (this.UTM.Tools["Load Capture"] as PopupMenuTool).BeforeToolDropdown += this.LoadCapture_BeforeToolDropdown;

            (this.UTM.Tools["Delete Capture"] as PopupMenuTool).BeforeToolDropdown += this.DeleteCapture_BeforeToolDropdown;

            // This sets lastFilterKey. If no device is connected yet, it only changes the grid
            // caption, because ParamFilterBy returns before touching rows.
            this.ParamFilterBy("Motor Parameters");
            foreach (var tool in this.UTM.Tools)
            {
                if (tool.SharedProps.Category.Equals("MONITOR"))
                {
                    // Every tool in the MONITOR category starts with the faded check image from
                    // MIL.
                    tool.SharedProps.AppearancesSmall.Appearance.Image = this.MIL.Images["checks_fade"];
                }
            }
            this.UpdateGauges();
        }

        #endregion Form Events

        #region Information Update and Status Display

        /// <summary>
        /// Gets or sets the connection status.
        /// </summary>
        /// <value>
        /// The connection status.
        /// </value>
        private String ConnectionStatus
        {
            // Write-only. The text is posted, so it can be set from any thread and appears once
            // the UI thread processes the queue, in the order the posts were made.
            set
            {
                this.Context.Post((object state) =>
                {
                    this.connectionStatus.Text = value;
                }, null);
            }
        }

        /// <summary>
        /// Gets or sets the drive's online status text display.
        /// </summary>
        /// <value>
        /// The online status.
        /// </value>
        private String OnlineStatus
        {
            set
            {
                this.Context.Post((object state) =>
                {
                    this.onlineStatus.Text = value;
                }, null);
            }
        }

        /// <summary>
        /// Gets or sets the description of the last information that occurred.
        /// </summary>
        /// <value>
        /// The last information.
        /// </value>
        private String LastInfo
        {
            // Used as the running message line: connection steps, configuration loading, and
            // communication errors.
            set
            {
                this.Context.Post((object state) =>
                {
                    this.lastInfoStatus.Text = value;
                }, null);
            }
        }

        /// <summary>
        /// Gets or sets the fault status.
        /// </summary>
        /// <value>
        /// The fault status.
        /// </value>
        private String FaultStatus
        {
            set
            {
                this.Context.Post((object state) =>
                {
                    this.faultStatus.Text = value;
                }, null);
            }
        }

        /// <summary>
        /// Gets or sets the enable status.
        /// </summary>
        /// <value>
        /// The enable status.
        /// </value>
        private String EnableStatus
        {
            set
            {
                this.Context.Post((object state) =>
                {
                    this.enableStatus.Text = value;
                }, null);
            }
        }

        /// <summary>
        /// Sets the extended status.
        /// </summary>
        /// <param name="fore">The foreground color.</param>
        /// <param name="back">The background color.</param>
        /// <param name="text">The text.</param>
        private void SetExtendedStatus(Color fore, Color back, String text)
        {
            // All three appearance values change inside one posted callback, so the panel never
            // shows new text with old colours.
            this.Context.Post((object state) =>
            {
                this.extendedStatus.Appearance.BackColor = back;
                this.extendedStatus.Appearance.ForeColor = fore;
                this.extendedStatus.Text = text;
            }, null);
        }

        /// <summary>
        /// Gets or sets the status bar Running Indicator.
        /// </summary>
        /// <value>
        /// The status of the tick.
        /// </value>
        private TickStatusColors TickStatus
        {
            // The current state is recovered from the Tag that the setter stamps on the displayed
            // image. CLEAR is returned when the form is disposed, when no image is shown, or when
            // the image carries no TickStatusColors tag.
            get
            {
                if (this.IsDisposed)
                {
                    return TickStatusColors.CLEAR;
                }
                var image = this.tickStatus.Appearance.Image as Image;
                if (image == null)
                {
                    return TickStatusColors.CLEAR;
                }
                if (image.Tag is TickStatusColors)
                {
                    return (TickStatusColors)image.Tag;
                }
                return TickStatusColors.CLEAR;
            }
            set
            {
                // The image is looked up by the enum name, for example "GREEN_ON". If the image
                // list has no such key, the panel image becomes null and the getter then reports
                // CLEAR.
                this.Context.Post((object state) =>
                {
                    var image = this.tickStatusImages.Images[value.ToString()];
                    if (image != null)
                    {
                        image.Tag = value;
                    }
                    this.tickStatus.Appearance.Image = image;
                }, null);
            }
        }
        #endregion Information Update and Status Display

        #region Properties

        /// <summary>
        /// Gets the synchronization context.
        /// </summary>
        /// <value>
        /// The context used.
        /// </value>
        public SynchronizationContext Context { get; }

        /// <summary>
        /// The dictionary of current connected drive or controller.
        /// </summary>
        /// <value>
        /// The dictionary.
        /// </value>
        public Dictionary<String, PARAM> Dictionary { get => this.DriveOrController.Dictionary; }
        #endregion Properties

        #region Delegates and Event Handlers

        /// <summary>
        /// The type must have a parameterless constructor and implement IALLNET, because the
        /// instance is cast with "as". Reconnect and Close stay disabled until Unconnected or
        /// Connected enables them again.
        /// </summary>
        public void ConnectTo(Type type, String port)
        {
            this.connectionType = type;
            this.connectionPort = port;
            this.UTM.Tools["Reconnect"].SharedProps.Enabled = this.UTM.Tools["Close"].SharedProps.Enabled = false;
            if (this.DriveOrController != null)
            {
                // The old device's handlers are detached before it is stopped, so its final events
                // do not reach this form after the switch.
                this.RemoveHandlers();
                this.DriveOrController.StopCommunications();
                this.Unconnected();
                // Pumps the message queue so the resets posted by Unconnected run before the new
                // device starts raising events.
                Application.DoEvents();
            }
            this.DriveOrController = Activator.CreateInstance(type) as IALLNET;
            // Handlers are attached before Connect, so the first CONNECTING and progress events
            // are not missed.
            this.AddHandlers();
            this.DriveOrController.Connect(port);
        }

        /// <summary>
        /// Gets the current connected drive or controller.
        /// </summary>
        /// <value>
        /// The connected device.
        /// </value>
        public IALLNET DriveOrController { get; private set; }

        /// <summary>
        /// Mirror of AddHandlers. It needs DriveOrController to still reference the device being
        /// detached, and it also stops gauge file monitoring and the engineering mode subscription.
        /// </summary>
        internal void RemoveHandlers()
        {
            this.DriveOrController.ConnectionChanged -= this.DriveOrController_ConnectionChanged;
            this.DriveOrController.PingStatusUpdate -= this.DriveOrController_PingStatusUpdate;
            this.DriveOrController.ExtendedPingStatusUpdate -= this.DriveOrController_ExtendedPingStatusUpdate;
            this.DriveOrController.ParameterChanged -= this.DriveOrController_ParameterChanged;
            this.DriveOrController.FirmwareStatus -= this.DriveOrController_FirmwareStatus;
            this.DriveOrController.UPOBStatus -= this.DriveOrController_UPOBStatus;
            this.DriveOrController.StreamDataReceived -= this.analyze._StreamDataReceived;
            this.DriveOrController.CaptureProgress -= this.analyze._CaptureProgress;
            this.DriveOrController.CaptureComplete -= this.analyze._CaptureComplete;
            this.DriveOrController.DictionaryChanged -= this.analyze._DictionaryChanged;
            this.RemoveGaugeFileMonitoring();
            MainForm.EngineeringModeChanged -= this.MainForm_EngineeringModeChanged;
        }

        /// <summary>
        /// The engineering mode display is synced first and gauge file monitoring started. Then
        /// status, firmware, UPOB and parameter events go to this form, and stream, capture and
        /// dictionary events go to the Capture helper.
        /// </summary>
        internal void AddHandlers()
        {
            MainForm.EngineeringModeChanged += this.MainForm_EngineeringModeChanged;
            this.UpdateEngineeringMode(MainForm.EngineeringMode);

            this.AddGaugeFileMonitoring();

            this.DriveOrController.ConnectionChanged += this.DriveOrController_ConnectionChanged;
            this.DriveOrController.PingStatusUpdate += this.DriveOrController_PingStatusUpdate;
            this.DriveOrController.FirmwareStatus += this.DriveOrController_FirmwareStatus;
            this.DriveOrController.UPOBStatus += this.DriveOrController_UPOBStatus;
            this.DriveOrController.ParameterChanged += this.DriveOrController_ParameterChanged;
            this.DriveOrController.ExtendedPingStatusUpdate += this.DriveOrController_ExtendedPingStatusUpdate;
            this.DriveOrController.StreamDataReceived += this.analyze._StreamDataReceived;
            this.DriveOrController.CaptureProgress += this.analyze._CaptureProgress;
            this.DriveOrController.CaptureComplete += this.analyze._CaptureComplete;
            this.DriveOrController.DictionaryChanged += this.analyze._DictionaryChanged;
        }
        #endregion Delegates and Event Handlers
        public async Task<Object> ValueForAsync(string parameter)
        {
            // The blocking device read runs on a thread-pool thread, so the caller's thread can
            // continue until the value arrives.
            return await Task.Run(() => this.DriveOrController.ValueFor(parameter));
        }
        public async Task<Object[]> ValuesForAsync(string[] parameters)
        {
            return await Task.Run(() => this.DriveOrController.ValuesFor(parameters));
        }

        public void SubmitWork(QWI work)
        {
            this.DriveOrController.SubmitWork(work);
        }
        #region Grid

        /// <summary>
        /// Cell editors are stripped from every row before anything else. Then, for a connected
        /// device, each parameter with an AltType and a non-null list of enumerated values gets its
        /// own dropdown combo. Row N is assumed to be ParameterNames[N], so the data source row
        /// count must already match.
        /// </summary>
        private void InitGrid()
        {
            this.paramGrid.DisplayLayout.Override.CellAppearance.TextTrimming = TextTrimming.EllipsisCharacter;

            // For most of the time program is in disconnected state, clean up paramGrid so that it doesn't take time to initialize.
            foreach (var row in this.paramGrid.DisplayLayout.Rows)
            {
                foreach (var cell in row.Cells)
                {
                    cell.Editor = null;
                    cell.EditorComponent = null;
                }
            }
            if (this.DriveOrController == null)
            {
                return;
            }
            // The dictionary entry and the grid row are both reached through the same index into
            // ParameterNames.
            for (var rowIter = 0; rowIter < this.DriveOrController.ParameterNames.Count; rowIter++)
            {
                var param = this.DriveOrController.Dictionary[this.DriveOrController.ParameterNames[rowIter]];
                var row = this.paramGrid.DisplayLayout.Rows[rowIter];
                if (param.AltType == ALTTYPE._NONE)
                {
                    continue;
                }
                var list = this.DriveOrController.EnumeratedValues(param.Name);
                if (list == null)
                {
                    continue;
                }
                // Each enumerated parameter gets a separate combo instance, so UpdateDmIfExist can
                // later replace the items of one row without affecting others.
                var combo = new UltraComboEditor();
                combo.DropDownButtonDisplayStyle = ButtonDisplayStyle.Always;
                row.Cells["Value"].EditorComponent = combo;
                row.Cells["Value"].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;

                foreach (var val in list)
                {
                    combo.Items.Add(val);
                }
            }
            // Runs after the combos exist, because it rewrites the DM rows' item lists in place.
            this.UpdateDmIfExist();
        }

        /// <summary>
        /// Updates DM parameter value list per axis.
        /// </summary>
        private void UpdateDmIfExist()
        {
            // Axes are numbered from 1. For each axis that has both "DM@n" and "PENCT@n", the DM
            // dropdown is rebuilt from the PENCT value. Example: PENCT@1 = "QUADRATURE" leaves
            // DM@1 offering VF, BLH, BLE and BLE_NH, while "RESOLVER" gives VF and BLR.
            for (var axisIter = 1; axisIter <= this.DriveOrController.Axes; axisIter++)
            {
                // Check DM exist first.
                var dmWithAxis = String.Format(CultureInfo.InvariantCulture, "DM@{0}", axisIter);
                var indexForDm = this.DriveOrController.ParameterNames.FindIndex(
                    delegate (string paramName)
                 {
                     return string.CompareOrdinal(paramName, dmWithAxis) == 0;
                 });

                if (indexForDm <= -1)
                {
                    continue;
                }
                // PENCT must be available in dictionary.
                var penctWithAxis = String.Format(CultureInfo.InvariantCulture, "PENCT@{0}", axisIter);
                if (!this.DriveOrController.ParameterNames.Contains(penctWithAxis))
                {
                    continue;
                }
                // This is a synchronous device read. With "as", a value that is not a string
                // becomes null, and the DM list then keeps only VF.
                var pencStr = this.DriveOrController.ValueFor(penctWithAxis) as String;

                var param = this.DriveOrController.Dictionary[this.DriveOrController.ParameterNames[indexForDm]];
                var row = this.paramGrid.DisplayLayout.Rows[indexForDm];
                // These two checks are the same conditions under which InitGrid attached a combo
                // to this row. Without them the cast below would return null.
                if (param.AltType == ALTTYPE._NONE)
                {
                    continue;
                }
                if (this.DriveOrController.EnumeratedValues(param.Name) == null)
                {
                    continue;
                }

                var combo = row.Cells["Value"].EditorComponent as UltraComboEditor;
                // The item list is cleared before VF is added, so repeated calls do not pile up
                // duplicate entries.
                combo.Items.Clear();
                // Always add VF.
                combo.Items.Add("VF");

                if (pencStr == null)
                {
                    continue;
                }
                switch (pencStr)
                {
                    case "QUADRATURE":
                        combo.Items.Add("BLH");
                        combo.Items.Add("BLE");
                        combo.Items.Add("BLE_NH");
                        break;

                    case "SIN/COS":
                        combo.Items.Add("BLE");
                        break;

                    case "ENDAT":
                        combo.Items.Add("BLE");
                        break;

                    case "RESOLVER":
                        combo.Items.Add("BLR");
                        break;

                    case "HIPERFACE_DSL":
                        combo.Items.Add("BLE");
                        break;

                    // Any other feedback type leaves DM with VF as its only choice.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Grid rows are the device's ParameterNames, in order; each cell comes from the
        /// parameter data helpers.
        /// </summary>
        private void paramDS_CellDataRequested(object sender, CellDataRequestedEventArgs e)
        {
            // The data source requests each cell lazily. The row index selects the parameter, and
            // any column key not listed leaves e.Data unset.
            var name = this.DriveOrController.ParameterNames[e.Row.Index];
            switch (e.Column.Key)
            {
                case "Parameter": e.Data = this.ParameterNameOf(name); break;
                case "Category": e.Data = this.CategoryOf(name); break;
                case "Value": e.Data = this.ValueOf(name); break;
                case "Units": e.Data = this.UnitsOf(name); break;
                case "Description": e.Data = this.DescriptionOf(name); break;
                case "Axis": e.Data = this.AxisNameOf(name); break;
            }
        }

        /// <summary>
        /// An edited value is written to the device, which reports the value it holds back
        /// through ParameterChanged. With Auto Capture checked, a capture follows.
        /// </summary>
        private void paramDS_CellDataUpdating(object sender, CellDataUpdatingEventArgs e)
        {
            if (e.Column.Key != "Value")
            {
                return;
            }
            // The new value is passed as the editor delivered it, without conversion. Only edits
            // in the Value column reach the device.
            this.DriveOrController.ChangeParameter(this.DriveOrController.ParameterNames[e.Row.Index], e.NewValue);
            // The capture starts right after ChangeParameter returns, so it records the response
            // to the new value.
            if ((this.UTM.Tools["Auto Capture"] as StateButtonTool).Checked)
            {
                this.analyze.DoCapture();
            }
        }

        private void paramGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
        }

        private void paramGrid_CellChange(object sender, CellEventArgs e)
        {
        }

        private void paramGrid_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void paramGrid_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Shows only the rows of the parameter group whose tool key is given (null keeps the
        /// last group): rows of the group's categories, on a controller only those of the axis
        /// chosen in the Axis Selector, and HIDEUI parameters only in engineering mode.
        /// </summary>
        private void ParamFilterBy(string key)
        {
            // Passing null reapplies the last group under the current axis and engineering mode.
            // The caption is updated even when no device is connected.
            this.lastFilterKey = key ?? this.lastFilterKey;
            this.paramGrid.DisplayLayout.Bands[0].Header.Caption = this.lastFilterKey;
            if (this.DriveOrController == null)
            {
                return;
            }
            // The key must be one of the paramGroups keys, or the dictionary lookup throws
            // KeyNotFoundException.
            var categories = paramGroups[this.lastFilterKey];
            // When nothing is selected, axis is null. On a controller this hides every row whose
            // axis name is not null.
            var axis = (this.UTM.Tools["Axis Selector"] as ComboBoxTool).SelectedItem?.ToString();
            foreach (var row in this.paramGrid.DisplayLayout.Rows)
            {
                var name = this.DriveOrController.ParameterNames[row.Index];
                var param = this.DriveOrController.Dictionary[name];
                // A row is hidden if any of the three tests holds. Example: on a drive, a MOTOR
                // parameter under "Motor Parameters" is shown, but the same parameter flagged
                // HIDEUI is hidden until engineering mode is on.
                row.Hidden = !categories.Contains(param.Category)
                    || (this.DriveOrController.IsController && this.AxisNameOf(name) != axis)
                    || ((param.PFlags & PFLAGS.HIDEUI) == PFLAGS.HIDEUI && !MainForm.EngineeringMode);
            }
        }

        /// <summary>
        /// The categories each parameter group tool shows.
        /// </summary>
        private static readonly Dictionary<string, CATEGORY[]> paramGroups = new Dictionary<string, CATEGORY[]>
        {
            { "Motor Parameters", new[] { CATEGORY.MOTOR } },
            { "Current Loop", new[] { CATEGORY.CILOOP } },
            { "Configuration", new[] { CATEGORY.CONFIG, CATEGORY.PLAT, CATEGORY.STAT, CATEGORY.FEEDM, CATEGORY.FEEDE, CATEGORY.UART, CATEGORY.OS, CATEGORY.DEBUG, CATEGORY.NOSAVEDCF, CATEGORY.CAPTURE } },
            { "Velocity Loop", new[] { CATEGORY.CVLOOP } },
            { "Position Loop", new[] { CATEGORY.CPLOOP } },
            { "Command", new[] { CATEGORY.TGEN, CATEGORY.CMD } },
            { "IO", new[] { CATEGORY.IO } },
            { "Aux PID", new[] { CATEGORY.AUXPID } },
        };

        /// <summary>
        /// Writes the configuration file (*.dcf): one "NAME=VALUE" line for each writable,
        /// non-secure parameter (ParameterNames holds no others) that belongs in a DCF, which
        /// leaves out NOSAVEDCF and the CMD command triggers.
        /// </summary>
        private void SaveConfiguration(Stream fs)
        {
            // The writer is flushed but not disposed, so the caller's stream stays open and is
            // still owned by the caller.
            var writer = new StreamWriter(fs);
            foreach (var name in this.DriveOrController.ParameterNames)
            {
                if (this.DriveOrController.Dictionary[name].Category != CATEGORY.NOSAVEDCF && this.DriveOrController.Dictionary[name].Category != CATEGORY.CMD)
                {
                    // Values are formatted with the invariant culture, so 1.5 is written as "1.5"
                    // in any locale. LoadConfiguration can then pass the text back unchanged.
                    writer.WriteLine(name + "=" + Convert.ToString(this.DriveOrController.ParameterValues[name], CultureInfo.InvariantCulture));
                }
            }
            writer.Flush();
        }

        /// <summary>
        /// Reads a configuration file written by SaveConfiguration and writes each value the
        /// device knows, showing progress while it runs.
        /// </summary>
        private void LoadConfiguration(Stream fs, string fileName)
        {
            // Both CRLF and LF line endings are accepted, and blank lines are dropped before the
            // loop, so they do not count toward progress.
            var lines = new StreamReader(fs).ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            this.Cursor = Cursors.WaitCursor;
            this.LastInfo = "Loading " + Path.GetFileName(fileName) + "...";
            for (var i = 0; i < lines.Length; i++)
            {
                // The split is at the first '=', so the value may itself contain '='. Example:
                // "NAME=1.5" sends "1.5" to NAME. Lines with no '=', lines starting with '=', and
                // names the device lacks are skipped but still advance the progress bar.
                var eq = lines[i].IndexOf('=');
                if (eq > 0 && this.DriveOrController.ParameterNames.Contains(lines[i].Substring(0, eq)))
                {
                    this.DriveOrController.ChangeParameter(lines[i].Substring(0, eq), lines[i].Substring(eq + 1));
                }
                // Progress counts lines processed, from 1 to lines.Length, so the bar is full
                // after the last line.
                this.UpdateProgressBar(i + 1, lines.Length);
            }
            this.HideProgressBar();
            this.LastInfo = "Loaded " + Path.GetFileName(fileName);
        }
        #endregion Grid

        #region Connection State

        /// <summary>
        /// The window without a device: no rows, cleared status, the blank page. Reconnect and
        /// Close are offered again.
        /// </summary>
        private void Unconnected()
        {
            // Setting the row count to zero clears the grid, so no cell requests reach a missing
            // device. This touches controls directly, so callers outside the UI thread must post
            // it, as the device handlers do.
            this.paramDS.Rows.SetCount(0);
            this.ConnectionStatus = this.EnableStatus = this.FaultStatus = String.Empty;
            this.TickStatus = TickStatusColors.CLEAR;
            this.SetExtendedStatus(this.defaultForeColor, this.defaultBackingColor, String.Empty);
            this.connectionStatus.Appearance.Image = null;
            this.mainTS.SelectedTab = this.mainTS.Tabs["blank"];
            this.UTM.Tools["Reconnect"].SharedProps.Enabled = this.UTM.Tools["Close"].SharedProps.Enabled = true;
        }

        /// <summary>
        /// The window for the connected device: one grid row per parameter, the axis choice, the
        /// tools the device offers, the preloaded gauges and the selected ribbon tab's page.
        /// </summary>
        private void Connected()
        {
            // The row count must be set before InitGrid, because InitGrid addresses rows by
            // parameter index.
            this.paramDS.Rows.SetCount(this.DriveOrController.ParameterNames.Count);
            this.InitGrid();
            var axisSelector = this.UTM.Tools["Axis Selector"] as ComboBoxTool;
            axisSelector.SharedProps.Enabled = this.DriveOrController.IsController;
            // Index 1 is selected on a controller. On a drive, -1 clears the selection and the
            // selector stays disabled.
            axisSelector.SelectedIndex = this.DriveOrController.IsController ? 1 : -1;
            this.UTM.Tools["Reconnect"].SharedProps.Enabled = this.UTM.Tools["Close"].SharedProps.Enabled = true;
            // UPOB is offered only when DriveInfo is present and reports HasUPOB.
            this.UTM.Tools["UPOB"].SharedProps.Enabled = this.DriveOrController.DriveInfo.HasValue && this.DriveOrController.DriveInfo.Value.HasUPOB;
            this.ConnectionStatus = this.DriveOrController.Port;
            this.connectionStatus.Appearance.Image = this.mainIL.Images["COM_CONNECTION"];
            var gauges = this.preloadGauges.Length > 0 ? this.preloadGauges : this.defaultGauges[0];
            // For the default entry, "Default - IQ,..." has '-' at index 8, so the substring
            // starts at index 10 with "IQ". The split then yields eight gauge names.
            this.SetGauges(gauges.Substring(gauges.IndexOf("-") + 2).Split(','));
            // Called directly with a null event argument so the axis chosen above takes effect
            // immediately.
            this.AxisSelector_ToolValueChanged(axisSelector, null);
            this.SelectTSTab();
        }

        /// <summary>
        /// Shows the progress panel with the given progress; may be called from any thread.
        /// </summary>
        private void UpdateProgressBar(int progress, int maximum)
        {
            this.Context.Post((object state) =>
            {
                this.progressStatus.Visible = true;
                this.progressStatus.ProgressBarInfo.Maximum = maximum;
                // Progress is clamped to the maximum, so 120 of 100 shows a full bar instead of
                // throwing.
                this.progressStatus.ProgressBarInfo.Value = Math.Min(progress, maximum);
            }, null);
        }

        private void HideProgressBar()
        {
            this.Context.Post((object state) =>
            {
                this.progressStatus.Visible = false;
            }, null);
        }

        #endregion Connection State
        #region ZALLETO Delegates

        /// <summary>
        /// Handles a change of the connection state of the drive or controller and
        /// updates the status display and progress accordingly.
        /// </summary>
        /// <param name="_driveOrController">The drive or controller.</param>
        /// <param name="_status">The connection status.</param>
        /// <param name="_progress">The progress.</param>
        /// <param name="_maximum">The maximum.</param>
        /// <param name="_obj">The object.</param>
        private void DriveOrController_ConnectionChanged(IALLNET _driveOrController, CONNECTSTATUS _status, Int32 _progress, Int32 _maximum, Object _obj)
        {
            // Events arriving after the form is disposed are ignored. Every later UI change goes
            // through a posted callback or a posting setter.
            if (this.IsDisposed)
            {
                return;
            }
            var driveInfo = _driveOrController.DriveInfo;
            switch (_status)
            {
                case CONNECTSTATUS.CONNECTING:
                    this.LastInfo = "Connecting...";
                    this.EnableStatus = this.FaultStatus = String.Empty;
                    this.TickStatus = TickStatusColors.CLEAR;
                    break;

                case CONNECTSTATUS.DICTIONARYREAD:
                    this.LastInfo = "Reading dictionary...";
                    this.UpdateProgressBar(_progress, _maximum);
                    break;

                case CONNECTSTATUS.PARAMETERREAD:
                    this.LastInfo = "Reading parameters...";
                    this.UpdateProgressBar(_progress, _maximum);
                    break;

                case CONNECTSTATUS.CONNECTED:
                    // Connected is queued before the progress bar is hidden and LastInfo is set,
                    // and the posts run in that order.
                    this.Context.Post((object state) =>
                    {
                        this.Connected();
                    }, null);
                    this.HideProgressBar();
                    if (driveInfo.HasValue)
                    {
                        var di = driveInfo.Value;
                        String b = di.BuildVersion;
                        // For builds containing "FWCI::" or "PID::", only the text after the first
                        // ']' is kept, trimmed, with a leading space. For example, "[PID::A] B"
                        // becomes " B". With no ']', IndexOf returns -1, so the whole string is
                        // kept.
                        if (b.Contains("FWCI::") || b.Contains("PID::"))
                        {
                            b = " " + b.Substring(b.IndexOf("]") + 1).Trim();
                        }
                        this.LastInfo = "Connected to " + di.Name + "  [FW: " + b + "]";
                    }
                    else
                    {
                        this.LastInfo = "Connected";
                    }
                    break;

                case CONNECTSTATUS.DISCONNECTED:
                    this.Context.Post((object state) =>
                    {
                        this.Unconnected();
                    }, null);
                    this.LastInfo = "Disconnected";
                    // Both DISCONNECTED and FAILED clear inAcc and queue Unconnected. FAILED also
                    // hides the progress bar, since it can occur mid-read.
                    this.inAcc = false;
                    break;

                case CONNECTSTATUS.FAILED:
                    this.HideProgressBar();
                    this.Context.Post((object state) =>
                    {
                        this.Unconnected();
                    }, null);
                    this.LastInfo = "Failed to connect";
                    this.inAcc = false;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Called once per device ping. DISCONNECTED resets the window. OK updates enable, fault
        /// and tick state from the drive status and then refreshes the gauges for the selected tab.
        /// REPEATFAILURE and FAILED change only the texts and the extended panel.
        /// </summary>
        private void DriveOrController_PingStatusUpdate(IALLNET dcon, PINGSTATUS pingstatus, STATUS drivestatus)
        {
            if (this.IsDisposed)
            {
                return;
            }
            switch (pingstatus)
            {
                case PINGSTATUS.DISCONNECTED:
                    this.OnlineStatus = "OFFLINE";
                    this.EnableStatus = this.FaultStatus = String.Empty;
                    this.Context.Post((object state) =>
                    {
                        this.Unconnected();
                    }, null);
                    this.SetExtendedStatus(this.defaultForeColor, this.defaultBackingColor, String.Empty);
                    break;

                case PINGSTATUS.OK:
                    this.OnlineStatus = "ONLINE";
                    switch (drivestatus)
                    {
                        case STATUS.ERROR:
                            // An error status shows "NO COMM", clears the enable and fault text,
                            // and sets a solid red tick.
                            this.OnlineStatus = "NO COMM";
                            this.LastInfo = this.EnableStatus = this.FaultStatus = String.Empty;
                            this.TickStatus =
                                 TickStatusColors.RED;
                            this.Context.Post((object state) =>
                            {
                                this.zeroDefaultGauges();
                            }, null);
                            this.SetExtendedStatus(this.defaultForeColor, this.defaultBackingColor, String.Empty);
                            // This return skips the gauge refresh at the end of the OK branch.
                            // Only the default gauges are zeroed.
                            return;

                        case STATUS.ENABLED:
                            if (dcon.IsController)
                            {
                                this.EnableStatus = this.FaultStatus = String.Empty;
                            }
                            else
                            {
                                this.EnableStatus = "ENA";
                                this.FaultStatus = "OK";
                            }
                            this.TickStatus = TickStatusColors.GREEN_ON;
                            break;

                        case STATUS.DISABLED:
                            if (dcon.IsController)
                            {
                                this.EnableStatus = this.FaultStatus = String.Empty;
                            }
                            else
                            {
                                this.EnableStatus = "DIS";
                                this.FaultStatus = "OK";
                            }
                            // Each DISABLED ping flips between GREEN_OFF and GREEN_ON, so the tick
                            // blinks. The getter reads the image currently shown, not any value
                            // still waiting in the queue.
                            this.TickStatus = this.TickStatus == TickStatusColors.GREEN_OFF ? TickStatusColors.GREEN_ON : TickStatusColors.GREEN_OFF;
                            break;

                        case STATUS.FAULTED:
                            if (dcon.IsController)
                            {
                                this.EnableStatus = this.FaultStatus = String.Empty;
                            }
                            else
                            {
                                this.EnableStatus = "DIS";
                                this.FaultStatus = "FLT";
                            }
                            this.TickStatus = TickStatusColors.RED;
                            break;

                        case STATUS.MULTIAXIS:
                        {
                            // A drive that reports MULTIAXIS gets cleared texts and a red tick,
                            // and no per-axis summary is built.
                            if (!dcon.IsController)
                            {
                                this.EnableStatus = this.FaultStatus = String.Empty;
                                this.TickStatus = TickStatusColors.RED;
                                break;
                            }

                            // Axis numbers are appended without separators. Example: with three
                            // axes, 1 enabled and 3 faulted, this gives "EN:1" and "FLT:3" with a
                            // red tick. With none enabled or faulted it gives "ALLDIS" and "ALLOK"
                            // with a blinking green tick.
                            var en = "EN:";
                            var fl = "FLT:";
                            for (var i = 1; i <= dcon.Axes; i++)
                            {
                                switch (dcon.AxisStatus(i))
                                {
                                    case STATUS.ENABLED:
                                        en += i;
                                        break;

                                    case STATUS.FAULTED:
                                        fl += i;
                                        break;

                                    default:
                                        break;
                                }
                            }
                            if (en.Equals("EN:"))
                            {
                                en = "ALLDIS";
                            }
                            if (fl.Equals("FLT:"))
                            {
                                fl = "ALLOK";
                                this.TickStatus = this.TickStatus == TickStatusColors.GREEN_OFF ? TickStatusColors.GREEN_ON : TickStatusColors.GREEN_OFF;
                            }
                            else
                            {
                                this.TickStatus = TickStatusColors.RED;
                            }
                            this.EnableStatus = en;
                            this.FaultStatus = fl;
                        }
                        break;

                        default:
                            break;
                    }
                    // With the monitor tab selected, only the monitor gauges are refreshed and the
                    // method returns. The diagnose tab gets a fault refresh and then the default
                    // gauges, and every other tab gets just the default gauges.
                    if (this.mainTS.SelectedTab == this.mainTS.Tabs["monitor"])
                    {
                        // async gauge updates
                        this.Context.Post(async (object state) =>
                        {
                            await this.UpdateMonitorGauges();
                        }, null);
                        return;
                    }
                    else if (this.mainTS.SelectedTab == this.mainTS.Tabs["diagnose"])
                    {
                        // diagnose faults
                        this.Context.Post((object state) =>
                        {
                            this.updateFaultInfo();
                        }, null);
                    }

                    this.Context.Post(async (object state) =>
                    {
                        await this.UpdateDefaultGauges();
                    }, null);
                    break;

                // Communication trouble leaves the tick image, the grid and the selected tab as
                // they are. Only the online text, the message line and the extended panel change.
                case PINGSTATUS.REPEATFAILURE:
                    this.OnlineStatus = "COM ERR";
                    this.LastInfo = "Communication error";
                    this.EnableStatus = this.FaultStatus = String.Empty;
                    this.SetExtendedStatus(this.defaultForeColor, this.defaultBackingColor, String.Empty);
                    break;

                case PINGSTATUS.FAILED:
                    this.OnlineStatus = "COM FAIL";
                    this.LastInfo = "Communication failed";
                    this.EnableStatus = this.FaultStatus = String.Empty;
                    this.SetExtendedStatus(this.defaultForeColor, this.defaultBackingColor, String.Empty);
                    break;
            }
        }
        #endregion ZALLETO Delegates
        #endregion Methods
    }
}
