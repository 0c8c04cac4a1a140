/*
 * Keeps a most-recently-used list of strings in the registry and mirrors it as numbered buttons in
 * a toolbar popup menu. The list and its size limit are static, so every instance shares them
 * whatever its suffix. Only the registry location and the button keys depend on the suffix. Insert
 * puts an entry at the front and calls Save, which rewrites the registry key and then calls
 * Update; Update reloads the list with Load and rebuilds the menu.
 */
using TalteDex;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace DorroBex
{
	public class MRU
	{
		private static Collection<String> items = null;
		private static int maxItems = 5;

		private PopupMenuTool tool;
		private string suffix = string.Empty;

		public MRU(string suffix)
		{
			this.suffix = suffix;
		}

		/// <summary>
		/// Items hands out the shared collection itself, and Load replaces it, so a reference kept
		/// from before a Load no longer tracks the list.
		/// </summary>
		public Collection<String> Items
		{
			get { return MRU.items; }
		}

		public int MaxItems
		{
			get { return MRU.maxItems; }
			set { MRU.maxItems = value; }
		}

		public void Attach(PopupMenuTool tool)
		{
			this.tool = tool;
			this.Update();
		}

		/// <summary>
		/// Draws text centred on a 16x16 transparent bitmap in bold black Arial; the caller owns
		/// the returned image.
		/// </summary>
		internal static Image ImageFromText(string text)
		{
			Image image = new Bitmap(16, 16, PixelFormat.Format32bppArgb);
			Graphics g = Graphics.FromImage(image);
			g.TextRenderingHint = TextRenderingHint.AntiAlias;
			FontFamily family = new FontFamily("Arial");
			System.Drawing.Font font = new System.Drawing.Font(family, 12.8F, FontStyle.Bold, GraphicsUnit.Pixel);
			SizeF szf = g.MeasureString(text, font);
			Brush brush = new SolidBrush(Color.FromArgb(255, 0, 0, 0));
			g.DrawString(text, font, brush, (image.Width - szf.Width) / 2, (image.Height - szf.Height) / 2);
			g.Save();
			brush.Dispose();
			font.Dispose();
			family.Dispose();
			g.Dispose();
			return image;
		}

		/// <summary>
		/// Does nothing until Attach has supplied a popup tool.
		/// </summary>
		internal void Update()
		{
			if (this.tool == null)
				return;

			this.Load();

            // The manager loses every tool in the MRU category, whatever its suffix, so each key
            // can be added again below.
            this.tool.Tools.Clear();
            List<ToolBase> toDelete = new List<ToolBase>();
            foreach (ToolBase t in this.tool.ToolbarsManager.Tools)
            {
                if (t.SharedProps.Category == "MRU")
                {
                    toDelete.Add(t);
                }
            }
            foreach (ToolBase t in toDelete)
            {
                this.tool.ToolbarsManager.Tools.Remove(t);
            }

			// The popup stays disabled unless at least one item adds a button.
			this.tool.SharedProps.Enabled = false;
			int idx = 0;
			foreach (String item in this.Items)
			{
				// The key uses idx before the increment and the image after it, so the first item
				// gets key "MRU_" + suffix + "0" and the icon "1".
				string key = "MRU_" + this.suffix + (idx++).ToString();
				ButtonTool newTool = new ButtonTool(key);
				newTool.SharedProps.Category = "MRU";
				newTool.SharedProps.Caption = item;
				newTool.SharedProps.AppearancesSmall.Appearance.Image = ImageFromText(idx.ToString());
				this.tool.ToolbarsManager.Tools.Add(newTool);
				this.tool.Tools.AddTool(key);
				this.tool.SharedProps.Enabled = true;
			}
		}

		public void Load()
		{
			MRU.items = new Collection<string>();
			RegistryKey settings = RegistryUtil.OpenDataKey("MRU_" + this.suffix);
			if (settings != null)
			{

				RegistryKey subkey = settings.OpenSubKey("Settings");
				if (subkey != null)
				{
					// A stored Max replaces the limit shared by every instance.
					this.MaxItems = (int)subkey.GetValue("Max");
					subkey.Close();
				}

				// With length compared first, "2" sorts before "10", whereas a plain ordinal
				// comparison would put "10" first.
				String[] valueNames = settings.GetValueNames();
				// Names are the list positions "0", "1", ...; the registry need not return them in order.
				Array.Sort(valueNames, (a, b) => a.Length != b.Length ? a.Length - b.Length : String.CompareOrdinal(a, b));
				foreach (String name in valueNames)
				{
					this.Items.Add(settings.GetValue(name).ToString());
				}
				settings.Close();
			}

			// Keeps at most MaxItems entries; Insert trims to MaxItems - 1 before it adds one.
			while (this.Items.Count > this.MaxItems)
			{
				this.Items.RemoveAt(this.Items.Count - 1);
			}
		}

		/// <summary>
		/// Deleting the whole key first leaves no values behind from a longer list that was saved
		/// earlier.
		/// </summary>
		public void Save()
		{
			RegistryKey settings = RegistryUtil.OpenDataKey("MRU_" + this.suffix);
			if (settings != null)
			{
				settings.Close();
				RegistryUtil.DeleteDataKey("MRU_" + this.suffix);
			}
			settings = RegistryUtil.OpenDataKey("MRU_" + this.suffix);

			RegistryKey subkey = settings.CreateSubKey("Settings");
			subkey.SetValue("Max", this.MaxItems);
			subkey.Close();

			int idx = 0;
			foreach (String item in this.Items)
			{
				settings.SetValue((idx++).ToString(), item);
			}
			settings.Close();
			this.Update();
		}

		/// <summary>
		/// If MaxItems is 5 and five entries exist, the oldest is dropped so the insert brings the
		/// count back to 5.
		/// </summary>
		public void Insert(String fileName)
		{
			while (this.Items.Count > this.MaxItems - 1)
			{
				this.Items.RemoveAt(this.Items.Count - 1);
			}

			if (this.Items.Contains(fileName))
			{
				this.Items.Remove(fileName);
			}

			this.Items.Insert(0, fileName);
			this.Save();
		}
	}

}
