using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;

namespace ZALLETO
{
    /// <summary>
    /// Helpers shared by the device classes and the program: hex and base-85 codecs, formats,
    /// fault texts, name hashes and the parameter database.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Parameter database file shipped beside this assembly; its first line names the fields.
        /// </summary>
        public const string DB_FILE = "ParameterDB.csv";

        private static Dictionary<string, string[]> db;
        private static string[] dbFields;

        /// <summary>
        /// Display text per CATEGORY value; null hides the category (vendor debugging and
        /// parameters kept out of configuration files).
        /// </summary>
        private static readonly string[] categoryNames = {
            "Motor", "Current Loop", "Current & Voltage Loop", "Current, Velocity & Position Loop",
            "Trajectory", "I/O", "Feedback Monitor", "Feedback Emulation", "Platform",
            "Status & Limits", "Configuration", null, "Serial Port", null, "Rotary Device",
            "Capture", "Commands", "Auxiliary PID" };

        public static bool IsMonoCLR
        {
            get { return Type.GetType("Mono.Runtime") != null; }
        }

        public static bool IsMicrosoftCLR
        {
            get { return !IsMonoCLR; }
        }

        /// <summary>
        /// "{id} a.b.c.d" gives id; a bare address is its own name.
        /// </summary>
        public static string getUniqueNameFromIP(string portName)
        {
            if (portName.StartsWith("{") && portName.Contains("}"))
                return portName.Substring(1, portName.IndexOf('}') - 1).Trim();
            return portName.Trim();
        }

        /// <summary>
        /// Upper-case hex digits, most significant first and zero padded: (3, 4095) gives "FFF".
        /// </summary>
        public static byte[] encodeBase16(int digits, int value)
        {
            byte[] buf = new byte[digits];
            encodeBase16(buf, 0, digits, value);
            return buf;
        }

        public static void encodeBase16(byte[] buf, int offset, int digits, int value)
        {
            for (int i = digits - 1; i >= 0; i--, value >>= 4)
                buf[offset + i] = (byte)"0123456789ABCDEF"[value & 0xF];
        }

        /// <summary>
        /// Value of one hex digit character, or -1 when it is none.
        /// </summary>
        public static int decodeBase16(int ch)
        {
            if (ch >= '0' && ch <= '9') return ch - '0';
            if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
            if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
            return -1;
        }

        /// <summary>
        /// IEEE-754 bits sent as hex with the least significant byte first, as ValueFor reads
        /// them: 16 digits hold a double, 8 digits a single.
        /// </summary>
        public static double HEXtoDOUBLE(string s)
        {
            byte[] b = hexBytes(s);
            return b.Length >= 8 ? BitConverter.ToDouble(b, 0) : BitConverter.ToSingle(b, 0);
        }

        public static float HEXtoSINGLE(string s)
        {
            return BitConverter.ToSingle(hexBytes(s), 0);
        }

        private static byte[] hexBytes(string s)
        {
            byte[] b = new byte[Math.Max(4, s.Length / 2)];
            for (int i = 0; i < s.Length / 2; i++)
                b[i] = (byte)(decodeBase16(s[2 * i]) * 16 + decodeBase16(s[2 * i + 1]));
            return b;
        }

        /// <summary>
        /// Five base-85 characters ('!' = 0 to 'u' = 84), most significant first, hold the 32 bits
        /// of a single.
        /// </summary>
        public static float U85toSINGLE(string s)
        {
            uint v = 0;
            foreach (char c in s)
                v = unchecked(v * 85 + (uint)(c - '!'));
            return BitConverter.ToSingle(BitConverter.GetBytes(v), 0);
        }

        /// <summary>
        /// Turns the device's printf format into a composite format for string.Format: "%.3f"
        /// gives "{0:0.000}", "%d" gives "{0:0}", hex parameters give "{0:X}". "DT:" formats and
        /// formats already in composite form are kept; no format gives null.
        /// </summary>
        public static string ConvertToFormat(PFLAGS flags, string deviceFormat)
        {
            if ((flags & PFLAGS.VIEWHEX) == PFLAGS.VIEWHEX)
                return "{0:X}";
            if (string.IsNullOrEmpty(deviceFormat))
                return null;
            if (deviceFormat.StartsWith("DT:") || deviceFormat.Contains("{0"))
                return deviceFormat;
            Match m = Regex.Match(deviceFormat, @"%[-+ #0]*(\d*)(?:\.(\d+))?[lhL]*([diuxXfFeEgGs])");
            if (!m.Success)
                return null;
            int prec = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 6;
            string decimals = prec > 0 ? "." + new string('0', prec) : string.Empty;
            string spec;
            switch (m.Groups[3].Value.ToLower())
            {
                case "x": spec = ":X" + m.Groups[1].Value; break;
                case "f": spec = ":0" + decimals; break;
                case "e": spec = ":0" + decimals + "E+00"; break;
                case "g": spec = ":G" + (m.Groups[2].Success ? m.Groups[2].Value : string.Empty); break;
                case "s": spec = string.Empty; break;
                default: spec = ":0"; break;
            }
            return escape(deviceFormat.Substring(0, m.Index)) + "{0" + spec + "}" + escape(deviceFormat.Substring(m.Index + m.Length));
        }

