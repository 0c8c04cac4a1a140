// Stand-in written for this project, not the vendor's library: a small line chart control with the members
// of ComponentOne's C1Chart that the capture window calls. It draws the series of its two chart groups as
// lines against AxisX and AxisY (group 0) or AxisY2 (group 1), draws value labels as markers, maps mouse
// points to data values, lets the user drag a rectangle to zoom and drag the value labels that have a
// ValueChanged listener (the A/B cursors), and renders itself to a Bitmap.
// The designer's PropBag layout was not shipped, so the chart always holds two groups and a value label is
// created on first use of its key.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.C1Chart
{
    /// <summary>
    /// Only these two regions are told apart here; C1Chart also names other regions, such as the
    /// legend, header, footer and axes.
    /// </summary>
    public enum ChartRegionEnum { ChartArea, PlotArea }

    /// <summary>
    /// Only Values and Mixed exist here; C1Chart also offers ValueLabels and DateTimeFormat.
    /// </summary>
    public enum AnnotationMethodEnum { Values, Mixed }

    public enum SymbolShapeEnum { None }

    public class C1Chart : Control, ISupportInitialize
    {
        private const int MarginLeft = 64, MarginRight = 64, MarginTop = 26, MarginBottom = 30;
        private ValueLabel dragLabel;
        private Point zoomStart;
        private Rectangle zoomRect;

        public C1Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            ChartGroups = new ChartGroups(this);
            ChartArea = new Area(this);
        }

        public event EventHandler ChartChanged;

        public ChartGroups ChartGroups { get; }

        public Area ChartArea { get; }

        public Legend Legend { get; } = new Legend();

        public ChartInteraction Interaction { get; } = new ChartInteraction();

        /// <summary>
        /// Setting PropBag only stores the string here; in C1Chart it restores the chart's saved
        /// layout from that string.
        /// </summary>
        public string PropBag { get; set; }

        /// <summary>
        /// Ignored here, since the constructor always turns double buffering on; in C1Chart this
        /// flag switches it on and off.
        /// </summary>
        public bool UseDoubleBuffer { get; set; }

        public void BeginInit() { }

        public void EndInit() { }

        internal void OnChartChanged()
        {
            Invalidate();
            ChartChanged?.Invoke(this, EventArgs.Empty);
        }

        internal Rectangle PlotRectangle(Size size)
        {
            return new Rectangle(MarginLeft, MarginTop, Math.Max(1, size.Width - MarginLeft - MarginRight), Math.Max(1, size.Height - MarginTop - MarginBottom));
        }

        public ChartRegionEnum ChartRegionFromCoord(int x, int y)
        {
            return PlotRectangle(ClientSize).Contains(x, y) ? ChartRegionEnum.PlotArea : ChartRegionEnum.ChartArea;
        }

        public Image GetImage()
        {
            return GetImage(ImageFormat.Png, ClientSize);
        }

        /// <summary>Renders the chart at the given size. A Bitmap is returned whatever format is asked for.</summary>
        public Image GetImage(ImageFormat format, Size size)
        {
            if (size.Width <= 0 || size.Height <= 0) return null;
            Bitmap b = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(b)) Draw(g, size);
            return b;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e.Graphics, ClientSize);
            if (zoomRect.Width > 0) using (Pen p = new Pen(Color.Gray) { DashStyle = DashStyle.Dot }) e.Graphics.DrawRectangle(p, zoomRect);
        }

        private void Draw(Graphics g, Size size)
        {
            Rectangle plot = PlotRectangle(size);
            g.Clear(BackColor);
            Area a = ChartArea;
            Func<double, float> px = a.AxisX.ToPixel(plot), py1 = a.AxisY.ToPixel(plot), py2 = a.AxisY2.ToPixel(plot);
            using (Pen grid = new Pen(Color.Gainsboro))
            using (Brush text = new SolidBrush(ForeColor))
            {
                StringFormat center = new StringFormat { Alignment = StringAlignment.Center };
                foreach (double v in a.AxisX.Ticks())
                {
                    float x = px(v);
                    g.DrawLine(grid, x, plot.Top, x, plot.Bottom);
                    g.DrawString(Format(v), Font, text, x, plot.Bottom + 3, center);
                }
                StringFormat right = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };
                StringFormat left = new StringFormat { LineAlignment = StringAlignment.Center };
                foreach (double v in a.AxisY.Ticks())
                {
                    float y = py1(v);
                    g.DrawLine(grid, plot.Left, y, plot.Right, y);
                    g.DrawString(Format(v), Font, text, plot.Left - 3, y, right);
                }
                if (ChartGroups.Group1.ChartData.SeriesList.Count > 0)
                    foreach (double v in a.AxisY2.Ticks()) g.DrawString(Format(v), Font, text, plot.Right + 3, py2(v), left);
                g.DrawRectangle(Pens.Black, plot);

                Region clip = g.Clip;
                g.SetClip(plot);
                for (int i = 0; i < 2; i++)
                {
                    Func<double, float> py = i == 0 ? py1 : py2;
                    foreach (ChartDataSeries s in ChartGroups[i].ChartData.SeriesList)
                    {
                        PointF[] pts = new PointF[s.Length];
                        for (int k = 0; k < pts.Length; k++) pts[k] = new PointF(px(s.X[k]), py(s.Y[k]));
                        if (pts.Length > 1) using (Pen p = new Pen(s.LineStyle.Color)) g.DrawLines(p, pts);
                    }
                }
                if (a.AxisX.AnnoMethod == AnnotationMethodEnum.Mixed)
                {
                    using (Pen p = new Pen(Color.DimGray) { DashStyle = DashStyle.Dash })
                    {
                        foreach (KeyValuePair<string, ValueLabel> l in a.AxisX.ValueLabels.Labels)
                        {
                            float x = px(l.Value.Value);
                            g.DrawLine(p, x, plot.Top, x, plot.Bottom);
                            g.DrawString(l.Key, Font, text, x + 2, plot.Top + 2);
                        }
                        foreach (Axis y in new[] { a.AxisY, a.AxisY2 })
                            if (y.AnnoMethod == AnnotationMethodEnum.Mixed)
                                foreach (KeyValuePair<string, ValueLabel> l in y.ValueLabels.Labels)
                                {
                                    float yy = (y == a.AxisY ? py1 : py2)(l.Value.Value);
                                    g.DrawLine(p, y == a.AxisY ? plot.Left : plot.Right - 8, yy, y == a.AxisY ? plot.Left + 8 : plot.Right, yy);
                                }
                    }
                }
                g.Clip = clip;

                if (Legend.Visible)
                {
                    float x = plot.Left;
                    foreach (ChartDataSeries s in ChartGroups[0].ChartData.SeriesList.Concat(ChartGroups[1].ChartData.SeriesList))
                    {
                        if (string.IsNullOrEmpty(s.Label)) continue;
                        using (Pen p = new Pen(s.LineStyle.Color, 2)) g.DrawLine(p, x, MarginTop / 2, x + 16, MarginTop / 2);
                        g.DrawString(s.Label, Font, text, x + 20, MarginTop / 2, left);
                        x += 32 + g.MeasureString(s.Label, Font).Width;
                    }
                }
            }
        }

        private static string Format(double v)
        {
            return v.ToString("G5", CultureInfo.InvariantCulture);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Rectangle plot = PlotRectangle(ClientSize);
            if (e.Button != MouseButtons.Left || !plot.Contains(e.Location)) return;
            dragLabel = ChartArea.AxisX.ValueLabels.Labels.Values.FirstOrDefault(l => l.Moveable && Math.Abs(ChartArea.AxisX.ToPixel(plot)(l.Value) - e.X) <= 4);
            if (dragLabel == null && Interaction.Enabled) zoomStart = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Rectangle plot = PlotRectangle(ClientSize);
            if (dragLabel != null)
            {
                dragLabel.Value = ChartArea.AxisX.FromPixel(Math.Max(plot.Left, Math.Min(plot.Right, e.X)), plot);
            }
            else if (e.Button == MouseButtons.Left && zoomStart != Point.Empty)
            {
                zoomRect = Rectangle.Intersect(plot, Rectangle.FromLTRB(Math.Min(zoomStart.X, e.X), Math.Min(zoomStart.Y, e.Y), Math.Max(zoomStart.X, e.X), Math.Max(zoomStart.Y, e.Y)));
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Rectangle plot = PlotRectangle(ClientSize), z = zoomRect;
            dragLabel = null;
            zoomStart = Point.Empty;
            zoomRect = Rectangle.Empty;
            if (z.Width > 4 && z.Height > 4)
            {
                // Zooms all three axes to the dragged rectangle; the caller's double-click resets them.
                foreach (Axis a in new[] { ChartArea.AxisX, ChartArea.AxisY, ChartArea.AxisY2 })
                {
                    double v1 = a.FromPixel(a.Vertical ? z.Bottom : z.Left, plot), v2 = a.FromPixel(a.Vertical ? z.Top : z.Right, plot);
                    a.Min = Math.Min(v1, v2);
                    a.Max = Math.Max(v1, v2);
                }
            }
            Invalidate();
            base.OnMouseUp(e);
        }
    }

    public class ChartInteraction
    {
        public bool Enabled { get; set; }
        public string RotateData { get; set; }
        public string ScaleData { get; set; }
        public string TranslationData { get; set; }
        public string ZoomData { get; set; }
    }

    public class Legend
    {
        public bool Visible { get; set; } = true;
    }

    public class ChartGroups
    {
        private readonly ChartGroup[] groups;

        internal ChartGroups(C1Chart chart)
        {
            groups = new[] { new ChartGroup(chart, 0), new ChartGroup(chart, 1) };
        }

        public ChartGroup this[int index] { get { return groups[index]; } }

        public ChartGroup Group0 { get { return groups[0]; } }

        public ChartGroup Group1 { get { return groups[1]; } }
    }

    public class ChartGroup
    {
        private readonly C1Chart chart;
        private readonly int index;

        internal ChartGroup(C1Chart chart, int index)
        {
            this.chart = chart;
            this.index = index;
            ChartData = new ChartData(chart);
        }

        public ChartData ChartData { get; }

        /// <summary>Maps a point of the control to X and to this group's Y axis; false outside the plot area.</summary>
        public bool CoordToDataCoord(int x, int y, ref float dataX, ref float dataY)
        {
            Rectangle plot = chart.PlotRectangle(chart.ClientSize);
            if (!plot.Contains(x, y)) return false;
            dataX = (float)chart.ChartArea.AxisX.FromPixel(x, plot);
            dataY = (float)(index == 0 ? chart.ChartArea.AxisY : chart.ChartArea.AxisY2).FromPixel(y, plot);
            return true;
        }
    }

    public class ChartData
    {
        internal ChartData(C1Chart chart)
        {
            SeriesList = new ChartDataSeriesCollection(chart);
        }

        public ChartDataSeriesCollection SeriesList { get; }
    }

    public class ChartDataSeriesCollection : List<ChartDataSeries>
    {
        private readonly C1Chart chart;

        internal ChartDataSeriesCollection(C1Chart chart)
        {
            this.chart = chart;
        }

        public ChartDataSeries AddNewSeries()
        {
            ChartDataSeries s = new ChartDataSeries(chart);
            Add(s);
            chart.OnChartChanged();
            return s;
        }

        public new void Clear()
        {
            base.Clear();
            chart.OnChartChanged();
        }
    }

    public class ChartDataSeries
    {
        internal ChartDataSeries(C1Chart chart)
        {
            X = new ChartDataArray(chart);
            Y = new ChartDataArray(chart);
            PointData = new PointDataArray(this);
        }

        public string Label { get; set; }

        public ChartLineStyle LineStyle { get; } = new ChartLineStyle();

        /// <summary>
        /// Shape is only stored and no symbol is ever drawn here, unlike C1Chart, which draws the
        /// chosen symbol at each data point; SymbolShapeEnum likewise holds only None.
        /// </summary>
        public ChartSymbolStyle SymbolStyle { get; } = new ChartSymbolStyle();

        public ChartDataArray X { get; }

        public ChartDataArray Y { get; }

        /// <summary>The X and Y arrays seen as points.</summary>
        public PointDataArray PointData { get; }

        /// <summary>Number of points, that is, of places that hold both an X and a Y value.</summary>
        public int Length { get { return Math.Min(X.Values.Count, Y.Values.Count); } }
    }

    public class ChartLineStyle
    {
        /// <summary>
        /// Only the color is kept, so lines are always drawn solid and one pixel wide; C1Chart's
        /// line style also has a thickness and a pattern.
        /// </summary>
        public Color Color { get; set; } = Color.Black;
    }

    public class ChartSymbolStyle
    {
        public SymbolShapeEnum Shape { get; set; }
    }

    public class ChartDataArray
    {
        private readonly C1Chart chart;
        internal readonly List<double> Values = new List<double>();

        internal ChartDataArray(C1Chart chart)
        {
            this.chart = chart;
        }

        internal double this[int index] { get { return Values[index]; } }

        /// <summary>
        /// Only double arrays are taken here, while C1Chart's CopyDataIn also accepts arrays of
        /// other value types.
        /// </summary>
        public void CopyDataIn(double[] data)
        {
            Values.Clear();
            Values.AddRange(data);
            Changed();
        }

        internal void Changed()
        {
            chart.OnChartChanged();
        }
    }

    public class PointDataArray
    {
        private readonly ChartDataSeries s;

        internal PointDataArray(ChartDataSeries series)
        {
            s = series;
        }

        public PointF this[int index]
        {
            get { return new PointF((float)s.X.Values[index], (float)s.Y.Values[index]); }
            set { s.X.Values[index] = value.X; s.Y.Values[index] = value.Y; s.X.Changed(); }
        }

        public void Add(PointF p)
        {
            s.X.Values.Add(p.X);
            s.Y.Values.Add(p.Y);
            s.X.Changed();
        }

        public void Insert(int index, PointF p)
        {
            s.X.Values.Insert(index, p.X);
            s.Y.Values.Insert(index, p.Y);
            s.X.Changed();
        }

        public void RemoveAt(int index)
        {
            s.X.Values.RemoveAt(index);
            s.Y.Values.RemoveAt(index);
            s.X.Changed();
        }
    }

    public class Area
    {
        internal Area(C1Chart chart)
        {
            AxisX = new Axis(chart, s => s.X.Values, 0, 1, false);
            AxisY = new Axis(chart, s => s.Y.Values, 0, 0, true);
            AxisY2 = new Axis(chart, s => s.Y.Values, 1, 1, true);
        }

        public Axis AxisX { get; }

        public Axis AxisY { get; }

        public Axis AxisY2 { get; }
    }

    public class Axis
    {
        private readonly C1Chart chart;
        private readonly Func<ChartDataSeries, List<double>> data;
        private readonly int firstGroup, lastGroup;
        private double min, max;
        private bool autoMin = true, autoMax = true, reversed;
        private AnnotationMethodEnum annoMethod = AnnotationMethodEnum.Mixed;

        internal Axis(C1Chart chart, Func<ChartDataSeries, List<double>> data, int firstGroup, int lastGroup, bool vertical)
        {
            this.chart = chart;
            this.data = data;
            this.firstGroup = firstGroup;
            this.lastGroup = lastGroup;
            Vertical = vertical;
            ScrollBar = new AxisScrollBar(this);
            ValueLabels = new ValueLabelsCollection(chart);
        }

        internal bool Vertical { get; }

        public AxisScrollBar ScrollBar { get; }

        public ValueLabelsCollection ValueLabels { get; }

        /// <summary>The lowest value shown: the one set, or with AutoMin a rounded data minimum.</summary>
        public double Min
        {
            get { return autoMin ? AutoRange().Item1 : min; }
            set { min = value; autoMin = false; chart.OnChartChanged(); }
        }

        public double Max
        {
            get { return autoMax ? AutoRange().Item2 : max; }
            set { max = value; autoMax = false; chart.OnChartChanged(); }
        }

        public bool AutoMin
        {
            get { return autoMin; }
            set { autoMin = value; chart.OnChartChanged(); }
        }

        public bool AutoMax
        {
            get { return autoMax; }
            set { autoMax = value; chart.OnChartChanged(); }
        }

        public bool Reversed
        {
            get { return reversed; }
            set { reversed = value; chart.OnChartChanged(); }
        }

        public AnnotationMethodEnum AnnoMethod
        {
            get { return annoMethod; }
            set { annoMethod = value; chart.OnChartChanged(); }
        }

        private IEnumerable<double> DataValues()
        {
            for (int g = firstGroup; g <= lastGroup; g++)
                foreach (ChartDataSeries s in chart.ChartGroups[g].ChartData.SeriesList)
                    foreach (double v in data(s))
                        if (!double.IsNaN(v) && !double.IsInfinity(v)) yield return v;
        }

        private double Step(double lo, double hi)
        {
            double raw = (hi - lo) / 5, p = Math.Pow(10, Math.Floor(Math.Log10(raw))), f = raw / p;
            return (f < 1.5 ? 1 : f < 3.5 ? 2 : f < 7.5 ? 5 : 10) * p;
        }

        private Tuple<double, double> AutoRange()
        {
            double lo = double.MaxValue, hi = double.MinValue;
            foreach (double v in DataValues()) { lo = Math.Min(lo, v); hi = Math.Max(hi, v); }
            if (lo > hi) { lo = 0; hi = 1; }
            if (hi - lo < 1e-12) { lo -= 1; hi += 1; }
            double step = Step(lo, hi);
            return Tuple.Create(autoMin ? Math.Floor(lo / step) * step : min, autoMax ? Math.Ceiling(hi / step) * step : max);
        }

        internal IEnumerable<double> Ticks()
        {
            double lo = Min, hi = Max;
            if (!(hi > lo)) yield break;
            double step = Step(lo, hi);
            int n = 0;
            for (double v = Math.Ceiling(lo / step) * step; v <= hi + step * 1e-9 && n++ < 50; v += step) yield return Math.Abs(v) < step * 1e-9 ? 0 : v;
        }

        /// <summary>Maps values to pixels of plot; the range is read once, as it may scan all the data.</summary>
        internal Func<double, float> ToPixel(Rectangle plot)
        {
            double lo = Min, hi = Max;
            return value =>
            {
                double f = hi > lo ? (value - lo) / (hi - lo) : 0;
                if (Reversed) f = 1 - f;
                double p = Vertical ? plot.Bottom - f * plot.Height : plot.Left + f * plot.Width;
                return (float)Math.Max(-1e5, Math.Min(1e5, p));
            };
        }

        internal double FromPixel(int pixel, Rectangle plot)
        {
            double f = Vertical ? (double)(plot.Bottom - pixel) / plot.Height : (double)(pixel - plot.Left) / plot.Width;
            if (Reversed) f = 1 - f;
            return Min + f * (Max - Min);
        }
    }

    public class AxisScrollBar
    {
        private readonly Axis axis;

        internal AxisScrollBar(Axis axis)
        {
            this.axis = axis;
        }

        /// <summary>
        /// No scroll bar is drawn here, whatever Visible holds; in C1Chart a visible axis scroll
        /// bar is shown along the axis.
        /// </summary>
        public bool Visible { get; set; }

        public double Min { get; set; }

        public double Max { get; set; }

        /// <summary>The part of the scroll range shown; setting it shows that part from Min (1.0 shows all of it).</summary>
        public double Scale
        {
            get { return scale; }
            set
            {
                scale = value;
                if (Max > Min)
                {
                    axis.Min = Min;
                    axis.Max = Min + (Max - Min) * scale;
                }
            }
        }

        private double scale = 1.0;
    }

    public class ValueLabelsCollection
    {
        private readonly C1Chart chart;
        internal readonly Dictionary<string, ValueLabel> Labels = new Dictionary<string, ValueLabel>();

        internal ValueLabelsCollection(C1Chart chart)
        {
            this.chart = chart;
        }

        /// <summary>The label for this key, created on first use.</summary>
        public ValueLabel this[string key]
        {
            get
            {
                ValueLabel l;
                if (!Labels.TryGetValue(key, out l)) Labels[key] = l = new ValueLabel(chart);
                return l;
            }
        }
    }

    public class ValueLabel
    {
        private readonly C1Chart chart;
        private double value;

        internal ValueLabel(C1Chart chart)
        {
            this.chart = chart;
        }

        public event EventHandler ValueChanged;

        /// <summary>Labels that someone listens to are the ones the user may drag.</summary>
        internal bool Moveable { get { return ValueChanged != null; } }

        public double Value
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                chart.OnChartChanged();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
