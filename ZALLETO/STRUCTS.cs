/*
 * Defines data holders for device parameters, capture results and PID gains. PARAM implements
 * IConvertible so a parameter descriptor can be passed where a number is expected. Every
 * conversion except ToString and GetTypeCode goes through AsDouble. AsDouble reads the owning
 * device's ParameterValues entry for Name on each call, so each result reflects the value at that
 * moment. ToString formats the same live value instead. CaptureResults and PIDGains are plain
 * public-field containers.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALLETO
{
    /// <summary>
    /// Parameter descriptor; its value is read live from DriveOrController.ParameterValues by Name.
    /// </summary>
    [Serializable]
    public struct PARAM : IConvertible
    {
        public ALTTYPE AltType;
        public CATEGORY Category;
        /// <summary>
        /// The owning device is not serialized, so a deserialized PARAM has it null and every
        /// conversion then fails.
        /// </summary>
        [XmlIgnore]
        public IALLNET DriveOrController;
        public string[] EValues;
        /// <summary>
        /// XML serialization writes this field as element "index", while the other fields keep
        /// their own names.
        /// </summary>
        [XmlElement("index")]
        public int Index;
        public double MaxValue;
        public double MinValue;
        public string Format;
        public int WidthInBytes;
        public string Name;
        /// <summary>
        /// AsDouble returns the stored value as is, so no conversion here applies Scale, Offset,
        /// MinValue or MaxValue.
        /// </summary>
        public double Offset;
        public PFLAGS PFlags;
        public double Scale;
        public PTYPE PType;

        #region IConvertible

        /// <summary>
        /// Reports Object because the struct is not itself a primitive, but Convert still calls the
        /// interface methods below.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// Any nonzero value gives true; NaN also gives true, since NaN != 0 holds.
        /// </summary>
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return (AsDouble() != 0);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            // Convert rounds to nearest, ties to even, and throws OverflowException out of range;
            // 2.5 gives 2.
            return Convert.ToByte(AsDouble());
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            return Convert.ToChar(AsDouble());
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return Convert.ToDateTime(AsDouble());
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(AsDouble());
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return AsDouble();
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(AsDouble());
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            // Uses the same banker's rounding as ToByte, so -2.5 gives -2 and 3.5 gives 4; values
            // past the int range throw OverflowException.
            return Convert.ToInt32(AsDouble());
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(AsDouble());
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(AsDouble());
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(AsDouble());
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // The provider is not passed on, so ChangeType uses the current culture; this matters
            // when conversionType is string.
            return Convert.ChangeType(AsDouble(), conversionType);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(AsDouble());
        }

        /// <summary>
        /// Negative values can still pass if they round to zero: -0.4 gives 0, while -0.6 throws
        /// OverflowException.
        /// </summary>
        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(AsDouble());
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(AsDouble());
        }

        public string ToString(IFormatProvider provider)
        {
            // Alternate-type parameters, or those without a Format, use the value's own ToString.
            if (AltType != ALTTYPE._NONE || Format == null)
                return DriveOrController.ParameterValues[Name].ToString();

            // Invariant culture keeps decimal points as '.' whatever the thread culture.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, Format, DriveOrController.ParameterValues[Name]);
        }

        /// <summary>
        /// Lets interpolation and concatenation show the formatted value rather than the struct's
        /// type name.
        /// </summary>
        public override string ToString()
        {
            return ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion

        /// <summary>
        /// Nothing is cached, so two conversions in a row can return different numbers if the
        /// device updated the value in between.
        /// </summary>
        private double AsDouble()
        {
            return Convert.ToDouble(DriveOrController.ParameterValues[Name]);
        }
    }

    public class CaptureResults
    {
        /// <summary>
        /// Sizes dataAvailable and legendNames; one slot per captured channel.
        /// </summary>
        public const int MAXCAPTURES = 4;
        public int datalength;
        public double[] time;
        public List<double[]> data;
        /// <summary>
        /// For each new instance, this array starts with MAXCAPTURES false entries and legendNames
        /// with MAXCAPTURES null entries.
        /// </summary>
        public bool[] dataAvailable = new bool[MAXCAPTURES];
        public string[] legendNames = new string[MAXCAPTURES];
    }

    /// <summary>
    /// Nothing here checks or derives these gains.
    /// </summary>
    public class PIDGains
    {
        public double Kp;
        public double Ki;
        public double Kd;
        public double PhaseMarginInDegrees;
        public double ThreeDBFrequency;
    }
}
