// Stand-in for an IP drive or controller, written for this project from the IP client's code
// (ZALLETO/IP.cs); it is not the device's firmware. It keeps the device's state (the
// Virtual drive's parameter table, files, POBs, global variables, capture) and answers the
// commands of the IP link from that state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using ZALLETO;

namespace DeviceStandIn
{
    /// <summary>
    /// One device: a drive (Axes = 0) or a controller whose parameters carry "@1".."@Axes".
    /// Handle is called for each request under the device's lock.
    /// </summary>
    public class Device
    {
        public readonly string Name;
        public readonly int Axes;
        public const string Version = "1.00";
        const int TotalK = 4096;
        static readonly string[] FirmwareImages = { "MAPP.bin", "MXIL.bit", "SAPP.bin", "SXIL.bit" };

        class Entry
        {
            public PARAM P;
            public string Name;
            public string BaseName;
            public int Axis;
        }

        class DeviceFile
        {
            public byte[] Data;
            public DateTime Stamp;
        }

        class Pob
        {
            public string Name;
            public PSTATE State = PSTATE.STOPPED;
            public uint Offset;
            public bool Debug;
            public byte[] Code;
        }

        readonly List<Entry> table = new List<Entry>();
        readonly Dictionary<string, Entry> byName = new Dictionary<string, Entry>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        // The Virtual drive makes the readings of parameters that hold no stored value.
        readonly Virtual generator = new Virtual();
        readonly Dictionary<ushort, int> opSizes = OpSizes();
        readonly SortedDictionary<string, DeviceFile> files = new SortedDictionary<string, DeviceFile>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> loadedPobs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        readonly List<Pob>[] pobs;
        readonly SortedDictionary<string, object> globals = new SortedDictionary<string, object>();
        TimeSpan clockOffset = TimeSpan.Zero;
        DateTime firmwareStamp;
        byte[] capSetup;
        DateTime capEnd;
        bool capturing;
        byte[] capData;

        /// <summary>Counts the changes of the global variable table; a connection that has not read the table since gets GIB bit 6.</summary>
        public int GlobalsVersion { get; private set; }

        /// <summary>Name of a firmware image uploaded since the last reboot, or null.</summary>
        public string FirmwareUploaded { get; private set; }

        DateTime Now { get { return DateTime.Now + clockOffset; } }

        public Device(string name, int axes)
        {
            Name = name;
            Axes = axes;
            firmwareStamp = File.GetLastWriteTime(typeof(Device).Assembly.Location);
            pobs = new List<Pob>[Math.Max(1, axes) + 1];
            for (int a = 0; a < pobs.Length; a++)
                pobs[a] = new List<Pob>();

            // The Virtual drive's data, read as Virtual.cs reads it.
            ResourceManager rs = new ResourceManager("ZALLETO.Properties.Resources", typeof(IALLNET).Assembly);
            var dictionary = (SerializableDictionary<string, PARAM>)Util.DeserializeObject(rs.GetString("VirtualDictionary"), typeof(SerializableDictionary<string, PARAM>));
            var stored = (SerializableSortedDictionary<string, object>)Util.DeserializeObject(rs.GetString("VirtualValues"), typeof(SerializableSortedDictionary<string, object>));
            for (int axis = axes > 0 ? 1 : 0; axis <= axes; axis++)
            {
                foreach (PARAM p in dictionary.Values.OrderBy(x => x.Index))
                {
                    var e = new Entry { P = p, BaseName = p.Name, Axis = axis, Name = axis > 0 ? p.Name + "@" + axis : p.Name };
                    table.Add(e);
                    byName[e.Name] = e;
                    if (stored.ContainsKey(p.Name))
                        values[e.Name] = stored[p.Name];
                }
            }
        }

