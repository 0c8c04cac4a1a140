/*
 * Runs the library's main jobs through IALLNET against a Virtual drive. SetUp builds a fresh drive
 * and subscribes to every event, recording each as a short string in a shared list. It then
 * connects and waits for the CONNECTED state. Tests start work, poll the list with WaitFor and
 * read the order of states with Seen. TearDown stops communications after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Container;
using Logging;
using Logging.Interface;
using NUnit.Framework;
using ZALLETO;

namespace INControl.Tests.ZALLETO
{
    /// <summary>
    /// The jobs of the library, run through IALLNET against its own Virtual drive.
    /// </summary>
    [TestFixture]
    public class VirtualDriveTests
    {
        private IALLNET drive;
        /// <summary>
        /// The events come from the drive's work while the test polls, so every read and write
        /// takes the lock.
        /// </summary>
        private readonly List<string> events = new List<string>();
        /// <summary>
        /// The CaptureComplete handler sets this before it adds "cap COMPLETE", so it is filled
        /// once WaitFor sees that event.
        /// </summary>
        private CAPDATA capture;

        [SetUp]
        public void Connect()
        {
            events.Clear();
            drive = new Virtual();
            drive.ConnectionChanged += (d, s, p, m, o) => Add("conn " + s);
            drive.PingStatusUpdate += (d, p, s) => Add("ping " + p);
            drive.ExtendedPingStatusUpdate += (d, f) => Add("eping");
            drive.ParameterChanged += (d, n, v) => Add("param " + n + "=" + v);
            drive.CaptureProgress += (d, s, p, m, o) => Add("cap " + s);
            drive.CaptureComplete += (d, c) => { capture = c; Add("cap COMPLETE"); };
            drive.FirmwareStatus += (d, s, p, m) => Add("fw " + s);
            drive.UPOBStatus += (d, s, p, m) => Add("upob " + s);
            drive.Connect("Virtual");
            WaitFor("conn CONNECTED");
        }

        [TearDown]
        public void Stop()
        {
            drive.StopCommunications();
        }

        private void Add(string e)
        {
            lock (events) events.Add(e);
        }

        private void WaitFor(string e)
        {
            // Polls every 20 ms for up to 10 s, and names the missing event if it never comes.
            Assert.That(() => { lock (events) return events.Contains(e); }, Is.True.After(10000, 20), e);
        }

        /// <summary>Events with the prefix, in order, repeats folded.</summary>
        private List<string> Seen(string prefix)
        {
            // Only adjacent repeats fold. For example, CAPTURING, CAPTURING, LOADING gives
            // CAPTURING, LOADING.
            lock (events)
                return events.Where(e => e.StartsWith(prefix)).Aggregate(new List<string>(), (l, e) => { if (l.Count == 0 || l.Last() != e) l.Add(e); return l; });
        }

        [Test]
        public void PortListStartsWithVirtualAndIsDiscovered()
        {
            Assert.That(IALLNET.Ports.First().Key, Is.EqualTo("Virtual"));
            var found = new System.Threading.ManualResetEvent(false);
            Dictionary<string, Type> ports = null;
            var agent = new PortDiscoveryAgent();
            // The received dictionary is copied before found is signalled.
            agent.Discovered += p => { ports = new Dictionary<string, Type>(p); found.Set(); };
            agent.Start();
            Assert.That(found.WaitOne(10000));
            Assert.That(ports["Virtual"], Is.EqualTo(typeof(Virtual)));
            agent.Stop();
        }

        [Test]
        public void ConnectFillsTheDriveThenPingsAndDisconnects()
        {
            // Connecting passes through CONNECTING and PARAMETERREAD before CONNECTED.
            Assert.That(Seen("conn "), Is.EqualTo(new[] { "conn CONNECTING", "conn PARAMETERREAD", "conn CONNECTED" }));
            Assert.That(drive.Dictionary.ContainsKey("IKPQ") && drive.Dictionary.ContainsKey("IQ"));
            Assert.That(drive.Dictionary.Values.Select(p => Util.CategoryAsString(p.Category)), Has.None.Null);
            // IQ is in Dictionary but not in ParameterNames, so the two lists differ.
            Assert.That(drive.ParameterNames, Does.Contain("EN").And.Contain("$CONI03").And.Not.Contain("IQ"));
            Assert.That(drive.ParameterValues["RM"], Is.EqualTo(1.2));
            Assert.That(drive.DriveInfo.Value.NInputs, Is.EqualTo(4));
            // Pings begin only after the connection is made.
            WaitFor("ping OK");
            WaitFor("eping");
            drive.Disconnect();
            WaitFor("conn DISCONNECTED");
            Assert.That(drive.IsConnected(), Is.False);
            // Disconnecting empties the parameter dictionary.
            Assert.That(drive.Dictionary, Is.Empty);
        }

        [Test]
        public void ReadsAndChangesValues()
        {
            Assert.That(drive.ValueFor("ADC2@1"), Is.EqualTo(2.5).Within(0.01));
            object[] values = drive.ValuesFor(new[] { "EN", "VBUS", "IQ" });
            Assert.That(values[0], Is.EqualTo("ON"));
            Assert.That(values[1], Is.EqualTo(24.0).Within(0.1));
            // Only the magnitude is checked, since the sign of IQ is not fixed.
            Assert.That(Math.Abs((double)values[2]), Is.EqualTo(2.83).Within(0.2));
            Assert.That(drive.ChangeParameter("SBUFD", 65));
            Assert.That(drive.ChangeParameter("RM", 2.5));
            // A successful change raises ParameterChanged with the new value.
            Assert.That(Seen("param "), Is.EqualTo(new[] { "param SBUFD=65", "param RM=2.5" }));
            Assert.That(drive.ParameterValues["RM"], Is.EqualTo(2.5));
            // RM is shown with three decimals here.
            Assert.That(drive.HashedValueForParameter("RM").ToString(), Is.EqualTo("2.500"));
            Assert.That(drive.Dictionary.ContainsKey("NOSUCH"), Is.False);
            // An unknown name gives 0, but "None" gives null.
            Assert.That(drive.ValueFor("NOSUCH"), Is.EqualTo(0));
            Assert.That(drive.ValueFor("None"), Is.Null);
        }

        [Test]
        public void CapturesThenAborts()
        {
            // 250 samples of four variables at interval 1 with no trigger.
            drive.SubmitWork(new QWI_CAPTURE { depth = 250, interval = 1, vars = new[] { "IQ", "VELF", "ADC1", "TPWR" }, trig = "NONE" });
            WaitFor("cap COMPLETE");
            Assert.That(Seen("cap "), Is.EqualTo(new[] { "cap CAPTURING", "cap LOADING", "cap DOWNLOADING", "cap COMPLETE" }));
            Assert.That(capture.Data.GetLength(0), Is.EqualTo(250));
            Assert.That(capture.Data.GetLength(1), Is.EqualTo(4));
            // Column 2 is ADC1, the third variable requested.
            Assert.That(capture.Data[100, 2], Is.EqualTo(5.0).Within(0.01));
            // Interval 1 is reported as 0.0001 s.
            Assert.That(capture.Info.Interval, Is.EqualTo(0.0001));
            // A capture item with submode -1 aborts the capture.
            drive.SubmitWork(new QWI_CAPTURE { submode = -1 });
            WaitFor("cap ABORTED");
        }

        [Test]
        public void LoadsFirmwareAndUserProgram()
        {
            byte[] image = new byte[300];
            drive.SubmitWork(new QWI_LOADFW { bytes = image, totalbytes = image.Length });
            WaitFor("fw VERIFIED");
            // Firmware goes through PROGRAMMING, but the user program load in the steps below does
            // not.
            Assert.That(Seen("fw "), Is.EqualTo(new[] { "fw LOADING", "fw PROGRAMMING", "fw VERIFIED" }));
            drive.SubmitWork(new QWI_UPOB { bytes = image, totalbytes = image.Length });
            WaitFor("upob VERIFIED");
            Assert.That(Seen("upob "), Is.EqualTo(new[] { "upob LOADING", "upob VERIFIED" }));
        }

        [Test]
        public void DriveConfigurationRoundTrips()
        {
            DRIVECONFIG config = drive.GetDriveConfiguration().Value;
            Assert.That(config.Ins, Is.EqualTo(new[] { 0, 0, 0, 0 }));
            config.Ins[2] = 3;
            // 128 + 2 = 130 is the value checked on the read-back below.
            config.Outs[1] = 128 + 2;
            Assert.That(drive.PutDriveConfiguration(config));
            DRIVECONFIG back = drive.GetDriveConfiguration().Value;
            // Only the changed entries differ after the round trip.
            Assert.That(back.Ins, Is.EqualTo(new[] { 0, 0, 3, 0 }));
            Assert.That(back.Outs, Is.EqualTo(new[] { 0, 130, 0, 0 }));
        }
    }
}
