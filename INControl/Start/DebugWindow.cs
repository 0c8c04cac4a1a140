/*
 * Shows trace output in a list while the debug window is open. DebugWindow hosts a TraceBrowser
 * and adds an HtmlTraceListener to Trace on Load, then removes it on FormClosed, so the listener
 * is registered only between those two events. TraceBrowser turns each message into a coloured row
 * and adds it on the UI thread through BeginInvoke.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DorroBex {
    /// <summary>
    /// Shows the trace messages (the diagnostic log echoes each entry to Trace) while it is open.
    /// </summary>
    internal class DebugWindow : Form {
        private readonly HtmlTraceListener listener;

        public DebugWindow() {
            Text = "Debug Window";
            Size = new Size(900, 400);
            var browser = new TraceBrowser { Dock = DockStyle.Fill };
            Controls.Add(browser);
            listener = new HtmlTraceListener("DebugWindow", browser);
            Load += (s, e) => Trace.Listeners.Add(listener);
            FormClosed += (s, e) => Trace.Listeners.Remove(listener);
        }
    }

    /// <summary>
    /// A list of trace messages, one row each, coloured by type. Messages may come from any thread.
    /// </summary>
    public class TraceBrowser : ListView {
        public enum MessageType { Write, WriteLine, Verbose, Information, Warning, Error, Critical }

        public TraceBrowser() {
            View = View.Details;
            FullRowSelect = true;
            Columns.Add("Time", 90);
            Columns.Add("Type", 80);
            Columns.Add("Thread", 50);
            Columns.Add("Source", 100);
            Columns.Add("Message", 2000);
        }

        /// <summary>
        /// Same as AppendMessage under a second name.
        /// </summary>
        public void AppendText(MessageType type, TraceOptions options, string msg, DateTime time, string source, string threadId, string callstack) {
            AppendMessage(type, options, msg, time, source, threadId, callstack);
        }

        public void AppendMessage(MessageType type, TraceOptions options, string msg, DateTime time, string source, string threadId, string callstack) {
            if ((options & TraceOptions.Callstack) != 0)
                msg += Environment.NewLine + callstack;
            // Times are shown in local time to the millisecond, for example 14:03:07.250.
            var item = new ListViewItem(new[] { time.ToLocalTime().ToString("HH:mm:ss.fff"), type.ToString(), threadId, source, msg });
            if (type == MessageType.Warning)
                item.ForeColor = Color.DarkOrange;
            else if (type == MessageType.Error || type == MessageType.Critical)
                item.ForeColor = Color.Red;
            else if (type == MessageType.Verbose)
                item.ForeColor = Color.Gray;
            // Without a handle BeginInvoke can't run, so messages that arrive before the list is
            // shown or after it is disposed are dropped.
            if (!IsHandleCreated || IsDisposed)
                return;
            // The row is built on the calling thread and added on the UI thread, since list items
            // may only be changed there.
            BeginInvoke((Action)delegate {
                Items.Add(item);
                item.EnsureVisible();
            });
        }
    }
}