        /// <summary>A global variable of the device's table: an Int32 when the text is one, else a float.</summary>
        public void DefineGlobal(string name, string value)
        {
            int i;
            globals[name.ToUpper()] = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? (object)i : float.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>AXSTAT: two bits per axis, axis 1 lowest; 0 disabled, 1 enabled, 3 faulted.</summary>
        public uint AxisStatus()
        {
            uint stat = 0;
            for (int axis = Math.Max(1, Axes); axis >= 1; axis--)
            {
                string suffix = Axes > 0 ? "@" + axis : string.Empty;
                uint s = Equals(Value("FAULTED" + suffix), "ON") ? 3u : Equals(Value("EN" + suffix), "ON") ? 1u : 0u;
                stat = (stat << 2) | s;
            }
            return stat;
        }

        /// <summary>The request's reply payload; err is the ERR byte of the reply (1 = not found or failed).</summary>
        public byte[] Handle(string cmd, byte[] p, out byte err)
        {
            err = 0;
            var r = new List<byte>();
            switch (cmd)
            {
                case "PING":
                    break;
                case "GETN":
                    r.AddRange(Encoding.ASCII.GetBytes(Name));
                    break;
                case "INFO":
                    r.AddRange(Encoding.ASCII.GetBytes(Name + "\0" + Version + "\0" + firmwareStamp.ToString("MMM dd yyyy", CultureInfo.InvariantCulture) + "\0" + firmwareStamp.ToString("HH:mm:ss", CultureInfo.InvariantCulture) + "\0"));
                    r.Add(0);
                    r.Add(0);
                    r.AddRange(BitConverter.GetBytes((1 << 6) | (Axes > 0 ? 1 << 15 : 0)));
                    break;
                case "DCTA":
                    r.AddRange(BitConverter.GetBytes((ushort)table.Count));
                    foreach (Entry e in table)
                        r.AddRange(DictionaryEntry(e));
                    break;
                case "GETV":
                    for (int i = 0; i + 1 < p.Length; i += 2)
                    {
                        int index = BitConverter.ToUInt16(p, i);
                        r.AddRange(index < table.Count ? Encode(table[index], Value(table[index].Name)) : new byte[8]);
                    }
                    break;
                case "PUTV":
                    for (int i = 0; i + 10 <= p.Length; i += 10)
                        r.Add(Put(BitConverter.ToUInt16(p, i), p.Skip(i + 2).Take(8).ToArray()) ? (byte)0 : (byte)1);
                    break;
                case "GLOB":
                    foreach (string name in globals.Keys)
                        r.AddRange(Encoding.ASCII.GetBytes(name + "\0"));
                    break;
                case "GGLB":
                    {
                        object v;
                        if (!globals.TryGetValue(Encoding.ASCII.GetString(p).TrimEnd('\0').ToUpper(), out v))
                            err = 1;
                        else if (v is int)
                            r.AddRange(new byte[] { 0 }.Concat(BitConverter.GetBytes((int)v)));
                        else if (v is long)
                            r.AddRange(new byte[] { 1 }.Concat(BitConverter.GetBytes((long)v)));
                        else if (v is float)
                            r.AddRange(new byte[] { 2 }.Concat(BitConverter.GetBytes((float)v)));
                        else
                            r.AddRange(new byte[] { 3 }.Concat(BitConverter.GetBytes((double)v)));
                    }
                    break;
                case "GALL":
                    foreach (var g in globals)
                    {
                        r.AddRange(Encoding.ASCII.GetBytes(g.Key + "\0"));
                        r.AddRange(BitConverter.GetBytes(Convert.ToSingle(g.Value)));
                    }
                    break;
                case "PGLB":
                    err = PutGlobal(p) ? (byte)0 : (byte)1;
                    break;
                case "FDIR":
                    foreach (var f in files)
                        r.AddRange(Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2};", f.Key, f.Value.Data.Length, (long)(f.Value.Stamp - new DateTime(1970, 1, 1)).TotalSeconds)));
                    break;
                case "FREE":
                    r.AddRange(BitConverter.GetBytes(TotalK - files.Values.Sum(f => (f.Data.Length + 1023) / 1024)));
                    r.AddRange(BitConverter.GetBytes(TotalK));
                    break;
                case "DNLD":
                    {
                        DeviceFile f;
                        if (files.TryGetValue(CString(p, 0), out f))
                            r.AddRange(f.Data);
                        else
                            err = 1;
                    }
                    break;
                case "UPLD":
                    err = Upload(p) ? (byte)0 : (byte)1;
                    break;
                case "FDEL":
                    err = Delete(p) ? (byte)0 : (byte)1;
                    break;
                case "SPOB":
                    if (p.Length < 1 || p[0] >= pobs.Length)
                    {
                        err = 1;
                        break;
                    }
                    r.Add((byte)(pobs[p[0]].Any(x => x.State != PSTATE.STOPPED) ? PLSTATE.ACTIVE : PLSTATE.IDLE));
                    foreach (Pob x in pobs[p[0]])
                    {
                        r.Add((byte)x.State);
                        r.AddRange(BitConverter.GetBytes(x.Offset));
                        r.Add(x.Debug ? (byte)1 : (byte)0);
                        r.AddRange(Encoding.ASCII.GetBytes(x.Name + "\0"));
                    }
                    break;
                case "CPOB":
                    err = ControlPob(p) ? (byte)0 : (byte)1;
                    break;
                case "PREP":
                    // Ready for a new set of POBs: everything stops and the load table empties.
                    StopAll();
                    loadedPobs.Clear();
                    break;
                case "CAPI":
                    if (p.Length < 26)
                    {
                        err = 1;
                        break;
                    }
                    capSetup = p;
                    capData = null;
                    capturing = p[0] != 1;
                    // Interval n is n * 0.5 ms (0 is 0.05 ms); the capture fills depth rows.
                    capEnd = DateTime.Now.AddSeconds(BitConverter.ToUInt16(p, 2) * (p[1] == 0 ? 0.05e-3 : p[1] * 0.5e-3));
                    break;
                case "CAPS":
                    if (p.Length > 0 && p[0] == 1)
                        capturing = false;
                    else if (capturing && DateTime.Now >= capEnd)
                        FinishCapture();
                    r.Add(capturing ? (byte)1 : (byte)0);
                    break;
                case "CAPD":
                    if (capData == null)
                        err = 1;
                    else
                        r.AddRange(capData);
                    break;
                case "RSTC":
                    foreach (Entry e in table.Where(x => x.BaseName == "FAULTED" || x.BaseName == "FHW" || x.BaseName == "FSW"))
                        values[e.Name] = e.BaseName == "FAULTED" ? (object)"OFF" : 0u;
                    break;
                case "MISC":
                    err = Misc(p) ? (byte)0 : (byte)1;
                    break;
                case "STRM":
                    // Streaming starts and ends without data: no stream is sent.
                    break;
                case "SLVS":
                    for (int axis = 1; axis <= Axes; axis++)
                        r.AddRange(Encoding.ASCII.GetBytes("SLV" + axis + "," + Version + ";ILP:50u\0"));
                    break;
                default:
                    err = 1;
                    break;
            }
            return r.ToArray();
        }

        /// <summary>
        /// The device restarts: an uploaded firmware image is programmed (its file goes, and the
        /// firmware date becomes now), programs and capture stop.
        /// </summary>
        public void Reboot()
        {
            if (FirmwareUploaded != null)
            {
                files.Remove(FirmwareUploaded);
                firmwareStamp = Now;
                FirmwareUploaded = null;
            }
            StopAll();
            capturing = false;
        }

        object Value(string name)
        {
            object v;
            if (values.TryGetValue(name, out v))
                return v;
            Entry e;
            return byName.TryGetValue(name, out e) ? generator.ValueFor(e.BaseName) : null;
        }

        byte[] DictionaryEntry(Entry e)
        {
            var r = new List<byte>();
            PARAM p = e.P;
            bool text = p.EValues != null || p.PType == PTYPE.CAPTURE;
            // A parameter without a range (Min == Max) takes any value, as it does on the Virtual drive.
            PFLAGS flags = p.PFlags | (p.MinValue >= p.MaxValue ? PFLAGS.NOMINMAX : 0);
            r.Add(text ? (byte)1 : (byte)0);
            r.Add(e.Axis > 0 ? (byte)e.Axis : (byte)0xFF);
            r.Add((byte)p.PType);
            if (text)
                r.Add((byte)p.AltType);
            r.Add((byte)p.Category);
            r.AddRange(BitConverter.GetBytes((int)flags));
            if (!text)
            {
                r.AddRange(BitConverter.GetBytes(p.MinValue));
                r.AddRange(BitConverter.GetBytes(p.MaxValue));
                r.AddRange(BitConverter.GetBytes(p.Scale == 0 ? 1.0 : p.Scale));
            }
            r.Add((byte)Width(p));
            byte[] s = Encoding.ASCII.GetBytes(e.BaseName + "\0" + (text ? string.Join(" ", p.EValues ?? new string[0]) : p.Format ?? string.Empty));
            r.AddRange(BitConverter.GetBytes((ushort)s.Length));
            r.AddRange(s);
            return r.ToArray();
        }

        /// <summary>The value's width by its type; the Virtual drive's table gives no widths or scales.</summary>
        static int Width(PARAM p)
        {
            switch (p.PType)
            {
                case PTYPE.INT16: case PTYPE.UINT16: case PTYPE.INT16E: return 2;
                case PTYPE.INT32: case PTYPE.UINT32: case PTYPE.FLOAT: case PTYPE.SMALL: case PTYPE.LARGE: return 4;
                case PTYPE.INT64: case PTYPE.UINT64: case PTYPE.DOUBLE: return 8;
                default: return 1;
            }
        }

        /// <summary>A value in the 8 bytes GETV sends, as the parameter's type lays it out.</summary>
        static byte[] Encode(Entry e, object v)
        {
            byte[] b = new byte[8];
            if (v == null)
                return b;
            IFormatProvider ic = CultureInfo.InvariantCulture;
            byte[] x;
            try
            {
                switch (e.P.PType)
                {
                    case PTYPE.STATUS: case PTYPE.UINT8: x = new[] { Convert.ToByte(v, ic) }; break;
                    case PTYPE.INT8: x = new[] { (byte)Convert.ToSByte(v, ic) }; break;
                    case PTYPE.ENUM: x = new[] { (byte)Math.Max(0, Array.IndexOf(e.P.EValues ?? new string[0], v.ToString())) }; break;
                    case PTYPE.INT16: case PTYPE.INT16E: x = BitConverter.GetBytes(Convert.ToInt16(v, ic)); break;
                    case PTYPE.INT32: x = BitConverter.GetBytes(Convert.ToInt32(v, ic)); break;
                    case PTYPE.INT64: x = BitConverter.GetBytes(Convert.ToInt64(v, ic)); break;
                    case PTYPE.UINT16: x = BitConverter.GetBytes(Convert.ToUInt16(v, ic)); break;
                    case PTYPE.UINT32: x = BitConverter.GetBytes(Convert.ToUInt32(v, ic)); break;
                    case PTYPE.UINT64: x = BitConverter.GetBytes(Convert.ToUInt64(v, ic)); break;
                    case PTYPE.FLOAT: case PTYPE.SMALL: case PTYPE.LARGE: x = BitConverter.GetBytes((float)Convert.ToDouble(v, ic)); break;
                    case PTYPE.DOUBLE: x = BitConverter.GetBytes(Convert.ToDouble(v, ic)); break;
                    default: x = new byte[0]; break;
                }
            }
            catch (Exception)
            {
                x = new byte[0];
            }
            Array.Copy(x, b, x.Length);
            return b;
        }

        /// <summary>PUTV of one parameter: kept when it is writeable and the value fits its type.</summary>
        bool Put(int index, byte[] b)
        {
            if (index >= table.Count)
                return false;
            Entry e = table[index];
            if ((e.P.PFlags & PFLAGS.WRITEABLE) != PFLAGS.WRITEABLE)
                return false;
            object v;
            switch (e.P.PType)
            {
                case PTYPE.STATUS: case PTYPE.UINT8: v = b[0]; break;
                case PTYPE.INT8: v = (sbyte)b[0]; break;
                case PTYPE.ENUM:
                    int i = BitConverter.ToInt32(b, 0);
                    if (e.P.EValues == null || i < 0 || i >= e.P.EValues.Length)
                        return false;
                    v = e.P.EValues[i];
                    break;
                case PTYPE.INT16: case PTYPE.INT16E: v = BitConverter.ToInt16(b, 0); break;
                case PTYPE.INT32: v = BitConverter.ToInt32(b, 0); break;
                case PTYPE.INT64: v = BitConverter.ToInt64(b, 0); break;
                case PTYPE.UINT16: v = BitConverter.ToUInt16(b, 0); break;
                case PTYPE.UINT32: v = BitConverter.ToUInt32(b, 0); break;
                case PTYPE.UINT64: v = BitConverter.ToUInt64(b, 0); break;
                case PTYPE.FLOAT: case PTYPE.SMALL: case PTYPE.LARGE: v = (double)BitConverter.ToSingle(b, 0); break;
                case PTYPE.DOUBLE: v = BitConverter.ToDouble(b, 0); break;
                default: return false;
            }
            values[e.Name] = v;
            return true;
        }

        bool PutGlobal(byte[] p)
        {
            int z = Array.IndexOf(p, (byte)0);
            if (z <= 0 || z + 1 >= p.Length)
                return false;
            string name = Encoding.ASCII.GetString(p, 0, z).ToUpper();
            int n = p.Length - z - 2;
            object v;
            switch (p[z + 1])
            {
                case 0: if (n < 4) return false; v = BitConverter.ToInt32(p, z + 2); break;
                case 1: if (n < 8) return false; v = BitConverter.ToInt64(p, z + 2); break;
                case 2: if (n < 4) return false; v = BitConverter.ToSingle(p, z + 2); break;
                case 3: if (n < 8) return false; v = BitConverter.ToDouble(p, z + 2); break;
                default: return false;
            }
            if (!globals.ContainsKey(name))
                GlobalsVersion++;
            globals[name] = v;
            return true;
        }

        static string CString(byte[] p, int start)
        {
            int z = Array.IndexOf(p, (byte)0, start);
            return Encoding.ASCII.GetString(p, start, (z < 0 ? p.Length : z) - start);
        }

        void Store(string name, byte[] data)
        {
            files[name] = new DeviceFile { Data = data, Stamp = Now };
        }

        bool Upload(byte[] p)
        {
            if (p.Length < 2)
                return false;
            if (p[0] == 3)
            {
                // On-the-fly POB: axis, 'F' or 'B', 0, code; it runs at once.
                if (p.Length < 4 || p[1] >= pobs.Length)
                    return false;
                Pob x = FindPob(p[1], "OTF", true);
                x.Code = p.Skip(4).ToArray();
                x.State = p[2] == 'B' ? PSTATE.ACTIVE_BG : PSTATE.ACTIVE_FG;
                x.Offset = 0;
                x.Debug = false;
                return true;
            }
            string name = CString(p, 1);
            byte[] data = p.Skip(1 + name.Length + 1).ToArray();
            if (name.Length == 0 || p[0] > 3)
                return false;
            if (p[0] < 2)
            {
                if (!name.EndsWith(".POB", StringComparison.OrdinalIgnoreCase))
                    return false;
                Store(name, data);
                if (p[0] == 1)
                    loadedPobs.Add(name);
                return true;
            }
            Store(name, data);
            if (FirmwareImages.Contains(name, StringComparer.OrdinalIgnoreCase))
                FirmwareUploaded = name;
            return true;
        }

        bool Delete(byte[] p)
        {
            if (p.Length < 1)
                return false;
            switch (p[0])
            {
                case 1:
                    loadedPobs.Remove(CString(p, 1));
                    return files.Remove(CString(p, 1));
                case 2:
                    var pattern = new Regex("^" + Regex.Escape(CString(p, 1)).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
                    foreach (string f in files.Keys.Where(k => pattern.IsMatch(k)).ToList())
                        files.Remove(f);
                    return true;
            }
            return false;
        }

        Pob FindPob(int axis, string name, bool create)
        {
            Pob x = pobs[axis].FirstOrDefault(q => string.Equals(q.Name, name, StringComparison.OrdinalIgnoreCase));
            if (x == null && create)
                pobs[axis].Add(x = new Pob { Name = name });
            return x;
        }

        void StopAll()
        {
            foreach (var a in pobs)
                foreach (Pob x in a)
                {
                    x.State = PSTATE.STOPPED;
                    x.Debug = false;
                }
        }

        /// <summary>CPOB: (operation | axis) and the POB's name, or STOPALL alone.</summary>
        bool ControlPob(byte[] p)
        {
            if (p.Length < 1)
                return false;
            var op = (POBOPERATION)(p[0] & 0xF0);
            if (op == POBOPERATION.STOPALL)
            {
                StopAll();
                return true;
            }
            int axis = p[0] & 0x0F;
            string name = CString(p, 1);
            if (axis >= pobs.Length)
                return false;
            DeviceFile file;
            bool start = op == POBOPERATION.STARTFG || op == POBOPERATION.DEBUG;
            if (start && !files.TryGetValue(name + ".POB", out file))
                return false;
            Pob x = FindPob(axis, name, start);
            if (x == null)
                return false;
            switch (op)
            {
                case POBOPERATION.STARTFG:
                case POBOPERATION.DEBUG:
                    x.Code = files[name + ".POB"].Data;
                    x.State = PSTATE.ACTIVE_FG;
                    x.Offset = 0;
                    x.Debug = op == POBOPERATION.DEBUG;
                    break;
                case POBOPERATION.STEP:
                    if (!x.Debug || x.State == PSTATE.STOPPED)
                        return false;
                    // One instruction: the opcode word tells how many words it takes.
                    int words;
                    ushort opcode = x.Offset + 1 < x.Code.Length ? BitConverter.ToUInt16(x.Code, (int)x.Offset) : (ushort)0;
                    x.Offset += 2 * (uint)(opSizes.TryGetValue(opcode, out words) ? words : 1);
                    if (x.Offset >= x.Code.Length)
                    {
                        x.State = PSTATE.STOPPED;
                        x.Debug = false;
                    }
                    break;
                case POBOPERATION.CONTINUE:
                    if (x.State == PSTATE.STOPPED)
                        return false;
                    x.Debug = false;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>Words per instruction of the AML instruction set, by opcode word.</summary>
        static Dictionary<ushort, int> OpSizes()
        {
            var sizes = new Dictionary<ushort, int>();
            foreach (Type t in typeof(AMLCompiler.OP).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(AMLCompiler.OP)) && !t.IsAbstract))
                foreach (var c in t.GetConstructors())
                {
                    try
                    {
                        var op = (AMLCompiler.OP)c.Invoke(c.GetParameters().Select(a => a.ParameterType == typeof(string) ? "L" : Activator.CreateInstance(a.ParameterType)).ToArray());
                        if (op.bop != null && op.bop.Length > 0 && !sizes.ContainsKey(op.bop[0]))
                            sizes[op.bop[0]] = op.bop.Length;
                    }
                    catch (Exception)
                    {
                    }
                }
            return sizes;
        }

        /// <summary>
        /// The capture ends: its rows are sampled from the parameter values, kept for CAPD and
        /// saved as the next FLASHnn.CAP file.
        /// </summary>
        void FinishCapture()
        {
            capturing = false;
            byte interval = capSetup[1];
            ushort rows = BitConverter.ToUInt16(capSetup, 2);
            var names = new string[4];
            for (int i = 0; i < 4; i++)
                names[i] = CaptureName(BitConverter.ToUInt16(capSetup, 6 + 2 * i));
            var columns = new List<byte>();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < rows; j++)
                    columns.AddRange(BitConverter.GetBytes(names[i] == null ? 0f : Convert.ToSingle(Value(names[i]) ?? 0, CultureInfo.InvariantCulture)));
            var d = new List<byte> { interval };
            d.AddRange(BitConverter.GetBytes(rows));
            d.AddRange(new byte[8]);
            capData = d.Concat(columns).ToArray();

            var file = new List<byte>();
            file.AddRange(BitConverter.GetBytes((ushort)0));
            file.AddRange(BitConverter.GetBytes(rows));
            file.Add(interval);
            file.AddRange(capSetup.Skip(14).Take(12)); // trigger, trigger mode, trig1, trig2
            file.AddRange(capSetup.Skip(6).Take(8)); // the four variables
            file.AddRange(columns);
            int n = 0;
            while (files.ContainsKey(string.Format("FLASH{0:00}.CAP", n)))
                n++;
            Store(string.Format("FLASH{0:00}.CAP", n), file.ToArray());
        }

        /// <summary>The parameter a capture variable code names ("IQ@1" is IQ, or IQ@1 on a controller).</summary>
        string CaptureName(ushort code)
        {
            string v = IALLNET.FromCaptureVariable(code);
            if (v == "NONE" || v == "????")
                return null;
            string name = Axes > 0 ? v : v.Substring(0, v.IndexOf('@'));
            return byName.ContainsKey(name) ? name : null;
        }

        bool Misc(byte[] p)
        {
            if (p.Length < 1)
                return false;
            switch ((char)p[0])
            {
                case 'T':
                    // sec, min, hour, day, month, year - 2000 as two hex digits each.
                    if (p.Length < 13)
                        return false;
                    int[] f = new int[6];
                    for (int i = 0; i < 6; i++)
                        f[i] = Convert.ToInt32(Encoding.ASCII.GetString(p, 1 + 2 * i, 2), 16);
                    try
                    {
                        clockOffset = new DateTime(2000 + f[5], f[4], f[3], f[2], f[1], f[0]) - DateTime.Now;
                    }
                    catch (ArgumentException)
                    {
                        return false;
                    }
                    return true;
                case 'C':
                case 'L':
                    return true;
            }
            return false;
        }
    }
}
