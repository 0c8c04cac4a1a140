namespace DorroBex {
   partial class MainForm {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinTree.Override _projTree_Override = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.UltraWinToolbars.ButtonTool _IPScan_ButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("IPScan");
            Infragistics.Win.UltraWinToolbars.ButtonTool _AML_ButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("AML");
            Infragistics.Win.UltraWinToolbars.ButtonTool _IPScan2_ButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("IPScan");
            Infragistics.Win.UltraWinToolbars.ButtonTool _AML2_ButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("AML");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _Connection_PopupMenuTool = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Connection");
            Infragistics.Win.UltraWinToolbars.ButtonTool _Reconnect_ButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Reconnect");
            Infragistics.Win.UltraWinToolbars.ButtonTool _Close_ButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Close");
            Infragistics.Win.UltraWinToolbars.ButtonTool _Reconnect2_ButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Reconnect");
            Infragistics.Win.UltraWinToolbars.ButtonTool _Close2_ButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Close");
            Infragistics.Win.UltraWinToolbars.ButtonTool _AML1_ButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("AML");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool _IPScan1_ButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("IPScan");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.projTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.UTM = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._MainForm_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MainForm_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MainForm_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MainForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.projTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UTM)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.IsSplitterFixed = true;
            this.splitContainer.Location = new System.Drawing.Point(9, 212);
            this.splitContainer.Margin = new System.Windows.Forms.Padding(4);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.projTree);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.tabControl);
            this.splitContainer.Size = new System.Drawing.Size(1348, 547);
            this.splitContainer.SplitterDistance = 259;
            this.splitContainer.SplitterWidth = 5;
            this.splitContainer.TabIndex = 1;
            // 
            // projTree
            // 
            this.projTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.projTree.Location = new System.Drawing.Point(0, 0);
            this.projTree.Margin = new System.Windows.Forms.Padding(4);
            this.projTree.Name = "projTree";
            _projTree_Override.Multiline = Infragistics.Win.DefaultableBoolean.True;
            this.projTree.Override = _projTree_Override;
            this.projTree.Size = new System.Drawing.Size(259, 547);
            this.projTree.TabIndex = 0;
            // 
            // tabControl
            // 
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Margin = new System.Windows.Forms.Padding(4);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(1084, 547);
            this.tabControl.TabIndex = 0;
            // 
            // UTM
            // 
            this.UTM.DesignerFlags = 1;
            this.UTM.DockWithinContainer = this;
            this.UTM.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.UTM.Office2007UICompatibility = false;
            this.UTM.Ribbon.ApplicationMenu.ToolAreaLeft.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _IPScan_ButtonTool,
            _AML_ButtonTool});
            this.UTM.Ribbon.ApplicationMenuButtonImage = ((System.Drawing.Image)(resources.GetObject("UTM.Ribbon.ApplicationMenuButtonImage")));
            this.UTM.Ribbon.QuickAccessToolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _IPScan2_ButtonTool,
            _AML2_ButtonTool});
            this.UTM.Ribbon.QuickAccessToolbar.Settings.ToolDisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            this.UTM.Ribbon.Visible = true;
            this.UTM.ShowFullMenusDelay = 500;
            _Connection_PopupMenuTool.SharedPropsInternal.Caption = "Connection";
            _Connection_PopupMenuTool.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            _Connection_PopupMenuTool.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _Reconnect_ButtonTool,
            _Close_ButtonTool});
            _Reconnect2_ButtonTool.SharedPropsInternal.Caption = "Reconnect";
            _Close2_ButtonTool.SharedPropsInternal.Caption = "Close";
            appearance1.Image = ((object)(resources.GetObject("appearance1.Image")));
            _AML1_ButtonTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance1;
            _AML1_ButtonTool.SharedPropsInternal.Caption = "AML IDE";
            appearance2.Image = global::DorroBex.Properties.Resources.ScanIp32;
            _IPScan1_ButtonTool.SharedPropsInternal.AppearancesLarge.Appearance = appearance2;
            appearance3.Image = global::DorroBex.Properties.Resources.ScanIp16;
            _IPScan1_ButtonTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance3;
            _IPScan1_ButtonTool.SharedPropsInternal.Caption = "IP Scan";
            this.UTM.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _Connection_PopupMenuTool,
            _Reconnect2_ButtonTool,
            _Close2_ButtonTool,
            _AML1_ButtonTool,
            _IPScan1_ButtonTool});
            this.UTM.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.UTM_ToolClick);
            // 
            // _MainForm_Toolbars_Dock_Area_Right
            // 
            this._MainForm_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MainForm_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._MainForm_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._MainForm_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MainForm_Toolbars_Dock_Area_Right.InitialResizeAreaExtent = 9;
            this._MainForm_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(1357, 212);
            this._MainForm_Toolbars_Dock_Area_Right.Margin = new System.Windows.Forms.Padding(4);
            this._MainForm_Toolbars_Dock_Area_Right.Name = "_MainForm_Toolbars_Dock_Area_Right";
            this._MainForm_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(9, 547);
            this._MainForm_Toolbars_Dock_Area_Right.ToolbarsManager = this.UTM;
            // 
            // _MainForm_Toolbars_Dock_Area_Left
            // 
            this._MainForm_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MainForm_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._MainForm_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._MainForm_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MainForm_Toolbars_Dock_Area_Left.InitialResizeAreaExtent = 9;
            this._MainForm_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 212);
            this._MainForm_Toolbars_Dock_Area_Left.Margin = new System.Windows.Forms.Padding(4);
            this._MainForm_Toolbars_Dock_Area_Left.Name = "_MainForm_Toolbars_Dock_Area_Left";
            this._MainForm_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(9, 547);
            this._MainForm_Toolbars_Dock_Area_Left.ToolbarsManager = this.UTM;
            // 
            // _MainForm_Toolbars_Dock_Area_Bottom
            // 
            this._MainForm_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MainForm_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._MainForm_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._MainForm_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MainForm_Toolbars_Dock_Area_Bottom.InitialResizeAreaExtent = 9;
            this._MainForm_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 759);
            this._MainForm_Toolbars_Dock_Area_Bottom.Margin = new System.Windows.Forms.Padding(4);
            this._MainForm_Toolbars_Dock_Area_Bottom.Name = "_MainForm_Toolbars_Dock_Area_Bottom";
            this._MainForm_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(1366, 9);
            this._MainForm_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.UTM;
            // 
            // _MainForm_Toolbars_Dock_Area_Top
            // 
            this._MainForm_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MainForm_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._MainForm_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._MainForm_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MainForm_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._MainForm_Toolbars_Dock_Area_Top.Margin = new System.Windows.Forms.Padding(4);
            this._MainForm_Toolbars_Dock_Area_Top.Name = "_MainForm_Toolbars_Dock_Area_Top";
            this._MainForm_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(1366, 212);
            this._MainForm_Toolbars_Dock_Area_Top.ToolbarsManager = this.UTM;
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(1366, 768);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Top);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = false;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "IN Control";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.projTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UTM)).EndInit();
            this.ResumeLayout(false);

      }

      #endregion

      private System.Windows.Forms.SplitContainer splitContainer;
      private Infragistics.Win.UltraWinTree.UltraTree projTree;
      private System.Windows.Forms.TabControl tabControl;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager UTM;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Left;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Right;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Bottom;
      private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Top;
   }
}
