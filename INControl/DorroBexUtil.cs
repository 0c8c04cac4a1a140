/*
 * Wraps message boxes, a text input prompt and window-geometry saving and restoring, and pairs a
 * network interface with an IP address. The public prompt methods use MainForm.AppMainForm as
 * owner and "IN Control" as caption, then call private overloads that activate the owner, reset
 * the cursor and show the box. GeometryToString and GeometryFromString form a pair: the second
 * parses the pipe-separated string the first writes, restoring a normal-state form only when the
 * saved screen layout still matches.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Net.NetworkInformation;
using Microsoft.VisualBasic;
using C1.Win.C1Chart;

namespace DorroBex
{
	internal class DorroBexUtil
	{
		public static DialogResult getYesNoCancel(string message)
		{
			return getYesNoCancel(MainForm.AppMainForm, "IN Control", message);
		}

		public static DialogResult getYesNo(string message)
		{
			return getYesNo(MainForm.AppMainForm, "IN Control", message);
		}

		public static void Info(string message)
		{
			Info(MainForm.AppMainForm, "IN Control", message);
		}

		public static void Info(string title, string message)
		{
			// The title is appended straight after the product name with no separator, so a title
			// of ": Log" gives "IN Control: Log".
			Info(MainForm.AppMainForm, "IN Control" + title, message);
		}

		public static void Error(string message)
		{
			Error(MainForm.AppMainForm, "IN Control", message);
		}

		private static DialogResult getYesNo(Form form, string title, string message)
		{
			form.Activate();
			// Resets the cursor to the default, so a wait cursor left by the caller does not stay
			// shown while the box is open.
			Cursor.Current = Cursors.Default;
			return MessageBox.Show(form, message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

		private static DialogResult getYesNoCancel(Form form, string title, string message)
		{
			form.Activate();
			Cursor.Current = Cursors.Default;
			return MessageBox.Show(form, message, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
		}

		private static void Info(Form form, string title, string message)
		{
			form.Activate();
			Cursor.Current = Cursors.Default;
			MessageBox.Show(form, message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private static void Error(Form form, string title, string message)
		{
			form.Activate();
			Cursor.Current = Cursors.Default;
			MessageBox.Show(form, message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		
		public static string GetText(string message)
		{
			// Returns the text entered, or an empty string when the user cancels.
			return Microsoft.VisualBasic.Interaction.InputBox(message, "IN Control");
		}

		public static string GeometryToString(Form form)
		{
			// Fields in order are X, Y, width, height, window state, centre X and Y, then the
			// screen layout; an 800x600 form at 100,50 gives centre 500,350.
			return form.Location.X + "|" + form.Location.Y + "|" + form.Size.Width + "|" + form.Size.Height + "|" + form.WindowState + "|" + (form.Location.X + form.Size.Width / 2) + "|" + (form.Location.Y + form.Size.Height / 2) + "|" + ScreensGeometryToString();
		}

		private static string ScreensGeometryToString()
		{
			string result = string.Empty;
			// Concatenates each screen's working-area rectangle text with no separator, so the
			// result is only useful for equality comparison.
			foreach (Screen screen in Screen.AllScreens)
				result += screen.WorkingArea.ToString();
			return result;
		}

		public static void GeometryFromString(string thisWindowGeometry, Form form)
		{
			if (string.IsNullOrEmpty(thisWindowGeometry))
				return;

			string[] a = thisWindowGeometry.Split(new char[] { '|' });
			// Index 4 holds the window state name; any state other than Normal or Maximized leaves
			// the form unchanged. Too few fields throws IndexOutOfRangeException, and a
			// non-numeric field makes int.Parse throw.
			string state = a[4];
			if (state == "Normal")
			{
				Point p = new Point(int.Parse(a[0]), int.Parse(a[1]));
				Size s = new Size(int.Parse(a[2]), int.Parse(a[3]));
				if (ScreensGeometryToString() == a[7]) //The screen layout is the same as when the file was saved
				{
					form.Location = p;
					form.Size = s;
					form.StartPosition = FormStartPosition.Manual;
					form.WindowState = FormWindowState.Normal;
				}
			}
			else if (state == "Maximized")
			{
				// A maximized form is placed at the saved centre point, not the saved corner,
				// before it is maximized; the screen-layout check is not applied here.
				form.Location = new Point(int.Parse(a[5]), int.Parse(a[6]));
				form.StartPosition = FormStartPosition.Manual;
				form.WindowState = FormWindowState.Maximized;
			}
		}

	}

	/// <summary>
	/// Pairs a network interface with an IP address; ToString gives the interface name followed by
	/// the address in parentheses.
	/// </summary>
	public class NetworkAdapterInfo
	{
		public NetworkInterface NetworkInterface { get; private set; }
		public IPAddress IpAddress { get; private set; }

		public NetworkAdapterInfo(NetworkInterface networkInterface, IPAddress ipAddress)
		{
			this.NetworkInterface = networkInterface;
			this.IpAddress = ipAddress;
		}

		public override string ToString()
		{
			return string.Format("{0} ({1})", this.NetworkInterface.Name, this.IpAddress);
		}
	}

}
