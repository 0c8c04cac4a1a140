namespace DorroBex
{
    partial class ColoredComboPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.picker = new Infragistics.Win.UltraWinEditors.UltraColorPicker();
            this.combo = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.picker)).BeginInit();
            this.SuspendLayout();
            // 
            // picker
            // 
            this.picker.Color = System.Drawing.Color.Empty;
            this.picker.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.picker.Dock = System.Windows.Forms.DockStyle.Left;
            this.picker.DropDownButtonAlignment = Infragistics.Win.ButtonAlignment.Left;
            this.picker.Location = new System.Drawing.Point(0, 0);
            this.picker.Name = "picker";
            this.picker.ShowInkButton = Infragistics.Win.ShowInkButton.Never;
            this.picker.Size = new System.Drawing.Size(38, 21);
            this.picker.TabIndex = 0;
            // 
            // combo
            // 
            this.combo.Dock = System.Windows.Forms.DockStyle.Right;
            this.combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combo.FormattingEnabled = true;
            this.combo.Location = new System.Drawing.Point(40, 0);
            this.combo.Name = "combo";
            this.combo.Size = new System.Drawing.Size(88, 21);
            this.combo.TabIndex = 1;
            // 
            // ColoredComboPanel
            // 
            this.Controls.Add(this.combo);
            this.Controls.Add(this.picker);
            this.Name = "ColoredComboPanel";
            this.Size = new System.Drawing.Size(128, 21);
            ((System.ComponentModel.ISupportInitialize)(this.picker)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraColorPicker picker;
        private System.Windows.Forms.ComboBox combo;
    }
}
