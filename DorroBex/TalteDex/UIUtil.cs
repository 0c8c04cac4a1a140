/*
 * Shows modal message boxes owned by a form, activating that form first.
 */
using System;
using System.Windows.Forms;

namespace TalteDex
{
    public class UIUtil
    {
        public static DialogResult getYesNo(System.Windows.Forms.Form form, String title, String message)
        {
            form.Activate();
            // Resetting the cursor keeps a wait cursor from showing over the dialog.
            Cursor.Current = Cursors.Default;
            // The result is DialogResult.Yes or DialogResult.No.
            return MessageBox.Show(form, message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static void Error(System.Windows.Forms.Form form, String title, String message)
        {
            form.Activate();
            Cursor.Current = Cursors.Default;
            MessageBox.Show(form, message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
