/*
 * Checks that DiagnosticLog writes numbered files into a folder, filters entries by level and tag,
 * and rolls over between files while saving its current index across restarts. Each test gets a
 * fresh temporary folder, which TearDown removes. Start builds a log and starts it, and every log
 * is stopped before its files are read.
 */
using System;
using System.IO;
using Logging;
using Logging.Interface;
using NUnit.Framework;

namespace INControl.Tests.LogFiles
{
    [TestFixture]
    public class DiagnosticLogTests
    {
        private string folder;

        [SetUp]
        public void SetUp()
        {
            this.folder = Path.Combine(Path.GetTempPath(), "diaglog-" + Guid.NewGuid().ToString("N"));
        }

        [TearDown]
        public void TearDown()
        {
            if (Directory.Exists(this.folder)) Directory.Delete(this.folder, true);
        }

        /// <summary>
        /// size defaults to 0; only the third run of the rollover test passes 1.
        /// </summary>
        private DiagnosticLog Start(LogLevel level, int files, string tags, int size = 0)
        {
            var log = new DiagnosticLog(new LogFileInfo(level: level, filePath: this.folder, fileSize: size, numberOfLogFiles: files, tags: tags));
            log.Start();
            return log;
        }

        [Test]
        public void WritesAcceptedEntriesUpToStopAndFiltersLevelAndTags()
        {
            var log = this.Start(LogLevel.Info, 5, "Net;Main");
            // With level Info and tags "Net;Main", the entry through D and the entry under tag
            // Other must be dropped, while W under Net and Fatal under Main must be kept.
            log.D("Net", "below level");
            log.I("Other", "not a configured tag");
            log.W("Net", "kept warning");
            log.Fatal("Main", "fatal before stop", new InvalidOperationException("boom"));
            log.Stop();

            string text = File.ReadAllText(Path.Combine(this.folder, "DiagLog0.log"));
            // Each kept entry is a bracketed header (timestamp, two numbers, then letter/tag),
            // followed by the message on its own line and, for Fatal, the exception type and
            // message.
            StringAssert.IsMatch(@"^\[ \d\d-\d\d \d\d:\d\d:\d\d\.\d{3} \d+:\d+ W/Net \]\nkept warning\n", text);
            StringAssert.Contains(" A/Main ]\nfatal before stop\nSystem.InvalidOperationException : boom\n", text);
            StringAssert.DoesNotContain("below level", text);
            StringAssert.DoesNotContain("not a configured tag", text);
        }

        [Test]
        public void RollsToTheNextFilePastTheSizeLimitAndResumesAtTheSavedIndex()
        {
            // Three starts in a row with three files allowed; only the last one passes a size of
            // 1.
            var log = this.Start(LogLevel.Verbose, 3, null);
            log.I("A", "first");
            log.Stop();
            log = this.Start(LogLevel.Verbose, 3, null);
            log.I("A", "second");
            log.Stop();
            log = this.Start(LogLevel.Verbose, 3, null, 1);
            log.I("A", "third");
            log.Stop();

            // The expected result is first in DiagLog0.log, then second and third both in
            // DiagLog1.log, with DiagLog.idx holding 1, so the later starts resumed at the saved
            // index instead of at 0.
            StringAssert.Contains("first", File.ReadAllText(Path.Combine(this.folder, "DiagLog0.log")));
            StringAssert.IsMatch("second(.|\n)*third", File.ReadAllText(Path.Combine(this.folder, "DiagLog1.log")));
            Assert.AreEqual("1", File.ReadAllText(Path.Combine(this.folder, "DiagLog.idx")).Trim());
        }
    }
}
