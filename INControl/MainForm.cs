/*
 * Acts as the main window: it lists ports reported by a background discovery agent in a tree,
 * opens one tab with an embedded connection form per port, builds the title from the assembly and
 * installed versions, offers a web update, and runs toolbar commands. A packaged firmware update
 * runs on an AmThread worker. Device callbacks set the wait events in upgradePackagedFirmwareData,
 * and the worker's loops block on those events and read the flash status the callbacks store.
 * Every UI change made from a background path is posted through Context, including all access to
 * the progress dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using VersionConstants = ZALLETO.VersionConstants;

using Infragistics.Shared;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Utils;

using ZALLETO;
using DorroBex.Properties;
using AMLIDE;
using Microsoft.Win32;
using WindowsInstaller;

namespace DorroBex {
   public partial class MainForm : Form {

      #region Constants
      /// <summary>
      /// Base address for the update check; "version.txt" and the installer file name are appended
      /// to it by plain concatenation, so the setting must already end with the separator those
      /// paths need.
      /// </summary>
      private static readonly string UPDATE_URI = Settings.Default.UpdateUri;
      /// <summary>
      /// Tag passed to every log call in this class.
      /// </summary>
      private static readonly string LOG_TAG = typeof(MainForm).Name;

      /// <summary>
      /// Results of WaitForExitOrEventWaits as the upgrade loops read them: 1, 2 and 3 are treated
      /// as the connected, disconnected and flash-upload events, which is the order
      /// UpdatePackagedFirmware adds them in, so these values and that order must change together.
      /// </summary>
      const int CONNECTED_EVENT_FIRED = 0x01;
      const int DISCONNECTED_EVENT_FIRED = 0x02;
      const int FLASH_FILE_UPLOAD_EVENT_FIRED = 0x03;

      #endregion

      #region private vars

      /// <summary>
      /// At most one IP scan window; non-null while it is open and reset by IpScanForm_FormClosed,
      /// so a second "IPScan" click does nothing while it is open.
      /// </summary>
      private IpScanForm ipScanForm;
      /// <summary>
      /// Tab whose header was last right-clicked; set by tabControl_MouseDown and read by the
      /// "Reconnect" and "Close" tools.
      /// </summary>
      private TabPage connectionMenuPage;
      /// <summary>
      /// Worker running Run; set by UpdatePackagedFirmware, cleared in Run's finally block, and
      /// stopped in MainForm_FormClosing if it is still set.
      /// </summary>
      private AmThread upgradePackagedFirmwareThread = null;
      /// <summary>
      /// Started in the constructor and stopped in MainForm_FormClosing.
      /// </summary>
      private PortDiscoveryAgent portDiscoAgent;
      /// <summary>
      /// Connection type, port, zip stream and the three wait events shared between the worker
      /// thread and the device callbacks.
      /// </summary>
      private UpgradePackagedFirmwareData upgradePackagedFirmwareData = null;
      /// <summary>
      /// Created only inside a delegate posted by Run, so it is null until that delegate runs;
      /// every access is posted and checks for null first.
      /// </summary>
      private ProgressForm upgradeProgressForm = null;
      /// <summary>
      /// Last status reported by DriveOrController_FirmwareStatus; UploadAndWaitForUpgrade reads it
      /// to tell success from failure and to word the failure message.
      /// </summary>
      private FLASHSTATUS upgradeFlashStatus;
      #region ideList

      /// <summary>
      /// list of open IDE windows
      /// </summary>
      private readonly List<IDE> ideList = new List<IDE>();

      #endregion --- ideList ---

      #endregion

      #region Class Data Members

      /// <summary>
      /// Shared log window; ShowDebugWindow makes a new one when this is null or disposed.
      /// </summary>
      internal static DebugWindow debugLogWindow = null;

      #endregion

      #region Properties

      /// <summary>
      /// Version text shown in the title; empty until InitWindowTitle runs, and an empty value
      /// stops StartUpdateChecker from starting the check.
      /// </summary>
      public static string InstalledVersion {
         get;
         private set;
      }

      /// <summary>
      /// expose the form for members and friends
      /// </summary>
      public static MainForm AppMainForm { get; private set; }

      /// <summary>
      /// The UI thread's context, captured in the constructor; discovery results, the update prompt
      /// and all progress dialog work are posted through it.
      /// </summary>
      public SynchronizationContext Context { get; }

      #region public static property EngineeringMode

      /// <summary>
      /// Determines whether [the software is in engineering mode] or not.
      /// </summary>
      public static bool EngineeringMode { get; set; }

      #endregion

      #region EngineeringModeChanged

      /// <summary>
      /// Raised with the new value each time Ctrl+Alt+E toggles EngineeringMode.
      /// </summary>
      public delegate void EngineeringModeChangedEventHandler(bool engineeringMode);
      public static event EngineeringModeChangedEventHandler EngineeringModeChanged;

      #endregion

      #endregion

      /// <summary>
      /// "FW", "Slave FW", "FPGA" or "Slave FPGA" for the image being uploaded; set by
      /// UploadAndWaitForUpgrade and used in the progress and failure texts.
      /// </summary>
      private string upgradeTypeText = string.Empty;

      /// <summary>
      /// KeyPreview lets MainForm_KeyDown see Ctrl+Alt+E while a child control has focus. The steps
      /// are ordered: InstalledVersion must be set by InitWindowTitle before StartUpdateChecker
      /// reads it.
      /// </summary>
      public MainForm() {
         KeyPreview = true;
         EngineeringMode = false;
         AppMainForm = this;
         InitializeComponent();
         InstalledVersion = string.Empty; //Set the default to nothing.

         // Captured on the thread that creates the form, before the update checker and discovery
         // agent start, because both post their results through it.
         Context = SynchronizationContext.Current;

         InitWindowTitle();
         StartUpdateChecker();

         #region Init device list

         // Populate the project tree
         var root = projTree.Nodes.Add("Discovering...");
         // Each Discovered call delivers the full map from port key to connection type, and the
         // tree under the root is rebuilt from it.
         portDiscoAgent = new PortDiscoveryAgent();
         portDiscoAgent.Discovered += delegate (Dictionary<string, Type> Ports) {
            // Posted because the tree may only be changed on the UI thread; clearing first stops a
            // repeated report from duplicating nodes.
            Context.Post(delegate {
               root.Nodes.Clear();
               foreach (KeyValuePair<string, Type> pair in Ports) {
                  UltraTreeNode groupNode;
                  string name = pair.Value.ToString();
                  // One group node per connection type name, created sorted ascending on first use
                  // and reused for later ports of that type.
                  if (root.Nodes.IndexOf(name) < 0) {
                     groupNode = root.Nodes.Add(name);
                     groupNode.Nodes.Override.Sort = SortType.Ascending;
                  } else {
                     groupNode = root.Nodes[name];
                  }
                  // Find a nice name
                  PortNode node = new PortNode(pair.Key, pair.Value);
                  // IP ports get multi-line text. Example key "{Lab} h1 [p]": the name is the text
                  // between the brace and "}" giving "Name: 'Lab'", two characters are skipped to
                  // reach "h1 [p]", the address ends at the first space, and the path starts at
                  // "[", giving "Name: 'Lab'\nIP: h1\n[p]".
                  if (pair.Value == typeof(IP)) {
                     string Name = string.Empty;
                     string ipString = string.Empty;
                     string Path = string.Empty;
                     string tmpPort = pair.Key;
                     // Assumes the key starts with "{", the name, then "} " before the address.
                     if (tmpPort.Contains("}")) {
                        Name = "Name: \'" + tmpPort.Substring(1,tmpPort.IndexOf("}")-1) + "'\n";
                        tmpPort = tmpPort.Substring(tmpPort.IndexOf("}") + 2);
                     }

                     if (tmpPort.Contains("[")) {
                        ipString = "IP: " + tmpPort.Substring(0, tmpPort.IndexOf(" ")) + "\n";
                        Path = tmpPort.Substring(tmpPort.IndexOf("["));
                     } else {
                        // With no "[" the whole remainder is the address and no line break follows
                        // it.
                        ipString = "IP: " + tmpPort;
                     }

                     // Only the displayed text changes; the node's Key stays the full port string,
                     // which the double-click uses as the tab name and connect argument.
                     node.Text = Name + ipString + Path;

                  }
                  groupNode.Nodes.Add(node);
               }

               // The root leaves its "Discovering..." text after the first report.
               root.Text = "Project";
               root.ExpandAll();
            }, null);
         };
         portDiscoAgent.Start();
         #endregion

         // Double-click opens or selects a port's tab; right-click on a tab header offers the
         // Connection menu.
         projTree.MouseDoubleClick += projTree_MouseDoubleClick;
         tabControl.MouseDown += new MouseEventHandler(tabControl_MouseDown);
         tabControl.ControlRemoved += delegate { projTree.Focus(); }; // Mono fails to remove a page that holds the focus
         
      }

      /// <summary>
      /// Searches the tab headers for the one under the pointer, remembers it for UTM_ToolClick,
      /// and shows the "Connection" popup (Reconnect, Close) there; a right-click outside every
      /// header does nothing.
      /// </summary>
      private void tabControl_MouseDown(object sender, MouseEventArgs e)
      {
         if (e.Button == MouseButtons.Right) {
            for (int i = 0;i  < tabControl.TabCount;i++) {
               if (tabControl.GetTabRect(i).Contains(e.Location)) {
                  connectionMenuPage = tabControl.TabPages[i];
                  UTM.ShowPopup("Connection", tabControl.PointToScreen(e.Location));
               }
            }
         }
      }

      /// <summary>
      /// Only PortNode rows act; root and group nodes are ignored. Tabs are keyed by the port key,
      /// so a second double-click on the same port selects the existing tab instead of connecting
      /// again.
      /// </summary>
      private void projTree_MouseDoubleClick(object sender, MouseEventArgs e) {
         UltraTreeNode node = projTree.GetNodeFromPoint(e.Location);
         if (node == null)
            return;
         if (node is PortNode) {
            if (tabControl.TabPages.ContainsKey(node.Key)) {
               tabControl.SelectedTab = tabControl.TabPages[node.Key];
            } else {
               // A Form can only be placed inside a control when TopLevel is false. Its FormClosed
               // handler disposes the page, which removes the tab; MainForm_FormClosing relies on
               // that to empty the tab control. node.Tag is passed as the connection type.
               Main main = new Main();
               var page = new TabPage();
               page.Name = page.Text = node.Key;
               tabControl.TabPages.Add(page);
               tabControl.SelectedTab = page;
               main.TopLevel = false;
               main.FormBorderStyle = FormBorderStyle.None;
               main.Dock = DockStyle.Fill;
               main.Parent = page;
               main.FormClosed += delegate { page.Dispose(); };
               main.ConnectTo(node.Tag as Type, node.Key);
               main.Show();
            }
         }
      }

      private void InitWindowTitle() {
         try {
            var version = typeof(MainForm).Assembly.GetName().Version;
            if (version.Revision == 0) {
               InstalledVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1:D3}.{2:D5}", version.Major, version.Minor, version.Build);
            } else {
               InstalledVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1:D3}.{2:D5}.{3}", version.Major, version.Minor, version.Build, version.Revision);
            }

            var installer = (Installer)Activator.CreateInstance(Type.GetTypeFromProgID("WindowsInstaller.Installer"));
            foreach (var prodToCheck in installer.RelatedProducts[VersionConstants.UpgradeCode]) {
               var version_InCache = installer.ProductInfo[prodToCheck.ToString(), "VersionString"];
               // A culture string comparison, not a numeric one; the fixed-width minor and build
               // fields keep like-formatted versions in order.
               if (version_InCache.CompareTo(InstalledVersion) > 0)
                  InstalledVersion = version_InCache;
            }
         } catch (Exception e) {
            global::Container.Logger.Log.E(LOG_TAG, "InitWindowTitle()", e);
         }

         // When the result differs from ProductVersion the title shows both, as "<product>,
         // Installed <installed>".
         if (string.CompareOrdinal(InstalledVersion, VersionConstants.ProductVersion) != 0)
            InstalledVersion = string.Format("{0}, Installed {1}", VersionConstants.ProductVersion, InstalledVersion);

         InstalledVersion = InstalledVersion.Trim();

         // Trim keeps the title clean when InstalledVersion is empty; the ribbon caption, not
         // Text, is what the ribbon shows.
         var winTitle = (Text + " " + InstalledVersion).Trim();
         global::Container.Logger.Log.I(LOG_TAG, winTitle);

         UTM.Ribbon.Caption = winTitle;
      }

      /// <summary>
      /// The worker loads UPDATE_URI + "version.txt" as XML with a 5-second connect and 2-second
      /// read timeout, and any failure ends the check silently. It goes on only if there is exactly
      /// one root "version" element whose text compares greater than InstalledVersion; then, on the
      /// UI thread, it asks the user, launches the program registered to open html files with the
      /// installer's address, and closes this form.
      /// </summary>
      private void StartUpdateChecker() {
         var updateChecker = new BackgroundWorker() {WorkerReportsProgress = false, WorkerSupportsCancellation = false};
         updateChecker.DoWork += (sender, e) => {
            try {
               XmlDocument document = new XmlDocument();
               try {
                  // Pull the XML file
                  var request = (HttpWebRequest)WebRequest.Create(UPDATE_URI + "version.txt");
                  request.Timeout = 5000;
                  request.ReadWriteTimeout = 2000;
                  using (var stream = ((HttpWebResponse)request.GetResponse()).GetResponseStream())
                     document.Load(stream);
               } catch (Exception) {
                  return;
               }
               // Interpret Document
               XmlNodeList list = document.SelectNodes("/version");
               // Equal or older remote versions end the check; so does a document without a single
               // root "version" element.
               if (list.Count != 1 || list[0].InnerText.CompareTo(InstalledVersion) <= 0)
                  return;
               Context.Post(delegate {
                  try {
                     var key = Registry.ClassesRoot.OpenSubKey("htmlfile\\shell\\open\\command", false);
                     if (key == null)
                        return;
                     // The registry's default value is a command line; splitting on quotes and
                     // taking index 1 yields the program path in a value shaped like "\"<path>\"
                     // <args>".
                     string sExplorerPath = key.GetValue(null, null).ToString().Split('"')[1];
                     var install = new Process();
                     install.StartInfo.FileName = sExplorerPath;
                     install.StartInfo.Arguments = "\"" + UPDATE_URI + "IN Control Install.exe\"";
                     // Answering No leaves the application running; the browser is only launched
                     // after the notice.
                     if (DorroBexUtil.getYesNo("An update to IN Control is available.  Do you want to download it?") == DialogResult.No)
                        return;
                     DorroBexUtil.Info("IN Control will now shut down.  Please run the installer after you've downloaded the file.");
                     install.Start();
                     Close();
                  } catch (Exception) {
                  }

               }, null);

            } catch (Exception) {

            }
         };
         // Skipped when the version could not be determined.
         if (InstalledVersion.Length > 0)
            updateChecker.RunWorkerAsync();
      }

      /// <summary>
      /// Only forces a repaint once the form loads.
      /// </summary>
      private void MainForm_Load(object sender, EventArgs e) {
         Invalidate();
      }

      /// <summary>
      /// Restores the window geometry saved by MainForm_FormClosing; applied after the form is
      /// shown.
      /// </summary>
      private void MainForm_Shown(object sender, EventArgs e) {
         DorroBexUtil.GeometryFromString(Settings.Default.WindowGeometry, this);
      }

      /// <summary>
      /// Each open IDE is asked to close first; one still visible means its user cancelled, so the
      /// whole close is cancelled before any tab or setting is touched. Then every tab's form is
      /// closed, the geometry is saved, and the upgrade worker and discovery agent are stopped.
      /// </summary>
      private void MainForm_FormClosing(object sender, FormClosingEventArgs e) {
         foreach (var ide in ideList) {
            ide.Close();
            if (ide.Visible) { // User cancelled!
               e.Cancel = true;
               return;
            }
         }

         while(tabControl.TabCount > 0) {
            // Controls[0] is the embedded form added by projTree_MouseDoubleClick; closing it
            // disposes its page, so TabCount drops and the loop ends.
            var form = tabControl.TabPages[0].Controls[0] as Form;
            form.Close();
         }
         //We're closing
         Settings.Default.WindowGeometry = DorroBexUtil.GeometryToString(this);
         Settings.Default.Save();

         upgradePackagedFirmwareThread?.Stop();
         portDiscoAgent.Stop();
      }

      #region BootUpgrade
      #region Thread event handling
      /// <summary>
      /// Maximum is set before Value because a ProgressBar rejects a Value above its current
      /// Maximum.
      /// </summary>
      private void UpdateProgressBar(int value, int maximum) {
         Context.Post(delegate {
            if (null != upgradeProgressForm) {
               upgradeProgressForm.ProgressBar.Maximum = maximum;
               upgradeProgressForm.ProgressBar.Value = value;
            }
         }, null);
      }

      /// <summary>
      /// Write-only; each assignment posts the text to the dialog, and is dropped if the dialog is
      /// not open yet.
      /// </summary>
      private string ProgressText {
         set {
            Context.Post(delegate {
               if (null != upgradeProgressForm) {
                  upgradeProgressForm.ProgressText = value;
               }
            }, null);
         }
      }

      #endregion

      /// <summary>
      /// Starts a packaged update on a new worker, replacing the previous worker reference. The
      /// events are added in connected, disconnected, flash-upload order to match the constants 1
      /// to 3.
      /// </summary>
      public void UpdatePackagedFirmware(Type connectionType, string connectionPort, Stream zipStream) {
         upgradePackagedFirmwareThread = new AmThread(Run);
         upgradePackagedFirmwareData = new UpgradePackagedFirmwareData(connectionType, connectionPort, zipStream);
         upgradePackagedFirmwareThread.AddEventWait(upgradePackagedFirmwareData.ConnectedEvent);
         upgradePackagedFirmwareThread.AddEventWait(upgradePackagedFirmwareData.DisconnectedEvent);
         upgradePackagedFirmwareThread.AddEventWait(upgradePackagedFirmwareData.FlashFileUploadEvent);
         upgradePackagedFirmwareThread.Start();
      }

      /// <summary>
      /// Runs on the worker. Creates the device object from the connection type, hooks its
      /// callbacks, connects, and shows the progress dialog. Then it waits for a connection, checks
      /// the zip's contents against the device, uploads each image in archive order, and reports
      /// the outcome.
      /// </summary>
      protected void Run() {
         if ((null != upgradePackagedFirmwareThread) &&
             (null != upgradePackagedFirmwareData)) {
            // Create interface
            IALLNET driveOrController = Activator.CreateInstance(upgradePackagedFirmwareData.ConnectionType) as IALLNET;
            driveOrController.ConnectionChanged += DriveOrController_ConnectionChanged;
            driveOrController.FirmwareStatus += DriveOrController_FirmwareStatus;

            // Connect to port
            driveOrController.Connect(upgradePackagedFirmwareData.ConnectionPort);

            Context.Post(delegate {
               upgradeProgressForm = new ProgressForm();
               upgradeProgressForm.Text = "Update Progress";
               // ShowDialog runs its own message loop inside this posted delegate, so later posts
               // (text, progress, Close) are still handled while the dialog is open.
               upgradeProgressForm.ShowDialog();
            }, null);

            try {
               // Each one-second timeout costs one attempt; after five timeouts with no connected
               // event the update gives up. Disconnected and flash events do not cost an attempt.
               int connAttempts = 5;
               bool connected = false;
               while (!connected && (!upgradePackagedFirmwareThread.IsExiting()) && (connAttempts > 0)) {
                  switch (upgradePackagedFirmwareThread.WaitForExitOrEventWaits(1000)) {
                     case CONNECTED_EVENT_FIRED: {
                           // connected
                           connected = true;
                           break;
                        }
                     case DISCONNECTED_EVENT_FIRED: {
                           // disconnected, do nothing
                           break;
                        }
                     case FLASH_FILE_UPLOAD_EVENT_FIRED: {
                           // flash file uploaded, do nothing
                           break;
                        }
                     case AmThread.WAIT_TIMEOUT: {
                           connAttempts--;
                           ProgressText = string.Format("Waiting {0}s for Connection", connAttempts);
                           break;
                        }
                  }
               }

               if ((connected) && (!upgradePackagedFirmwareThread.IsExiting())) {

                  // Figure out what upgrades are available
                  List<string> zippedFilenames = new List<string>();
                  bool hasPrimaryFw = false;
                  bool hasPrimaryFpga = false;
                  bool hasSecondFpga = false;
                  bool hasSecondFw = false;
                  bool himemory_needed = false;
                  using (ZipArchive archive = new ZipArchive(upgradePackagedFirmwareData.ZipStream, ZipArchiveMode.Read)) {
                     bool validFilesInZipFile = true;
                     foreach (ZipArchiveEntry entry in archive.Entries) {
                        zippedFilenames.Add(entry.FullName);
                        if (entry.FullName.EndsWith(".BIN", StringComparison.OrdinalIgnoreCase)) {

                           // Takes the device identifier from its properties: the text after
                           // "FWCI::" (6 characters) or else "PID::" (5 characters), up to and
                           // including the first "]"; "...FWCI::[ABC 1] x" gives "[ABC 1]". With
                           // neither tag it is empty, which turns off the mismatch check below.
                           string properties = driveOrController.DriveProperties();
                           string comparesTo = string.Empty;
                           int fwcFirstIndex = properties.IndexOf("FWCI::");
                           if (fwcFirstIndex < 0)
                           {
                              fwcFirstIndex = properties.IndexOf("PID::");
                              if (fwcFirstIndex >= 0)
                              {
                                 properties = properties.Substring(fwcFirstIndex + 5);
                                 properties = properties.Substring(0, properties.IndexOf("]")+1);
                              }
                              else
                              {
                                 properties = string.Empty;
                              }
                           }
                           else 
                           {
                              properties = properties.Substring(fwcFirstIndex + 6);
                              properties = properties.Substring(0, properties.IndexOf("]")+1);
                           }

                           // The whole entry is read into a buffer of its uncompressed length and
                           // decoded as ASCII so the same tags can be found inside the image.
                           byte[] data = new byte[entry.Length];
                           using (var stream = entry.Open()) {
                              stream.CopyTo(new MemoryStream(data));
                           }

                           string temp = Encoding.ASCII.GetString(data);
                           string filenameProperties = temp;
                           int index = filenameProperties.IndexOf("FWCI::");
                           if (index < 0) {
                              index = filenameProperties.IndexOf("PID::");
                              if (index >= 0) {
                                 filenameProperties = temp.Substring(index + 5);
                                 filenameProperties = filenameProperties.Substring(0, filenameProperties.IndexOf("]")+1);
                              } else {
                                 filenameProperties = string.Empty;
                              }
                           } else {
                              filenameProperties = filenameProperties.Substring(index + 6);
                              filenameProperties = filenameProperties.Substring(0, filenameProperties.IndexOf("]")+1);
                           }
                           // the slave firmware image is known by its own identifier; any other must match the device's
                           comparesTo = filenameProperties.Equals("[SLV400.A00 F4]") ? filenameProperties : properties;

                           // An empty .BIN entry marks the package invalid and closes the dialog.
                           if (temp.Length == 0) {
                              Context.Post(delegate {
                                 // Close progress form
                                 if (null != upgradeProgressForm) {
                                    upgradeProgressForm.Close();
                                 }
                                 // Notify user
                                 DorroBexUtil.Info("The file contained in the package does not appear to be a valid Firmware file.  Update aborted.");
                              }, null);
                              validFilesInZipFile = false;
                           }

                           // Checked only when the device reported an identifier; a slave image is
                           // compared with itself, so it never fails this test.
                           if (properties.Length > 0 && temp.Length > 0 && !filenameProperties.Equals(comparesTo)) {
                              Context.Post(delegate {
                                 // Close progress form
                                 if (null != upgradeProgressForm) {
                                    upgradeProgressForm.Close();
                                 }
                                 // Notify user
                                 DorroBexUtil.Info("The file contained in the package may not be suitable for the hardware.  Update aborted.");
                              }, null);
                              validFilesInZipFile = false;
                           }                              

                           // Slave firmware sets hasSecondFw and any other .BIN sets hasPrimaryFw.
                           // "[SXC7.A00 0001]" means a .BIT image is required, and "[MXM.A00
                           // 0001]" means both a .BIT image and slave firmware are required.
                           if (validFilesInZipFile) {
                              if (comparesTo.Equals("[SLV400.A00 F4]")) {
                                 hasSecondFw = true;
                              } else {
                                 hasPrimaryFw = true;
                              }
                              if (filenameProperties.Equals("[SXC7.A00 0001]")) {
                                 hasSecondFpga = true;
                              } else if (filenameProperties.Equals("[MXM.A00 0001]")) {
                                 hasSecondFpga = true;
                                 himemory_needed = true;
                              }
                           }
                        } else if (entry.FullName.EndsWith(".BIT", StringComparison.OrdinalIgnoreCase)) {
                           // Only a .BIT entry sets hasPrimaryFpga; other file types are listed
                           // but otherwise ignored.
                           hasPrimaryFpga = true;
                        }
                     }

                     // Completeness rules, checked only if every .BIN passed: primary firmware
                     // must be present, a required FPGA needs a .BIT entry, and a required slave
                     // image needs slave firmware. Without primary firmware the FW message is
                     // shown; otherwise the message is picked from the two requirement flags.
                     if (validFilesInZipFile && (!upgradePackagedFirmwareThread.IsExiting())) {
                        // Notify user if no valid firmware files exist in the package
                        if (!hasPrimaryFw) {
                           validFilesInZipFile = false;
                        }
                        if ((validFilesInZipFile) && (hasSecondFpga) && (!hasPrimaryFpga)) {
                           validFilesInZipFile = false;
                        }
                        if (validFilesInZipFile && himemory_needed && !hasSecondFw) {
                           validFilesInZipFile = false;
                        }
                        if (!validFilesInZipFile) {
                           string message = string.Empty;
                           if (!hasPrimaryFw) {
                              message = "Needed FW file is missing from package.  Update aborted.";
                           } else {
                              if (hasSecondFpga && !himemory_needed) {
                                 message = "Needed FPGA file is missing from package.  Update aborted.";
                              }
                              if (!hasSecondFpga && himemory_needed) {
                                 message = "Needed Slave FW file is missing from package.  Update aborted.";
                              }
                              if (hasSecondFpga && himemory_needed) {
                                 message = "Needed FPGA and Slave FW file are missing from package.  Update aborted.";
                              }
                           }
                           Context.Post(delegate {
                              // Close progress form
                              if (null != upgradeProgressForm) {
                                 upgradeProgressForm.Close();
                              }
                              // Notify user
                              DorroBexUtil.Info(message);
                           }, null);
                        }
                     }

                     // Second pass: uploads in recorded order and stops at the first failure;
                     // lastUpload is true only for the entry at the final index, so the device is
                     // disconnected after that one and reconnected after the others.
                     if (validFilesInZipFile && (!upgradePackagedFirmwareThread.IsExiting())) {
                        //lets start the upload
                        int index;
                        int lastIndex = zippedFilenames.Count - 1;
                        bool uploadOk = true;
                        for (index = 0; index <= lastIndex && (uploadOk); index++) {
                           ZipArchiveEntry entry = archive.GetEntry(zippedFilenames[index]);
                           if ((uploadOk) && (!upgradePackagedFirmwareThread.IsExiting())) {
                              if (entry.FullName.EndsWith(".BIT", StringComparison.OrdinalIgnoreCase)) {
                                 // Upgrade second FPGA image (if loaded as boot)
                                 byte[] data = new byte[entry.Length];
                                 // A .BIT image must be longer than 1024 bytes and begin with the
                                 // six bytes in magicNumber; otherwise the update aborts with a
                                 // message.
                                 if (data.Length > 1024) {
                                    byte[] magicNumber = {0x00, 0x09, 0x0f, 0xf0, 0x0f, 0xf0};
                                    bool hasMagicNumber;
                                    using (var stream = entry.Open()) {
                                       stream.CopyTo(new MemoryStream(data));
                                    }

                                    hasMagicNumber = true;
                                    for (int i = 0; (i < magicNumber.Length) && hasMagicNumber; i++) {
                                       if (magicNumber[i] != data[i]) {
                                          hasMagicNumber = false;
                                       }
                                    }

                                    if (hasMagicNumber) {
                                       global::Container.Logger.Log.D(LOG_TAG, string.Format(CultureInfo.InvariantCulture, "FPGA dataLength={0}", data.Length));
                                       uploadOk = UploadAndWaitForUpgrade(driveOrController, 0, data, FWTYPE.PRIMARY_FPGA, (index == lastIndex));
                                    } else {
                                       uploadOk = false;
                                       Context.Post(delegate {
                                          // Close progress form
                                          if (null != upgradeProgressForm) {
                                             upgradeProgressForm.Close();
                                          }
                                          // Notify user
                                          DorroBexUtil.Info("The file contained in the package not appear to be an FPGA file.  Update aborted.");
                                       }, null);
                                    }
                                 } else {
                                    uploadOk = false;
                                    Context.Post(delegate {
                                       // Close progress form
                                       if (null != upgradeProgressForm) {
                                          upgradeProgressForm.Close();
                                       }
                                       // Notify user
                                       DorroBexUtil.Info("The file contained in the package does not appear to be an FPGA file.  Update aborted.");
                                    }, null);
                                 }
                              } else if (entry.FullName.EndsWith(".BIN", StringComparison.OrdinalIgnoreCase)) {
                                 byte[] data = new byte[entry.Length];
                                 // Upgrade FW for this FPGA image
                                 using (var stream = entry.Open()) {
                                    stream.CopyTo(new MemoryStream(data));
                                 }

                                 upgradeFlashStatus = FLASHSTATUS.ERASING;
                                 string fileContents = Encoding.ASCII.GetString(data);
                                 // Slave firmware is recognised by the slave tag in either its
                                 // FWCI or PID form; every other .BIN goes up as primary firmware.
                                 if (fileContents.Contains("FWCI::[SLV400.") || fileContents.Contains("PID::[SLV400.")) {
                                    uploadOk = UploadAndWaitForUpgrade(driveOrController, 0, data, FWTYPE.SECONDARY, (index == lastIndex)); //Slave FW
                                 } else {
                                    uploadOk = UploadAndWaitForUpgrade(driveOrController, 0, data, FWTYPE.PRIMARY, (index == lastIndex)); //Primary Main FW
                                 }

                              }
                           }
                        }
                        if (uploadOk && (!upgradePackagedFirmwareThread.IsExiting())) {
                           Context.Post(delegate {
                              if (null != upgradeProgressForm) {
                                 upgradeProgressForm.Close();
                              }
                              DorroBexUtil.Info("Packaged firmware update completed.");
                           }, null);
                        }
                     }
                  }
               } else {
                  Context.Post(delegate {
                     // Close progress form
                     if (null != upgradeProgressForm) {
                        upgradeProgressForm.Close();
                     }
                     // Notify user
                     DorroBexUtil.Info("No connection to drive or controller established.");
                  }, null);
               }
            }
            finally {
               // Runs on every exit from the try, including exceptions: it stops communication and
               // unhooks the callbacks. Clearing the worker field means MainForm_FormClosing no
               // longer stops it, and the dialog is closed in case no earlier path did.
               driveOrController.StopCommunications();
               driveOrController.FirmwareStatus -= DriveOrController_FirmwareStatus;
               driveOrController.ConnectionChanged -= DriveOrController_ConnectionChanged;
               upgradePackagedFirmwareThread = null;
               Context.Post(delegate {
                  // Close progress form
                  if (null != upgradeProgressForm) {
                     upgradeProgressForm.Close();
                  }
               }, null);
               global::Container.Logger.Log.D(LOG_TAG, "upgradePackagedFirmwareThread.Run() completed.");
            }
         }
      }

      /// <summary>
      /// Submits one image, then waits in stages. First it waits for VERIFIED followed by a
      /// disconnect, with a 20-second budget. Next comes a fixed 35-second wait for programming and
      /// reboot. Then it disconnects after the last image or reconnects within 10 seconds. Returns
      /// false and reports when the first stage fails.
      /// </summary>
      private bool UploadAndWaitForUpgrade(IALLNET driveOrController, int address, byte[] data, FWTYPE fwType, bool lastUpload) {
         bool uploadOk = true;

         upgradeFlashStatus = FLASHSTATUS.ERASING;

         switch (fwType) {
            case FWTYPE.PRIMARY: {
                  upgradeTypeText = "FW";
                  break;
               }
            case FWTYPE.SECONDARY: {
                  upgradeTypeText = "Slave FW";
                  break;
               }
            case FWTYPE.PRIMARY_FPGA: {
                  upgradeTypeText = "FPGA";
                  break;
               }
            case FWTYPE.SECONDARY_FPGA: {
                  upgradeTypeText = "Slave FPGA";
                  break;
               }
         }

         global::Container.Logger.Log.D(LOG_TAG, string.Format(CultureInfo.InvariantCulture, "{0} dataLength={1}", upgradeTypeText, data.Length));
         driveOrController.SubmitWork(new QWI_LOADFW() {
            addr = address,
            bytes = data,
            totalbytes = data.Length,
            type = fwType
         });

         #region Wait for the upgrade to finish
         // Timeouts while the status is LOADING or PROGRAMMING do not use the budget; only time
         // before any status arrives and time after VERIFIED is counted.
         int secondsLeft = (20);
         int exitOrEventWaitsResult;
         bool firstProgram = false;
         bool stillConnected = true;
         while (uploadOk && stillConnected && (!upgradePackagedFirmwareThread.IsExiting()) && (secondsLeft > 0)) {
            exitOrEventWaitsResult = upgradePackagedFirmwareThread.WaitForExitOrEventWaits(1000);

            switch (exitOrEventWaitsResult) {
               case DISCONNECTED_EVENT_FIRED: {
                     // disconnected, abort
                     stillConnected = false;
                     break;
                  }
               // FirmwareStatus sets this event for VERIFIED and for every failure status; only
               // VERIFIED counts as success, and any other status ends the loop as a failure.
               case FLASH_FILE_UPLOAD_EVENT_FIRED: {
                     // flash file uploaded
                     if (upgradeFlashStatus == FLASHSTATUS.VERIFIED) {
                        firstProgram = true;
                     } else {
                        uploadOk = false;
                     }
                     break;
                  }
               case AmThread.WAIT_TIMEOUT: {
                     if (firstProgram) {
                        secondsLeft--;
                        ProgressText = string.Format("Waiting {0}s for {1} to Disconnect due to first Reboot", secondsLeft, upgradeTypeText);
                     } else if (upgradeFlashStatus == FLASHSTATUS.ERASING) {
                        secondsLeft--; // no flash status has come since the upload was submitted
                     }
                     break;
                  }
            }
         }


         // Success needs all three: VERIFIED was seen, the device disconnected, and the budget was
         // not used up. Example: VERIFIED, then three timeouts, then a disconnect leaves
         // secondsLeft at 17, so the upload counts as good.
         uploadOk = ((secondsLeft > 0) && (firstProgram) && (!stillConnected));
         if (uploadOk && (!upgradePackagedFirmwareThread.IsExiting())) {
            // Wait for the FW image to program and the reboot to finish
            secondsLeft = (35);
            // Each return of the wait, whether an event or a timeout, counts as one second, so an
            // event ends that second early.
            while ((!upgradePackagedFirmwareThread.IsExiting()) && (secondsLeft > 0)) {
               exitOrEventWaitsResult = upgradePackagedFirmwareThread.WaitForExitOrEventWaits(1000);
               secondsLeft--;
               ProgressText = string.Format("Waiting {0}s for {1} to Program and Reboot", secondsLeft, upgradeTypeText);

            }
            // After the final image the device is left disconnected; otherwise it reconnects to
            // the same port, with up to ten timeouts, before the next image.
            if (lastUpload) {
               driveOrController.Disconnect();
            } else {
               // Reconnect to port
               driveOrController.Connect(upgradePackagedFirmwareData.ConnectionPort);
               bool connected = false;
               secondsLeft = 10;
               while (!connected && (!upgradePackagedFirmwareThread.IsExiting()) && (secondsLeft > 0)) {
                  exitOrEventWaitsResult = upgradePackagedFirmwareThread.WaitForExitOrEventWaits(1000);
                  switch (exitOrEventWaitsResult) {
                     case CONNECTED_EVENT_FIRED: {
                           // connected
                           connected = true;
                           break;
                        }
                     case DISCONNECTED_EVENT_FIRED: {
                           // disconnected, do nothing
                           break;
                        }
                     case FLASH_FILE_UPLOAD_EVENT_FIRED: {
                           // flash file uploaded, do nothing
                           break;
                        }
                     case AmThread.WAIT_TIMEOUT: {
                           secondsLeft--;
                           ProgressText = string.Format("Waiting {0}s for {1} to Reconnect", secondsLeft, upgradeTypeText);
                           break;
                        }
                  }
               }
            }

         }
         #endregion

         // A VERIFIED status here means the image was written but no reboot disconnect was seen;
         // otherwise the message names the last status reported.
         if (!uploadOk && (!upgradePackagedFirmwareThread.IsExiting())) {
            string message = upgradeFlashStatus == FLASHSTATUS.VERIFIED
               ? string.Format("{0} was programmed and verified, but the device did not reboot.  Update aborted.", upgradeTypeText)
               : string.Format("Update of {0} failed ({1}).  Update aborted.", upgradeTypeText, upgradeFlashStatus);
            Context.Post(delegate {
               if (null != upgradeProgressForm) {
                  upgradeProgressForm.Close();
               }
               DorroBexUtil.Info(message);
            }, null);
         }
         return uploadOk;
      }

      /// <summary>
      /// Stores each status for the wait loops and updates the dialog text. VERIFIED and every
      /// failure status set FlashFileUploadEvent to wake UploadAndWaitForUpgrade; LOADING also
      /// moves the progress bar, while ERASING and PROGRAMMING only change the text.
      /// </summary>
      private void DriveOrController_FirmwareStatus(IALLNET driveOrController, FLASHSTATUS flashStatus, int progress, int maximum) {
         upgradeFlashStatus = flashStatus;
         switch (upgradeFlashStatus) {
            case FLASHSTATUS.PROGRAMMING: {
                  var progText = string.Format("Programming {0}...", upgradeTypeText);
                  global::Container.Logger.Log.D(LOG_TAG, progText);
                  ProgressText = progText;
                  Context.Post(delegate {
                     // Posted so pending UI messages are pumped on the UI thread while programming
                     // is reported.
                     Application.DoEvents();
                  }, null);
                  break;
               }
            case FLASHSTATUS.VERIFIED: {
                  var progText = string.Format("{0} programmed and verified", upgradeTypeText);
                  global::Container.Logger.Log.D(LOG_TAG, progText);
                  ProgressText = progText;
                  upgradePackagedFirmwareData.FlashFileUploadEvent.Set();
                  break;
               }
            case FLASHSTATUS.LOADING: {
                  var progText = string.Format("Uploading {0}...", upgradeTypeText);
                  global::Container.Logger.Log.D(LOG_TAG, progText);
                  ProgressText = progText;
                  UpdateProgressBar(progress, maximum);
                  break;
               }
            case FLASHSTATUS.FAILED: {
                  var progText = string.Format("Failed to write {0} (FAILED)", upgradeTypeText);
                  global::Container.Logger.Log.D(LOG_TAG, progText);
                  ProgressText = progText;
                  upgradePackagedFirmwareData.FlashFileUploadEvent.Set();
                  break;
               }
            case FLASHSTATUS.ERROR: {
                  var progText = string.Format("Failed to write {0} (ERROR)", upgradeTypeText);
                  global::Container.Logger.Log.D(LOG_TAG, progText);
                  ProgressText = progText;
                  upgradePackagedFirmwareData.FlashFileUploadEvent.Set();
                  break;
               }
            case FLASHSTATUS.ERRORLOADING: {
                  var progText = string.Format("Error uploading {0}", upgradeTypeText);
                  global::Container.Logger.Log.D(LOG_TAG, progText);
                  ProgressText = progText;
                  upgradePackagedFirmwareData.FlashFileUploadEvent.Set();
                  break;
               }
            case FLASHSTATUS.ERRORPROGRAMMING: {
                  var progText = string.Format("Error programming {0}", upgradeTypeText);
                  global::Container.Logger.Log.D(LOG_TAG, progText);
                  ProgressText = progText;
                  upgradePackagedFirmwareData.FlashFileUploadEvent.Set();
                  break;
               }
            case FLASHSTATUS.ERRORVERIFYING: {
                  var progText = string.Format("Error verifying {0}", upgradeTypeText);
                  global::Container.Logger.Log.D(LOG_TAG, progText);
                  ProgressText = progText;
                  upgradePackagedFirmwareData.FlashFileUploadEvent.Set();
                  break;
               }
            case FLASHSTATUS.ERASING: {
                  var progText = "Erasing...";
                  global::Container.Logger.Log.D(LOG_TAG, progText);
                  ProgressText = progText;
                  break;
               }
         }
      }

      /// <summary>
      /// Turns connect and disconnect reports into the wait events used by Run and
      /// UploadAndWaitForUpgrade; any other status is only logged. upgradePackagedFirmwareData is
      /// set by UpdatePackagedFirmware before the worker connects.
      /// </summary>
      private void DriveOrController_ConnectionChanged(IALLNET driveOrController, CONNECTSTATUS connectStatus, int progress, int maximum, object obj) {
         global::Container.Logger.Log.D(LOG_TAG, string.Format(CultureInfo.InvariantCulture, "ConnectionChanged={0}", connectStatus.ToString()));
         switch (connectStatus) {
            case CONNECTSTATUS.CONNECTED: {
                  // Set the connected event
                  upgradePackagedFirmwareData.ConnectedEvent.Set();
                  break;
               }
            case CONNECTSTATUS.DISCONNECTED: {
                  // Set the disconnected event
                  upgradePackagedFirmwareData.DisconnectedEvent.Set();
                  break;
               }
         }
      }

      #endregion --- BootUpgrade ---

      /// <summary>
      /// "AML" opens a new IDE each time and records it so MainForm_FormClosing can close it.
      /// "Reconnect" and "Close" act on the tab last right-clicked and do nothing if there is none
      /// or its first control is not a Main. "IPScan" opens its window only when none is open.
      /// </summary>
      private void UTM_ToolClick(object sender, ToolClickEventArgs e) {
         switch (e.Tool.Key) {
            case "AML": {
                  var ide = new IDE();
                  ide.Show();
                  ide.ShowInTaskbar = true;
                  ideList.Add(ide);
                  break;
               }
            case "Reconnect":
            case "Close": {
                  var main = connectionMenuPage?.Controls[0] as Main;
                  if (main == null)
                     break;
                  if (e.Tool.Key == "Close")
                     main.Close();
                  else
                     main.ConnectTo(main.connectionType, main.connectionPort);
                  break;
               }
            case "IPScan": {
                  if (ipScanForm == null) {
                     ipScanForm = new IpScanForm();
                     ipScanForm.Owner = this;
                     ipScanForm.FormClosed += IpScanForm_FormClosed;
                     ipScanForm.Show();
                  }

                  break;
               }

         }
      }

      /// <summary>
      /// Reuses the shared window while it exists, creating a new one only after it was disposed,
      /// then brings it to the front.
      /// </summary>
      internal static void ShowDebugWindow() {
         if (debugLogWindow == null || debugLogWindow.IsDisposed)
            debugLogWindow = new DebugWindow();
         debugLogWindow.Show();
         debugLogWindow.Activate();
      }

      private void IpScanForm_FormClosed(object sender, FormClosedEventArgs e) {
         ipScanForm = null;
      }

      /// <summary>
      /// Ctrl+Alt+E toggles EngineeringMode and raises the event; KeyPreview makes this work from
      /// any child control, and Handled stays false so the key still reaches the focused control.
      /// </summary>
      private void MainForm_KeyDown(object sender, KeyEventArgs e) {
         if (e.KeyData == (Keys.E | Keys.Control | Keys.Alt)) {
            EngineeringMode = !EngineeringMode;
            OnEngineeringModeChanged(EngineeringMode);
         }
         e.Handled = false;
      }

      /// <summary>
      /// Invokes the static event only when it has subscribers.
      /// </summary>
      protected virtual void OnEngineeringModeChanged(bool engineeringMode) {
         EngineeringModeChanged?.Invoke(engineeringMode);
      }
   }
}
