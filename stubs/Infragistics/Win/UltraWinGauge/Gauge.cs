// Stand-in for Infragistics.Win.UltraWinGauge and Infragistics.UltraGauge.Resources, written for
// this project from its callers; it is not the vendor's library. The gauge control paints its linear
// gauges' gradient brushes, its digital gauges' text (over unlit digits) and its box annotations'
// label text, in the colours of their brush elements. LoadPreset reads the program's own preset
// format (an XML list of annotations and gauges, see LoadPreset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.UltraGauge.Resources;

namespace Infragistics.UltraGauge.Resources
{
    public enum Measure { Percent, Pixels, RelativeToGauge, RelativeToGaugeHeight }
    public enum SegmentMode { SevenSegment, FourteenSegment, AlphaNumeric }

    public class Margin
    {
        public Margin(double left, double top, double right, double bottom, Measure measure)
        {
            Left = left; Top = top; Right = right; Bottom = bottom; Measure = measure;
        }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public Measure Measure { get; set; }

        /// <summary>The part of bounds inside the margin; every measure but Pixels counts in percent.</summary>
        internal Rectangle Inside(Rectangle bounds)
        {
            double fx = Measure == Measure.Pixels ? 1 : bounds.Width / 100.0, fy = Measure == Measure.Pixels ? 1 : bounds.Height / 100.0;
            if (Measure == Measure.RelativeToGaugeHeight) fx = fy;
            int l = (int)(Left * fx), t = (int)(Top * fy);
            return new Rectangle(bounds.X + l, bounds.Y + t, Math.Max(0, bounds.Width - l - (int)(Right * fx)), Math.Max(0, bounds.Height - t - (int)(Bottom * fy)));
        }
    }

    public abstract class BrushElement
    {
        internal abstract void Fill(Graphics g, GraphicsPath path, Rectangle bounds);
        /// <summary>The colour that text drawn with this brush gets.</summary>
        internal abstract Color TextColor { get; }
    }

    public class SolidFillBrushElement : BrushElement
    {
        public Color Color { get; set; }
        internal override Color TextColor { get { return Color; } }
        internal override void Fill(Graphics g, GraphicsPath path, Rectangle bounds)
        {
            using (var b = new SolidBrush(Color)) g.FillPath(b, path);
        }
    }

    public class SimpleGradientBrushElement : BrushElement
    {
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        public Rectangle RelativeBounds { get; set; }
        public Measure RelativeBoundsMeasure { get; set; }
        internal override Color TextColor { get { return StartColor; } }
        internal override void Fill(Graphics g, GraphicsPath path, Rectangle bounds)
        {
            Rectangle r = bounds;
            if (!RelativeBounds.IsEmpty)
                r = RelativeBoundsMeasure == Measure.Pixels ? new Rectangle(bounds.X + RelativeBounds.X, bounds.Y + RelativeBounds.Y, RelativeBounds.Width, RelativeBounds.Height)
                    : new Rectangle(bounds.X + bounds.Width * RelativeBounds.X / 100, bounds.Y + bounds.Height * RelativeBounds.Y / 100,
                        bounds.Width * RelativeBounds.Width / 100, bounds.Height * RelativeBounds.Height / 100);
            if (r.Width <= 0 || r.Height <= 0) return;
            using (var b = new LinearGradientBrush(new Rectangle(r.X, r.Y - 1, r.Width, r.Height + 2), StartColor, EndColor, LinearGradientMode.Vertical))
            {
                Region clip = g.Clip;
                g.SetClip(path, CombineMode.Intersect);
                g.FillRectangle(b, r);
                g.Clip = clip;
            }
        }
    }

    public class BrushElementGroup : BrushElement
    {
        private readonly BrushElementCollection brushElements = new BrushElementCollection();
        public BrushElementCollection BrushElements { get { return brushElements; } }
        internal override Color TextColor { get { return brushElements.Count > 0 ? brushElements[0].TextColor : Color.Empty; } }
        internal override void Fill(Graphics g, GraphicsPath path, Rectangle bounds)
        {
            foreach (BrushElement b in brushElements) b.Fill(g, path, bounds);
        }
    }

    public class BrushElementCollection : IEnumerable<BrushElement>
    {
        private readonly List<BrushElement> list = new List<BrushElement>();
        public int Count { get { return list.Count; } }
        public BrushElement this[int index] { get { return list[index]; } }
        public void Add(BrushElement brushElement) { list.Add(brushElement); }
        internal Color TextColor(Color fallback) { return list.Count > 0 ? list[0].TextColor : fallback; }
        public IEnumerator<BrushElement> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>A part of a gauge control that knows it, so a change repaints the control.</summary>
    public abstract class GaugeElement
    {
        internal Control Owner;
        internal void Changed() { Owner?.Invalidate(); }
        internal abstract void Paint(Graphics g, Rectangle bounds);

