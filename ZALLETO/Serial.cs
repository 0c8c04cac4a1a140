/*
 * Drives a device over a serial port using framed, checksummed text requests. Longer jobs
 * (capture, firmware loading, on-board program loading, pings) run as queued work items;
 * ProcessWorkItem does one step of a job and re-enqueues it until the job ends. Every request goes
 * out through sendMessage and every answer comes back through getReply, which leaves the payload
 * in lastmsg and the outcome in lasterr; the command helpers wrap that pair in retry loops and
 * parse the payload. Open tries two baud rates with a ping, then reads the parameter dictionary
 * and drive info that ValueFor, ValuesFor and ChangeParameter later rely on. The alternate
 * firmware path switches the port to a raw packet transfer, and while the programming flag is set
 * the framed requests are silenced.
 */
using ZALLETO;
using static Container.Logger;
using Logging.Interface;
using NUnit.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace ZALLETO
{
    /// <summary>
    /// Serial implementation of the drive interface. Members marked Synchronized lock on the
    /// instance, so two of them never run at once on different threads, while nested calls from the
    /// same thread re-enter the lock.
    /// </summary>
    [TestFixture]
    public class Serial : IALLNET
    {
        private static readonly string LOG_TAG = typeof(Serial).Name;
        /// <summary>
        /// Frame delimiters: every request starts with '{' and ends with '}', and getReply rejects
        /// a reply whose first or last byte differs.
        /// </summary>
        private static readonly byte head = Convert.ToByte('{');
        private static readonly byte tail = Convert.ToByte('}');
        /// <summary>
        /// Value stored in lasterr when a well-formed reply carries a non-zero status digit, so
        /// callers can tell a refusal apart from a broken reply (codes 1–8 and 10–15).
        /// </summary>
        static int NAK = 9;
        private static readonly byte[] EMPTY = { };
        /// <summary>
        /// Payload of a plain acknowledgement; the write-style helpers count a command as done only
        /// when the reply is exactly these two bytes.
        /// </summary>
        private static readonly byte[] OK_REPLY = { Convert.ToByte('O'), Convert.ToByte('K') };
        private static readonly byte PING = Convert.ToByte('@');
        /// <summary>
        /// Ping replies add a third letter for the drive state; SendPING maps them to ENABLED,
        /// DISABLED and FAULTED, and any other payload counts as a miss.
        /// </summary>
        private static readonly byte[] PING_REPLY_ENABLED = { Convert.ToByte('O'), Convert.ToByte('K'), Convert.ToByte('E') };
        private static readonly byte[] PING_REPLY_DISABLED = { Convert.ToByte('O'), Convert.ToByte('K'), Convert.ToByte('D') };
        private static readonly byte[] PING_REPLY_FAULTED = { Convert.ToByte('O'), Convert.ToByte('K'), Convert.ToByte('F') };
        /// <summary>
        /// Extended ping command; its reply is four hex digits of flags rather than an OK form.
        /// </summary>
        private static readonly byte EPING = Convert.ToByte('#');
        /// <summary>
        /// FLASH status replies carry a third letter for the stage. FAILED has the same bytes as
        /// PING_REPLY_FAULTED, but each is only compared against replies to its own command.
        /// </summary>
        private static readonly byte[] FLASHSTAT_REPLY_PROGRAMMING = { Convert.ToByte('O'), Convert.ToByte('K'), Convert.ToByte('P') };
        private static readonly byte[] FLASHSTAT_REPLY_VERIFIED = { Convert.ToByte('O'), Convert.ToByte('K'), Convert.ToByte('V') };
        private static readonly byte[] FLASHSTAT_REPLY_FAILED = { Convert.ToByte('O'), Convert.ToByte('K'), Convert.ToByte('F') };
        /// <summary>
        /// Outcome of the latest getReply: 0 for an accepted reply, NAK for a refusal, or a code
        /// from 1 to 15 naming the stage where reading or checking failed. lastmsg holds the
        /// payload, or an empty array after a failure.
        /// </summary>
        public int lasterr;
        public int lastnak;
        public byte[] lastmsg;
        /// <summary>
        /// Read timeouts in milliseconds. DEFAULT_TIMEOUT serves the framed protocol. ALTFW_TIMEOUT
        /// applies during an alternate firmware transfer and is replaced by the default when that
        /// transfer ends or fails.
        /// </summary>
        public const int DEFAULT_TIMEOUT = 1000;
        public const int ALTFW_TIMEOUT = 2000;
        /// <summary>
        /// Command bytes that select which firmware image a FLASH command targets; the constructor
        /// maps each FWTYPE to one of them.
        /// </summary>
        private static readonly byte FW_F = Convert.ToByte('F');
        private static readonly byte FW_X = Convert.ToByte('X');
        private static readonly byte FW_G = Convert.ToByte('G');
        private static readonly byte FW_Y = Convert.ToByte('Y');
        /// <summary>
        /// Command bytes of the framed protocol; each request carries one of these after the
        /// sequence letter, followed by its message bytes.
        /// </summary>
        private static readonly byte DL = Convert.ToByte('D');
        private static readonly byte PCHANGE = Convert.ToByte('=');
        private static readonly byte CAPTURE = Convert.ToByte('C');
        private static readonly byte VALUE_OF_PARAM = Convert.ToByte('?');
        private static readonly byte DRIVE_INFO = Convert.ToByte('!');
        private static readonly byte VALUES_OF_PARAMS = Convert.ToByte(':');
        /// <summary>
        /// FUNCTION takes a sub-command as its first message byte: R for reset, C for calibrate,
        /// and P, L and Z in the program-loading helpers.
        /// </summary>
        private static readonly byte FUNCTION = Convert.ToByte('U');
        private static readonly byte[] FUNCTION_RESET = { Convert.ToByte('R') };
        private static readonly byte[] FUNCTION_CAL = { Convert.ToByte('C') };
        private static readonly byte MISC = Convert.ToByte('M');
        private static readonly byte[] MISC_PROP = { Convert.ToByte('P') };

        /// <summary>
        /// Lookup from firmware type to command byte, filled in the constructor; a type without an
        /// entry would make the indexer throw in the FLASH helpers.
        /// </summary>
        private Dictionary<FWTYPE, byte> FWTYPEMAP = new Dictionary<FWTYPE, byte>();
        /// <summary>
        /// Number of attempts most command helpers make before giving up; each failed attempt is
        /// followed by Flush, which sleeps 250 ms.
        /// </summary>
        int RETRIES = 5;

        /// <summary>
        /// Sequence letters cycle through A to F. lastSeq is the letter of the request just sent,
        /// and getReply matches the reply's sequence digit against it; nextSeq is the letter the
        /// next request will use.
        /// </summary>
        private char lastSeq = 'A';
        private char nextSeq = 'A';

        /// <summary>
        /// Counts successful pings so that every third one is followed by an extended ping.
        /// </summary>
        private int ExtendedPingCounter;

        /// <summary>
        /// State of the alternate firmware transfer. packetnum is the packet being sent (-1
        /// handshake, 0 header, then data blocks), and lastbc is the byte offset of the latest data
        /// packet, used for progress. programming stays true from the start of the transfer until
        /// the end packet, and while it is set sendMessage and getReply do nothing.
        /// </summary>
        int lastbc;
        int packetnum;
        bool programming;

        /// <summary>
        /// Maps the four firmware types to their command bytes.
        /// </summary>
        public Serial()
        {
            FWTYPEMAP[FWTYPE.PRIMARY] = FW_F;
            FWTYPEMAP[FWTYPE.PRIMARY_FPGA] = FW_X;
            FWTYPEMAP[FWTYPE.SECONDARY] = FW_G;
            FWTYPEMAP[FWTYPE.SECONDARY_FPGA] = FW_Y;
        }

        /// <summary>
        /// Calls StopCommunications when the object is collected.
        /// </summary>
        ~Serial()
        {
            StopCommunications();
        }

        /// <summary>
        /// Runs one step of a queued job. Each branch does a bounded amount of port work, then
        /// either re-enqueues the same item (or a follow-up item) to continue later, or reports a
        /// final status through an event and drops the item. State that must survive between steps
        /// lives in the item (addr, submode) or in the transfer fields of this class.
        /// </summary>
        protected override void ProcessWorkItem(QWI item)
        {
            if (item is QWI_PING)
            {
                STATUS result;
                if ((result = SendPING()) != STATUS.ERROR)
                {
                    // On success, we fire event that says we're okay
                    OnPingStatusUpdate(PINGSTATUS.OK, result);
                    FailCount = 0;

                    // Post-increment: the counter is compared before it grows. After a reset, the
                    // first and second successful pings only count up (0 to 1, 1 to 2); the third
                    // sees 2, sends the extended ping and resets the counter to 0.
                    if (ExtendedPingCounter++ >= 2)
                    {
                        OnExtendedPingStatusUpdate(sendEPING());
                        ExtendedPingCounter = 0;
                    }
                }
                else
                {
                    // A failure restarts the extended-ping count and adds to FailCount, which a
                    // successful ping resets to 0.
                    ExtendedPingCounter = 0;
                    FailCount++;
                    // If the ping fails twice in a row, we disconnect and schedule a reconnect
                    if (FailCount >= 2)
                    {
                        OnPingStatusUpdate(PINGSTATUS.REPEATFAILURE, STATUS.UNKNOWN);
                        // The DISCONNECTED ping event is raised after Close has cleared the port,
                        // dictionary and drive info. Close also raises its own connection event
                        // first.
                        Close();
                        OnPingStatusUpdate(PINGSTATUS.DISCONNECTED, STATUS.UNKNOWN);
                        return;
                    }
                    else
                    {
                        OnPingStatusUpdate(PINGSTATUS.FAILED, STATUS.UNKNOWN);
                    }
                }
                return;
            }

            if (item is QWI_CAPTURE)
            {
                QWI_CAPTURE cap = item as QWI_CAPTURE;
                // The capture job advances by incrementing cap.submode and re-enqueueing. Submode
                // 0 sets up and starts the capture, 1 polls until capturing stops, and 2 downloads
                // the buffer; -1 aborts by writing CAP=0.
                switch (cap.submode)
                {
                    case -1:
                        // ABORT CAPTURE
                        ChangeParameter("CAP", "0");
                        OnCaptureProgress(CAPTURESTATUS.ABORTED, 0, 1);
                        return;

                    case 0:
                        // SETUP CAPTURE
                        if (cap.informatory && !DriveInfo.Value.HasPPC)
                        {
                            break;
                        }
                        // Trigger settings are written before startCapture. The results of these
                        // writes are not checked; only startCapture's result decides between
                        // CAPTURING and FAILED.
                        ChangeParameter("TRIGM", cap.trigmode.ToString());
                        ChangeParameter("TRIG", cap.trig);
                        ChangeParameter("TRIG1", cap.trig1.ToString());
                        ChangeParameter("TRIG2", cap.trig2.ToString());
                        if (DriveInfo.Value.HasPPC)
                        {
                            // TRIGP goes through base.ChangeParameter rather than this class's
                            // private overload.
                            base.ChangeParameter("TRIGP", cap.ptdepth);
                        }
                        if (startCapture(cap.informatory, cap.interval, cap.depth, cap.vars))
                        {
                            // An informatory capture ends after a successful start; only a normal
                            // capture goes on to polling and download.
                            if (cap.informatory)
                            {
                                break;
                            }
                            OnCaptureProgress(CAPTURESTATUS.CAPTURING, 0, 1);
                            cap.submode++;
                            workQueue.Enqueue(item);
                            return;
                        }
                        else
                        {
                            OnCaptureProgress(CAPTURESTATUS.FAILED, 0, 1);
                            return;
                        }

                    case 1:
                        // WAIT FOR CAPTURING TO FINISH
                        CAPINFO? captureInfo = getCaptureInfo();
                        if (!captureInfo.HasValue)
                        {
                            OnCaptureProgress(CAPTURESTATUS.FAILED, 0, 1);
                        }
                        else
                        {
                            if (captureInfo.Value.Capturing)
                            {
                                // A trigger mode above zero reports WAITING without numbers when a
                                // trigger source is named, or when the mode is 7 even with source
                                // NONE. Otherwise the drive's progress and row count are reported.
                                if ((cap.trigmode > 0) && ((cap.trig != "NONE") || (cap.trigmode == 7)))
                                {
                                    OnCaptureProgress(CAPTURESTATUS.WAITING, 0, 1);
                                }
                                else
                                {
                                    OnCaptureProgress(CAPTURESTATUS.CAPTURING, captureInfo.Value.Progress, captureInfo.Value.Rows);
                                }
                                // Polling re-enqueues the item, so other queued work runs between
                                // capture-status queries.
                                workQueue.Enqueue(item);
                                return;
                            }
                            else
                            {
                                // Capturing has stopped; LOADING is reported with the row count as
                                // its maximum, and the next step downloads.
                                OnCaptureProgress(CAPTURESTATUS.LOADING, 0, captureInfo.Value.Rows);
                                cap.submode++;
                                workQueue.Enqueue(item);
                                return;
                            }
                        }
                        break;

                    case 2:
                        // LOAD CAPTURE BUFFER
                        CAPDATA? data = getCaptureBuffer(delegate (int pi, int max, object NullObject)
                        {
                            OnCaptureProgress(CAPTURESTATUS.DOWNLOADING, pi, max);
                        });
                        if (!data.HasValue)
                        {
                            OnCaptureProgress(CAPTURESTATUS.FAILED, 0, 1);
                        }
                        else
                        {
                            OnCaptureComplete(data.Value);
                        }
                        break;
                }

                return;
            }

            if (item is QWI_LOADFW)
            {
                QWI_LOADFW loadfw = item as QWI_LOADFW;
                // Drives that report ALTFWUpdate use the packet-transfer path. The image is handed
                // to a QWI_LOADFW_ALT item and this item is dropped.
                if (DriveInfo.Value.ALTFWUpdate)
                {
                    // Use the ALTFW method
                    QWI_LOADFW_ALT alt = new QWI_LOADFW_ALT();
                    alt.totalbytes = loadfw.totalbytes;
                    alt.bytes = loadfw.bytes;
                    workQueue.Enqueue(alt);
                    // Fire off the 'PROGRAMMING' event
                    OnFirmwareStatus(FLASHSTATUS.PROGRAMMING, 0, 1);
                    Thread.Sleep(100);
                    return;

                }
                else
                {
                    // Chunked path: loadfw.addr is the next offset to send, and chunks are at most
                    // 128 bytes. For example, a 300-byte image goes out as 0–127, 128–255 and
                    // 256–299 (44 bytes) over three steps. Once addr reaches totalbytes, the next
                    // step sends the program command.
                    if (loadfw.addr < loadfw.totalbytes)
                    {
                        OnFirmwareStatus(FLASHSTATUS.LOADING, loadfw.addr, loadfw.totalbytes);
                        int c = loadfw.totalbytes - loadfw.addr;
                        if (c > 128)
                        {
                            c = 128;
                        }
                        byte[] bytes = new byte[c];
                        Array.Copy(loadfw.bytes, loadfw.addr, bytes, 0, c);
                        if (loadFLASHBuffer(loadfw.type, loadfw.addr, bytes))
                        {
                            loadfw.addr += c;
                            workQueue.Enqueue(item);
                            return;
                        }
                        else
                        {
                            // A chunk that fails every retry ends the job: addr is not advanced
                            // and the item is not re-enqueued.
                            OnFirmwareStatus(FLASHSTATUS.ERRORLOADING, 0, 1);
                        }
                    }
                    else
                    {
                        OnFirmwareStatus(FLASHSTATUS.PROGRAMMING, 0, 1);
                        // Once the program command is accepted, a QWI_FWPROGRESS item polls the
                        // FLASH status until it reads VERIFIED, FAILED or ERROR.
                        if (programFLASH(loadfw.type, loadfw.totalbytes))
                        {
                            workQueue.Enqueue(new QWI_FWPROGRESS(loadfw.type));
                            Thread.Sleep(100);
                            return;
                        }
                        else
                        {
                            OnFirmwareStatus(FLASHSTATUS.ERRORPROGRAMMING, 0, 1);
                        }
                    }
                }

                return;
            }

            if (item is QWI_FWPROGRESS)
            {
                QWI_FWPROGRESS progress = item as QWI_FWPROGRESS;
                FLASHSTATUS fwStatus;
                // getFLASHStatus returns ERROR when no retry produced a recognised status reply.
                if ((fwStatus = getFLASHStatus(progress.type)) == FLASHSTATUS.ERROR)
                {
                    OnFirmwareStatus(FLASHSTATUS.ERROR, 0, 1);
                    return;
                }
                if (fwStatus == FLASHSTATUS.FAILED)
                {
                    OnFirmwareStatus(FLASHSTATUS.FAILED, 0, 1);
                    return;
                }
                // Still programming: a fresh progress item is queued after a 100 ms pause, so
                // polling goes on through the queue.
                if (fwStatus == FLASHSTATUS.PROGRAMMING)
                {
                    workQueue.Enqueue(new QWI_FWPROGRESS(progress.type));
                    Thread.Sleep(100);
                    return;
                }
                if (fwStatus == FLASHSTATUS.VERIFIED)
                {
                    OnFirmwareStatus(FLASHSTATUS.VERIFIED, 0, 1);
                }

                return;
            }

            if (item is QWI_LOADFW_ALT)
            {
                // Starts the alternate transfer. The programming flag blocks the framed protocol,
                // and packetnum starts at -2 so the first increment yields -1, the handshake. The
                // longer read timeout applies to every wait during the transfer.
                QWI_LOADFW_ALT altLoad = item as QWI_LOADFW_ALT;
                QWI_FWPROGRESS_ALT altProgress = new QWI_FWPROGRESS_ALT();
                altProgress.bytes = altLoad.bytes;
                programming = true;
                lastbc = 0;
                packetnum = -2;
                sport.ReadTimeout = ALTFW_TIMEOUT;
                workQueue.Enqueue(altProgress);

                OnFirmwareStatus(FLASHSTATUS.ERASING, 0, 1);
                Util.DoEvents();
                return;
            }

            if (item is QWI_FWPROGRESS_ALT)
            {
                QWI_FWPROGRESS_ALT altProgress = item as QWI_FWPROGRESS_ALT;
                // Each step sends one packet, numbered -1, 0, 1, 2 and so on by the pre-increment.
                // sendBinaryFilePacket clears programming when it sends the end packet, so the
                // step after that takes the else branch.
                if (programming)
                {
                    packetnum++;
                    if (!sendBinaryFilePacket(packetnum, altProgress.bytes))
                    {
                        OnFirmwareStatus(FLASHSTATUS.FAILED, 0, 1);
                        sport.ReadTimeout = DEFAULT_TIMEOUT;
                        programming = false;
                        return;
                    }
                    else
                    {
                        // Progress is the offset of the latest data packet, capped at the image
                        // length because the end step sets lastbc past the end. A 2500-byte image
                        // reports 0 during the handshake and header, then 0, 1024, 2048 and
                        // finally 2500.
                        OnFirmwareStatus(FLASHSTATUS.LOADING, (lastbc > altProgress.bytes.Length) ? altProgress.bytes.Length : lastbc, altProgress.bytes.Length);
                        Util.DoEvents();
                        workQueue.Enqueue(item);
                        return;
                    }
                }
                else
                {
                    // After the end packet: report VERIFIED, wait about two seconds (10 × 200 ms),
                    // restore the default timeout, and reconnect by queueing a disconnect and then
                    // a connect to the port name saved beforehand.
                    OnFirmwareStatus(FLASHSTATUS.VERIFIED, 0, 1);
                    Util.DoEvents();
                    for (int k = 0; k < 10; k++)
                    {
                        Util.DoEvents();
                        Thread.Sleep(200);
                    }
                    sport.ReadTimeout = DEFAULT_TIMEOUT;
                    string portName = port;
                    workQueue.Enqueue(new QWI_DISCONNECT());
                    workQueue.Enqueue(new QWI_CONNECT { port = portName });
                    return;
                }
            }

            // DELAY
            if (item is QWI_DELAY)
            {
                // Waits in 100 ms steps, so the delay is rounded down to a multiple of 100: 250 ms
                // waits 200 ms, and anything under 100 does not wait at all.
                for (int i = 0; i < (item as QWI_DELAY).delay / 100; i++)
                {
                    Thread.Sleep(100);
                }
                return;
            }

            // UPOB
            if (item is QWI_UPOB)
            {
                QWI_UPOB upob = item as QWI_UPOB;
                // Same chunking as firmware loading, but through FUNCTION sub-commands. The step
                // at addr 0 first reserves totalbytes, and each step sends at most 128 bytes. The
                // step after the last chunk reports VERIFIED and then sends the finish command,
                // whose result is not checked.
                if (upob.addr < upob.totalbytes)
                {
                    OnUPOBStatus(UPOBSTATUS.LOADING, upob.addr, upob.totalbytes);
                    if (upob.addr == 0 && !preallocateUPOB(upob.totalbytes))
                    {
                        OnUPOBStatus(UPOBSTATUS.ALLOCFAILED, 0, 1);
                        return;
                    }
                    int c = upob.totalbytes - upob.addr;
                    if (c > 128)
                    {
                        c = 128;
                    }
                    byte[] bytes = new byte[c];
                    Array.Copy(upob.bytes, upob.addr, bytes, 0, c);
                    if (loadUPOB(upob.addr, bytes))
                    {
                        upob.addr += c;
                        workQueue.Enqueue(item);
                        return;
                    }
                    else
                    {
                        OnUPOBStatus(UPOBSTATUS.ERRORLOADING, 0, 1);
                    }
                }
                else
                {
                    OnUPOBStatus(UPOBSTATUS.VERIFIED, 0, 1);
                    finishUPOBLoad();
                    return;
                }
            }
        }

        /// <summary>
        /// Opens using the class-wide SkipDictionaryRead setting.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Open(string address)
        {
            return Open(address, SkipDictionaryRead);
        }

        /// <summary>
        /// Opens a port and identifies the drive. An open port is closed first, which clears
        /// parameter state. 460800 baud is tried before 57600; a rate is kept only when the port
        /// opens and a ping returns a drive state. An exception while opening discards that attempt
        /// and moves to the next rate.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool Open(string address, bool noDictionaryRead)
        {
            if (sport != null)
            {
                Close();
            }
            OnConnectionChanged(CONNECTSTATUS.CONNECTING, 0, 1);
            Log.D(LOG_TAG, "Opening: " + address);
            port = address;
            bool opened = false;
            int baudRate = 0;
            foreach (int baud in new int[] { 460800, 57600 })
            {
                baudRate = baud;
                try
                {
                    sport = new System.IO.Ports.SerialPort(address, baud, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
                    Log.D(LOG_TAG, "  Port baud: " + baud);
                    sport.Open();
                    sport.ReadTimeout = DEFAULT_TIMEOUT;
                    sport.WriteTimeout = 250;
                    STATUS status = SendPING();
                    Log.D(LOG_TAG, "  Port status: " + status.ToString());
                    // A port that opens but gives no valid ping reply at this rate is closed, and
                    // the next rate is tried.
                    if (status == STATUS.UNKNOWN || status == STATUS.ERROR)
                    {
                        sport.Close();
                        continue;
                    }
                    opened = true;
                    break;
                }
                catch (Exception e)
                {
                    Log.D(LOG_TAG, "Open() exception: " + e.Message);
                    Log.D(LOG_TAG, e.StackTrace);
                    sport = null;
                    continue;
                }
            }
            if (!opened)
            {
                return FailAndClose();
            }
            Log.D(LOG_TAG, "Opened: " + address + " at baud: " + baudRate);

            // When the dictionary read is skipped, the port is reported open after clearing
            // parameter state. Drive info is not read and no CONNECTED event is raised.
            if (noDictionaryRead)
            {
                dictionary.Clear();
                pnames.Clear();
                pvalues.Clear();
                return true;
            }

            // Now read the dictionary
            try
            {
                // The dictionary callback turns each entry read into a DICTIONARYREAD progress
                // event.
                dictionary = getDictionary(delegate (int value, int max, object obj)
                {
                    OnConnectionChanged(CONNECTSTATUS.DICTIONARYREAD, value, max, obj);
                });

                // ProcessDictionary is called only after the field holds the newly read
                // dictionary.
                ProcessDictionary();

                // Get the drive info
                dcinfo = getDriveInfo();
                // Without drive info the connection is abandoned, even though the dictionary was
                // read.
                if (!dcinfo.HasValue)
                {
                    return FailAndClose();
                }

                OnConnectionChanged(CONNECTSTATUS.CONNECTED, 0, 1);
                return true;
            }
            catch (Exception e)
            {
                Log.D(LOG_TAG, "Dictionary read exception: " + e.Message);
                Log.D(LOG_TAG, e.StackTrace);
                return FailAndClose();
            }
        }

        /// <summary>
        /// Resets connection state whether or not a port is open, then always raises
        /// DictionaryChanged and DISCONNECTED, so listeners are notified even when nothing was
        /// open.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Close()
        {
            if (sport != null)
            {
                Log.D(LOG_TAG, "Closing port: " + sport.PortName);
                sport.Close();
            }
            dictionary.Clear();
            pnames.Clear();
            pvalues.Clear();
            dcinfo = null;
            sport = null;
            OnDictionaryChanged();
            OnConnectionChanged(CONNECTSTATUS.DISCONNECTED, 0, 100);
        }

        /// <summary>
        /// Connected means a port object exists; whether the drive answers is not checked here.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool IsConnected()
        {
            return sport != null;
        }

        /// <summary>
        /// Returns the letter for the request being sent and advances A, B, …, F, then back to A;
        /// after F is returned, nextSeq becomes A.
        /// </summary>
        private char NextSequenceValue()
        {
            lastSeq = nextSeq;
            if (nextSeq == 'F')
            {
                nextSeq = 'A';
            }
            else
            {
                nextSeq++;
            }
            return lastSeq;
        }

        /// <summary>
        /// Builds and writes one request frame: '{', three hex digits of message length plus one
        /// (for the command byte), the sequence letter, a space, the command byte, the message, two
        /// hex checksum digits, '}'. Nothing is sent while no port is open or a raw transfer runs,
        /// and write errors are swallowed, so failures only show up in getReply.
        /// </summary>
        private void sendMessage(byte cmd, byte[] message)
        {
            if (sport == null)
            {
                return;
            }
            if (programming)
            {
                return;
            }
            // The frame is 10 bytes longer than the message, so messages up to 566 bytes fit in
            // this buffer.
            byte[] buffer = new byte[576];
            char seq = NextSequenceValue();
            // Checksum is the length field plus the sequence value (A–F as 10–15) plus the command
            // byte plus every message byte, low 8 bits only. A ping (command '@' = 64, empty
            // message) sent as A sums 1 + 10 + 64 = 75, sent as the digits of 0x4B. The space byte
            // is not summed.
            int sum = message.Length + 1 + (seq - 65 + 10) + cmd;

            buffer[0] = head;
            Util.encodeBase16(buffer, 1, 3, message.Length + 1);
            buffer[4] = Convert.ToByte(seq);
            buffer[5] = 32;
            buffer[6] = cmd;
            for (int i = 0; i < message.Length; i++)
            {
                buffer[7 + i] = message[i];
                sum += message[i];
            }
            sum &= 0xff;
            Util.encodeBase16(buffer, 7 + message.Length, 2, sum);
            buffer[9 + message.Length] = tail;
            try
            {
                // Writes 10 + message length bytes, ending with the tail byte.
                sport.Write(buffer, 0, 7 + message.Length + 1 + 2);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns -1 when there is no port or the read throws, which includes a read timeout, so
        /// callers treat -1 as "nothing arrived in time".
        /// </summary>
        private int ReadByte()
        {
            if (sport == null)
            {
                return -1;
            }
            try
            {
                return sport.ReadByte();
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Recovers after a bad exchange: waits 250 ms so late or partial reply bytes can arrive,
        /// then discards everything buffered so the next getReply starts at a fresh frame.
        /// </summary>
        private void Flush()
        {
            if (sport == null)
            {
                return;
            }
            Log.D(LOG_TAG, "flush() called");
            Thread.Sleep(250);
            try
            {
                sport.DiscardInBuffer();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads one reply frame: '{', three hex length digits, one hex sequence digit, one hex
        /// status digit, the payload, two hex checksum digits, '}'. Each failure sets its own
        /// lasterr and in most cases flushes. A non-zero status still returns true, with lasterr
        /// set to NAK, so callers that care must check lasterr.
        /// </summary>
        private bool getReply()
        {
            lastmsg = EMPTY;
            lasterr = 0;
            lastnak = 0;

            // During a raw firmware transfer the port carries transfer data, so no frame is read.
            if (programming) return false;

            int c = ReadByte();
            if (c < 0)
            {
                lasterr = 1;
                Flush();
                return false;
            }
            if (c != head)
            {
                lasterr = 2;
                Flush();
                return false;
            }
            int iHex1 = ReadByte();
            int iHex2 = ReadByte();
            int iHex3 = ReadByte();
            if (iHex1 < 0 || iHex2 < 0 || iHex3 < 0)
            {
                lasterr = 3;
                Flush();
                return false;
            }
            iHex1 = Util.decodeBase16(iHex1);
            iHex2 = Util.decodeBase16(iHex2);
            iHex3 = Util.decodeBase16(iHex3);
            if (iHex1 < 0 || iHex2 < 0 || iHex3 < 0)
            {
                lasterr = 4;
                Flush();
                return false;
            }
            // The length digits are big-endian hex: "01A" gives 0×256 + 1×16 + 10 = 26 payload
            // bytes.
            int len = iHex1 * 256 + iHex2 * 16 + iHex3;
            // The reply checksum covers the decoded length, sequence and status values plus the
            // raw payload bytes, modulo 256; the digit characters and delimiters are not summed.
            int check = len;
            int seq = ReadByte();
            if (seq < 0)
            {
                lasterr = 5;
                Flush();
                return false;
            }
            seq = Util.decodeBase16(seq);
            if (seq < 0)
            {
                lasterr = 6;
                Flush();
                return false;
            }
            check += seq;
            int status = ReadByte();
            if (status < 0)
            {
                lasterr = 7;
                Flush();
                return false;
            }
            status = Util.decodeBase16(status);
            if (status < 0)
            {
                lasterr = 8;
                Flush();
                return false;
            }
            if (status != 0)
            {
                lasterr = NAK;
            }
            check += status;
            lastmsg = new byte[len];
            for (int i = 0; i < len; i++)
            {
                int iChar = ReadByte();
                if (iChar < 0)
                {
                    // A timeout inside the payload discards the input buffer and reads one more
                    // byte, which can wait a full read timeout, instead of calling Flush.
                    lasterr = 10;
                    sport.DiscardInBuffer();
                    ReadByte();
                    return false;
                }
                check += iChar;
                lastmsg[i] = Convert.ToByte(iChar);
            }
            check &= 0xff;
            int iHex4 = ReadByte();
            int iHex5 = ReadByte();
            if (iHex4 < 0 || iHex5 < 0)
            {
                lasterr = 11;
                Flush();
                return false;
            }
            iHex4 = Util.decodeBase16(iHex4);
            iHex5 = Util.decodeBase16(iHex5);
            if (iHex4 < 0 || iHex5 < 0)
            {
                lasterr = 12;
                Flush();
                return false;
            }
            int checksum = iHex4 * 16 + iHex5;
            if (check != checksum)
            {
                lasterr = 13;
                Flush();
                return false;
            }
            // A sequence digit of 0 skips the match. Any other digit must equal the value of the
            // letter just sent (A–F as 10–15), so a reply carrying another request's letter is
            // rejected.
            if (seq > 0)
            {
                if (seq != lastSeq - 65 + 10)
                {
                    lasterr = 14;
                    Flush();
                    return false;
                }
            }
            if (ReadByte() != tail)
            {
                lasterr = 15;
                Flush();
                return false;
            }
            // On success, lasterr is 0 when the drive accepted the request and NAK when the status
            // digit was non-zero.
            lasterr = status != 0 ? NAK : 0;
            return true;
        }

        /// <summary>
        /// Sends up to two pings and maps OKE, OKD or OKF to ENABLED, DISABLED or FAULTED. Any
        /// other payload, including a plain OK, is flushed and retried, and two misses give ERROR.
        /// Open relies on this to decide whether a baud rate works.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override STATUS SendPING()
        {
            for (int i = 0; i < 2; i++)
            {
                sendMessage(PING, EMPTY);
                if (getReply())
                {
                    if (lastmsg.SequenceEqual(PING_REPLY_ENABLED))
                    {
                        return STATUS.ENABLED;
                    }
                    if (lastmsg.SequenceEqual(PING_REPLY_DISABLED))
                    {
                        return STATUS.DISABLED;
                    }
                    if (lastmsg.SequenceEqual(PING_REPLY_FAULTED))
                    {
                        return STATUS.FAULTED;
                    }
                }
                Flush();
            }
            return STATUS.ERROR;
        }

        /// <summary>
        /// Extended ping: the reply must be exactly four characters, read as a hex number and cast
        /// to the flags enum, so "0012" gives 18. A reply of any other length returns the default
        /// flags at once, without retry.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private EXTPFLAGS sendEPING()
        {
            for (int i = 0; i < 2; i++)
            {
                sendMessage(EPING, EMPTY);
                if (getReply())
                {
                    if (lastmsg.Length != 4)
                    {
                        return default(EXTPFLAGS);
                    }
                    return (EXTPFLAGS)Enum.ToObject(typeof(EXTPFLAGS), Convert.ToInt32(System.Text.Encoding.ASCII.GetString(lastmsg), 16));
                }
                else
                {
                    Flush();
                }
            }
            return default(EXTPFLAGS);
        }

        /// <summary>
        /// Reads the drive description as comma-separated fields, the first being a hex structure
        /// version. Versions 1 and 2 fix the capability flags (capture on, the rest off), and
        /// version 1 with three fields reports zero inputs and outputs. Version 3 reads the flags
        /// from a hex bitmask in the sixth field. isController is cleared first and set only from a
        /// version 3 reply.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private DCINFO? getDriveInfo()
        {
            isController = false;
            for (int i = 0; i < RETRIES; i++)
            {
                sendMessage(DRIVE_INFO, EMPTY);
                if (getReply())
                {
                    string str = System.Text.Encoding.UTF8.GetString(lastmsg);
                    if (str.Length <= 0)
                    {
                        return null;
                    }
                    string[] split = str.Split(new char[]{','});
                    Int32 structver = Convert.ToInt32(split[0], 16);
                    bool hasCap;
                    bool hasILOOP;
                    bool hasIO;
                    bool hasALTFW;
                    bool hasUPOB;
                    bool hasPPC;
                    bool hasRTC;
                    bool isConfigCapable;
                    switch (structver)
                    {
                        case 1:
                            if (split.Length == 3)
                            {
                                return new DCINFO
                                {
                                    StructVersion = structver,
                                    Name = split[1],
                                    BuildVersion = split[2],
                                    NInputs = 0,
                                    NOutputs = 0,
                                    HasCapture = true,
                                    AltILOOP = false,
                                    AltIO = false,
                                    ALTFWUpdate = false,
                                    HasUPOB = false,
                                    CapType = CAPTYPE.C100x2500,
                                    HasPPC = false,
                                    HasRTC = false,
                                    ConfigCapable = false
                                };
                            }
                            if (split.Length == 5)
                            {
                                return new DCINFO
                                {
                                    StructVersion = structver,
                                    Name = split[1],
                                    BuildVersion = split[2],
                                    NInputs = Convert.ToInt32(split[3], 16),
                                    NOutputs = Convert.ToInt32(split[4], 16),
                                    HasCapture = true,
                                    AltILOOP = false,
                                    AltIO = false,
                                    ALTFWUpdate = false,
                                    HasUPOB = false,
                                    CapType = CAPTYPE.C100x2500,
                                    HasPPC = false,
                                    HasRTC = false,
                                    ConfigCapable = false
                                };
                            }
                            break;
                        case 2:
                            if (split.Length == 5)
                            {
                                return new DCINFO
                                {
                                    StructVersion = structver,
                                    Name = split[1],
                                    BuildVersion = split[2],
                                    NInputs = Convert.ToInt32(split[3], 16),
                                    NOutputs = Convert.ToInt32(split[4], 16),
                                    HasCapture = true,
                                    AltILOOP = false,
                                    AltIO = false,
                                    CapType = CAPTYPE.C100x2500,
                                    HasPPC = false,
                                    HasRTC = false,
                                    ConfigCapable = false,
                                    ALTFWUpdate = false,
                                    HasUPOB = false
                                };
                            }
                            break;
                        case 3:
                            if (split.Length == 6)
                            {
                                // Bit layout: 1 capture, 2 ILOOP, 4 IO, 8 ALTFW, 16 UPOB, 32 PPC,
                                // 64 RTC, 128 config-capable, 0x8000 controller. For example, "89"
                                // is 0x89 = 128 + 8 + 1, so capture, ALTFW and config-capable are
                                // set and the rest are clear.
                                uint capdesc = Convert.ToUInt32(split[5], 16);
                                hasCap = (capdesc & 1) != 0;
                                hasILOOP = (capdesc & 2) != 0;
                                hasIO = (capdesc & 4) != 0;
                                hasALTFW = (capdesc & 8) != 0;
                                hasUPOB = (capdesc & 16) != 0;
                                hasPPC = (capdesc & 32) != 0;
                                hasRTC = (capdesc & 64) != 0;
                                isConfigCapable = (capdesc & 128) != 0;
                                isController = (capdesc & 0x8000) != 0;
                                return new DCINFO
                                {
                                    StructVersion = structver,
                                    Name = split[1],
                                    BuildVersion = split[2],
                                    NInputs = Convert.ToInt32(split[3], 16),
                                    NOutputs = Convert.ToInt32(split[4], 16),
                                    HasCapture = hasCap,
                                    AltILOOP = hasILOOP,
                                    AltIO = hasIO,
                                    ALTFWUpdate = hasALTFW,
                                    HasUPOB = hasUPOB,
                                    CapType = CAPTYPE.C100x2500,
                                    HasPPC = hasPPC,
                                    HasRTC = hasRTC,
                                    ConfigCapable = isConfigCapable
                                };
                            }
                            break;
                    }
                    // A reply with an unknown version or field count yields null without further
                    // retries; only missing or broken replies are retried.
                    return null;
                }
                else
                {
                    Flush();
                }
            }
            return null;
        }

        /// <summary>
        /// Sends one firmware chunk: 'L', the address as 6 hex digits, the byte count as 4 hex
        /// digits, then each byte as 2 hex digits. A full 128-byte chunk makes a 267-byte message
        /// (1 + 6 + 4 + 256), within sendMessage's limit. Only an exact OK reply counts as success.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool loadFLASHBuffer(FWTYPE type, int addr, byte[] data)
        {
            List<byte> list = new List<byte>();
            list.Add(System.Convert.ToByte('L'));
            list.AddRange(Util.encodeBase16(6, addr));
            list.AddRange(Util.encodeBase16(4, data.Length));
            for (int i = 0; i < data.Length; i++)
            {
                list.AddRange(Util.encodeBase16(2,data[i]));
            }
            for( int i = 0 ; i < RETRIES ; i++ )
            {
                sendMessage( FWTYPEMAP[type], list.ToArray() );
                if (getReply() && lastmsg.SequenceEqual( OK_REPLY ))
                {
                    return true;
                }
                Flush();
            }

            return false;
        }

        /// <summary>
        /// Asks the drive to reserve room for a program of the given size ('P' plus 6 hex digits).
        /// A well-formed reply other than OK ends with false instead of being retried.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool preallocateUPOB(int size)
        {
            List<byte> alist = new List<byte>();
            alist.Add( Convert.ToByte( 'P' ) );
            alist.AddRange( Util.encodeBase16( 6, size ) );
            for( int i = 0 ; i < RETRIES ; i++ )
            {
                sendMessage( FUNCTION, alist.ToArray() );
                if( getReply() )
                {
                    if( lastmsg.SequenceEqual( OK_REPLY ) )
                    {
                        return true;
                    }
                    return false;
                }
                Flush();
            }
            return false;
        }

        /// <summary>
        /// Program-loading counterpart of loadFLASHBuffer, with the same 'L' layout but sent under
        /// FUNCTION; a well-formed non-OK reply returns false without retry.
        /// </summary>
        [MethodImpl( MethodImplOptions.Synchronized )]
        private bool loadUPOB( int addr, byte[] data )
        {
            List<byte> list = new List<byte>();
            list.Add( Convert.ToByte( 'L' ) );
            list.AddRange( Util.encodeBase16( 6, addr ) );
            list.AddRange( Util.encodeBase16( 4, data.Length ) );
            for( int i = 0 ; i < data.Length ; i++ )
            {
                list.AddRange( Util.encodeBase16( 2, data[i] ) );
            }
            for( int i = 0 ; i < RETRIES ; i++ )
            {
                sendMessage( FUNCTION, list.ToArray() );
                if( getReply() )
                {
                    if( lastmsg.SequenceEqual( OK_REPLY ) )
                    {
                        return true;
                    }
                    return false;
                }
                Flush();
            }
            return false;
        }

        /// <summary>
        /// Sends the FUNCTION finish command 'Z'; any well-formed reply, even a NAK, counts as
        /// success.
        /// </summary>
        [MethodImpl( MethodImplOptions.Synchronized )]
        internal bool finishUPOBLoad()
        {
            List<byte> list = new List<byte>();
            list.Add( Convert.ToByte( 'Z' ) );
            for( int i = 0 ; i < RETRIES ; i++ )
            {
                sendMessage( FUNCTION, list.ToArray() );
                if( getReply() )
                {
                    return true;
                }
                Flush();
            }
            return false;
        }

        /// <summary>
        /// Only axis 0 is accepted; any other axis returns false without sending anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool RESET(int axis = 0)
        {
            if( axis != 0 )
            {
                return false;
            }
            for( int i = 0 ; i < RETRIES ; i++ )
            {
                sendMessage( FUNCTION, FUNCTION_RESET );
                if (getReply() && lastmsg.SequenceEqual( OK_REPLY ))
                {
                    return true;
                }
                Flush();
            }
            return false;
        }

        /// <summary>
        /// Same pattern as RESET, with the calibrate sub-command.
        /// </summary>
        [MethodImpl( MethodImplOptions.Synchronized )]
        public override bool Calibrate( int axis = 0 )
        {
            if( axis != 0 )
            {
                return false;
            }
            for( int i = 0 ; i < RETRIES ; i++ )
            {
                sendMessage( FUNCTION, FUNCTION_CAL );
                if( getReply() && lastmsg.SequenceEqual( OK_REPLY ) )
                {
                    return true;
                }
                Flush();
            }
            return false;
        }

        /// <summary>
        /// Reads the properties text through MISC 'P', trimmed; returns an empty string if no
        /// attempt gets a reply.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override String DriveProperties()
        {
            for (int i = 0; i < RETRIES; i++)
            {
                sendMessage(MISC, MISC_PROP);
                if (getReply())
                {
                    return System.Text.Encoding.UTF8.GetString(lastmsg).Trim();
                }
                Flush();
            }
            return String.Empty;
        }

        /// <summary>
        /// Sends a MISC message made of '1' or '0' for the state, an axis letter on controllers (0
        /// gives 'A', 1 gives 'B'), then n in decimal. For example, n = 12, state true and axis 1
        /// on a controller send "1B12". The reply content is ignored, and a failure is silent.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void LLF(int n, bool state, int axis = -1)
        {
            List<byte> list = new List<byte>();
            list.Add(state ? Convert.ToByte('1') : Convert.ToByte('0'));
            if (IsController && axis >= 0)
            {
                list.Add(Convert.ToByte(axis + 65));
            }
            list.AddRange(System.Text.Encoding.UTF8.GetBytes(n.ToString()));
            for (int i = 0; i < RETRIES; i++)
            {
                sendMessage(MISC, list.ToArray());
                if (getReply())
                {
                    return;
                }
                Flush();
            }
        }

        /// <summary>
        /// Sends an arbitrary MISC message and returns the raw payload, NAK replies included, or an
        /// empty array when no attempt gets a reply.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override byte[] LLF(string s)
        {
            List<byte> list = new List<byte>();
            list.AddRange(System.Text.Encoding.UTF8.GetBytes(s));
            for (int i = 0; i < RETRIES; i++)
            {
                sendMessage(MISC, list.ToArray());
                if (getReply())
                {
                    return lastmsg;
                }
                Flush();
            }
            return new byte[0];
        }

        /// <summary>
        /// Tells the drive to program the loaded image of the given length ('P' plus 6 hex digits)
        /// into the FLASH selected by type.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool programFLASH(FWTYPE type, Int32 length)
        {
            List<byte> list = new List<byte>();
            list.Add(Convert.ToByte('P'));
            list.AddRange(Util.encodeBase16(6, length));
            for (int i = 0; i < RETRIES; i++)
            {
                sendMessage(FWTYPEMAP[type], list.ToArray());
                if (getReply() && lastmsg.SequenceEqual(OK_REPLY))
                {
                    return true;
                }
                Flush();
            }
            return false;
        }

        /// <summary>
        /// Polls the programming state with 'S'. OKP, OKV and OKF map to PROGRAMMING, VERIFIED and
        /// FAILED; any other reply is retried, and ERROR means no recognised reply arrived.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private FLASHSTATUS getFLASHStatus(FWTYPE type)
        {
            List<byte> list = new List<byte>();
            list.Add( Convert.ToByte( 'S' ) );
            for( int i = 0 ; i < RETRIES ; i++ )
            {
                sendMessage( FWTYPEMAP[type], list.ToArray() );
                if( getReply() )
                {
                    if( lastmsg.SequenceEqual( FLASHSTAT_REPLY_PROGRAMMING ) )
                    {
                        return FLASHSTATUS.PROGRAMMING;
                    }
                    if( lastmsg.SequenceEqual( FLASHSTAT_REPLY_VERIFIED ) )
                    {
                        return FLASHSTATUS.VERIFIED;
                    }
                    if( lastmsg.SequenceEqual( FLASHSTAT_REPLY_FAILED ) )
                    {
                        return FLASHSTATUS.FAILED;
                    }
                }
                Flush();
            }
            return FLASHSTATUS.ERROR;
        }

        /// <summary>
        /// Fetches the raw text of entry i, sent as 3 hex digits under DL; returns null after every
        /// retry fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private string dictionaryEntry(int i)
        {
            List<byte> list = new List<byte>();
            list.AddRange(Util.encodeBase16(3, i));
            for (int j = 0; j < RETRIES; j++)
            {
                sendMessage(DL, list.ToArray());
                if (getReply())
                {
                    Log.D(LOG_TAG, "DE #" + i + " " + System.Text.Encoding.UTF8.GetString(lastmsg));
                    return System.Text.Encoding.UTF8.GetString(lastmsg);
                }
                Flush();
            }
            return null;
        }
        /// <summary>
        /// Parses space-separated fields: name, kind, then fields that depend on the kind. Kind 0
        /// is a bare name. Kind 1 needs exactly 10 fields: type, category, flags, min, max, scale,
        /// offset, format. Kind 2 needs at least 6 (type, alternate type, category, flags) and
        /// takes every further field as an enumeration value. Anything else returns null, which
        /// getDictionary treats as a failed read.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private PARAM? dictionaryEntryAsPARAM(int i)
        {
            String d = dictionaryEntry(i);
            if (d == null)
            {
                return null;
            }
            PARAM param = new PARAM
            {
                Index = i,
                DriveOrController = this
            };
            string[] s = d.Split( new char[] { ' ' } );
            if (s.Length <= 1)
            {
                return null;
            }
            param.Name = s[0];
            switch (s[1])
            {
                case "0":
                    param.AltType = ALTTYPE._NONE;
                    return param;

                case "1":
                    if (s.Length == 10)
                    {
                        param.PType = (PTYPE)Enum.ToObject(typeof(PTYPE), Convert.ToInt32(s[2], 16));
                        param.AltType = ALTTYPE._NONE;
                        param.Category = (CATEGORY)Enum.ToObject(typeof(CATEGORY), Convert.ToInt32(s[3], 16));
                        param.PFlags = (PFLAGS)Enum.ToObject(typeof(PFLAGS), Convert.ToInt32(s[4], 16));
                        param.MinValue = Util.HEXtoDOUBLE(s[5]);
                        param.MaxValue = Util.HEXtoDOUBLE(s[6]);
                        param.Scale = Util.HEXtoDOUBLE(s[7]);
                        param.Offset = Util.HEXtoDOUBLE(s[8]);
                        param.Format = Util.ConvertToFormat(param.PFlags, s[9]);
                        return param;
                    }
                    return null;

                case "2":
                    {
                        if (s.Length < 6)
                        {
                            return null;
                        }
                        param.PType = (PTYPE)Enum.ToObject(typeof(PTYPE), Convert.ToInt32(s[2], 16));
                        param.AltType = (ALTTYPE)Enum.ToObject(typeof(ALTTYPE), Convert.ToInt32(s[3], 16));
                        param.Category = (CATEGORY)Enum.ToObject(typeof(CATEGORY), Convert.ToInt32(s[4], 16));
                        param.PFlags = (PFLAGS)Enum.ToObject(typeof(PFLAGS), Convert.ToInt32(s[5], 16));
                        List<string> values = new List<string>();
                        for (int index = 6; index < s.Length; index++)
                        {
                            values.Add(s[index]);
                        }
                        param.EValues = values.ToArray();
                        return param;
                    }
            }
            return null;
        }

        /// <summary>
        /// Index 4095, the largest 3-hex-digit value, asks for the entry count, which comes back as
        /// hex. An empty reply is retried without a flush; 0 means no count was obtained.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private int getDictionaryCount()
        {
            List<byte> list = new List<byte>();
            list.AddRange(Util.encodeBase16(3, 4095));
            for (int i = 0; i < RETRIES; i++)
            {
                sendMessage(DL, list.ToArray());
                if (getReply())
                {
                    if (lastmsg.Length != 0)
                    {
                        return Convert.ToInt32(System.Text.Encoding.UTF8.GetString(lastmsg), 16);
                    }
                }
                else
                {
                    Flush();
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads entries from index 0 until one named $END$, so the count only sizes the progress
        /// callback, though a count of 0 returns an empty dictionary at once. Any entry that cannot
        /// be read or parsed discards the whole dictionary. Entries named SECURE are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private SerializableDictionary<string, PARAM> getDictionary(AMComCallback callback)
        {
            SerializableDictionary<string, PARAM> dict = new SerializableDictionary<string, PARAM>();
            int count = getDictionaryCount();
            Log.D(LOG_TAG, "getDictionaryCount: " + count);
            if (count == 0)
            {
                return dict;
            }
            List<string> faultnames = new List<string>();
            faultnames.Add("NONE");
            for (int i = 0; ; i++)
            {
                PARAM? entry = dictionaryEntryAsPARAM(i);
                if (!entry.HasValue)
                {
                    Log.D(LOG_TAG, "getDictionary(): no value for parameter #" + i);
                    return new SerializableDictionary<string, PARAM>();
                }
                Log.D(LOG_TAG, i + " " + entry.Value.Name);
                if (entry.Value.Name == "SECURE")
                {
                    continue;
                }
                if (entry.Value.Name == "$END$")
                {
                    break;
                }
                dict[entry.Value.Name] = entry.Value;
                // Entries that are neither SECURE, HIDEUI nor WRITEABLE go into faultnames, which
                // later becomes the choice list of capture parameters.
                bool isFaultName = true;
                if ((entry.Value.PFlags & PFLAGS.SECURE) == PFLAGS.SECURE)
                {
                    isFaultName = false;
                }
                if ((entry.Value.PFlags & PFLAGS.HIDEUI) == PFLAGS.HIDEUI)
                {
                    isFaultName = false;
                }
                if ((entry.Value.PFlags & PFLAGS.WRITEABLE) == PFLAGS.WRITEABLE)
                {
                    isFaultName = false;
                }
                if (isFaultName)
                {
                    faultnames.Add(entry.Value.Name);
                }
                if (callback != null)
                {
                    // The reported maximum is the larger of count and i, so progress never exceeds
                    // its maximum when there are more entries than counted.
                    callback(i, (i > count) ? i : count, entry );
                }
            }
            // NONE is added first but sorted with the rest, so it has no fixed position in the
            // list.
            faultnames.Sort();

            SerializableDictionary<string, PARAM> returnedDict = new SerializableDictionary<string, PARAM>();
            foreach (KeyValuePair<string, PARAM> paramEntry in dict)
            {
                if (paramEntry.Value.PType == PTYPE.CAPTURE)
                {
                    // PARAM is a value type, so this copy is changed and then stored into the new
                    // dictionary; every CAPTURE-type parameter gets the whole sorted faultnames
                    // list as its enumeration values.
                    PARAM value = dict[paramEntry.Value.Name];
                    value.EValues = faultnames.ToArray();
                    returnedDict[value.Name] = value;
                }
                else
                {
                    returnedDict[paramEntry.Key] = paramEntry.Value;
                }
            }
            return returnedDict;
        }

        /// <summary>
        /// Reads one parameter by name. The reply holds 2 hex type digits, the index as 2 hex
        /// digits at positions 3–4, and the value from position 6; positions 2 and 5 are skipped.
        /// Type 0xff returns the rest as a string. Other types need exactly 22 characters, that is
        /// 16 hex value digits. NAK, short or unmatched replies return null without retry.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override object ValueFor(string parameter)
        {
            for (int i = 0; i < RETRIES; i++)
            {
                sendMessage(VALUE_OF_PARAM, System.Text.Encoding.UTF8.GetBytes(parameter));
                if (getReply())
                {
                    if (lasterr == NAK)
                    {
                        return null;
                    }
                    String d = System.Text.Encoding.UTF8.GetString(lastmsg);
                    if (d.Length < 2)
                    {
                        return null;
                    }
                    int type = Convert.ToInt32(d.Substring(0, 2), 16);
                    if (type == 0xff)
                    {
                        if (d.Length >= 6)
                        {
                            int index2 = Convert.ToInt32(d.Substring(3, 2), 16);
                            return d.Substring(6);
                        }
                    }
                    else
                    {
                        if (d.Length == 22)
                        {
                            int index = Convert.ToInt32(d.Substring(3, 2), 16);
                            // The 16 hex digits become a ulong. After GetBytes and Reverse on a
                            // little-endian host, bytes[0] holds the first two digits, so
                            // "2A00000000000000" read as UINT8 gives 42.
                            byte[] bytes = BitConverter.GetBytes(Convert.ToUInt64(d.Substring(6), 16));
                            Array.Reverse(bytes);
                            Double scale = 1;
                            Double offset = 0;
                            // Scale and offset apply only when the dictionary entry has the SCALE
                            // flag, and only to floating and fixed-point types; integer types are
                            // returned unscaled.
                            if (dictionary.ContainsKey(parameter))
                            {
                                PARAM p = dictionary[parameter];
                                if ((p.PFlags & PFLAGS.SCALE) == PFLAGS.SCALE)
                                {
                                    scale = p.Scale;
                                    offset = p.Offset;
                                }
                            }
                            switch ((PTYPE)type)
                            {
                                case PTYPE.STATUS:
                                case PTYPE.UINT8:
                                    return bytes[0];
                                case PTYPE.INT8:
                                    return (sbyte)bytes[0];
                                case PTYPE.INT16:
                                    return BitConverter.ToInt16(bytes, 0);
                                case PTYPE.INT32:
                                    return BitConverter.ToInt32(bytes, 0);
                                case PTYPE.INT64:
                                    return BitConverter.ToInt64(bytes, 0);
                                case PTYPE.UINT16:
                                    return BitConverter.ToUInt16(bytes, 0);
                                case PTYPE.UINT32:
                                    return BitConverter.ToUInt32(bytes, 0);
                                case PTYPE.UINT64:
                                    return BitConverter.ToUInt64(bytes, 0);
                                case PTYPE.FLOAT:
                                    return BitConverter.ToSingle(bytes, 0) * scale + offset;
                                case PTYPE.DOUBLE:
                                    // DOUBLE values are decoded as a double only when the index
                                    // field is 8; otherwise the same bytes are read as a float.
                                    if (index == 8)
                                    {
                                        return BitConverter.ToDouble(bytes, 0) * scale + offset;
                                    }
                                    return BitConverter.ToSingle(bytes, 0) * scale + offset;
                                case PTYPE.SMALL:
                                    return BitConverter.ToSingle(bytes, 0) * scale + offset;
                                case PTYPE.LARGE:
                                    return BitConverter.ToSingle(bytes, 0) * scale + offset;
                                case PTYPE.ENUM:
                                    return BitConverter.ToUInt32(bytes, 0);
                                case PTYPE.CAPTURE:
                                    return BitConverter.ToUInt32(bytes, 0);
                                case PTYPE.INT16E:
                                    return BitConverter.ToInt16(bytes, 0);
                                case PTYPE.FASTFLOAT:
                                    // FASTFLOAT is a 16.16 fixed-point integer: a raw 0x00018000
                                    // (98304) gives 98304 / 65536 = 1.5 before scale and offset.
                                    // FASTSMALL divides by a further 256.
                                    return BitConverter.ToInt32(bytes, 0) / 65536.0 * scale + offset;
                                case PTYPE.FASTSMALL:
                                    return BitConverter.ToInt32(bytes, 0) / 65536.0 / 256.0 * scale + offset;
                            }
                        }
                    }
                    return null;
                }
                Flush();
            }
            return null;
        }

        /// <summary>
        /// Reads several parameters in one request. Only names found in the dictionary are sent,
        /// each as a 3-hex-digit index followed by a space. Unknown names get -1 in indices and a
        /// null result. The reply must hold exactly one space-separated hex value per sent name,
        /// and the values are matched back in the same order.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override object[] ValuesFor(string[] parameters)
        {
            object[] values = new object[parameters.Length];
            var list = new List<byte>();
            int[] indices = new int[parameters.Length];
            PTYPE[] types = new PTYPE[parameters.Length];
            var scales = new double[parameters.Length];
            var offsets = new double[parameters.Length];
            // j advances for every parameter here, so indices, types, scales and offsets stay
            // aligned with parameters; found counts only the names actually sent.
            int j = 0;
            var found = 0;
            foreach (string parameter in parameters)
            {
                if (dictionary.ContainsKey(parameter))
                {
                    indices[j] = dictionary[parameter].Index;
                    list.AddRange(Util.encodeBase16(3, dictionary[parameter].Index));
                    list.Add(Convert.ToByte(' '));
                    types[j] = dictionary[parameter].PType;
                    scales[j] = 1;
                    offsets[j] = 0;
                    if ((dictionary[parameter].PFlags & PFLAGS.SCALE) == PFLAGS.SCALE)
                    {
                        scales[j] = dictionary[parameter].Scale;
                        offsets[j] = dictionary[parameter].Offset;
                    }
                    j++;
                    found++;
                }
                else
                {
                    indices[j++] = -1;
                }
            }
            for (int i = 0; i < RETRIES; i++)
            {
                sendMessage(VALUES_OF_PARAMS, list.ToArray());
                if (getReply())
                {
                    if (lasterr == NAK)
                    {
                        // A NAK returns a new all-null array. A reply with the wrong token count
                        // returns values, which is still all null at that point.
                        return new object[parameters.Length];

                    }
                    var strs = System.Text.Encoding.UTF8.GetString(lastmsg).Split(' ');
                    if (strs.Length != found)
                    {
                        return values;
                    }
                    j = 0;
                    for (int k = 0; k < parameters.Length; k++)
                    {
                        if (indices[k] >= 0)
                        {
                            // Same byte reversal and type decoding as ValueFor, except that DOUBLE
                            // is always read as a double, and types without a case here, such as
                            // ENUM and CAPTURE, stay null.
                            var bytes = BitConverter.GetBytes(Convert.ToUInt64(strs[j++], 16));
                            Array.Reverse(bytes);
                            switch (types[k])
                            {
                                case PTYPE.STATUS:
                                case PTYPE.UINT8:
                                    values[k] = bytes[0]; break;
                                case PTYPE.INT8:
                                    values[k] = (sbyte)bytes[0]; break;
                                case PTYPE.INT16:
                                    values[k] = BitConverter.ToInt16(bytes, 0); break;
                                case PTYPE.INT32:
                                    values[k] = BitConverter.ToInt32(bytes, 0); break;
                                case PTYPE.INT64:
                                    values[k] = BitConverter.ToInt64(bytes, 0); break;
                                case PTYPE.UINT16:
                                    values[k] = BitConverter.ToUInt16(bytes, 0); break;
                                case PTYPE.UINT32:
                                    values[k] = BitConverter.ToUInt32(bytes, 0); break;
                                case PTYPE.UINT64:
                                    values[k] = BitConverter.ToUInt64(bytes, 0); break;
                                case PTYPE.FLOAT:
                                    values[k] = BitConverter.ToSingle(bytes, 0) * scales[k] + offsets[k]; break;
                                case PTYPE.DOUBLE:
                                    values[k] = BitConverter.ToDouble(bytes, 0) * scales[k] + offsets[k]; break;
                                case PTYPE.SMALL:
                                    values[k] = BitConverter.ToSingle(bytes, 0) * scales[k] + offsets[k]; break;
                                case PTYPE.LARGE:
                                    values[k] = BitConverter.ToSingle(bytes, 0) * scales[k] + offsets[k]; break;
                                case PTYPE.INT16E:
                                    values[k] = BitConverter.ToInt16(bytes, 0); break;
                                case PTYPE.FASTFLOAT:
                                    values[k] = BitConverter.ToInt32(bytes, 0) / 65536.0 * scales[k] + offsets[k]; break;
                                case PTYPE.FASTSMALL:
                                    values[k] = BitConverter.ToInt32(bytes, 0) / 65536.0 / 256.0 * scales[k] + offsets[k]; break;
                            }
                        }
                    }
                    return values;
                }
                Flush();
            }
            return values;
        }

        /// <summary>
        /// Sends NAME=VALUE, both upper-cased and trimmed. On OK, the value is read back with
        /// ValueFor, cached in ParameterValues under the parameter string as passed, and announced,
        /// so listeners see what the drive reports rather than the text that was sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        bool ChangeParameter(string parameter, string newValue)
        {
            string c = parameter.ToUpper().Trim() + "=" + newValue.ToUpper().Trim();
            for (int i = 0; i < RETRIES; i++)
            {
                sendMessage(PCHANGE, System.Text.Encoding.UTF8.GetBytes(c));
                if (getReply() && lastmsg.SequenceEqual(OK_REPLY))
                {
                    ParameterValues[parameter] = ValueFor(parameter);
                    OnParameterChanged(parameter, ParameterValues[parameter]);
                    return true;
                }
                Flush();
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool ChangeParameters( string[] parameters, object[] newValues ) {
            if( parameters.Length != newValues.Length )
            {
                return false;
            }
            bool success = true;
            // Every pair is attempted even after a failure, because &= always evaluates its right
            // side; the result is true only if all writes succeeded.
            for( int i = 0 ; i < parameters.Length ; i++ )
            {
                success &= ChangeParameter( parameters[i], newValues[i].ToString() );
            }
            return success;
        }

        /// <summary>
        /// Fault history is available when the dictionary holds FHWP.
        /// </summary>
        public override bool HasFaultHistory() {
            return Dictionary.ContainsKey("FHWP");
        }

        /// <summary>
        /// Returns FHWP as the hardware fault word, marked as neither extended nor time-stamped. A
        /// failed read gives null, which Convert.ToUInt32 turns into 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override FAULTHISTORY? FaultHistory()
        {
            if (!HasFaultHistory())
            {
                return null;
            }
            return new FAULTHISTORY
            {
                FHW = Convert.ToUInt32( ValueFor("FHWP") ),
                HasExtendedInformation = false,
                IsTimeStamped = false
            };
        }

        /// <summary>
        /// Reads input and output configuration entries named $CONI or $CONO plus the index,
        /// zero-padded to two digits below 10 ($CONI03) and plain from 10 on ($CONI12). The counts
        /// come from drive info, and any unreadable entry makes the whole result null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override DRIVECONFIG? GetDriveConfiguration()
        {
            if (!DriveInfo.HasValue)
            {
                return null;
            }
            var dc = new DRIVECONFIG();
            dc.NInputs = DriveInfo.Value.NInputs;
            dc.NOutputs = DriveInfo.Value.NOutputs;
            dc.Ins = new int[dc.NInputs];
            for (int i = 0; i < dc.NInputs; i++)
            {
                var o = ValueFor("$CONI" + ((i < 10) ? "0" : string.Empty) + i.ToString());
                if (o == null)
                {
                    return null;
                }
                dc.Ins[i] = Convert.ToInt32(o);
            }
            dc.Outs = new int[dc.NOutputs];
            for (int i = 0; i < dc.NOutputs; i++)
            {
                var o = ValueFor("$CONO" + ((i < 10) ? "0" : string.Empty) + i.ToString());
                if (o == null)
                {
                    return null;
                }
                dc.Outs[i] = Convert.ToInt32(o);
            }
            return dc;
        }

        /// <summary>
        /// Writes every input and output entry, then $CONW00 = 00. All writes are attempted, and
        /// the result is true only if each one got OK.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool PutDriveConfiguration(DRIVECONFIG config)
        {
            bool success = true;
            for (int i = 0; i < config.NInputs; i++)
            {
                success &= ChangeParameter("$CONI" + ((i < 10) ? "0" : string.Empty) + i.ToString(), string.Empty + config.Ins[i]);
            }
            for (int i = 0; i < config.NOutputs; i++)
            {
                success &= ChangeParameter("$CONO" + ((i < 10) ? "0" : string.Empty) + i.ToString(), string.Empty + config.Outs[i]);
            }
            success &= ChangeParameter("$CONW00", "00");
            return success;
        }

        /// <summary>
        /// Queries capture status with 'I'. Three tokens starting with "1" mean capturing, with
        /// progress and rows in hex. Four or more tokens starting with "0" mean finished: columns,
        /// rows, interval, then the column names. Any other shape returns null without retry.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private CAPINFO? getCaptureInfo()
        {
            for (int i = 0; i < RETRIES; i++)
            {
                sendMessage(CAPTURE, System.Text.Encoding.UTF8.GetBytes("I"));
                if (getReply())
                {
                    string[] strs = System.Text.Encoding.UTF8.GetString(lastmsg).Split(new char[] { ' ' });
                    if (strs.Length == 0)
                    {
                        return null;
                    }
                    if (strs.Length == 3)
                    {
                        if( strs[0] == "1" )
                        {
                            return new CAPINFO
                            {
                                Capturing = true,
                                Progress = Convert.ToInt32(strs[1], 16),
                                Rows = Convert.ToInt32(strs[2], 16)
                            };
                        }
                        return null;
                    }
                    if (strs.Length >= 4)
                    {
                        if (strs[0] != "0")
                        {
                            return null;
                        }
                        CAPINFO value = new CAPINFO();
                        value.Capturing = false;
                        value.Columns = Convert.ToInt32(strs[1], 16);
                        value.Rows = Convert.ToInt32(strs[2], 16);
                        value.Interval = Util.HEXtoDOUBLE(strs[3]);
                        value.ColumnNames = new string[strs.Length - 4];
                        for (int j = 4; j < strs.Length; j++)
                        {
                            value.ColumnNames[j - 4] = strs[j];
                        }
                        return value;
                    }
                }
                Flush();
            }
            return null;
        }

        /// <summary>
        /// Downloads without progress reporting.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private CAPDATA? getCaptureBuffer()
        {
            return getCaptureBuffer( null );
        }

        /// <summary>
        /// Downloads a finished capture in blocks of up to 16 rows, each requested as 'B' plus the
        /// 4-hex start row and 4-hex row count. For example, 40 rows are fetched as 0–15, 16–31 and
        /// 32–39. Returns null while capturing or when the row or column count is zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private CAPDATA? getCaptureBuffer( AMComCallback callback )
        {
            CAPINFO? info = getCaptureInfo();
            if (!info.HasValue)
            {
                return null;
            }
            if (info.Value.Capturing)
            {
                return null;
            }
            if (info.Value.Rows == 0)
            {
                return null;
            }
            if (info.Value.Columns == 0)
            {
                return null;
            }
            CAPDATA value = new CAPDATA();
            value.Info = info.Value;
            int rows = info.Value.Rows;
            int cols = info.Value.Columns;
            value.Data = new float[rows, cols];
            for (int j = 0; j < rows;)
            {
                int blockRows = rows - j;
                if (blockRows > 16)
                {
                    blockRows = 16;
                }
                List<byte> blockRequest = new List<byte>();
                blockRequest.Add(Convert.ToByte('B'));
                blockRequest.AddRange(Util.encodeBase16(4, j));
                blockRequest.AddRange(Util.encodeBase16(4, blockRows));
                for (int i = 0; i < RETRIES; i++)
                {
                    sendMessage(CAPTURE, blockRequest.ToArray());
                    if (getReply())
                    {
                        string s = System.Text.Encoding.UTF8.GetString(lastmsg);
                        bool encode85 = false;
                        // A leading '$' marks values in base-85 form instead of hex. Tokens arrive
                        // row by row, so token cols × l + m belongs to row j + l, column m, and
                        // "@" stands for 0.
                        if (s.StartsWith("$"))
                        {
                            s = s.Substring(1);
                            encode85 = true;
                        }
                        string[] split = s.Split( new char[] { ' ' } );
                        // A reply with the wrong token count abandons the whole download instead
                        // of retrying.
                        if (split.Length != cols * blockRows)
                        {
                            Flush();
                            return null;
                        }
                        for (int l = 0; l < blockRows; l++)
                        {
                            for (int m = 0; m < cols; m++)
                            {
                                int index = cols * l + m;
                                if (split[index] == "@")
                                {
                                    value.Data[j + l, m] = 0;
                                }
                                else
                                {
                                    value.Data[j + l, m] = encode85 ? Util.U85toSINGLE(split[index]) : Util.HEXtoSINGLE(split[index]);
                                }
                            }
                        }
                        break;
                    }
                    else
                    {
                        Flush();
                    }
                }
                j += blockRows;
                // After each block the callback gets the number of rows done so far and the total.
                if (callback != null)
                {
                    callback( j, rows, null );
                }
            }
            return value;
        }

        /// <summary>
        /// Starts a capture with 's' for informatory or 'S' otherwise, then interval and depth as 4
        /// hex digits each, then exactly four upper-cased variable names, each followed by a space.
        /// Missing names are padded with NONE, and names past the fourth are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool startCapture( bool informatory, int interval, int depth, string[] vars )
        {
            List<byte> list = new List<byte>();
            list.Add(informatory ? Convert.ToByte('s') : Convert.ToByte('S'));
            list.AddRange(Util.encodeBase16(4, interval));
            list.AddRange(Util.encodeBase16(4, depth));
            for (int i = 0; i < 4; i++)
            {
                if (i >= vars.Length)
                {
                    list.AddRange(System.Text.Encoding.UTF8.GetBytes("NONE"));
                }
                else
                {
                    list.AddRange(System.Text.Encoding.UTF8.GetBytes(vars[i].ToUpper()));
                }
                list.Add(Convert.ToByte(' '));
            }
            for (int i = 0; i < RETRIES; i++)
            {
                sendMessage(CAPTURE, list.ToArray());
                if (getReply())
                {
                    if (lastmsg.SequenceEqual( OK_REPLY ))
                    {
                        return true;
                    }
                }
                Flush();
            }
            return false;
        }

        public override string[] GetFaults(int axis = -1)
        {
            string suffix = string.Empty;
            if (IsController)
            {
                if (axis < 0)
                {
                    return null;
                }
                suffix = "@" + axis;
            }
            object f1 = ValueFor("FHW" + suffix);
            object f2 = ValueFor("FSW" + suffix);
            if (f1 != null && f2 != null)
            {
                List<string> s = new List<string>();
                s.AddRange(Util.DecodeHWFaults(Convert.ToUInt32(f1)));
                s.AddRange(Util.DecodeSWFaults(Convert.ToUInt32(f2)));
                return s.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Sets the clock with an LLF string: 'T', then second, minute, hour, day, month and
        /// two-digit year, each as 2 hex digits. The year has 2000 subtracted and is clamped to
        /// 0–99, so years before 2000 send 0 and years after 2099 send 99. For example, 45 seconds
        /// sends the digits of 0x2D.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void SetRTC(DateTime datetime)
        {
            string s = "T";
            s += System.Text.Encoding.UTF8.GetString(Util.encodeBase16(2, datetime.Second));
            s += System.Text.Encoding.UTF8.GetString(Util.encodeBase16(2, datetime.Minute));
            s += System.Text.Encoding.UTF8.GetString(Util.encodeBase16(2, datetime.Hour));
            s += System.Text.Encoding.UTF8.GetString(Util.encodeBase16(2, datetime.Day));
            s += System.Text.Encoding.UTF8.GetString(Util.encodeBase16(2, datetime.Month));
            s += System.Text.Encoding.UTF8.GetString(Util.encodeBase16(2, Math.Min(99, Math.Max(0, datetime.Year - 2000))));
            LLF(s);
        }

        /// <summary>
        /// SINCOSCAL is offered only when the device is not a controller, and BRUSHLESS only when
        /// the drive info marks it config-capable; axis is not used.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool CalConfigCapable(CALCONFIG operation, int axis = -1)
        {
            switch (operation)
            {
                case CALCONFIG.SINCOSCAL:
                    return !isController;
                case CALCONFIG.BRUSHLESS:
                    if (!dcinfo.HasValue)
                    {
                        return false;
                    }
                    return dcinfo.Value.ConfigCapable;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Only SINCOSCAL does anything, by sending the LLF string "E"; BRUSHLESS returns false
        /// even when CalConfigCapable reports true.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool CalConfig(CALCONFIG operation, int axis = -1)
        {
            if (!CalConfigCapable(operation, axis))
            {
                return false;
            }
            if (operation == CALCONFIG.SINCOSCAL)
            {
                LLF("E");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads and drops bytes until the wanted character arrives; returns false when a read
        /// times out first.
        /// </summary>
        private bool waitfor(char p)
        {
            int c;
            do
            {
                c = ReadByte();
                if (c < 0)
                {
                    return false;
                }
            } while (c != p);
            return true;
        }

        /// <summary>
        /// Like waitfor, but waits for the acknowledge byte 0x06.
        /// </summary>
        private bool waitforack()
        {
            int c;
            do
            {
                c = ReadByte();
                if( c < 0 )
                {
                    return false;
                }
            } while( c != 0x06 );
            return true;
        }

        /// <summary>
        /// Drains input until a read fails, so it always spends at least one full read timeout,
        /// which is two seconds under ALTFW_TIMEOUT.
        /// </summary>
        private void waitflush()
        {
            while( ReadByte() >= 0 )
            {
            }
        }

        /// <summary>
        /// Sends one step of the raw transfer. Packet -1 drains input, sends byte 0x03 and
        /// FWUPDATE, then waits for 'C'. Packet 0 sends a header with the file name and length and
        /// needs 0x06 and then 'C'. Packet n ≥ 1 sends the 1024-byte block at offset (n − 1) ×
        /// 1024, the last block being shorter. A 2500-byte image sends packets 1–3 (1024, 1024 and
        /// 452 bytes), and packet 4 finds nothing left.
        /// </summary>
        private bool sendBinaryFilePacket(int packet, byte[] bytes)
        {
            if (packet < 0)
            {
                waitflush();
                sport.Write("\x0003");
                waitflush();
                sport.Write("FWUPDATE\r");
                if (!waitfor('C'))
                {
                    return false;
                }
                return true;
            }
            else if (packet == 0)
            {
                sport.ReadExisting();
                waitfor('C');
                Packet packet0 = new Packet();
                packet0.isinit = true;
                packet0.packetnum = 0;
                packet0.filename = "FIRMWARE.BIN";
                packet0.filelength = bytes.Length;
                packet0.longpacket = false;
                packet0.createPacket();
                sport.Write(packet0.packet, 0, packet0.packet.Length);
                if (!waitforack())
                {
                    return false;
                }
                if (!waitfor('C'))
                {
                    return false;
                }
                return true;
            }
            else
            {
                int len = 1024;
                int start = (packet - 1) * 1024;
                if (start + len > bytes.Length)
                {
                    len = bytes.Length - start;
                }

                lastbc = start;

                // Nothing left: send byte 4, then a closing packet with a 128-byte zeroed body,
                // wait for the acknowledge, and clear programming. The method returns true
                // whatever the acknowledge wait gives, so the work item moves on to completion.
                if (len <= 0)
                {
                    byte[] btmp = new byte[1];
                    btmp[0] = 4;
                    sport.Write(btmp, 0, 1);
                    Packet packetLast = new Packet();
                    packetLast.isend = true;
                    packetLast.longpacket = false;
                    packetLast.packetnum = 0;
                    packetLast.data = new byte[128];
                    packetLast.createPacket();
                    sport.Write(packetLast.packet, 0, packetLast.packet.Length);
                    waitforack();
                    programming = false;
                    return true;
                }
                byte[] temp = new byte[len];
                Array.Copy(bytes, start, temp, 0, len);
                Packet dataPacket = new Packet();
                dataPacket.packetnum = (ushort)packet;
                dataPacket.longpacket = true;
                dataPacket.isinit = false;
                dataPacket.data = temp;
                dataPacket.createPacket();
                // A data packet succeeds only when acknowledged; ProcessWorkItem stops the job at
                // the first unacknowledged packet.
                sport.Write(dataPacket.packet, 0, dataPacket.packet.Length);
                return waitforack();
            }
        }

        /// <summary>
        /// Drains input, sends byte 0x03 twice and then RUN with a carriage return, draining
        /// between writes; each drain costs at least one read timeout.
        /// </summary>
        private void sendBinaryFilePacketPostamble()
        {
            waitflush();
            sport.Write("\x0003");
            waitflush();
            sport.Write("\x0003");
            waitflush();
            sport.Write("RUN\r");
        }

        /// <summary>
        /// Logs progress; its parameters (progress, max, object) match the callbacks passed to
        /// getDictionary and getCaptureBuffer.
        /// </summary>
        internal void debugCallback( int progress, int max, object obj )
        {
            Log.D( LOG_TAG, "callback " + progress.ToString() + "/" + max.ToString() );
        }
    }
}
