using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZALLETO
{
    /// <summary>
    /// PingStatus
    /// </summary>
    [Serializable]
    public enum PINGSTATUS
    {
        /// <summary>
        /// PingStatus DISCONNECTED
        /// </summary>
        DISCONNECTED = 0x00,
        /// <summary>
        /// PingStatus OK
        /// </summary>
        OK = 0x01,
        /// <summary>
        /// PingStatus FAILED
        /// </summary>
        FAILED = 0x02,
        /// <summary>
        /// PingStatus REPEATFAILURE
        /// </summary>
        REPEATFAILURE = 0x03

    }

    /// <summary>
    /// STATUS
    /// </summary>
    [Serializable]
    public enum STATUS
    {
        /// <summary>
        /// Status ENABLED
        /// </summary>
        ENABLED = 0x00,
        /// <summary>
        /// Status DISABLED
        /// </summary>
        DISABLED = 0x01,
        /// <summary>
        /// Status FAULTED
        /// </summary>
        FAULTED = 0x02,
        /// <summary>
        /// Status MOVING
        /// </summary>
        MOVING = 0x03,
        /// <summary>
        /// Status MULTIAXIS
        /// </summary>
        MULTIAXIS = 0x04,
        /// <summary>
        /// Status ERROR
        /// </summary>
        ERROR = 0x05,
        /// <summary>
        /// Status UNKNOWN
        /// </summary>
        UNKNOWN = 0x06,
    }

    /// <summary>
    /// PTYPE
    /// </summary>
    [Serializable]
    public enum PTYPE
    {
        /// <summary>
        /// PTYPE STATUS
        /// </summary>
        STATUS = 0x01,
        /// <summary>
        /// PTYPE INT16
        /// </summary>
        INT16 = 0x02,
        /// <summary>
        /// PTYPE INT32
        /// </summary>
        INT32 = 0x03,
        /// <summary>
        /// PTYPE INT64
        /// </summary>
        INT64 = 0x04,
        /// <summary>
        /// PTYPE UINT16
        /// </summary>
        UINT16 = 0x05,
        /// <summary>
        /// PTYPE UINT32
        /// </summary>
        UINT32 = 0x06,
        /// <summary>
        /// PTYPE UINT64
        /// </summary>
        UINT64 = 0x07,
        /// <summary>
        /// PTYPE FLOAT
        /// </summary>
        FLOAT = 0x08,
        /// <summary>
        /// PTYPE DOUBLE
        /// </summary>
        DOUBLE = 0x09,
        /// <summary>
        /// PTYPE SMALL
        /// </summary>
        SMALL = 0x0A,
        /// <summary>
        /// PTYPE LARGE
        /// </summary>
        LARGE = 0x0B,
        /// <summary>
        /// PTYPE ENUM
        /// </summary>
        ENUM = 0x0C,
        /// <summary>
        /// PTYPE CAPTURE
        /// </summary>
        CAPTURE = 0x0D,
        /// <summary>
        /// PTYPE INT16E
        /// </summary>
        INT16E = 0x0E,
        /// <summary>
        /// PTYPE FASTFLOAT
        /// </summary>
        FASTFLOAT = 0x0F,
        /// <summary>
        /// PTYPE FASTSMALL
        /// </summary>
        FASTSMALL = 0x10,
        /// <summary>
        /// PTYPE INT8
        /// </summary>
        INT8 = 0x11,
        /// <summary>
        /// PTYPE UINT8
        /// </summary>
        UINT8 = 0x12
    }

    /// <summary>
    /// PFLAGS
    /// </summary>
    [Serializable]
    [Flags]
    public enum PFLAGS
    {
        /// <summary>
        /// PFLAGS WRITEABLE
        /// </summary>
        WRITEABLE = 0x0001,
        /// <summary>
        /// PFLAGS UIREPEAT
        /// </summary>
        UIREPEAT = 0x0002,
        /// <summary>
        /// PFLAGS SCALE
        /// </summary>
        SCALE = 0x0004,
        /// <summary>
        /// PFLAGS LOCKREQD
        /// </summary>
        LOCKREQD = 0x0008,
        /// <summary>
        /// PFLAGS VIEWHEX
        /// </summary>
        VIEWHEX = 0x0010,
        /// <summary>
        /// PFLAGS NOMINMAX
        /// </summary>
        NOMINMAX = 0x0020,
        /// <summary>
        /// PFLAGS NOSAVE
        /// </summary>
        NOSAVE = 0x0040,
        /// <summary>
        /// PFLAGS SECURE
        /// </summary>
        SECURE = 0x0080,
        /// <summary>
        /// PFLAGS NOVALS
        /// </summary>
        NOVALS = 0x0100,
        /// <summary>
        /// PFLAGS HIDEUI
        /// </summary>
        HIDEUI = 0x0200,
        /// <summary>
        /// PFLAGS ISCONFIG
        /// </summary>
        ISCONFIG = 0x0400,
        /// <summary>
        /// PFLAGS ISOBJECT
        /// </summary>
        ISOBJECT = 0x0800,
        /// <summary>
        /// PFLAGS ISBIT
        /// </summary>
        ISBIT = 0x1000,
        /// <summary>
        /// PFLAGS DRE
        /// </summary>
        DRE = 0x2000,
        /// <summary>
        /// PFLAGS DOMRO
        /// </summary>
        DOMRO = 0x4000,
        /// <summary>
        /// PFLAGS SL
        /// </summary>
        SL = 0x10000,
        /// <summary>
        /// PFLAGS MA
        /// </summary>
        MA = 0x20000,
        /// <summary>
        /// PFLAGS INPL
        /// </summary>
        INPL = 0x40000,
        /// <summary>
        /// PFLAGS NT
        /// </summary>
        NT = 0x80000,
        /// <summary>
        /// Listed only among advanced parameters
        /// </summary>
        ADVANCED = 0x100000,
        /// <summary>
        /// Listed among basic parameters even when also ADVANCED
        /// </summary>
        BASIC = 0x200000,
        /// <summary>
        /// Shown without units
        /// </summary>
        UNITLESS = 0x400000,
        /// <summary>
        /// Read-only on this unit (current-loop gains)
        /// </summary>
        PROTECTED = 0x800000
    }

    /// <summary>
    /// UPOBSTATUS
    /// </summary>
    [Serializable]
    public enum UPOBSTATUS
    {
        /// <summary>
        /// Upob Status LOADING
        /// </summary>
        LOADING,
        /// <summary>
        /// Upob Status VERIFIED
        /// </summary>
        VERIFIED,
        /// <summary>
        /// Upob Status ALLOCFAILED
        /// </summary>
        ALLOCFAILED,
        /// <summary>
        /// Upob Status ERRORLOADING
        /// </summary>
        ERRORLOADING
    }

    /// <summary>
    /// FLASHSTATUS
    /// </summary>
    [Serializable]
    public enum FLASHSTATUS
    {
        /// <summary>
        /// Flash Status LOADING
        /// </summary>
        LOADING,
        /// <summary>
        /// Flash Status PROGRAMMING
        /// </summary>
        PROGRAMMING,
        /// <summary>
        /// Flash Status VERIFIED
        /// </summary>
        VERIFIED,
        /// <summary>
        /// Flash Status FAILED
        /// </summary>
        FAILED,
        /// <summary>
        /// Flash Status ERROR
        /// </summary>
        ERROR,
        /// <summary>
        /// Firmware Status ERRORLOADING
        /// </summary>
        ERRORLOADING,
        /// <summary>
        /// Firmware Status ERRORPROGRAMMING
        /// </summary>
        ERRORPROGRAMMING,
        /// <summary>
        /// Firmware Status ERRORVERIFYING
        /// </summary>
        ERRORVERIFYING,
        /// <summary>
        /// Flash Status ERASING
        /// </summary>
        ERASING,
    };

    /// <summary>
    /// FWTYPE
    /// </summary>
    public enum FWTYPE
    {
        /// <summary>
        /// FWTYPE PRIMARY
        /// </summary>
        PRIMARY,
        /// <summary>
        /// FWTYPE SECONDARY
        /// </summary>
        SECONDARY,
        /// <summary>
        /// FWTYPE PRIMARY_FPGA
        /// </summary>
        PRIMARY_FPGA,
        /// <summary>
        /// FWTYPE SECONDARY_FPGA
        /// </summary>
        SECONDARY_FPGA
    };

    /// <summary>
    /// InitialCRCValue
    /// </summary>
    public enum InitialCRCValue
    {
        /// <summary>
        /// InitialCRCValue Zeros
        /// </summary>
        Zeros = 0x0000,
        /// <summary>
        /// InitialCRCValue NonZero1
        /// </summary>
        NonZero1 = 0xFFFF,
        /// <summary>
        /// InitialCRCValue NonZero2
        /// </summary>
        NonZero2 = 0x1D0F
    }

    /// <summary>
    /// FSDIR
    /// </summary>
    public struct FSDIR
    {
        /// <summary>
        /// Name of File
        /// </summary>
        public string FileName;

        /// <summary>
        /// Length of File in Bytes
        /// </summary>
        public long LengthInBytes;

        /// <summary>
        /// Time Stamp of File
        /// </summary>
        public DateTime Stamp;
    }

    /// <summary>
    /// FSUSE
    /// </summary>
    public struct FSUSE
    {
        /// <summary>
        /// Free Space in K
        /// </summary>
        public int FreeInK;

        /// <summary>
        /// Total Space in K
        /// </summary>
        public int TotalInK;
    }

    /// <summary>
    /// POBOPERATION
    /// </summary>
    public enum POBOPERATION
    {
        /// <summary>
        /// POBOPERATION STARTFG
        /// </summary>
        STARTFG = 0x00,
        /// <summary>
        /// POBOPERATION STARTBG
        /// </summary>
        STARTBG = 0x10,
        /// <summary>
        /// POBOPERATION STOP
        /// </summary>
        STOP = 0x20,
        /// <summary>
        /// POBOPERATION SUSPEND
        /// </summary>
        SUSPEND = 0x30,
        /// <summary>
        /// POBOPERATION UNSUSPEND
        /// </summary>
        UNSUSPEND = 0x40,
        /// <summary>
        /// POBOPERATION STOPALL
        /// </summary>
        STOPALL = 0x50,
        /// <summary>
        /// POBOPERATION DEBUG
        /// </summary>
        DEBUG = 0x60,
        /// <summary>
        /// POBOPERATION STEP
        /// </summary>
        STEP = 0x70,
        /// <summary>
        /// POBOPERATION CONTINUE
        /// </summary>
        CONTINUE = 0x80
    };

    /// <summary>
    /// PlanarLoopState
    /// </summary>
    public enum PLSTATE
    {
        /// <summary>
        /// PlanarLoopState IDLE
        /// </summary>
        IDLE            = 0x00,
        /// <summary>
        /// PlanarLoopState ACTIVE
        /// </summary>
        ACTIVE          = 0x01,
        /// <summary>
        /// PlanarLoopState COMPLETE
        /// </summary>
        COMPLETE        = 0x02,
        /// <summary>
        /// PlanarLoopState STOPPING
        /// </summary>
        STOPPING        = 0x03,
        /// <summary>
        /// Values from here on are fixed explicitly to match the numbers a device reports, so
        /// renumbering or inserting a member would misread the loop state.
        /// </summary>
        STOPPING_RATELIMITED = 0x04,
        PBV_ACTIVE      = 0x05,
        PRE_TABLE       = 0x06,
        PRE_CAM         = 0x07,
        IN_TABLE        = 0x08,
        IN_CAM          = 0x09,
        TABLE_ENDING    = 0x0A,
        IN_PSMODE       = 0x0B,
        PRE_FOLLOW      = 0x0C,
        FOLLOWING       = 0x0D,
    }

    
    /// <summary>
    /// PVTSTATUS
    /// </summary>
    public struct PVTSTATUS
    {
        /// <summary>
        /// True if in PVT Mode
        /// </summary>
        public bool InPVTMode;

        /// <summary>
        /// Number of Tuples Used
        /// </summary>
        public int TuplesUsed;

        /// <summary>
        /// Number of Tuples Free
        /// </summary>
        public int TuplesFree;
    }

    /// <summary>
    /// POBSTATE
    /// </summary>
    public struct POBSTATE
    {
        /// <summary>
        /// State of Thread
        /// </summary>
        public PSTATE State;

        /// <summary>
        /// Code Offset
        /// </summary>
        public uint CodeOffset;

        /// <summary>
        /// Thread in Debug Mode when true
        /// </summary>
        public bool DebugMode;

        /// <summary>
        /// Name of POB
        /// </summary>
        public string Name;
    }

    /// <summary>
    /// POBSTATUS
    /// </summary>
    public struct POBSTATUS
    {
        /// <summary>
        /// State of Planar Loop
        /// </summary>
        public PLSTATE PositionLoopState;

        /// <summary>
        /// List of POB States
        /// </summary>
        public List<POBSTATE> POBState;
    }


    /// <summary>
    /// PSTATE
    /// </summary>
    public enum PSTATE
    {
        /// <summary>
        /// State Runs in Foreground and is Active
        /// </summary>
        ACTIVE_FG,
        /// <summary>
        /// State Runs in Background and is Active
        /// </summary>
        ACTIVE_BG,
        /// <summary>
        /// State is Stopped
        /// </summary>
        STOPPED
    }

    /// <summary>
    /// STREAMDATA_HEADER
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct STREAMDATA_HEADER
    {
        /// <summary>
        /// With sequential layout and Pack = 1 there is no padding, so the field order and widths
        /// set the byte layout exactly: seven ushorts (14 bytes), five bytes (5) and two ushorts
        /// (4) make 23 bytes. Reordering, resizing or removing any field, Reserved included, shifts
        /// every field after it.
        /// </summary>
        public ushort Sequence;
        public ushort Status;
        /// <summary>
        /// Five index slots side by side; STREAMDATA exposes the same information as the
        /// StreamIndex array.
        /// </summary>
        public ushort StreamIndex0;
        public ushort StreamIndex1;
        public ushort StreamIndex2;
        public ushort StreamIndex3;
        public ushort StreamIndex4;
        /// <summary>
        /// Five single-byte axis slots pair with the five index slots above; STREAMDATA exposes
        /// them as the StreamAxis array.
        /// </summary>
        public byte StreamAxis0;
        public byte StreamAxis1;
        public byte StreamAxis2;
        public byte StreamAxis3;
        public byte StreamAxis4;
        /// <summary>
        /// Sits after the odd run of five bytes, so with Pack = 1 it starts at an odd offset rather
        /// than being aligned.
        /// </summary>
        public ushort NPoints;
        /// <summary>
        /// Takes up the final two bytes of the layout so the total stays 23 bytes.
        /// </summary>
        public ushort Reserved;
    }

    /// <summary>
    /// STREAMDATA
    /// </summary>
    public struct STREAMDATA
    {
        /// <summary>
        /// Total number of points associated with Streaming Data Sample when multiple streams are used
        /// </summary>
        public ushort NPoints;

        /// <summary>
        /// Stream Index associated with Streaming Data Sample
        /// </summary>
        public ushort[] StreamIndex;

        /// <summary>
        /// Stream Axis associated with Streaming Data Sample
        /// </summary>
        public byte[] StreamAxis;

        /// <summary>
        /// Streaming Data Points of size NPoints
        /// </summary>
        public double[,] Data;

        /// <summary>
        /// false if streaming data has an error
        /// </summary>
        public bool ContainsData;

        /// <summary>
        /// Number of Sequence Numbers missed prior to that provided in Streaming Data Sample
        /// </summary>
        public uint DroppedSequences;

        /// <summary>
        /// Number of Packets in Receive Buffer.  This can be used as a diagnostic for late delivery.  Several packets
        /// buffered without late delivery may be a result of the Receive Buffering Feature.  A minimum buffer size
        /// can be setup from a Motion Perfect Application, and the Dispatching Watch Thread can be suspended until a 
        /// certain number of packets are ready if synchronization is desired.
        /// </summary>
        public uint PacketsBuffered;

        /// <summary>
        /// If True, denotes last packet in stream sequence
        /// </summary>
        public bool EndMarker;

        /// <summary>
        /// Sequence number associated with Streaming Data Sample
        /// </summary>
        public ushort SequenceNumber;
    }

    /// <summary>
    /// STREAMSTATUS
    /// </summary>
    public struct STREAMSTATUS
    {
        /// <summary>
        /// Four independent fields; no field here depends on another, so each can be read on its
        /// own.
        /// </summary>
        public bool Accumulating;
        public bool Missed;
        public bool Overflow;
        /// <summary>
        /// Unsigned, so the count is never negative.
        /// </summary>
        public uint NTuplesInBuffer;
    }
}