        /// <summary>Text filling a box: the font follows the box height and shrinks to the width.</summary>
        internal static void DrawFitted(Graphics g, string text, string sizing, FontFamily family, FontStyle style, Color color, Rectangle box, StringAlignment align)
        {
            if (string.IsNullOrEmpty(text) || box.Width <= 0 || box.Height <= 0 || color.IsEmpty) return;
            float size = box.Height * 0.8f;
            using (var probe = new Font(family, size, style, GraphicsUnit.Pixel))
            {
                float w = g.MeasureString(sizing, probe).Width;
                if (w > box.Width) size = Math.Max(1, size * box.Width / w);
            }
            using (var font = new Font(family, size, style, GraphicsUnit.Pixel))
            using (var brush = new SolidBrush(color))
            using (var format = new StringFormat(StringFormatFlags.NoWrap) { Alignment = align, LineAlignment = StringAlignment.Center })
            {
                g.DrawString(text, font, brush, box, format);
            }
        }
    }

    public abstract class Gauge : GaugeElement
    {
        private readonly BrushElementCollection brushElements = new BrushElementCollection();
        public BrushElementCollection BrushElements { get { return brushElements; } }
        public Margin Margin { get; set; } = new Margin(0, 0, 0, 0, Measure.Pixels);
    }

    public class LinearGauge : Gauge
    {
        public double CornerExtent { get; set; }
        internal override void Paint(Graphics g, Rectangle bounds)
        {
            Rectangle r = Margin.Inside(bounds);
            if (r.Width <= 1 || r.Height <= 1) return;
            int d = (int)Math.Min(Math.Min(r.Width, r.Height) - 1, Math.Min(r.Width, r.Height) * CornerExtent / 50);
            using (var path = new GraphicsPath())
            {
                if (d > 1)
                {
                    path.AddArc(r.X, r.Y, d, d, 180, 90);
                    path.AddArc(r.Right - d - 1, r.Y, d, d, 270, 90);
                    path.AddArc(r.Right - d - 1, r.Bottom - d - 1, d, d, 0, 90);
                    path.AddArc(r.X, r.Bottom - d - 1, d, d, 90, 90);
                    path.CloseFigure();
                }
                else path.AddRectangle(r);
                foreach (BrushElement b in BrushElements) b.Fill(g, path, r);
            }
        }
    }

    public class DigitalGauge : Gauge
    {
        private string text = string.Empty;
        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; Changed(); }
        }
        internal override void Paint(Graphics g, Rectangle bounds)
        {
            DrawFitted(g, text, text, FontFamily.GenericMonospace, FontStyle.Bold, BrushElements.TextColor(Color.Black), Margin.Inside(bounds), StringAlignment.Far);
        }
    }

    /// <summary>A row of digits: Text is drawn right-aligned in the font brush over unlit digits.</summary>
    public class SegmentedDigitalGauge : DigitalGauge
    {
        private int digits = 6;
        private readonly BrushElementCollection fontBrushElements = new BrushElementCollection();
        private readonly BrushElementCollection unlitBrushElements = new BrushElementCollection();
        public int Digits
        {
            get { return digits; }
            set { digits = value; Changed(); }
        }
        /// <summary>
        /// DigitSpacing and Mode are only stored. The digits are drawn as monospaced text, so
        /// neither the spacing nor the seven- or fourteen-segment shapes take effect, as they do in
        /// the library's segmented gauge.
        /// </summary>
        public double DigitSpacing { get; set; }
        public SegmentMode Mode { get; set; }
        public BrushElementCollection FontBrushElements { get { return fontBrushElements; } }
        public BrushElementCollection UnlitBrushElements { get { return unlitBrushElements; } }
        internal override void Paint(Graphics g, Rectangle bounds)
        {
            Rectangle r = Margin.Inside(bounds);
            foreach (BrushElement b in BrushElements)
                using (var path = new GraphicsPath()) { path.AddRectangle(r); b.Fill(g, path, r); }
            string cells = new string('8', Math.Max(digits, Text.Length));
            DrawFitted(g, cells, cells, FontFamily.GenericMonospace, FontStyle.Bold, unlitBrushElements.TextColor(Color.Empty), r, StringAlignment.Far);
            DrawFitted(g, Text, cells, FontFamily.GenericMonospace, FontStyle.Bold, fontBrushElements.TextColor(Color.Lime), r, StringAlignment.Far);
        }
    }

    public class AnnotationLabel
    {
        private string formatString = string.Empty;
        private readonly BrushElementCollection brushElements = new BrushElementCollection();
        internal GaugeElement Annotation;
        public BrushElementCollection BrushElements { get { return brushElements; } }
        /// <summary>The text the annotation shows.</summary>
        public string FormatString
        {
            get { return formatString; }
            set { formatString = value ?? string.Empty; Annotation?.Changed(); }
        }
    }

    public abstract class Annotation : GaugeElement
    {
    }

    public class BoxAnnotation : Annotation
    {
        private readonly AnnotationLabel label = new AnnotationLabel();
        public BoxAnnotation() { label.Annotation = this; }
        public Rectangle Bounds { get; set; }
        public Measure BoundsMeasure { get; set; }
        public AnnotationLabel Label { get { return label; } }
        internal override void Paint(Graphics g, Rectangle bounds)
        {
            Rectangle r = BoundsMeasure == Measure.Pixels ? Bounds
                : new Rectangle(bounds.Width * Bounds.X / 100, bounds.Height * Bounds.Y / 100, bounds.Width * Bounds.Width / 100, bounds.Height * Bounds.Height / 100);
            DrawFitted(g, label.FormatString, label.FormatString, FontFamily.GenericSansSerif, FontStyle.Regular, label.BrushElements.TextColor(Color.Black), r, StringAlignment.Center);
        }
    }
}

