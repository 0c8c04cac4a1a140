using System;
using System.Collections.Generic;

namespace ZALLETO
{
    /// <summary>
    /// Drive fault categories
    /// </summary>
    [System.Serializable]
    public enum ALTTYPE
    {
        _NONE = 0,
        _ONOFF,
        _CM,
        _DM,
        _EM,
        _HASH,
        _CVCS,
        _AIS,
        _DMODEL,
        _SECURE,
        _CANBR,
        _TRAPSTATE,
        _PIDFBS,
    }
	
    /// <summary>
    /// Progress callback: current step, total steps and an optional payload.
    /// </summary>
    internal delegate void AMComCallback (int progress, int max, object obj);
    
    public delegate void ByteTransferProgress (int progress, int maximum);

    /// <summary>
    /// Drive current calibration method
    /// </summary>
    public enum CALCONFIG
    {
        /// <summary>
        /// Values are fixed from 0 in declaration order.
        /// </summary>
        SINCOSCAL = 0,   // Sine-Cos, offset and gain
        BRUSHLESS,       // Three hall-effect input brushless config
        AD               // Analog
    }

    /// <summary>
    /// Capture data structure, CAPINFO, rows by columns in CAPDATA.DATA
    /// </summary>
    public struct CAPDATA
    {
        /// <summary>
        /// Info.Rows and Info.Columns give the dimensions of Data.
        /// </summary>
        public CAPINFO Info;
        public float[,] Data;
    }

    /// <summary>
    /// Capture data information structure
    /// </summary>
    public struct CAPINFO
    {
        public bool Capturing;
        public string[] ColumnNames;
        public int Columns;
        public double Interval;
        /// <summary>
        /// Rows collected so far, out of Rows; when it equals Rows and Capturing is false the
        /// buffer is ready to read.
        /// </summary>
        public int Progress;
        public int Rows;
    }

    /// <summary>
    /// Capture status results
    /// </summary>
    [System.Serializable]
    public enum CAPTURESTATUS
    {
        /// <summary>
        /// Declared without explicit values, so reordering changes the numbers of every member that
        /// follows.
        /// </summary>
        CAPTURING,
        LOADING,
        CAPTURED,
        FAILED,
        ABORTED,
        WAITING,
        /// <summary>
        /// Reading the captured buffer, with progress against the row count.
        /// </summary>
        DOWNLOADING,
    }
    
    /// <summary>
    /// Captureable config
    /// Block size limited to 1k
    /// Internal memory limited to 256k
    /// </summary>
    public enum CAPTYPE
    {
        UNKNOWN = 0,
        /// <summary>
        /// Members follow UNKNOWN = 0 in declaration order, so their numbers depend on that order.
        /// </summary>
        C100x2500,
        C250x10000,
        C500x10000
    }

    /// <summary>
    /// Categories of DCF groupings
    /// </summary>
    [System.Serializable]
    public enum CATEGORY
    {
        /// <summary>
        /// Declared without explicit values; each member's number follows from its place in the
        /// list.
        /// </summary>
        MOTOR,
        CILOOP,     // Current loop
        CVLOOP,     // Cur & Volt loop
        CPLOOP,     // Cur, Vel, Pos loop
        TGEN,       // Trajectory parameters
        IO,         // I/O
        FEEDM,      // FB Monitor
        FEEDE,      // FB Emulate
        PLAT,       // Platform misc
        STAT,       // Status & limits
        CONFIG,     // Configuration misc
        DEBUG,      // Debugging (vendor only)
        UART,       // Serial port parameters
        NOSAVEDCF,  // Shouldn't save into DCF files
        OS,         // FPGA Based Rotary device
        CAPTURE,    // Capture function's argument list
        CMD,        // Imperative commands with no data items
        AUXPID,     // Auxillary PID controller
    }
    
    /// <summary>
    /// State of drive/controller connection
    /// </summary>
    [System.Serializable]
    public enum CONNECTSTATUS
    {
        /// <summary>
        /// Connecting to port
        /// </summary>
        CONNECTING = 0,
        
        /// <summary>
        /// Processing dictionary entries
        /// </summary>
        DICTIONARYREAD,
        
        /// <summary>
        /// Processing Parameter IDs into names
        /// </summary>
        PARAMETERREAD,
        
        /// <summary>
        /// Drive completely read by this application
        /// </summary>
        CONNECTED,

        /// <summary>
        /// Port disconnected
        /// </summary>
        DISCONNECTED,
        
        /// <summary>
        /// Action on port failed
        /// </summary>
        FAILED
    }

    /// <summary>
    /// Delegate for drive or controller capture complete update processing
    /// </summary>
    public delegate void CaptureCompleteHandler(IALLNET driveOrController, CAPDATA capData);

    /// <summary>
    /// Delegate for drive or controller capture progress update processing
    /// </summary>
    public delegate void CaptureProgressHandler(IALLNET driveOrController, CAPTURESTATUS captureStatus, int progress, int maximum, object obj);

    /// <summary>
    /// Delegate for drive or controller connection status update processing
    /// </summary>
    public delegate void CommandProcessHandler(IALLNET driveOrController, QWI qwi);
    
