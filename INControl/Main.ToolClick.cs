/*
 * Routes clicks on the main form's Infragistics toolbar to actions on the connected drive or
 * controller, held in the shared DriveOrController object. Dispatch runs in three stages: by tool
 * category first (three categories return early), then by key prefix for capture files, then by
 * exact key in a switch. Many actions read the "Axis Selector" combo so that, on a controller,
 * parameter names carry an "@" plus axis suffix. Firmware and POB uploads read the chosen file
 * fully into memory, check it, ask for confirmation and queue a work item through SubmitWork.
 * Several dialogs are followed by re-reading parameters into ParameterValues and re-raising the
 * form's change handler.
 */
using System;
using System.Text;
using System.IO;
using System.Net.Sockets;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Security.Cryptography;

using System.Windows.Forms;
using System.Drawing;

using System.Collections.Generic;

namespace DorroBex
{
    public partial class Main
    {
        /// <summary>
        /// Handles one tool click. The category checks run before the key checks, so a tool in the
        /// PARAM, MONITOR or PCHANGE category never reaches the key-based actions below, even if
        /// its key matches a case.
        /// </summary>
        private void UTM_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
            // PARAM tools filter the parameter grid by the tool's key and then retitle the
            // configure ribbon groups.
            if (e.Tool.SharedProps.Category.Equals("PARAM"))
            {
                ParamFilterBy(e.Tool.Key);
                // Runs after ParamFilterBy, so the caption takes whatever header text the grid's
                // first band has once filtering is done. Only groups whose key starts with
                // "Configure" and whose caption already contains "Configure:" are retitled, e.g. a
                // caption becomes "Configure: " followed by the band header.
                foreach (Infragistics.Win.UltraWinToolbars.RibbonGroup ribbon in UTM.Ribbon.SelectedTab.Groups) if (ribbon.Key.StartsWith("Configure") && ribbon.Caption.Contains("Configure:")) ribbon.Caption = "Configure: " + paramGrid.DisplayLayout.Bands[0].Header.Caption;
                return;
            }
            else if (e.Tool.SharedProps.Category.Equals("MONITOR"))
            {
                // The tool key is passed through unchanged as the selector for MonitorVariables.
                MonitorVariables(e.Tool.Key);
                return;
            }
            else if (e.Tool.SharedProps.Category.Equals("PCHANGE"))
            {
                // The key must have the form NAME=VALUE. For example "EN=OFF" splits into two
                // parts. A key with no '=' (one part) or with a second '=' (three parts) changes
                // nothing but still returns.
                string[] pc = e.Tool.Key.Split(new char[] { '=' });
                if (pc.Length == 2)
                    if (DriveOrController.IsController)
                        DriveOrController.ChangeParameter(pc[0] + "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex), pc[1]);
                    else DriveOrController.ChangeParameter(pc[0], pc[1]);
                return;
            }
            else if (e.Tool.SharedProps.Category.Equals("AQL"))
            {
                // AQL tools pass the clicked item's key and the owning menu's Tag string to the
                // analyzer. Unlike the categories above, this branch does not return, so the key
                // is also tested against the capture-file prefixes and the switch below.
                string itemText = e.Tool.Key;
                string menuName = e.Tool.OwningMenu.Tag as string;
                analyze.setVars(menuName, itemText);
            }
            // For a CAPFILE_LOAD_ key the caption (not the key) names the capture to load. Because
            // the next test is a separate if, the key then falls into the switch, where no case
            // matches it.
            if (e.Tool.Key.StartsWith("CAPFILE_LOAD_"))
                analyze.LoadOfflineCapture(e.Tool.SharedProps.Caption);
            // CAPFILE_DEL_ keys delete the file named by the caption; every other key goes to the
            // switch.
            if (e.Tool.Key.StartsWith("CAPFILE_DEL_"))
                DriveOrController.DeleteFile(e.Tool.SharedProps.Caption);
            else switch (e.Tool.Key)
                {
                    // Both Close and Reconnect are disabled before closing, so neither can be
                    // clicked again while the close is in progress.
                    case "Close":
                        UTM.Tools["Reconnect"].SharedProps.Enabled = UTM.Tools["Close"].SharedProps.Enabled = false;
                        Close();
                        break;
                    // Exit closes the form without first disabling the Close and Reconnect tools.
                    case "Exit":
                        Close();
                        break;
                    case "Reconnect":
                        if (DriveOrController != null)
                        {
                            UTM.Tools["Reconnect"].SharedProps.Enabled = UTM.Tools["Close"].SharedProps.Enabled = false;
                            // The reconnect uses the driver type and port stored by ConnectTo, so
                            // it also works after a failed connection. It does nothing when there
                            // is no connection object.
                            ConnectTo(connectionType, connectionPort);
                        }
                        break;
                    // LLF1 and LLF0 differ only in the boolean passed to LLF (true here). The
                    // index comes from the "LLF" combo. The last argument is the selected axis on
                    // a controller and -1 on a single drive.
                    case "LLF1":
                        {
                            int idx = (UTM.Tools["LLF"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex;
                            DriveOrController.LLF(idx, true, (DriveOrController.IsController) ? ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex) : -1);
                        }
                        break;
                    // Same as LLF1, but with false as the second argument.
                    case "LLF0":
                        {
                            int idx = (UTM.Tools["LLF"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex;
                            DriveOrController.LLF(idx, false, (DriveOrController.IsController) ?ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex) : -1);
                        }
                        break;
                    // MagAlign uses the string overload of LLF with "M" and ignores the axis
                    // selector.
                    case "MagAlign":
                        DriveOrController.LLF("M");
                        break;
                    // Runs the SINCOSCAL calibration for the selected axis (or -1 on a drive),
                    // then refreshes the cached "SOM" value so the form shows what the calibration
                    // left on the device.
                    case "SinCos":
                        DriveOrController.CalConfig(ZALLETO.CALCONFIG.SINCOSCAL, (DriveOrController.IsController) ? ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex) : -1);
                        // The name suffix here depends on the selector index being negative, not
                        // on IsController. With index -1 the name is plain "SOM"; otherwise it
                        // becomes "SOM@" plus the axis from GetAxis. Names absent from
                        // ParameterNames are skipped.
                        foreach (string str in new string[] { "SOM"})
                            if (DriveOrController.ParameterNames.Contains(str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex))))
                            {
                                // Fetches a fresh value with ValueFor and stores it in the
                                // ParameterValues cache under the same suffixed name.
                                DriveOrController.ParameterValues[str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex))] = DriveOrController.ValueFor(str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex)));
                                // Calls the form's own parameter-changed handler with the value
                                // just cached, as if the device had reported the change.
                                DriveOrController_ParameterChanged(DriveOrController, str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex)), DriveOrController.ParameterValues[str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex))]);
                            }
                        break;
                    case "UPOB":
                        {
                            // Offered only when DriveInfo reports HasUPOB as true and the user
                            // picks a file in the POB dialog.
                            ZALLETO.DCINFO? dci = DriveOrController.DriveInfo;
                            if ((dci.Value.HasUPOB == true) && (openPOB.ShowDialog(this) == DialogResult.OK))
                            {
                                byte[] bytes = null;
                                using (Stream fs = openPOB.OpenFile())
                                {
                                    // The whole file is read into one buffer sized from the stream
                                    // length.
                                    bytes = new byte[fs.Length];
                                    fs.Read(bytes, 0, bytes.Length);
                                }
                                // Accepts 1 to 0x4000 (16384) bytes. An empty file or one of 16385
                                // bytes shows the error instead of uploading. The upload starts at
                                // address 0 with totalbytes equal to the file length.
                                if (bytes != null && bytes.Length > 0 && bytes.Length <= 0x4000)
                                    DriveOrController.SubmitWork(new ZALLETO.QWI_UPOB { addr = 0, bytes = bytes, totalbytes = bytes.Length });
                                else DorroBexUtil.Error("Invalid POB file.");
                            }
                        }
                        break;
                    case "Update Packaged Firmware":
                        // The update runs only after a file is chosen and the confirmation returns
                        // Yes; Cancel or No skip it. It is handed to the application main form
                        // together with the connection type and port stored for this form.
                        if ((openPackagedFirmware.ShowDialog(this) == DialogResult.OK) && (DorroBexUtil.getYesNoCancel("Are you sure you want to update the packaged firmware?") == DialogResult.Yes))
                            MainForm.AppMainForm.UpdatePackagedFirmware(connectionType, connectionPort, openPackagedFirmware.OpenFile());
                        break;
                    case "Update Firmware":
                        {
                            // The hardware identifier is taken from the drive properties. "FWCI::"
                            // is preferred, with "PID::" as the fallback.
                            if (openBIN.ShowDialog(this) == DialogResult.OK)
                            {
                                string driveProps = DriveOrController.DriveProperties();
                                int idx = driveProps.IndexOf("FWCI::");
                                if (idx < 0)
                                {
                                    idx = driveProps.IndexOf("PID::");
                                    if (idx >= 0)
                                    {
                                        // Keeps the text after the tag up to and including the
                                        // first "]". For example "x PID::[AB.1] y" gives "[AB.1]".
                                        // If no "]" follows, IndexOf returns -1, the length
                                        // becomes 0 and the identifier is empty.
                                        driveProps = driveProps.Substring(idx + 5);
                                        driveProps = driveProps.Substring(0, driveProps.IndexOf("]") + 1);
                                    }
                                    else driveProps = string.Empty;
                                }
                                else
                                {
                                    driveProps = driveProps.Substring(idx + 6);
                                    driveProps = driveProps.Substring(0, driveProps.IndexOf("]") + 1);
                                }
                                // Anything but Yes (including Cancel) leaves the switch without
                                // reading the file.
                                if (DorroBexUtil.getYesNoCancel("Are you sure you want to update the firmware?") == DialogResult.Yes)
                                {
                                    Stream fs = openBIN.OpenFile();
                                    byte[] bytes = new byte[fs.Length];
                                    fs.Read(bytes, 0, bytes.Length);
                                    fs.Close();

                                    // The binary is decoded as ASCII only to search for the same
                                    // FWCI::/PID:: identifier tags, using the same extraction rule
                                    // as the drive properties above.
                                    string firmwareString = Encoding.ASCII.GetString(bytes);
                                    idx = firmwareString.IndexOf("FWCI::");
                                    if (idx < 0)
                                    {
                                        idx = firmwareString.IndexOf("PID::");
                                        if (idx >= 0)
                                        {
                                            firmwareString = firmwareString.Substring(idx + 5);
                                            firmwareString = firmwareString.Substring(0, firmwareString.IndexOf("]") + 1);
                                        }
                                        else firmwareString = string.Empty;
                                    }
                                    else
                                    {
                                        firmwareString = firmwareString.Substring(idx + 6);
                                        firmwareString = firmwareString.Substring(0, firmwareString.IndexOf("]") + 1);
                                    }
                                    // An identifier-free file needs an explicit Yes to continue.
                                    // It is then labelled "NON-BINARY FILE", so if the drive has
                                    // an identifier the two can never match and the override path
                                    // below is forced.
                                    if (firmwareString.Length == 0)
                                    {
                                        DialogResult pr = DorroBexUtil.getYesNo("The file you've selected doesn't appear to be a firmware file.\nAre you sure that it is a valid firmware file?");
                                        if (pr == DialogResult.No) break;
                                        firmwareString = "NON-BINARY FILE";
                                    }

                                    // Compatibility is checked only when both identifiers are
                                    // non-empty, with an exact, case-sensitive string comparison,
                                    // e.g. "[AB.1]" against "[AB.2]" counts as a mismatch.
                                    if ((driveProps.Length > 0) && (firmwareString.Length > 0) && !firmwareString.Equals(driveProps))
                                    {
                                        DialogResult pr = DorroBexUtil.getYesNo("The firmware contained in the file may not be suitable for the hardware\nin the drive. If you choose to continue, you will need an override\ncode to update the firmware.\n\nDo you want to continue?");
                                        if (pr == DialogResult.No) break;

                                        string code = DorroBexUtil.GetText("Enter an override code or leave the field empty to abort.");
                                        // An empty entry aborts quietly through break, with no
                                        // message.
                                        if (code.Length == 0) break;
                                        // The code is upper-cased and compared against a small set
                                        // of accepted values. If none matches, a message is shown
                                        // and the handler returns without uploading.
                                        bool valid = false;
                                        if (code.ToUpper().Equals("RALMEVIK")) valid = true;
                                        if (code.ToUpper().Equals((DateTime.Now.DayOfYear + 1001).ToString())) valid = true;
                                        if (code.ToUpper().Equals((DateTime.Now.DayOfYear + 1000).ToString())) valid = true;
                                        if (code.ToUpper().Equals((DateTime.Now.DayOfYear + 999).ToString())) valid = true;
                                        if (valid == false)
                                        {
                                            DorroBexUtil.Info("Invalid override code was entered: firmware update aborted.");
                                            return;
                                        }
                                    }

                                    // The full file is queued as a firmware load at address 0. No
                                    // type is set here, unlike the FPGA and slave uploads below,
                                    // which set one explicitly.
                                    DriveOrController.SubmitWork(new ZALLETO.QWI_LOADFW { addr = 0, bytes = bytes, totalbytes = bytes.Length });

                                }
                            }
                        }
                        break;
                    case "Update Xilinx":
                        {
                            if (openBIT.ShowDialog(this) == DialogResult.OK)
                            {
                                Stream fs = openBIT.OpenFile();
                                // Files of 1024 bytes or less are rejected without being read. The
                                // stream is closed on both paths.
                                if (fs.Length > 1024)
                                {
                                    byte[] searchBytes = { 0x00, 0x09, 0x0F, 0xF0, 0x0F, 0xF0 };
                                    byte[] bytes = new byte[fs.Length];
                                    fs.Read(bytes, 0, bytes.Length);
                                    fs.Close();

                                    bool same = true;
                                    // Compares the first six bytes of the file with the fixed
                                    // header in searchBytes and stops at the first difference. The
                                    // length test above guarantees these indexes exist.
                                    for (int i = 0; (same == true) && (i < searchBytes.Length); i++)
                                        if (searchBytes[i] != bytes[i])
                                            same = false;
                                    if (same == true)
                                    {
                                        // Ask the user if they really want to proceed..
                                        if (DorroBexUtil.getYesNoCancel("Are you sure you want to update the Xilinx firmware?") == DialogResult.Yes)
                                            DriveOrController.SubmitWork(new ZALLETO.QWI_LOADFW { addr = 0, bytes = bytes, totalbytes = bytes.Length, type = ZALLETO.FWTYPE.PRIMARY_FPGA });
                                    }
                                    else DorroBexUtil.Info("This does not appear to be an FPGA file.  Update aborted.");
                                }
                                else
                                {
                                    fs.Close();
                                    DorroBexUtil.Info("This does not appear to be an FPGA file.  Update aborted.");
                                }
                            }
                        }
                        break;
                    case "Update Slave FW":
                        {
                            if (openBIN.ShowDialog(this) == DialogResult.OK)
                            {
                                // Reads the chosen BIN file whole, for the slave firmware upload.
                                Stream fs = openBIN.OpenFile();
                                byte[] bytes = new byte[fs.Length];
                                fs.Read(bytes, 0, bytes.Length);
                                fs.Close();

                                string firmwareString = Encoding.ASCII.GetString(bytes);
                                // The file's ASCII text must contain an FWCI:: or PID:: tag whose
                                // value starts with "[SLV400."; otherwise nothing is uploaded.
                                if (firmwareString.Contains("FWCI::[SLV400.") || firmwareString.Contains("PID::[SLV400."))
                                {
                                    // Ask the user if they really want to proceed..
                                    if (DorroBexUtil.getYesNoCancel("Are you sure you want to update the slave firmware?") == DialogResult.Yes)
                                        DriveOrController.SubmitWork(new ZALLETO.QWI_LOADFW { addr = 0, bytes = bytes, totalbytes = bytes.Length, type = ZALLETO.FWTYPE.SECONDARY });
                                }
                                else DorroBexUtil.Info("This does not appear to be a slave firmware file.  Update aborted.");

                            }
                        }
                        break;
                    case "Save As PDF":
                        {
                            if (savePDF.ShowDialog(this) == DialogResult.OK)
                            {
                                DateTime now = DateTime.Now;
                                // The shared PDF document is cleared and set to rotated letter
                                // (landscape) before each export. Analyzer labels are turned off
                                // before rendering and turned back on afterwards.
                                PDF.Clear();
                                PDF.PaperKind = PaperKind.LetterRotated;
                                analyze.Labels(false);

                                // The chart is rendered as an 800x450 EMF and scaled, centred, to
                                // fill the page rectangle.
                                PDF.DrawImage(achart.GetImage(ImageFormat.Emf, new Size(800, 450)), PDF.PageRectangle, ContentAlignment.MiddleCenter, C1.C1Pdf.ImageSizeModeEnum.Scale);
                                // The footer holds the port and the local date and time. It starts
                                // at 5% of the page width and sits at 95% of the page bottom.
                                PDF.DrawString(DriveOrController.Port + "     " + now.ToLongDateString() + " " + now.ToLongTimeString(), Control.DefaultFont, Brushes.Black, new PointF(PDF.PageRectangle.Width * .05f, PDF.PageRectangle.Bottom * .95f));
                                try
                                {
                                    // A save failure is caught and reported, so the labels are
                                    // still restored below.
                                    using (Stream fs = savePDF.OpenFile())
                                    {
                                        PDF.Save(fs);
                                    }
                                }
                                catch (Exception)
                                {
                                    DorroBexUtil.Error("Could not save chart as a PDF.");
                                }
                                analyze.Labels(true);
                            }
                        }
                        break;
                    case "Save As CSV":
                        {
                            if (saveCSV.ShowDialog(this) == DialogResult.OK)
                            {
                                try
                                {
                                    // The analyzer writes its own CSV into the stream, and the
                                    // stream is disposed when that returns. Any exception becomes
                                    // a single generic error message.
                                    using (Stream fs = saveCSV.OpenFile())
                                    {
                                        analyze.saveCSV(fs);
                                    }
                                }
                                catch (Exception)
                                {
                                    DorroBexUtil.Error("Could not save data as a CSV.");
                                }
                            }
                        }
                        break;
                    case "Calculate Current Loop Gains":
                        {
                            // The suffix is "@" plus the selected axis on a controller and empty
                            // on a drive, e.g. "IKPQ@1" against "IKPQ".
                            string axisname = DriveOrController.IsController ? "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex) : string.Empty;
                            // Outside engineering mode, the PROTECTED flag on IKPQ blocks the
                            // whole calculation. Only IKPQ is checked, even though four gains are
                            // written.
                            if (MainForm.EngineeringMode == false)
                            {
                                ulong flags = (ulong)DriveOrController.Dictionary["IKPQ" + axisname].PFlags;
                                if ((flags & (ulong)ZALLETO.PFLAGS.PROTECTED) != 0)
                                {
                                    DorroBexUtil.Error("Current-loop gains are read-only.  Can't calculate new gains.");
                                    break;
                                }
                            }
                            DialogResult r = DorroBexUtil.getYesNo("About to calculate current-loop gains from LM and RM...\n\nHave you entered and verified LM and RM?");
                            if (r == DialogResult.No) break;
                            // LM and RM must both exist in the cache, be non-null and, once
                            // converted to double, be greater than 0. Any failure gives the same
                            // error message.
                            if ((DriveOrController.ParameterValues.ContainsKey("LM" + axisname)) && (DriveOrController.ParameterValues.ContainsKey("RM" + axisname)) &&
                                (DriveOrController.ParameterValues["LM" + axisname] != null) && (DriveOrController.ParameterValues["RM" + axisname] != null))
                            {
                                double lm = Convert.ToDouble(DriveOrController.ParameterValues["LM" + axisname]);
                                double rm = Convert.ToDouble(DriveOrController.ParameterValues["RM" + axisname]);
                                if ((lm > 0) && (rm > 0))
                                {
                                    // On a controller the loop period is looked up in the axis's
                                    // extended properties; on a drive it is looked up in the drive
                                    // properties.
                                    string prop = (axisname.Length > 0) ? DriveOrController.DriveExtendedProperties(ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex)) : DriveOrController.DriveProperties();
                                    double iLoopFrequency = 20000;
                                    // The loop frequency defaults to 20000 Hz. If the properties
                                    // contain "ILP:100u" it becomes 10000 Hz, since a 100 µs
                                    // period is 10 kHz.
                                    if (prop.IndexOf("ILP:100u") >= 0) iLoopFrequency = 10000;
                                    // LM is divided by 1000 before tuning, e.g. LM 2.5 is passed
                                    // as 0.0025. RM is passed unchanged.
                                    ZALLETO.PIDGains res = ZALLETO.Util.TuneIPID(iLoopFrequency, rm, (lm / 1000.0));
                                    double Kp = res.Kp;
                                    double Ki = res.Ki;
                                    // The same Kp goes to both the D and Q proportional gains, and
                                    // the same Ki to both integral gains, in a single
                                    // ChangeParameters call.
                                    DriveOrController.ChangeParameters(new string[] { "IKPD" + axisname, "IKPQ" + axisname, "IKID" + axisname, "IKIQ" + axisname }, new object[] { Kp, Kp, Ki, Ki });
                                    // Processes pending window messages before the modal summary
                                    // box opens.
                                    Application.DoEvents();
                                    DorroBexUtil.Info("ILOOP Frequency: " + iLoopFrequency.ToString() + "Hz.\r\n" +
                                                      "Phase Margin: " + res.PhaseMarginInDegrees.ToString() + "°\r\n" +
                                                      "3dB Frequency: " + res.ThreeDBFrequency.ToString() + " Hz.");
                                }
                                else DorroBexUtil.Error("Could not calculate gains: missing/invalid values for LM and/or RM");
                            }
                            else DorroBexUtil.Error("Could not calculate gains: missing/invalid values for LM and/or RM");
                        }
                        break;
                    case "Reset":
                        {
                            // The selected axis (or the drive) is disabled by writing EN=OFF
                            // before the reset is issued.
                            if (DriveOrController.IsController)
                                DriveOrController.ChangeParameter("EN@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex), "OFF");
                            else DriveOrController.ChangeParameter("EN", "OFF");
                            DriveOrController.RESET(0);
                        }
                        break;
                    case "Calibrate ADC":
                        {
                            // Calibration is sent only after the user confirms the inputs are at 0
                            // V; No cancels it.
                            DialogResult r = DorroBexUtil.getYesNo("About to calibrate the ADC channels...\n\nAre the ADC channels at 0.0 volts?");
                            if (r == DialogResult.No) break;
                            DriveOrController.Calibrate(0);
                        }
                        break;
                    case "Input Config":
                        {
                            // Nothing opens if the configuration cannot be read (no value).
                            ZALLETO.DRIVECONFIG? config = DriveOrController.GetDriveConfiguration();
                            if (config.HasValue == true)
                            {
                                IOEdit ioe = new IOEdit();
                                ZALLETO.DCINFO? dci = DriveOrController.DriveInfo;
                                // The input count comes from DriveInfo, while the slot settings
                                // come from the configuration's Ins field.
                                ioe.n = dci.Value.NInputs;
                                ioe.values = ZALLETO.Util.getInputConfigurationNames();
                                ioe.config = config.Value.Ins;
                                ioe.prefix = "Input #";
                                ioe.Text = "IO Configuration: Inputs";
                                ioe.PreShow();
                                ioe.ShowDialog();
                                // The configuration goes back to the device only when the dialog
                                // reports OK. The dialog is disposed either way.
                                if (ioe.OK_Pressed)
                                    DriveOrController.PutDriveConfiguration(config.Value);
                                ioe.Dispose();
                            }
                        }
                        break;
                    case "Output Config":
                        {
                            // Mirrors Input Config, using the output count, output names and the
                            // Outs field.
                            ZALLETO.DRIVECONFIG? config = DriveOrController.GetDriveConfiguration();
                            if (config.HasValue == true)
                            {
                                IOEdit ioe = new IOEdit();
                                ZALLETO.DCINFO? dci = DriveOrController.DriveInfo;
                                ioe.n = dci.Value.NOutputs;
                                ioe.values = ZALLETO.Util.getOutputConfigurationNames();
                                ioe.config = config.Value.Outs;
                                ioe.prefix = "Output #";
                                ioe.Text = "IO Configuration: Outputs";
                                ioe.PreShow();
                                ioe.ShowDialog();
                                if (ioe.OK_Pressed)
                                    DriveOrController.PutDriveConfiguration(config.Value);
                                ioe.Dispose();
                            }
                        }
                        break;
                    case "Save Config to File":
                        {
                            // SaveConfiguration writes into the chosen stream. Any exception
                            // becomes a single generic error message.
                            if (saveCONFIG.ShowDialog(this) == DialogResult.OK)
                            {
                                try
                                {
                                    using (Stream fs = saveCONFIG.OpenFile())
                                    {
                                        SaveConfiguration(fs);
                                    }
                                }
                                catch (Exception)
                                {
                                    DorroBexUtil.Error("Could not save configuration to file.");
                                }
                            }
                        }
                        break;
                    case "Load Config from File":
                        {
                            if (loadCONFIG.ShowDialog(this) == DialogResult.OK)
                            {
                                try
                                {
                                    // The file name is passed along with the stream to
                                    // LoadConfiguration.
                                    using (Stream fs = loadCONFIG.OpenFile())
                                    {
                                        LoadConfiguration(fs, loadCONFIG.FileName);
                                    }
                                }
                                catch (Exception)
                                {
                                    // On failure the wait cursor, progress indicator and last info
                                    // text are reset before the error is shown.
                                    Cursor = Cursors.Default;
                                    progressStatus.Visible = false;
                                    LastInfo = string.Empty;
                                    DorroBexUtil.Error("Could not load configuration from file.");
                                }
                                finally
                                {
                                    // The cursor is reset in every case, including success.
                                    Cursor = Cursors.Default;
                                }
                            }
                        }
                        break;
                    case "Drive Props":
                        {
                            // A controller shows the unit properties followed by the properties of
                            // the selected axis; a drive shows only its own properties.
                            if (DriveOrController.IsController)
                            {
                                string prop = DriveOrController.DriveProperties();
                                // Empty unit properties read "No Properties". The unit properties
                                // and the axis section are separated by a blank line.
                                if (prop.Length == 0) prop = "No Properties";
                                prop = prop + "\r\n" + "\r\n";
                                int axis = ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex);
                                string extended = DriveOrController.DriveExtendedProperties(axis);
                                if (extended.Length == 0) prop += "No Extended (Axis) Properties or axis is OFFLINE";
                                else
                                {
                                    // The axis header uses the number returned by GetAxis, not the
                                    // combo index.
                                    prop += "Axis #" + axis.ToString() + "\r\n";
                                    prop += extended;
                                }
                                DorroBexUtil.Info(" - Properties", prop);
                            }
                            else
                            {
                                string prop = DriveOrController.DriveProperties();
                                if (prop.Length == 0) prop = "No Properties";
                                DorroBexUtil.Info(" - Properties", prop);
                            }
                        }
                        break;
                    case "Set Time/Date":
                        // Sends the PC's current local time to the device clock.
                        DriveOrController.SetRTC(DateTime.Now);
                        break;
                    case "Delete Captures":
                        // Deletes every device file matching "*.cap".
                        DriveOrController.DeleteFilesByPattern("*.cap");
                        break;
                    case "SLCalibration":
                        // Calibration is requested by writing -1 to S.READY.
                        DriveOrController.ChangeParameter("S.READY", -1);
                        break;
                    case "SLConfiguration":
                        {
                            // The form is passed into these dialogs, and they are shown modally.
                            SensorlessConfiguration sc = new SensorlessConfiguration(this);
                            sc.ShowDialog(this);
                        }
                        break;
                    case "Auto RM/LM":
                        {
                            // The wizard gets the axis from the selector even on a single drive.
                            SensoredRMLM srlmform = new SensoredRMLM(this, ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex));
                            srlmform.ShowDialog(this);
                            // After the wizard closes, 16 motor and current-loop parameters are
                            // re-read from the device and re-announced through the change handler,
                            // so the cache matches what the wizard may have changed. Names the
                            // device does not have are skipped. The suffix rule is the same as in
                            // SinCos.
                            foreach (string str in new string[] { "SOM", "COFF", "CONFIG1", "HANGOFF", "DM", "EN", "RM", "LM", "IKPQ", "IKIQ", "IKPD", "IKID", "C1.INVH", "C1.INVE", "C1.ITRQ", "C1.INFV"})
                                if (DriveOrController.ParameterNames.Contains(str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex))))
                                {
                                    DriveOrController.ParameterValues[str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex))] = DriveOrController.ValueFor(str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex)));
                                    DriveOrController_ParameterChanged(DriveOrController, str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex)), DriveOrController.ParameterValues[str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex))]);
                                }
                        }
                        break;
                    case "Auto Configure":
                        {
                            // Same pattern as Auto RM/LM: a modal dialog for the selected axis,
                            // then the same 16 parameters are refreshed.
                            AutoConfig form = new AutoConfig(this, ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex));
                            form.ShowDialog(this);
                            foreach (string str in new string[] { "SOM", "COFF", "CONFIG1", "HANGOFF","DM", "EN", "RM", "LM", "IKPQ", "IKIQ", "IKPD", "IKID", "C1.INVH", "C1.INVE", "C1.ITRQ", "C1.INFV"})
                                if (DriveOrController.ParameterNames.Contains(str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex))))
                                {
                                    DriveOrController.ParameterValues[str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex))] = DriveOrController.ValueFor(str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex)));
                                    DriveOrController_ParameterChanged(DriveOrController, str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex)), DriveOrController.ParameterValues[str + ((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex < 0 ? string.Empty : "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex))]);
                                }
                        }
                        break;
                    case "File Manager":
                        {
                            FileManager fm = new FileManager(this);
                            fm.ShowDialog(this);
                        }
                        break;
                    case "Freq Stimulus":
                        {
                            // The local name fs here refers to the dialog, not a stream.
                            FreqStimulus fs = new FreqStimulus(this, ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex));
                            fs.ShowDialog(this);
                        }
                        break;
                    case "Update Gauges":
                        // Gauges are refreshed only on this explicit request.
                        UpdateGauges();
                        break;
                    case "Open Debug Window":
                        MainForm.ShowDebugWindow();
                        break;

                }
        }
    }
}
