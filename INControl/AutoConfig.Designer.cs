namespace DorroBex {
    partial class AutoConfig {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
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
            Infragistics.UltraGauge.Resources.BoxAnnotation boxAnnotation1 = new Infragistics.UltraGauge.Resources.BoxAnnotation();
            Infragistics.UltraGauge.Resources.SolidFillBrushElement solidFillBrushElement1 = new Infragistics.UltraGauge.Resources.SolidFillBrushElement();
            Infragistics.UltraGauge.Resources.BoxAnnotation boxAnnotation2 = new Infragistics.UltraGauge.Resources.BoxAnnotation();
            Infragistics.UltraGauge.Resources.SolidFillBrushElement solidFillBrushElement2 = new Infragistics.UltraGauge.Resources.SolidFillBrushElement();
            Infragistics.UltraGauge.Resources.LinearGauge linearGauge1 = new Infragistics.UltraGauge.Resources.LinearGauge();
            Infragistics.UltraGauge.Resources.BrushElementGroup brushElementGroup1 = new Infragistics.UltraGauge.Resources.BrushElementGroup();
            Infragistics.UltraGauge.Resources.SimpleGradientBrushElement simpleGradientBrushElement1 = new Infragistics.UltraGauge.Resources.SimpleGradientBrushElement();
            Infragistics.UltraGauge.Resources.SimpleGradientBrushElement simpleGradientBrushElement2 = new Infragistics.UltraGauge.Resources.SimpleGradientBrushElement();
            Infragistics.UltraGauge.Resources.SimpleGradientBrushElement simpleGradientBrushElement3 = new Infragistics.UltraGauge.Resources.SimpleGradientBrushElement();
            Infragistics.UltraGauge.Resources.SegmentedDigitalGauge segmentedDigitalGauge1 = new Infragistics.UltraGauge.Resources.SegmentedDigitalGauge();
            Infragistics.UltraGauge.Resources.BrushElementGroup brushElementGroup2 = new Infragistics.UltraGauge.Resources.BrushElementGroup();
            Infragistics.UltraGauge.Resources.SolidFillBrushElement solidFillBrushElement3 = new Infragistics.UltraGauge.Resources.SolidFillBrushElement();
            Infragistics.UltraGauge.Resources.SolidFillBrushElement solidFillBrushElement4 = new Infragistics.UltraGauge.Resources.SolidFillBrushElement();
            Infragistics.UltraGauge.Resources.BoxAnnotation boxAnnotation3 = new Infragistics.UltraGauge.Resources.BoxAnnotation();
            Infragistics.UltraGauge.Resources.SolidFillBrushElement solidFillBrushElement5 = new Infragistics.UltraGauge.Resources.SolidFillBrushElement();
            Infragistics.UltraGauge.Resources.BoxAnnotation boxAnnotation4 = new Infragistics.UltraGauge.Resources.BoxAnnotation();
            Infragistics.UltraGauge.Resources.SolidFillBrushElement solidFillBrushElement6 = new Infragistics.UltraGauge.Resources.SolidFillBrushElement();
            Infragistics.UltraGauge.Resources.LinearGauge linearGauge2 = new Infragistics.UltraGauge.Resources.LinearGauge();
            Infragistics.UltraGauge.Resources.BrushElementGroup brushElementGroup3 = new Infragistics.UltraGauge.Resources.BrushElementGroup();
            Infragistics.UltraGauge.Resources.SimpleGradientBrushElement simpleGradientBrushElement4 = new Infragistics.UltraGauge.Resources.SimpleGradientBrushElement();
            Infragistics.UltraGauge.Resources.SimpleGradientBrushElement simpleGradientBrushElement5 = new Infragistics.UltraGauge.Resources.SimpleGradientBrushElement();
            Infragistics.UltraGauge.Resources.SimpleGradientBrushElement simpleGradientBrushElement6 = new Infragistics.UltraGauge.Resources.SimpleGradientBrushElement();
            Infragistics.UltraGauge.Resources.SegmentedDigitalGauge segmentedDigitalGauge2 = new Infragistics.UltraGauge.Resources.SegmentedDigitalGauge();
            Infragistics.UltraGauge.Resources.BrushElementGroup brushElementGroup4 = new Infragistics.UltraGauge.Resources.BrushElementGroup();
            Infragistics.UltraGauge.Resources.SolidFillBrushElement solidFillBrushElement7 = new Infragistics.UltraGauge.Resources.SolidFillBrushElement();
            Infragistics.UltraGauge.Resources.SolidFillBrushElement solidFillBrushElement8 = new Infragistics.UltraGauge.Resources.SolidFillBrushElement();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoConfig));
            this.prog = new System.Windows.Forms.ProgressBar();
            this.tablelayout = new System.Windows.Forms.TableLayoutPanel();
            this.InfoText = new System.Windows.Forms.Label();
            this.user2 = new Infragistics.Win.UltraWinGauge.UltraGauge();
            this.user1 = new Infragistics.Win.UltraWinGauge.UltraGauge();
            this.ErrorText = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.StartCancel = new System.Windows.Forms.Button();
            this.Stat = new System.Windows.Forms.Label();
            this.tablelayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // prog
            // 
            this.prog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.prog.Location = new System.Drawing.Point(0, 240);
            this.prog.Maximum = 10000;
            this.prog.Name = "prog";
            this.prog.Size = new System.Drawing.Size(498, 23);
            this.prog.TabIndex = 0;
            // 
            // tablelayout
            // 
            this.tablelayout.ColumnCount = 3;
            this.tablelayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 19.67871F));
            this.tablelayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 38.35341F));
            this.tablelayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 42.16867F));
            this.tablelayout.Controls.Add(this.InfoText, 1, 6);
            this.tablelayout.Controls.Add(this.user2, 2, 3);
            this.tablelayout.Controls.Add(this.user1, 2, 1);
            this.tablelayout.Controls.Add(this.ErrorText, 1, 5);
            this.tablelayout.Controls.Add(this.label4, 0, 5);
            this.tablelayout.Controls.Add(this.label3, 0, 4);
            this.tablelayout.Controls.Add(this.StartCancel, 2, 8);
            this.tablelayout.Controls.Add(this.Stat, 1, 4);
            this.tablelayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablelayout.Location = new System.Drawing.Point(0, 0);
            this.tablelayout.Name = "tablelayout";
            this.tablelayout.RowCount = 10;
            this.tablelayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tablelayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tablelayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tablelayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tablelayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tablelayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tablelayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tablelayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tablelayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tablelayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tablelayout.Size = new System.Drawing.Size(498, 240);
            this.tablelayout.TabIndex = 1;
            // 
            // InfoText
            // 
            this.InfoText.AutoSize = true;
            this.InfoText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.InfoText.Location = new System.Drawing.Point(100, 156);
            this.InfoText.Name = "InfoText";
            this.InfoText.Size = new System.Drawing.Size(184, 26);
            this.InfoText.TabIndex = 13;
            this.InfoText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // user2
            // 
            boxAnnotation1.Bounds = new System.Drawing.Rectangle(80, 70, 15, 35);
            boxAnnotation1.BoundsMeasure = Infragistics.UltraGauge.Resources.Measure.RelativeToGauge;
            solidFillBrushElement1.Color = System.Drawing.Color.White;
            boxAnnotation1.Label.BrushElements.Add(solidFillBrushElement1);
            boxAnnotation1.Label.FormatString = "";
            boxAnnotation2.Bounds = new System.Drawing.Rectangle(0, 70, 25, 35);
            boxAnnotation2.BoundsMeasure = Infragistics.UltraGauge.Resources.Measure.RelativeToGauge;
            solidFillBrushElement2.Color = System.Drawing.Color.GreenYellow;
            boxAnnotation2.Label.BrushElements.Add(solidFillBrushElement2);
            boxAnnotation2.Label.FormatString = "click";
            this.user2.Annotations.Add(boxAnnotation1);
            this.user2.Annotations.Add(boxAnnotation2);
            this.user2.BackColor = System.Drawing.Color.Transparent;
            this.user2.Dock = System.Windows.Forms.DockStyle.Fill;
            simpleGradientBrushElement1.EndColor = System.Drawing.Color.DimGray;
            simpleGradientBrushElement1.StartColor = System.Drawing.Color.Black;
            simpleGradientBrushElement2.EndColor = System.Drawing.Color.Black;
            simpleGradientBrushElement2.RelativeBounds = new System.Drawing.Rectangle(1, 4, 98, 92);
            simpleGradientBrushElement2.RelativeBoundsMeasure = Infragistics.UltraGauge.Resources.Measure.RelativeToGauge;
            simpleGradientBrushElement2.StartColor = System.Drawing.Color.DimGray;
            simpleGradientBrushElement3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            simpleGradientBrushElement3.RelativeBounds = new System.Drawing.Rectangle(0, 4, 100, 50);
            simpleGradientBrushElement3.RelativeBoundsMeasure = Infragistics.UltraGauge.Resources.Measure.RelativeToGauge;
            simpleGradientBrushElement3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(110)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            brushElementGroup1.BrushElements.Add(simpleGradientBrushElement1);
            brushElementGroup1.BrushElements.Add(simpleGradientBrushElement2);
            brushElementGroup1.BrushElements.Add(simpleGradientBrushElement3);
            linearGauge1.BrushElements.Add(brushElementGroup1);
            linearGauge1.CornerExtent = 12D;
            linearGauge1.Margin = new Infragistics.UltraGauge.Resources.Margin(0D, 0D, 0D, 0D, Infragistics.UltraGauge.Resources.Measure.Percent);
            segmentedDigitalGauge1.BrushElements.Add(brushElementGroup2);
            segmentedDigitalGauge1.Digits = 12;
            segmentedDigitalGauge1.DigitSpacing = 7D;
            solidFillBrushElement3.Color = System.Drawing.Color.GreenYellow;
            segmentedDigitalGauge1.FontBrushElements.Add(solidFillBrushElement3);
            segmentedDigitalGauge1.Margin = new Infragistics.UltraGauge.Resources.Margin(5D, 5D, 0D, 20D, Infragistics.UltraGauge.Resources.Measure.RelativeToGaugeHeight);
            segmentedDigitalGauge1.Mode = Infragistics.UltraGauge.Resources.SegmentMode.AlphaNumeric;
            segmentedDigitalGauge1.Text = "000.0";
            solidFillBrushElement4.Color = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            segmentedDigitalGauge1.UnlitBrushElements.Add(solidFillBrushElement4);
            this.user2.Gauges.Add(linearGauge1);
            this.user2.Gauges.Add(segmentedDigitalGauge1);
            this.user2.Location = new System.Drawing.Point(290, 81);
            this.user2.Name = "user2";
            this.tablelayout.SetRowSpan(this.user2, 2);
            this.user2.Size = new System.Drawing.Size(205, 47);
            this.user2.TabIndex = 12;
            // 
            // user1
            // 
            boxAnnotation3.Bounds = new System.Drawing.Rectangle(80, 70, 15, 35);
            boxAnnotation3.BoundsMeasure = Infragistics.UltraGauge.Resources.Measure.RelativeToGauge;
            solidFillBrushElement5.Color = System.Drawing.Color.White;
            boxAnnotation3.Label.BrushElements.Add(solidFillBrushElement5);
            boxAnnotation3.Label.FormatString = "";
            boxAnnotation4.Bounds = new System.Drawing.Rectangle(0, 70, 25, 35);
            boxAnnotation4.BoundsMeasure = Infragistics.UltraGauge.Resources.Measure.RelativeToGauge;
            solidFillBrushElement6.Color = System.Drawing.Color.GreenYellow;
            boxAnnotation4.Label.BrushElements.Add(solidFillBrushElement6);
            boxAnnotation4.Label.FormatString = "click";
            this.user1.Annotations.Add(boxAnnotation3);
            this.user1.Annotations.Add(boxAnnotation4);
            this.user1.BackColor = System.Drawing.Color.Transparent;
            this.user1.Dock = System.Windows.Forms.DockStyle.Fill;
            simpleGradientBrushElement4.EndColor = System.Drawing.Color.DimGray;
            simpleGradientBrushElement4.StartColor = System.Drawing.Color.Black;
            simpleGradientBrushElement5.EndColor = System.Drawing.Color.Black;
            simpleGradientBrushElement5.RelativeBounds = new System.Drawing.Rectangle(1, 4, 98, 92);
            simpleGradientBrushElement5.RelativeBoundsMeasure = Infragistics.UltraGauge.Resources.Measure.RelativeToGauge;
            simpleGradientBrushElement5.StartColor = System.Drawing.Color.DimGray;
            simpleGradientBrushElement6.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            simpleGradientBrushElement6.RelativeBounds = new System.Drawing.Rectangle(0, 4, 100, 50);
            simpleGradientBrushElement6.RelativeBoundsMeasure = Infragistics.UltraGauge.Resources.Measure.RelativeToGauge;
            simpleGradientBrushElement6.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(110)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            brushElementGroup3.BrushElements.Add(simpleGradientBrushElement4);
            brushElementGroup3.BrushElements.Add(simpleGradientBrushElement5);
            brushElementGroup3.BrushElements.Add(simpleGradientBrushElement6);
            linearGauge2.BrushElements.Add(brushElementGroup3);
            linearGauge2.CornerExtent = 12D;
            linearGauge2.Margin = new Infragistics.UltraGauge.Resources.Margin(0D, 0D, 0D, 0D, Infragistics.UltraGauge.Resources.Measure.Percent);
            segmentedDigitalGauge2.BrushElements.Add(brushElementGroup4);
            segmentedDigitalGauge2.Digits = 12;
            segmentedDigitalGauge2.DigitSpacing = 7D;
            solidFillBrushElement7.Color = System.Drawing.Color.GreenYellow;
            segmentedDigitalGauge2.FontBrushElements.Add(solidFillBrushElement7);
            segmentedDigitalGauge2.Margin = new Infragistics.UltraGauge.Resources.Margin(5D, 5D, 0D, 20D, Infragistics.UltraGauge.Resources.Measure.RelativeToGaugeHeight);
            segmentedDigitalGauge2.Mode = Infragistics.UltraGauge.Resources.SegmentMode.AlphaNumeric;
            segmentedDigitalGauge2.Text = "000.0";
            solidFillBrushElement8.Color = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            segmentedDigitalGauge2.UnlitBrushElements.Add(solidFillBrushElement8);
            this.user1.Gauges.Add(linearGauge2);
            this.user1.Gauges.Add(segmentedDigitalGauge2);
            this.user1.Location = new System.Drawing.Point(290, 29);
            this.user1.Name = "user1";
            this.tablelayout.SetRowSpan(this.user1, 2);
            this.user1.Size = new System.Drawing.Size(205, 46);
            this.user1.TabIndex = 9;
            // 
            // ErrorText
            // 
            this.ErrorText.AutoSize = true;
            this.ErrorText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ErrorText.Location = new System.Drawing.Point(100, 131);
            this.ErrorText.Name = "ErrorText";
            this.ErrorText.Size = new System.Drawing.Size(184, 25);
            this.ErrorText.TabIndex = 8;
            this.ErrorText.Text = "None";
            this.ErrorText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Location = new System.Drawing.Point(3, 131);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(91, 25);
            this.label4.TabIndex = 7;
            this.label4.Text = "Error:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(3, 104);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(91, 27);
            this.label3.TabIndex = 5;
            this.label3.Text = "Status:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StartCancel
            // 
            this.StartCancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StartCancel.Location = new System.Drawing.Point(290, 211);
            this.StartCancel.Name = "StartCancel";
            this.StartCancel.Size = new System.Drawing.Size(205, 20);
            this.StartCancel.TabIndex = 4;
            this.StartCancel.Text = "Start";
            this.StartCancel.UseVisualStyleBackColor = true;
            this.StartCancel.Click += new System.EventHandler(this.StartCancel_Click);
            // 
            // Stat
            // 
            this.Stat.AutoSize = true;
            this.Stat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Stat.Location = new System.Drawing.Point(100, 104);
            this.Stat.Name = "Stat";
            this.Stat.Size = new System.Drawing.Size(184, 27);
            this.Stat.TabIndex = 6;
            this.Stat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AutoConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(498, 263);
            this.Controls.Add(this.tablelayout);
            this.Controls.Add(this.prog);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AutoConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Brushless Auto-Configuration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AC_FormClosing);
            this.Load += new System.EventHandler(this.AutoConfig_Load);
            this.tablelayout.ResumeLayout(false);
            this.tablelayout.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.ProgressBar prog;
        private System.Windows.Forms.TableLayoutPanel tablelayout;
        private System.Windows.Forms.Label ErrorText;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button StartCancel;
        private System.Windows.Forms.Label Stat;
        private Infragistics.Win.UltraWinGauge.UltraGauge user1;
        private Infragistics.Win.UltraWinGauge.UltraGauge user2;
        private System.Windows.Forms.Label InfoText;
    }
}
