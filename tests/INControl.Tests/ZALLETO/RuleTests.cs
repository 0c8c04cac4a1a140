/*
 * Pins the codecs, framing and buffering rules of the ZALLETO library with fixed input and output
 * values. Hex, base-85 and float conversions, YMODEM packets and CRCs, device-to-.NET format
 * strings, capture-variable codes, the timeout queue, the stream reorder buffer, fault-history
 * text and the parameter database are each checked against worked values. Most tests call static
 * methods directly. The fault-history test feeds a fixed FAULTHISTORY into a Virtual subclass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using NUnit.Framework;
using ZALLETO;

namespace INControl.Tests.ZALLETO
{
    /// <summary>
    /// The rules the serial and IP links rest on.
    /// </summary>
    [TestFixture]
    public class RuleTests
    {
        [Test]
        public void HexAndBase85CodecsFollowTheWireFormat()
        {
            // The first argument is the digit count, so 4095 fills exactly three digits.
            Assert.That(Encoding.ASCII.GetString(Util.encodeBase16(3, 4095)), Is.EqualTo("FFF"));
            byte[] frame = Encoding.ASCII.GetBytes("{...}");
            // Writes 10 as three digits at offset 1, in place, so the braces on either side stay.
            Util.encodeBase16(frame, 1, 3, 10);
            Assert.That(Encoding.ASCII.GetString(frame), Is.EqualTo("{00A}"));
            // Upper and lower case decode alike, and any non-hex character gives -1.
            Assert.That(new[] { '7', 'c', 'F', 'G', ' ' }.Select(c => Util.decodeBase16(c)), Is.EqualTo(new[] { 7, 12, 15, -1, -1 }));
            // Least significant byte first, as the drive sends values.
            Assert.That(Util.HEXtoDOUBLE("0000000000001440"), Is.EqualTo(5.0));
            // The bytes 00 00 C0 BF, read least significant first, form 0xBFC00000, which is -1.5
            // as an IEEE single. So eight digits passed to HEXtoDOUBLE give the single-precision
            // value.
            Assert.That(Util.HEXtoDOUBLE("0000C0BF"), Is.EqualTo(-1.5));
            Assert.That(Util.HEXtoSINGLE("0000C0BF"), Is.EqualTo(-1.5f));
            Assert.That(Util.U85toSINGLE("5bJ)W"), Is.EqualTo(5.0f));
        }

        [Test]
        public void PacketsAreYmodemBlocksWithCrc16Ccitt()
        {
            var crc = new CRC16CCITT(InitialCRCValue.Zeros);
            // 0x31C3 is the standard check value of CRC-16/CCITT with a zero start over
            // "123456789".
            Assert.That(crc.ComputeChecksum(Encoding.ASCII.GetBytes("123456789")), Is.EqualTo(0x31C3));

            var header = new Packet { isinit = true, packetnum = 0, filename = "FIRMWARE.BIN", filelength = 300 };
            header.createPacket();
            // 133 bytes are 3 header bytes, a 128-byte data area and a 2-byte CRC.
            Assert.That(header.packet.Length, Is.EqualTo(133));
            // SOH marks a 128-byte block, then the block number 0 and its ones' complement 0xFF.
            Assert.That(header.packet.Take(3), Is.EqualTo(new byte[] { 0x01, 0x00, 0xFF }));
            byte[] area = header.packet.Skip(3).Take(128).ToArray();
            // Block 0 carries the file name, a NUL, the length in decimal and another NUL.
            Assert.That(Encoding.ASCII.GetString(area, 0, 17), Is.EqualTo("FIRMWARE.BIN\0300\0"));
            // The CRC covers only the data area, not the three header bytes.
            Assert.That(header.packet.Skip(131), Is.EqualTo(crc.ComputeChecksumBytes(area)));

            // Block 257 goes on the wire as the byte 0x01, since only the low byte is sent.
            var data = new Packet { packetnum = 257, longpacket = true, data = Enumerable.Repeat((byte)7, 452).ToArray() };
            data.createPacket();
            // A long packet holds 1024 data bytes: 3 + 1024 + 2 = 1029.
            Assert.That(data.packet.Length, Is.EqualTo(1029));
            Assert.That(data.packet.Take(3), Is.EqualTo(new byte[] { 0x02, 0x01, 0xFE }));
            Assert.That(data.packet[3 + 451], Is.EqualTo(7));
            // The 452 data bytes are followed by 0x1A padding up to 1024.
            Assert.That(data.packet[3 + 452], Is.EqualTo(0x1A));
            Assert.That(data.packet.Skip(1027), Is.EqualTo(crc.ComputeChecksumBytes(data.packet.Skip(3).Take(1024).ToArray())));
        }

        [Test]
        public void DeviceFormatsBecomeCompositeFormats()
        {
            string f = Util.ConvertToFormat(0, "%.3f");
            // "%.3f" becomes a three-decimal format, so 1.23456 rounds to 1.235 in the invariant
            // culture.
            Assert.That(string.Format(System.Globalization.CultureInfo.InvariantCulture, f, 1.23456), Is.EqualTo("1.235"));
            // %d prints the double 12.0 with no decimals, and the text after it is kept.
            Assert.That(string.Format(Util.ConvertToFormat(0, "%d rpm"), 12.0), Is.EqualTo("12 rpm"));
            // The VIEWHEX flag turns the value into upper-case hex.
            Assert.That(Util.ConvertToFormat(PFLAGS.VIEWHEX, "%d"), Is.EqualTo("{0:X}"));
            Assert.That(Util.ConvertToFormat(0, "DT:%d"), Is.EqualTo("DT:%d"));
            // An empty device format gives null, not an empty format.
            Assert.That(Util.ConvertToFormat(0, ""), Is.Null);
        }

        [Test]
        public void CaptureVariablesEncodeNameAndAxis()
        {
            // The lookup ignores case, and the name comes back in upper case.
            Assert.That(IALLNET.ToCaptureVariable("tpos@3"), Is.EqualTo(771));
            Assert.That(IALLNET.FromCaptureVariable(771), Is.EqualTo("TPOS@3"));
            // A code of 0 is returned for NONE, a missing axis, a missing name, an unknown name
            // and a non-numeric axis.
            Assert.That(new[] { "NONE", "TPOS", "@1", "NOSUCH@1", "TPOS@x" }.Select(IALLNET.ToCaptureVariable), Has.All.EqualTo(0));
            // 255 maps back to NONE.
            Assert.That(IALLNET.FromCaptureVariable(255), Is.EqualTo("NONE"));
            Assert.That(IALLNET.FromCaptureVariable(0xFF01), Is.EqualTo("????"));
        }

        [Test]
        public void TimeoutQueueWaitsForAnItemOrTimesOut()
        {
            var queue = new TimeoutQueue<QWI>();
            var watch = System.Diagnostics.Stopwatch.StartNew();
            Assert.That(queue.Dequeue(100), Is.Null);
            // 90 rather than 100 leaves room for timer granularity.
            Assert.That(watch.ElapsedMilliseconds, Is.GreaterThanOrEqualTo(90));
            var item = new QWI_PING();
            // The item is enqueued from another thread while Dequeue is already waiting, which
            // shows that the wait wakes on arrival.
            new Thread(() => { Thread.Sleep(100); queue.Enqueue(item); }).Start();
            Assert.That(queue.Dequeue(5000), Is.SameAs(item));
        }

        [Test]
        public void StreamBufferReleasesPacketsInSequenceOnly()
        {
            // The buffer releases only an unbroken run that starts at the next expected sequence
            // number.
            var buffer = new StreamDataBuffer();
            Func<ushort, STREAMDATA> packet = s => new STREAMDATA { SequenceNumber = s, ContainsData = true };
            buffer.Add(2, packet(2));
            buffer.Add(1, packet(1));
            // Packets 2 and 1 are held because 0, the first expected number, has not arrived.
            Assert.That(buffer.Pull(), Is.Empty);
            buffer.Add(0, packet(0));
            buffer.Add(4, packet(4));
            // Adding 0 releases 0, 1 and 2, while 4 waits for 3.
            Assert.That(buffer.Pull().Select(p => p.SequenceNumber), Is.EqualTo(new[] { 0, 1, 2 }));
            Assert.That(buffer.Pull(), Is.Empty);
            buffer.Add(3, packet(3));
            Assert.That(buffer.Pull().Select(p => p.SequenceNumber), Is.EqualTo(new[] { 3, 4 }));
        }

        [Test]
        public void StreamBufferStartsEmptyAndReleasesARunAcrossSequence65535()
        {
            var buffer = new StreamDataBuffer();
            Assert.That(buffer.Pull(), Is.Empty);
            var pulled = new List<int>();
            // Sequences 0 to 65533 each come out as soon as they are added, then 65535, 0 and 1
            // arrive before 65534.
            foreach (int s in Enumerable.Range(0, 65534).Concat(new[] { 65535, 0, 1, 65534 }))
            {
                buffer.Add((ushort)s, new STREAMDATA { SequenceNumber = (ushort)s, ContainsData = true });
                pulled.AddRange(buffer.Pull().Select(p => (int)p.SequenceNumber));
            }
            // 65534 comes late, so 65535, 0 and 1 wait for it and then follow it in order.
            Assert.That(pulled.Skip(65533), Is.EqualTo(new[] { 65533, 65534, 65535, 0, 1 }));
        }

        /// <summary>
        /// Overrides only the fault-history members, so FaultHistoryAsText runs on a fixed history
        /// without a connection.
        /// </summary>
        private class DriveWithHistory : Virtual
        {
            public FAULTHISTORY History;
            public override bool HasFaultHistory() { return true; }
            public override FAULTHISTORY? FaultHistory() { return History; }
        }

        [Test]
        public void FaultHistoryListsEachAxisAndEachSetBit()
        {
            var drive = new DriveWithHistory();
            var time = new DateTime(2020, 4, 14, 12, 27, 13);
            // FHW 0x5 has bits 0 and 2 set. Axis 0 is headed "Master", and every other axis is
            // headed by its number.
            drive.History = new FAULTHISTORY { HasExtendedInformation = true, EFH = new[] {
                new EFAULTHISTORY { Axis = 0, TimeStamp = time, FHW = 0x5 },
                new EFAULTHISTORY { Axis = 2, TimeStamp = time, FSW = 0x80000000, MF1 = 0x2 } } };
            // Each entry gives a header, an indented time stamp, one line per set bit of FHW, FSW
            // and MF1, and then a blank line.
            Assert.That(drive.FaultHistoryAsText(), Is.EqualTo(new[] {
                "Master :", "  " + time, "    Hardware fault bit 0 (0x00000001)", "    Hardware fault bit 2 (0x00000004)", "",
                "Axis 2 :", "  " + time, "    Software fault bit 31 (0x80000000)", "    Motor fault bit 1 (0x00000002)", "" }));
            // Without extended information, only the top-level bits are listed, with no header or
            // time.
            drive.History = new FAULTHISTORY { FHW = 0x2 };
            Assert.That(drive.FaultHistoryAsText(), Is.EqualTo(new[] { "Hardware fault bit 1 (0x00000002)" }));
            drive.StopCommunications();
        }

        [Test]
        public void ParameterDatabaseIgnoresAxisSuffixAndCase()
        {
            // The @ axis suffix and letter case are ignored when a name is looked up.
            Assert.That(Util.lookupInDB(null, "iq@2", "units"), Is.EqualTo("A"));
            Assert.That(Util.lookupInDB(null, "IQ", "description"), Is.EqualTo("Q-axis current"));
            Assert.That(Util.lookupInDBAsInt(null, "TPOS@1", "col"), Is.EqualTo(1));
            // IQ's row reads as -1.
            Assert.That(Util.lookupInDBAsInt(null, "IQ", "row"), Is.EqualTo(-1));
            // An unknown name gives null.
            Assert.That(Util.lookupInDB(null, "NOSUCH", "units"), Is.Null);
        }
    }
}
