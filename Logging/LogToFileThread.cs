/*
 * Separates producers from disk I/O: any thread can queue formatted records, and one background
 * loop drains the queue into the file chosen by LogFileUtils. The loop wakes about once a second
 * and writes whenever its wait times out. When asked to exit, it drains the queue one last time.
 */
namespace Logging
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Threading;
    using Interface;
    using Utils;

    internal class LogToFileThread
    {
        /// <summary>
        /// Wait between write batches, in milliseconds.
        /// </summary>
        private const int PAUSE_TIME = 1000;

        private LogFileUtils logFileUtils;
        /// <summary>
        /// A concurrent queue, so producers can enqueue without locking against the writer.
        /// </summary>
        private readonly ConcurrentQueue<string> logInfoLines;
        private readonly AmThread thread;

        public LogToFileThread(LogFileInfo logFileInfo)
        {
            this.logFileUtils = new LogFileUtils(logFileInfo);
            this.logInfoLines = new ConcurrentQueue<string>();
            this.thread = new AmThread(this.Run);
        }

        public void Start()
        {
            this.thread.Start();
        }

        public void Exit()
        {
            this.thread.Stop();
        }

        public void AddToLog(string logInfo)
        {
            this.logInfoLines.Enqueue(logInfo);
        }

        private void Run()
        {
            if (this.thread != null)
            {
                while (!this.thread.IsExiting())
                {
                    try
                    {
                        // Writes when the wait times out; what is still queued on exit is written
                        // below.
                        if (this.thread.WaitForExitOrEventWaits(PAUSE_TIME) == WaitHandle.WaitTimeout)
                        {
                            this.LogToFile();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                this.LogToFile();
            }
        }

        /// <summary>
        /// Checks rotation before opening, so a file switch happens only between batches. Drains
        /// until the queue is empty, including records added meanwhile. On an exception, records
        /// already dequeued in this batch are lost and the rest stay queued.
        /// </summary>
        private void LogToFile()
        {
            try
            {
                this.logFileUtils.CheckLogFile();
                using (StreamWriter sw = File.AppendText(this.logFileUtils.LogFile))
                {
                    while (true)
                    {
                        if (!this.logInfoLines.TryDequeue(out string logInfo))
                        {
                            break;
                        }

                        sw.Write(logInfo);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