namespace Infragistics.Win.UltraWinGauge
{
    public class GaugeElementsCollection<T> : IEnumerable<T> where T : GaugeElement
    {
        private readonly Control owner;
        private readonly List<T> list = new List<T>();
        internal GaugeElementsCollection(Control owner) { this.owner = owner; }
        public int Count { get { return list.Count; } }
        public T this[int index] { get { return list[index]; } }
        public int Add(T element)
        {
            element.Owner = owner;
            list.Add(element);
            owner.Invalidate();
            return list.Count - 1;
        }
        public void Clear() { list.Clear(); owner.Invalidate(); }
        public IEnumerator<T> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class UltraGauge : Control
    {
        private readonly GaugeElementsCollection<Gauge> gauges;
        private readonly GaugeElementsCollection<Annotation> annotations;

        public UltraGauge()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            gauges = new GaugeElementsCollection<Gauge>(this);
            annotations = new GaugeElementsCollection<Annotation>(this);
        }

        public GaugeElementsCollection<Gauge> Gauges { get { return gauges; } }
        public GaugeElementsCollection<Annotation> Annotations { get { return annotations; } }

        /// <summary>Builds the gauge from a preset: an XML element holding Annotations (BoxAnnotation:
        /// Bounds, BoundsMeasure, Color, FormatString) and Gauges (LinearGauge: CornerExtent, StartColor,
        /// EndColor; SegmentedDigitalGauge: Digits, DigitSpacing, Mode, Margin, Color, UnlitColor, Text).
        /// With clearExisting the gauge's present annotations and gauges go first.</summary>
        public void LoadPreset(TextReader reader, bool clearExisting)
        {
            XElement root = XElement.Load(reader);
            if (clearExisting)
            {
                annotations.Clear();
                gauges.Clear();
            }
            BackColor = Attr(root, "BackColor", BackColor);
            foreach (XElement e in root.Elements("Annotations").Elements("BoxAnnotation"))
            {
                var box = new BoxAnnotation { Bounds = Attr(e, "Bounds", Rectangle.Empty), BoundsMeasure = Attr(e, "BoundsMeasure", Measure.Percent) };
                box.Label.BrushElements.Add(new SolidFillBrushElement { Color = Attr(e, "Color", ForeColor) });
                box.Label.FormatString = Attr(e, "FormatString", string.Empty);
                annotations.Add(box);
            }
            foreach (XElement e in root.Elements("Gauges").Elements())
            {
                Gauge gauge;
                if (e.Name == "LinearGauge")
                {
                    gauge = new LinearGauge { CornerExtent = Attr(e, "CornerExtent", 0D) };
                    gauge.BrushElements.Add(new SimpleGradientBrushElement { StartColor = Attr(e, "StartColor", Color.Black), EndColor = Attr(e, "EndColor", Color.Black) });
                }
                else
                {
                    var digital = new SegmentedDigitalGauge { Digits = Attr(e, "Digits", 6), DigitSpacing = Attr(e, "DigitSpacing", 0D), Mode = Attr(e, "Mode", SegmentMode.SevenSegment), Text = Attr(e, "Text", string.Empty) };
                    digital.FontBrushElements.Add(new SolidFillBrushElement { Color = Attr(e, "Color", ForeColor) });
                    digital.UnlitBrushElements.Add(new SolidFillBrushElement { Color = Attr(e, "UnlitColor", Color.Empty) });
                    gauge = digital;
                }
                string[] m = Attr(e, "Margin", "0, 0, 0, 0, Pixels").Split(',');
                gauge.Margin = new Margin(double.Parse(m[0], CultureInfo.InvariantCulture), double.Parse(m[1], CultureInfo.InvariantCulture),
                    double.Parse(m[2], CultureInfo.InvariantCulture), double.Parse(m[3], CultureInfo.InvariantCulture), (Measure)Enum.Parse(typeof(Measure), m[4].Trim()));
                gauges.Add(gauge);
            }
        }

        /// <summary>An attribute converted from its invariant text, or fallback when it is absent.</summary>
        private static T Attr<T>(XElement e, string name, T fallback)
        {
            XAttribute a = e.Attribute(name);
            return a == null ? fallback : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(a.Value);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            var bounds = new Rectangle(Point.Empty, ClientSize);
            foreach (Gauge g in gauges) g.Paint(e.Graphics, bounds);
            foreach (Annotation a in annotations) a.Paint(e.Graphics, bounds);
        }
    }
}
