/*
 * Fills an UltraGauge's digital readout, units annotation and name annotation from a named
 * parameter of a DriveOrControllerUI. updateGaugeAsync fetches the value with ValueForAsync and
 * hands it to updateGauge, which picks the format, sets the labels and writes the text. Both
 * expect a SegmentedDigitalGauge at Gauges[1], the units box at Annotations[0] and the name box at
 * Annotations[1]. The name box's format string doubles as the stored parameter name.
 */
using System;
using System.Threading.Tasks;
using System.Globalization;
using Infragistics.Win.UltraWinGauge;
using Infragistics.UltraGauge.Resources;

namespace DorroBex
{
    public class GaugeUpdater
    {
        /// <summary>
        /// Local-time Unix epoch; values shown with a "DT:" format count as seconds after it.
        /// </summary>
        internal static DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);

        public static async Task updateGaugeAsync(DriveOrControllerUI ui, UltraGauge g, string param = null, string format = null, string units = null)
        {
            SegmentedDigitalGauge sdg = g.Gauges[1] as SegmentedDigitalGauge;
            BoxAnnotation unitsBox = g.Annotations[0] as BoxAnnotation;
            BoxAnnotation nameBox = g.Annotations[1] as BoxAnnotation;

            if (param == null)
                param = nameBox.Label.FormatString; // In the case that only the format and units are changed.
            // An empty name clears the units and readout without querying the UI; unlike
            // updateGauge, the digit count and name box are left as they are.
            if (param.Length == 0)
            {
                unitsBox.Label.FormatString = string.Empty;
                sdg.Text = string.Empty;
            }
            else
            {
                updateGauge(ui, g, param, format, units, await ui.ValueForAsync(param));
            }
        }

        public static void updateGauge(DriveOrControllerUI ui, UltraGauge g, string param, string format, string units, object value)
        {
            SegmentedDigitalGauge sdg = g.Gauges[1] as SegmentedDigitalGauge;
            BoxAnnotation unitsBox = g.Annotations[0] as BoxAnnotation;
            BoxAnnotation nameBox = g.Annotations[1] as BoxAnnotation;

            if (param == null)
                param = nameBox.Label.FormatString; // In the case that only the format and units are changed.

            if (param.Length == 0)
            {
                unitsBox.Label.FormatString = string.Empty;
                sdg.Digits = 12;
                sdg.Text = string.Empty;
                return;
            }

            if (format == null)
            {
                if (!ui.Dictionary.ContainsKey(param))
                    format = null;
                else
                    format = ui.Dictionary[param].Format;
            }
            // A null units argument keeps the current units text.
            if (units != null)
                unitsBox.Label.FormatString = units;
            nameBox.Label.FormatString = param;
            if (value == null)
            {
                sdg.Digits = 12;
                sdg.Text = string.Empty;
            }
            else if (format == null)
            {
                sdg.Digits = 12;
                sdg.Text = value.ToString();
            }
            else
            {
                // A format starting with "DT:" marks a date-time: the value is converted to double
                // seconds, added to the epoch and shown over 16 digits, so 90061 gives Jan02/70
                // 010101A.
                if (format.StartsWith("DT:"))
                {
                    sdg.Digits = 16;
                    sdg.Text = string.Format(CultureInfo.InvariantCulture, "{0:MMMdd/yy hhmmsst}", epoch.AddSeconds(Convert.ToDouble(value)));
                }
                else
                {
                    sdg.Digits = 12;
                    // Other formats are composite format strings applied with the invariant
                    // culture, so "{0:F2}" turns 3.14159 into 3.14.
                    sdg.Text = string.Format(CultureInfo.InvariantCulture, format, value);
                }
            }
        }

    }
}
