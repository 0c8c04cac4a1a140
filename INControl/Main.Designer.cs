using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGauge;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.VisualBasic;

namespace DorroBex
{
	public partial class Main : System.Windows.Forms.Form, DriveOrControllerUI
	{
		// Builds one of the eight identical user gauges on the default page: a dark framed
		// linear gauge behind a segmented digital readout, with a "click" hint and a units label.
		private void InitUserGauge(Infragistics.Win.UltraWinGauge.UltraGauge gauge, string name, System.Drawing.Point location, int tabIndex)
		{
			Infragistics.UltraGauge.Resources.BoxAnnotation unitsAnnotation = new Infragistics.UltraGauge.Resources.BoxAnnotation();
			Infragistics.UltraGauge.Resources.SolidFillBrushElement unitsBrush = new Infragistics.UltraGauge.Resources.SolidFillBrushElement();
			Infragistics.UltraGauge.Resources.BoxAnnotation clickAnnotation = new Infragistics.UltraGauge.Resources.BoxAnnotation();
			Infragistics.UltraGauge.Resources.SolidFillBrushElement clickBrush = new Infragistics.UltraGauge.Resources.SolidFillBrushElement();
			Infragistics.UltraGauge.Resources.LinearGauge frameGauge = new Infragistics.UltraGauge.Resources.LinearGauge();
			Infragistics.UltraGauge.Resources.BrushElementGroup frameBrushes = new Infragistics.UltraGauge.Resources.BrushElementGroup();
			Infragistics.UltraGauge.Resources.SimpleGradientBrushElement frameBackBrush = new Infragistics.UltraGauge.Resources.SimpleGradientBrushElement();
			Infragistics.UltraGauge.Resources.SimpleGradientBrushElement frameFaceBrush = new Infragistics.UltraGauge.Resources.SimpleGradientBrushElement();
			Infragistics.UltraGauge.Resources.SimpleGradientBrushElement frameGlossBrush = new Infragistics.UltraGauge.Resources.SimpleGradientBrushElement();
			Infragistics.UltraGauge.Resources.SegmentedDigitalGauge digitalGauge = new Infragistics.UltraGauge.Resources.SegmentedDigitalGauge();
			Infragistics.UltraGauge.Resources.BrushElementGroup digitalBrushes = new Infragistics.UltraGauge.Resources.BrushElementGroup();
			Infragistics.UltraGauge.Resources.SolidFillBrushElement litBrush = new Infragistics.UltraGauge.Resources.SolidFillBrushElement();
			Infragistics.UltraGauge.Resources.SolidFillBrushElement unlitBrush = new Infragistics.UltraGauge.Resources.SolidFillBrushElement();

			unitsAnnotation.Bounds = new System.Drawing.Rectangle(80, 70, 15, 35);
			unitsAnnotation.BoundsMeasure = Infragistics.UltraGauge.Resources.Measure.Percent;
			unitsBrush.Color = System.Drawing.Color.White;
			unitsAnnotation.Label.BrushElements.Add(unitsBrush);
			unitsAnnotation.Label.FormatString = "";
			clickAnnotation.Bounds = new System.Drawing.Rectangle(0, 70, 25, 35);
			clickAnnotation.BoundsMeasure = Infragistics.UltraGauge.Resources.Measure.Percent;
			clickBrush.Color = System.Drawing.Color.GreenYellow;
			clickAnnotation.Label.BrushElements.Add(clickBrush);
			clickAnnotation.Label.FormatString = "click";
			gauge.Annotations.Add(unitsAnnotation);
			gauge.Annotations.Add(clickAnnotation);
			gauge.BackColor = System.Drawing.Color.Transparent;
			gauge.Dock = System.Windows.Forms.DockStyle.Fill;
			frameBackBrush.EndColor = System.Drawing.Color.DimGray;
			frameBackBrush.StartColor = System.Drawing.Color.Black;
			frameFaceBrush.EndColor = System.Drawing.Color.Black;
			frameFaceBrush.RelativeBounds = new System.Drawing.Rectangle(1, 4, 98, 92);
			frameFaceBrush.RelativeBoundsMeasure = Infragistics.UltraGauge.Resources.Measure.Percent;
			frameFaceBrush.StartColor = System.Drawing.Color.DimGray;
			frameGlossBrush.EndColor = System.Drawing.Color.FromArgb(30, 255, 255, 255);
			frameGlossBrush.RelativeBounds = new System.Drawing.Rectangle(0, 4, 100, 50);
			frameGlossBrush.RelativeBoundsMeasure = Infragistics.UltraGauge.Resources.Measure.Percent;
			frameGlossBrush.StartColor = System.Drawing.Color.FromArgb(110, 255, 255, 255);
			frameBrushes.BrushElements.Add(frameBackBrush);
			frameBrushes.BrushElements.Add(frameFaceBrush);
			frameBrushes.BrushElements.Add(frameGlossBrush);
			frameGauge.BrushElements.Add(frameBrushes);
			frameGauge.CornerExtent = 12D;
			frameGauge.Margin = new Infragistics.UltraGauge.Resources.Margin(0D, 0D, 0D, 0D, Infragistics.UltraGauge.Resources.Measure.Pixels);
			digitalGauge.BrushElements.Add(digitalBrushes);
			digitalGauge.Digits = 12;
			digitalGauge.DigitSpacing = 7D;
			litBrush.Color = System.Drawing.Color.GreenYellow;
			digitalGauge.FontBrushElements.Add(litBrush);
			digitalGauge.Margin = new Infragistics.UltraGauge.Resources.Margin(5D, 5D, 0D, 20D, Infragistics.UltraGauge.Resources.Measure.Percent);
			digitalGauge.Mode = Infragistics.UltraGauge.Resources.SegmentMode.SevenSegment;
			digitalGauge.Text = "000.0";
			unlitBrush.Color = System.Drawing.Color.FromArgb(50, 90, 90, 90);
			digitalGauge.UnlitBrushElements.Add(unlitBrush);
			gauge.Gauges.Add(frameGauge);
			gauge.Gauges.Add(digitalGauge);
			gauge.Location = location;
			gauge.Margin = new System.Windows.Forms.Padding(4);
			gauge.Name = name;
			gauge.Size = new System.Drawing.Size(297, 56);
			gauge.TabIndex = tabIndex;
			gauge.Click += new System.EventHandler(this.userGaugeClick);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance addNewBoxAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance addNewBoxButtonAppearance = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
			Infragistics.Win.UltraWinGrid.UltraGridBand paramBand = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn colParameter = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Parameter");
			Infragistics.Win.UltraWinGrid.UltraGridColumn colCategory = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Category");
			Infragistics.Win.UltraWinGrid.UltraGridColumn colValue = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Value");
			Infragistics.Win.UltraWinGrid.UltraGridColumn colUnits = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Units");
			Infragistics.Win.UltraWinGrid.UltraGridColumn colDescription = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
			Infragistics.Win.UltraWinGrid.UltraGridColumn colAxis = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Axis", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
			Infragistics.Win.Appearance bandHeaderAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance captionAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance groupByBoxAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance groupByBandLabelAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance groupByPromptAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance cellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance headerAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance rowAlternateAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance rowAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance rowSelectorAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance selectedCellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance selectedRowAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance templateAddRowAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinScrollBar.ScrollBarLook scrollBarLook = new Infragistics.Win.UltraWinScrollBar.ScrollBarLook();
			Infragistics.Win.Appearance scrollBarAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance scrollBarHorizontalAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance scrollBarVerticalAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance trackHorizontalAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance trackVerticalAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinDataSource.UltraDataColumn dataColParameter = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Parameter");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn dataColCategory = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Category");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn dataColValue = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Value");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn dataColUnits = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Units");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn dataColDescription = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn dataColAxis = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Axis");
			Infragistics.Win.UltraWinToolbars.ButtonTool footerExit = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
			Infragistics.Win.UltraWinToolbars.ButtonTool menuDebugWindow = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open Debug Window");
			Infragistics.Win.UltraWinToolbars.LabelTool menuProductLabel = new Infragistics.Win.UltraWinToolbars.LabelTool("DorroBexLabel");
			Infragistics.Win.UltraWinToolbars.TextBoxTool menuVersion = new Infragistics.Win.UltraWinToolbars.TextBoxTool("Version");
			Infragistics.Win.UltraWinToolbars.LabelTool menuBlank1 = new Infragistics.Win.UltraWinToolbars.LabelTool("Blank");
			Infragistics.Win.UltraWinToolbars.LabelTool menuBlank2 = new Infragistics.Win.UltraWinToolbars.LabelTool("Blank");
			Infragistics.Win.UltraWinToolbars.LabelTool menuBlank3 = new Infragistics.Win.UltraWinToolbars.LabelTool("Blank");
			Infragistics.Win.UltraWinToolbars.LabelTool menuBlank4 = new Infragistics.Win.UltraWinToolbars.LabelTool("Blank");
			Infragistics.Win.UltraWinToolbars.LabelTool menuBlank5 = new Infragistics.Win.UltraWinToolbars.LabelTool("Blank");
			Infragistics.Win.UltraWinToolbars.LabelTool menuBlank6 = new Infragistics.Win.UltraWinToolbars.LabelTool("Blank");
			Infragistics.Win.UltraWinToolbars.LabelTool menuBlank7 = new Infragistics.Win.UltraWinToolbars.LabelTool("Blank");
			Infragistics.Win.UltraWinToolbars.LabelTool menuCopyright = new Infragistics.Win.UltraWinToolbars.LabelTool("CopyrightLabel");
			Infragistics.Win.UltraWinToolbars.RibbonTab configureTab = new Infragistics.Win.UltraWinToolbars.RibbonTab("Configure");
			Infragistics.Win.UltraWinToolbars.RibbonGroup motorGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Configure_Motor");
			Infragistics.Win.UltraWinToolbars.ButtonTool motorParamsButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Motor Parameters");
			Infragistics.Win.UltraWinToolbars.ButtonTool currentLoopButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Current Loop");
			Infragistics.Win.UltraWinToolbars.ButtonTool loadDatabaseButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Load from Database...");
			Infragistics.Win.UltraWinToolbars.RibbonGroup driveGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Configure_Drive");
			Infragistics.Win.UltraWinToolbars.ButtonTool driveConfigButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Configuration");
			Infragistics.Win.UltraWinToolbars.ButtonTool driveVelocityButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Velocity Loop");
			Infragistics.Win.UltraWinToolbars.ButtonTool drivePositionButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Position Loop");
			Infragistics.Win.UltraWinToolbars.ButtonTool driveCommandButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Command");
			Infragistics.Win.UltraWinToolbars.ButtonTool driveIOButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("IO");
			Infragistics.Win.UltraWinToolbars.ButtonTool driveAuxPidButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aux PID");
			Infragistics.Win.UltraWinToolbars.ButtonTool driveInputButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Input Config");
			Infragistics.Win.UltraWinToolbars.ButtonTool driveOutputButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Output Config");
			Infragistics.Win.UltraWinToolbars.ButtonTool driveFreqButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Freq Stimulus");
			Infragistics.Win.UltraWinToolbars.RibbonGroup toolsGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Tools");
			Infragistics.Win.UltraWinToolbars.ButtonTool calcGainsButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Calculate Current Loop Gains");
			Infragistics.Win.UltraWinToolbars.ButtonTool calibrateAdcButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Calibrate ADC");
			Infragistics.Win.UltraWinToolbars.RibbonGroup saveLoadGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Save/Load");
			Infragistics.Win.UltraWinToolbars.ButtonTool saveConfigButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save Config to File");
			Infragistics.Win.UltraWinToolbars.ButtonTool loadConfigButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Load Config from File");
			Infragistics.Win.UltraWinToolbars.RibbonGroup gaugesGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Gauges");
			Infragistics.Win.UltraWinToolbars.ComboBoxTool gaugeListCombo = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Gauge List");
			Infragistics.Win.UltraWinToolbars.ButtonTool updateGaugesButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Update Gauges");
			Infragistics.Win.Appearance configureTabAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.RibbonTab monitorTab = new Infragistics.Win.UltraWinToolbars.RibbonTab("Monitor");
			Infragistics.Win.UltraWinToolbars.RibbonGroup monitorLoopsGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("MonitorLoops");
			Infragistics.Win.UltraWinToolbars.ButtonTool monCLoopButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("MonCLOOP");
			Infragistics.Win.UltraWinToolbars.ButtonTool monVLoopButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("MonVLOOP");
			Infragistics.Win.UltraWinToolbars.ButtonTool monPLoopButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("MonPLOOP");
			Infragistics.Win.Appearance monitorTabAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.RibbonTab analyzeTab = new Infragistics.Win.UltraWinToolbars.RibbonTab("Analyze");
			Infragistics.Win.UltraWinToolbars.RibbonGroup analyzeDriveGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Drive_Analyze");
			Infragistics.Win.UltraWinToolbars.ButtonTool analyzeConfigButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Configuration");
			Infragistics.Win.UltraWinToolbars.ButtonTool analyzeVelocityButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Velocity Loop");
			Infragistics.Win.UltraWinToolbars.ButtonTool analyzePositionButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Position Loop");
			Infragistics.Win.UltraWinToolbars.ButtonTool analyzeCommandButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Command");
			Infragistics.Win.UltraWinToolbars.RibbonGroup analyzeConfigureGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Configure");
			Infragistics.Win.UltraWinToolbars.RibbonGroup analyzeToolsGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("AnalyzeTools");
			Infragistics.Win.UltraWinToolbars.StateButtonTool autoCaptureButton = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Auto Capture", "");
			Infragistics.Win.UltraWinToolbars.RibbonGroup analyzeSaveGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Save");
			Infragistics.Win.UltraWinToolbars.ButtonTool saveCsvButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save As CSV");
			Infragistics.Win.UltraWinToolbars.ButtonTool savePdfButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save As PDF");
			Infragistics.Win.UltraWinToolbars.RibbonGroup offlineGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Offline");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool loadCaptureMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Load Capture");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool deleteCaptureMenu = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Delete Capture");
			Infragistics.Win.UltraWinToolbars.ButtonTool deleteCapturesButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Delete Captures");
			Infragistics.Win.Appearance analyzeTabAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.RibbonTab diagnoseTab = new Infragistics.Win.UltraWinToolbars.RibbonTab("Diagnose");
			Infragistics.Win.UltraWinToolbars.RibbonGroup diagControlGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("DiagControl");
			Infragistics.Win.UltraWinToolbars.ButtonTool resetButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Reset");
			Infragistics.Win.Appearance diagnoseTabAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.RibbonTab maintainTab = new Infragistics.Win.UltraWinToolbars.RibbonTab("Maintain");
			Infragistics.Win.UltraWinToolbars.RibbonGroup firmwareGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Firmware");
			Infragistics.Win.UltraWinToolbars.ButtonTool updateFirmwareButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Update Firmware");
			Infragistics.Win.UltraWinToolbars.ButtonTool updateXilinxButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Update Xilinx");
			Infragistics.Win.UltraWinToolbars.ButtonTool updateSlaveButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Update Slave FW");
			Infragistics.Win.UltraWinToolbars.ButtonTool updatePackagedButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Update Packaged Firmware");
			Infragistics.Win.UltraWinToolbars.RibbonGroup utilityGroup = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Utility");
			Infragistics.Win.UltraWinToolbars.ButtonTool setTimeButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Set Time/Date");
			Infragistics.Win.UltraWinToolbars.ButtonTool fileManagerButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("File Manager");
			Infragistics.Win.UltraWinToolbars.ButtonTool drivePropsButton = new Infragistics.Win.UltraWinToolbars.ButtonTool("Drive Props");
			Infragistics.Win.Appearance maintainTabAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool quickClose = new Infragistics.Win.UltraWinToolbars.ButtonTool("Close");
			Infragistics.Win.UltraWinToolbars.ButtonTool quickReconnect = new Infragistics.Win.UltraWinToolbars.ButtonTool("Reconnect");
			Infragistics.Win.UltraWinToolbars.ComboBoxTool quickAxisSelector = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Axis Selector");
			Infragistics.Win.UltraWinToolbars.UltraToolbar tbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("TBar1");
			Infragistics.Win.UltraWinToolbars.ButtonTool tbarEnableOn = new Infragistics.Win.UltraWinToolbars.ButtonTool("EN=ON");
			Infragistics.Win.UltraWinToolbars.ButtonTool tbarEnableOff = new Infragistics.Win.UltraWinToolbars.ButtonTool("EN=OFF");
			Infragistics.Win.UltraWinToolbars.ButtonTool tbarUpob = new Infragistics.Win.UltraWinToolbars.ButtonTool("UPOB");
			Infragistics.Win.UltraWinToolbars.ButtonTool tbarLlf1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("LLF1");
			Infragistics.Win.UltraWinToolbars.ButtonTool tbarLlf0 = new Infragistics.Win.UltraWinToolbars.ButtonTool("LLF0");
			Infragistics.Win.UltraWinToolbars.ComboBoxTool tbarLlf = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("LLF");
			Infragistics.Win.UltraWinToolbars.ButtonTool tbarMagAlign = new Infragistics.Win.UltraWinToolbars.ButtonTool("MagAlign");
			Infragistics.Win.UltraWinToolbars.ButtonTool tbarSinCos = new Infragistics.Win.UltraWinToolbars.ButtonTool("SinCos");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool tbarSensorless = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Sensorless");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool tbarBrushless = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Brushless");
			Infragistics.Win.UltraWinToolbars.ButtonTool exitTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
			Infragistics.Win.UltraWinToolbars.ButtonTool updateFirmwareTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Update Firmware");
			Infragistics.Win.UltraWinToolbars.ButtonTool motorParamsTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Motor Parameters");
			Infragistics.Win.UltraWinToolbars.ButtonTool currentLoopTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Current Loop");
			Infragistics.Win.UltraWinToolbars.ButtonTool loadDatabaseTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Load from Database...");
			Infragistics.Win.UltraWinToolbars.ButtonTool configurationTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Configuration");
			Infragistics.Win.UltraWinToolbars.ButtonTool velocityLoopTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Velocity Loop");
			Infragistics.Win.UltraWinToolbars.ButtonTool positionLoopTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Position Loop");
			Infragistics.Win.UltraWinToolbars.ButtonTool saveCsvTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save As CSV");
			Infragistics.Win.UltraWinToolbars.ButtonTool savePdfTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save As PDF");
			Infragistics.Win.UltraWinToolbars.ButtonTool commandTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Command");
			Infragistics.Win.UltraWinToolbars.LabelTool productLabelTool = new Infragistics.Win.UltraWinToolbars.LabelTool("DorroBexLabel");
			Infragistics.Win.Appearance productLabelAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.TextBoxTool versionTool = new Infragistics.Win.UltraWinToolbars.TextBoxTool("Version");
			Infragistics.Win.UltraWinToolbars.LabelTool blankTool = new Infragistics.Win.UltraWinToolbars.LabelTool("Blank");
			Infragistics.Win.UltraWinToolbars.LabelTool copyrightTool = new Infragistics.Win.UltraWinToolbars.LabelTool("CopyrightLabel");
			Infragistics.Win.UltraWinToolbars.ButtonTool enableTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("EN=ON");
			Infragistics.Win.Appearance enableAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool disableTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("EN=OFF");
			Infragistics.Win.Appearance disableAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool monCLoopTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("MonCLOOP");
			Infragistics.Win.UltraWinToolbars.ButtonTool monVLoopTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("MonVLOOP");
			Infragistics.Win.UltraWinToolbars.ButtonTool monPLoopTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("MonPLOOP");
			Infragistics.Win.UltraWinToolbars.ControlContainerTool configureContainerTool = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("Configure");
			Infragistics.Win.UltraWinToolbars.LabelTool emptyTool = new Infragistics.Win.UltraWinToolbars.LabelTool("EMPTY");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool axisQuickLoadTool = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Axis Quick Load");
			Infragistics.Win.UltraWinToolbars.ButtonTool aqlVcmdVelf = new Infragistics.Win.UltraWinToolbars.ButtonTool("VCMD,VELF");
			Infragistics.Win.UltraWinToolbars.ButtonTool aqlIqrefIq = new Infragistics.Win.UltraWinToolbars.ButtonTool("IQREF,IQ");
			Infragistics.Win.UltraWinToolbars.ButtonTool aqlIqref = new Infragistics.Win.UltraWinToolbars.ButtonTool("IQREF");
			Infragistics.Win.UltraWinToolbars.ButtonTool aqlTrqc = new Infragistics.Win.UltraWinToolbars.ButtonTool("TRQC");
			Infragistics.Win.UltraWinToolbars.ButtonTool vcmdVelfTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("VCMD,VELF");
			Infragistics.Win.UltraWinToolbars.ButtonTool iqrefIqTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("IQREF,IQ");
			Infragistics.Win.UltraWinToolbars.ButtonTool trqcTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("TRQC");
			Infragistics.Win.UltraWinToolbars.ButtonTool iqrefTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("IQREF");
			Infragistics.Win.UltraWinToolbars.ButtonTool calcGainsTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Calculate Current Loop Gains");
			Infragistics.Win.UltraWinToolbars.StateButtonTool autoCaptureTool = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Auto Capture", "");
			Infragistics.Win.UltraWinToolbars.ButtonTool resetTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Reset");
			Infragistics.Win.Appearance resetLargeAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance resetSmallAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool inputConfigTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Input Config");
			Infragistics.Win.UltraWinToolbars.ButtonTool outputConfigTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Output Config");
			Infragistics.Win.UltraWinToolbars.ButtonTool calibrateAdcTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Calibrate ADC");
			Infragistics.Win.UltraWinToolbars.ButtonTool saveConfigTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save Config to File");
			Infragistics.Win.UltraWinToolbars.ButtonTool loadConfigTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Load Config from File");
			Infragistics.Win.UltraWinToolbars.ButtonTool debugWindowTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open Debug Window");
			Infragistics.Win.Appearance debugWindowAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool ioTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("IO");
			Infragistics.Win.UltraWinToolbars.ButtonTool auxPidTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Aux PID");
			Infragistics.Win.UltraWinToolbars.ComboBoxTool llfTool = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("LLF");
			Infragistics.Win.ValueList llfValueList = new Infragistics.Win.ValueList(0);
			Infragistics.Win.ValueListItem llfItem0 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem llfItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.UltraWinToolbars.ButtonTool llf1Tool = new Infragistics.Win.UltraWinToolbars.ButtonTool("LLF1");
			Infragistics.Win.UltraWinToolbars.ButtonTool llf0Tool = new Infragistics.Win.UltraWinToolbars.ButtonTool("LLF0");
			Infragistics.Win.UltraWinToolbars.ButtonTool magAlignTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("MagAlign");
			Infragistics.Win.UltraWinToolbars.ButtonTool upobTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("UPOB");
			Infragistics.Win.UltraWinToolbars.ButtonTool closeTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Close");
			Infragistics.Win.Appearance closeAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool reconnectTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Reconnect");
			Infragistics.Win.Appearance reconnectAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ComboBoxTool gaugeListTool = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Gauge List");
			Infragistics.Win.ValueList gaugeValueList = new Infragistics.Win.ValueList(0);
			Infragistics.Win.ValueListItem gaugeItemDefault = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem gaugeItemPosition = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem gaugeItemIO = new Infragistics.Win.ValueListItem();
			Infragistics.Win.UltraWinToolbars.ButtonTool updateGaugesTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Update Gauges");
			Infragistics.Win.UltraWinToolbars.ComboBoxTool axisSelectorTool = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Axis Selector");
			Infragistics.Win.ValueList axisValueList = new Infragistics.Win.ValueList(0);
			Infragistics.Win.ValueListItem axisItemMaster = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem axisItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem axisItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem axisItem3 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem axisItem4 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem axisItem5 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem axisItem6 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.UltraWinToolbars.ButtonTool updateXilinxTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Update Xilinx");
			Infragistics.Win.UltraWinToolbars.ButtonTool updateSlaveTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Update Slave FW");
			Infragistics.Win.UltraWinToolbars.ButtonTool sinCosTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("SinCos");
			Infragistics.Win.UltraWinToolbars.ButtonTool setTimeTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Set Time/Date");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool loadCaptureTool = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Load Capture");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool deleteCaptureTool = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Delete Capture");
			Infragistics.Win.UltraWinToolbars.ButtonTool deleteCapturesTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Delete Captures");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool sensorlessTool = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Sensorless");
			Infragistics.Win.UltraWinToolbars.ButtonTool sensorlessCalibration = new Infragistics.Win.UltraWinToolbars.ButtonTool("SLCalibration");
			Infragistics.Win.UltraWinToolbars.ButtonTool sensorlessConfiguration = new Infragistics.Win.UltraWinToolbars.ButtonTool("SLConfiguration");
			Infragistics.Win.UltraWinToolbars.ButtonTool slCalibrationTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("SLCalibration");
			Infragistics.Win.UltraWinToolbars.ButtonTool slConfigurationTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("SLConfiguration");
			Infragistics.Win.UltraWinToolbars.ButtonTool fileManagerTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("File Manager");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool brushlessTool = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Brushless");
			Infragistics.Win.UltraWinToolbars.ButtonTool brushlessAutoRmLm = new Infragistics.Win.UltraWinToolbars.ButtonTool("Auto RM/LM");
			Infragistics.Win.UltraWinToolbars.ButtonTool brushlessAutoConfigure = new Infragistics.Win.UltraWinToolbars.ButtonTool("Auto Configure");
			Infragistics.Win.UltraWinToolbars.ButtonTool autoRmLmTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Auto RM/LM");
			Infragistics.Win.UltraWinToolbars.ButtonTool autoConfigureTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Auto Configure");
			Infragistics.Win.UltraWinToolbars.ButtonTool freqStimulusTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Freq Stimulus");
			Infragistics.Win.UltraWinToolbars.ButtonTool drivePropsTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Drive Props");
			Infragistics.Win.UltraWinToolbars.ButtonTool updatePackagedTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Update Packaged Firmware");
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel tickStatPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.Appearance tickStatAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel conStatPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel onlineStatPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.Appearance onlineStatAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel faultStatPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.Appearance faultStatAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel enableStatPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.Appearance enableStatAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel engModePanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel progressPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel exStatPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.Appearance exStatAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel lastInfoPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.UltraWinTabControl.UltraTab blankTab = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab defaultTab = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab controlTab = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab monitorTabItem = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab analyzeTabItem = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab diagnoseTabItem = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.UltraWinTabControl.UltraTab debugTab = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.Appearance toolTipAppearance = new Infragistics.Win.Appearance();
			this.blankTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.defaultTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.defaultLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.user8 = new Infragistics.Win.UltraWinGauge.UltraGauge();
			this.user7 = new Infragistics.Win.UltraWinGauge.UltraGauge();
			this.user6 = new Infragistics.Win.UltraWinGauge.UltraGauge();
			this.user5 = new Infragistics.Win.UltraWinGauge.UltraGauge();
			this.user4 = new Infragistics.Win.UltraWinGauge.UltraGauge();
			this.user3 = new Infragistics.Win.UltraWinGauge.UltraGauge();
			this.user2 = new Infragistics.Win.UltraWinGauge.UltraGauge();
			this.user1 = new Infragistics.Win.UltraWinGauge.UltraGauge();
			this.paramGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
			this.paramDS = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
			this.controlTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.controlLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.monitorTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.monitorLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.analyzeTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.analyzeLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.ax4 = new System.Windows.Forms.ComboBox();
			this.ax3 = new System.Windows.Forms.ComboBox();
			this.ax2 = new System.Windows.Forms.ComboBox();
			this.rightanalyzelabel = new System.Windows.Forms.Label();
			this.achart = new C1.Win.C1Chart.C1Chart();
			this.aStatStrip = new System.Windows.Forms.StatusStrip();
			this.CaptureStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.CaptureInterval = new System.Windows.Forms.ToolStripDropDownButton();
			this.capinterval1 = new System.Windows.Forms.ToolStripMenuItem();
			this.capinterval2 = new System.Windows.Forms.ToolStripMenuItem();
			this.capinterval5 = new System.Windows.Forms.ToolStripMenuItem();
			this.capinterval10 = new System.Windows.Forms.ToolStripMenuItem();
			this.capinterval15 = new System.Windows.Forms.ToolStripMenuItem();
			this.capinterval20 = new System.Windows.Forms.ToolStripMenuItem();
			this.capinterval25 = new System.Windows.Forms.ToolStripMenuItem();
			this.capinterval50 = new System.Windows.Forms.ToolStripMenuItem();
			this.capinterval100 = new System.Windows.Forms.ToolStripMenuItem();
			this.capinterval200 = new System.Windows.Forms.ToolStripMenuItem();
			this.CaptureDepth = new System.Windows.Forms.ToolStripDropDownButton();
			this.capdRT = new System.Windows.Forms.ToolStripMenuItem();
			this.capd100 = new System.Windows.Forms.ToolStripMenuItem();
			this.capd250 = new System.Windows.Forms.ToolStripMenuItem();
			this.capd500 = new System.Windows.Forms.ToolStripMenuItem();
			this.capd1000 = new System.Windows.Forms.ToolStripMenuItem();
			this.capd1500 = new System.Windows.Forms.ToolStripMenuItem();
			this.capd2000 = new System.Windows.Forms.ToolStripMenuItem();
			this.capd2500 = new System.Windows.Forms.ToolStripMenuItem();
			this.ABValues = new System.Windows.Forms.ToolStripStatusLabel();
			this.XYYValues = new System.Windows.Forms.ToolStripStatusLabel();
			this.leftanalyzelabel = new System.Windows.Forms.Label();
			this.CapTrigLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.trigP = new System.Windows.Forms.ComboBox();
			this.trigPosLabel = new System.Windows.Forms.Label();
			this.TRIG2Label = new System.Windows.Forms.Label();
			this.TRIG1Label = new System.Windows.Forms.Label();
			this.trigVarLabel = new System.Windows.Forms.Label();
			this.capButton = new System.Windows.Forms.Button();
			this.trigModeLabel = new System.Windows.Forms.Label();
			this.trigMode = new System.Windows.Forms.ComboBox();
			this.trigVar = new System.Windows.Forms.ComboBox();
			this.trig1 = new System.Windows.Forms.TextBox();
			this.trig2 = new System.Windows.Forms.TextBox();
			this.trigax = new System.Windows.Forms.ComboBox();
			this.cpanel1 = new System.Windows.Forms.ComboBox();
			this.cpanel2 = new System.Windows.Forms.ComboBox();
			this.cpanel3 = new System.Windows.Forms.ComboBox();
			this.cpanel4 = new System.Windows.Forms.ComboBox();
			this.ax1 = new System.Windows.Forms.ComboBox();
			this.diagnoseTabPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.diagLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.faultTB = new System.Windows.Forms.TextBox();
			this.debugPage = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this._Main_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.UTM = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._Main_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._Main_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._Main_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.statusBar = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
			this.mainTS = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
			this.mainTS_Shared = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this.openBIN = new System.Windows.Forms.OpenFileDialog();
			this.openPackagedFirmware = new System.Windows.Forms.OpenFileDialog();
			this.MIL = new System.Windows.Forms.ImageList(this.components);
			this.upop = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
			this.tickStatusImages = new System.Windows.Forms.ImageList(this.components);
			this.mainIL = new System.Windows.Forms.ImageList(this.components);
			this.UTTM = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
			this.PDF = new C1.C1Pdf.C1PdfDocument();
			this.savePDF = new System.Windows.Forms.SaveFileDialog();
			this.saveCSV = new System.Windows.Forms.SaveFileDialog();
			this.saveCONFIG = new System.Windows.Forms.SaveFileDialog();
			this.loadCONFIG = new System.Windows.Forms.OpenFileDialog();
			this.openPOB = new System.Windows.Forms.OpenFileDialog();
			this.openBIT = new System.Windows.Forms.OpenFileDialog();
			this.defaultTabPage.SuspendLayout();
			this.defaultLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.paramGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.paramDS)).BeginInit();
			this.controlTabPage.SuspendLayout();
			this.monitorTabPage.SuspendLayout();
			this.analyzeTabPage.SuspendLayout();
			this.analyzeLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.achart)).BeginInit();
			this.aStatStrip.SuspendLayout();
			this.CapTrigLayoutPanel.SuspendLayout();
			this.diagnoseTabPage.SuspendLayout();
			this.diagLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.UTM)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mainTS)).BeginInit();
			this.mainTS.SuspendLayout();
			this.SuspendLayout();
			//
			// blankTabPage
			//
			this.blankTabPage.Location = new System.Drawing.Point(-10000, -10000);
			this.blankTabPage.Margin = new System.Windows.Forms.Padding(4);
			this.blankTabPage.Name = "blankTabPage";
			this.blankTabPage.Size = new System.Drawing.Size(1067, 528);
			//
			// defaultTabPage
			//
			this.defaultTabPage.Controls.Add(this.defaultLayoutPanel);
			this.defaultTabPage.Location = new System.Drawing.Point(0, 0);
			this.defaultTabPage.Margin = new System.Windows.Forms.Padding(4);
			this.defaultTabPage.Name = "defaultTabPage";
			this.defaultTabPage.Size = new System.Drawing.Size(1067, 528);
			//
			// defaultLayoutPanel
			//
			this.defaultLayoutPanel.AutoSize = true;
			this.defaultLayoutPanel.ColumnCount = 3;
			this.defaultLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55.55556F));
			this.defaultLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.defaultLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 44.44444F));
			this.defaultLayoutPanel.Controls.Add(this.user8, 2, 7);
			this.defaultLayoutPanel.Controls.Add(this.user7, 2, 6);
			this.defaultLayoutPanel.Controls.Add(this.user6, 2, 5);
			this.defaultLayoutPanel.Controls.Add(this.user5, 2, 4);
			this.defaultLayoutPanel.Controls.Add(this.user4, 2, 3);
			this.defaultLayoutPanel.Controls.Add(this.user3, 2, 2);
			this.defaultLayoutPanel.Controls.Add(this.user2, 2, 1);
			this.defaultLayoutPanel.Controls.Add(this.user1, 2, 0);
			this.defaultLayoutPanel.Controls.Add(this.paramGrid, 0, 0);
			this.defaultLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.defaultLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.defaultLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
			this.defaultLayoutPanel.Name = "defaultLayoutPanel";
			this.defaultLayoutPanel.RowCount = 9;
			for (int r = 0; r < 8; r++) {
				this.defaultLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 64F));
			}
			this.defaultLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.defaultLayoutPanel.Size = new System.Drawing.Size(1067, 528);
			this.defaultLayoutPanel.TabIndex = 0;
			//
			// user gauges
			//
			this.InitUserGauge(this.user8, "user8", new System.Drawing.Point(766, 452), 17);
			this.InitUserGauge(this.user7, "user7", new System.Drawing.Point(766, 388), 16);
			this.InitUserGauge(this.user6, "user6", new System.Drawing.Point(766, 324), 15);
			this.InitUserGauge(this.user5, "user5", new System.Drawing.Point(766, 260), 14);
			this.InitUserGauge(this.user4, "user4", new System.Drawing.Point(766, 196), 13);
			this.InitUserGauge(this.user3, "user3", new System.Drawing.Point(766, 132), 12);
			this.InitUserGauge(this.user2, "user2", new System.Drawing.Point(766, 68), 11);
			this.InitUserGauge(this.user1, "user1", new System.Drawing.Point(766, 4), 5);
			//
			// paramGrid
			//
			this.defaultLayoutPanel.SetColumnSpan(this.paramGrid, 2);
			this.paramGrid.DataSource = this.paramDS;
			addNewBoxAppearance.BackColor = System.Drawing.Color.White;
			addNewBoxAppearance.BackColor2 = System.Drawing.Color.FromArgb(221, 221, 221);
			addNewBoxAppearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			addNewBoxAppearance.ForeColor = System.Drawing.Color.FromArgb(21, 27, 85);
			this.paramGrid.DisplayLayout.AddNewBox.Appearance = addNewBoxAppearance;
			this.paramGrid.DisplayLayout.AddNewBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			addNewBoxButtonAppearance.ForeColor = System.Drawing.Color.FromArgb(21, 27, 85);
			addNewBoxButtonAppearance.ImageBackground = (System.Drawing.Image)resources.GetObject("appearance2.ImageBackground");
			addNewBoxButtonAppearance.ImageBackgroundAlpha = Infragistics.Win.Alpha.Opaque;
			addNewBoxButtonAppearance.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(6, 3, 6, 3);
			addNewBoxButtonAppearance.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			this.paramGrid.DisplayLayout.AddNewBox.ButtonAppearance = addNewBoxButtonAppearance;
			this.paramGrid.DisplayLayout.AddNewBox.ButtonConnectorColor = System.Drawing.Color.FromArgb(21, 27, 85);
			this.paramGrid.DisplayLayout.AddNewBox.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
			this.paramGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
			colParameter.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
			colParameter.Header.Editor = null;
			colParameter.Header.VisiblePosition = 0;
			colParameter.LockedWidth = true;
			colParameter.Width = 86;
			colCategory.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
			colCategory.Header.Editor = null;
			colCategory.Header.VisiblePosition = 1;
			colCategory.Hidden = true;
			colValue.Header.Editor = null;
			colValue.Header.VisiblePosition = 2;
			colUnits.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
			colUnits.Header.Editor = null;
			colUnits.Header.VisiblePosition = 3;
			colUnits.Width = 66;
			colDescription.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
			colDescription.Header.Editor = null;
			colDescription.Header.VisiblePosition = 5;
			colDescription.Width = 271;
			colAxis.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
			colAxis.Header.Editor = null;
			colAxis.Header.VisiblePosition = 4;
			colAxis.LockedWidth = true;
			colAxis.Width = 65;
			paramBand.Columns.AddRange(new object[] { colParameter, colCategory, colValue, colUnits, colDescription, colAxis });
			bandHeaderAppearance.FontData.Name = "Tahoma";
			bandHeaderAppearance.FontData.SizeInPoints = 9F;
			bandHeaderAppearance.ForeColor = System.Drawing.Color.RoyalBlue;
			bandHeaderAppearance.TextHAlignAsString = "Center";
			paramBand.Header.Appearance = bandHeaderAppearance;
			paramBand.Header.Caption = "Filtered";
			paramBand.Header.Editor = null;
			paramBand.HeaderVisible = true;
			paramBand.Indentation = 0;
			this.paramGrid.DisplayLayout.BandsSerializer.Add(paramBand);
			captionAppearance.FontData.Name = "Verdana";
			captionAppearance.TextHAlignAsString = "Right";
			this.paramGrid.DisplayLayout.CaptionAppearance = captionAppearance;
			this.paramGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			this.paramGrid.DisplayLayout.FixedHeaderOffImage = (System.Drawing.Image)resources.GetObject("paramGrid.DisplayLayout.FixedHeaderOffImage");
			this.paramGrid.DisplayLayout.FixedHeaderOnImage = (System.Drawing.Image)resources.GetObject("paramGrid.DisplayLayout.FixedHeaderOnImage");
			this.paramGrid.DisplayLayout.FixedRowOffImage = (System.Drawing.Image)resources.GetObject("paramGrid.DisplayLayout.FixedRowOffImage");
			this.paramGrid.DisplayLayout.FixedRowOnImage = (System.Drawing.Image)resources.GetObject("paramGrid.DisplayLayout.FixedRowOnImage");
			groupByBoxAppearance.FontData.BoldAsString = "True";
			groupByBoxAppearance.FontData.Name = "Trebuchet MS";
			groupByBoxAppearance.FontData.SizeInPoints = 10F;
			groupByBoxAppearance.ForeColor = System.Drawing.Color.FromArgb(60, 127, 177);
			groupByBoxAppearance.ImageBackground = (System.Drawing.Image)resources.GetObject("appearance5.ImageBackground");
			groupByBoxAppearance.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(0, 2, 0, 3);
			groupByBoxAppearance.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			this.paramGrid.DisplayLayout.GroupByBox.Appearance = groupByBoxAppearance;
			groupByBandLabelAppearance.ForeColor = System.Drawing.SystemColors.GrayText;
			this.paramGrid.DisplayLayout.GroupByBox.BandLabelAppearance = groupByBandLabelAppearance;
			this.paramGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.InsetSoft;
			this.paramGrid.DisplayLayout.GroupByBox.ButtonBorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.paramGrid.DisplayLayout.GroupByBox.Hidden = true;
			groupByPromptAppearance.BackColor = System.Drawing.SystemColors.ControlLightLight;
			groupByPromptAppearance.BackColor2 = System.Drawing.SystemColors.Control;
			groupByPromptAppearance.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
			groupByPromptAppearance.ForeColor = System.Drawing.SystemColors.GrayText;
			this.paramGrid.DisplayLayout.GroupByBox.PromptAppearance = groupByPromptAppearance;
			this.paramGrid.DisplayLayout.MaxColScrollRegions = 1;
			this.paramGrid.DisplayLayout.MaxRowScrollRegions = 1;
			cellAppearance.FontData.Name = "Tahoma";
			this.paramGrid.DisplayLayout.Override.CellAppearance = cellAppearance;
			this.paramGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
			this.paramGrid.DisplayLayout.Override.CellPadding = 0;
			headerAppearance.BackColor = System.Drawing.Color.WhiteSmoke;
			headerAppearance.FontData.BoldAsString = "True";
			headerAppearance.FontData.Name = "Tahoma";
			headerAppearance.FontData.SizeInPoints = 8F;
			headerAppearance.TextHAlignAsString = "Left";
			headerAppearance.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
			this.paramGrid.DisplayLayout.Override.HeaderAppearance = headerAppearance;
			rowAlternateAppearance.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.paramGrid.DisplayLayout.Override.RowAlternateAppearance = rowAlternateAppearance;
			rowAppearance.BorderColor = System.Drawing.Color.Transparent;
			this.paramGrid.DisplayLayout.Override.RowAppearance = rowAppearance;
			rowSelectorAppearance.BackColor = System.Drawing.Color.White;
			this.paramGrid.DisplayLayout.Override.RowSelectorAppearance = rowSelectorAppearance;
			this.paramGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			selectedCellAppearance.BorderColor = System.Drawing.Color.Transparent;
			selectedCellAppearance.ForeColor = System.Drawing.Color.Black;
			this.paramGrid.DisplayLayout.Override.SelectedCellAppearance = selectedCellAppearance;
			selectedRowAppearance.BorderColor = System.Drawing.Color.Transparent;
			selectedRowAppearance.ForeColor = System.Drawing.Color.FromArgb(21, 27, 85);
			selectedRowAppearance.ImageBackground = (System.Drawing.Image)resources.GetObject("appearance14.ImageBackground");
			selectedRowAppearance.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(1, 1, 1, 4);
			selectedRowAppearance.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			this.paramGrid.DisplayLayout.Override.SelectedRowAppearance = selectedRowAppearance;
			templateAddRowAppearance.BackColor = System.Drawing.SystemColors.ControlLight;
			this.paramGrid.DisplayLayout.Override.TemplateAddRowAppearance = templateAddRowAppearance;
			scrollBarAppearance.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 4, 2, 4);
			scrollBarAppearance.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			scrollBarLook.Appearance = scrollBarAppearance;
			scrollBarHorizontalAppearance.ImageBackground = (System.Drawing.Image)resources.GetObject("appearance17.ImageBackground");
			scrollBarHorizontalAppearance.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(3, 2, 3, 2);
			scrollBarLook.AppearanceHorizontal = scrollBarHorizontalAppearance;
			scrollBarVerticalAppearance.ImageBackground = (System.Drawing.Image)resources.GetObject("appearance18.ImageBackground");
			scrollBarVerticalAppearance.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 3, 2, 3);
			scrollBarVerticalAppearance.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			scrollBarLook.AppearanceVertical = scrollBarVerticalAppearance;
			trackHorizontalAppearance.ImageBackground = (System.Drawing.Image)resources.GetObject("appearance19.ImageBackground");
			trackHorizontalAppearance.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(0, 2, 0, 1);
			scrollBarLook.TrackAppearanceHorizontal = trackHorizontalAppearance;
			trackVerticalAppearance.ImageBackground = (System.Drawing.Image)resources.GetObject("appearance20.ImageBackground");
			trackVerticalAppearance.ImageBackgroundStretchMargins = new Infragistics.Win.ImageBackgroundStretchMargins(2, 0, 1, 0);
			trackVerticalAppearance.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Stretched;
			scrollBarLook.TrackAppearanceVertical = trackVerticalAppearance;
			this.paramGrid.DisplayLayout.ScrollBarLook = scrollBarLook;
			this.paramGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.paramGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.paramGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this.paramGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.paramGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.paramGrid.Location = new System.Drawing.Point(4, 4);
			this.paramGrid.Margin = new System.Windows.Forms.Padding(4);
			this.paramGrid.Name = "paramGrid";
			this.defaultLayoutPanel.SetRowSpan(this.paramGrid, 9);
			this.paramGrid.Size = new System.Drawing.Size(754, 525);
			this.paramGrid.TabIndex = 0;
			this.paramGrid.Text = "Grid Caption Area";
			this.paramGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.paramGrid_InitializeLayout);
			this.paramGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.paramGrid_CellChange);
			this.paramGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.paramGrid_KeyDown);
			this.paramGrid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.paramGrid_KeyPress);
			//
			// paramDS
			//
			this.paramDS.Band.AllowAdd = Infragistics.Win.DefaultableBoolean.False;
			this.paramDS.Band.Columns.AddRange(new object[] { dataColParameter, dataColCategory, dataColValue, dataColUnits, dataColDescription, dataColAxis });
			this.paramDS.CellDataRequested += new Infragistics.Win.UltraWinDataSource.CellDataRequestedEventHandler(this.paramDS_CellDataRequested);
			this.paramDS.CellDataUpdating += new Infragistics.Win.UltraWinDataSource.CellDataUpdatingEventHandler(this.paramDS_CellDataUpdating);
			//
			// controlTabPage
			//
			this.controlTabPage.Controls.Add(this.controlLayoutPanel);
			this.controlTabPage.Location = new System.Drawing.Point(-10000, -10000);
			this.controlTabPage.Margin = new System.Windows.Forms.Padding(4);
			this.controlTabPage.Name = "controlTabPage";
			this.controlTabPage.Size = new System.Drawing.Size(1067, 528);
			//
			// controlLayoutPanel
			//
			this.controlLayoutPanel.ColumnCount = 4;
			this.controlLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.controlLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.controlLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.controlLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.controlLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.controlLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.controlLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
			this.controlLayoutPanel.Name = "controlLayoutPanel";
			this.controlLayoutPanel.RowCount = 2;
			this.controlLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
			this.controlLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 87.5F));
			this.controlLayoutPanel.Size = new System.Drawing.Size(1067, 528);
			this.controlLayoutPanel.TabIndex = 1;
			//
			// monitorTabPage
			//
			this.monitorTabPage.Controls.Add(this.monitorLayoutPanel);
			this.monitorTabPage.Location = new System.Drawing.Point(-10000, -10000);
			this.monitorTabPage.Margin = new System.Windows.Forms.Padding(4);
			this.monitorTabPage.Name = "monitorTabPage";
			this.monitorTabPage.Size = new System.Drawing.Size(1067, 528);
			//
			// monitorLayoutPanel
			//
			this.monitorLayoutPanel.ColumnCount = 4;
			for (int c = 0; c < 4; c++) {
				this.monitorLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			}
			this.monitorLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.monitorLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.monitorLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
			this.monitorLayoutPanel.Name = "monitorLayoutPanel";
			this.monitorLayoutPanel.RowCount = 10;
			for (int r = 0; r < 10; r++) {
				this.monitorLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
			}
			this.monitorLayoutPanel.Size = new System.Drawing.Size(1067, 528);
			this.monitorLayoutPanel.TabIndex = 1;
			//
			// analyzeTabPage
			//
			this.analyzeTabPage.Controls.Add(this.analyzeLayoutPanel);
			this.analyzeTabPage.Location = new System.Drawing.Point(-10000, -10000);
			this.analyzeTabPage.Margin = new System.Windows.Forms.Padding(4);
			this.analyzeTabPage.Name = "analyzeTabPage";
			this.analyzeTabPage.Size = new System.Drawing.Size(1067, 528);
			//
			// analyzeLayoutPanel
			//
			this.analyzeLayoutPanel.ColumnCount = 3;
			this.analyzeLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 103F));
			this.analyzeLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 68F));
			this.analyzeLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.analyzeLayoutPanel.Controls.Add(this.ax4, 1, 5);
			this.analyzeLayoutPanel.Controls.Add(this.ax3, 1, 4);
			this.analyzeLayoutPanel.Controls.Add(this.ax2, 1, 2);
			this.analyzeLayoutPanel.Controls.Add(this.rightanalyzelabel, 0, 3);
			this.analyzeLayoutPanel.Controls.Add(this.achart, 2, 0);
			this.analyzeLayoutPanel.Controls.Add(this.aStatStrip, 0, 8);
			this.analyzeLayoutPanel.Controls.Add(this.leftanalyzelabel, 0, 0);
			this.analyzeLayoutPanel.Controls.Add(this.CapTrigLayoutPanel, 0, 6);
			this.analyzeLayoutPanel.Controls.Add(this.cpanel1, 0, 1);
			this.analyzeLayoutPanel.Controls.Add(this.cpanel2, 0, 2);
			this.analyzeLayoutPanel.Controls.Add(this.cpanel3, 0, 4);
			this.analyzeLayoutPanel.Controls.Add(this.cpanel4, 0, 5);
			this.analyzeLayoutPanel.Controls.Add(this.ax1, 1, 1);
			this.analyzeLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.analyzeLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.analyzeLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
			this.analyzeLayoutPanel.Name = "analyzeLayoutPanel";
			this.analyzeLayoutPanel.RowCount = 9;
			for (int r = 0; r < 6; r++) {
				this.analyzeLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
			}
			this.analyzeLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.analyzeLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
			this.analyzeLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.analyzeLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.analyzeLayoutPanel.Size = new System.Drawing.Size(1067, 528);
			this.analyzeLayoutPanel.TabIndex = 0;
			//
			// ax4
			//
			this.ax4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ax4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ax4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.ax4.FormattingEnabled = true;
			this.ax4.Location = new System.Drawing.Point(107, 174);
			this.ax4.Margin = new System.Windows.Forms.Padding(4);
			this.ax4.Name = "ax4";
			this.ax4.Size = new System.Drawing.Size(60, 24);
			this.ax4.TabIndex = 17;
			//
			// ax3
			//
			this.ax3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ax3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ax3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.ax3.FormattingEnabled = true;
			this.ax3.Location = new System.Drawing.Point(107, 140);
			this.ax3.Margin = new System.Windows.Forms.Padding(4);
			this.ax3.Name = "ax3";
			this.ax3.Size = new System.Drawing.Size(60, 24);
			this.ax3.TabIndex = 16;
			//
			// ax2
			//
			this.ax2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ax2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ax2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.ax2.FormattingEnabled = true;
			this.ax2.Location = new System.Drawing.Point(107, 72);
			this.ax2.Margin = new System.Windows.Forms.Padding(4);
			this.ax2.Name = "ax2";
			this.ax2.Size = new System.Drawing.Size(60, 24);
			this.ax2.TabIndex = 15;
			//
			// rightanalyzelabel
			//
			this.rightanalyzelabel.AutoSize = true;
			this.rightanalyzelabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightanalyzelabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rightanalyzelabel.Location = new System.Drawing.Point(4, 102);
			this.rightanalyzelabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.rightanalyzelabel.Name = "rightanalyzelabel";
			this.rightanalyzelabel.Size = new System.Drawing.Size(95, 34);
			this.rightanalyzelabel.TabIndex = 8;
			this.rightanalyzelabel.Text = "Right Axis";
			this.rightanalyzelabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.rightanalyzelabel.Click += new System.EventHandler(this.rightaxisQuickLoad_Click);
			//
			// achart
			//
			this.achart.BackColor = System.Drawing.Color.White;
			this.achart.Dock = System.Windows.Forms.DockStyle.Fill;
			this.achart.Interaction.Enabled = true;
			this.achart.Interaction.RotateData = "AxesXY;None;None";
			this.achart.Interaction.ScaleData = "AxesXY;None;None";
			this.achart.Interaction.TranslationData = "AxesXY;None;None";
			this.achart.Interaction.ZoomData = "AxesXY;None;Left";
			this.achart.Location = new System.Drawing.Point(171, 0);
			this.achart.Margin = new System.Windows.Forms.Padding(0);
			this.achart.Name = "achart";
			this.achart.PropBag = resources.GetString("achart.PropBag");
			this.analyzeLayoutPanel.SetRowSpan(this.achart, 8);
			this.achart.Size = new System.Drawing.Size(896, 501);
			this.achart.TabIndex = 0;
			this.achart.UseDoubleBuffer = true;
			//
			// aStatStrip
			//
			this.analyzeLayoutPanel.SetColumnSpan(this.aStatStrip, 3);
			this.aStatStrip.Dock = System.Windows.Forms.DockStyle.Fill;
			this.aStatStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.aStatStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.CaptureStatus,
				this.CaptureInterval,
				this.CaptureDepth,
				this.ABValues,
				this.XYYValues});
			this.aStatStrip.Location = new System.Drawing.Point(0, 501);
			this.aStatStrip.Name = "aStatStrip";
			this.aStatStrip.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
			this.aStatStrip.Size = new System.Drawing.Size(1067, 27);
			this.aStatStrip.SizingGrip = false;
			this.aStatStrip.TabIndex = 1;
			//
			// CaptureStatus
			//
			this.CaptureStatus.AutoSize = false;
			this.CaptureStatus.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.CaptureStatus.Name = "CaptureStatus";
			this.CaptureStatus.Size = new System.Drawing.Size(128, 21);
			this.CaptureStatus.Tag = "CAPSTAT";
			this.CaptureStatus.ToolTipText = "Capture Status";
			//
			// CaptureInterval
			//
			this.CaptureInterval.AutoSize = false;
			this.CaptureInterval.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.CaptureInterval.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.capinterval1,
				this.capinterval2,
				this.capinterval5,
				this.capinterval10,
				this.capinterval15,
				this.capinterval20,
				this.capinterval25,
				this.capinterval50,
				this.capinterval100,
				this.capinterval200});
			this.CaptureInterval.Image = (System.Drawing.Image)resources.GetObject("CaptureInterval.Image");
			this.CaptureInterval.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.CaptureInterval.Name = "CaptureInterval";
			this.CaptureInterval.Size = new System.Drawing.Size(80, 25);
			this.CaptureInterval.Tag = "CAPINT";
			this.CaptureInterval.Text = "200 us/pt";
			this.CaptureInterval.ToolTipText = "Capture Interval";
			//
			// capinterval1 .. capinterval200
			//
			this.capinterval1.Name = "capinterval1";
			this.capinterval1.Size = new System.Drawing.Size(154, 26);
			this.capinterval1.Tag = "1";
			this.capinterval1.Text = "100 us/pt";
			this.capinterval2.Name = "capinterval2";
			this.capinterval2.Size = new System.Drawing.Size(154, 26);
			this.capinterval2.Tag = "2";
			this.capinterval2.Text = "200 us/pt";
			this.capinterval5.Name = "capinterval5";
			this.capinterval5.Size = new System.Drawing.Size(154, 26);
			this.capinterval5.Tag = "5";
			this.capinterval5.Text = "500 us/pt";
			this.capinterval10.Name = "capinterval10";
			this.capinterval10.Size = new System.Drawing.Size(154, 26);
			this.capinterval10.Tag = "10";
			this.capinterval10.Text = "1 ms/pt";
			this.capinterval15.Name = "capinterval15";
			this.capinterval15.Size = new System.Drawing.Size(154, 26);
			this.capinterval15.Tag = "15";
			this.capinterval15.Text = "1.5 ms/pt";
			this.capinterval20.Name = "capinterval20";
			this.capinterval20.Size = new System.Drawing.Size(154, 26);
			this.capinterval20.Tag = "20";
			this.capinterval20.Text = "2 ms/pt";
			this.capinterval25.Name = "capinterval25";
			this.capinterval25.Size = new System.Drawing.Size(154, 26);
			this.capinterval25.Tag = "25";
			this.capinterval25.Text = "2.5 ms/pt";
			this.capinterval50.Name = "capinterval50";
			this.capinterval50.Size = new System.Drawing.Size(154, 26);
			this.capinterval50.Tag = "50";
			this.capinterval50.Text = "5 ms/pt";
			this.capinterval100.Name = "capinterval100";
			this.capinterval100.Size = new System.Drawing.Size(154, 26);
			this.capinterval100.Tag = "100";
			this.capinterval100.Text = "10 ms/pt";
			this.capinterval200.Name = "capinterval200";
			this.capinterval200.Size = new System.Drawing.Size(154, 26);
			this.capinterval200.Tag = "200";
			this.capinterval200.Text = "20 ms/pt";
			//
			// CaptureDepth
			//
			this.CaptureDepth.AutoSize = false;
			this.CaptureDepth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.CaptureDepth.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.capdRT,
				this.capd100,
				this.capd250,
				this.capd500,
				this.capd1000,
				this.capd1500,
				this.capd2000,
				this.capd2500});
			this.CaptureDepth.Image = (System.Drawing.Image)resources.GetObject("CaptureDepth.Image");
			this.CaptureDepth.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.CaptureDepth.Name = "CaptureDepth";
			this.CaptureDepth.Size = new System.Drawing.Size(80, 25);
			this.CaptureDepth.Tag = "CAPDEPTH";
			this.CaptureDepth.Text = "1000 pts";
			//
			// capdRT .. capd2500
			//
			this.capdRT.Name = "capdRT";
			this.capdRT.Size = new System.Drawing.Size(157, 26);
			this.capdRT.Tag = "0";
			this.capdRT.Text = "Real-time";
			this.capd100.Name = "capd100";
			this.capd100.Size = new System.Drawing.Size(157, 26);
			this.capd100.Tag = "100";
			this.capd100.Text = "100 pts";
			this.capd250.Name = "capd250";
			this.capd250.Size = new System.Drawing.Size(157, 26);
			this.capd250.Tag = "250";
			this.capd250.Text = "250 pts";
			this.capd500.Name = "capd500";
			this.capd500.Size = new System.Drawing.Size(157, 26);
			this.capd500.Tag = "500";
			this.capd500.Text = "500 pts";
			this.capd1000.Name = "capd1000";
			this.capd1000.Size = new System.Drawing.Size(157, 26);
			this.capd1000.Tag = "1000";
			this.capd1000.Text = "1000 pts";
			this.capd1500.Name = "capd1500";
			this.capd1500.Size = new System.Drawing.Size(157, 26);
			this.capd1500.Tag = "1500";
			this.capd1500.Text = "1500 pts";
			this.capd2000.Name = "capd2000";
			this.capd2000.Size = new System.Drawing.Size(157, 26);
			this.capd2000.Tag = "2000";
			this.capd2000.Text = "2000 pts";
			this.capd2500.Name = "capd2500";
			this.capd2500.Size = new System.Drawing.Size(157, 26);
			this.capd2500.Tag = "2500";
			this.capd2500.Text = "2500 pts";
			//
			// ABValues
			//
			this.ABValues.AutoSize = false;
			this.ABValues.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.ABValues.Name = "ABValues";
			this.ABValues.Size = new System.Drawing.Size(175, 21);
			this.ABValues.Tag = "AB";
			this.ABValues.ToolTipText = "A/B Marker Time/Delta";
			//
			// XYYValues
			//
			this.XYYValues.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.XYYValues.Name = "XYYValues";
			this.XYYValues.Size = new System.Drawing.Size(584, 21);
			this.XYYValues.Spring = true;
			this.XYYValues.Tag = "XYY";
			this.XYYValues.ToolTipText = "X/Y values";
			//
			// leftanalyzelabel
			//
			this.leftanalyzelabel.AutoSize = true;
			this.leftanalyzelabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.leftanalyzelabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.leftanalyzelabel.Location = new System.Drawing.Point(4, 0);
			this.leftanalyzelabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.leftanalyzelabel.Name = "leftanalyzelabel";
			this.leftanalyzelabel.Size = new System.Drawing.Size(95, 34);
			this.leftanalyzelabel.TabIndex = 7;
			this.leftanalyzelabel.Text = "Left Axis";
			this.leftanalyzelabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.leftanalyzelabel.Click += new System.EventHandler(this.leftaxisQuickLoad_Click);
			//
			// CapTrigLayoutPanel
			//
			this.CapTrigLayoutPanel.ColumnCount = 3;
			this.analyzeLayoutPanel.SetColumnSpan(this.CapTrigLayoutPanel, 2);
			this.CapTrigLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 61F));
			this.CapTrigLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.CapTrigLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 68F));
			this.CapTrigLayoutPanel.Controls.Add(this.trigP, 1, 7);
			this.CapTrigLayoutPanel.Controls.Add(this.trigPosLabel, 0, 7);
			this.CapTrigLayoutPanel.Controls.Add(this.TRIG2Label, 0, 6);
			this.CapTrigLayoutPanel.Controls.Add(this.TRIG1Label, 0, 5);
			this.CapTrigLayoutPanel.Controls.Add(this.trigVarLabel, 0, 3);
			this.CapTrigLayoutPanel.Controls.Add(this.capButton, 0, 1);
			this.CapTrigLayoutPanel.Controls.Add(this.trigModeLabel, 0, 2);
			this.CapTrigLayoutPanel.Controls.Add(this.trigMode, 1, 2);
			this.CapTrigLayoutPanel.Controls.Add(this.trigVar, 0, 4);
			this.CapTrigLayoutPanel.Controls.Add(this.trig1, 1, 5);
			this.CapTrigLayoutPanel.Controls.Add(this.trig2, 1, 6);
			this.CapTrigLayoutPanel.Controls.Add(this.trigax, 2, 4);
			this.CapTrigLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CapTrigLayoutPanel.Location = new System.Drawing.Point(0, 204);
			this.CapTrigLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.CapTrigLayoutPanel.Name = "CapTrigLayoutPanel";
			this.CapTrigLayoutPanel.RowCount = 9;
			this.analyzeLayoutPanel.SetRowSpan(this.CapTrigLayoutPanel, 2);
			for (int r = 0; r < 8; r++) {
				this.CapTrigLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
			}
			this.CapTrigLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.CapTrigLayoutPanel.Size = new System.Drawing.Size(171, 297);
			this.CapTrigLayoutPanel.TabIndex = 9;
			this.CapTrigLayoutPanel.Tag = "STREAM";
			//
			// trigP
			//
			this.CapTrigLayoutPanel.SetColumnSpan(this.trigP, 2);
			this.trigP.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trigP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.trigP.DropDownWidth = 84;
			this.trigP.FormattingEnabled = true;
			this.trigP.Items.AddRange(new object[] {
				"POST",
				"75% POST",
				"50% POST",
				"25% POST",
				"PRE"});
			this.trigP.Location = new System.Drawing.Point(65, 242);
			this.trigP.Margin = new System.Windows.Forms.Padding(4);
			this.trigP.Name = "trigP";
			this.trigP.Size = new System.Drawing.Size(102, 24);
			this.trigP.TabIndex = 17;
			this.trigP.Tag = "TRIGPOS";
			//
			// trigPosLabel
			//
			this.trigPosLabel.AutoSize = true;
			this.trigPosLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trigPosLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.trigPosLabel.Location = new System.Drawing.Point(4, 242);
			this.trigPosLabel.Margin = new System.Windows.Forms.Padding(4);
			this.trigPosLabel.Name = "trigPosLabel";
			this.trigPosLabel.Size = new System.Drawing.Size(53, 26);
			this.trigPosLabel.TabIndex = 16;
			this.trigPosLabel.Text = "TRGP";
			this.trigPosLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// TRIG2Label
			//
			this.TRIG2Label.AutoSize = true;
			this.TRIG2Label.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TRIG2Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.TRIG2Label.Location = new System.Drawing.Point(4, 208);
			this.TRIG2Label.Margin = new System.Windows.Forms.Padding(4);
			this.TRIG2Label.Name = "TRIG2Label";
			this.TRIG2Label.Size = new System.Drawing.Size(53, 26);
			this.TRIG2Label.TabIndex = 11;
			this.TRIG2Label.Text = "TRIG2";
			this.TRIG2Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// TRIG1Label
			//
			this.TRIG1Label.AutoSize = true;
			this.TRIG1Label.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TRIG1Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.TRIG1Label.Location = new System.Drawing.Point(4, 174);
			this.TRIG1Label.Margin = new System.Windows.Forms.Padding(4);
			this.TRIG1Label.Name = "TRIG1Label";
			this.TRIG1Label.Size = new System.Drawing.Size(53, 26);
			this.TRIG1Label.TabIndex = 10;
			this.TRIG1Label.Text = "TRIG1";
			this.TRIG1Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// trigVarLabel
			//
			this.trigVarLabel.AutoSize = true;
			this.CapTrigLayoutPanel.SetColumnSpan(this.trigVarLabel, 2);
			this.trigVarLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trigVarLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.trigVarLabel.Location = new System.Drawing.Point(4, 106);
			this.trigVarLabel.Margin = new System.Windows.Forms.Padding(4);
			this.trigVarLabel.Name = "trigVarLabel";
			this.trigVarLabel.Size = new System.Drawing.Size(95, 26);
			this.trigVarLabel.TabIndex = 9;
			this.trigVarLabel.Text = "TRIGGER";
			this.trigVarLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// capButton
			//
			this.CapTrigLayoutPanel.SetColumnSpan(this.capButton, 3);
			this.capButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.capButton.Location = new System.Drawing.Point(0, 38);
			this.capButton.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
			this.capButton.Name = "capButton";
			this.capButton.Size = new System.Drawing.Size(171, 26);
			this.capButton.TabIndex = 7;
			this.capButton.Tag = "CAPTURE";
			this.capButton.Text = "Capture";
			this.capButton.UseVisualStyleBackColor = true;
			//
			// trigModeLabel
			//
			this.trigModeLabel.AutoSize = true;
			this.trigModeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trigModeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.trigModeLabel.Location = new System.Drawing.Point(4, 72);
			this.trigModeLabel.Margin = new System.Windows.Forms.Padding(4);
			this.trigModeLabel.Name = "trigModeLabel";
			this.trigModeLabel.Size = new System.Drawing.Size(53, 26);
			this.trigModeLabel.TabIndex = 8;
			this.trigModeLabel.Text = "MODE";
			this.trigModeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// trigMode
			//
			this.CapTrigLayoutPanel.SetColumnSpan(this.trigMode, 2);
			this.trigMode.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trigMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.trigMode.DropDownWidth = 250;
			this.trigMode.FormattingEnabled = true;
			this.trigMode.Items.AddRange(new object[] {
				"Auto",
				"TRIG>=TRIG1",
				"TRIG<=TRIG1",
				"Outside a range (TRIG<TRIG1 or TRIG>TRIG2)",
				"Within a range (TRIG>=TRIG1 and TRIG<=TRIG2)",
				"FG1",
				"FG2",
				"UTRIG"});
			this.trigMode.Location = new System.Drawing.Point(65, 72);
			this.trigMode.Margin = new System.Windows.Forms.Padding(4);
			this.trigMode.Name = "trigMode";
			this.trigMode.Size = new System.Drawing.Size(102, 24);
			this.trigMode.TabIndex = 12;
			this.trigMode.Tag = "TRIGMODE";
			//
			// trigVar
			//
			this.CapTrigLayoutPanel.SetColumnSpan(this.trigVar, 2);
			this.trigVar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trigVar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.trigVar.DropDownWidth = 84;
			this.trigVar.FormattingEnabled = true;
			this.trigVar.Location = new System.Drawing.Point(4, 140);
			this.trigVar.Margin = new System.Windows.Forms.Padding(4);
			this.trigVar.Name = "trigVar";
			this.trigVar.Size = new System.Drawing.Size(95, 24);
			this.trigVar.TabIndex = 13;
			this.trigVar.Tag = "TRIGVAR";
			//
			// trig1
			//
			this.CapTrigLayoutPanel.SetColumnSpan(this.trig1, 2);
			this.trig1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trig1.Location = new System.Drawing.Point(65, 174);
			this.trig1.Margin = new System.Windows.Forms.Padding(4);
			this.trig1.Name = "trig1";
			this.trig1.Size = new System.Drawing.Size(102, 22);
			this.trig1.TabIndex = 14;
			this.trig1.Tag = "TRIG1";
			//
			// trig2
			//
			this.CapTrigLayoutPanel.SetColumnSpan(this.trig2, 2);
			this.trig2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trig2.Location = new System.Drawing.Point(65, 208);
			this.trig2.Margin = new System.Windows.Forms.Padding(4);
			this.trig2.Name = "trig2";
			this.trig2.Size = new System.Drawing.Size(102, 22);
			this.trig2.TabIndex = 15;
			this.trig2.Tag = "TRIG2";
			//
			// trigax
			//
			this.trigax.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trigax.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.trigax.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.trigax.FormattingEnabled = true;
			this.trigax.Location = new System.Drawing.Point(107, 140);
			this.trigax.Margin = new System.Windows.Forms.Padding(4);
			this.trigax.Name = "trigax";
			this.trigax.Size = new System.Drawing.Size(60, 24);
			this.trigax.TabIndex = 18;
			this.trigax.Tag = "TRIGAX";
			//
			// cpanel1
			//
			this.cpanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cpanel1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cpanel1.FormattingEnabled = true;
			this.cpanel1.Location = new System.Drawing.Point(4, 38);
			this.cpanel1.Margin = new System.Windows.Forms.Padding(4);
			this.cpanel1.Name = "cpanel1";
			this.cpanel1.Size = new System.Drawing.Size(95, 24);
			this.cpanel1.TabIndex = 10;
			this.cpanel1.Tag = "VAR";
			//
			// cpanel2
			//
			this.cpanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cpanel2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cpanel2.FormattingEnabled = true;
			this.cpanel2.Location = new System.Drawing.Point(4, 72);
			this.cpanel2.Margin = new System.Windows.Forms.Padding(4);
			this.cpanel2.Name = "cpanel2";
			this.cpanel2.Size = new System.Drawing.Size(95, 24);
			this.cpanel2.TabIndex = 11;
			this.cpanel2.Tag = "VAR";
			//
			// cpanel3
			//
			this.cpanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cpanel3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cpanel3.FormattingEnabled = true;
			this.cpanel3.Location = new System.Drawing.Point(4, 140);
			this.cpanel3.Margin = new System.Windows.Forms.Padding(4);
			this.cpanel3.Name = "cpanel3";
			this.cpanel3.Size = new System.Drawing.Size(95, 24);
			this.cpanel3.TabIndex = 12;
			this.cpanel3.Tag = "VAR";
			//
			// cpanel4
			//
			this.cpanel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cpanel4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cpanel4.FormattingEnabled = true;
			this.cpanel4.Location = new System.Drawing.Point(4, 174);
			this.cpanel4.Margin = new System.Windows.Forms.Padding(4);
			this.cpanel4.Name = "cpanel4";
			this.cpanel4.Size = new System.Drawing.Size(95, 24);
			this.cpanel4.TabIndex = 13;
			this.cpanel4.Tag = "VAR";
			//
			// ax1
			//
			this.ax1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ax1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ax1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.ax1.FormattingEnabled = true;
			this.ax1.Location = new System.Drawing.Point(107, 38);
			this.ax1.Margin = new System.Windows.Forms.Padding(4);
			this.ax1.Name = "ax1";
			this.ax1.Size = new System.Drawing.Size(60, 24);
			this.ax1.TabIndex = 14;
			//
			// diagnoseTabPage
			//
			this.diagnoseTabPage.Controls.Add(this.diagLayoutPanel);
			this.diagnoseTabPage.Location = new System.Drawing.Point(-10000, -10000);
			this.diagnoseTabPage.Margin = new System.Windows.Forms.Padding(4);
			this.diagnoseTabPage.Name = "diagnoseTabPage";
			this.diagnoseTabPage.Size = new System.Drawing.Size(1067, 528);
			//
			// diagLayoutPanel
			//
			this.diagLayoutPanel.ColumnCount = 2;
			this.diagLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
			this.diagLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
			this.diagLayoutPanel.Controls.Add(this.faultTB, 0, 0);
			this.diagLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.diagLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.diagLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
			this.diagLayoutPanel.Name = "diagLayoutPanel";
			this.diagLayoutPanel.RowCount = 2;
			this.diagLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.diagLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.diagLayoutPanel.Size = new System.Drawing.Size(1067, 528);
			this.diagLayoutPanel.TabIndex = 1;
			//
			// faultTB
			//
			this.faultTB.Dock = System.Windows.Forms.DockStyle.Fill;
			this.faultTB.Location = new System.Drawing.Point(4, 4);
			this.faultTB.Margin = new System.Windows.Forms.Padding(4);
			this.faultTB.Multiline = true;
			this.faultTB.Name = "faultTB";
			this.faultTB.ReadOnly = true;
			this.diagLayoutPanel.SetRowSpan(this.faultTB, 2);
			this.faultTB.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.faultTB.Size = new System.Drawing.Size(418, 520);
			this.faultTB.TabIndex = 0;
			//
			// debugPage
			//
			this.debugPage.Location = new System.Drawing.Point(-10000, -10000);
			this.debugPage.Margin = new System.Windows.Forms.Padding(4);
			this.debugPage.Name = "debugPage";
			this.debugPage.Size = new System.Drawing.Size(1067, 528);
			//
			// _Main_Toolbars_Dock_Area_Left
			//
			this._Main_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._Main_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
			this._Main_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._Main_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._Main_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 208);
			this._Main_Toolbars_Dock_Area_Left.Margin = new System.Windows.Forms.Padding(4);
			this._Main_Toolbars_Dock_Area_Left.Name = "_Main_Toolbars_Dock_Area_Left";
			this._Main_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 528);
			this._Main_Toolbars_Dock_Area_Left.ToolbarsManager = this.UTM;
			//
			// UTM
			//
			this.UTM.DesignerFlags = 1;
			this.UTM.DockWithinContainer = this;
			this.UTM.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
			this.UTM.FormDisplayStyle = Infragistics.Win.UltraWinToolbars.FormDisplayStyle.RoundedSizable;
			this.UTM.MdiMergeable = false;
			this.UTM.MiniToolbar.ToolRowCount = 1;
			this.UTM.Office2007UICompatibility = false;
			this.UTM.Ribbon.ApplicationMenu.FooterToolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { footerExit });
			this.UTM.Ribbon.ApplicationMenu.ToolAreaLeft.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { menuDebugWindow });
			this.UTM.Ribbon.ApplicationMenu.ToolAreaLeft.Settings.UseLargeImages = Infragistics.Win.DefaultableBoolean.False;
			menuCopyright.InstanceProps.IsFirstInGroup = true;
			this.UTM.Ribbon.ApplicationMenu.ToolAreaRight.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				menuProductLabel,
				menuVersion,
				menuBlank1,
				menuBlank2,
				menuBlank3,
				menuBlank4,
				menuBlank5,
				menuBlank6,
				menuBlank7,
				menuCopyright});
			this.UTM.Ribbon.Caption = "";
			this.UTM.Ribbon.FileMenuStyle = Infragistics.Win.UltraWinToolbars.FileMenuStyle.ApplicationMenu;
			this.UTM.Ribbon.GroupBorderStyle = Infragistics.Win.UIElementBorderStyle.Rounded4Thick;
			configureTab.Caption = "Configure";
			motorGroup.Caption = "Motor";
			motorGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { motorParamsButton, currentLoopButton, loadDatabaseButton });
			driveGroup.Caption = "Drive";
			driveGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				driveConfigButton,
				driveVelocityButton,
				drivePositionButton,
				driveCommandButton,
				driveIOButton,
				driveAuxPidButton,
				driveInputButton,
				driveOutputButton,
				driveFreqButton});
			toolsGroup.Caption = "Tools";
			toolsGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { calcGainsButton, calibrateAdcButton });
			saveLoadGroup.Caption = "Save/Load";
			saveLoadGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { saveConfigButton, loadConfigButton });
			gaugesGroup.Caption = "Gauges";
			gaugesGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { gaugeListCombo, updateGaugesButton });
			configureTab.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] { motorGroup, driveGroup, toolsGroup, saveLoadGroup, gaugesGroup });
			configureTabAppearance.Image = resources.GetObject("appearance26.Image");
			configureTab.Settings.Appearance = configureTabAppearance;
			monitorTab.Caption = "Monitor";
			monitorLoopsGroup.Caption = "Monitor";
			monitorLoopsGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { monCLoopButton, monVLoopButton, monPLoopButton });
			monitorTab.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] { monitorLoopsGroup });
			monitorTabAppearance.Image = resources.GetObject("appearance27.Image");
			monitorTab.Settings.Appearance = monitorTabAppearance;
			analyzeTab.Caption = "Analyze";
			analyzeDriveGroup.Caption = "Drive";
			analyzeDriveGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { analyzeConfigButton, analyzeVelocityButton, analyzePositionButton, analyzeCommandButton });
			analyzeConfigureGroup.Caption = "Configure";
			analyzeToolsGroup.Caption = "Tools";
			analyzeToolsGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { autoCaptureButton });
			analyzeSaveGroup.Caption = "Save";
			analyzeSaveGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { saveCsvButton, savePdfButton });
			offlineGroup.Caption = "Offline";
			offlineGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { loadCaptureMenu, deleteCaptureMenu, deleteCapturesButton });
			analyzeTab.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] { analyzeDriveGroup, analyzeConfigureGroup, analyzeToolsGroup, analyzeSaveGroup, offlineGroup });
			analyzeTabAppearance.Image = resources.GetObject("appearance28.Image");
			analyzeTab.Settings.Appearance = analyzeTabAppearance;
			diagnoseTab.Caption = "Diagnose";
			diagControlGroup.Caption = "Control";
			diagControlGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { resetButton });
			diagnoseTab.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] { diagControlGroup });
			diagnoseTabAppearance.Image = resources.GetObject("appearance29.Image");
			diagnoseTab.Settings.Appearance = diagnoseTabAppearance;
			maintainTab.Caption = "Maintain";
			firmwareGroup.Caption = "Firmware";
			firmwareGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { updateFirmwareButton, updateXilinxButton, updateSlaveButton, updatePackagedButton });
			utilityGroup.Caption = "Utility";
			utilityGroup.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { setTimeButton, fileManagerButton, drivePropsButton });
			maintainTab.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] { firmwareGroup, utilityGroup });
			maintainTabAppearance.Image = resources.GetObject("appearance30.Image");
			maintainTab.Settings.Appearance = maintainTabAppearance;
			this.UTM.Ribbon.NonInheritedRibbonTabs.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonTab[] { configureTab, monitorTab, analyzeTab, diagnoseTab, maintainTab });
			this.UTM.Ribbon.QuickAccessToolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { quickClose, quickReconnect, quickAxisSelector });
			this.UTM.Ribbon.Visible = true;
			this.UTM.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
			this.UTM.ShowFullMenusDelay = 500;
			this.UTM.ShowQuickCustomizeButton = false;
			tbar1.DockedColumn = 0;
			tbar1.DockedRow = 0;
			tbarUpob.InstanceProps.IsFirstInGroup = true;
			tbarLlf1.InstanceProps.IsFirstInGroup = true;
			tbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				tbarEnableOn,
				tbarEnableOff,
				tbarUpob,
				tbarLlf1,
				tbarLlf0,
				tbarLlf,
				tbarMagAlign,
				tbarSinCos,
				tbarSensorless,
				tbarBrushless});
			tbar1.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
			tbar1.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
			tbar1.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
			tbar1.Settings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.None;
			tbar1.Text = "TBar1";
			this.UTM.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] { tbar1 });
			exitTool.SharedPropsInternal.Caption = "Exit";
			exitTool.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			exitTool.SharedPropsInternal.ToolTipText = "Exit INControl";
			updateFirmwareTool.SharedPropsInternal.Caption = "Update Firmware";
			updateFirmwareTool.SharedPropsInternal.ToolTipText = "Update the drive operating firmware";
			motorParamsTool.SharedPropsInternal.Caption = "Motor Parameters";
			motorParamsTool.SharedPropsInternal.Category = "PARAM";
			motorParamsTool.SharedPropsInternal.ToolTipText = "Select motor parameters";
			currentLoopTool.SharedPropsInternal.Caption = "Current Loop";
			currentLoopTool.SharedPropsInternal.Category = "PARAM";
			currentLoopTool.SharedPropsInternal.ToolTipText = "Select current-loop parameters";
			loadDatabaseTool.SharedPropsInternal.Caption = "Load from Database...";
			loadDatabaseTool.SharedPropsInternal.Enabled = false;
			configurationTool.SharedPropsInternal.Caption = "Configuration";
			configurationTool.SharedPropsInternal.Category = "PARAM";
			configurationTool.SharedPropsInternal.ToolTipText = "Select drive configuration parameters";
			velocityLoopTool.SharedPropsInternal.Caption = "Velocity Loop";
			velocityLoopTool.SharedPropsInternal.Category = "PARAM";
			velocityLoopTool.SharedPropsInternal.ToolTipText = "Select velocity-loop parameters";
			positionLoopTool.SharedPropsInternal.Caption = "Position Loop";
			positionLoopTool.SharedPropsInternal.Category = "PARAM";
			positionLoopTool.SharedPropsInternal.ToolTipText = "Select position-loop parameters";
			saveCsvTool.SharedPropsInternal.Caption = "Save As CSV";
			savePdfTool.SharedPropsInternal.Caption = "Save As PDF";
			commandTool.SharedPropsInternal.Caption = "Command";
			commandTool.SharedPropsInternal.Category = "PARAM";
			commandTool.SharedPropsInternal.ToolTipText = "Select command-oriented parameters";
			productLabelAppearance.FontData.BoldAsString = "True";
			productLabelTool.SharedPropsInternal.AppearancesSmall.Appearance = productLabelAppearance;
			productLabelTool.SharedPropsInternal.Caption = "IN Control";
			versionTool.SharedPropsInternal.Caption = "Version";
			versionTool.SharedPropsInternal.Enabled = false;
			blankTool.SharedPropsInternal.Enabled = false;
			copyrightTool.SharedPropsInternal.Caption = "Copyright (c) 2008 Example Drives Corp.";
			enableAppearance.Image = resources.GetObject("appearance32.Image");
			enableTool.SharedPropsInternal.AppearancesSmall.Appearance = enableAppearance;
			enableTool.SharedPropsInternal.Caption = "Enable";
			enableTool.SharedPropsInternal.Category = "PCHANGE";
			enableTool.SharedPropsInternal.ToolTipText = "Enable the drive (EN=ON)";
			disableAppearance.Image = resources.GetObject("appearance33.Image");
			disableTool.SharedPropsInternal.AppearancesSmall.Appearance = disableAppearance;
			disableTool.SharedPropsInternal.Caption = "Disable";
			disableTool.SharedPropsInternal.Category = "PCHANGE";
			disableTool.SharedPropsInternal.ToolTipText = "Disable the drive (EN=OFF)";
			monCLoopTool.SharedPropsInternal.Caption = "Current Loop";
			monCLoopTool.SharedPropsInternal.Category = "MONITOR";
			monCLoopTool.SharedPropsInternal.ToolTipText = "Monitor current-loop status";
			monVLoopTool.SharedPropsInternal.Caption = "Velocity Loop";
			monVLoopTool.SharedPropsInternal.Category = "MONITOR";
			monVLoopTool.SharedPropsInternal.ToolTipText = "Monitor velocity-loop status";
			monPLoopTool.SharedPropsInternal.Caption = "Position Loop";
			monPLoopTool.SharedPropsInternal.Category = "MONITOR";
			monPLoopTool.SharedPropsInternal.ToolTipText = "Monitor position-loop status";
			emptyTool.SharedPropsInternal.Enabled = false;
			emptyTool.SharedPropsInternal.ShowInCustomizer = false;
			emptyTool.SharedPropsInternal.Spring = true;
			axisQuickLoadTool.SharedPropsInternal.Caption = "Axis Quick Load";
			axisQuickLoadTool.SharedPropsInternal.Category = "AQL";
			axisQuickLoadTool.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { aqlVcmdVelf, aqlIqrefIq, aqlIqref, aqlTrqc });
			vcmdVelfTool.SharedPropsInternal.Caption = "VCMD,VELF";
			vcmdVelfTool.SharedPropsInternal.Category = "AQL";
			iqrefIqTool.SharedPropsInternal.Caption = "IQREF,IQ";
			iqrefIqTool.SharedPropsInternal.Category = "AQL";
			trqcTool.SharedPropsInternal.Caption = "TRQC";
			trqcTool.SharedPropsInternal.Category = "AQL";
			iqrefTool.SharedPropsInternal.Caption = "IQREF";
			iqrefTool.SharedPropsInternal.Category = "AQL";
			calcGainsTool.SharedPropsInternal.Caption = "Calc I-Loop Gains";
			calcGainsTool.SharedPropsInternal.ToolTipText = "Calculate Current Loop Gains from Motor Parameters";
			autoCaptureTool.SharedPropsInternal.Caption = "Auto Capture";
			autoCaptureTool.SharedPropsInternal.ToolTipText = "Capture when parameter is changed";
			resetLargeAppearance.Image = resources.GetObject("appearance34.Image");
			resetTool.SharedPropsInternal.AppearancesLarge.Appearance = resetLargeAppearance;
			resetSmallAppearance.BackColor = System.Drawing.Color.Yellow;
			resetTool.SharedPropsInternal.AppearancesSmall.Appearance = resetSmallAppearance;
			resetTool.SharedPropsInternal.Caption = "Reset";
			inputConfigTool.SharedPropsInternal.Caption = "IO Config (In)";
			outputConfigTool.SharedPropsInternal.Caption = "IO Config (Out)";
			calibrateAdcTool.SharedPropsInternal.Caption = "Calibrate ADC";
			saveConfigTool.SharedPropsInternal.Caption = "Save Config";
			loadConfigTool.SharedPropsInternal.Caption = "Load Config";
			debugWindowAppearance.Image = resources.GetObject("appearance36.Image");
			debugWindowTool.SharedPropsInternal.AppearancesSmall.Appearance = debugWindowAppearance;
			debugWindowTool.SharedPropsInternal.Caption = "Open Debug Window";
			ioTool.SharedPropsInternal.Caption = "IO";
			ioTool.SharedPropsInternal.Category = "PARAM";
			ioTool.SharedPropsInternal.ToolTipText = "Select IO-related parameters";
			auxPidTool.SharedPropsInternal.Caption = "Aux PID";
			auxPidTool.SharedPropsInternal.Category = "PARAM";
			auxPidTool.SharedPropsInternal.ToolTipText = "Select AUXPID-related parameters";
			llfTool.SharedPropsInternal.Caption = "LLF";
			llfTool.SharedPropsInternal.ToolTipText = "Selected Low-Level Function";
			llfTool.SharedPropsInternal.Width = 160;
			llfItem0.DataValue = "000 Fan Override";
			llfItem1.DataValue = "001 App Code Disable";
			llfValueList.ValueListItems.AddRange(new Infragistics.Win.ValueListItem[] { llfItem0, llfItem1 });
			llfTool.ValueList = llfValueList;
			llf1Tool.SharedPropsInternal.Caption = "F1";
			llf1Tool.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			llf1Tool.SharedPropsInternal.ToolTipText = "Set LLFn=1";
			llf0Tool.SharedPropsInternal.Caption = "F0";
			llf0Tool.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			llf0Tool.SharedPropsInternal.ToolTipText = "Set LLFn=0";
			magAlignTool.SharedPropsInternal.Caption = "MagA";
			magAlignTool.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			upobTool.SharedPropsInternal.Caption = "POB";
			upobTool.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			upobTool.SharedPropsInternal.ToolTipText = "Load POB";
			closeAppearance.Image = resources.GetObject("appearance37.Image");
			closeTool.SharedPropsInternal.AppearancesSmall.Appearance = closeAppearance;
			closeTool.SharedPropsInternal.Caption = "Close";
			reconnectAppearance.Image = resources.GetObject("appearance38.Image");
			reconnectTool.SharedPropsInternal.AppearancesSmall.Appearance = reconnectAppearance;
			reconnectTool.SharedPropsInternal.Caption = "Reconnect";
			gaugeItemDefault.DataValue = "Default - IQ,IQAVG,VELF,ADC1,INS,OUTS,TPWR,RPM";
			gaugeItemPosition.DataValue = "Position - TPOS,FPOS,PERR,IQ,TPOSC,FPOSC,INS,OUTS";
			gaugeItemIO.DataValue = "IO - ADC1,ADC2,INS,OUTS";
			gaugeValueList.ValueListItems.AddRange(new Infragistics.Win.ValueListItem[] { gaugeItemDefault, gaugeItemPosition, gaugeItemIO });
			gaugeListTool.ValueList = gaugeValueList;
			updateGaugesTool.SharedPropsInternal.Caption = "Edit";
			axisSelectorTool.SharedPropsInternal.Caption = "Axis Selector";
			axisItemMaster.DataValue = AXIS_MASTER;
			axisItem1.DataValue = "Axis 1";
			axisItem2.DataValue = "Axis 2";
			axisItem3.DataValue = "Axis 3";
			axisItem4.DataValue = "Axis 4";
			axisItem5.DataValue = "Axis 5";
			axisItem6.DataValue = "Axis 6";
			axisValueList.ValueListItems.AddRange(new Infragistics.Win.ValueListItem[] { axisItemMaster, axisItem1, axisItem2, axisItem3, axisItem4, axisItem5, axisItem6 });
			axisSelectorTool.ValueList = axisValueList;
			updateXilinxTool.SharedPropsInternal.Caption = "Update FPGA";
			updateSlaveTool.SharedPropsInternal.Caption = "Update Slave FW";
			sinCosTool.SharedPropsInternal.Caption = "SinCos";
			sinCosTool.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			setTimeTool.SharedPropsInternal.Caption = "Set Time/Date";
			loadCaptureTool.SharedPropsInternal.Caption = "Load Capture";
			deleteCaptureTool.SharedPropsInternal.Caption = "Delete Capture";
			deleteCapturesTool.SharedPropsInternal.Caption = "Delete Captures";
			sensorlessTool.SharedPropsInternal.Caption = "Sensorless";
			sensorlessTool.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { sensorlessCalibration, sensorlessConfiguration });
			slCalibrationTool.SharedPropsInternal.Caption = "Calibration";
			slConfigurationTool.SharedPropsInternal.Caption = "Configuration";
			fileManagerTool.SharedPropsInternal.Caption = "File Manager";
			brushlessTool.SharedPropsInternal.Caption = "Brushless";
			brushlessTool.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] { brushlessAutoRmLm, brushlessAutoConfigure });
			autoRmLmTool.SharedPropsInternal.Caption = "Auto RM/LM";
			autoConfigureTool.SharedPropsInternal.Caption = "Auto Configure";
			freqStimulusTool.SharedPropsInternal.Caption = "Freq Stimulus";
			drivePropsTool.SharedPropsInternal.Caption = "Properties";
			updatePackagedTool.SharedPropsInternal.Caption = "Update Packaged Firmware";
			this.UTM.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
				exitTool,
				updateFirmwareTool,
				motorParamsTool,
				currentLoopTool,
				loadDatabaseTool,
				configurationTool,
				velocityLoopTool,
				positionLoopTool,
				saveCsvTool,
				savePdfTool,
				commandTool,
				productLabelTool,
				versionTool,
				blankTool,
				copyrightTool,
				enableTool,
				disableTool,
				monCLoopTool,
				monVLoopTool,
				monPLoopTool,
				configureContainerTool,
				emptyTool,
				axisQuickLoadTool,
				vcmdVelfTool,
				iqrefIqTool,
				trqcTool,
				iqrefTool,
				calcGainsTool,
				autoCaptureTool,
				resetTool,
				inputConfigTool,
				outputConfigTool,
				calibrateAdcTool,
				saveConfigTool,
				loadConfigTool,
				debugWindowTool,
				ioTool,
				auxPidTool,
				llfTool,
				llf1Tool,
				llf0Tool,
				magAlignTool,
				upobTool,
				closeTool,
				reconnectTool,
				gaugeListTool,
				updateGaugesTool,
				axisSelectorTool,
				updateXilinxTool,
				updateSlaveTool,
				sinCosTool,
				setTimeTool,
				loadCaptureTool,
				deleteCaptureTool,
				deleteCapturesTool,
				sensorlessTool,
				slCalibrationTool,
				slConfigurationTool,
				fileManagerTool,
				brushlessTool,
				autoRmLmTool,
				autoConfigureTool,
				freqStimulusTool,
				drivePropsTool,
				updatePackagedTool});
			this.UTM.AfterRibbonTabSelected += new Infragistics.Win.UltraWinToolbars.RibbonTabEventHandler(this.UTM_AfterRibbonTabSelected);
			this.UTM.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.UTM_ToolClick);
			//
			// _Main_Toolbars_Dock_Area_Right
			//
			this._Main_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._Main_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
			this._Main_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._Main_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._Main_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(1067, 208);
			this._Main_Toolbars_Dock_Area_Right.Margin = new System.Windows.Forms.Padding(4);
			this._Main_Toolbars_Dock_Area_Right.Name = "_Main_Toolbars_Dock_Area_Right";
			this._Main_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 528);
			this._Main_Toolbars_Dock_Area_Right.ToolbarsManager = this.UTM;
			//
			// _Main_Toolbars_Dock_Area_Top
			//
			this._Main_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._Main_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
			this._Main_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._Main_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._Main_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._Main_Toolbars_Dock_Area_Top.Margin = new System.Windows.Forms.Padding(4);
			this._Main_Toolbars_Dock_Area_Top.Name = "_Main_Toolbars_Dock_Area_Top";
			this._Main_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(1067, 208);
			this._Main_Toolbars_Dock_Area_Top.ToolbarsManager = this.UTM;
			//
			// _Main_Toolbars_Dock_Area_Bottom
			//
			this._Main_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._Main_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
			this._Main_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._Main_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._Main_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 736);
			this._Main_Toolbars_Dock_Area_Bottom.Margin = new System.Windows.Forms.Padding(4);
			this._Main_Toolbars_Dock_Area_Bottom.Name = "_Main_Toolbars_Dock_Area_Bottom";
			this._Main_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(1067, 0);
			this._Main_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.UTM;
			//
			// statusBar
			//
			this.statusBar.Location = new System.Drawing.Point(0, 736);
			this.statusBar.Margin = new System.Windows.Forms.Padding(4);
			this.statusBar.Name = "statusBar";
			tickStatAppearance.ImageHAlign = Infragistics.Win.HAlign.Center;
			tickStatAppearance.ImageVAlign = Infragistics.Win.VAlign.Middle;
			tickStatPanel.Appearance = tickStatAppearance;
			tickStatPanel.Key = "tickstat";
			tickStatPanel.Width = 16;
			conStatPanel.Key = "constat";
			onlineStatAppearance.TextHAlignAsString = "Center";
			onlineStatPanel.Appearance = onlineStatAppearance;
			onlineStatPanel.Key = "onlinestat";
			onlineStatPanel.Width = 80;
			faultStatAppearance.TextHAlignAsString = "Center";
			faultStatPanel.Appearance = faultStatAppearance;
			faultStatPanel.Key = "fltstat";
			enableStatAppearance.TextHAlignAsString = "Center";
			enableStatPanel.Appearance = enableStatAppearance;
			enableStatPanel.Key = "enastat";
			engModePanel.Key = "engmode";
			engModePanel.Text = "ENG";
			engModePanel.Visible = false;
			engModePanel.Width = 50;
			progressPanel.Key = "progress";
			progressPanel.Style = Infragistics.Win.UltraWinStatusBar.PanelStyle.Progress;
			progressPanel.Width = 120;
			exStatAppearance.TextHAlignAsString = "Center";
			exStatPanel.Appearance = exStatAppearance;
			exStatPanel.Key = "exstat";
			exStatPanel.Width = 60;
			lastInfoPanel.Key = "lastinfo";
			lastInfoPanel.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Spring;
			this.statusBar.Panels.AddRange(new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
				tickStatPanel,
				conStatPanel,
				onlineStatPanel,
				faultStatPanel,
				enableStatPanel,
				engModePanel,
				progressPanel,
				exStatPanel,
				lastInfoPanel});
			this.statusBar.Size = new System.Drawing.Size(1067, 28);
			this.statusBar.TabIndex = 9;
			this.statusBar.ViewStyle = Infragistics.Win.UltraWinStatusBar.ViewStyle.Office2007;
			//
			// mainTS
			//
			this.mainTS.Controls.Add(this.mainTS_Shared);
			this.mainTS.Controls.Add(this.blankTabPage);
			this.mainTS.Controls.Add(this.defaultTabPage);
			this.mainTS.Controls.Add(this.controlTabPage);
			this.mainTS.Controls.Add(this.monitorTabPage);
			this.mainTS.Controls.Add(this.analyzeTabPage);
			this.mainTS.Controls.Add(this.diagnoseTabPage);
			this.mainTS.Controls.Add(this.debugPage);
			this.mainTS.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainTS.Location = new System.Drawing.Point(0, 208);
			this.mainTS.Margin = new System.Windows.Forms.Padding(4);
			this.mainTS.Name = "mainTS";
			this.mainTS.SharedControlsPage = this.mainTS_Shared;
			this.mainTS.Size = new System.Drawing.Size(1067, 528);
			this.mainTS.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.Wizard;
			this.mainTS.TabIndex = 10;
			blankTab.Key = "blank";
			blankTab.TabPage = this.blankTabPage;
			blankTab.Text = "blank";
			defaultTab.Key = "default";
			defaultTab.TabPage = this.defaultTabPage;
			defaultTab.Text = "default";
			controlTab.Key = "control";
			controlTab.TabPage = this.controlTabPage;
			controlTab.Text = "control";
			monitorTabItem.Key = "monitor";
			monitorTabItem.TabPage = this.monitorTabPage;
			monitorTabItem.Text = "monitor";
			analyzeTabItem.Key = "analyze";
			analyzeTabItem.TabPage = this.analyzeTabPage;
			analyzeTabItem.Text = "analyze";
			diagnoseTabItem.Key = "diagnose";
			diagnoseTabItem.TabPage = this.diagnoseTabPage;
			diagnoseTabItem.Text = "diagnose";
			debugTab.Key = "debug";
			debugTab.TabPage = this.debugPage;
			debugTab.Text = "debug";
			this.mainTS.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
				blankTab,
				defaultTab,
				controlTab,
				monitorTabItem,
				analyzeTabItem,
				diagnoseTabItem,
				debugTab});
			this.mainTS.ViewStyle = Infragistics.Win.UltraWinTabControl.ViewStyle.Office2007;
			//
			// mainTS_Shared
			//
			this.mainTS_Shared.Location = new System.Drawing.Point(-10000, -10000);
			this.mainTS_Shared.Margin = new System.Windows.Forms.Padding(4);
			this.mainTS_Shared.Name = "mainTS_Shared";
			this.mainTS_Shared.Size = new System.Drawing.Size(1067, 528);
			//
			// openBIN
			//
			this.openBIN.Filter = "Firmware files|*.bin";
			this.openBIN.Title = "Select a firmware file";
			//
			// openPackagedFirmware
			//
			this.openPackagedFirmware.Filter = "Packaged Firmware files|*.pfm";
			this.openPackagedFirmware.Title = "Select a packaged firmware file";
			//
			// MIL
			//
			this.MIL.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("MIL.ImageStream");
			this.MIL.TransparentColor = System.Drawing.Color.Transparent;
			this.MIL.Images.SetKeyName(0, "check_fade");
			this.MIL.Images.SetKeyName(1, "check");
			this.MIL.Images.SetKeyName(2, "checks");
			this.MIL.Images.SetKeyName(3, "checks_fade");
			//
			// upop
			//
			this.upop.Closed += new System.EventHandler(this.upop_Closed);
			//
			// tickStatusImages
			//
			this.tickStatusImages.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("tickStatusImages.ImageStream");
			this.tickStatusImages.TransparentColor = System.Drawing.Color.Transparent;
			this.tickStatusImages.Images.SetKeyName(0, "CLEAR");
			this.tickStatusImages.Images.SetKeyName(1, "GREEN_OFF");
			this.tickStatusImages.Images.SetKeyName(2, "GREEN_ON");
			this.tickStatusImages.Images.SetKeyName(3, "RED");
			//
			// mainIL
			//
			this.mainIL.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("mainIL.ImageStream");
			this.mainIL.TransparentColor = System.Drawing.Color.Transparent;
			this.mainIL.Images.SetKeyName(0, "COM_CONNECTION");
			//
			// UTTM
			//
			toolTipAppearance.FontData.Name = "Arial";
			this.UTTM.Appearance = toolTipAppearance;
			this.UTTM.ContainingControl = this;
			this.UTTM.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.Office2007;
			//
			// PDF
			//
			this.PDF.DocumentInfo.Author = "";
			this.PDF.DocumentInfo.CreationDate = new System.DateTime(0L);
			this.PDF.DocumentInfo.Creator = "";
			this.PDF.DocumentInfo.Keywords = "";
			this.PDF.DocumentInfo.Producer = "ComponentOne C1Pdf";
			this.PDF.DocumentInfo.Subject = "";
			this.PDF.DocumentInfo.Title = "";
			this.PDF.MaxHeaderBookmarkLevel = 0;
			this.PDF.RotateAngle = 0F;
			this.PDF.UseFastTextOut = true;
			//
			// savePDF
			//
			this.savePDF.DefaultExt = "pdf";
			this.savePDF.Filter = "PDF files|*.pdf";
			this.savePDF.Title = "Save chart as PDF to...";
			//
			// saveCSV
			//
			this.saveCSV.DefaultExt = "csv";
			this.saveCSV.Filter = "CSV files|*.csv";
			this.saveCSV.Title = "Save data as CSV to...";
			//
			// saveCONFIG
			//
			this.saveCONFIG.DefaultExt = "dcf";
			this.saveCONFIG.Filter = "DCF files|*.dcf";
			this.saveCONFIG.Title = "Save configuration to...";
			//
			// loadCONFIG
			//
			this.loadCONFIG.Filter = "DCF files|*.dcf";
			this.loadCONFIG.Title = "Load configuration from...";
			//
			// openPOB
			//
			this.openPOB.Filter = "POB files|*.bin";
			this.openPOB.Title = "Select a binary POB file";
			//
			// openBIT
			//
			this.openBIT.Filter = "Xilinx Firmware files|*.bit";
			this.openBIT.Title = "Select a firmware file";
			//
			// Main
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1067, 764);
			this.Controls.Add(this.mainTS);
			this.Controls.Add(this._Main_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._Main_Toolbars_Dock_Area_Right);
			this.Controls.Add(this._Main_Toolbars_Dock_Area_Bottom);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this._Main_Toolbars_Dock_Area_Top);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(1067, 738);
			this.Name = "Main";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Activated += new System.EventHandler(this.Main_Activated);
			this.Deactivate += new System.EventHandler(this.Main_Deactivate);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
			this.Load += new System.EventHandler(this.Main_Load);
			this.SizeChanged += new System.EventHandler(this.Main_SizeChanged);
			this.defaultTabPage.ResumeLayout(false);
			this.defaultTabPage.PerformLayout();
			this.defaultLayoutPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.paramGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.paramDS)).EndInit();
			this.controlTabPage.ResumeLayout(false);
			this.monitorTabPage.ResumeLayout(false);
			this.analyzeTabPage.ResumeLayout(false);
			this.analyzeLayoutPanel.ResumeLayout(false);
			this.analyzeLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.achart)).EndInit();
			this.aStatStrip.ResumeLayout(false);
			this.aStatStrip.PerformLayout();
			this.CapTrigLayoutPanel.ResumeLayout(false);
			this.CapTrigLayoutPanel.PerformLayout();
			this.diagnoseTabPage.ResumeLayout(false);
			this.diagLayoutPanel.ResumeLayout(false);
			this.diagLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.UTM)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mainTS)).EndInit();
			this.mainTS.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
