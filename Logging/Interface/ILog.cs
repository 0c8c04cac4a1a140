namespace Logging.Interface
{
    using System;

    /// <summary>
    /// Severity of a log entry; the order matters, since a logger passes entries at or above its level.
    /// </summary>
    public enum LogLevel
    {
        Verbose,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    /// <summary>
    /// The logger that Container.Logger hands to every part of the program.
    /// </summary>
    public interface ILog
    {
        void Start();
        void Stop();
        void D(string tag, string msg);
        void D(string tag, string msg, Exception ex);
        void I(string tag, string msg);
        void E(string tag, string msg, Exception ex);
        void Fatal(string tag, string msg, Exception ex);
    }

    /// <summary>
    /// Where and how much to log: the level, the folder (empty for the default one), the size of one
    /// file in megabytes, how many files rotate, and the ';'-separated tags to log (empty for all).
    /// </summary>
    public class LogFileInfo
    {
        public LogFileInfo(LogLevel level, string filePath, int fileSize, int numberOfLogFiles, string tags)
        {
            this.LogLevel = level;
            this.LogFilePath = filePath;
            this.LogFileSize = fileSize;
            this.NumberOfLogFiles = numberOfLogFiles;
            this.TagsToLog = tags;
        }

        public LogLevel LogLevel { get; private set; }

        public string LogFilePath { get; private set; }

        public int LogFileSize { get; private set; }

        public int NumberOfLogFiles { get; private set; }

        public string TagsToLog { get; private set; }
    }
}
