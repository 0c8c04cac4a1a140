/*
 * Builds a modal window that shows the text Describe produces for an exception and its inner
 * exceptions, with an OK button that closes it. Show creates the dialog, runs it modally, disposes
 * it and swallows any exception from doing so.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ExceptionProcessing {
    /// <summary>
    /// The fatal-error window: the exception's type, message and stack trace, then each inner exception. It is
    /// shown after the logger has stopped, so it logs nothing, and it accepts a null exception.
    /// </summary>
    public class ErrorDialog : Form {
        private ErrorDialog(Exception ex, string title) {
            Text = title;
            Size = new Size(760, 480);
            StartPosition = FormStartPosition.CenterScreen;
            // A monospace font keeps stack-trace columns aligned, and no wrapping with both
            // scrollbars keeps long lines whole.
            var details = new TextBox { Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill,
                                        Font = new Font(FontFamily.GenericMonospace, 9), Text = Describe(ex) };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            // The Fill box is added before the Bottom button so the button takes its strip first
            // and the box fills what remains.
            Controls.Add(details);
            Controls.Add(ok);
            AcceptButton = ok;
            ActiveControl = ok;
        }

        internal static string Describe(Exception ex) {
            if (ex == null)
                return "An unknown error occurred (no exception information).";
            var text = new StringBuilder();
            // An exception with one inner gives its type, message and trace, a blank line, "Inner
            // exception:", then the inner one's lines.
            for (var e = ex; e != null; e = e.InnerException) {
                if (e != ex)
                    text.AppendLine().AppendLine("Inner exception:");
                text.AppendLine(e.GetType().FullName + ": " + e.Message).AppendLine(e.StackTrace);
            }
            // CRLF is first folded to LF and every LF then becomes Environment.NewLine, so bare-LF
            // messages or traces still break lines in the box.
            return text.ToString().Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
        }

        public static void Show(Exception ex, string title) {
            // A failure here is dropped, since nothing is left to report it to.
            try {
                using (var dialog = new ErrorDialog(ex, title))
                    dialog.ShowDialog();
            } catch (Exception) { }
        }
    }
}