        private static string escape(string s)
        {
            return s.Replace("{", "{{").Replace("}", "}}").Replace("%%", "%");
        }

        public static string[] DecodeHWFaults(uint faults)
        {
            return decodeBits(faults, "Hardware");
        }

        public static string[] DecodeSWFaults(uint faults)
        {
            return decodeBits(faults, "Software");
        }

        public static string[] DecodeMFault1(uint faults)
        {
            return decodeBits(faults, "Motor");
        }

        /// <summary>
        /// One text per set bit, lowest bit first; the firmware's bit names are not known here.
        /// </summary>
        private static string[] decodeBits(uint faults, string kind)
        {
            List<string> s = new List<string>();
            for (int i = 0; i < 32; i++)
                if ((faults & (1u << i)) != 0)
                    s.Add(kind + " fault bit " + i + " (0x" + (1u << i).ToString("X8") + ")");
            return s.ToArray();
        }

        /// <summary>
        /// Choices for a hashed parameter: every parameter name of the dictionary, sorted.
        /// </summary>
        public static string[] VariableList(Dictionary<string, PARAM> dictionary)
        {
            return dictionary.Keys.OrderBy(k => k, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// 32-bit FNV-1a hash of a variable name.
        /// </summary>
        public static uint ValueHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name)
                h = unchecked((h ^ c) * 16777619);
            return h;
        }

        public static string FindValueHash(Dictionary<string, PARAM> dictionary, uint hash)
        {
            foreach (string name in dictionary.Keys)
                if (ValueHash(name) == hash)
                    return name;
            return null;
        }

        /// <summary>
        /// Called on the worker thread, so it only gives up the time slice.
        /// </summary>
        public static void DoEvents()
        {
            Thread.Yield();
        }

        public static object DeserializeObject(string xml, Type type)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }

        /// <summary>
        /// A field ("units", "description", "row", "col") of the parameter database; the name
        /// is matched without its "@n" suffix and regardless of case. Null when unknown.
        /// </summary>
        public static string lookupInDB(IALLNET dc, string parameter, string field)
        {
            lock (categoryNames)
            {
                if (db == null)
                    loadDB();
            }
            int at = parameter.IndexOf('@');
            string[] entry;
            int f = Array.IndexOf(dbFields, field.ToLower());
            if (f < 1 || !db.TryGetValue(at >= 0 ? parameter.Substring(0, at) : parameter, out entry))
                return null;
            return f < entry.Length ? entry[f] : null;
        }

        public static int lookupInDBAsInt(IALLNET dc, string parameter, string field)
        {
            int value;
            return int.TryParse(lookupInDB(dc, parameter, field), out value) ? value : -1;
        }

        private static void loadDB()
        {
            db = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            dbFields = new string[0];
            string path = Path.Combine(Path.GetDirectoryName(typeof(Util).Assembly.Location), DB_FILE);
            if (!File.Exists(path))
                return;
            string[] lines = File.ReadAllLines(path);
            dbFields = lines[0].ToLower().Split(',');
            foreach (string line in lines.Skip(1).Where(l => l.Length > 0))
            {
                // The last field (the description) may hold commas.
                string[] entry = line.Split(new char[] { ',' }, dbFields.Length);
                db[entry[0]] = entry;
            }
        }

        /// <summary>
        /// Axis number for an index of the Axis Selector, which lists Master (0) and Axis 1..6.
        /// </summary>
        public static int GetAxis(int selectedIndex)
        {
            return selectedIndex;
        }

        public static string CategoryAsString(CATEGORY category)
        {
            return (int)category < categoryNames.Length ? categoryNames[(int)category] : null;
        }

        /// <summary>
        /// Current-loop PI design: the zero cancels the winding's R/L pole and the crossover sits
        /// at a twentieth of the loop rate, so Kp = L wc and Ki = R wc. The phase margin allows for
        /// one and a half samples of computation and PWM delay.
        /// </summary>
        public static PIDGains TuneIPID(double loopHz, double rmOhm, double lmHenry)
        {
            double wc = 2 * Math.PI * loopHz / 20;
            PIDGains gains = new PIDGains();
            gains.Kp = lmHenry * wc;
            gains.Ki = rmOhm * wc;
            gains.PhaseMarginInDegrees = 90 - wc * 1.5 / loopHz * 180 / Math.PI;
            gains.ThreeDBFrequency = wc / (2 * Math.PI);
            return gains;
        }

        /// <summary>
        /// Input functions; the index is the value stored in $CONInn, and bit 7 (128) inverts the
        /// input.
        /// </summary>
        public static string[] getInputConfigurationNames()
        {
            return new string[] { "NONE", "ENABLE", "RESET", "FORWARD LIMIT", "REVERSE LIMIT", "HOME", "QUICK STOP", "START" };
        }

        /// <summary>
        /// Output functions; the index is the value stored in $CONOnn, and bit 7 (128) inverts the
        /// output.
        /// </summary>
        public static string[] getOutputConfigurationNames()
        {
            return new string[] { "NONE", "FAULT", "READY", "ENABLED", "BRAKE", "IN POSITION", "MOVING" };
        }

        /// <summary>
        /// Text for a negative .CSTAT result of auto-configuration.
        /// </summary>
        public static string DecodeConfigurationFault(int code)
        {
            return "Auto-configuration failed with error " + code + ".";
        }
    }
}
