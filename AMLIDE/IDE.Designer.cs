namespace AMLIDE {
    partial class IDE {
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinDock.UltraDockManager UDM;
        private Infragistics.Win.UltraWinDock.AutoHideControl _IDEAutoHideControl;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _IDEUnpinnedTabAreaTop;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _IDEUnpinnedTabAreaBottom;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _IDEUnpinnedTabAreaLeft;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _IDEUnpinnedTabAreaRight;
        private System.Windows.Forms.Panel ProjPanel;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
        private System.Windows.Forms.Panel IDE_Fill_Panel;
        private System.Windows.Forms.Panel Edit;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea2;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow2;
        private Infragistics.Win.UltraWinTabControl.UltraTabStripControl editTS;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage editorSharedControls;
        public Infragistics.Win.UltraWinTree.UltraTree projectTree;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _IDE_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager UTM;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _IDE_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _IDE_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _IDE_Toolbars_Dock_Area_Bottom;
        private System.Windows.Forms.OpenFileDialog openProject;
        private System.Windows.Forms.SaveFileDialog saveProject;
        private System.Windows.Forms.ImageList IL;
        private System.Windows.Forms.Panel POBPanel;
        private System.Windows.Forms.StatusStrip POBAllStatus;
        private System.Windows.Forms.ListView POBList;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow3;
        private System.Windows.Forms.ColumnHeader NameCol;
        private System.Windows.Forms.ColumnHeader SizeCol;
        private System.Windows.Forms.ColumnHeader DateTimeCol;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft, new System.Guid("aed8bcbc-b250-434b-9709-d8cab6896b9c"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("6ce8fbfc-8c73-45dd-a5c4-4980a717b35b"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("aed8bcbc-b250-434b-9709-d8cab6896b9c"), -1);
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane2 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("dbd264f8-bf17-4c7a-a370-8ee6aeef1a24"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("aed8bcbc-b250-434b-9709-d8cab6896b9c"), -1);
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane2 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedTop, new System.Guid("b918fff5-7f8f-4367-af51-d48f14323290"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane3 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("0fd46b30-f12b-4470-a933-a86182aab7ee"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("b918fff5-7f8f-4367-af51-d48f14323290"), -1);
            Infragistics.Win.UltraWinToolbars.RibbonTab ribbonTab1 = new Infragistics.Win.UltraWinToolbars.RibbonTab("Home");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup1 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Project");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("New");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Recent");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save As...");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup2 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("POBs");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewPOB");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DeletePOB");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup3 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Control");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Connect To");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Upload POBs");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Upload on Run", "");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup4 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Debug...");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Watch");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Opcode");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("ControlTB");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Run MAIN");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Stop");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Debug");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Step");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Continue");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool3 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Run On-The-Fly");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("New");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save As...");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewPOB");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DeletePOB");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Open");
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool4 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Recent");
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool5 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Connect To");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Upload POBs");
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Run MAIN");
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Stop");
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool2 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Upload on Run", "");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool24 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Watch");
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool25 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Opcode");
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool6 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Run On-The-Fly");
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool26 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Step");
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool27 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Continue");
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ControlContainerTool controlContainerTool1 = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("ControlContainerTool1");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool28 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Debug");
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IDE));
            this.ProjPanel = new System.Windows.Forms.Panel();
            this.projectTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this.POBPanel = new System.Windows.Forms.Panel();
            this.POBAllStatus = new System.Windows.Forms.StatusStrip();
            this.POBList = new System.Windows.Forms.ListView();
            this.NameCol = new System.Windows.Forms.ColumnHeader();
            this.SizeCol = new System.Windows.Forms.ColumnHeader();
            this.DateTimeCol = new System.Windows.Forms.ColumnHeader();
            this.Edit = new System.Windows.Forms.Panel();
            this.editTS = new Infragistics.Win.UltraWinTabControl.UltraTabStripControl();
            this.editorSharedControls = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.UDM = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._IDEUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._IDEUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._IDEUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._IDEUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._IDEAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow3 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow2 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.IDE_Fill_Panel = new System.Windows.Forms.Panel();
            this.windowDockingArea2 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.UTM = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._IDE_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._IDE_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._IDE_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._IDE_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.openProject = new System.Windows.Forms.OpenFileDialog();
            this.saveProject = new System.Windows.Forms.SaveFileDialog();
            this.IL = new System.Windows.Forms.ImageList(this.components);
            this.ProjPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projectTree)).BeginInit();
            this.POBPanel.SuspendLayout();
            this.Edit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editTS)).BeginInit();
            this.editTS.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UDM)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UTM)).BeginInit();
            this.SuspendLayout();
            // 
            // ProjPanel
            // 
            this.ProjPanel.Controls.Add(this.projectTree);
            this.ProjPanel.Location = new System.Drawing.Point(0, 19);
            this.ProjPanel.Margin = new System.Windows.Forms.Padding(4);
            this.ProjPanel.Name = "ProjPanel";
            this.ProjPanel.Size = new System.Drawing.Size(246, 300);
            this.ProjPanel.TabIndex = 5;
            // 
            // projectTree
            // 
            this.projectTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.projectTree.HideSelection = false;
            this.projectTree.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.projectTree.Location = new System.Drawing.Point(0, 0);
            this.projectTree.Margin = new System.Windows.Forms.Padding(4);
            this.projectTree.Name = "projectTree";
            this.projectTree.NodeConnectorColor = System.Drawing.SystemColors.ControlDark;
            this.projectTree.Size = new System.Drawing.Size(246, 300);
            this.projectTree.TabIndex = 0;
            this.projectTree.AfterLabelEdit += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.projectTree_AfterLabelEdit);
            this.projectTree.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.projectTree_AfterSelect);
            this.projectTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.projectTree_MouseClick);
            this.projectTree.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.projectTree_MouseDoubleClick);
            // 
            // POBPanel
            // 
            this.POBPanel.Controls.Add(this.POBAllStatus);
            this.POBPanel.Controls.Add(this.POBList);
            this.POBPanel.Location = new System.Drawing.Point(0, 19);
            this.POBPanel.Margin = new System.Windows.Forms.Padding(4);
            this.POBPanel.Name = "POBPanel";
            this.POBPanel.Size = new System.Drawing.Size(246, 300);
            this.POBPanel.TabIndex = 17;
            // 
            // POBAllStatus
            // 
            this.POBAllStatus.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.POBAllStatus.Location = new System.Drawing.Point(0, 278);
            this.POBAllStatus.Name = "POBAllStatus";
            this.POBAllStatus.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.POBAllStatus.Size = new System.Drawing.Size(246, 22);
            this.POBAllStatus.SizingGrip = false;
            this.POBAllStatus.TabIndex = 1;
            this.POBAllStatus.Text = "POB Status";
            // 
            // POBList
            // 
            this.POBList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameCol,
            this.SizeCol,
            this.DateTimeCol});
            this.POBList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.POBList.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.POBList.FullRowSelect = true;
            this.POBList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.POBList.Location = new System.Drawing.Point(0, 0);
            this.POBList.Margin = new System.Windows.Forms.Padding(4);
            this.POBList.Name = "POBList";
            this.POBList.ShowGroups = false;
            this.POBList.Size = new System.Drawing.Size(246, 300);
            this.POBList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.POBList.TabIndex = 0;
            this.POBList.UseCompatibleStateImageBehavior = false;
            this.POBList.View = System.Windows.Forms.View.Details;
            // 
            // NameCol
            // 
            this.NameCol.Text = "Name";
            this.NameCol.Width = 40;
            // 
            // SizeCol
            // 
            this.SizeCol.Text = "Size";
            this.SizeCol.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.SizeCol.Width = 139;
            // 
            // DateTimeCol
            // 
            this.DateTimeCol.Text = "Date/Time";
            // 
            // Edit
            // 
            this.Edit.Controls.Add(this.editTS);
            this.Edit.Location = new System.Drawing.Point(0, 19);
            this.Edit.Margin = new System.Windows.Forms.Padding(4);
            this.Edit.Name = "Edit";
            this.Edit.Size = new System.Drawing.Size(1138, 429);
            this.Edit.TabIndex = 0;
            // 
            // editTS
            // 
            this.editTS.AllowTabMoving = true;
            this.UTM.SetContextMenuUltra(this.editTS, "POBDocument");
            this.editTS.Controls.Add(this.editorSharedControls);
            this.editTS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editTS.Location = new System.Drawing.Point(0, 0);
            this.editTS.Margin = new System.Windows.Forms.Padding(4);
            this.editTS.Name = "editTS";
            this.editTS.SharedControlsPage = this.editorSharedControls;
            this.editTS.Size = new System.Drawing.Size(1138, 429);
            this.editTS.TabIndex = 0;
            this.editTS.ViewStyle = Infragistics.Win.UltraWinTabControl.ViewStyle.Office2003;
            this.editTS.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(this.editTS_SelectedTabChanged);
            // 
            // editorSharedControls
            // 
            this.editorSharedControls.Location = new System.Drawing.Point(2, 25);
            this.editorSharedControls.Margin = new System.Windows.Forms.Padding(4);
            this.editorSharedControls.Name = "editorSharedControls";
            this.editorSharedControls.Size = new System.Drawing.Size(1134, 402);
            // 
            // UDM
            // 
            dockAreaPane1.DockedBefore = new System.Guid("b918fff5-7f8f-4367-af51-d48f14323290");
            dockableControlPane1.Control = this.ProjPanel;
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(0, 18, 95, 506);
            dockableControlPane1.Settings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane1.Settings.AllowDragging = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane1.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane1.Settings.AllowPin = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            dockableControlPane1.Text = "Project";
            dockableControlPane2.Control = this.POBPanel;
            dockableControlPane2.OriginalControlBounds = new System.Drawing.Rectangle(114, 355, 200, 100);
            dockableControlPane2.Settings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane2.Settings.AllowDragging = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane2.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane2.Settings.AllowPin = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane2.Size = new System.Drawing.Size(100, 100);
            dockableControlPane2.Text = "Files";
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1,
            dockableControlPane2});
            dockAreaPane1.SelectedTabIndex = 1;
            dockAreaPane1.Size = new System.Drawing.Size(246, 643);
            dockableControlPane3.Control = this.Edit;
            dockableControlPane3.OriginalControlBounds = new System.Drawing.Rectangle(129, 107, 472, 334);
            dockableControlPane3.Settings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.AllowDragging = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.AllowPin = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Size = new System.Drawing.Size(100, 100);
            dockableControlPane3.Text = "Edit";
            dockAreaPane2.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane3});
            dockAreaPane2.Size = new System.Drawing.Size(1138, 448);
            this.UDM.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1,
            dockAreaPane2});
            this.UDM.HostControl = this;
            this.UDM.ShowCloseButton = false;
            this.UDM.ShowPinButton = false;
            this.UDM.WindowStyle = Infragistics.Win.UltraWinDock.WindowStyle.VisualStudio2008;
            // 
            // _IDEUnpinnedTabAreaLeft
            // 
            this._IDEUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._IDEUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._IDEUnpinnedTabAreaLeft.Location = new System.Drawing.Point(9, 240);
            this._IDEUnpinnedTabAreaLeft.Margin = new System.Windows.Forms.Padding(4);
            this._IDEUnpinnedTabAreaLeft.Name = "_IDEUnpinnedTabAreaLeft";
            this._IDEUnpinnedTabAreaLeft.Owner = this.UDM;
            this._IDEUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 643);
            this._IDEUnpinnedTabAreaLeft.TabIndex = 0;
            // 
            // _IDEUnpinnedTabAreaRight
            // 
            this._IDEUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._IDEUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._IDEUnpinnedTabAreaRight.Location = new System.Drawing.Point(1398, 240);
            this._IDEUnpinnedTabAreaRight.Margin = new System.Windows.Forms.Padding(4);
            this._IDEUnpinnedTabAreaRight.Name = "_IDEUnpinnedTabAreaRight";
            this._IDEUnpinnedTabAreaRight.Owner = this.UDM;
            this._IDEUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 643);
            this._IDEUnpinnedTabAreaRight.TabIndex = 1;
            // 
            // _IDEUnpinnedTabAreaTop
            // 
            this._IDEUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._IDEUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._IDEUnpinnedTabAreaTop.Location = new System.Drawing.Point(9, 240);
            this._IDEUnpinnedTabAreaTop.Margin = new System.Windows.Forms.Padding(4);
            this._IDEUnpinnedTabAreaTop.Name = "_IDEUnpinnedTabAreaTop";
            this._IDEUnpinnedTabAreaTop.Owner = this.UDM;
            this._IDEUnpinnedTabAreaTop.Size = new System.Drawing.Size(1389, 0);
            this._IDEUnpinnedTabAreaTop.TabIndex = 2;
            // 
            // _IDEUnpinnedTabAreaBottom
            // 
            this._IDEUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._IDEUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._IDEUnpinnedTabAreaBottom.Location = new System.Drawing.Point(9, 883);
            this._IDEUnpinnedTabAreaBottom.Margin = new System.Windows.Forms.Padding(4);
            this._IDEUnpinnedTabAreaBottom.Name = "_IDEUnpinnedTabAreaBottom";
            this._IDEUnpinnedTabAreaBottom.Owner = this.UDM;
            this._IDEUnpinnedTabAreaBottom.Size = new System.Drawing.Size(1389, 0);
            this._IDEUnpinnedTabAreaBottom.TabIndex = 3;
            // 
            // _IDEAutoHideControl
            // 
            this._IDEAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._IDEAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._IDEAutoHideControl.Margin = new System.Windows.Forms.Padding(4);
            this._IDEAutoHideControl.Name = "_IDEAutoHideControl";
            this._IDEAutoHideControl.Owner = this.UDM;
            this._IDEAutoHideControl.Size = new System.Drawing.Size(0, 0);
            this._IDEAutoHideControl.TabIndex = 4;
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Controls.Add(this.dockableWindow1);
            this.windowDockingArea1.Controls.Add(this.dockableWindow3);
            this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Left;
            this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea1.Location = new System.Drawing.Point(9, 240);
            this.windowDockingArea1.Margin = new System.Windows.Forms.Padding(4);
            this.windowDockingArea1.Name = "windowDockingArea1";
            this.windowDockingArea1.Owner = this.UDM;
            this.windowDockingArea1.Size = new System.Drawing.Size(251, 643);
            this.windowDockingArea1.TabIndex = 6;
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Controls.Add(this.ProjPanel);
            this.dockableWindow1.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow1.Margin = new System.Windows.Forms.Padding(4);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = this.UDM;
            this.dockableWindow1.Size = new System.Drawing.Size(246, 319);
            this.dockableWindow1.TabIndex = 17;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Controls.Add(this.POBPanel);
            this.dockableWindow3.Location = new System.Drawing.Point(0, 324);
            this.dockableWindow3.Margin = new System.Windows.Forms.Padding(4);
            this.dockableWindow3.Name = "dockableWindow3";
            this.dockableWindow3.Owner = this.UDM;
            this.dockableWindow3.Size = new System.Drawing.Size(246, 319);
            this.dockableWindow3.TabIndex = 18;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Controls.Add(this.Edit);
            this.dockableWindow2.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow2.Margin = new System.Windows.Forms.Padding(4);
            this.dockableWindow2.Name = "dockableWindow2";
            this.dockableWindow2.Owner = this.UDM;
            this.dockableWindow2.Size = new System.Drawing.Size(1138, 448);
            this.dockableWindow2.TabIndex = 19;
            // 
            // IDE_Fill_Panel
            // 
            this.IDE_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            this.IDE_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.IDE_Fill_Panel.Location = new System.Drawing.Point(260, 693);
            this.IDE_Fill_Panel.Margin = new System.Windows.Forms.Padding(4);
            this.IDE_Fill_Panel.Name = "IDE_Fill_Panel";
            this.IDE_Fill_Panel.Size = new System.Drawing.Size(1138, 190);
            this.IDE_Fill_Panel.TabIndex = 7;
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Controls.Add(this.dockableWindow2);
            this.windowDockingArea2.Dock = System.Windows.Forms.DockStyle.Top;
            this.windowDockingArea2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea2.Location = new System.Drawing.Point(260, 240);
            this.windowDockingArea2.Margin = new System.Windows.Forms.Padding(4);
            this.windowDockingArea2.Name = "windowDockingArea2";
            this.windowDockingArea2.Owner = this.UDM;
            this.windowDockingArea2.Size = new System.Drawing.Size(1138, 453);
            this.windowDockingArea2.TabIndex = 12;
            // 
            // UTM
            // 
            this.UTM.DesignerFlags = 1;
            this.UTM.DockWithinContainer = this;
            this.UTM.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.UTM.Office2007UICompatibility = false;
            this.UTM.Ribbon.ApplicationMenuButtonImage = ((System.Drawing.Image)(resources.GetObject("UTM.Ribbon.ApplicationMenuButtonImage")));
            ribbonTab1.Caption = "Home";
            ribbonGroup1.Caption = "Project";
            ribbonGroup1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            popupMenuTool1,
            buttonTool3,
            buttonTool4});
            ribbonGroup2.Caption = "POBs";
            ribbonGroup2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool5,
            buttonTool6});
            ribbonGroup3.Caption = "Control";
            stateButtonTool1.Checked = true;
            stateButtonTool1.ToolbarDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonToolbarDisplayStyle.Glyph;
            ribbonGroup3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool2,
            buttonTool7,
            stateButtonTool1});
            ribbonGroup4.Caption = "Debug...";
            ribbonGroup4.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool8,
            buttonTool9});
            ribbonTab1.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] {
            ribbonGroup1,
            ribbonGroup2,
            ribbonGroup3,
            ribbonGroup4});
            this.UTM.Ribbon.NonInheritedRibbonTabs.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonTab[] {
            ribbonTab1});
            this.UTM.Ribbon.Visible = true;
            this.UTM.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this.UTM.ShowFullMenusDelay = 500;
            this.UTM.ShowQuickCustomizeButton = false;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.FloatingLocation = new System.Drawing.Point(529, 449);
            ultraToolbar1.FloatingSize = new System.Drawing.Size(262, 52);
            buttonTool12.InstanceProps.IsFirstInGroup = true;
            popupMenuTool3.InstanceProps.IsFirstInGroup = true;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool10,
            buttonTool11,
            buttonTool12,
            buttonTool13,
            buttonTool14,
            popupMenuTool3});
            ultraToolbar1.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.None;
            ultraToolbar1.ShowInToolbarList = false;
            ultraToolbar1.Text = "ControlTB";
            this.UTM.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
            appearance1.Image = resources.GetObject("appearance1.Image");
            buttonTool15.SharedPropsInternal.AppearancesSmall.Appearance = appearance1;
            buttonTool15.SharedPropsInternal.Caption = "New";
            appearance2.Image = resources.GetObject("appearance2.Image");
            buttonTool16.SharedPropsInternal.AppearancesSmall.Appearance = appearance2;
            buttonTool16.SharedPropsInternal.Caption = "Save";
            buttonTool16.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            appearance3.Image = resources.GetObject("appearance3.Image");
            buttonTool17.SharedPropsInternal.AppearancesLarge.Appearance = appearance3;
            appearance4.Image = resources.GetObject("appearance4.Image");
            buttonTool17.SharedPropsInternal.AppearancesSmall.Appearance = appearance4;
            buttonTool17.SharedPropsInternal.Caption = "Save As...";
            buttonTool17.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftS;
            appearance5.Image = resources.GetObject("appearance5.Image");
            buttonTool18.SharedPropsInternal.AppearancesSmall.Appearance = appearance5;
            buttonTool18.SharedPropsInternal.Caption = "New";
            appearance6.Image = resources.GetObject("appearance6.Image");
            buttonTool19.SharedPropsInternal.AppearancesSmall.Appearance = appearance6;
            buttonTool19.SharedPropsInternal.Caption = "Delete";
            appearance7.Image = resources.GetObject("appearance7.Image");
            buttonTool20.SharedPropsInternal.AppearancesSmall.Appearance = appearance7;
            buttonTool20.SharedPropsInternal.Caption = "Open";
            appearance8.Image = resources.GetObject("appearance8.Image");
            popupMenuTool4.SharedPropsInternal.AppearancesSmall.Appearance = appearance8;
            popupMenuTool4.SharedPropsInternal.Caption = "Recent";
            popupMenuTool5.SharedPropsInternal.Caption = "Connect To";
            appearance9.Image = resources.GetObject("appearance9.Image");
            buttonTool21.SharedPropsInternal.AppearancesSmall.Appearance = appearance9;
            buttonTool21.SharedPropsInternal.Caption = "Upload POBs";
            appearance10.Image = global::AMLIDE.Properties.Resources.Play16;
            buttonTool22.SharedPropsInternal.AppearancesSmall.Appearance = appearance10;
            buttonTool22.SharedPropsInternal.Caption = "Run MAIN";
            buttonTool22.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance11.Image = resources.GetObject("appearance11.Image");
            buttonTool23.SharedPropsInternal.AppearancesSmall.Appearance = appearance11;
            buttonTool23.SharedPropsInternal.Caption = "Stop";
            stateButtonTool2.Checked = true;
            stateButtonTool2.SharedPropsInternal.Caption = "Upload on Run/Debug";
            stateButtonTool2.ToolbarDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonToolbarDisplayStyle.Glyph;
            appearance12.Image = resources.GetObject("appearance12.Image");
            buttonTool24.SharedPropsInternal.AppearancesSmall.Appearance = appearance12;
            buttonTool24.SharedPropsInternal.Caption = "Watch";
            appearance13.Image = resources.GetObject("appearance13.Image");
            buttonTool25.SharedPropsInternal.AppearancesSmall.Appearance = appearance13;
            buttonTool25.SharedPropsInternal.Caption = "Opcode";
            appearance14.Image = resources.GetObject("appearance14.Image");
            popupMenuTool6.SharedPropsInternal.AppearancesLarge.Appearance = appearance14;
            popupMenuTool6.SharedPropsInternal.Caption = "Run On-The-Fly";
            appearance15.Image = global::AMLIDE.Properties.Resources.StepOver16;
            buttonTool26.SharedPropsInternal.AppearancesSmall.Appearance = appearance15;
            buttonTool26.SharedPropsInternal.Caption = "Step";
            buttonTool26.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance16.Image = global::AMLIDE.Properties.Resources.Continue16;
            buttonTool27.SharedPropsInternal.AppearancesSmall.Appearance = appearance16;
            buttonTool27.SharedPropsInternal.Caption = "Continue";
            controlContainerTool1.SharedPropsInternal.Caption = "ControlContainerTool1";
            appearance17.Image = global::AMLIDE.Properties.Resources.Debug16;
            buttonTool28.SharedPropsInternal.AppearancesSmall.Appearance = appearance17;
            buttonTool28.SharedPropsInternal.Caption = "Debug";
            this.UTM.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool15,
            buttonTool16,
            buttonTool17,
            buttonTool18,
            buttonTool19,
            buttonTool20,
            popupMenuTool4,
            popupMenuTool5,
            buttonTool21,
            buttonTool22,
            buttonTool23,
            stateButtonTool2,
            buttonTool24,
            buttonTool25,
            popupMenuTool6,
            buttonTool26,
            buttonTool27,
            controlContainerTool1,
            buttonTool28});
            this.UTM.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.UTM_ToolClick);
            // 
            // _IDE_Toolbars_Dock_Area_Left
            // 
            this._IDE_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._IDE_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._IDE_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._IDE_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._IDE_Toolbars_Dock_Area_Left.InitialResizeAreaExtent = 9;
            this._IDE_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 240);
            this._IDE_Toolbars_Dock_Area_Left.Margin = new System.Windows.Forms.Padding(4);
            this._IDE_Toolbars_Dock_Area_Left.Name = "_IDE_Toolbars_Dock_Area_Left";
            this._IDE_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(9, 643);
            this._IDE_Toolbars_Dock_Area_Left.ToolbarsManager = this.UTM;
            // 
            // _IDE_Toolbars_Dock_Area_Right
            // 
            this._IDE_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._IDE_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._IDE_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._IDE_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._IDE_Toolbars_Dock_Area_Right.InitialResizeAreaExtent = 9;
            this._IDE_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(1398, 240);
            this._IDE_Toolbars_Dock_Area_Right.Margin = new System.Windows.Forms.Padding(4);
            this._IDE_Toolbars_Dock_Area_Right.Name = "_IDE_Toolbars_Dock_Area_Right";
            this._IDE_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(9, 643);
            this._IDE_Toolbars_Dock_Area_Right.ToolbarsManager = this.UTM;
            // 
            // _IDE_Toolbars_Dock_Area_Top
            // 
            this._IDE_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._IDE_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._IDE_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._IDE_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._IDE_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._IDE_Toolbars_Dock_Area_Top.Margin = new System.Windows.Forms.Padding(4);
            this._IDE_Toolbars_Dock_Area_Top.Name = "_IDE_Toolbars_Dock_Area_Top";
            this._IDE_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(1407, 240);
            this._IDE_Toolbars_Dock_Area_Top.ToolbarsManager = this.UTM;
            // 
            // _IDE_Toolbars_Dock_Area_Bottom
            // 
            this._IDE_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._IDE_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._IDE_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._IDE_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._IDE_Toolbars_Dock_Area_Bottom.InitialResizeAreaExtent = 9;
            this._IDE_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 883);
            this._IDE_Toolbars_Dock_Area_Bottom.Margin = new System.Windows.Forms.Padding(4);
            this._IDE_Toolbars_Dock_Area_Bottom.Name = "_IDE_Toolbars_Dock_Area_Bottom";
            this._IDE_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(1407, 9);
            this._IDE_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.UTM;
            // 
            // openProject
            // 
            this.openProject.Filter = "AML Project|*.aml";
            this.openProject.Title = "Open an AML Project";
            // 
            // saveProject
            // 
            this.saveProject.Filter = "AML Project|*.aml";
            // 
            // IL
            // 
            this.IL.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("IL.ImageStream")));
            this.IL.TransparentColor = System.Drawing.Color.Transparent;
            this.IL.Images.SetKeyName(0, "POB_OK");
            this.IL.Images.SetKeyName(1, "POB_ERR");
            // 
            // IDE
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1407, 892);
            this.Controls.Add(this._IDEAutoHideControl);
            this.Controls.Add(this.IDE_Fill_Panel);
            this.Controls.Add(this._IDEUnpinnedTabAreaLeft);
            this.Controls.Add(this._IDEUnpinnedTabAreaTop);
            this.Controls.Add(this._IDEUnpinnedTabAreaBottom);
            this.Controls.Add(this._IDEUnpinnedTabAreaRight);
            this.Controls.Add(this.windowDockingArea2);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(this._IDE_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._IDE_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._IDE_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this._IDE_Toolbars_Dock_Area_Top);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "IDE";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AML IDE";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IDE_FormClosing);
            this.ProjPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.projectTree)).EndInit();
            this.POBPanel.ResumeLayout(false);
            this.POBPanel.PerformLayout();
            this.Edit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.editTS)).EndInit();
            this.editTS.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.UDM)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.UTM)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
