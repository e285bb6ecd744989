// Stands in for the TeeChart charting control's series (Steema.TeeChart.Styles): a line series
// drawn as a polyline and a points series drawn as small circles, in the order they were added.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Steema.TeeChart.Styles
{
    public abstract class Series
    {
        internal TChart chart;
        internal readonly List<double> XValues = new List<double>();
        internal readonly List<double> YValues = new List<double>();

        /// <summary>Percent, 0 opaque to 100 invisible.</summary>
        public int Transparency { get; set; }
        public Color Color { get; set; }

        public int Add(double x, double y)
        {
            XValues.Add(x);
            YValues.Add(y);
            if (chart != null) chart.Invalidate();
            return XValues.Count - 1;
        }

        public void Clear()
        {
            XValues.Clear();
            YValues.Clear();
            if (chart != null) chart.Invalidate();
        }

        /// <summary>The series colour, black when none was set.</summary>
        internal Color drawColor
        {
            get { return Color.IsEmpty ? Color.Black : Color; }
        }

        internal abstract void draw(Graphics g, PointF[] points);
    }

    public class Line : Series
    {
        public Line()
        {
            Brush = new ChartBrush();
            LinePen = new ChartPen();
            OutLine = new ChartPen();
            OutLine.Visible = false;
        }

        // The line is drawn in the series colour with LinePen's width; Brush and OutLine,
        // which only show in 3D or around the line, are kept but not drawn.
        public ChartBrush Brush { get; private set; }
        public ChartPen LinePen { get; private set; }
        public ChartPen OutLine { get; private set; }

        internal override void draw(Graphics g, PointF[] points)
        {
            if (points.Length < 2)
            {
                return;
            }
            using (Pen pen = new Pen(TChart.fade(drawColor, Transparency), LinePen.Width))
            {
                g.DrawLines(pen, points);
            }
        }
    }

    public class Points : Series
    {
        public Points()
        {
            Pointer = new SeriesPointer();
        }

        public SeriesPointer Pointer { get; private set; }

        internal override void draw(Graphics g, PointF[] points)
        {
            Color fill = Pointer.Brush.Color.IsEmpty ? drawColor : Pointer.Brush.Color;
            Color edge = Pointer.Pen.Color.IsEmpty ? fill : Pointer.Pen.Color;
            int transparency = 100 - (100 - Transparency) * (100 - Pointer.Transparency) / 100;
            using (SolidBrush brush = new SolidBrush(TChart.fade(fill, transparency)))
            using (Pen pen = new Pen(TChart.fade(edge, transparency)))
            {
                foreach (PointF point in points)
                {
                    RectangleF circle = new RectangleF(point.X - Pointer.HorizSize, point.Y - Pointer.VertSize, 2 * Pointer.HorizSize, 2 * Pointer.VertSize);
                    g.FillEllipse(brush, circle);
                    g.DrawEllipse(pen, circle);
                }
            }
        }
    }

    public enum PointerStyles
    {
        Circle
    }

    public class SeriesPointer
    {
        public SeriesPointer()
        {
            Brush = new ChartBrush();
            Pen = new ChartPen();
            HorizSize = 4;
            VertSize = 4;
        }

        // Every pointer is drawn as a circle, HorizSize and VertSize pixels from its centre.
        public PointerStyles Style { get; set; }
        public int HorizSize { get; set; }
        public int VertSize { get; set; }
        public ChartBrush Brush { get; private set; }
        public ChartPen Pen { get; private set; }
        public int Transparency { get; set; }

        /// <summary>The fill colour.</summary>
        public Color Color
        {
            get { return Brush.Color; }
            set { Brush.Color = value; }
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        private readonly TChart chart;

        internal SeriesCollection(TChart chart)
        {
            this.chart = chart;
        }

        protected override void InsertItem(int index, Series item)
        {
            item.chart = chart;
            base.InsertItem(index, item);
            chart.Invalidate();
        }

        protected override void ClearItems()
        {
            foreach (Series series in this) series.chart = null;
            base.ClearItems();
            chart.Invalidate();
        }
    }
}
