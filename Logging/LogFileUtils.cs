/*
 * Picks the file that log records go to and rotates by size among a fixed number of numbered
 * files. The constructor resolves the directory, defaulting to a folder under the user's
 * application data, creates it if needed, reads the last used index from an index file and builds
 * the current file name. CheckLogFile runs before each write batch: when the current file has
 * grown past the limit it advances the index, wrapping to 0, saves it and empties the next file.
 * File errors are swallowed throughout.
 */
namespace Logging
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using Interface;

    internal class LogFileUtils
    {
        private static readonly string LOG_DIR_PATH = Path.Combine("IN Control", "Logs");
        private const string DEFAULT_LOG_FILE_NAME_PREFIX = "DiagLog";
        private const string LOG_INDEX_FILE_EXT = ".idx";
        private const string LOG_FILE_EXT = ".log";
        private const int ONE_KB = 1024;
        private const int ONE_MB = 1024 * 1024;

        private string logFilePath;
        /// <summary>
        /// Limit in bytes; the configured value is in megabytes, so 5 becomes 5,242,880.
        /// </summary>
        private int logFileSize;
        /// <summary>
        /// Static, so every instance shares it and the most recently constructed instance sets it.
        /// </summary>
        private static int numberOfLogFiles;
        private string logFileNamePrefix = DEFAULT_LOG_FILE_NAME_PREFIX;
        /// <summary>
        /// Which numbered file is current; after rotation it stays between 0 and numberOfLogFiles -
        /// 1.
        /// </summary>
        private int currentFileIndex;
        private ISet<string> setOfTagsToLog = new HashSet<string>();

        public LogLevel LogLevel { get; private set; }

        public string LogFile { get; private set; }

        /// <summary>
        /// Refers to the same set the constructor fills, parsed like DiagnosticLog's tag list.
        /// </summary>
        public ISet<string> TagsToLog { get; private set; }

        public LogFileUtils(LogFileInfo logFileInfo)
        {
            string defaultLogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), LOG_DIR_PATH);

            this.LogLevel = logFileInfo.LogLevel;
            this.logFilePath = logFileInfo.LogFilePath;
            if (string.IsNullOrEmpty(this.logFilePath))
            {
                this.logFilePath = defaultLogFilePath;
            }

            this.logFileSize = logFileInfo.LogFileSize * ONE_MB;
            numberOfLogFiles = logFileInfo.NumberOfLogFiles;
            this.TagsToLog = this.setOfTagsToLog;
            if (!string.IsNullOrEmpty(logFileInfo.TagsToLog))
            {
                string[] tagsToLog = logFileInfo.TagsToLog.Split(';');
                if (tagsToLog.Length > 0)
                {
                    foreach (var tag in tagsToLog)
                    {
                        if (!string.IsNullOrEmpty(tag))
                        {
                            if (!this.setOfTagsToLog.Contains(tag))
                            {
                                this.setOfTagsToLog.Add(tag);
                            }
                        }
                    }
                }
            }

            // If the directory still does not exist after creation, the constructor returns before
            // choosing a file, and LogFile stays null.
            if (!Directory.Exists(this.logFilePath))
            {
                if (!Directory.CreateDirectory(this.logFilePath).Exists)
                {
                    return;
                }
            }

            if (string.IsNullOrEmpty(this.logFileNamePrefix))
            {
                this.logFileNamePrefix = "Default";
            }

            // The index must be loaded before the name is built, because GenerateLogFileName reads
            // currentFileIndex.
            this.currentFileIndex = this.LoadIndex(this.logFileNamePrefix);
            this.LogFile = this.GenerateLogFileName(this.logFileNamePrefix);
            // Checks the resumed file at once, so a file already over the limit rotates before the
            // first write.
            this.CheckLogFile();
        }

        /// <summary>
        /// A missing or unparsable index file gives 0. An index beyond the file count, such as 4
        /// with NumberOfLogFiles 3, is reset to 0 and written back. Any exception is swallowed, and
        /// the value read so far is returned.
        /// </summary>
        private int LoadIndex(string prefix)
        {
            int currentIndex = 0;

            try
            {
                string indexFile = this.GenerateIndexFileName(prefix);
                if (File.Exists(indexFile))
                {
                    using (TextReader readFile = new StreamReader(indexFile))
                    {
                        if (!int.TryParse(readFile.ReadLine(), out currentIndex))
                        {
                            currentIndex = 0;
                        }
                    }

                    if (currentIndex > (numberOfLogFiles - 1))
                    {
                        currentIndex = 0;
                        this.SaveIndex(prefix, currentIndex);
                    }
                }
            }
            catch (Exception)
            {
            }

            return currentIndex;
        }

        /// <summary>
        /// Replaces the index file with a single line holding index, and returns false if any step
        /// throws.
        /// </summary>
        private bool SaveIndex(string prefix, int index)
        {
            bool saved = false;

            try
            {
                string indexFile = this.GenerateIndexFileName(prefix);
                if (File.Exists(indexFile))
                {
                    File.Delete(indexFile);
                }

                using (StreamWriter sw = File.AppendText(indexFile))
                {
                    sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}", index));
                    saved = true;
                }
            }
            catch (Exception)
            {
            }

            return saved;
        }

        private string GenerateIndexFileName(string prefix)
        {
            return Path.Combine(this.logFilePath, string.Format(CultureInfo.InvariantCulture, "{0}{1}", prefix, LOG_INDEX_FILE_EXT));
        }

        /// <summary>
        /// With the default prefix and index 2 this yields "DiagLog2.log" inside logFilePath; the
        /// matching index file is "DiagLog.idx".
        /// </summary>
        private string GenerateLogFileName(string prefix)
        {
            return Path.Combine(this.logFilePath, string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", prefix, this.currentFileIndex, LOG_FILE_EXT));
        }

        public void CheckLogFile()
        {
            try
            {
                long fileSize = 0;

                if (File.Exists(this.LogFile))
                {
                    fileSize = new FileInfo(this.LogFile).Length;
                }

                // Rotation happens only when the size strictly exceeds the limit, and only at this
                // check, so one batch can push a file past it.
                if (fileSize > this.logFileSize)
                {
                    // With NumberOfLogFiles 3 the index runs 0, 1, 2, 0, so the oldest file is
                    // reused.
                    this.currentFileIndex++;
                    if (this.currentFileIndex > (numberOfLogFiles - 1))
                    {
                        this.currentFileIndex = 0;
                    }

                    this.SaveIndex(this.logFileNamePrefix, this.currentFileIndex);
                    this.LogFile = this.GenerateLogFileName(this.logFileNamePrefix);

                    // The reused file is deleted so the next batch starts it empty rather than
                    // appending to old records.
                    if (File.Exists(this.LogFile))
                    {
                        File.Delete(this.LogFile);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
