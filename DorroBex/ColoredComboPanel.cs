/*
 * A user control that pairs a colour picker docked on the left with a drop-down list docked on the
 * right. It exposes the picker's colour and the list's items and selection as its own properties,
 * and re-raises each child's change event as ColorChanged or ItemChanged with the panel as the
 * argument.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorroBex
{
	public partial class ColoredComboPanel : UserControl
	{
		public ColoredComboPanel()
		{
			InitializeComponent();

			// The handlers are attached only after InitializeComponent, because that is where both
			// child controls are created.
			this.picker.ColorChanged += new System.EventHandler(this.picker_ColorChanged);
			this.combo.SelectedIndexChanged += new System.EventHandler(this.combo_SelectedIndexChanged);
		}

		private void picker_ColorChanged(System.Object sender, System.EventArgs e)
		{
			OnColorChanged();
		}

		private void combo_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			OnItemChanged();
		}

		public Color Color
		{
			get { return this.picker.Color; }
            set { this.picker.Color = value; }
		}

		public delegate void ColorChangedHandler(ColoredComboPanel panel);
		public event ColorChangedHandler ColorChanged;
		/// <summary>
		/// The null check lets the picker change colour when nothing is subscribed.
		/// </summary>
		protected virtual void OnColorChanged()
		{
			if (this.ColorChanged == null)
				return;

			this.ColorChanged(this);
		}

		public delegate void ItemChangedHandler(ColoredComboPanel panel);
		public event ItemChangedHandler ItemChanged;
		/// <summary>
		/// ComboBox raises SelectedIndexChanged for changes made in code too, so setting
		/// SelectedItem or SelectedItemIndex also reaches ItemChanged subscribers.
		/// </summary>
		protected virtual void OnItemChanged()
		{
            if (this.ItemChanged == null)
				return;

			this.ItemChanged(this);
		}

        public ComboBox.ObjectCollection Items
        {
            get { return this.combo.Items; }
        }

        public object SelectedItem
        {
            get { return this.combo.SelectedItem; }
            set { this.combo.SelectedItem = value; }
        }

        /// <summary>
        /// As with ComboBox.SelectedIndex, -1 means no selection.
        /// </summary>
        public int SelectedItemIndex
        {
            get { return this.combo.SelectedIndex; }
            set { this.combo.SelectedIndex = value; }
        }
	}
}
