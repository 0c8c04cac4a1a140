/*
 * Simulates a drive behind the IALLNET base: ProcessWorkItem steps pings, captures, firmware loads
 * and UPOB uploads by re-enqueuing work items, while the device-facing methods return fixed
 * successes or values made up on the spot. Open loads a parameter dictionary and starting values
 * from embedded string resources. ValueFor answers reads from those stored values or from noisy,
 * sign-flipping signals chosen by name prefix or units. ChangeParameter writes into the stored
 * values and echoes them back through ValueFor, so later reads and captures see the change.
 * Captures finish at once, and their buffer is filled by four ValueFor reads per row; most methods
 * lock the instance through MethodImplOptions.Synchronized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Container;

namespace ZALLETO
{
	public class Virtual : IALLNET
	{
		private static readonly String LOG_TAG = typeof(Virtual).Name;
		
		/// <summary>
		/// Counts successful pings since the last extended ping; it is reset to zero after each
		/// extended ping and on any ping failure.
		/// </summary>
		private int ExtendedPingCounter;
		/// <summary>
		/// Stored parameter values keyed by name; getDictionary replaces the whole table from the
		/// VirtualValues resource, ChangeParameter writes it, and ValueFor checks it first.
		/// </summary>
		private SerializableSortedDictionary<string, object> virtualParameterValues = new SerializableSortedDictionary<string, object>();
		private Random rand = new Random();
		
		/// <summary>
		/// Phase accumulator for simulated IF currents; each such read adds 0.03 before taking the
		/// sine, so successive reads trace a waveform.
		/// </summary>
		private double sine;
		/// <summary>
		/// Drives the square-wave signals in ValueFor: it counts up and flips negative after
		/// passing 500, so reads see about 500 positive, 501 negative and one zero value per
		/// 1002-call cycle.
		/// </summary>
		private int rsign;

		/// <summary>
		/// Capture settings recorded by startCapture and replayed by getCaptureInfo and
		/// getCaptureBuffer; cap_vars holds the caller's array reference, not a copy.
		/// </summary>
		private int cap_depth;
		private String[] cap_vars;
		private double cap_interval;
		
		/// <summary>
		/// lastbc, packetnum and programming belong to the alternate firmware path: QWI_LOADFW_ALT
		/// sets them and QWI_FWPROGRESS_ALT reads them.
		/// </summary>
		private Int32 lastbc;

		private int packetnum;
		
		private bool programming;
		
		public Virtual()
		{
		}
		
		~Virtual()
		{
			StopCommunications();
		}

        



        /// <summary>
        /// Runs one queued item; multi-step jobs keep their position inside the item (submode or
        /// addr) and re-enqueue that same item, so each pass does one step and other queued items
        /// can run between steps.
        /// </summary>
        protected override void ProcessWorkItem(QWI item)
        {
            STATUS status;
            int submode;

            if (item as QWI_PING != null)
            {
                if ((status = SendPING()) != STATUS.ERROR)
                {
                    OnPingStatusUpdate(PINGSTATUS.OK, status);
                    FailCount = 0;
                    // Send extended ping every third time the PING QWI is processed
                    if (ExtendedPingCounter++ >= 2)
                    {
                        OnExtendedPingStatusUpdate(sendEPING());
                        ExtendedPingCounter = 0;
                    }
                }
                else
                {
                    // A failure clears the extended-ping count and bumps FailCount; the second
                    // consecutive failure closes the port and reports REPEATFAILURE then
                    // DISCONNECTED, while a single failure only reports FAILED. A success resets
                    // FailCount, so only back-to-back failures close.
                    ExtendedPingCounter = 0;
                    FailCount++;

                    if (FailCount >= 2)
                    {
                        OnPingStatusUpdate(PINGSTATUS.REPEATFAILURE, STATUS.UNKNOWN);
                        Close();
                        OnPingStatusUpdate(PINGSTATUS.DISCONNECTED, STATUS.UNKNOWN);
                    }
                    else
                        OnPingStatusUpdate(PINGSTATUS.FAILED, STATUS.UNKNOWN);
                }
            }
            else

                if (item as QWI_CAPTURE != null)
                {
                    // Capture job state machine on cap.submode: -1 aborts, 0 sets triggers and
                    // starts, 1 polls until capture ends, 2 downloads and completes. Each
                    // successful step increments submode and re-enqueues the item.
                    QWI_CAPTURE cap = item as QWI_CAPTURE;
                    switch ((submode = cap.submode))
                    {
                        case -1:
                            ChangeParameter("CAP", "0");
                            OnCaptureProgress(CAPTURESTATUS.ABORTED, 0, 1, null);
                            break;

                        case 0:
                            // An informatory item at submode 0 does nothing and is not
                            // re-enqueued.
                            if (cap.informatory) break;
                            // Trigger settings go through ChangeParameter, so they land in the
                            // stored values and raise parameter-changed events before the capture
                            // starts.
                            ChangeParameter("TRIGM", cap.trigmode.ToString());
                            ChangeParameter("TRIG", cap.trig);
                            ChangeParameter("TRIG1", cap.trig1.ToString());
                            ChangeParameter("TRIG2", cap.trig2.ToString());
                            if (startCapture(cap.interval, cap.depth, cap.vars))
                            {
                                OnCaptureProgress(CAPTURESTATUS.CAPTURING, 0, 1, null);
                                cap.submode++;
                                workQueue.Enqueue(item);
                            }
                            else
                            {
                                OnCaptureProgress(CAPTURESTATUS.FAILED, 0, 1, null);
                            }
                            break;
                        case 1:
                            CAPINFO? cinfo = getCaptureInfo();
                            bool goahead;

                            if (cinfo != null)
                            {
                                // Once capture reports not capturing, move on to download with the
                                // row count as maximum; getCaptureInfo here sets Capturing false,
                                // so the first poll advances.
                                if (!cinfo.Value.Capturing)
                                {
                                    OnCaptureProgress(CAPTURESTATUS.LOADING, 0, cinfo.Value.Rows, null);
                                    cap.submode++;
                                    workQueue.Enqueue(item);
                                }
                                else
                                {
                                    // Progress is shown only for untriggered captures: trigmode 0
                                    // or below, or trig "NONE" with any mode but 7. Example:
                                    // trigmode 3 with trig "NONE" reports CAPTURING; trigmode 7
                                    // with trig "NONE" reports WAITING.
                                    if (cap.trigmode <= 0 ||
                                        ((cap.trig == "NONE") && cap.trigmode != 7))
                                        goahead = true;
                                    else
                                        goahead = false;

                                    if (goahead)
                                        OnCaptureProgress(CAPTURESTATUS.CAPTURING, cinfo.Value.Progress, cinfo.Value.Rows, null);
                                    else
                                        OnCaptureProgress(CAPTURESTATUS.WAITING, 0, 1, null);

                                    workQueue.Enqueue(item);
                                }
                            }
                            else
                            {
                                OnCaptureProgress(CAPTURESTATUS.FAILED, 0, 1, null);
                            }

                            break;

                        // Submode 2 reads the buffer and reports each block as DOWNLOADING progress,
                        // then completes or fails.
                        case 2:

                            // The callback forwards each reported row index as DOWNLOADING
                            // progress and ignores its third argument.
                            AMComCallback callback = new AMComCallback((pi, max, NullObject) => OnCaptureProgress(CAPTURESTATUS.DOWNLOADING, pi, max, null));

                            CAPDATA? cdata = getCaptureBuffer(callback);

                            if (cdata != null)
                                OnCaptureComplete(cdata.Value);
                            else
                                OnCaptureProgress(CAPTURESTATUS.FAILED, 0, 1, null);

                            break;
                    }
                }
                else

                    if (item as QWI_LOADFW != null)
                    {
                        QWI_LOADFW loadfw = item as QWI_LOADFW;
                        // Drives flagged for the alternate update get a QWI_LOADFW_ALT carrying
                        // the same bytes instead of the chunked path below.
                        if (DriveInfo.Value.ALTFWUpdate == true)
                        {
                            QWI_LOADFW_ALT altfw = new QWI_LOADFW_ALT();
                            altfw.totalbytes = loadfw.totalbytes;
                            altfw.bytes = loadfw.bytes;
                            workQueue.Enqueue(altfw);

                            OnFirmwareStatus(FLASHSTATUS.PROGRAMMING, 0, 1);
                        }
                        else
                            if (loadfw.addr < loadfw.totalbytes)
                            {
                                OnFirmwareStatus(FLASHSTATUS.LOADING, loadfw.addr, loadfw.totalbytes);

                                // Chunks are at most 128 bytes: with 300 total bytes the passes
                                // send 128 at 0, 128 at 128 and 44 at 256, then addr reaches 300
                                // and the next pass programs.
                                int n = loadfw.totalbytes - loadfw.addr;
                                if (n > 128) n = 128;

                                byte[] tmp = new byte[n];
                                Array.Copy(loadfw.bytes, loadfw.addr, tmp, 0, n);

                                if (loadFLASHBuffer(loadfw.addr, tmp))
                                {
                                    loadfw.addr += n;
                                    workQueue.Enqueue(item);
                                }
                                else
                                {
                                    OnFirmwareStatus(FLASHSTATUS.ERRORLOADING, 0, 1);
                                }
                            }
                            else
                            {
                                // All bytes loaded: start programming and hand off to
                                // QWI_FWPROGRESS polling; the 100 ms sleep spaces the polls.
                                OnFirmwareStatus(FLASHSTATUS.PROGRAMMING, 0, 1);

                                if (programFLASH(loadfw.totalbytes))
                                {
                                    workQueue.Enqueue(new QWI_FWPROGRESS(FWTYPE.PRIMARY));

                                    Thread.Sleep(100);
                                }
                                else
                                {
                                    OnFirmwareStatus(FLASHSTATUS.ERRORPROGRAMMING, 0, 1);
                                }
                            }
                    }
                    else if (item as QWI_FWPROGRESS != null)
                    {
                        // Re-polls every 100 ms while PROGRAMMING; ERROR, FAILED and VERIFIED end
                        // the job, and any other status ends it with no report. getFLASHStatus
                        // here returns VERIFIED, so one poll finishes.
                        FLASHSTATUS fstat = getFLASHStatus();
                        if (fstat == FLASHSTATUS.ERROR)
                            OnFirmwareStatus(FLASHSTATUS.ERROR, 0, 1);
                        else if (fstat == FLASHSTATUS.FAILED)
                            OnFirmwareStatus(FLASHSTATUS.FAILED, 0, 1);
                        else if (fstat == FLASHSTATUS.PROGRAMMING)
                        {
                            workQueue.Enqueue(new QWI_FWPROGRESS(FWTYPE.PRIMARY));
                            Thread.Sleep(100);
                        }
                        else if (fstat == FLASHSTATUS.VERIFIED)
                            OnFirmwareStatus(FLASHSTATUS.VERIFIED, 0, 1);
                    }
                    else if (item as QWI_LOADFW_ALT != null)
                    {
                        QWI_LOADFW_ALT loadfw = item as QWI_LOADFW_ALT;
                        QWI_FWPROGRESS_ALT pwork = new QWI_FWPROGRESS_ALT();
                        pwork.bytes = loadfw.bytes;

                        // Arms the alternate progress loop: programming true keeps
                        // QWI_FWPROGRESS_ALT re-enqueuing, and packetnum starts at -2 so its first
                        // increment yields -1.
                        programming = true;
                        lastbc = 0;
                        packetnum = -2;
                        workQueue.Enqueue(pwork);

                        OnFirmwareStatus(FLASHSTATUS.ERASING, 0, 1);
                        Util.DoEvents();
                    }
                    else if (item as QWI_FWPROGRESS_ALT != null)
                    {
                        QWI_FWPROGRESS_ALT pwork = item as QWI_FWPROGRESS_ALT;
                        if (programming)
                        {
                            packetnum++;       // include block erase

                            // The loaded count is lastbc clamped to the image length, so reported
                            // progress never exceeds the maximum.
                            OnFirmwareStatus(FLASHSTATUS.LOADING, lastbc > pwork.bytes.Length ? pwork.bytes.Length : lastbc, pwork.bytes.Length);
                            Util.DoEvents();
                            workQueue.Enqueue(item);
                        }
                        else
                        {
                            // With programming cleared, report VERIFIED, pump events through ten
                            // 200 ms waits (about 2 s), then queue a disconnect and a reconnect to
                            // the same port.
                            OnFirmwareStatus(FLASHSTATUS.VERIFIED, 0, 1);
                            Util.DoEvents();
                            for (int i = 0; i < 10; i++)
                            {
                                Util.DoEvents();
                                Thread.Sleep(200);
                            }

                            // The port name is read before queuing so the connect item carries the
                            // current address.
                            String cp = port;
                            workQueue.Enqueue(new QWI_DISCONNECT());
                            workQueue.Enqueue(new QWI_CONNECT { port = cp });
                        }
                    }
                    else if (item as QWI_UPOB != null)
                    {
                        // UPOB upload in 128-byte chunks like the firmware path; space is
                        // preallocated only on the first pass (addr 0), and a failed preallocation
                        // stops the job with ALLOCFAILED.
                        QWI_UPOB loadupob = item as QWI_UPOB;
                        if (loadupob.addr < loadupob.totalbytes)
                        {
                            OnUPOBStatus(UPOBSTATUS.LOADING, loadupob.addr, loadupob.totalbytes);

                            if (loadupob.addr == 0 &&
                                preallocateUPOB(loadupob.totalbytes) == false)
                            {
                                OnUPOBStatus(UPOBSTATUS.ALLOCFAILED, 0, 1);
                            }
                            else
                            {
                                int n = loadupob.totalbytes - loadupob.addr;
                                if (n > 128) n = 128;

                                byte[] tmp = new byte[n];
                                Array.Copy(loadupob.bytes, loadupob.addr, tmp, 0, n);

                                if (loadUPOB(loadupob.addr, tmp))
                                {
                                    loadupob.addr += n;
                                    workQueue.Enqueue(item);
                                }
                                else
                                {
                                    OnUPOBStatus(UPOBSTATUS.ERRORLOADING, 0, 1);
                                }
                            }
                        }
                        else
                        {
                            // All bytes sent: report VERIFIED with no separate programming step.
                            OnUPOBStatus(UPOBSTATUS.VERIFIED, 0, 1);
                        }
                    }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool IsConnected()
        {
            // Connected just means Open has created a port object; Close sets it back to null.
            return sport != null;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
		public override bool Open (string address)
		{
			// The public overload always reads the dictionary; both paths return true.
			return Open (address, false);
		}

		[MethodImpl (MethodImplOptions.Synchronized)]
		private bool Open(string address, bool noDictionaryRead)
		{
			// Reopening closes the previous port object first.
			if (sport != null) {
				sport.Close();
			}
			
			OnConnectionChanged(CONNECTSTATUS.CONNECTING, 0, 1, null);
			
			Logger.Log.D(LOG_TAG, "Port opening: " + address);
			
			sport = new VSP();
			
			// Skipping the dictionary clears the tables and returns before port and drive info are
			// set, without raising CONNECTED.
			if (noDictionaryRead) {
				dictionary.Clear();
				pnames.Clear();
				pvalues.Clear();
				return true;
			}
			
			// Dictionary progress is relayed as DICTIONARYREAD; getDictionary also reloads the
			// stored parameter values.
			dictionary = getDictionary(delegate(int value, int max, object obj) {
				OnConnectionChanged(CONNECTSTATUS.DICTIONARYREAD, value, max, obj);
			});
			
			ProcessDictionary();
			
			port = address;
			
			dcinfo = getDriveInfo();
			
			OnConnectionChanged(CONNECTSTATUS.CONNECTED, 0, 1, null);
			return true;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		public override void Close()
		{	
			if (sport != null) {
				Logger.Log.D(LOG_TAG, "Closing port: " + sport?.ToString());
				
				sport.Close();
			}
			
			// Tables are cleared even when no port was open, so Close also works as a reset;
			// listeners see DictionaryChanged before DISCONNECTED.
			dictionary.Clear();
			pnames.Clear();
			pvalues.Clear();
			
			dcinfo = null;
			
			sport = null;
			
			OnDictionaryChanged();
			OnConnectionChanged(CONNECTSTATUS.DISCONNECTED, 0, 100, null);
		}

		[MethodImpl (MethodImplOptions.Synchronized)]
		public override STATUS SendPING()
		{
			// Every ping reports ENABLED.
			return STATUS.ENABLED;
		}

		[MethodImpl (MethodImplOptions.Synchronized)]
		private EXTPFLAGS sendEPING()
		{	
			// No extended flags set: a zero EXTPFLAGS value.
			return 0;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		private DCINFO? getDriveInfo()
		{
			// Fixed identity: four inputs, four outputs, capture supported, alternate firmware
			// update off.
			return new DCINFO() {
				StructVersion = 1,
				Name = "DA-XDA-230-4-0",
				BuildVersion = "Virtual FW",
				NInputs = 4,
				NOutputs = 4,
				HasCapture = true,
				AltILOOP = false,
				AltIO = false,
				ALTFWUpdate = false,
                HasUPOB = false,
				HasPPC = false,
                HasRTC = false,
                ConfigCapable = false,
				CapType = CAPTYPE.C100x2500
			};
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		private bool loadFLASHBuffer(Int32 addr, byte[] data)
		{
			// Accepts every chunk without storing it; the preallocate, load and program methods
			// below also return true, so firmware and UPOB jobs advance on every pass.
			return true;
		}
        
		[MethodImpl (MethodImplOptions.Synchronized)]
		private bool preallocateUPOB(Int32 size)
		{
			return true;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		private bool loadUPOB(Int32 addr, byte[] data)
		{	
			return true;
		}

		[MethodImpl (MethodImplOptions.Synchronized)]
		public override bool RESET(Int32 axis = 0)
		{	return true;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		public override bool Calibrate(Int32 axis = 0)
		{	return true;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		public override string DriveProperties()
		{
			return "Virtual Drive";
		}
	
		[MethodImpl (MethodImplOptions.Synchronized)]
		public override void LLF (Int32 n, bool state, Int32 axis = -1)
		{
		}

		[MethodImpl (MethodImplOptions.Synchronized)]
		public override byte[] LLF(string s)
		{	return new byte[0];
		}
	
		[MethodImpl (MethodImplOptions.Synchronized)]
		private bool programFLASH(Int32 length)
		{	return true;
		}

		[MethodImpl (MethodImplOptions.Synchronized)]
		private FLASHSTATUS getFLASHStatus()
		{	return FLASHSTATUS.VERIFIED;
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		private int getDictionaryCount()
		{
			// Builds a whole dictionary just to count it, which also reloads
			// virtualParameterValues from the resource and discards values set since.
			return getDictionary(null).Count;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		private SerializableDictionary<string, PARAM> getDictionary(AMComCallback callback)
		{
            // The dictionary and the starting values both come from string resources in this
            // assembly, deserialized by Util.DeserializeObject.
            ResourceManager rs = new ResourceManager("ZALLETO.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());

            string vd = rs.GetString("VirtualDictionary");
			Logger.Log.D (LOG_TAG, "getDictionary() VirtualDictionary length: " + vd.Length.ToString ());
			string vv = rs.GetString("VirtualValues");
			Logger.Log.D (LOG_TAG, "getDictionary() VirtualValues length: " + vv.Length.ToString ());
			
			// Replaces the stored values rather than merging, so each call resets anything
			// ChangeParameter wrote.
			virtualParameterValues = (SerializableSortedDictionary<string, object>)Util.DeserializeObject (vv, virtualParameterValues.GetType());
			// The target type is taken from the current dictionary field's runtime type, so
			// dictionary must be non-null here.
			SerializableDictionary<string, PARAM> vdDict = (SerializableDictionary<string, PARAM>)Util.DeserializeObject (vd, dictionary.GetType());
			SerializableDictionary<string, PARAM> result = new SerializableDictionary<string, PARAM>();
			
			Logger.Log.D (LOG_TAG, "getDictionary() dictionary count: " + vdDict.Count.ToString ());
			Logger.Log.D (LOG_TAG, "getDictionary() values count: " + virtualParameterValues.Count.ToString ());
			
			// Each entry is tied to this instance before being copied into a fresh result
			// dictionary.
			foreach (KeyValuePair<string, PARAM> pair in vdDict) {
				PARAM p = pair.Value;
				p.DriveOrController = this;
				
				result[pair.Key] = p;
			}
			
			return result;
		}

		[MethodImpl (MethodImplOptions.Synchronized)]
		public override object ValueFor(String parameter)
		{
			// Stored values win over generated ones, and EN reads as "ON" whatever is stored.
			if (virtualParameterValues.ContainsKey(parameter)) {
				
				if (parameter.Equals ("EN"))
					return "ON";
				return virtualParameterValues[parameter];
			}
			
			// Empty, "None" and "click" names yield null.
			if (parameter.Length == 0 || parameter.Equals ("None") || parameter.Equals ("click"))
				return null;
			
			// ADC reads return 5 divided by the number after "ADC" and before any '@', plus ±0.005
			// noise: "ADC4@x" gives about 1.25. That text must parse as a number or Convert
			// throws.
			if (parameter.StartsWith ("ADC"))
				return 0.01 * (rand.NextDouble () - 0.5) + 5.0 / Convert.ToDouble (parameter.Substring (3).Split ('@') [0]);

			// rand.Next(6) gives 0 to 5, so sectors are 1 to 6; the halls rule below gives 2 to 5.
			if (parameter.StartsWith ("SECTOR"))
				return 1 + rand.Next (6);

			if (parameter.StartsWith ("HALLS"))
				return 2 + rand.Next (4);
			
			// VD and VQ span ±12; names containing ERR, and INT names, give ±0.05 noise; TPWR
			// centres on 30 and TMOT on 40 with ±0.5. A name matching several rules takes the
			// first.
			if (parameter.StartsWith ("VD") || parameter.StartsWith ("VQ"))
				return 24.0 * (rand.NextDouble () - 0.5);
			
			if (parameter.Contains ("ERR"))
				return 0.1 * (rand.NextDouble () - 0.5);

			if (parameter.StartsWith ("INT"))
				return 0.1 * (rand.NextDouble () - 0.5);

            if (parameter.StartsWith("TPWR"))
                return (rand.NextDouble () - 0.5) + 30;

            if (parameter.StartsWith("TMOT"))
                return (rand.NextDouble () - 0.5) + 40;
            
            // Only reads that reach the units switch advance rsign, so the square-wave period
            // counts those reads, not all reads.
            rsign++;
			if (rsign > 500)
				rsign = -rsign;
			
			// Signal shape is chosen by the parameter's units string; a missing or unlisted unit
			// gives 0.
			String u = Util.lookupInDB (this, parameter, "units");
			
			if (u != null) {
				switch (u) {
					case "A":
					case "amps":
					case "Amps":
						if (parameter.StartsWith ("IF")) {
							// Phase index is the third character's offset from 'A': IFA 0, IFB 1,
							// IFC 2, each step adding 120 degrees in radians (about 2.094). The
							// name needs at least three characters.
							double ph = parameter [2] - 65;
							sine += 0.03;
							return 0.5 * (rand.NextDouble () - 0.5) + 4.0 * Math.Sin (sine + ph * 2 * 3.14159 * 120.0 / 360) * Math.Sign (rsign);
						} else
							return 0.3 * (rand.NextDouble () - 0.5) + 2.828 * Math.Sign (rsign);
					
					case "revs/sec":
					case "revs/s":
					case "rev/s":
						// Speed square waves: 100 ±2 rev/s here, 6000 ±120 rpm below.
						return 4.0 * (rand.NextDouble () - 0.5) + 100.0 * Math.Sign (rsign);
					
					case "revs/min":
					case "rev/min":
					case "RPM":
						return 240.0 * (rand.NextDouble () - 0.5) + 6000.0 * Math.Sign (rsign);
					
					case "V":
					case "volts":
					case "Volts":
						return 0.1 * (rand.NextDouble () - 0.5) + 24.0;
						
					case "per-unit":
						return 0.1 * (rand.NextDouble () - 0.5) + 0.5;

					// Unitless floating-point parameters hover around 0.5; unitless integers and
					// names missing from the dictionary give 0.
					case "":
						if (dictionary.ContainsKey (parameter))
							if (dictionary [parameter].PType == PTYPE.FLOAT || dictionary [parameter].PType == PTYPE.DOUBLE)
								return 0.1 * (rand.NextDouble () - 0.5) + 0.5;
							else
								return 0;
						else
							return 0;

					case "radians":
						return 0.3145159 * (rand.NextDouble () - 0.5);
					case "degrees":
						return 18.0 * (rand.NextDouble () - 0.5);
					case "Nm":
						// Torque mixes a ±0.1 square wave, a ramp of rsign/10000 (rsign 500 adds
						// 0.05) and ±0.005 noise.
						return 0.01 * (rand.NextDouble () - 0.5) + 0.1 * Math.Sign (rsign) + (double)rsign / 10000;
				}
			}

			return 0;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		public override object[] ValuesFor(String[] parameters)
		{
			// Values are computed in order, so the shared noise and rsign state advance per entry.
			object[] result = new object[parameters.Length];
			
			for (int i = 0; i < parameters.Length; i++)
				result [i] = ValueFor (parameters [i]);
			
			return result;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		private bool ChangeParameter (String parameter, String newValue)
		{
			try {
				// Existing values keep their type through Convert.ChangeType; new names are stored
				// as Int32. A FormatException leaves the old value, while other conversion
				// exceptions propagate.
				if (virtualParameterValues.ContainsKey (parameter))
					virtualParameterValues [parameter] = Convert.ChangeType (newValue, virtualParameterValues [parameter].GetType ());
				else
					virtualParameterValues [parameter] = Convert.ToInt32 (newValue);
			} catch (System.FormatException ) {
			}

			// The echoed value comes from ValueFor, so EN reads back "ON" and a rejected value
			// echoes the old one.
			ParameterValues [parameter] = ValueFor (parameter);
			OnParameterChanged (parameter, ParameterValues [parameter]);
			
			return true;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		public override bool ChangeParameters(string[] parameters, object[] newValues)
		{
			// Mismatched lengths change nothing; otherwise every pair is applied even after a
			// failure, and each newValues entry must be non-null for ToString.
			if (parameters.Length != newValues.Length) return false;
			bool result = true;
			
			for (int i = 0; i < parameters.Length; i++) {
				result &= ChangeParameter (parameters [i], newValues [i].ToString ());
			}
			
			return result;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		public override DRIVECONFIG? GetDriveConfiguration()
		{
			// Builds names like $CONI00 or $CONO03; the zero pad applies below 10, so index 12
			// gives $CONI12. Any null value makes the whole result null.
			if (DriveInfo != null) {
				DRIVECONFIG drvcfg = new DRIVECONFIG();
				
				drvcfg.NInputs = DriveInfo.Value.NInputs;
				drvcfg.NOutputs = DriveInfo.Value.NOutputs;
				
				drvcfg.Ins = new Int32[drvcfg.NInputs];
				for (int i = 0; i < drvcfg.NInputs; i++) {
					object bi = ValueFor ("$CONI" + (i < 10 ? "0" : "") + i.ToString ());
					if (bi == null)
						return null;
					drvcfg.Ins [i] = Convert.ToInt32 (bi);
				}
				
				drvcfg.Outs = new Int32[drvcfg.NOutputs];
				for (int i = 0; i < drvcfg.NOutputs; i++) {
					object bi = ValueFor ("$CONO" + (i < 10 ? "0" : "") + i.ToString ());
					if (bi == null)
						return null;
					drvcfg.Outs [i] = Convert.ToInt32 (bi);
				}
				
				return drvcfg;
				
			} else
				
				return null;
		} 
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		public override bool PutDriveConfiguration(DRIVECONFIG config)
		{
			bool result = true;
			
			for (int i = 0; i < config.NInputs; i++)
				result &= ChangeParameter ("$CONI" + (i < 10 ? "0" : "") + i.ToString (), config.Ins [i].ToString ());
			for (int i = 0; i < config.NOutputs; i++)
				result &= ChangeParameter ("$CONO" + (i < 10 ? "0" : "") + i.ToString (), config.Outs [i].ToString ());
			// After inputs and outputs, $CONW00 is written with "00", which becomes 0 when stored
			// as a new Int32.
			result &= ChangeParameter ("$CONW00", "00");
			
			return result;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		private CAPINFO? getCaptureInfo ()
		{
			// Reports the capture as finished at once, with Progress equal to Rows and four
			// columns.
			CAPDATA cdata = new CAPDATA ();
			cdata.Info.Capturing = false;
			cdata.Info.ColumnNames = cap_vars;
			cdata.Info.Columns = 4;
			cdata.Info.Rows = cap_depth;
			cdata.Info.Progress = cap_depth;
			cdata.Info.Interval = cap_interval;

			return cdata.Info;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		private CAPDATA? getCaptureBuffer()
		{
			return getCaptureBuffer(null);
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		private CAPDATA? getCaptureBuffer(AMComCallback callback)
		{	
			CAPDATA cdata = new CAPDATA ();
			cdata.Info.Capturing = false;
			cdata.Info.ColumnNames = cap_vars;
			cdata.Info.Columns = 4;
			cdata.Info.Rows = cap_depth;
			cdata.Info.Progress = cap_depth;
			cdata.Info.Interval = cap_interval;
			// Rows by four columns; vars needs at least four names or the loop throws. Progress
			// goes to the callback every 100 rows.
			cdata.Data = new float[cap_depth, 4];
			
			// Every cell is a fresh ValueFor read, so stored names give constant columns and
			// others give noise. With depth 250 the callback fires at rows 0, 100 and 200, never
			// at 250.
			for (int i = 0; i < cap_depth; i++) {
				if (callback != null && i % 100 == 0)
					callback (i, cap_depth, null);
				cdata.Data [i, 0] = Convert.ToSingle (ValueFor (cap_vars [0]));
				cdata.Data [i, 1] = Convert.ToSingle (ValueFor (cap_vars [1]));
				cdata.Data [i, 2] = Convert.ToSingle (ValueFor (cap_vars [2]));
				cdata.Data [i, 3] = Convert.ToSingle (ValueFor (cap_vars [3]));
			}
			
			return cdata;
		}
		
		[MethodImpl (MethodImplOptions.Synchronized)]
		private bool startCapture (int interval, int depth, string[] vars)
		{
			// Interval 0 maps to 0.00005; otherwise each unit is 0.0001, so interval 5 gives
			// 0.0005.
			cap_interval = interval == 0 ? 0.00005 : 0.0001 * interval;
			cap_depth = depth;
			cap_vars = vars;
			
			return true;
		}

		public override string[] GetFaults (int axis = 0)
		{
			return new string[0];
		}
	}
	
	/// <summary>
	/// Subclasses SerialPort but hides Open and Close with empty methods; calls through a VSP-typed
	/// reference do nothing, while calls through a SerialPort-typed reference reach the base
	/// methods.
	/// </summary>
	class VSP: System.IO.Ports.SerialPort
	{
		internal VSP()
		{
		}
		
		internal void Open()
		{
		}
		
		internal void Close()
		{
		}
	}
}
