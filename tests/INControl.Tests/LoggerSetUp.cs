using System.IO;
using Container;
using Logging;
using Logging.Interface;
using NUnit.Framework;

namespace INControl.Tests
{
    [SetUpFixture]
    public class LoggerSetUp
    {
        [OneTimeSetUp]
        public void InitLogger()
        {
            // The device classes log through Container.Logger, which is null until Init.
            if (Logger.Log == null)
                Logger.Init(new DiagnosticLog(new LogFileInfo(LogLevel.Error, Path.Combine(Path.GetTempPath(), "zalleto-tests.log"), 100000, 1, null)));
        }
    }
}
