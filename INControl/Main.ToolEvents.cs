/**
 *
 *  Application Layer: the main GUI
 *
 **/
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using ZALLETO;
using Infragistics.Win.UltraWinToolbars;
using C1.C1Pdf;

/*  associated with MDIChart and Gauge dock-able windows   */
namespace DorroBex
{
    public partial class Main : Form, DriveOrControllerUI
    {
        /*  Parameters for plotting status data, mon data, etc...  */
        private static readonly String LOG_TAG = typeof(Main).Name;
        /// <summary>
        /// Default monitor channel names for plotting.
        /// </summary>
        private static List<String> _PLOOP_MON = new List<string>(new String[] {
          "MSTAT", "TPOS", "FPOS", "PERR", "RPM", "VCMD", "VELF", "TRQC"});       // 27-Aug-2014    5:46 PM
        
        /*  DropDown field of the combo box selector is updated, now show selected data  */
        private void GaugeList_AfterToolCloseup(object sender, ToolDropdownEventArgs e)
        {
            var cbt = (ComboBoxTool)UTM.Tools["Gauge List"];
            if (cbt.SelectedIndex >= 0)
            {
                var txt = cbt.SelectedItem.ToString();
                // The item text is expected to hold "-" followed by one separator character, then
                // a comma list: "Servo - TPOS,FPOS" gives {"TPOS","FPOS"}. Without "-", IndexOf
                // returns -1 and the first character is dropped.
                SetGauges(txt.Substring(txt.IndexOf("-") + 2).Split(','));
            }
        }

        /*   Axis Selector is clicked, show the axis name   */
        private void AxisSelector_ToolValueChanged(object sender, ToolEventArgs e)
        {
            /*   handle appropriate UI enable/disable before anything else   */
            var cbt = (ComboBoxTool)UTM.Tools["Axis Selector"];
            // The gain, enable and disable tools need a picked axis on a controller. SinCos and
            // Brushless ask the device instead, with -1 as the axis when it is not a controller.
            UTM.Tools["Calculate Current Loop Gains"].SharedProps.Enabled = cbt.SelectedIndex >= 0 || !DriveOrController.IsController;

            ((ButtonTool)UTM.Tools["EN=ON"]).SharedProps.Enabled = cbt.SelectedIndex >= 0 || !DriveOrController.IsController;
            ((ButtonTool)UTM.Tools["EN=OFF"]).SharedProps.Enabled = cbt.SelectedIndex >= 0 || !DriveOrController.IsController;
            ((ButtonTool)UTM.Tools["SinCos"]).SharedProps.Enabled = DriveOrController.CalConfigCapable(CALCONFIG.SINCOSCAL, DriveOrController.IsController ? Util.GetAxis(((ComboBoxTool)UTM.Tools["Axis Selector"]).SelectedIndex) : -1);
            UTM.Tools["Brushless"].SharedProps.Enabled = DriveOrController.CalConfigCapable(CALCONFIG.BRUSHLESS, DriveOrController.IsController ? Util.GetAxis(((ComboBoxTool)UTM.Tools["Axis Selector"]).SelectedIndex) : -1);
            // The parameter filter is refreshed after the tool states are set.
            ParamFilterBy(null);
        }

        private void analyze_CaptureEvent(CaptureEventType e)
        {
            // Capture events may arrive off the UI thread, so toolbar changes are posted through
            // the Context.
            if (e == CaptureEventType.CaptureSaved) Context.Post(state =>
            {
                /*  enable the save capture buttons  */
                ((ButtonTool)UTM.Tools["Save As CSV"]).SharedProps.Enabled = true;
                ((ButtonTool)UTM.Tools["Save As PDF"]).SharedProps.Enabled = true;
            }, null);
        }
        /// <summary>
        /// The Load Capture list is rebuilt from the device directory each time it opens.
        /// </summary>
        private void LoadCapture_BeforeToolDropdown(object sender, BeforeToolDropdownEventArgs e)
        {
            /*  get rid of the current drop-down list completely  */
            ((PopupMenuTool)UTM.Tools["Load Capture"]).Tools.Clear();

            /*  find all tools in the UltraToolbarsManager whose Category is CAPFILE and remove them  */
            List<ToolBase> capFileTools = new List<ToolBase>();
            // Both capture drop-downs share the CAPFILE category, so opening either one also
            // removes the buttons the other created.
            foreach (ToolBase t in UTM.Tools)
                if (t.SharedProps.Category == "CAPFILE") capFileTools.Add(t);
            // Removal happens in a second pass because removing from UTM.Tools while enumerating
            // it would invalidate the enumeration.
            foreach (ToolBase t in capFileTools) UTM.Tools.Remove(t);

            /*  capture files: CAPFILE - FLASH??.CAP respectively  */
            Int32 i = 0;
            foreach (var d in DriveOrController.FSDirectory())
            {        //  8-May-2014 3:39 PM
                // The match is a case-insensitive substring test, so "X.CAPTURE" or "A.CAP.BAK"
                // also match; an empty directory leaves the menu empty.
                if (d.FileName.ToUpper().Contains(".CAP"))
                {
                    // Keys restart at 0 on every drop-down, which is safe only because the earlier
                    // CAPFILE buttons were removed first; Add would otherwise meet a duplicate
                    // key.
                    var toolKey = "CAPFILE_LOAD_" + i++;
                    var bt = new ButtonTool(toolKey)
                    {
                        SharedProps =
                        {
                            Category = "CAPFILE",
                            Caption = d.FileName
                        }
                    };
                    // A tool must exist in the manager's collection before the popup can reference
                    // it by key with AddTool.
                    UTM.Tools.Add(bt);
                    ((PopupMenuTool)UTM.Tools["Load Capture"]).Tools.AddTool(toolKey);
                }
            }
        }

        /*  Remove Capture File... Delete button is clicked  */
        private void DeleteCapture_BeforeToolDropdown(object sender, BeforeToolDropdownEventArgs e)
        {            
            /*  get rid of the current drop-down list completely  */
            ((PopupMenuTool)UTM.Tools["Delete Capture"]).Tools.Clear();            

            /*  find all tools in the UltraToolbarsManager whose Category is CAPFILE and remove them  */
            List<ToolBase> capFileTools = new List<ToolBase>();
            foreach (ToolBase t in UTM.Tools)
                if (t.SharedProps.Category == "CAPFILE") capFileTools.Add(t);
            foreach (ToolBase t in capFileTools) UTM.Tools.Remove(t);
            
            /*  capture files: CAPFILE - FLASH??.CAP respectively  */
            Int32 i = 0;
            foreach (var d in DriveOrController.FSDirectory())
            {        //  8-May-2014 3:39 PM
                if (d.FileName.ToUpper().Contains(".CAP"))
                {
                    var toolKey = "CAPFILE_DEL_" + i++;
                    var bt = new ButtonTool(toolKey)
                    {
                        SharedProps =
                        {
                            Category = "CAPFILE",
                            Caption = d.FileName
                        }
                    };
                    UTM.Tools.Add(bt);
                    ((PopupMenuTool)UTM.Tools["Delete Capture"]).Tools.AddTool(toolKey);
                }
            }
        }
    }
}
