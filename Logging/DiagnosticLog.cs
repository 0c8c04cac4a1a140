/*
 * Filters log calls by level and tag, formats the ones that pass into text records for a
 * background file writer, and echoes each to System.Diagnostics.Trace. Settings come from a
 * LogFileInfo: a minimum level and a semicolon-separated tag list, where an empty list lets every
 * tag through. Start creates the LogToFileThread that owns the file, and records produced before
 * Start are dropped. Each level method takes syncObject, checks IsLoggable, then calls
 * AddLogToFile, which only queues the text, so the file write happens on the writer thread rather
 * than the caller's.
 */
namespace Logging
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Threading;
    using Interface;

    public class DiagnosticLog : ILog
    {
        /// <summary>
        /// Created by Start and null until then, which AddLogToFile treats as a reason to discard
        /// the record.
        /// </summary>
        private LogToFileThread logToFileThread;
        private LogFileInfo logFileInfo;
        /// <summary>
        /// An empty set means no tag filter; a non-empty set admits only exact, case-sensitive
        /// matches.
        /// </summary>
        private ISet<string> tagsToLog = new HashSet<string>();
        private LogLevel logLevel = LogLevel.Info;
        /// <summary>
        /// Guards tagsToLog, since HashSet is not thread-safe, and serialises the level methods.
        /// </summary>
        private object syncObject = new object();

        public DiagnosticLog(LogFileInfo logFileInfo)
        {
            this.logFileInfo = logFileInfo;
            this.SetLogLevel(logFileInfo.LogLevel);
            // A null tag list becomes one empty entry, which AddTagToLog ignores; for example
            // "Net;;Ui" yields the set {Net, Ui}.
            foreach (string tag in (logFileInfo.TagsToLog ?? string.Empty).Split(';'))
            {
                this.AddTagToLog(tag);
            }
        }

        /// <summary>
        /// Passes when level is at or above logLevel in LogLevel's declared order and the tag
        /// filter is empty or contains tag; callers must hold syncObject because it reads
        /// tagsToLog.
        /// </summary>
        private bool IsLoggable(string tag, LogLevel level)
        {
            if (level >= this.logLevel)
            {
                if (this.tagsToLog.Count == 0)
                {
                    return true;
                }
                else
                {
                    if (this.tagsToLog.Contains(tag))
                    {
                        return true;
                    }

                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Must run before anything is written: it builds the writer, which resolves the log
        /// directory and current file, and starts its thread. Stop expects this to have run first.
        /// </summary>
        public void Start()
        {
            this.logToFileThread = new LogToFileThread(this.logFileInfo);
            this.logToFileThread.Start();
        }

        /// <summary>
        /// Asks the writer thread to exit; on its way out the writer flushes whatever is still
        /// queued.
        /// </summary>
        public void Stop()
        {
            this.logToFileThread.Exit();
        }

        /// <summary>
        /// Null, empty and already present tags are ignored, so the set holds each tag once.
        /// </summary>
        public void AddTagToLog(string tag)
        {
            lock (this.syncObject)
            {
                if (!string.IsNullOrEmpty(tag))
                {
                    if (!this.tagsToLog.Contains(tag))
                    {
                        this.tagsToLog.Add(tag);
                    }
                }
            }
        }

        /// <summary>
        /// After clearing, the filter is empty again, which admits every tag rather than none.
        /// </summary>
        public void ClearTagsToLog()
        {
            lock (this.syncObject)
            {
                this.tagsToLog.Clear();
            }
        }

        public LogLevel GetLogLevel()
        {
            return this.logLevel;
        }

        public void SetLogLevel(LogLevel level)
        {
            this.logLevel = level;
        }

        /// <summary>
        /// Every level method below follows one pattern: under syncObject, check IsLoggable for its
        /// fixed level, then pass the record to AddLogToFile with either a null exception or the
        /// given one.
        /// </summary>
        public void V(string tag, string msg)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Verbose))
                {
                    this.AddLogToFile(tag, LogLevel.Verbose, msg, null);
                }
            }
        }

        public void V(string tag, string msg, Exception ex)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Verbose))
                {
                    this.AddLogToFile(tag, LogLevel.Verbose, msg, ex);
                }
            }
        }

        public void D(string tag, string msg)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Debug))
                {
                    this.AddLogToFile(tag, LogLevel.Debug, msg, null);
                }
            }
        }

        public void D(string tag, string msg, Exception ex)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Debug))
                {
                    this.AddLogToFile(tag, LogLevel.Debug, msg, ex);
                }
            }
        }

        public void E(string tag, string msg)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Error))
                {
                    this.AddLogToFile(tag, LogLevel.Error, msg, null);
                }
            }
        }

        public void E(string tag, string msg, Exception ex)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Error))
                {
                    this.AddLogToFile(tag, LogLevel.Error, msg, ex);
                }
            }
        }

        public void I(string tag, string msg)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Info))
                {
                    this.AddLogToFile(tag, LogLevel.Info, msg, null);
                }
            }
        }

        public void I(string tag, string msg, Exception ex)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Info))
                {
                    this.AddLogToFile(tag, LogLevel.Info, msg, ex);
                }
            }
        }

        public void W(string tag, string msg)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Warn))
                {
                    this.AddLogToFile(tag, LogLevel.Warn, msg, null);
                }
            }
        }

        public void W(string tag, string msg, Exception ex)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Warn))
                {
                    this.AddLogToFile(tag, LogLevel.Warn, msg, ex);
                }
            }
        }

        /// <summary>
        /// Overloads without a message log an empty message line followed by the exception details.
        /// </summary>
        public void W(string tag, Exception ex)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Warn))
                {
                    this.AddLogToFile(tag, LogLevel.Warn, string.Empty, ex);
                }
            }
        }

        public void Fatal(string tag, string msg)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Fatal))
                {
                    this.AddLogToFile(tag, LogLevel.Fatal, msg, null);
                }
            }
        }

        public void Fatal(string tag, string msg, Exception ex)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Fatal))
                {
                    this.AddLogToFile(tag, LogLevel.Fatal, msg, ex);
                }
            }
        }

        public void Fatal(string tag, Exception ex)
        {
            lock (this.syncObject)
            {
                if (this.IsLoggable(tag, LogLevel.Fatal))
                {
                    this.AddLogToFile(tag, LogLevel.Fatal, string.Empty, ex);
                }
            }
        }

        /// <summary>
        /// Does no filtering itself, so a direct call writes at any level and tag; the level
        /// methods check IsLoggable first.
        /// </summary>
        public void AddLogToFile(string tag, LogLevel level, string msg, Exception ex)
        {
            // Before Start there is no writer, and the record is silently discarded, including its
            // Trace output.
            if (this.logToFileThread != null)
            {
                DateTime now = DateTime.Now;

                // The file record omits the year; the Trace copy below formats the same instant
                // with it.
                string time = now.ToString("MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                int processId = Process.GetCurrentProcess().Id;
                long threadId = Thread.CurrentThread.ManagedThreadId;
                // The managed thread with id 1 is reported as the process id instead, so its
                // header shows pid:pid.
                if (threadId == 1)
                {
                    threadId = processId;
                }

                string exInfo = string.Empty;
                // Exception text is the type name, " : ", the message, then the stack trace, each
                // ending in a newline; a null stack trace leaves an empty line.
                if (ex != null)
                {
                    exInfo = ex.GetType() + " : " + ex.Message + "\n";
                    exInfo = exInfo + ex.StackTrace + "\n";
                }

                // Produces a header "[ time pid:tid L/tag ]", then the message and the exception
                // text on their own lines; either way each record ends with a blank line that
                // separates it from the next.
                string logInfo = string.Format(CultureInfo.InvariantCulture, "[ {0} {1}:{2} {3}/{4} ]\n{5}\n{6}\n", time, processId, threadId, this.GetLevelChar(level), tag, msg, exInfo);
                // Only queues the text; the writer thread appends it to the current file after its
                // next one-second wait.
                this.logToFileThread.AddToLog(logInfo);

                // output to trace
                time = now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                System.Diagnostics.Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1}-{2}/DorroBex {3}/{4}: {5} {6}", time, processId, threadId, this.GetLevelChar(level), tag, msg, exInfo));
            }
        }

        /// <summary>
        /// Maps each level to a one-letter code; Fatal uses "A", and any value not listed falls
        /// back to "V".
        /// </summary>
        private string GetLevelChar(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    return "D";
                case LogLevel.Info:
                    return "I";
                case LogLevel.Warn:
                    return "W";
                case LogLevel.Error:
                    return "E";
                case LogLevel.Fatal:
                    return "A";
                case LogLevel.Verbose:
                    return "V";
                default:
                    break;
            }

            return "V";
        }
    }
}