    /// <summary>
    /// Delegate for drive or controller connection status update processing
    /// </summary>
    public delegate void ConnectionChangedHandler(IALLNET driveOrController, CONNECTSTATUS connectStatus, int progress, int maximum, object obj);

    /// <summary>
    /// Drive configuration structure
    /// </summary>
    public struct DCINFO
    {
        /// <summary>
        /// Drive's build date-time
        /// </summary>
        public string   BuildVersion;
        
        /// <summary>
        /// Drive's name
        /// </summary>
        public string   Name;
        
        /// <summary>
        /// Drive's physical inputs total
        /// </summary>
        public int      NInputs;
        
        /// <summary>
        /// Drive's physical outputs total
        /// </summary>
        public int      NOutputs;
        
        /// <summary>
        /// Drive's capture support
        /// </summary>
        public bool     HasCapture;
        
        /// <summary>
        /// Drive's alternate instruction limit processing
        /// </summary>
        public bool     AltILOOP;

        /// <summary>
        /// Drive's alternate I/O processing
        /// </summary>
        public bool     AltIO;

        /// <summary>
        /// Drive's alternate FW Update processing
        /// </summary>
        public bool     ALTFWUpdate;

        /// <summary>
        /// Drive's alternate UPOB processing
        /// </summary>
        public bool     HasUPOB;

        /// <summary>
        /// Drive's supports PPC processing
        /// </summary>
        public bool     HasPPC;

        /// <summary>
        /// Drive's supports Real Time Clock processing
        /// </summary>
        public bool     HasRTC;

        /// <summary>
        /// Drive's supports configuration capability (saving for boot without reset)
        /// </summary>
        public bool     ConfigCapable;

        /// <summary>
        /// Drive's capture type
        /// </summary>
        public CAPTYPE  CapType;

        public string   FPGA_DT;

        /// <summary>
        /// Structure version
        /// </summary>
        public int      StructVersion;
    }
	
    /// <summary>
    /// Drive input and output configuration
    /// </summary>
    public struct DRIVECONFIG
    {
        /// <summary>
        /// NInputs and NOutputs should match the lengths of Ins and Outs, which are indexed up to
        /// these counts.
        /// </summary>
        public Int32 NInputs;
        public Int32 NOutputs;
        
        public Int32[] Ins;
        public Int32[] Outs;
    }

    /// <summary>
    /// Delegate for drive or controller dictionary changed update processing
    /// </summary>
    public delegate void DictionaryChangedHandler(IALLNET driveOrController);

    /// <summary>
    /// Delegate for port discovery results
    /// </summary>
    public delegate void DiscoveredHandler(Dictionary<string, Type> ports);

    /// <summary>
    /// Extended fault history structure
    /// </summary>
    public struct EFAULTHISTORY
    {
        public DateTime TimeStamp;
        
        public Int32    Axis;
        
        /// <summary>
        /// FHW here matches the FHW word in FAULTHISTORY; EFH holds these extended records.
        /// </summary>
        public UInt32   FHW;
        public UInt32   FSW;
        
        public UInt32   MF1;
        public UInt32   MF2;
    }
	
	/// <summary>
	/// Extended Ping Flags
	/// </summary>
	[System.Serializable, Flags] public enum EXTPFLAGS : int
	{
		/// <summary>
		/// Motor is in motion
		/// </summary>
		MOVING		= 0x0001,
	
		/// <summary>
		/// Over travel input is active
		/// </summary>
		OTACTIVE 	= 0x0002,
	
		/// <summary>
		/// Instantaneous value limit in effect
		/// </summary>
		ILIMIT		= 0x0004,
	
		/// <summary>
		/// Thermal limit in effect
		/// </summary>
		TLIMIT		= 0x0008,
	
		/// <summary>
		/// Quick Stop input is active
		/// </summary>
		QSTOP		= 0x0010,
	
		/// <summary>
		/// In position flag
		/// </summary>
		INACC		= 0x0020,
		
		/// <summary>
		/// In position failed flag
		/// </summary>
		INACC_FAIL	= 0x0040,
	}

    /// <summary>
    /// Extended ping status update handler
    /// </summary>
    public delegate void ExtendedPingStatusUpdateHandler(IALLNET driveOrController, EXTPFLAGS extpFlags);

	/// <summary>
	/// Extended fault history structure
	/// </summary>
	public struct FAULTHISTORY
	{
		public bool IsTimeStamped;
		public bool HasExtendedInformation;
		
		public UInt32 FHW;
		/// <summary>
		/// Extended per-fault records; meaningful when HasExtendedInformation is set.
		/// </summary>
		public EFAULTHISTORY[] EFH;
	}
	
	/// <summary>
	/// FFT Data structure
	/// </summary>
	public struct FFTData
	{
		public float Period;
		public int Axis;
		public int IType;
		
		public bool IsImpulse;
		
		public int Depth;
		public int Steps;
		public float FStart;
		public float FEnd;
		
		public float Amplitude;
		public int N;
		
		/// <summary>
		/// One entry per frequency point between FStart and FEnd.
		/// </summary>
		public FGP[] FreqGainPhase;
	}
	
	/// <summary>
	/// FFT Data structure
	/// </summary>
	public struct FGP
	{
		public float Freq;
		public float GainDB;
		public float PhaseDeg;
	}
}
