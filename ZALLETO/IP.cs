/*
 * Implements a network client for a motion device. Open parses the address, connects a TCP command
 * socket, reads the parameter dictionary, device info and global-variable names, and then may
 * start a UDP listener for streamed samples. Requests go through SendCommand or its progress
 * variant, which frame a four-letter command with a sequence number and a payload length. Every
 * reply goes through GetResponseTuple, which reads a status header and payload and refreshes
 * per-axis status as a side effect. Most members are marked Synchronized, so they lock on the
 * instance and run one request/reply pair at a time, and a socket error inside a raw read or write
 * calls Close. Pings, firmware loads, dictionary refreshes and captures arrive as queued items in
 * ProcessWorkItem, while the static GetPortNames finds devices by collecting UDP replies on a
 * multicast group.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Reflection;

using static Container.Logger;

/// <summary>
/// ZALLETO Internet Protocol definition.
/// </summary>
namespace ZALLETO
{
    public class IP : IALLNET, IDisposable
    {
        #region GDC
        /// <summary>
        /// Raised through OnGlobalDictionaryChanged each time the cached global-variable name set
        /// is replaced, both at the end of Open and after a queued QWI_READ_GD item is processed.
        /// </summary>
        public event GlobalDictionaryChangedHandler GlobalDictionaryChanged;
        #endregion
        #region StreamingService
        /// <summary>
        /// Shared by every stream receive: it is passed by ref to both the begin and end calls, so
        /// after a datagram arrives it holds that sender's address, which is then compared with
        /// connectedAddress.
        /// </summary>
        System.Net.EndPoint StreamEndPoint = new IPEndPoint(IPAddress.Any, ZALLETO_Stream_Port); //for recvfromevface
        #endregion
        #region Stream helper members
        internal byte[] __SCbuffer = new byte[1]; //Stream clear command buffer
        /// <summary>
        /// Opens the UDP stream socket and starts the first asynchronous receive.
        /// StreamingDataCallback then re-arms the receive after each datagram, so there is only
        /// ever one receive chain per socket. On a bind failure the socket is closed and
        /// allowStream stays false, so StopStreamListener later does nothing.
        /// </summary>
        internal void StartStreamListener()
        {
            //ATTENTION: At the current time (as of 10 May, 2016) due to a serious 
            //barrier related to the sluggish implementation of the socket 
            //capabilities in NET Core (particularly the socket multicasting), we 
            //still can not use any parts of this listener built upon System.Net.Sockets.Socket
            //run-time types! Instead, we will be using the code from the early 
            //pre-release builds of ZALLETO interface supplied back in 2015.
            //Because of this for the moment (until the socket item 21048 issue is resolved 
            //by NET Core development team, see the URL below) this function will be NOP 
            //when we run on Mono. See this also:
            //   https://github.com/dotnet/corefx/issues/21048
            if (Util.IsMonoCLR)
                return;

            // One datagram is read at a time into this buffer; it is sized for the marshalled
            // header plus the payload room computed in the constructor.
            StreamBuffer = new byte[ZALLETO_Stream_Size];
            IPAddress multicastAddress = IPAddress.Parse(ZALLETO_Multicast_Address);
            StreamSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            StreamSocket.SetSocketOption(SocketOptionLevel.Udp, SocketOptionName.Debug, 1);
            // ReuseAddress is set before Bind because the option only affects the bind that
            // follows; it lets another socket share the stream port.
            StreamSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
            if (UseMulticastForStreaming)
                StreamSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 2);
            // The kernel receive buffer holds 4096 full-size datagrams, giving the callback room
            // to fall behind during bursts.
            StreamSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, ZALLETO_Stream_Size * 4096);
            IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, ZALLETO_Stream_Port);
            try
            {
                // Binds to every local interface, so datagrams from any host reach the callback;
                // only those from connectedAddress are used there.
                StreamSocket.Bind(localEndPoint);
                if (UseMulticastForStreaming)
                    StreamSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(multicastAddress));
            }
            catch (SocketException e)
            {
                // Without the stream port the connection still works, only without streaming.
                Log.E(LOG_TAG, "Stream listener not started.", e);
                StreamSocket.Close();
                return;
            }
            // The socket itself is passed as the async state, which the callback compares with the
            // current StreamSocket to ignore completions from a socket that was replaced.
            StreamSocket.BeginReceiveMessageFrom(StreamBuffer, 0, ZALLETO_Stream_Size, SocketFlags.None, ref StreamEndPoint, new AsyncCallback(StreamingDataCallback), StreamSocket);
            // Only set after the bind and first receive succeed; StopStreamListener and the
            // callback both test this flag.
            allowStream = true;
        }

        /// <summary>
        /// Tears down the stream socket. It does nothing unless a listener was started, so calling
        /// it twice or after a failed start is harmless.
        /// </summary>
        internal void StopStreamListener()
        {
            if (allowStream)
            {
                // The flag is cleared before the socket is closed, so a callback that runs
                // afterwards returns at its first check instead of re-arming a receive on the
                // closed socket.
                allowStream = false;
                if (Util.IsMonoCLR)
                    return;
                if (UseMulticastForStreaming)
                {
                    IPAddress multicastAddress = IPAddress.Parse(ZALLETO_Multicast_Address);
                    // Leaves the same multicast group that StartStreamListener joined, before the
                    // socket is closed.
                    StreamSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(multicastAddress));
                }
                // The datagram socket is only bound, and Shutdown throws on a socket never connected.
                if (StreamSocket.Connected)
                    StreamSocket.Shutdown(SocketShutdown.Both);
                StreamSocket.Close();
                // Dropping the buffer means a new listener must be started through
                // StartStreamListener, which allocates it again.
                StreamBuffer = null;
            }
        }

        // Synchronized like Close, so the listener cannot be stopped halfway through a packet; a
        // receive left pending on a socket that was stopped since is not ended.
        [MethodImpl(MethodImplOptions.Synchronized)]
        void StreamingDataCallback(IAsyncResult ar)
        {
            // Because allowStream is cleared inside the synchronized Close path, this check sees a
            // consistent value for the whole packet.
            if (!allowStream || ar.AsyncState != StreamSocket)
                return;

            SocketFlags socketFlags = SocketFlags.None;
            IPPacketInformation ipPacketInfo = new IPPacketInformation();
            int received;
            try
            {
                // Besides the byte count, this writes the sender into StreamEndPoint, which the
                // address filter below reads.
                received = StreamSocket.EndReceiveMessageFrom(ar, ref socketFlags, ref StreamEndPoint, out ipPacketInfo);
            }
            catch (SocketException)
            {
                // A failed receive loses that datagram only; listening goes on below.
                received = 0;
            }
            // A datagram shorter than the marshalled header cannot be parsed, so it is skipped and
            // only the receive is re-armed.
            if (received > 0 && received >= ZALLETO_StreamHeader_Size)
            {
                // The buffer is pinned just long enough for PtrToStructure to copy the header out;
                // after Free the structure is an independent copy.
                GCHandle pinnedPacket = GCHandle.Alloc(StreamBuffer, GCHandleType.Pinned);
                STREAMDATA_HEADER packet = (STREAMDATA_HEADER)Marshal.PtrToStructure(pinnedPacket.AddrOfPinnedObject(), typeof(STREAMDATA_HEADER));
                pinnedPacket.Free();

                // IsConnected also needs dcinfo, which Open sets only after the dictionary and
                // info reads, so samples arriving during connection setup are dropped.
                // StreamPacketFits keeps ProcessStreamData from reading past the received bytes.
                if (IsConnected() && StreamPacketFits(packet, received))
                {
                    IPEndPoint e = (IPEndPoint)StreamEndPoint;
                    // Stream packets from any other host on the port are ignored.
                    if (e.Address.Equals(connectedAddress))
                    {
                        STREAMDATA sd = new STREAMDATA();
                        sd.NPoints = packet.NPoints;
                        sd.SequenceNumber = packet.Sequence;
                        sd.DroppedSequences = 0; //fill this parameter later in StreamDataBuffer.Add()
                        sd.ContainsData = true;
                        // A packet with zero points carries no samples and is passed on only as
                        // the end-of-stream marker.
                        sd.EndMarker = (packet.NPoints == 0);
                        ProcessStreamData(packet, ref sd);
                        // Packets are handed to the sequence buffer first; Pull returns whatever
                        // it is ready to release in order, which may be nothing, this packet, or
                        // several held packets.
                        streamDataBuffer.Add(packet.Sequence, sd);
                        List<STREAMDATA> sdl = streamDataBuffer.Pull();
                        if (sdl.Count > 0) //there should be triggered streams received from our connected device's GPIO triggers 
                                           //or it is an end stream marker (with NPoints = 0) or some lost packts just received
                        {
                            OnStreamDataReceived(sdl);
                        }
                    }
                }
            }

            // Re-arming happens on every path, including failed receives and rejected packets, so
            // one bad datagram does not stop the listener.
            if(allowStream)
                StreamSocket.BeginReceiveMessageFrom(StreamBuffer, 0, ZALLETO_Stream_Size, SocketFlags.None, ref StreamEndPoint, new AsyncCallback(StreamingDataCallback), StreamSocket);
        }

        /// <summary>
        /// Accepts a header only when its point count is between 0 and ZALLETO_Stream_Max_Points
        /// and the received length covers the header plus that many points of STREAM_SLOT_COUNT
        /// four-byte floats. For instance, with five slots, 65 points need 65 × 5 × 4 = 1300 bytes
        /// after the header, which is exactly the room ZALLETO_Stream_Size leaves. The count is
        /// widened to long so the multiplication cannot overflow.
        /// </summary>
        private bool StreamPacketFits(STREAMDATA_HEADER header, int received)
        {
            long nPoints = header.NPoints;
            return nPoints >= 0 && nPoints <= ZALLETO_Stream_Max_Points &&
                   ZALLETO_StreamHeader_Size + nPoints * STREAM_SLOT_COUNT * sizeof(float) <= received;
        }

        /// <summary>
        /// Copies the five index/axis pairs from the header into arrays and decodes the float
        /// samples that follow it into a slot-by-point array of doubles. It reads StreamBuffer
        /// directly, so it must run before the next receive overwrites the buffer.
        /// </summary>
        internal void ProcessStreamData(STREAMDATA_HEADER header, ref STREAMDATA sd)
        {
            sd.StreamIndex = new ushort[STREAM_SLOT_COUNT];
            sd.StreamAxis = new byte[STREAM_SLOT_COUNT];
            double[,] Data = new double[STREAM_SLOT_COUNT, header.NPoints];
            sd.StreamIndex[0] = header.StreamIndex0;
            sd.StreamAxis[0] = header.StreamAxis0;

            sd.StreamIndex[1] = header.StreamIndex1;
            sd.StreamAxis[1] = header.StreamAxis1;

            sd.StreamIndex[2] = header.StreamIndex2;
            sd.StreamAxis[2] = header.StreamAxis2;

            sd.StreamIndex[3] = header.StreamIndex3;
            sd.StreamAxis[3] = header.StreamAxis3;

            sd.StreamIndex[4] = header.StreamIndex4;
            sd.StreamAxis[4] = header.StreamAxis4;

            // Samples follow the header point by point: for each point, one float per slot. Two
            // points with five slots therefore read floats in the order slot 0..4 of point 0, then
            // slot 0..4 of point 1.
            int processed = ZALLETO_StreamHeader_Size;
            for (int i = 0; i < header.NPoints; i++)
            {
                for (int a = 0; a < STREAM_SLOT_COUNT; a++)
                {
                    Data[a, i] = BitConverter.ToSingle(StreamBuffer, processed);
                    processed += 4;
                }
            }
            sd.Data = Data;
        }

        internal void OnGlobalDictionaryChanged()
        {
            // The null-conditional call skips the raise when no handler is attached.
            GlobalDictionaryChanged?.Invoke(this);
        }
        #endregion

        // The maximum number of axes that an ZALLETO device can have.
        public const int MAX_AXES = 6;

        // Global variable argument types.
        private const byte ARG_INT32 = 0;
        private const byte ARG_INT64 = 1;
        private const byte ARG_FLOAT32 = 2;
        private const byte ARG_FLOAT64 = 3;

        private const long ECTR_RES = 1073741824L;
        private const long ECTR_RES_HALF = 536870911L;

        #region internals
        // Socket related.
        private const int ZALLETO_Port = 1001;
        /// <summary>
        /// UDP port where the device sends stream datagrams; the TCP command connection uses
        /// ZALLETO_Port.
        /// </summary>
        private const int ZALLETO_Stream_Port = 1002;
        /// <summary>
        /// UDP port on which GetPortNames binds to receive discovery replies.
        /// </summary>
        private const int ZALLETO_Discovery_Port = 1003;

        /// <summary>
        /// In milliseconds; copied into the Timeout properties by the constructor and applied to
        /// the command socket in Open.
        /// </summary>
        private const int DEFAULT_RECEIVE_BYTES_TIMEOUT = 2000;
        private const int DEFAULT_SEND_BYTES_TIMEOUT = 2000;

        Socket socket;
        /// <summary>
        /// Read only when Open creates the socket, so a change takes effect on the next connection.
        /// </summary>
        public int ReceiveBytesTimeout { get; set; }
        public int SendBytesTimeout { get; set; }
        /// <summary>
        /// When true, Open connects without starting the UDP stream listener.
        /// </summary>
        public bool SkipStream { get; set; }

        // Streaming.
        const int ZALLETO_Stream_Max_Points = 65;
        /// <summary>
        /// Set once in the constructor from the marshalled size of STREAMDATA_HEADER.
        /// </summary>
        int ZALLETO_StreamHeader_Size;
        /// <summary>
        /// Header size plus 1300 bytes of sample payload; used as both the buffer length and the
        /// maximum datagram read.
        /// </summary>
        int ZALLETO_Stream_Size;
        Socket StreamSocket;
        byte[] StreamBuffer;
        /// <summary>
        /// When false, the stream socket receives unicast datagrams only and neither joins nor
        /// leaves the multicast group.
        /// </summary>
        bool UseMulticastForStreaming = false;

        /// <summary>
        /// True only while a stream listener is running; guards both the callback and
        /// StopStreamListener.
        /// </summary>
        bool allowStream = false;

        /// <summary>
        /// The sequence number most recently put on the wire by NextSequenceValue.
        /// </summary>
        ushort lastSeq;
        /// <summary>
        /// The sequence number the next command will carry; it wraps to 0 after 0x1000.
        /// </summary>
        ushort nextSeq;

        /// <summary>
        /// Set from bit 6 of GIB in every reply; when a successful ping sees it set, a
        /// global-dictionary reread is queued.
        /// </summary>
        bool globalDictionaryHashChanged = false;

        /// <summary>
        /// Cached set of global-variable names, replaced wholesale by GlobalVarTable results rather
        /// than edited in place.
        /// </summary>
        SortedSet<string> globalDictionary = new SortedSet<string>();

        /// <summary>
        /// Reorders incoming stream packets by sequence number; it is reset each time
        /// StreamAccumulate starts a new stream.
        /// </summary>
        private StreamDataBuffer streamDataBuffer = new StreamDataBuffer();

        // Some local types.
        internal struct INFO
        {
            public string name;
            public string version;
            public string date;
            public string time;
            /// <summary>
            /// The two RFU bytes are read from the INFO reply only to keep the offsets aligned;
            /// features follows them.
            /// </summary>
            public byte RFU1;
            public byte RFU2;
            public uint features;
            public string fpga_version;
        }

        internal struct RSTATUS
        {
            /// <summary>
            /// Packed per-axis state, two bits per axis starting at the lowest bits; built
            /// big-endian from the first three header bytes and decoded by StatusUpdate.
            /// </summary>
            public uint AXSTAT;
            /// <summary>
            /// Bit flags; bit 6 (value 64) is read by StatusUpdate as a change in the device's
            /// global variables.
            /// </summary>
            public byte GIB;
            public byte RFU;
            /// <summary>
            /// Device error code for the request; many callers treat 1 as failure, and ReadFile
            /// treats it as file not found.
            /// </summary>
            public byte ERR;
        }

        // IP Address associated with the port name we are currently connected to (null if not connected).
        private IPAddress connectedAddress = null;

        /// <summary>
        /// Tag prefixed to every log line from this class.
        /// </summary>
        private static readonly string LOG_TAG = typeof(IP).Name;
        #endregion

        // Thread/tick safety.
        internal static object lockObject = new object();

        #region Structures, for initial synchronization
        /// <summary>
        /// The multicast group joined both for discovery in GetPortNames and, when multicast
        /// streaming is enabled, by the stream socket.
        /// </summary>
        private static readonly string ZALLETO_Multicast_Address = "230.230.230.230";
        /// <summary>
        /// Quiet period for discovery: GetPortNames stops once this much time passes without a new
        /// device entry.
        /// </summary>
        private static readonly TimeSpan DiscoveryTimeout = new TimeSpan(0, 0, 0, 0, 500);
        #endregion

        /// <summary>
        /// Statically configured devices merged into every GetPortNames result, so they appear even
        /// if they never answer discovery.
        /// </summary>
        public static IList<ConnectDeviceInfo> ConnectDeviceInfos { get; set; }

        #region ctor
        /// <summary>
        /// Only sets defaults and stream sizes; no socket is created until Open.
        /// </summary>
        public IP()
        {
            // Initialize socket timeout parameters.
            ReceiveBytesTimeout = IP.DEFAULT_RECEIVE_BYTES_TIMEOUT;
            SendBytesTimeout = IP.DEFAULT_SEND_BYTES_TIMEOUT;
            SkipStream = false;

            // The header size must match the device's packed header layout, since the callback
            // overlays STREAMDATA_HEADER directly on the received bytes.
            ZALLETO_StreamHeader_Size = Marshal.SizeOf(typeof(STREAMDATA_HEADER));
            ZALLETO_Stream_Size = ZALLETO_StreamHeader_Size + 1300;
            Log.D(LOG_TAG, string.Format(CultureInfo.InvariantCulture, "IP::Constructor()"));
        }

        /// <summary>
        /// Finalizer path; runs StopCommunications so an abandoned instance still releases its
        /// communication resources.
        /// </summary>
        ~IP()
        {
            StopCommunications();
            Log.D(LOG_TAG, string.Format(CultureInfo.InvariantCulture, "IP::Destructor()"));
        }
        #endregion

        #region Abstract thread impl

        /// <summary>
        /// Handles one queued work item on the worker thread. Ping and capture items may enqueue
        /// follow-up work, and a failed ping closes the connection and reports disconnection.
        /// </summary>
        protected override void ProcessWorkItem(QWI item)
        {
            if (item is QWI_PING)
            {
                STATUS status;
                // Any status other than ERROR counts as success; the status value is passed on
                // with the OK report.
                if ((status = SendPING()) != STATUS.ERROR)
                {
                    OnPingStatusUpdate(PINGSTATUS.OK, status);
                    // Check if anything changed in the remote device.
                    if (globalDictionaryHashChanged)
                    {
                        // The reread is queued rather than done inline, so the ping handler
                        // returns promptly.
                        workQueue.Enqueue(new QWI_READ_GD());
                    }
                }
                else
                {
                    // Fail. Back down and try to reconnect.
                    OnPingStatusUpdate(PINGSTATUS.FAILED, STATUS.UNKNOWN);
                    // Close raises its own DISCONNECTED connection change; the ping status update
                    // after it tells ping listeners as well.
                    Close();
                    OnPingStatusUpdate(PINGSTATUS.DISCONNECTED, STATUS.UNKNOWN);
                }
                return;
            }

            if (item is QWI_LOADFW)
            {
                string name = null; // Remote name of the file (in the remote file system)
                var f = item as QWI_LOADFW;
                // Maps the firmware type to the fixed remote file name that UploadFile writes; an
                // unknown type leaves name null and the item is dropped.
                switch (f.type)
                {
                    case FWTYPE.PRIMARY:
                        name = "MAPP.bin";
                        break;
                    case FWTYPE.PRIMARY_FPGA:
                        name = "MXIL.bit";
                        break;
                    case FWTYPE.SECONDARY:
                        name = "SAPP.bin";
                        break;
                    case FWTYPE.SECONDARY_FPGA:
                        name = "SXIL.bit";
                        break;
                }

                // Just in case...
                if (name == null)
                    return;

                // UploadFile returns true on failure, so the first branch reports ERRORLOADING;
                // progress from each sent chunk is reported as LOADING.
                if (UploadFile(name, f.bytes, delegate (int progress, int maximum)
                {
                    OnFirmwareStatus(FLASHSTATUS.LOADING, progress, maximum);
                })) OnFirmwareStatus(FLASHSTATUS.ERRORLOADING, 0, 1);
                else OnFirmwareStatus(FLASHSTATUS.VERIFIED, 0, 1);
            }
            else if (item is QWI_READ_GD)
            {
                // Replaces the cached set and notifies listeners, the same steps Open runs after
                // connecting.
                globalDictionary = GlobalVarTable();
                OnGlobalDictionaryChanged();
            }

            // A capture item is a small state machine driven by submode: -1 aborts, 0 starts the
            // capture, 1 polls until the device stops capturing, and 2 reads the data. Between
            // steps the same item object is re-enqueued with submode advanced, so its fields carry
            // over.
            if (item is QWI_CAPTURE)
            {
                var cap = item as QWI_CAPTURE;
                switch (cap.submode)
                {
                    // CaptureStatus with argument 1 asks the device to abort; its reply is not
                    // checked and ABORTED is reported regardless.
                    case -1:
                        // Abort request.
                        this.CaptureStatus(1); // attempt to abort it
                        OnCaptureProgress(CAPTURESTATUS.ABORTED, 0, 1);
                        break;
                    case 0:
                        // Start capture.
                        if (this.Capture(cap))
                        {
                            // An informatory capture ends once the device has accepted the
                            // instruction; no polling or data read follows.
                            if (cap.informatory)
                                return;
                            OnCaptureProgress(CAPTURESTATUS.CAPTURING, 0, 1);
                            // Advances to polling and requeues the item, so polling happens on
                            // later passes of the work queue.
                            cap.submode++;
                            workQueue.Enqueue(item);
                        }
                        else OnCaptureProgress(CAPTURESTATUS.FAILED, 0, 1);
                        break;
                    case 1:
                        // Standing by.
                        CAPINFO? poll = CaptureStatus(0);
                        if (!poll.HasValue)
                        {
                            // The capture has failed.
                            OnCaptureProgress(CAPTURESTATUS.FAILED, 0, 1);
                            break;
                        }
                        if (poll.Value.Capturing)
                        {
                            // WAITING is reported while a trigger is set up: a positive trigger
                            // mode with a trigger variable other than "NONE", or trigger mode 7
                            // whatever the variable. Otherwise the device is assumed to be
                            // sampling already.
                            if (cap.trigmode > 0 && (cap.trig != "NONE" || cap.trigmode == 7))
                            {
                                OnCaptureProgress(CAPTURESTATUS.WAITING, 0, 1);
                            }
                            else
                            {
                                OnCaptureProgress(CAPTURESTATUS.CAPTURING, 0, 1);
                            }
                            workQueue.Enqueue(item);
                        }
                        else
                        {
                            OnCaptureProgress(CAPTURESTATUS.LOADING, 0, 1);
                            cap.submode++;
                            workQueue.Enqueue(item);
                        }

                        break;
                    case 2:
                        // Capture complete. Read into buffer.
                        CAPDATA? buffer = CaptureData(cap);
                        if (!buffer.HasValue)
                        {
                            OnCaptureProgress(CAPTURESTATUS.FAILED, 0, 1);
                            break;
                        }
                        OnCaptureComplete(buffer.Value);
                        break;
                }
            }
        }
        #endregion

        #region Implementation of IALLNET interface

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool IsConnected()
        {
            // Both the socket and the device info are required, so the connection counts as up
            // only after Open has finished its dictionary and info reads.
            return socket != null && dcinfo != null;
        }

        /// <summary>
        /// Connects to one device. Any existing connection is closed first, then the TCP socket is
        /// opened, the dictionary and INFO are read, dcinfo is built, the global-variable names are
        /// fetched, CONNECTED is reported and the stream listener may start. Each failure closes
        /// the socket, reports FAILED and returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Open(string address)
        {
            // Close any previous connection.
            if (socket != null)
                Close();

            OnConnectionChanged(CONNECTSTATUS.CONNECTING, 0, 100);
            Log.D(LOG_TAG, "Opening: " + address);
            // The full, untrimmed address string is kept as the port name used in logs and by the
            // base class.
            this.port = address;

            // Trim device information field which is located at begining of the address.
            if (address.Contains("}"))
                address = address.Substring(address.IndexOf("}") + 2);

            // Trim axis information field which might be located after the address.
            if (address.Contains("["))
                address = address.Substring(0, address.IndexOf("[") - 1);

            // Get the socket open.
            try
            {
                // By now the address has lost its "{id} " prefix from discovery (the +2 skips the
                // brace and the space) and any trailing " [..]" axis field (the -1 drops the space
                // before the bracket). Parse throws on anything that is still not an IP address,
                // which the catch turns into a failed open.
                connectedAddress = IPAddress.Parse(address);
                IPEndPoint dest = new IPEndPoint(connectedAddress, ZALLETO_Port);
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                Log.D(LOG_TAG, string.Format(CultureInfo.InvariantCulture, "Open: socket: {0}", socket == null ? "null" : "ok"));
                // Timeouts are set before Connect so the blocking sends and receives of every
                // later command are bounded; a timeout surfaces as an exception in RawGetBytes or
                // RawPutBytesWithProgress, which closes the connection.
                socket.ReceiveTimeout = ReceiveBytesTimeout;
                socket.SendTimeout = SendBytesTimeout;
                socket.Blocking = true;
                socket.Connect(dest);
            }
            catch (Exception)
            {
                // Backdown.
                Close();
                OnConnectionChanged(CONNECTSTATUS.FAILED, 0, 100);
                return false;
            }

            // Skipping the read leaves an empty dictionary, so parameter lookups by name find
            // nothing until the dictionary is filled some other way.
            if (SkipDictionaryRead)
            {
                dictionary.Clear();
                pnames.Clear();
                pvalues.Clear();
            }
            else
            {
                // Read Dictionary.
                if (ReadDictionaryAllAtOnce())
                {
                    // ReadDictionaryAllAtOnce returns true on failure.
                    Close();
                    OnConnectionChanged(CONNECTSTATUS.FAILED, 0, 100);
                    dcinfo = null;
                    return false;
                }
            }

            // Runs on both branches, so derived state is rebuilt even from an empty dictionary.
            ProcessDictionary();
            Log.D(LOG_TAG, "ProcessDictionary() complete");

            // Process Info.
            INFO? info = Info();
            // INFO is required; without it dcinfo cannot be built and IsConnected would stay
            // false.
            if (info == null)
            {
                Close();
                OnConnectionChanged(CONNECTSTATUS.FAILED, 0, 100);
                return false;
            }


            // Most capability flags are fixed here; only the name, build string, RTC flag (feature
            // bit 6), capture type (chosen by the name "SXC7") and FPGA version come from the INFO
            // reply.
            dcinfo = new DCINFO
            {
                StructVersion = 1,
                Name = info.Value.name,
                BuildVersion = info.Value.version + "  " + info.Value.date + "  " + info.Value.time,
                NInputs = 0,
                NOutputs = 0,
                HasCapture = true,
                AltILOOP = false,
                AltIO = true,
                ALTFWUpdate = false,
                HasUPOB = false,
                HasPPC = true,
                HasRTC = (info.Value.features & (1 << 6)) != 0,
                CapType = string.CompareOrdinal(info.Value.name, "SXC7") == 0 ? CAPTYPE.C250x10000 : CAPTYPE.C500x10000,
                FPGA_DT = info.Value.fpga_version,
                ConfigCapable = true,
            };

            // Feature bit 15 marks a controller, which changes the PING result and enables the
            // slave listings and the fault history.
            isController = (info.Value.features & (1 << 15)) != 0;

            // Fetching the global-variable names needs the open socket, so it comes after the info
            // read and before CONNECTED is reported.
            globalDictionary = GlobalVarTable();
            OnGlobalDictionaryChanged();

            // The stream listener is started after CONNECTED, so stream packets are accepted only
            // once dcinfo is set.
            OnConnectionChanged(CONNECTSTATUS.CONNECTED, 100, 100);

            //--- Start binary stream listener
            if (!SkipStream)
                StartStreamListener();

            return true;
        }

        #region Dictionary
        /// <summary>
        /// Reads the dictionary one DICT request per entry. Each reply holds one entry whose
        /// trailing text is the rest of the payload, not length-prefixed as in
        /// ReadDictionaryAllAtOnce. A reply with a nonzero ERR makes the collected entries the
        /// dictionary and returns false; a failed read returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool ReadDictionary()
        {
            RSTATUS? status;
            byte[] response = new byte[2];

            // This function returns 'false' on success.
            SerializableDictionary<string, PARAM> newDictionary = new SerializableDictionary<string, PARAM>();
            // The estimate only scales the progress percentage and is raised as soon as a larger
            // index is read.
            int maxIndex = 4088; // Initial estimate of the highest index, refined below.

            // Clear the old stuff and start afresh.
            dictionary.Clear();

            // Read the first dictionary entry.
            SendCommand("DICT", BitConverter.GetBytes(0xffff));
            // The reply to the 0xffff probe is used only for its ERR byte; for example ERR 5 gives
            // an estimate of 5 × 16 + 8 = 88 entries.
            GetResponse(out status);
            if (status != null)
                maxIndex = status.Value.ERR * 16 + 8;

            // Each index is sent as a two-byte little-endian request payload.
            for (ushort index = 0; index < 0xffff; index++)
            {
                response = BitConverter.GetBytes(index);
                SendCommand("DICT", response);
                byte[] bytes = GetResponse(out status);
                // A nonzero ERR ends the walk.
                if (status != null && status.Value.ERR > 0)
                {
                    // Fail!
                    dictionary = newDictionary;
                    OnConnectionChanged(CONNECTSTATUS.DICTIONARYREAD, 100, 100);
                    return false;
                }
                // A null reply means the connection read failed; RawGetBytes has already closed
                // the socket.
                if (bytes == null)
                {
                    // End of the dictionary.
                    return true;
                }
                if (index > maxIndex)
                    maxIndex = index;
                // Progress is capped at 100 only once index reaches maxIndex, since maxIndex
                // follows the highest index seen.
                OnConnectionChanged(CONNECTSTATUS.DICTIONARYREAD, 100 * index / maxIndex, 100);

                PARAM pd = new PARAM();
                pd.DriveOrController = this;

                int i = 0;
                // String entry layout: type byte 1, local index, PType, AltType, Category,
                // four-byte PFlags, width byte, then "name\0space-separated enum values".
                if (bytes[i++] == 1) // String
                {
                    pd.Index = index;
                    byte localIndex = bytes[i++]; // Local index; 255 if none.
                    pd.PType = (PTYPE)bytes[i++];
                    pd.AltType = (ALTTYPE)bytes[i++];
                    pd.Category = (CATEGORY)bytes[i++];
                    pd.PFlags = (PFLAGS)BitConverter.ToInt32(bytes, i);
                    i += 4;
                    pd.WidthInBytes = bytes[i++];
                    string[] Ss = Encoding.ASCII.GetString(bytes, i, bytes.Length - i).Split(new char[] { '\0' });
                    // A local index other than 255 is appended as "@" and a digit, so the same
                    // name on axis 2 becomes "NAME@2"; names from ValuesFor and GetFaults use this
                    // form.
                    pd.Name = Ss[0]; // Add local index into the name if non-zero (local index is absent for the global axis).
                    pd.EValues = Ss[1].Split(new char[] { ' ' });
                    if (localIndex != 0xff)
                        pd.Name += "@" + Convert.ToChar(localIndex + '0');
                    // Weed out "SECURE" parameter which is supposed to be used only internally.
                    if (pd.Name != "SECURE")
                        newDictionary[pd.Name] = pd;
                }
                else
                {
                    // Numeric entry layout: type byte, local index, PType, Category, four-byte
                    // PFlags, three eight-byte doubles (min, max, scale), width byte, then
                    // "name\0format text" for Util.ConvertToFormat.
                    pd.Index = index;
                    byte localIndex = bytes[i++]; // Local index; 255 if none
                    pd.PType = (PTYPE)bytes[i++];
                    pd.Category = (CATEGORY)bytes[i++];
                    pd.PFlags = (PFLAGS)BitConverter.ToInt32(bytes, i);
                    i += 4;
                    pd.MinValue = BitConverter.ToDouble(bytes, i);
                    i += 8;
                    pd.MaxValue = BitConverter.ToDouble(bytes, i);
                    i += 8;
                    pd.Scale = BitConverter.ToDouble(bytes, i);
                    i += 8;
                    pd.WidthInBytes = bytes[i++];
                    string[] Ss = Encoding.ASCII.GetString(bytes, i, bytes.Length - i).Split(new char[] { '\0' });
                    pd.Name = Ss[0]; // Add local index into the Name if non-zero (local index is absent for the global axis)
                    if (localIndex != 0xff)
                        pd.Name += "@" + Convert.ToChar(localIndex + '0');
                    pd.Format = Util.ConvertToFormat(pd.PFlags, Ss[1]);
                    newDictionary[pd.Name] = pd;
                }
            }
            return false; // Success.
        }

        /// <summary>
        /// Reads the whole dictionary in a single DCTA reply. It returns true on failure, false on
        /// success. The old dictionary is cleared first and replaced only after every entry parses,
        /// so a failed read leaves it empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool ReadDictionaryAllAtOnce()
        {
            RSTATUS? status;

            // Clear the old stuff and start afresh.
            dictionary.Clear();

            // A null payload sends a zero length field and no body.
            SendCommand("DCTA", null);
            byte[] response = GetResponse(out status);
            if (status == null)
                return true;
            if (response == null)
                return true;
            if (response.Length < 2)
                return true;

            // The reply starts with a two-byte entry count, followed by that many packed entries.
            ushort nrOfEntries = BitConverter.ToUInt16(response, 0);
            int ptr = 0 + 2;
            SerializableDictionary<string, PARAM> newDictionary = new SerializableDictionary<string, PARAM>();
            for (ushort index = 0; index < nrOfEntries; index++)
            {
                // Stops with failure if the count claims more entries than the reply holds.
                if (ptr >= response.Length)
                    return true;
                // With a count of zero the loop body never runs, so this division cannot see a
                // zero divisor.
                OnConnectionChanged(CONNECTSTATUS.DICTIONARYREAD, 100 * index / nrOfEntries, 100);
                PARAM pd = new PARAM();
                pd.DriveOrController = this;

                // Same fields as the per-entry string layout, except that a two-byte length
                // precedes the text so the next entry can be found.
                if (response[ptr++] == 1) // string
                {
                    pd.Index = index;
                    byte localIndex = response[ptr++]; // local index; 255 if none
                    pd.PType = (PTYPE)response[ptr++];
                    pd.AltType = (ALTTYPE)response[ptr++];
                    pd.Category = (CATEGORY)response[ptr++];
                    pd.PFlags = (PFLAGS)BitConverter.ToInt32(response, ptr);
                    ptr += 4;
                    pd.WidthInBytes = response[ptr++];
                    // The length covers "name\0enum values"; ptr is moved past it once the entry
                    // is stored.
                    ushort len = BitConverter.ToUInt16(response, ptr);
                    ptr += 2;
                    string[] Ss = Encoding.ASCII.GetString(response, ptr, len).Split(new char[] { '\0' });
                    pd.Name = Ss[0]; // Add local index into the name if non-zero (local index is absent for the global axis)
                    pd.EValues = Ss[1].Split(new char[] { ' ' });
                    if (localIndex != 0xff)
                        pd.Name += "@" + Convert.ToChar(localIndex + '0');
                    // Weed out "SECURE" parameter which is supposed to be used only internally.
                    if (pd.Name != "SECURE")
                        newDictionary[pd.Name] = pd;
                    // The pointer advances even for the skipped SECURE entry, so following entries
                    // stay aligned.
                    ptr += len;
                }
                else // numeric
                {
                    // Same fields as the per-entry numeric layout, with a two-byte text length
                    // before "name\0format".
                    pd.Index = index;
                    byte localIndex = response[ptr++]; // local index; 255 if none
                    pd.PType = (PTYPE)response[ptr++];
                    pd.Category = (CATEGORY)response[ptr++];
                    pd.PFlags = (PFLAGS)BitConverter.ToInt32(response, ptr);
                    ptr += 4;
                    pd.MinValue = BitConverter.ToDouble(response, ptr);
                    ptr += 8;
                    pd.MaxValue = BitConverter.ToDouble(response, ptr);
                    ptr += 8;
                    pd.Scale = BitConverter.ToDouble(response, ptr);
                    ptr += 8;
                    pd.WidthInBytes = response[ptr++];
                    ushort len = BitConverter.ToUInt16(response, ptr);
                    ptr += 2;
                    string[] Ss = Encoding.ASCII.GetString(response, ptr, len).Split(new char[] { '\0' });
                    pd.Name = Ss[0]; // Add local index into the name if non-zero (local index is absent for the global axis)
                    if (localIndex != 0xff)
                        pd.Name += "@" + Convert.ToChar(localIndex + '0');
                    // The format text after the name's NUL is turned into a display format
                    // together with the flags.
                    pd.Format = Util.ConvertToFormat(pd.PFlags, Ss[1]);

                    newDictionary[pd.Name] = pd;
                    ptr += len;
                }
            }
            // Index fields hold the entry's position in this reply, and ValuesFor and
            // ChangeParameters send that position back as the parameter id.
            dictionary = newDictionary;
            OnConnectionChanged(CONNECTSTATUS.DICTIONARYREAD, 100, 100);
            return false; // Success!
        }
        #endregion

        /// <summary>
        /// Shuts the connection down and resets all per-connection state. It only acts when a
        /// socket exists, so repeated calls are harmless; it is also reached from RawGetBytes and
        /// RawPutBytesWithProgress on socket errors, which works because the instance lock is
        /// re-entrant on the same thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Close()
        {
            if (socket != null)
            {
                // The stream listener is stopped first so no datagram is processed against the
                // state cleared below.
                Log.D(LOG_TAG, "Closing: " + port);

                // Close stream service.
                StopStreamListener();

                // Close the socket.
                try
                {
                    // Errors from Shutdown and Close are swallowed because the socket may already
                    // be broken when Close is reached from an I/O failure.
                    socket.Shutdown(SocketShutdown.Both);
                    Log.D(LOG_TAG, "Socket shutdown");
                }
                catch (Exception) { }
                try
                {
                    socket.Close();
                    Log.D(LOG_TAG, "Socket close");
                }
                catch (Exception) { }

                // Clean up associated resources.
                dictionary.Clear();
                // Parameter names and values are cleared together with the dictionary, so nothing
                // from the old device survives.
                pnames.Clear();
                pvalues.Clear();
                dcinfo = null;
                // axisStatus is also written by StatusUpdate under its own lock, so it is cleared
                // under the same lock.
                lock (axisStatus)
                {
                    axisStatus.Clear();
                }

                // Listeners learn the dictionary is now empty before the socket is nulled.
                OnDictionaryChanged();

                // Nulling the socket is what makes IsConnected false and later raw reads and
                // writes fail fast.
                socket = null;
                connectedAddress = null;

                OnConnectionChanged(CONNECTSTATUS.DISCONNECTED, 0, 100);
            }
        }

        #region HACK: Write custom GetPortNames() which blocks for 500 ms, until we find a DISCOVERY_PORT to use
        /// <summary>
        /// Collects device addresses for a connection list. It joins the multicast group on every
        /// IPv4 address of each interface that is up and multicast-capable, binds the discovery
        /// port, and gathers replies until DiscoveryTimeout passes with no new entry. Each entry is
        /// an address, optionally prefixed "{id} ", which is the form Open strips. A setup failure
        /// returns an empty array.
        /// </summary>
        internal static string[] GetPortNames()
        {
            lock (lockObject)
            {
                UdpClient client = null;
                try
                {
                    List<string> list = new List<string>();
                    client = new UdpClient();
                    // Address sharing, broadcast and a TTL of 4 are set before any group join or
                    // bind.
                    client.ExclusiveAddressUse = false;
                    client.EnableBroadcast = true;
                    client.Ttl = 4;
                    IPAddress multicastIP = IPAddress.Parse(IP.ZALLETO_Multicast_Address);

                    // Joining per local address lets replies arrive on every suitable interface,
                    // not just the default one.
                    foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (n.OperationalStatus == OperationalStatus.Up && n.SupportsMulticast && n.Supports(NetworkInterfaceComponent.IPv4))
                        {
                            foreach (UnicastIPAddressInformation a in n.GetIPProperties().UnicastAddresses)
                            {
                                IPAddress ip = a.Address;
                                if (ip.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    client.JoinMulticastGroup(multicastIP, ip);
                                }
                            }
                        }
                    }

                    IPEndPoint ep = Util.IsMicrosoftCLR ? new IPEndPoint(IPAddress.Any, IP.ZALLETO_Discovery_Port) : new IPEndPoint(IPAddress.Any, IP.ZALLETO_Discovery_Port);

                    // ReceiveTimeout only bounds a Receive call; the loop normally reaches Receive
                    // only when data is already available.
                    client.Client.Bind(ep);
                    client.Client.ReceiveTimeout = 150;
                    DateTime lastUpdate = DateTime.Now;
                    // lastUpdate is moved forward each time a new entry is added, so discovery
                    // runs 500 ms past the last new device. With no devices and no configured
                    // entries it ends after about 500 ms.
                    while (DateTime.Now - lastUpdate < IP.DiscoveryTimeout)
                    {
                        try
                        {
                            //check the passed in list was is different in some way to the internal one
                            DateTime now = DateTime.Now;
                            // The static list is copied to a local once per pass so a concurrent
                            // replacement does not change it mid-loop.
                            var deviceInfos = ConnectDeviceInfos;
                            if (deviceInfos != null)
                            {
                                foreach (ConnectDeviceInfo connectDeviceInfo in deviceInfos)
                                {
                                    // A configured device is skipped if any existing entry already
                                    // contains its address text, which covers entries that carry a
                                    // "{id} " prefix.
                                    if (!list.Exists(deviceInfo => deviceInfo.Contains(connectDeviceInfo.IpAddress.ToString())))
                                    {
                                        list.Add(connectDeviceInfo.ToString());
                                        lastUpdate = now;
                                    }
                                }
                            }

                            // Below two available bytes nothing is read and the loop sleeps, which
                            // avoids blocking in Receive.
                            if (client.Available >= 2)
                            {
                                //simplifed to ensure we get address from everyone
                                IPEndPoint remote_endpoint = new IPEndPoint(IPAddress.Any, IP.ZALLETO_Discovery_Port);
                                byte[] received = client.Receive(ref remote_endpoint);
                                string result = remote_endpoint.Address.ToString();

                                // Trailing NULs are trimmed from the reply before it is used as a
                                // device id.
                                string local_device_id = Encoding.ASCII.GetString(received).Trim('\0');
                                // Only a reply of exactly 32 bytes with a non-empty id gets the
                                // "{id} " prefix; any other reply yields the bare sender address.
                                if (received.Length == 32 && local_device_id.Length > 0)
                                {
                                    result = "{" + local_device_id + "} " + result;
                                }

                                // Duplicate replies from the same device leave the list unchanged
                                // and do not extend the timeout.
                                if (!list.Contains(result))
                                {
                                    list.Add(result);
                                    lastUpdate = DateTime.Now;
                                }
                            }
                            else
                            {
                                // Short sleeps keep the loop from spinning while waiting for
                                // replies.
                                Thread.Sleep(50);
                            }
                        }
                        catch (Exception exception)
                        {
                            // Errors inside one pass are logged and the loop continues until the
                            // quiet period ends.
                            Log.E(LOG_TAG, "GetPortNames() exception.", exception);
                        }
                    }
                    client.Close();
                    return list.ToArray();
                }
                catch (Exception e)
                {
                    Log.E(LOG_TAG, "GetPortNames exception.", e);
                    client?.Close();
                    return new string[0];
                }
            }
        }
        #endregion

        /// <summary>
        /// Sends a PING with an empty payload. The reply's status header refreshes axis status
        /// through GetResponseTuple; a failed send or read clears the axis table and returns ERROR.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override STATUS SendPING()
        {
            RSTATUS? status = null;
            // The payload is an empty array rather than null; both send a zero length field.
            if (SendCommand("PING", new byte[0]))
            {
                if (GetResponse(out status) == null)
                {
                    lock (axisStatus)
                    {
                        axisStatus.Clear();
                    }
                    return STATUS.ERROR;
                }
            }
            else
            {
                lock (axisStatus)
                {
                    axisStatus.Clear();
                }
                return STATUS.ERROR;
            }

            // MULTIAXIS for a controller, UNKNOWN otherwise; ProcessWorkItem treats anything but
            // ERROR as success.
            return !isController ? STATUS.UNKNOWN : STATUS.MULTIAXIS;
        }

        /// <summary>
        /// Returns the first non-empty text line of the GETN reply, or an empty string on any
        /// failure or empty reply.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetName()
        {
            if (SendCommand("GETN", null))
            {
                byte[] response = GetResponse();
                if (response == null)
                    return string.Empty;
                string[] Ss = Encoding.ASCII.GetString(response).Split(new string[] { "\0", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (Ss.Length < 1)
                    return string.Empty;
                else
                    return Ss[0];
            }
            else return string.Empty;
        }

        /// <summary>
        /// Parses the INFO reply: four NUL-terminated strings (name, version, date, time), two
        /// reserved bytes, a four-byte feature mask, then an optional NUL-terminated FPGA version.
        /// Returns null if the command fails, the read fails, or fewer than four strings are
        /// present.
        /// </summary>
        INFO? Info()
        {
            if (SendCommand("INFO", null))
            {
                byte[] response = GetResponse();
                if (response == null)
                    return null;
                INFO info = new INFO();
                string[] Ss = Encoding.ASCII.GetString(response).Split(new char[] { '\0' });
                if (Ss.Length < 4)
                    return null;
                info.name = Ss[0];
                info.version = Ss[1];
                info.date = Ss[2];
                info.time = Ss[3];
                // The offset skips the four strings and their terminators; with strings of lengths
                // 4, 3, 6 and 5 the reserved bytes start at 4+1+3+1+6+1+5+1 = 22.
                int ptr = Ss[0].Length + 1 + Ss[1].Length + 1 + Ss[2].Length + 1 + Ss[3].Length + 1;
                info.RFU1 = response[ptr++];
                info.RFU2 = response[ptr++];
                // Feature bits are tested in Open: bit 6 for the RTC and bit 15 for the
                // controller.
                info.features = (uint)BitConverter.ToInt32(response, ptr);
                ptr += 4;
                info.fpga_version = String.Empty;
                // A reply that ends after the feature mask gives an empty FPGA version.
                if (ptr >= response.Length)
                    return info;
                Ss = Encoding.ASCII.GetString(response, ptr, response.Length - ptr).Split(new char[] { '\0' });
                if (Ss.Length < 1)
                    return info;
                info.fpga_version = Ss[0];
                return info;
            }
            else return null;
        }

        /// <summary>
        /// Applies the status header from every reply. It records the global-variable change flag
        /// and rebuilds axisStatus from AXSTAT at two bits per axis for nAxis axes: 0 is disabled,
        /// 1 or 2 enabled, 3 faulted.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void StatusUpdate(RSTATUS status)
        {
            globalDictionaryHashChanged = (status.GIB & 64) > 0;

            uint stat = status.AXSTAT;
            lock (axisStatus)
            {
                axisStatus.Clear();
                // Example with three axes and AXSTAT 0x34 (binary 110100): the low pair 00 gives
                // axis 1 DISABLED, the next pair 01 gives axis 2 ENABLED, and the top pair 11
                // gives axis 3 FAULTED.
                for (int q = 0; q < nAxis; q++)
                {
                    STATUS _status = STATUS.UNKNOWN;
                    switch (stat & 3)
                    {
                        case 0:
                            _status = STATUS.DISABLED;
                            break;
                        case 1:
                        case 2:
                            _status = STATUS.ENABLED;
                            break;
                        case 3:
                            _status = STATUS.FAULTED;
                            break;
                    }
                    // Keys are 1-based axis numbers.
                    axisStatus[q + 1] = _status;
                    stat >>= 2;
                }
            }
        }

        /// <summary>
        /// Reads one parameter through ValuesFor; returns null on a failed read or when the name is
        /// not in the dictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override object ValueFor(string parameter)
        {
            object[] result = ValuesFor(new string[] { parameter });
            if (result == null)
                return null;
            if (result.Length != 1)
                return null;
            return result[0];
        }

        /// <summary>
        /// Reads several parameters with one GETV request. Known names contribute their two-byte
        /// index to the request; unknown names are not sent and leave null in their result slot.
        /// The reply has eight bytes per sent parameter in request order, decoded by type and
        /// scaled as value × scale + offset when the SCALE flag is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override object[] ValuesFor(string[] parameters)
        {
            object[] values = new object[parameters.Length];
            int[] index = new int[parameters.Length];
            List<byte> message = new List<byte>();
            PTYPE[] ptype = new PTYPE[parameters.Length];
            double[] scale = new double[parameters.Length];
            double[] offset = new double[parameters.Length];
            string[][] ev = new string[parameters.Length][];
            int[] width = new int[parameters.Length];

            int i = 0;
            foreach (var s in parameters)
            {
                // Lookups are upper-cased, so names are matched without regard to case as long as
                // the dictionary keys are upper case.
                string parameter = s.ToUpper();
                if (dictionary.ContainsKey(parameter))
                {
                    index[i] = dictionary[parameter].Index;
                    // The dictionary index is cast to ushort, matching the two-byte id the device
                    // expects.
                    message.AddRange(BitConverter.GetBytes((ushort)index[i]));
                    ptype[i] = dictionary[parameter].PType;
                    width[i] = dictionary[parameter].WidthInBytes;

                    // Default scaling is none.
                    scale[i] = 1.0;
                    offset[i] = 0.0;

                    ev[i] = dictionary[parameter].EValues;

                    // Without the SCALE flag, scale 1 and offset 0 leave raw values unchanged.
                    if ((dictionary[parameter].PFlags & PFLAGS.SCALE) == PFLAGS.SCALE)
                    {
                        scale[i] = dictionary[parameter].Scale;
                        offset[i] = dictionary[parameter].Offset;
                    }
                    i++;
                }
                else index[i++] = -1;
            }

            // Sent even when no names were found, in which case the payload is empty.
            SendCommand("GETV", message.ToArray());
            byte[] response = GetResponse();
            if (response == null)
                return null;

            // ptr moves only for parameters that were actually sent, which keeps unknown names
            // from shifting the reply alignment.
            int ptr = 0;
            for (int j = 0; j < parameters.Length; j++)
            {
                if (index[j] >= 0)
                {
                    // A reply with fewer entries than requested makes the whole call return null.
                    if (ptr >= response.Length)
                        return null;

                    // Every value occupies an eight-byte slot whatever its width; narrower types
                    // read only the low bytes.
                    byte[] data = new byte[8];
                    Array.Copy(response, ptr, data, 0, 8);
                    ptr += 8;

                    switch (ptype[j])
                    {
                        case PTYPE.STATUS:
                        case PTYPE.UINT8:
                            values[j] = data[0];
                            break;
                        case PTYPE.ENUM:
                            // For ENUM the first byte indexes the entry's value names, so raw 2
                            // yields the third name.
                            values[j] = ev[j][data[0]];
                            break;
                        case PTYPE.INT8:
                            values[j] = (sbyte)data[0];
                            break;
                        case PTYPE.INT16:
                            values[j] = BitConverter.ToInt16(data, 0);
                            break;
                        case PTYPE.INT32:
                            values[j] = BitConverter.ToInt32(data, 0);
                            break;
                        case PTYPE.INT64:
                            values[j] = BitConverter.ToInt64(data, 0);
                            break;
                        case PTYPE.UINT16:
                            values[j] = BitConverter.ToUInt16(data, 0);
                            break;
                        case PTYPE.UINT32:
                            values[j] = BitConverter.ToUInt32(data, 0);
                            break;
                        case PTYPE.UINT64:
                            values[j] = BitConverter.ToUInt64(data, 0);
                            break;
                        case PTYPE.FLOAT:
                            // Example: raw 100.0 with scale 0.5 and offset 10 gives 100 × 0.5 + 10
                            // = 60.
                            values[j] = BitConverter.ToSingle(data, 0) * scale[j] + offset[j];
                            break;
                        case PTYPE.DOUBLE:
                            // A DOUBLE of width 4 is sent as a float, so the slot is read as a
                            // single; width 8 reads a full double.
                            if (width[j] == 4)
                                values[j] = BitConverter.ToSingle(data, 0) * scale[j] + offset[j];
                            else
                                values[j] = BitConverter.ToDouble(data, 0) * scale[j] + offset[j];
                            break;
                        case PTYPE.SMALL:
                            values[j] = BitConverter.ToSingle(data, 0) * scale[j] + offset[j];
                            break;
                        case PTYPE.LARGE:
                            values[j] = BitConverter.ToSingle(data, 0) * scale[j] + offset[j];
                            break;
                        case PTYPE.INT16E: // enumeration
                            values[j] = BitConverter.ToInt16(data, 0);
                            break;
                        // An unhandled type still fills its slot with 0, so the reply position
                        // stays aligned.
                        default: values[j] = 0; break; // Error.
                    }
                }
                else continue; // Error.
            }
            return values;
        }

        /// <summary>
        /// Writes several parameters with one PUTV request. Each known name is encoded into an
        /// eight-byte slot after unscaling and range checking; out-of-range values are dropped
        /// (their index set to -1) unless NOMINMAX is set. The reply has one status byte per sent
        /// parameter; each 0 causes a re-read with ValueFor and a change notification. The result
        /// is true whenever a reply long enough arrives, even if some values were rejected.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool ChangeParameters(string[] parameters, object[] newValues)
        {
            int[] index = new int[parameters.Length];
            List<byte> check = new List<byte>();
            PTYPE[] ptype = new PTYPE[parameters.Length];
            double[] scale = new double[parameters.Length];
            double[] offset = new double[parameters.Length];
            string[][] ev = new string[parameters.Length][];
            byte[] status = new byte[parameters.Length];
            double[] minValue = new double[parameters.Length];
            double[] maxValue = new double[parameters.Length];

            int i = 0;
            foreach (string rs in parameters)
            {
                string parameter = rs.ToUpper();
                if (dictionary.ContainsKey(parameter))
                {
                    index[i] = dictionary[parameter].Index;

                    // A zeroed eight-byte slot means types narrower than eight bytes are sent
                    // zero-padded.
                    byte[] v = new byte[8];
                    Array.Clear(v, 0, 8);
                    bool tooBig = false;
                    ptype[i] = dictionary[parameter].PType;
                    int width = dictionary[parameter].WidthInBytes;
                    minValue[i] = dictionary[parameter].MinValue;
                    maxValue[i] = dictionary[parameter].MaxValue;
                    //Default scaling is none
                    scale[i] = 1.0;
                    offset[i] = 0.0;
                    ev[i] = dictionary[parameter].EValues;

                    if ((dictionary[parameter].PFlags & PFLAGS.SCALE) == PFLAGS.SCALE)
                    {
                        scale[i] = dictionary[parameter].Scale;
                        offset[i] = dictionary[parameter].Offset;
                    }


                    // The text form is used to spot a "0x" prefix, after which integer values are
                    // parsed as hexadecimal.
                    String strVal = newValues[i].ToString();
                    switch (ptype[i])
                    {
                        case PTYPE.STATUS:
                        case PTYPE.UINT8:
                            // Convert.ToByte throws for values outside 0..255; the min/max check
                            // then compares with the dictionary range.
                            v[0] = Convert.ToByte(newValues[i]);
                            tooBig = v[0] < minValue[i] || v[0] > maxValue[i];
                            break;
                        case PTYPE.ENUM:
                            // Loop through index and set the corresponding value.
                            int x = 0;
                            // List<string>.IndexOf will return -1 if there is no match.
                            x = new List<string>(ev[i]).IndexOf((newValues[i].ToString()));
                            // The value is matched by name against the enum list; the position
                            // found, for example 1 for the second name, is sent as a four-byte
                            // integer. An unmatched name counts as out of range.
                            if (x == -1)
                            {
                                tooBig = true;
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(x), 0, v, 0, 4);
                            }
                            break;
                        case PTYPE.INT8:
                            try
                            {
                                sbyte val;
                                if (strVal.ToLowerInvariant().Contains("0x"))
                                {
                                    val = Convert.ToSByte(strVal, 16);
                                }
                                else
                                {
                                    val = Convert.ToSByte(newValues[i]);
                                }


                                tooBig = val < minValue[i] || val > maxValue[i];
                                // Only the low byte of the 16-bit little-endian form is copied,
                                // which carries the sbyte value.
                                Array.Copy(BitConverter.GetBytes((short)val), 0, v, 0, 1);
                            }
                            catch (System.Exception ex)
                            {
                                throw ex;
                            }

                            break;
                        case PTYPE.INT16:
                            try
                            {
                                Int16 val;
                                if (strVal.ToLowerInvariant().Contains("0x"))
                                {
                                    val = Convert.ToInt16(strVal, 16);
                                }
                                else
                                {
                                    val = Convert.ToInt16(newValues[i]);
                                }
                                tooBig = val < minValue[i] || val > maxValue[i];
                                Array.Copy(BitConverter.GetBytes(val), 0, v, 0, 2);
                            }
                            catch (System.Exception ex)
                            {
                                throw ex;
                            }

                            break;
                        case PTYPE.INT32:
                            try
                            {
                                Int32 val;
                                if (strVal.ToLowerInvariant().Contains("0x"))
                                {
                                    val = Convert.ToInt32(strVal, 16);
                                }
                                else
                                {
                                    val = Convert.ToInt32(newValues[i]);
                                }

                                tooBig = val < minValue[i] || val > maxValue[i];
                                Array.Copy(BitConverter.GetBytes(val), 0, v, 0, 4);
                            }
                            catch (System.Exception ex)
                            {
                                throw ex;
                            }
                            break;
                        case PTYPE.INT64:
                            try
                            {
                                Int64 val;
                                if (strVal.ToLowerInvariant().Contains("0x"))
                                {
                                    val = Convert.ToInt64(strVal, 16);
                                }
                                else
                                {
                                    val = Convert.ToInt64(newValues[i]);
                                }

                                tooBig = val < minValue[i] || val > maxValue[i];
                                Array.Copy(BitConverter.GetBytes(val), 0, v, 0, 8);
                            }
                            catch (System.Exception ex)
                            {
                                throw ex;
                            }
                            break;
                        case PTYPE.UINT16:
                            try
                            {
                                UInt16 val;
                                if (strVal.ToLowerInvariant().Contains("0x"))
                                {
                                    val = Convert.ToUInt16(strVal, 16);
                                }
                                else
                                {
                                    val = Convert.ToUInt16(newValues[i]);
                                }

                                tooBig = val < minValue[i] || val > maxValue[i];
                                Array.Copy(BitConverter.GetBytes(val), 0, v, 0, 2);
                            }
                            catch (System.Exception ex)
                            {
                                throw ex;
                            }
                            break;
                        case PTYPE.UINT32:
                            try
                            {
                                UInt32 val;
                                if (strVal.ToLowerInvariant().Contains("0x"))
                                {
                                    val = Convert.ToUInt32(strVal, 16);
                                }
                                else
                                {
                                    val = Convert.ToUInt32(newValues[i]);
                                }

                                tooBig = val < minValue[i] || val > maxValue[i];
                                Array.Copy(BitConverter.GetBytes(val), 0, v, 0, 4);
                            }
                            catch (System.Exception ex)
                            {
                                throw ex;
                            }
                            break;
                        case PTYPE.UINT64:

                            try
                            {
                                UInt64 val;
                                if (strVal.ToLowerInvariant().Contains("0x"))
                                {
                                    val = Convert.ToUInt64(strVal, 16);
                                }
                                else
                                {
                                    val = Convert.ToUInt64(newValues[i]);
                                }

                                tooBig = val < minValue[i] || val > maxValue[i];
                                Array.Copy(BitConverter.GetBytes(val), 0, v, 0, 8);
                            }
                            catch (System.Exception ex)
                            {
                                throw ex;
                            }
                            break;
                        case PTYPE.FLOAT:
                        case PTYPE.SMALL:
                        case PTYPE.LARGE:
                            // The inverse of the ValuesFor scaling, so the range check works in
                            // raw units: setting 60 with offset 10 and scale 0.5 sends (60 − 10) /
                            // 0.5 = 100.
                            var p = (float)((Convert.ToDouble(newValues[i]) - offset[i]) / scale[i]);
                            tooBig = p < minValue[i] || p > maxValue[i];
                            Array.Copy(BitConverter.GetBytes(p), 0, v, 0, 4);
                            break;
                        case PTYPE.DOUBLE:
                            // Width decides between an eight-byte double and a four-byte float,
                            // mirroring the DOUBLE decode in ValuesFor.
                            if (width == 8)
                            {
                                var q = (Convert.ToDouble(newValues[i]) - offset[i]) / scale[i];
                                tooBig = q < minValue[i] || q > maxValue[i];
                                Array.Copy(BitConverter.GetBytes(q), 0, v, 0, 8);
                            }
                            else
                            {
                                var q = (float)((Convert.ToDouble(newValues[i]) - offset[i]) / scale[i]);
                                tooBig = q < minValue[i] || q > maxValue[i];
                                Array.Copy(BitConverter.GetBytes(q), 0, v, 0, 4);
                            }
                            break;
                        case PTYPE.INT16E: // enumeration
                            try
                            {
                                Int16 val;
                                if (strVal.ToLowerInvariant().Contains("0x"))
                                {
                                    val = Convert.ToInt16(strVal, 16);
                                }
                                else
                                {
                                    val = Convert.ToInt16(newValues[i]);
                                }

                                tooBig = Convert.ToBoolean(val & (1));
                                Array.Copy(BitConverter.GetBytes(val), 0, v, 0, 2);
                            }
                            catch (System.Exception ex)
                            {
                                throw ex;
                            }
                            break;
                    }
                    // Check the NOMINMAX flag, ignore any errors if it's set.
                    if ((dictionary[parameter].PFlags & PFLAGS.NOMINMAX) == PFLAGS.NOMINMAX)
                    {
                        tooBig = false;
                    }
                    // Only values that pass the check are appended, as a two-byte index followed
                    // by the eight-byte slot.
                    if (!tooBig)
                    {
                        check.AddRange(BitConverter.GetBytes((ushort)index[i]));
                        check.AddRange(v);
                    }
                    else index[i] = -1;
                    i++;
                }
                else index[i++] = -1;
            }

            // Sent even if every value was rejected, in which case the payload is empty.
            SendCommand("PUTV", check.ToArray());
            byte[] response = GetResponse();
            if (response == null)
                return false;

            int ptr = 0;
            // i counts parameters examined, and index[j] is -1 for any not sent, so status bytes
            // are consumed only for sent parameters in their order.
            for (int j = 0; j < i; j++)
            {
                if (index[j] != -1)
                {
                    if (ptr >= response.Length)
                        return false;
                    // Status 0 is taken as success; other codes leave the cached value untouched.
                    status[j] = response[ptr++];
                    if (status[j] == 0)
                    {
                        // The confirmed value is read back from the device rather than copied from
                        // the input, so the cache holds the value after device-side rounding or
                        // scaling.
                        ParameterValues[parameters[j]] = ValueFor(parameters[j]);
                        OnParameterChanged(parameters[j], ParameterValues[parameters[j]]);
                    }
                }
            }
            return true;
        }
        #endregion

        #region Implementation of IALLNET Interface (continued)
        /// <summary>
        /// Parses the FDIR reply "name,bytes,seconds;" repeated, with a trailing semicolon. Seconds
        /// are added to the epoch start in local time, and a record without a seconds field keeps
        /// that epoch start. For example "A.BIN,120,60;" gives one file of 120 bytes stamped 60
        /// seconds after the epoch start.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override FSDIR[] FSDirectory()
        {
            if (SendCommand("FDIR", new byte[0]))
            {
                byte[] response = GetResponse();
                if (response == null)
                    return new FSDIR[0];
                List<FSDIR> result = new List<FSDIR>();
                // A trailing semicolon leaves an empty last element, which the loop below skips.
                string[] Ss = Encoding.ASCII.GetString(response).Split(new char[] { ';' });
                if (Ss.Length == 0)
                    return new FSDIR[0];

                // Count is off by one due to trailing semicolon.
                for (int i = 0; i < Ss.Length - 1; i++)
                {
                    string[] Sx = Ss[i].Split(new char[] { ',' });
                    var dir = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
                    if (Sx.Length > 2)
                    {
                        dir = dir.AddSeconds(Convert.ToUInt32(Sx[2]));
                    }
                    var n = new FSDIR
                    {
                        FileName = Sx[0],
                        LengthInBytes = Convert.ToInt32(Sx[1]),
                        Stamp = dir
                    };
                    result.Add(n);
                }
                return result.ToArray();
            }
            else return new FSDIR[0];
        }

        /// <summary>
        /// Reads two four-byte integers from the FREE reply, free first then total, both in K;
        /// failures give zeros for both.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override FSUSE FSUsage()
        {
            FSUSE result = new FSUSE();

            if (SendCommand("FREE", new byte[0]))
            {
                byte[] response = GetResponse();
                if (response == null)
                {
                    result.TotalInK = result.FreeInK = 0;
                    return result;
                }

                int ptr = 0;
                result.FreeInK = BitConverter.ToInt32(response, ptr);
                ptr += 4;
                result.TotalInK = BitConverter.ToInt32(response, ptr);
                return result;
            }
            else
            {
                result.TotalInK = result.FreeInK = 0;
                return result;
            }
        }

        /// <summary>
        /// Downloads a file with DNLD and a NUL-terminated name. An empty array stands for both a
        /// missing file (ERR 1) and a failed read, so callers cannot tell them apart; FaultHistory
        /// treats empty as no history.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override byte[] ReadFile(string filename)
        {
            List<byte> check = new List<byte>();
            check.AddRange(Encoding.ASCII.GetBytes(filename + "\0"));
            SendCommand("DNLD", check.ToArray());

            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null)
            {
                // Error 1 is File not found.
                if (status.Value.ERR == 1)
                    return new byte[0];
                if (response == null)
                    return new byte[0];
                // Replies with ERR codes other than 1 are still returned as file content.
                return response;
            }
            else return new byte[0];
        }

        /// <summary>
        /// Inverts UploadFile, whose true means failure, so this returns true on success.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool WriteFile(byte[] data, string filename)
        {
            return !UploadFile(filename, data);
        }
        #endregion


        #region GlobalVariable
        /// <summary>
        /// Reads the global-variable names from a GLOB reply of NUL-separated names. The final
        /// byte, a trailing NUL, is dropped before splitting, and the sorted set removes
        /// duplicates, so "A\0B\0A\0" gives {A, B}. Errors and empty replies give an empty set.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal SortedSet<string> GlobalVarTable()
        {
            SortedSet<string> result = new SortedSet<string>();
            SendCommand("GLOB", new byte[0]);
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return result;
            if (response == null)
                return result;
            if (response.Length == 0)
                return result;
            string responseString = Encoding.ASCII.GetString(response, 0, response.Length - 1);// remove last Char.MinValue at a time
            string[] columns = responseString.Split(new char[] { '\0' }); //Content are separated by Char.MinValue
                                                                         //Add column to vars dictionary.
            result.UnionWith(columns);
            return result;
        }

        /// <summary>
        /// Returns the cached set from the last GlobalVarTable call without talking to the device;
        /// callers share the same set instance.
        /// </summary>
        public override SortedSet<string> GlobalDictionary()
        {
            return globalDictionary;
        }

        /// <summary>
        /// Reads one global variable with GGLB. The reply's first byte is a type tag (one of the
        /// ARG_ constants) and the value follows from byte 1. ERR 1 or a failed read returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override object GetGlobalVar(string varname)
        {
            varname = varname.ToUpper();
            List<byte> check = new List<byte>();
            // The name is sent upper-cased and without a NUL terminator; SetGlobalVar does add
            // one.
            check.AddRange(Encoding.ASCII.GetBytes(varname));
            SendCommand("GGLB", check.ToArray());
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return null;
            if (response == null)
                return null;

            int type = response[0];
            // An unknown type tag returns this placeholder object rather than null.
            object value = new object();

            switch (type) // Process according to type.
            {
                case ARG_INT32: // signed int
                    {
                        value = BitConverter.ToInt32(response, 1);
                        break;
                    }
                case ARG_INT64: // signed long long
                    {
                        value = BitConverter.ToInt64(response, 1);
                        break;
                    }
                case ARG_FLOAT32: // float
                    {
                        value = BitConverter.ToSingle(response, 1);
                        break;
                    }
                case ARG_FLOAT64:
                    {
                        // Need more logic here to distinguish float from double - which is, which?
                        if (response.Length - 1 == 4)
                            value = BitConverter.ToSingle(response, 1);
                        else
                            value = BitConverter.ToDouble(response, 1);
                        break;
                    }
            }
            return value;
        }

        /// <summary>
        /// Reads all global variables with GALL. The reply is a run of records, each a
        /// NUL-terminated name followed by a four-byte float; for example "X\0" plus four float
        /// bytes yields X. A record without a terminator makes the whole result null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override SortedDictionary<string, float> GetGlobalVars()
        {
            List<byte> check = new List<byte>();
            SendCommand("GALL", check.ToArray());
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return null;
            if (response == null)
                return null;
            SortedDictionary<string, float> vars = new SortedDictionary<string, float>();

            int position = 0;//chars are processed as bytes
            while (position < response.Length)
            {

                int foundPoint = Array.IndexOf(response, (byte)0, position);//find the delimiting null between the variable
                if (foundPoint >= 0)
                {
                    string varName = Encoding.ASCII.GetString(response, position, foundPoint - position);//read out variable name
                    position = foundPoint + 1;
                    float varValue = BitConverter.ToSingle(response, position);//variable is a float should be read as such
                    position += sizeof(float); //add the size of the float to move forward in the bytes
                    vars[varName] = varValue; //set the variable in the dictionary
                }
                else
                {
                    return null;
                }
            }
            return vars;
        }

        /// <summary>
        /// Writes one global variable with PGLB: NUL-terminated upper-case name, type tag, then the
        /// value bytes. It returns true on failure (ERR 1, or a value that cannot be converted),
        /// false otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool SetGlobalVar(string varname, object newvalue)
        {
            varname = varname.ToUpper();
            List<byte> check = new List<byte>();
            check.AddRange(Encoding.ASCII.GetBytes(varname + '\0'));
            if (newvalue is Int32)
            {
                check.Add(ARG_INT32);
                // casting to a 32 bit signed integer
                check.AddRange(BitConverter.GetBytes(Convert.ToInt32(newvalue)));
            }
            else if (newvalue is Int64)
            {
                check.Add(ARG_INT64);
                // casting to a 64 bit signed integer
                check.AddRange(BitConverter.GetBytes(Convert.ToInt64(newvalue)));
            }
            else if (newvalue is Single)
            {
                check.Add(ARG_FLOAT32);
                // casting to a 32 bit Float
                check.AddRange(BitConverter.GetBytes(Convert.ToSingle(newvalue)));
            }
            else if (newvalue is Double)
            {
                check.Add(ARG_FLOAT64);
                // casting to a 64 bit Double
                check.AddRange(BitConverter.GetBytes(Convert.ToDouble(newvalue)));
            }
            else // Handle strings as floats, alternatively we could just return -1.
            {
                // Any other type, including strings, goes through Convert.ToSingle, so a numeric
                // string is sent as a float and a value that will not convert returns true without
                // sending.
                try
                {
                    check.Add(ARG_FLOAT32);
                    // casting to a string as 32 bit Float
                    check.AddRange(BitConverter.GetBytes(Convert.ToSingle(newvalue)));
                }
                catch
                {
                    return true;
                }
            }
            SendCommand("PGLB", check.ToArray());
            RSTATUS? status;
            GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return true;

            return false;
        }
        #endregion

        #region POB
        /// <summary>
        /// Reads program status for one axis with SPOB. The reply starts with the position-loop
        /// state byte, followed by records of state byte, four-byte code offset, debug byte and a
        /// NUL-terminated name, repeated to the end. ERR 1 or a failed read returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override POBSTATUS? GetPOBStatus(byte axis)
        {
            if (axis < 0 || axis > MAX_AXES)
                return null;

            POBSTATUS result = new POBSTATUS();
            List<byte> check = new List<byte>();
            check.Add(axis);
            SendCommand("SPOB", check.ToArray());
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return null;
            if (response == null)
                return null;
            int position = 0;
            result.PositionLoopState = (PLSTATE)response[position++];
            List<POBSTATE> states = new List<POBSTATE>();
            while (position < response.Length)
            {
                POBSTATE r = new POBSTATE();
                r.State = (PSTATE)response[position++];
                r.CodeOffset = BitConverter.ToUInt32(response, position);
                position += 4;
                r.DebugMode = (response[position++] != 0);
                string[] Ss = Encoding.ASCII.GetString(response, position, response.Length - position).Split(new char[] { '\0' });
                // The offset skips the name and its terminator so the next record starts right
                // after it.
                position += Ss[0].Length + 1;
                r.Name = Ss[0];
                states.Add(r);
            }
            result.POBState = states;
            return result;
        }

        /// <summary>
        /// Sends a CPOB control request and returns true on failure. Every operation except STOPALL
        /// needs an axis from 0 to MAX_AXES and a program name, which is upper-cased; STOPALL sends
        /// only its operation byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool POBControl(POBOPERATION op, int axis = -1, string POBname = null)
        {
            if (op != POBOPERATION.STOPALL)
            {
                if (axis < 0 || axis > MAX_AXES)
                    return true;
                if (POBname == null)
                    return true;
                POBname = POBname.ToUpper();
            }

            if (!Enum.IsDefined(typeof(POBOPERATION), op))
                return true;
            List<byte> check = new List<byte>();
            if (op != POBOPERATION.STOPALL)
            {
                // The operation value and axis number share one byte by bitwise OR, so operation
                // codes must leave the low bits free for the axis; for example, if an operation
                // were 0x10, axis 3 would be sent as 0x13.
                byte order = (byte)((int)op | axis); // combine operation and the axis number
                check.Add(order);
                check.AddRange(Encoding.ASCII.GetBytes(POBname + "\0"));
            }
            else //stop all axis is a special case
            {
                check.Add((byte)op);
            }
            SendCommand("CPOB", check.ToArray());
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return true;
            if (response == null)
                return true;
            return false;
        }

        /// <summary>
        /// Sends PREP with an empty payload; returns true on failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool POBPrepare()
        {
            SendCommand("PREP", new byte[0]);
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return true;
            if (response == null)
                return true;
            return false;
        }

        /// <summary>
        /// FDEL with mode byte 0 deletes all programs; returns true on failure, unlike DeleteFile.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool DeleteAllPOBs()
        {
            List<byte> check = new List<byte>();
            check.Add(0);
            SendCommand("FDEL", check.ToArray());
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return true;
            if (response == null)
                return true;
            return false;
        }

        /// <summary>
        /// FDEL with mode byte 1 and a NUL-terminated name; returns true on success, the opposite
        /// convention from DeleteAllPOBs.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool DeleteFile(string filename)
        {
            List<byte> check = new List<byte>();
            check.Add(1);
            check.AddRange(Encoding.ASCII.GetBytes(filename + "\0"));
            SendCommand("FDEL", check.ToArray());
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return false;
            if (response == null)
                return false;
            return true;
        }

        /// <summary>
        /// FDEL with mode byte 2 and a NUL-terminated pattern; true on success, like DeleteFile.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool DeleteFilesByPattern(string pattern)
        {
            List<byte> check = new List<byte>();
            check.Add(2);
            check.AddRange(Encoding.ASCII.GetBytes(pattern + "\0"));
            SendCommand("FDEL", check.ToArray());
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return false;
            if (response == null)
                return false;
            return true;
        }

        /// <summary>
        /// Uploads with UPLD mode byte 2, then the NUL-terminated name, then the raw contents,
        /// reporting progress per sent chunk through handler. Returns true on failure; WriteFile
        /// and the firmware loader rely on this.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool UploadFile(string filename, byte[] contents, ByteTransferProgress handler = null)
        {
            List<byte> check = new List<byte>();
            check.Add(2);
            check.AddRange(Encoding.ASCII.GetBytes(filename + "\0"));
            check.AddRange(contents);
            SendCommandWithProgress("UPLD", check.ToArray(), handler);
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return true;
            if (response == null)
                return true;
            return false;
        }

        /// <summary>
        /// Uploads a program with UPLD mode 1 (store and load) or 0 (store only). The name must end
        /// in .POB, matched without regard to case, and is sent upper-cased. Returns true on
        /// failure, including a wrong extension.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool UploadPOBFile(string filename, byte[] contents, bool load)
        {
            string fn = filename.ToUpper();
            if (!fn.EndsWith(".POB"))
                return true;
            List<byte> check = new List<byte>();
            if (load)
                check.Add(1);
            else
                check.Add(0);
            check.AddRange(Encoding.ASCII.GetBytes(filename.ToUpper() + "\0"));
            check.AddRange(contents);
            SendCommand("UPLD", check.ToArray());
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return true;
            if (response == null)
                return true;
            return false;
        }

        /// <summary>
        /// Sends program bytes for immediate execution with UPLD mode 3: axis, 'F' or 'B' for
        /// foreground or background, a zero byte, then contents. An axis below 1 returns without
        /// sending.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool ExecuteOTFPOB(int axis, bool inForeground, byte[] contents)
        {
            if (axis < 1)
                return false;
            List<byte> check = new List<byte>();
            check.Add(3);
            check.Add((byte)axis);
            check.Add(inForeground ? (byte)'F' : (byte)'B');
            check.Add(0); // Reserved - needs to be 0
            check.AddRange(contents);
            SendCommand("UPLD", check.ToArray());
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 1)
                return true;
            if (response == null)
                return true;
            return false;
        }
        #endregion

        #region CAPTURE
        /// <summary>
        /// Sends the CAPI capture instruction. Exactly four variables are required. The payload is
        /// mode, interval, depth, pre-trigger depth, four variable codes, trigger variable code,
        /// trigger mode and the low and high trigger levels as floats. Returns true when any status
        /// header comes back, even one with an error code.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal bool Capture(QWI_CAPTURE cap)
        {
            if (cap.vars.Length != 4)
                return false;

            List<byte> check = new List<byte>();
            check.Add((byte)(cap.informatory ? 1 : 0)); // mode
            check.Add((byte)cap.interval); // interval
            check.AddRange(BitConverter.GetBytes(Convert.ToUInt16(cap.depth))); // depth
            check.AddRange(BitConverter.GetBytes(Convert.ToUInt16(cap.ptdepth))); // depth
            for (int i = 0; i < 4; i++)
                check.AddRange(BitConverter.GetBytes(IALLNET.ToCaptureVariable(cap.vars[i].ToUpper()))); // variables
            check.AddRange(BitConverter.GetBytes(IALLNET.ToCaptureVariable(cap.trig.ToUpper()))); // trigger
            check.AddRange(BitConverter.GetBytes(Convert.ToUInt16(cap.trigmode))); // trigger mode
            check.AddRange(BitConverter.GetBytes(Convert.ToSingle(cap.trig1))); // lo
            check.AddRange(BitConverter.GetBytes(Convert.ToSingle(cap.trig2))); // hi
            SendCommand("CAPI", check.ToArray()); // capture instruction
            RSTATUS? status;
            GetResponse(out status);
            if (status != null)
                return true;
            else return false;
        }

        /// <summary>
        /// Sends CAPS with 0 to poll or 1 to abort. The reply must be exactly one byte, where
        /// nonzero means still capturing; anything else returns null, which the work item treats as
        /// a failed capture.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal CAPINFO? CaptureStatus(byte abort)
        {
            List<byte> check = new List<byte>();
            check.Add(abort);
            SendCommand("CAPS", check.ToArray());
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null)
            {
                if (response == null)
                    return null;
                if (response.Length != 1)
                    return null;
                CAPINFO result = new CAPINFO();
                result.Capturing = response[0] > 0;
                return result;
            }
            else return null;
        }

        /// <summary>
        /// Reads the finished capture with CAPD. Byte 0 is an interval code, bytes 1–2 the row
        /// count, and the samples start at byte 11 as floats. Returns null on a failed read, a
        /// reply shorter than 11 bytes, or one too short for the stated rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal CAPDATA? CaptureData(QWI_CAPTURE cap)
        {
            SendCommand("CAPD", null);
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null)
            {
                if (response == null)
                    return null;
                if (response.Length < 11)
                    return null;
                CAPDATA result = new CAPDATA();
                // Setup the capture rate...
                if (cap.capType == CAPTYPE.C500x10000)
                {
                    // For this type a code of 0 gives 0.05e-3 and code n gives n × 0.5e-3, so code
                    // 4 gives 0.002; the other branch uses n × 0.25e-3, so code 4 gives 0.001.
                    result.Info.Interval = response[0] == 0 ? 0.05e-3 : response[0] * 0.5e-3;
                }
                else
                {
                    result.Info.Interval = response[0] == 0 ? 5e-5 : response[0] * 0.25e-3;
                }

                ushort rows = BitConverter.ToUInt16(response, 1);
                result.Info.Capturing = false;
                result.Info.ColumnNames = cap.vars;
                result.Info.Columns = cap.vars.Length; // Well, OK, we know it's 4.
                result.Info.Progress = result.Info.Rows = rows; // We know it has filled the rows to maximum.
                int ptr = 11; // 0 .. 10 we have just decoded
                result.Data = new float[rows, result.Info.Columns];
                // Data is column-major on the wire: all rows of the first variable, then all rows
                // of the second, and so on. Five rows of four variables read 20 floats.
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < rows; j++)
                    {
                        if (ptr + 4 > response.Length)
                            return null;
                        result.Data[j, i] = BitConverter.ToSingle(response, ptr);
                        ptr += 4;
                    }
                }
                return result;
            }
            else return null;
        }
        #endregion

        #region Additional functions
        /// <summary>
        /// Sends RSTC; true when a status header comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool RESET(int axis = 0)
        {
            SendCommand("RSTC", null);
            RSTATUS? status;
            GetResponse(out status);
            if (status != null)
                return true;
            else return false;
        }

        /// <summary>
        /// Sends the clock via MISC 'T' as six two-character fields in the order second, minute,
        /// hour, day, month, year, each produced by Util.encodeBase16 with width 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void SetRTC(System.DateTime datetime)
        {
            string bytes = String.Empty;
            bytes += Encoding.UTF8.GetString(Util.encodeBase16(2, datetime.Second));
            bytes += Encoding.UTF8.GetString(Util.encodeBase16(2, datetime.Minute));
            bytes += Encoding.UTF8.GetString(Util.encodeBase16(2, datetime.Hour));
            bytes += Encoding.UTF8.GetString(Util.encodeBase16(2, datetime.Day));
            bytes += Encoding.UTF8.GetString(Util.encodeBase16(2, datetime.Month));
            // The year is sent as an offset from 2000, clamped to 0..99, so years before the base
            // send 0 and those more than 99 past it send 99.
            bytes += Encoding.UTF8.GetString(Util.encodeBase16(2, Math.Min(99, Math.Max(0, datetime.Year - 2000))));

            SendMisc(Convert.ToByte('T'), Encoding.UTF8.GetBytes(bytes));
        }

        /// <summary>
        /// Both supported operations need a positive axis; every other operation reports not
        /// capable.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool CalConfigCapable(CALCONFIG operation, int axis = -1)
        {
            switch (operation)
            {
                case CALCONFIG.SINCOSCAL:
                    return axis > 0;
                case CALCONFIG.BRUSHLESS:
                    return axis > 0;
            }
            return false;
        }

        /// <summary>
        /// For BRUSHLESS, switches SOM on the axis to CONFIG and then sends MISC 'C' with bytes 0
        /// and the axis; it returns false on every path.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool CalConfig(CALCONFIG operation, int axis = -1)
        {
            if (!CalConfigCapable(operation, axis))
                return false;

            if (operation == CALCONFIG.BRUSHLESS)
            {
                ChangeParameter("SOM@" + axis.ToString(), "CONFIG");
                SendMisc(Convert.ToByte('C'), new byte[] { 0, (byte)axis });
                return false;
            }
            return false;
        }

        /// <summary>
        /// Starts or resets streaming with STRM. Null index or axis arrays send mode 1 (reset) and
        /// the options byte; otherwise mode 3 for triggered or 0 for plain streaming,
        /// STREAM_SLOT_COUNT index/axis pairs zero-padded, then options. True only when the reply's
        /// ERR is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool StreamAccumulate(byte[] index, byte[] axis, uint options, bool triggeredStreaming = false)
        {
            List<byte> check = new List<byte>();

            if (index == null || axis == null)
                check.Add(1); // Reset!
            else
            {
                // More indices than slots cannot be encoded, so the call fails before anything is
                // sent or reset.
                if (index.Length > STREAM_SLOT_COUNT)
                {
                    return false;
                }
                check.Add(triggeredStreaming ? (byte)3 : (byte)0);
                // The reorder buffer is reset only when a new stream starts, so sequence tracking
                // begins fresh for it.
                streamDataBuffer.Reset();
                // Two bytes per slot; with index {7} and axis {1} the first slot is 7,1 and the
                // remaining slots are 0,0.
                for (int i = 0; i < STREAM_SLOT_COUNT; i++)
                {
                    if (i < index.Length)
                        check.Add(index[i]);
                    else check.Add(0);
                    if (i < axis.Length)
                        check.Add(axis[i]);
                    else check.Add(0);
                }
            }
            // Only the low byte of options is sent.
            check.Add((byte)options);
            SendCommand("STRM", check.ToArray());
            RSTATUS? status;
            GetResponse(out status);

            return status != null && status.Value.ERR == 0;
        }

        /// <summary>
        /// A reset request with options 0; see StreamAccumulate.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool StreamEnd()
        {
            return StreamAccumulate(null, null, 0);
        }

        /// <summary>
        /// Sends STRM mode 2. The reply must be exactly five bytes: a flag byte (bit 0
        /// accumulating, bit 1 missed, bit 2 overflow) and a four-byte tuple count; anything else
        /// gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override STREAMSTATUS? StreamStatus()
        {
            List<byte> check = new List<byte>();
            check.Add(2); // Read Streaming status
            SendCommand("STRM", check.ToArray());
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null)
            {
                if (response == null)
                    return null;
                if (response.Length != 5)
                    return null;
                STREAMSTATUS result = new STREAMSTATUS();
                result.Accumulating = ((response[0] & 1) > 0);
                result.Missed = ((response[0] & 2) > 0);
                result.Overflow = ((response[0] & 4) > 0);
                result.NTuplesInBuffer = BitConverter.ToUInt32(response, 1);
                return result;
            }
            else return null;
        }

        /// <summary>
        /// MISC 'C' with bytes 2 and the axis; true when a status header comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Calibrate(int axis = 0)
        {
            return SendMisc(Convert.ToByte('C'), new byte[] { 2, (byte)axis });
        }

        /// <summary>
        /// MISC 'L' with the index, the state as 1 or 0, and the axis; nothing is sent for a
        /// negative axis.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void LLF(int n, bool state, int axis = -1)
        {
            if (axis >= 0)
            {
                SendMisc(Convert.ToByte('L'), new byte[] { (byte)n, (byte)(state ? 1 : 0), (byte)axis });
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override byte[] LLF(string s)
        {
            // Returns an empty array without contacting the device.
            return new byte[0];
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override DRIVECONFIG? GetDriveConfiguration()
        {
            // Returns null without contacting the device.
            return null;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool PutDriveConfiguration(DRIVECONFIG config)
        {
            // Returns true without contacting the device.
            return true;
        }

        /// <summary>
        /// PVTC with the axis and subcommand 0; the subcommands used here are 0 enter, 1 exit, 2
        /// add points and 3 status. True only when ERR is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool PVTEnter(int axis)
        {
            List<byte> check = new List<byte>();
            check.Add((byte)axis);
            check.Add(0);
            SendCommand("PVTC", check.ToArray());
            RSTATUS? status;
            GetResponse(out status);
            return status != null && status.Value.ERR == 0;
        }

        /// <summary>
        /// PVTC subcommand 1 for the axis; true only when ERR is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool PVTExit(int axis)
        {
            List<byte> check = new List<byte>();
            check.Add((byte)axis);
            check.Add(1);
            SendCommand("PVTC", check.ToArray());
            RSTATUS? status;
            GetResponse(out status);
            return status != null && status.Value.ERR == 0;
        }

        /// <summary>
        /// Sends PVT points with PVTC subcommand 2. All three arrays must have the same length.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool PVTAdd(int axis, float[] positions, float[] velocities, float[] times)
        {
            //All arrays must be the same length
            if (positions.Length != velocities.Length)
                return false;
            if (positions.Length != times.Length)
                return false;
            List<byte> check = new List<byte>();
            check.Add((byte)axis);
            check.Add(2);
            int i;
            RSTATUS? status;
            // Each point is twelve bytes: position, velocity and time as floats. Three points make
            // a payload of 2 + 3 × 12 = 38 bytes.
            for (i = 0; i < positions.Length; i++)
            {
                check.AddRange(BitConverter.GetBytes(positions[i]));
                check.AddRange(BitConverter.GetBytes(velocities[i]));
                check.AddRange(BitConverter.GetBytes(times[i]));
            }
            SendCommand("PVTC", check.ToArray());
            GetResponse(out status);
            return status != null && status.Value.ERR == 0;
        }

        /// <summary>
        /// Same encoding as the other overload, with the one time value repeated in every point.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool PVTAdd(int axis, float[] positions, float[] velocities, float time)
        {
            if (positions.Length != velocities.Length)
                return false;

            byte[] timeBytes = BitConverter.GetBytes(time);

            List<byte> message = new List<byte>();
            message.Add((byte)axis);
            message.Add(2);
            for (int i = 0; i < positions.Length; i++)
            {
                message.AddRange(BitConverter.GetBytes(positions[i]));
                message.AddRange(BitConverter.GetBytes(velocities[i]));
                message.AddRange(timeBytes);
            }
            SendCommand("PVTC", message.ToArray());
            RSTATUS? status;
            GetResponse(out status);
            return status != null && status.Value.ERR == 0;
        }

        /// <summary>
        /// PVTC subcommand 3. An eight-byte reply with ERR 0 holds the used and free tuple counts
        /// as two four-byte integers; any other outcome returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override PVTSTATUS? PVTStatus(int axis)
        {
            List<byte> check = new List<byte>();
            check.Add((byte)axis);
            check.Add(3);
            SendCommand("PVTC", check.ToArray());

            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null && status.Value.ERR == 0 && response.Length == 8)
            {
                int nTuples = BitConverter.ToInt32(response, 0);
                int nTuplesFree = BitConverter.ToInt32(response, 4);

                // A negative used count means the axis is not in PVT mode; it is reported as zero
                // used.
                if (nTuples < 0)
                {
                    return new PVTSTATUS() { InPVTMode = false, TuplesFree = nTuplesFree, TuplesUsed = 0 };
                }
                else
                {
                    return new PVTSTATUS() { InPVTMode = true, TuplesFree = nTuplesFree, TuplesUsed = nTuples };
                }
            }
            return null;
        }

        /// <summary>
        /// Builds fault texts for one axis from FHW and FSW, and from MFLT1 only when FSW is
        /// nonzero. Any of these that cannot be read is skipped; a negative axis returns null.
        /// </summary>
        public override string[] GetFaults(int axis = -1)
        {
            if (axis < 0)
                return null;
            List<string> result = new List<string>();
            object m = ValueFor("FHW@" + axis.ToString());
            if (m != null)
                result.AddRange(Util.DecodeHWFaults(Convert.ToUInt32(m)));
            m = ValueFor("FSW@" + axis.ToString());
            if (m != null)
            {
                uint value = Convert.ToUInt32(m);
                result.AddRange(Util.DecodeSWFaults(value));
                if (value > 0U)
                {
                    m = ValueFor("MFLT1@" + axis.ToString());
                    if (m != null)
                        result.AddRange(Util.DecodeMFault1(Convert.ToUInt32(m)));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Fault history is offered only on controllers.
        /// </summary>
        public override bool HasFaultHistory()
        {
            return IsController;
        }

        /// <summary>
        /// Reads FAULT.DAT as 64-byte records and returns the valid ones newest first. A missing
        /// file or a non-controller returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override FAULTHISTORY? FaultHistory()
        {
            if (!HasFaultHistory())
                return null;

            FAULTHISTORY result = new FAULTHISTORY();
            result.HasExtendedInformation = result.IsTimeStamped = true;
            byte[] bytes = ReadFile("FAULT.DAT");
            if (bytes.Length == 0)
                return null;
            // The comparer lets several faults share a timestamp, which a plain SortedList would
            // reject as duplicate keys.
            var sList = new SortedList<DateTime, EFAULTHISTORY>(new DuplicateKeyComparer<DateTime>());
            int pos = 0;
            // Record layout: valid count at 0, axis at 2, two fault masks at 4 and 8, software and
            // hardware faults at 44 and 48, then six two-byte time fields from 52. Bytes 12 to 43
            // are not read.
            while (pos < bytes.Length)
            {
                ushort nValid = BitConverter.ToUInt16(bytes, pos);
                uint axis = BitConverter.ToUInt16(bytes, pos + 2);
                uint mfault1 = BitConverter.ToUInt32(bytes, pos + 4);
                uint mfault2 = BitConverter.ToUInt32(bytes, pos + 8);
                uint faultsw = BitConverter.ToUInt32(bytes, pos + 44);
                uint faulthw = BitConverter.ToUInt32(bytes, pos + 48);
                uint year = BitConverter.ToUInt16(bytes, pos + 52);
                uint month = BitConverter.ToUInt16(bytes, pos + 54);
                uint day = BitConverter.ToUInt16(bytes, pos + 56);
                uint hour = BitConverter.ToUInt16(bytes, pos + 58);
                uint minute = BitConverter.ToUInt16(bytes, pos + 60);
                uint second = BitConverter.ToUInt16(bytes, pos + 62);
                pos += 64;
                // Records with a zero valid count are skipped but still consume their 64 bytes.
                if (nValid != 0)
                {
                    EFAULTHISTORY ef = new EFAULTHISTORY();
                    ef.Axis = (int)axis;
                    ef.MF1 = mfault1;
                    ef.MF2 = mfault2;
                    ef.FSW = faultsw;
                    ef.FHW = faulthw;
                    try
                    {
                        // The year field is an offset from 2000; a field combination that is not a
                        // valid date stores DateTime.MinValue, which sorts last after reversal.
                        ef.TimeStamp = new DateTime((int)year + 2000, (int)month, (int)day, (int)hour, (int)minute, (int)second, DateTimeKind.Local);
                    }
                    catch (Exception)
                    {
                        ef.TimeStamp = DateTime.MinValue; // Bad time of the fault!
                    }
                    sList.Add(ef.TimeStamp, ef);
                }
            }
            // The list sorts ascending by time, so reversing it puts the newest fault first.
            result.EFH = sList.Values.Reverse().ToArray();
            return result;
        }

        /// <summary>
        /// Reads the SLVS reply as NUL-separated per-slave strings; null on a failed request or
        /// read.
        /// </summary>
        internal string[] SlaveInfo()
        {
            SendCommand("SLVS", null);
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null)
            {
                if (response == null)
                    return null;
                return Encoding.ASCII.GetString(response).Split(new char[] { '\0' });
            }
            else return null;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override string DriveProperties()
        {
            if (dcinfo != null)
            {
                if (isController)
                {
                    string[] Ss = SlaveInfo();
                    if (Ss == null)
                        return string.Empty;
                    string s = "0: " + dcinfo.Value.BuildVersion + '\r';
                    // The last split element follows the final NUL and is skipped.
                    for (int i = 0; i < Ss.Length - 1; i++)
                    {
                        if (Ss[i].Contains(";")) // We don't expect to see extended parameters now but we need to clean up anyway.
                            Ss[i] = Ss[i].Substring(0, Ss[i].IndexOf(";"));
                        // A slave string such as "X,1.2;extra" loses the ";extra" part and becomes
                        // "1: V1.2"; an empty string shows as <OFFLINE>.
                        s += (i + 1).ToString() + ": " + (Ss[i].Length > 0 ? 'V' + (Ss[i].Contains(",") ? Ss[i].Substring(Ss[i].IndexOf(",") + 1) : Ss[i]) : "<OFFLINE>") + '\r';
                    }
                    if (dcinfo.Value.FPGA_DT.Length > 0)
                        s += "FPGA: " + dcinfo.Value.FPGA_DT;
                    return s;
                }
                else
                {
                    return dcinfo.Value.BuildVersion + '\r';
                }
            }
            else return string.Empty;
        }

        /// <summary>
        /// Returns the text after ";" in the slave string for a 1-based axis on a controller, and
        /// an empty string in every other case.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override string DriveExtendedProperties(int axis = -1)
        {
            if (dcinfo != null)
            {
                if (isController)
                {
                    string[] Ss = SlaveInfo();
                    if (Ss == null)
                        return string.Empty;
                    for (int i = 0; i < Ss.Length - 1; i++)
                    {
                        if (i + 1 == axis)
                        {
                            if (Ss[i].Contains(";"))
                            {
                                Ss[i] = Ss[i].Substring(Ss[i].IndexOf(";") + 1);
                                return Ss[i];
                            }
                            return string.Empty;
                        }
                    }
                    return string.Empty;
                }
                else return string.Empty;
            }
            else return string.Empty;
        }


        /// <summary>
        /// Sends WOUT with the axis and four-byte set and clear masks; true when a reply payload
        /// arrives, which includes an empty one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool ControlOutputs(int axis, uint setMask, uint clearMask)
        {
            List<byte> check = new List<byte>();
            check.Add((byte)axis);
            check.AddRange(BitConverter.GetBytes(Convert.ToUInt32(setMask)));
            check.AddRange(BitConverter.GetBytes(Convert.ToUInt32(clearMask)));
            SendCommand("WOUT", check.ToArray());
            RSTATUS? status;
            byte[] response = GetResponse(out status);
            if (status != null)
            {
                if (response == null)
                    return false;
                return true;
            }
            else return false;
        }
        #endregion


        #region Proprietary implementation details

        // Sequence Number Management.
        private UInt16 NextSequenceValue()
        {
            // Returns the current value and advances it, so sequences run 0..0x1000 inclusive and
            // then wrap: after 0x1000 is returned the next call returns 0.
            lastSeq = nextSeq;
            if (nextSeq == 0x1000)
            {
                nextSeq = 0;
            }
            else nextSeq++;
            return lastSeq;
        }

        /// <summary>
        /// Frames a command: four ASCII command bytes, a two-byte sequence number, a four-byte
        /// payload length, then the payload. A null payload sends length 0, so an empty PING is 10
        /// bytes. Returns false if the socket is missing or the send fails.
        /// </summary>
        private bool SendCommand(string command, byte[] imsg)
        {
            List<byte> check = new List<byte>();
            check.AddRange(Encoding.ASCII.GetBytes(command));
            check.AddRange(BitConverter.GetBytes(NextSequenceValue()));
            if (imsg == null)
                check.AddRange(BitConverter.GetBytes(0U));
            else
            {
                check.AddRange(BitConverter.GetBytes((uint)imsg.Length));
                check.AddRange(imsg);
            }
            return RawPutBytes(check.ToArray());
        }

        /// <summary>
        /// Same framing as SendCommand, but reports cumulative bytes sent to handler after each
        /// chunk.
        /// </summary>
        private bool SendCommandWithProgress(string command, byte[] imsg, ByteTransferProgress handler)
        {
            List<byte> check = new List<byte>();
            check.AddRange(Encoding.ASCII.GetBytes(command));
            check.AddRange(BitConverter.GetBytes(NextSequenceValue()));
            if (imsg == null)
                check.AddRange(BitConverter.GetBytes(0U));
            else
            {
                check.AddRange(BitConverter.GetBytes((uint)imsg.Length));
                check.AddRange(imsg);
            }
            return RawPutBytesWithProgress(check.ToArray(), handler);
        }

        /// <summary>
        /// For callers that only need the payload; the status is still applied to axis status
        /// inside GetResponseTuple.
        /// </summary>
        private byte[] GetResponse()
        {
            RSTATUS? dummy;
            return GetResponse(out dummy);
        }

        private byte[] GetResponse(out RSTATUS? status)
        {
            Tuple<byte[], RSTATUS?> response = GetResponseTuple();
            byte[] r = response.Item1;
            status = response.Item2;
            return r;
        }

        /// <summary>
        /// Reads one reply: a six-byte status header, a two-byte sequence number, a four-byte
        /// payload length and the payload. A failed read at any stage returns nulls for both parts;
        /// a zero length returns an empty array, so callers can tell "no data" from "no reply" by
        /// null.
        /// </summary>
        private Tuple<byte[], RSTATUS?> GetResponseTuple()
        {
            // 6 bytes of status header.
            RSTATUS? status;

            byte[] bytes = RawGetBytes(6);
            if (bytes == null)
                return new Tuple<byte[], RSTATUS?>(null, null);

            // AXSTAT is built big-endian from three bytes, so 0x00, 0x00, 0x34 gives 0x34.
            status = new RSTATUS()
            {
                AXSTAT = (uint)(bytes[0] << 16 | bytes[1] << 8 | bytes[2]),
                GIB = bytes[3],
                RFU = bytes[4],
                ERR = bytes[5]
            };

            // Sequence number.
            bytes = RawGetBytes(2);
            if (bytes == null)
                return new Tuple<byte[], RSTATUS?>(null, null);
            // The sequence number is read to keep the stream aligned; it is not compared with the
            // one sent.
            UInt16 responseSequence = BitConverter.ToUInt16(bytes, 0);

            // Response byte count.
            bytes = RawGetBytes(4);
            if (bytes == null)
                return new Tuple<byte[], RSTATUS?>(null, null);
            uint count = BitConverter.ToUInt32(bytes, 0);
            if (count == 0)
            {
                // Axis status and the global-change flag are applied only after the whole reply
                // has been read.
                StatusUpdate(status.Value);
                return new Tuple<byte[], RSTATUS?>(new byte[0], status);
            }
            bytes = RawGetBytes((int)count);
            if (bytes == null)
                return new Tuple<byte[], RSTATUS?>(null, null);
            StatusUpdate(status.Value);
            return new Tuple<byte[], RSTATUS?>(bytes, status);
        }

        /// <summary>
        /// Reads up to size bytes from the command socket, looping because one Receive may return
        /// fewer bytes than asked. The loop also ends when Receive returns 0. A disconnected socket
        /// or any exception closes the connection and returns null; with no socket it returns null
        /// at once.
        /// </summary>
        private byte[] RawGetBytes(int size)
        {
            byte[] bytes = null;

            if (socket != null)
            {
                bytes = new byte[size];
                int p = 0; // Bytes already read.
                try
                {
                    int n;
                    do
                    {
                        // size holds the bytes still missing, so each call asks only for the
                        // remainder at offset p.
                        n = socket.Receive(bytes, p, size, SocketFlags.None);
                        p += n;
                        size -= n;
                        // A dropped connection is checked after each Receive, so a closed peer is
                        // noticed even when the read itself did not throw.
                        if (SocketDisconnected)
                        {
                            Log.D(LOG_TAG, "SocketDisconnected in RawGetBytes()");
                            Close();
                            size = 0; //finish cycle
                            bytes = null;
                        }
                    } while (size > 0 && n != 0);
                }
                catch (Exception e)
                {
                    // Timeouts from ReceiveTimeout arrive here, so a device that stops answering
                    // also closes the connection.
                    Log.E(LOG_TAG, "SocketException in RawGetBytes()", e);
                    Close();
                    bytes = null;
                }
            }
            return bytes;
        }

        private bool RawPutBytes(byte[] buffer)
        {
            return RawPutBytesWithProgress(buffer, null);
        }

        /// <summary>
        /// Sends the whole buffer in chunks of at most 2048 bytes, advancing by what each Send
        /// accepts. The loop ends when all bytes are sent or Send returns 0. Any exception closes
        /// the connection and returns false.
        /// </summary>
        private bool RawPutBytesWithProgress(byte[] buffer, ByteTransferProgress handler)
        {
            if (socket == null)
                return false;
            int n = buffer.Length;
            int m;
            int i = 0; // Bytes already sent.
            try
            {
                int k;
                do // The loop seems suspicious but that's what's been there.
                {
                    // A 5000-byte buffer, when each Send takes the whole chunk, goes out as 2048,
                    // 2048 and 904 bytes, with handler calls for 2048, 4096 and 5000 of 5000.
                    m = n > 2048 ? 2048 : n; // Try the DGRAM size first. The implementation will break the payload down for us, apparently.
                    k = socket.Send(buffer, i, m, SocketFlags.None);
                    i += k;
                    n -= k;
                    if (handler != null)
                        handler(i, buffer.Length);
                } while (n > 0 && k != 0);
            }
            catch (Exception)
            {
                Close();
                return false;
            }

            return true;
        }
        #endregion

        #region Driveinterface 2.0 interface

        /// <summary>
        /// Reflects Socket.Connected, which reports the state as of the last send or receive rather
        /// than probing the peer.
        /// </summary>
        internal bool SocketConnected
        {
            get
            {
                if (socket == null) return false;
                return socket.Connected;
            }
        }

        internal bool SocketDisconnected
        {
            get { return !SocketConnected; }
        }

        /// <summary>
        /// Wraps a one-byte sub-command and its bytes in a MISC request; true when any status
        /// header comes back, whatever its ERR value.
        /// </summary>
        internal bool SendMisc(byte cmd, byte[] bytes)
        {
            List<byte> check = new List<byte>();
            check.Add(cmd);
            check.AddRange(bytes);
            SendCommand("MISC", check.ToArray());
            RSTATUS? status;
            GetResponse(out status);
            if (status != null)
                return true;
            else return false;
        }
        #endregion

        public void Dispose()
        {
            // Same shutdown call as the finalizer, so explicit disposal and finalization stop
            // communications the same way.
            StopCommunications();
        }
    }
}
