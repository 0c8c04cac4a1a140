// Stand-in for Infragistics.Win.UltraWinEditors, written for this project from its callers; it is
// not the vendor's library. The combo editor is a Windows Forms ComboBox; the colour picker shows its
// colour and opens a ColorDialog when clicked.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>A drop-down list; as a grid cell's EditorComponent its Items are the cell's choices.</summary>
    public class UltraComboEditor : ComboBox
    {
        public UltraComboEditor() { DropDownStyle = ComboBoxStyle.DropDownList; }
        public ButtonDisplayStyle DropDownButtonDisplayStyle { get; set; }
    }

    public class UltraColorPicker : Control, ISupportInitialize
    {
        private Color color = Color.Empty;

        public UltraColorPicker() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); }

        public event EventHandler ColorChanged;

        public Color Color
        {
            get { return color; }
            set
            {
                if (color == value) return;
                color = value;
                Invalidate();
                ColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public ButtonAlignment DropDownButtonAlignment { get; set; }
        public ShowInkButton ShowInkButton { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (var dialog = new ColorDialog { Color = color })
            {
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK) Color = dialog.Color;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var r = new Rectangle(2, 2, Width - 5, Height - 5);
            if (!color.IsEmpty)
                using (var b = new SolidBrush(color)) e.Graphics.FillRectangle(b, r);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, r);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
