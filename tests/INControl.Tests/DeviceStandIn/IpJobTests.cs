/*
 * Runs each IP-link job end to end against a DeviceStandIn process, started under mono on a
 * loopback address and reached through IALLNET and IP. Start launches the process with a fixed
 * address and name, then blocks until its first output line says it is listening. Open, or a test
 * that assigns the field itself, records the device so that TearDown can stop its communications
 * before killing the process. Wait polls for results that are set by event handlers. The tests are
 * non-parallel because every one of them starts a process on the same address.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AMLCompiler;
using Container;
using Logging.Interface;
using NUnit.Framework;
using ZALLETO;

namespace INControl.Tests.DeviceStandIn
{
    /// <summary>
    /// The jobs that run over the IP link, each through 001's classes against the device stand-in,
    /// started as a process on 127.0.0.2 (ports 1001 and 1003 need root) and stopped after.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class IpJobTests
    {
        private const string Address = "127.0.0.2";
        private const string Name = "TestStandIn";
        /// <summary>
        /// Set by Start and cleared by TearDown, so it is null whenever no process belongs to the
        /// current test.
        /// </summary>
        private Process standIn;
        /// <summary>
        /// Holds whichever device the test opened last, so TearDown can stop it even when an
        /// assertion fails partway through.
        /// </summary>
        private IALLNET device;

        /// <summary>
        /// Stops the device link before killing the process, then waits for the exit so the next
        /// test's process finds the address free; the null checks cover a test that failed before
        /// Start or Open.
        /// </summary>
        [TearDown]
        public void Stop()
        {
            device?.StopCommunications();
            device = null;
            if (standIn != null && !standIn.HasExited)
                standIn.Kill();
            standIn?.WaitForExit();
            standIn = null;
        }

        /// <summary>
        /// options is appended after the fixed arguments; for example, "--controller 2" makes the
        /// process present a two-axis controller.
        /// </summary>
        private void Start(string options = "")
        {
            string exe = Path.Combine(TestContext.CurrentContext.TestDirectory, "DeviceStandIn.exe");
            standIn = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --address " + Address + " --name " + Name + " --reboot-seconds 1 " + options)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // The first read blocks until the process prints its first line, so no test connects
            // before the process is listening; any other first line fails the test here.
            StringAssert.Contains("listening", standIn.StandardOutput.ReadLine());
        }

        /// <summary>
        /// Assigns the field as well as returning the device, so a second Open replaces the device
        /// that TearDown will stop.
        /// </summary>
        private IALLNET Open() => device = IALLNET.CreateAndOpen(Address);

        /// <summary>
        /// Checks condition before each 100 ms sleep and returns true as soon as it holds; false
        /// means the time ran out. With the default of 10 s, that is roughly 100 checks.
        /// </summary>
        private static bool Wait(Func<bool> condition, int seconds = 10)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
                if (condition())
                    return true;
            return false;
        }

        [Test]
        public void ConnectReadsParametersAndKeepsAnEditAcrossConnections()
        {
            Start();
            IALLNET d = Open();
            Assert.That(d.DriveInfo.Value.Name, Is.EqualTo(Name));
            Assert.That(d.IsController, Is.False);
            Assert.That(Convert.ToDouble(d.ParameterValues["RM"]), Is.EqualTo(1.2).Within(1e-6));
            Assert.That(d.ParameterValues["EN"], Is.EqualTo("ON"));
            Assert.That(Convert.ToDouble(d.ValueFor("VBUS")), Is.EqualTo(24).Within(0.1));

            // Names and values are matched by position; reading ParameterValues right after the
            // call shows that the local copy took the edit.
            d.ChangeParameters(new[] { "RM", "EN" }, new object[] { 2.5, "OFF" });
            Assert.That(Convert.ToDouble(d.ParameterValues["RM"]), Is.EqualTo(2.5).Within(1e-6));
            // A fresh connection has to read the values again, so getting 2.5 and OFF back shows
            // that the process kept the edit between connections.
            d.StopCommunications();

            IALLNET again = Open();
            Assert.That(Convert.ToDouble(again.ValueFor("RM")), Is.EqualTo(2.5).Within(1e-6));
            Assert.That(again.ValueFor("EN"), Is.EqualTo("OFF"));
        }

        [Test]
        public void ControllerReportsAxesStatusAndSlaveProperties()
        {
            // With two axes, per-axis parameter names carry an @axis suffix, as in IKPQ@2.
            Start("--controller 2");
            IALLNET d = Open();
            Assert.That(d.IsController, Is.True);
            Assert.That(d.Axes, Is.EqualTo(2));
            Assert.That(d.ParameterValues.ContainsKey("IKPQ@2"), Is.True);

            // Disabling axis 2 alone checks that AxisStatus reads each axis on its own; axis 1
            // must stay ENABLED.
            d.ChangeParameter("EN@2", "OFF");
            Assert.That(d.AxisStatus(1), Is.EqualTo(STATUS.ENABLED));
            Assert.That(d.AxisStatus(2), Is.EqualTo(STATUS.DISABLED));
            Assert.That(d.DriveProperties(), Does.Contain("2: V1.00"));
            Assert.That(d.DriveExtendedProperties(1), Is.EqualTo("ILP:50u"));
        }

        [Test]
        public void DiscoveryListsTheDeviceByNameAndOpensIt()
        {
            Start();
            // Port 1003 is taken by each listing in turn, so a program listing at the same time can miss a round.
            string port = null;
            // Keeps only the Ports keys mapped to IP and takes the first that starts with this
            // name and address. The assignment inside the lambda leaves the found key in port, and
            // Wait retries because a single listing may not include the device yet.
            Assert.That(Wait(() => (port = IALLNET.Ports.Where(p => p.Value == typeof(IP)).Select(p => p.Key).FirstOrDefault(k => k.StartsWith("{" + Name + "} " + Address + " ["))) != null), Is.True);

            var ip = new IP();
            device = ip;
            // Opening by the listed key, not the bare address, checks that Open accepts the text
            // discovery produces.
            Assert.That(ip.Open(port), Is.True);
            Assert.That(ip.DriveInfo.Value.Name, Is.EqualTo(Name));
            Assert.That(ip.GetName(), Is.EqualTo(Name)); // what IP Scan lists
        }

        [Test]
        public void FilesAreKeptReadAndDeleted()
        {
            Start();
            IALLNET d = Open();
            // Three bytes, so the directory entry must report a LengthInBytes of 3.
            byte[] text = { 65, 66, 67 };
            Assert.That(d.WriteFile(text, "NOTES.TXT"), Is.True);
            FSDIR file = d.FSDirectory().Single();
            Assert.That(file.FileName, Is.EqualTo("NOTES.TXT"));
            Assert.That(file.LengthInBytes, Is.EqualTo(3));
            Assert.That(d.ReadFile("NOTES.TXT"), Is.EqualTo(text));
            Assert.That(d.FSUsage().FreeInK, Is.LessThan(d.FSUsage().TotalInK));

            Assert.That(d.DeleteFile("NOTES.TXT"), Is.True);
            Assert.That(d.FSDirectory(), Is.Empty);
            // Reading a deleted name is expected to give an empty array, not null or an exception.
            Assert.That(d.ReadFile("NOTES.TXT"), Is.Empty);
        }

        [Test]
        public void CaptureReturnsRowsFromTheParametersAndLeavesACaptureFile()
        {
            Start();
            IALLNET d = Open();
            CAPDATA? data = null;
            // data is nullable so that Wait can tell whether the handler has run; the handler only
            // stores the result.
            d.CaptureComplete += (x, c) => data = c;
            // Asks for 100 samples at interval 1 of two variables, fills the unused channels with
            // "NONE" and sets no trigger; capType comes from the connected device's own DriveInfo.
            d.SubmitWork(new QWI_CAPTURE { depth = 100, interval = 1, vars = new[] { "VBUS@1", "IQ@1", "NONE", "NONE" }, trig = "NONE", capType = d.DriveInfo.Value.CapType });
            Assert.That(Wait(() => data.HasValue), Is.True);
            Assert.That(data.Value.Info.Rows, Is.EqualTo(100));
            // Column 0 is the first variable, VBUS@1, so its last row should match the 24 that the
            // first test reads for VBUS.
            Assert.That(data.Value.Data[99, 0], Is.EqualTo(24).Within(0.1));

            // A finished capture leaves exactly one file. Deleting with the lower-case pattern
            // "*.cap" removes FLASH00.CAP, so the pattern has to match regardless of case.
            Assert.That(d.FSDirectory().Single().FileName, Is.EqualTo("FLASH00.CAP"));
            Assert.That(d.DeleteFilesByPattern("*.cap"), Is.True);
            Assert.That(d.FSDirectory(), Is.Empty);
        }

        [Test]
        public void FirmwareUploadIsVerifiedThenTheDeviceRebootsAndReconnects()
        {
            Start();
            // Uses IP with Connect instead of Open, so progress is seen only through the two
            // events; each handler keeps just the latest status.
            var ip = new IP();
            device = ip;
            // The starting values are the states the waits are not looking for, so no wait can
            // pass before an event arrives.
            FLASHSTATUS flash = FLASHSTATUS.ERASING;
            CONNECTSTATUS link = CONNECTSTATUS.DISCONNECTED;
            ip.FirmwareStatus += (x, s, p, m) => flash = s;
            ip.ConnectionChanged += (x, s, p, m, o) => link = s;
            ip.Connect(Address);
            Assert.That(Wait(() => link == CONNECTSTATUS.CONNECTED), Is.True);

            // Sends 5000 zero bytes as primary firmware. After VERIFIED, the device is expected to
            // drop the link as it reboots.
            ip.SubmitWork(new QWI_LOADFW { bytes = new byte[5000], totalbytes = 5000, type = FWTYPE.PRIMARY });
            Assert.That(Wait(() => flash == FLASHSTATUS.VERIFIED), Is.True);
            Assert.That(Wait(() => link == CONNECTSTATUS.DISCONNECTED), Is.True);

            // While the link is down, each poll calls Connect again and then sleeps another 500 ms
            // on top of Wait's 100 ms, for up to 15 s, because a Connect made while the process is
            // still restarting may not take.
            Assert.That(Wait(() => { if (link != CONNECTSTATUS.CONNECTED) ip.Connect(Address); Thread.Sleep(500); return link == CONNECTSTATUS.CONNECTED; }, 15), Is.True);
        }

        [Test]
        public void PobsRunStopAndStepAndGlobalVariablesAreSetAndRead()
        {
            // Starts a two-axis controller with one global variable, COUNT, already set to 3.
            Start("--controller 2 --global COUNT=3");
            // SkipDictionaryRead is set before Open so it applies to this connection.
            var ip = new IP { SkipDictionaryRead = true };
            device = ip;
            bool changed = false;
            ip.GlobalDictionaryChanged += x => changed = true;
            Assert.That(ip.Open(Address), Is.True);
            byte[] pob = Compiler.CompileAML("SETOUT 1\r\nWAITRISE 2\r\nEND\r\n").POBasBytes();

            // These POB calls report success as false, so Is.False means each step was accepted.
            Assert.That(ip.POBPrepare(), Is.False);
            Assert.That(ip.UploadPOBFile("MAIN.POB", pob, true), Is.False);
            Assert.That(ip.FSDirectory().Single().FileName, Is.EqualTo("MAIN.POB"));
            Assert.That(ip.POBControl(POBOPERATION.STARTFG, 0, "MAIN"), Is.False);
            // After STARTFG, slot 0 must hold exactly one program, reported as "MAIN ACTIVE_FG".
            POBSTATE state = ip.GetPOBStatus(0).Value.POBState.Single();
            Assert.That(state.Name + " " + state.State, Is.EqualTo("MAIN ACTIVE_FG"));
            Assert.That(ip.POBControl(POBOPERATION.STOPALL), Is.False);
            Assert.That(ip.GetPOBStatus(0).Value.POBState.Single().State, Is.EqualTo(PSTATE.STOPPED));

            // Enters debug mode and steps twice; only DebugMode is checked, not where the program
            // stopped.
            ip.POBControl(POBOPERATION.DEBUG, 0, "MAIN");
            ip.POBControl(POBOPERATION.STEP, 0, "MAIN");
            ip.POBControl(POBOPERATION.STEP, 0, "MAIN");
            state = ip.GetPOBStatus(0).Value.POBState.Single();
            Assert.That(state.DebugMode, Is.True);
            // The same compiled bytes run on the fly in slot 2 show up there as ACTIVE_BG.
            Assert.That(ip.ExecuteOTFPOB(2, false, pob), Is.False);
            Assert.That(ip.GetPOBStatus(2).Value.POBState.Single().State, Is.EqualTo(PSTATE.ACTIVE_BG));

            Assert.That(ip.GlobalDictionary(), Is.EquivalentTo(new[] { "COUNT" }));
            // Asking for lower-case "count" finds COUNT, so lookups ignore case.
            Assert.That(ip.GetGlobalVar("count"), Is.EqualTo(3));
            Assert.That(ip.SetGlobalVar("COUNT", "7"), Is.False); // as the Watch window sets a cell's text
            // The string "7", sent the way a grid cell's text is, comes back as the float 7.
            Assert.That(ip.GetGlobalVars()["COUNT"], Is.EqualTo(7f));
            // Reset here so that only an event raised by adding a new variable counts.
            changed = false;
            Assert.That(ip.SetGlobalVar("speed", 1.5f), Is.False);
            Assert.That(Wait(() => changed), Is.True);
            // The new variable, set as "speed", is listed upper-cased as SPEED.
            Assert.That(ip.GlobalDictionary(), Is.EquivalentTo(new[] { "COUNT", "SPEED" }));
            Assert.That(ip.GetGlobalVar("SPEED"), Is.EqualTo(1.5f));
        }
    }
}
