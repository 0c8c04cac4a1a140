/*
 * Abstract base for a drive link that routes its communication through one background worker.
 * Callers queue work items on a timeout queue, and the worker loop dequeues them. When
 * Dequeue(250) returns null, the loop makes a ping and dispatches it like any other item. The loop
 * handles connect and disconnect itself and passes other items to the subclass's ProcessWorkItem.
 * Subclasses supply the transport, while this class keeps the parameter dictionary, the values
 * read back by ProcessDictionary and the axis count, and raises events for connection, capture,
 * firmware and parameter progress. Static helpers list ports, pick and open a transport from an
 * address, and convert capture variable names to and from 16-bit codes.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Timers;
using System.Runtime.CompilerServices;

using static Container.Logger;

namespace ZALLETO {    
    public abstract class IALLNET
    {
        #region CONSTANTS

        public const int STREAM_SLOT_COUNT = 5;

		static readonly string LOG_TAG = typeof(IALLNET).Name;
		#endregion
		
		#region MEMBER VARIABLES
		/// <summary>
		/// Runs the loop that dispatches every queued item. The constructor starts it, and
		/// StopCommunications cancels it.
		/// </summary>
		internal readonly BackgroundWorker worker = new BackgroundWorker();		
        
		/// <summary>
		/// Holds pending work items. Public callers enqueue under lock(workQueue), and the worker
		/// dequeues with a 250 ms timeout.
		/// </summary>
		internal readonly TimeoutQueue<QWI> workQueue = new TimeoutQueue<QWI>();		

		/// <summary>
		/// Snapshot of the pvalues keys taken at the end of ProcessDictionary, so it lists only
		/// parameters that were read, in sorted order.
		/// </summary>
		internal readonly List<String> pnames = new List<String>();                
		/// <summary>
		/// Last value read for each writeable, non-secure parameter, keyed by PARAM.Name. A failed
		/// read is stored as 0.
		/// </summary>
		internal readonly SerializableSortedDictionary<String, Object> pvalues = 
			new SerializableSortedDictionary<String, Object>();
		        
		internal SerializableDictionary<String, PARAM> dictionary = 
			new SerializableDictionary<String, PARAM>();	
			
		/// <summary>
		/// A connect request counts as successful only if this holds a value after Open returns
		/// true.
		/// </summary>
		internal DCINFO? dcinfo = null;		
		internal SerialPort sport = null;		

		internal bool isController = false;		
		internal string port = string.Empty;		
				
		/// <summary>
		/// Reset to zero whenever the worker handles a connect or disconnect request.
		/// </summary>
		internal int FailCount = 0;
		
		internal int nAxis = 1;		

        /// <summary>
        /// AxisStatus reads this under lock(axisStatus).
        /// </summary>
        internal Dictionary<int, STATUS> axisStatus = new Dictionary<int, STATUS>();
		#endregion
		
        #region ABSTRACT FUNCTIONS (REFERENCE)

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract Boolean IsConnected();

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract STATUS SendPING();

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract bool Open(String address);

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract void Close();

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract bool RESET(int axis = 0);

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract bool Calibrate(int axis = 0);

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract String DriveProperties();

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract void LLF(int n, bool state, int axis = -1);

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract byte[] LLF(string s);

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract object ValueFor(String parameter);

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract object[] ValuesFor(String[] parameters);

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract bool ChangeParameters(string[] parameters, object[] newValues);
                        
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract DRIVECONFIG? GetDriveConfiguration();

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public abstract bool PutDriveConfiguration(DRIVECONFIG config);

        public abstract string[] GetFaults(int axis = -1);

        /// <summary>
        /// The worker thread calls this for QWI_DELAY items, connected or not. It also calls it for
        /// every other item the loop does not handle itself, including the idle-time QWI_PING, but
        /// only while IsConnected() is true.
        /// </summary>
        protected abstract void ProcessWorkItem(QWI item);    
		#endregion

		#region CALLBACKS
		public event ConnectionChangedHandler ConnectionChanged;
		
		public event PingStatusUpdateHandler PingStatusUpdate;
		
		public event ExtendedPingStatusUpdateHandler ExtendedPingStatusUpdate;
				
		public event CaptureProgressHandler CaptureProgress;
		
		public event CaptureCompleteHandler CaptureComplete;
		
		public event DictionaryChangedHandler DictionaryChanged;
		
		public event FirmwareStatusHandler FirmwareStatus;

		public event UPOBStatusHandler UPOBStatus;
		
		public event ParameterChangedHandler ParameterChanged;

		public event StreamDataReceivedHandler StreamDataReceived;

		public event CommandProcessHandler CommandProcess;
		#endregion

		#region CALLBACK TRIGGERS
		/// <summary>
		/// Each trigger raises its event on the calling thread, which is often the worker thread,
		/// so handlers run there. When no handler is subscribed, nothing happens.
		/// </summary>
		protected void OnConnectionChanged(CONNECTSTATUS connectStatus, int progress, int max, object obj = null) {
            if (ConnectionChanged != null) {
				ConnectionChanged(this, connectStatus, progress, max, obj);
			}
		}
		
		protected void OnPingStatusUpdate(PINGSTATUS pingstatus, STATUS drivestatus) {
            if (PingStatusUpdate != null) {
				PingStatusUpdate(this, pingstatus, drivestatus);
			}
		}

		protected void OnExtendedPingStatusUpdate(EXTPFLAGS extpFlags) {
            if (ExtendedPingStatusUpdate != null) {
				ExtendedPingStatusUpdate(this, extpFlags);
			}
		}
		
		protected void OnCaptureProgress(CAPTURESTATUS captureStatus, int progress, int max, object obj = null) {
            if (CaptureProgress != null) {
				CaptureProgress(this, captureStatus, progress, max, obj);
			}
		}
		
		protected void OnCaptureComplete(CAPDATA capData) {
            if (CaptureComplete != null) {
				CaptureComplete(this, capData);
			}
		}

		protected void OnDictionaryChanged() {
            if (DictionaryChanged != null) {
				DictionaryChanged(this);
			}
		}
		
		protected void OnFirmwareStatus(FLASHSTATUS flashStatus, int progress, int max) {
            if (FirmwareStatus != null) {
				FirmwareStatus(this, flashStatus, progress, max);
			}
		}

		protected void OnUPOBStatus(UPOBSTATUS upobStatus, int progress, int max) {
            if (UPOBStatus != null) {
				UPOBStatus(this, upobStatus, progress, max);
			}
		}		

		protected void OnParameterChanged(string parameter, object newValue) {
            if (ParameterChanged != null) {
				ParameterChanged(this, parameter, newValue);
			}
		}

		protected void OnStreamDataReceived(List<STREAMDATA> listOfStreamData) {
			if(StreamDataReceived != null) {
				StreamDataReceived(this, listOfStreamData);
			}
		}

		protected void OnCommandProcess(QWI qwi) {
			if(CommandProcess != null) {
				CommandProcess(this, qwi);
			}
		}
		#endregion

		#region INITIALIZATION
        /// <summary>
        /// The constructor starts the worker at once, so each derived instance has a running loop
        /// from construction on. The loop stops only after CancelAsync sets CancellationPending.
        /// </summary>
        internal IALLNET() {
			SkipDictionaryRead = false;
            worker.WorkerReportsProgress = false;
            worker.WorkerSupportsCancellation = true;			
			worker.DoWork += delegate(object sender, DoWorkEventArgs args) {
				while(!worker.CancellationPending) {
					// check worker queue
					QWI item = workQueue.Dequeue(250);
					// send ping if nothing to dequeue
					if(item == null) {
						// A null here means nothing was queued within 250 ms. Unless cancellation
						// arrived meanwhile, a ping is made and goes through the same dispatch as
						// queued items.
						if(worker.CancellationPending) {
							return;
						}
						else {
							item = new QWI_PING();
						}
					}
					// process work item
					if(item is QWI_CONNECT) {
						FailCount = 0;
						// A connect succeeds only when Open returns true and DriveInfo has been
						// filled. Otherwise the link is closed and FAILED is reported.
						if(Open(((QWI_CONNECT)item).port) == true) {
                            if (DriveInfo.HasValue)
                            {
								continue;
							}
						}
						Close();			
						OnConnectionChanged(CONNECTSTATUS.FAILED, 0, 1, null);
					}
					else if(item is QWI_DISCONNECT) {
						FailCount = 0;
						Close();
						OnConnectionChanged(CONNECTSTATUS.DISCONNECTED, 0, 1, null);
					}
					else if(item is QWI_DELAY) {
						// Delay items reach the subclass even while disconnected, unlike the
						// ordinary items below.
						ProcessWorkItem(item);
					}
					else if(item is QWI_COMMAND_PROCESS) {
						// Command-process items go to CommandProcess listeners on this thread, not
						// to the subclass.
						OnCommandProcess(item);
					}
					else if(IsConnected() == false) {
						// While disconnected, any other item, including the idle ping, empties the
						// whole queue. Items queued behind it, even a QWI_CONNECT, are dropped.
						workQueue.Clear();
					}	
					// process other work item
					else {
						ProcessWorkItem(item);
					}
				}
			};
			worker.RunWorkerAsync();
		}
		#endregion

		#region UTILITIES
		/// <summary>
		/// Names of the capture variables available in the MADCF firmware.
		/// </summary>
		public static string[] FixedCaptureVariableNames {
			// Builds a new array on every access. A name's position plus one is its capture type
			// code.
			get {
				return new string[] {
						"ADC1", "ADC2", "TPOS", "FPOS", "PERR", "IQ", "VCMD", "VELF",
						"TPWR", "TMOT", "IQAVG", "VBUS", "IQREF", "VEL", "IFA", "IFB", 
						"VERR", "ECTR", "DATA1", "DATA2", "HALLS", "MANG", "EANG", 
						"ETHET", "FPOSC", "VEL", "HANG", "IALPHA", "IBETA", "ID", 
						"IFC", "INS", "OUTS", "VD", "VQ", "RSLVSIN", "RSLVCOS", 
						"REGP", "FHW"
					};
			}
		}
		
		/// <summary>
		/// Encodes "NAME@index", case-insensitively, as (position + 1) * 256 + index. For example,
		/// "tpos@2" finds TPOS at position 2 and gives 3 * 256 + 2 = 770. "NONE", a missing name,
		/// an unknown name or a non-numeric index all give 0.
		/// </summary>
		public static UInt16 ToCaptureVariable(String name) {
			name = name.ToUpper();
			if (name.Equals("NONE")) return 0;
			int at = name.IndexOf('@');
			// A result of 0 or less rejects both a missing '@' and an empty name before it.
			if(at <= 0) return 0;
			String n = name.Substring(0, at);
			String i = name.Substring(at + 1);
			// Array.IndexOf returns the first match, so a name that appears twice in the table
			// always maps to the code of its first entry.
			int j = Array.IndexOf(FixedCaptureVariableNames, n);
			if(j < 0) return 0;
			UInt16 num;
			if (UInt16.TryParse(i, out num)) {
				// The index is not limited to 255. A larger one carries into the high byte, and
				// the sum wraps past 65535 in the cast.
				return (UInt16)((j + 1) * 256 + num);
			}
			return 0;
		}

		/// <summary>
		/// Reverses ToCaptureVariable: the low byte is the index, and the high byte minus one is
		/// the table position. For example, 770 gives position 2 and index 2, so "TPOS@2". Values
		/// below 256 give "NONE", and a high byte past the table gives "????".
		/// </summary>
		public static string FromCaptureVariable(UInt16 v) {
			if (v < 256) {
				return "NONE";
			}
			UInt16 index = (UInt16)(v & 0x00FF);
			UInt16 type = (UInt16)((v / 256) - 1);
			if(type >= FixedCaptureVariableNames.Length) {
				return "????";
			}
			return FixedCaptureVariableNames[type] + '@' + index;
		}

        /// <summary>
        /// Valid axes run from 1 to nAxis. Axis 0 or below, an axis above nAxis, a non-controller
        /// or an axis with no stored entry all give UNKNOWN.
        /// </summary>
        public STATUS AxisStatus(int axis = 0) {
            if (axis <= 0) {
                return STATUS.UNKNOWN;
            }
            if (axis > nAxis) {
                return STATUS.UNKNOWN;
            }
            if (IsController == true)
            {
                lock (axisStatus)
                {
                    if (axisStatus.ContainsKey(axis) == true)
                    {
                        return axisStatus[axis];
                    }
                    return STATUS.UNKNOWN;
                }
            }
            else {
                return STATUS.UNKNOWN;
            }
        }

		/// <summary>
		/// Maps each available port name to the transport type that handles it. The map has a fixed
		/// "Virtual" entry, every serial port name, and each IP address that has a unique name,
		/// labelled "address [name]". IP addresses without a name are left out.
		/// </summary>
		public static Dictionary<string, Type> Ports {
			get {
				Dictionary<string, Type> ports = new Dictionary<string,Type>();
                ports.Add("Virtual", typeof(Virtual));
				foreach(string p1 in SerialPort.GetPortNames()) {
					ports.Add(p1, typeof(Serial));					
				}
				foreach(string p2 in IP.GetPortNames()) {
                    string u = Util.getUniqueNameFromIP(p2);
                    if (u.Length > 0)
                    {
                        u = " [" + u + "]";
                        string n = p2 + u;
						if(ports.ContainsKey(n) == false) {
							ports.Add(n, typeof(IP));	
						}		
				    }
				}				
				return ports;
			}
		}

        /// <summary>
        /// Picks the transport from the form of the address. Names starting "COM" (after
        /// upper-casing) or "/dev/" (left unchanged) must match an existing serial port, and
        /// "[name]" is matched against the unique names of discovered IP ports. Open runs directly
        /// on the calling thread while the new instance's worker is already running.
        /// </summary>
        public static IALLNET CreateAndOpen(string address, bool skipDictionary = false)
        {
			IALLNET n = null;
            address = (address.StartsWith("/dev/")) ? address : address.ToUpper();
			if(address.StartsWith("COM") || address.StartsWith("/dev/")) {
				foreach(string p in SerialPort.GetPortNames()) {
					if(p.Equals(address)) {
						n = new Serial();
						n.SkipDictionaryRead = skipDictionary;
						if(n.Open(address)) {
							return n;
						}
						// StopCommunications also cancels the worker the constructor started, so
						// the failed instance's loop exits at its next check.
						n.StopCommunications();
						return null;
					}
				}
				return null;
			}
			// specific IP
			if(address.StartsWith("[")) {
				foreach(string q in IP.GetPortNames()) {
                    string s = Util.getUniqueNameFromIP(q);
                    if (s.Length > 0) {
                        s = "[" + s + "]";
					    if(s.Equals(address)) {
						    n = new IP();
						    n.SkipDictionaryRead = skipDictionary;
						    if(n.Open(q)) {
							    return n;
						    }
						    n.StopCommunications();
						    return null;
					    }
				    }
				}
			}
			// general IP
			n = new IP();
            n.SkipDictionaryRead = skipDictionary;
			if(n.Open(address)) {
				return n;
			}
			n.StopCommunications();
			return null;
        }
				
		/// <summary>
		/// Cancellation is seen only between items, so the loop ends after the current item
		/// finishes or the 250 ms wait runs out. Close runs right away on the caller's thread.
		/// </summary>
		public void StopCommunications() {			
			worker.CancelAsync();
			Close();
		}

		/// <summary>
		/// Closes the link, logging rather than throwing any exception. It then clears the
		/// dictionary, names, values and DriveInfo, raises DictionaryChanged and a FAILED
		/// connection change, and always returns false.
		/// </summary>
		internal Boolean FailAndClose() {
			try {
				Close();
			}
			catch(Exception e) {
				Log.D(LOG_TAG, "FailAndClose() Exception", e);
			}
			dictionary.Clear();
			pnames.Clear();
			pvalues.Clear();
			dcinfo = null;
			OnDictionaryChanged();
			OnConnectionChanged(CONNECTSTATUS.FAILED, 0, 1, null);
            return false;
		}

        /// <summary>
        /// Rebuilds pvalues and nAxis from the current dictionary. IP links read all writeable,
        /// non-secure parameters in one ValuesFor batch, while other links read them one ValueFor
        /// call at a time. It always ends with 100% progress, a fresh pnames and DictionaryChanged,
        /// even when the dictionary is empty.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        internal void ProcessDictionary()
        {
			nAxis = 1;
			Log.D(LOG_TAG, "Dictionary count: " + dictionary.Count);
			pvalues.Clear();
			if(dictionary.Count > 0) {
				// read parameters and values
				if(this is IP) {
					OnConnectionChanged(CONNECTSTATUS.PARAMETERREAD, 0, 100, null);
					List<String> namesToRead = new List<String>();
                    foreach (KeyValuePair<String, PARAM> kvp in dictionary)
                    {
						if(kvp.Key.Contains("@")) {
							// The text after the first '@' must be an integer, or Convert.ToInt32
							// throws a FormatException. For example, "VEL@3" raises nAxis to 3.
							int n = Convert.ToInt32(kvp.Key.Substring(kvp.Key.IndexOf("@") + 1));
							if(n > nAxis) {
								nAxis = n;
							}
						}
                        // Only writeable parameters that are not secure are read. Values are
                        // stored under PARAM.Name, not under the dictionary key.
                        if ((kvp.Value.PFlags & PFLAGS.WRITEABLE) == PFLAGS.WRITEABLE && (kvp.Value.PFlags & PFLAGS.SECURE) != PFLAGS.SECURE)
                        {
                            namesToRead.Add(kvp.Value.Name);
                        }
                    }
					object[] values = ValuesFor(namesToRead.ToArray());
                    // A null result, or a count that does not match the names, cannot be paired
                    // with names, so every name is set to 0.
                    if (values == null)
                    {
                        Log.D(LOG_TAG, "Dictionary ValuesFor() failed for all parameters.");
                        foreach (String name in namesToRead) {
							pvalues[name] = 0;
						}
					}
					else if(values.Length != namesToRead.Count) {
						foreach(String name in namesToRead) {
							pvalues[name] = 0;
						}
						Log.D(LOG_TAG, "Dictionary ValuesFor() failed for some parameters.");
					}
					else {
						// Results pair with names by position: values[i] belongs to
						// namesToRead[i].
						int i = 0;
						foreach(String name in namesToRead) {
							OnConnectionChanged(CONNECTSTATUS.PARAMETERREAD, i, namesToRead.Count, null);
							if(values[i] == null) {
								Log.D(LOG_TAG, "Dictionary ValuesFor() failed: " + name + " (ignored)");
								pvalues[name] = 0;
							}
							else {
								pvalues[name] = values[i];
							}
							++i;
						}
					}
				}
				else {
					int i = 0;
                    foreach (KeyValuePair<String, PARAM> kvp in dictionary)
                    {
						if(kvp.Key.Contains("@")) {
							int n = Convert.ToInt32(kvp.Key.Substring(kvp.Key.IndexOf("@") + 1));
							if(n > nAxis) {
								nAxis = n;
							}
						}
						// Progress is a percentage of all dictionary entries. For example, entry
						// 25 of 200 reports 100 * 25 / 200 = 12. Secure entries skip the ++i, so
						// they are not counted.
						OnConnectionChanged(CONNECTSTATUS.PARAMETERREAD, 100 * i / dictionary.Count, 100, kvp.Value);
						Log.D(LOG_TAG, "Dictionary ValueFor : " + kvp.Value.Name + " index = " + dictionary[kvp.Key].Index);
                        if ((kvp.Value.PFlags & PFLAGS.WRITEABLE) == PFLAGS.WRITEABLE) {
                            if ((kvp.Value.PFlags & PFLAGS.SECURE) == PFLAGS.SECURE) {
                                continue;
                            }
                            object value = ValueFor(kvp.Value.Name);
                            if (value == null) {
                                Log.D(LOG_TAG, "Dictionary ValueFor failed: " + kvp.Value.Name + " (ignored)");
                                value = 0;
                            }
                            pvalues[kvp.Value.Name] = value;
                        }
                        ++i;
                    }
				}
			}
            OnConnectionChanged(CONNECTSTATUS.PARAMETERREAD, 100, 100, null);
			// pvalues is a sorted dictionary, so pnames comes out in sorted key order.
			pnames.Clear();
			pnames.AddRange(pvalues.Keys);
			OnDictionaryChanged();
		}		

		/// <summary>
		/// These properties return the live collections, not copies, so a later ProcessDictionary
		/// or FailAndClose changes what callers already hold.
		/// </summary>
		public List<String> ParameterNames {
			get {
				return pnames;
			}
		}

		public Dictionary<String, PARAM> Dictionary {
			get {
				return dictionary;
			}
		}
		
		public SortedDictionary<String, Object> ParameterValues {
			get {
				return pvalues;
			}
		}

		public String Port {
			get {
				return port;
			}
		}

        public DCINFO? DriveInfo {
            get {
                return dcinfo;
            }
        }

        public bool IsController {
            get {
                return isController;
            }
        }

        public int Axes {
            get {
                return nAxis;
            }
        }

        public bool IsMultiAxisController {
            get {
                if ((isController == true) && (this.Axes > 1)) {
                    return true;
                }
                return false;
            }
        }

        public bool AMLProgrammable {
            get {
                if ((isController == true) && (this is IP)) {
                    return true;
                }
                return false;
            }
        }

		//
		// Publicly accessible communication methods
		//

		public void Connect(string port) {
            // Connect only queues the request. The worker performs it later and reports the result
            // through ConnectionChanged.
            lock (workQueue) {
				workQueue.Enqueue(new QWI_CONNECT() { port = port });
			}        
        }

        public void Disconnect() {
            lock (workQueue) {
				workQueue.Enqueue(new QWI_DISCONNECT());
			}	           
		}

		/// <summary>
		/// A submitted item reaches ProcessWorkItem only if the link is connected when the item is
		/// dequeued.
		/// </summary>
		public void SubmitWork(QWI work) {
			lock(workQueue) {
				workQueue.Enqueue(work);
			}
		}
		
		//
		// Miscellaneous helper functions for various types of derived classes
		//

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual String DriveExtendedProperties(int axis = -1) {
			return String.Empty;
		}

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public virtual bool IsParameterHashed(string name) {
			// A parameter counts as hashed only if it is a UINT32 with the _HASH alternate type
			// and its current value is stored as a number, not text. A missing name or missing
			// value gives false.
			if (!Dictionary.ContainsKey(name))
				return false;
            PARAM param = Dictionary[name];
			if (param.AltType == ALTTYPE._HASH && param.PType == PTYPE.UINT32) {
				if (!ParameterValues.ContainsKey(name))
					return false;
				if (ParameterValues[name] is string)
					return false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns an empty array for non-enumerated parameters and the full variable list for
		/// hashed UINT32 parameters. Otherwise it returns EValues, which may be null. An unknown
		/// name makes the indexer throw KeyNotFoundException.
		/// </summary>
		public virtual string[] EnumeratedValues(string name) {
            PARAM param = Dictionary[name];
			if (param.AltType == ALTTYPE._NONE) {
				return new string[0];
			}
            if (param.AltType == ALTTYPE._HASH && param.PType == PTYPE.UINT32) {
				return Util.VariableList(Dictionary);
			}
			if (param.EValues == null) {
				return null;
			}
			return param.EValues;
		}
		
		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public virtual object HashParameter(bool isFromMADCF, String name, object value) {
			// For a controller, a value marked isFromMADCF that arrives over a serial link and
			// belongs to a hashed UINT32 parameter is passed to Util.FindValueHash; a null result
			// becomes "0". Every other controller value from MADCF passes through unchanged.
			if (isController && isFromMADCF) {
				if (this is Serial && isFromMADCF) {
                    PARAM param = Dictionary[name];
					if (param.AltType == ALTTYPE._HASH && param.PType == PTYPE.UINT32) {
						String s = Util.FindValueHash(Dictionary, Convert.ToUInt32(value));
						if (s != null) {
                            return s;
						}
						return "0";
					}
				}
				return value;
			}
			else if (IsParameterHashed(name) == false) {
				return value;
			}
			return Util.ValueHash(value.ToString());
		}

        public virtual object HashedValueForParameter(string name) {
            if (Dictionary[name].AltType == ALTTYPE._NONE) {
                // For non-enumerated parameters this returns the PARAM descriptor, which converts
                // and formats (with the parameter's Format) the live value, as the grid shows it.
                return Dictionary[name];
            }
            // For a hashed UINT32 parameter, a value already stored as text is returned as is. A
            // numeric value is looked up with FindValueHash, and "???" is returned when nothing is
            // found. Other enumerated parameters return their stored value.
            if (Dictionary[name].AltType == ALTTYPE._HASH && Dictionary[name].PType == PTYPE.UINT32) {
                if (ParameterValues[name] is string) {
                    return ParameterValues[name];
                }
                string s = Util.FindValueHash(Dictionary, Convert.ToUInt32(ParameterValues[name]));
                if (s != null) {
                    return s;
                }
                return "???";
            }
            return ParameterValues[name];
        }

		public virtual bool HasFaultHistory() {
			return false;
		}

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public virtual FAULTHISTORY? FaultHistory() {
			return null;
		}
			
		/// <summary>
		/// Returns an empty array when there is no history. Without extended information, only the
		/// hardware fault word is decoded. With it, each entry gives a header ("Master :" for axis
		/// 0, otherwise "Axis n :"), its time stamp, its decoded hardware, software and MF1 faults,
		/// and then a blank line.
		/// </summary>
		public string[] FaultHistoryAsText() {
			if(HasFaultHistory() == false) {
				return new string[0];
			}
			FAULTHISTORY? fh = FaultHistory();
			if(fh.HasValue == false) {
				return new string[0];
			}
			List<string> s = new List<string>();
			if(fh.Value.HasExtendedInformation) {
				foreach(EFAULTHISTORY efh in fh.Value.EFH) {
					if(efh.Axis == 0) {
						s.Add("Master :");
					}
					else {
						s.Add("Axis " + efh.Axis + " :");								
					}
					s.Add("  " + efh.TimeStamp);
					foreach(String q in Util.DecodeHWFaults(efh.FHW)) {
						s.Add("    " + q);
					}
					foreach(String q in Util.DecodeSWFaults(efh.FSW)) {
						s.Add("    " + q);
					}
					foreach(String q in Util.DecodeMFault1(efh.MF1)) {
						s.Add("    " + q);
					}
					s.Add(String.Empty);
				}
			}
			else {
				s.AddRange(Util.DecodeHWFaults(fh.Value.FHW));
			}
			return s.ToArray();
		}

		[MethodImplAttribute(MethodImplOptions.Synchronized)]
		public bool ChangeParameter(String parameter, Object newValue) {
			// Wraps the single pair in one-element arrays, so it succeeds or fails exactly as
			// ChangeParameters does.
			return ChangeParameters(new String[1] { parameter }, new Object[1] { newValue });
		}

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual FSDIR[] FSDirectory() {
            return new List<FSDIR>().ToArray();
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual FSUSE FSUsage() {
            FSUSE use = new FSUSE();
            use.FreeInK = 0;
            use.TotalInK = 0;
            return use;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual byte[] ReadFile(String filename) {
            return new byte[0];
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool WriteFile(byte[] data, String filename) {
            return false;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool DeleteFile(String filename) {
            return false;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool DeleteFilesByPattern(String pattern) {
            return false;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual byte[] DownloadFile(String filename, ByteTransferProgress handler = null) {
            // Because the default download calls ReadFile and ignores the handler, a subclass that
            // overrides only ReadFile also gets downloads.
            return ReadFile(filename);
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool UploadFile(String filename, byte[] contents, ByteTransferProgress handler = null) {
            // Unlike WriteFile, which returns false, the default upload returns true without
            // sending anything.
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool UploadPOBFile(String filename, byte[] contents, bool load)
        {
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool ExecuteOTFPOB(int axis, bool inForeground, byte[] contents)
        {
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool POBControl(POBOPERATION op, int axis = -1, String POBname = null)
        {
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool POBPrepare()
        {
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool DeleteAllPOBs()
        {
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool StreamAccumulate(byte[] index, byte[] axis, UInt32 options, bool triggeredStreaming = false)
        {
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool StreamEnd()
        {
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual STREAMSTATUS? StreamStatus()
        {
            return null;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool PVTEnter(int axis)
        {
            return false;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool PVTExit(int axis)
        {
            return false;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool PVTAdd(int axis, float[] positions, float[] velocities, float[] times)
        {
            return false;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool PVTAdd(int axis, float[] positions, float[] velocities, float time)
        {
            return false;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual PVTSTATUS? PVTStatus(int axis)
        {
            return null;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual SortedSet<String> GlobalDictionary()
        {
            return new SortedSet<String>();
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual Object GetGlobalVar(String varname)
        {
            return null;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual SortedDictionary<String, float> GetGlobalVars()
        {
            // Unlike GlobalDictionary, this default returns null rather than an empty collection.
            return null;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool SetGlobalVar(String varname, Object newvalue)
        {
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual POBSTATUS? GetPOBStatus(byte axisnumber)
        {
            return null;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual void SetRTC(DateTime datetime)
        {

        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool CalConfigCapable(CALCONFIG operation, int axis = -1)
        {
            return false;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool CalConfig(CALCONFIG operation, int axis = -1)
        {
            return false;
        }

        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual bool ControlOutputs(int axis, UInt32 setMask, UInt32 clearMask)
        {
            return false;
        }

        /// <summary>
        /// The constructor sets this to false, and CreateAndOpen sets it before calling Open.
        /// </summary>
        public bool SkipDictionaryRead { get; set; }
		#endregion
    }
}
