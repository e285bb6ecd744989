// Stands in for the TeeChart charting control (Steema.TeeChart.TChart): only the members the
// program calls. It draws plainly in 2D: each series in the order added, on a left and a
// bottom axis scaled to the data, with the titles, grid lines and header lines that are set.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Steema.TeeChart.Styles;

namespace Steema.TeeChart
{
    public class TChart : Control
    {
        public TChart()
        {
            Series = new SeriesCollection(this);
            Aspect = new Aspect();
            Axes = new Axes();
            Header = new Header();
            Legend = new Legend();
            Panel = new ChartPanel();
            Zoom = new Zoom();
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public SeriesCollection Series { get; private set; }
        public Aspect Aspect { get; private set; }
        public Axes Axes { get; private set; }
        public Header Header { get; private set; }
        public Legend Legend { get; private set; }
        public ChartPanel Panel { get; private set; }
        public Zoom Zoom { get; private set; }

        public Series this[int index]
        {
            get { return Series[index]; }
        }

        /// <summary>
        /// A new bitmap of the chart as drawn at the control's size, on screen or not.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                Bitmap bitmap = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1));
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    draw(g, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                }
                return bitmap;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            draw(e.Graphics, ClientRectangle);
        }

        private void draw(Graphics g, Rectangle bounds)
        {
            g.SmoothingMode = Aspect.SmoothingMode;
            using (SolidBrush back = new SolidBrush(Panel.Brush.Color.IsEmpty ? BackColor : Panel.Brush.Color))
            {
                g.FillRectangle(back, bounds);
            }
            Font font = Font;
            int lineHeight = font.Height;

            int top = bounds.Top + 10;
            foreach (string line in Header.Lines)
            {
                SizeF size = g.MeasureString(line, font);
                g.DrawString(line, font, Brushes.Black, bounds.Left + (bounds.Width - size.Width) / 2, top);
                top += lineHeight;
            }

            // The plot area leaves room for the labels and titles of the left and bottom axes.
            int left = bounds.Left + 10 + (Axes.Left.Visible ? 50 + (Axes.Left.Title.Caption.Length > 0 ? lineHeight : 0) : 0);
            int bottom = bounds.Bottom - 10 - (Axes.Bottom.Visible ? lineHeight + 5 + (Axes.Bottom.Title.Caption.Length > 0 ? lineHeight : 0) : 0);
            Rectangle plot = new Rectangle(left, top + lineHeight / 2, Math.Max(bounds.Right - 20 - left, 1), Math.Max(bottom - top - lineHeight / 2, 1));

            double xMin = double.MaxValue, xMax = double.MinValue, yMin = double.MaxValue, yMax = double.MinValue;
            foreach (Series series in Series)
            {
                for (int i = 0; i < series.XValues.Count; i++)
                {
                    if (!finite(series.XValues[i], series.YValues[i])) continue;
                    xMin = Math.Min(xMin, series.XValues[i]);
                    xMax = Math.Max(xMax, series.XValues[i]);
                    yMin = Math.Min(yMin, series.YValues[i]);
                    yMax = Math.Max(yMax, series.YValues[i]);
                }
            }
            Axes.Bottom.setRange(xMin, xMax);
            Axes.Left.setRange(yMin, yMax);

            Axes.Bottom.draw(g, font, plot, true);
            Axes.Left.draw(g, font, plot, false);

            g.SetClip(plot);
            foreach (Series series in Series)
            {
                List<PointF> points = new List<PointF>();
                for (int i = 0; i < series.XValues.Count; i++)
                {
                    if (finite(series.XValues[i], series.YValues[i]))
                        points.Add(new PointF(Axes.Bottom.toPixel(series.XValues[i], plot, true), Axes.Left.toPixel(series.YValues[i], plot, false)));
                }
                series.draw(g, points.ToArray());
            }
            g.ResetClip();
            using (Pen frame = new Pen(Color.Gray))
            {
                g.DrawRectangle(frame, plot);
            }
        }

        // Points with no finite value (a failed fit) are left out of the scale and the drawing.
        private static bool finite(double x, double y)
        {
            return !double.IsNaN(x) && !double.IsInfinity(x) && !double.IsNaN(y) && !double.IsInfinity(y);
        }

        internal static Color fade(Color color, int transparency)
        {
            return Color.FromArgb(color.A * (100 - transparency) / 100, color);
        }
    }

    public class Aspect
    {
        public Aspect()
        {
            View3D = true;
            SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
        }

        // Only the 2D view is drawn; View3D and ZOffset are kept but change nothing.
        public bool View3D { get; set; }
        public double ZOffset { get; set; }
        public System.Drawing.Drawing2D.SmoothingMode SmoothingMode { get; set; }
    }

    public class Axes
    {
        public Axes()
        {
            Left = new Axis();
            Top = new Axis();
            Right = new Axis();
            Bottom = new Axis();
            Depth = new Axis();
            DepthTop = new Axis();
        }

        // Series are drawn on the left and bottom axes only, so only those two are drawn.
        public Axis Left { get; private set; }
        public Axis Top { get; private set; }
        public Axis Right { get; private set; }
        public Axis Bottom { get; private set; }
        public Axis Depth { get; private set; }
        public Axis DepthTop { get; private set; }
    }

    public class Axis
    {
        private double low;
        private double high;

        public Axis()
        {
            Title = new AxisTitle();
            Grid = new AxisGrid();
            Automatic = true;
            AutomaticMaximum = true;
            Visible = true;
        }

        public AxisTitle Title { get; private set; }
        public AxisGrid Grid { get; private set; }
        public bool Visible { get; set; }
        /// <summary>When false the axis starts at Minimum.</summary>
        public bool Automatic { get; set; }
        public double Minimum { get; set; }
        /// <summary>The maximum always follows the data: no caller sets a fixed one.</summary>
        public bool AutomaticMaximum { get; set; }

        internal void setRange(double dataMin, double dataMax)
        {
            if (dataMin > dataMax)
            {
                dataMin = 0;
                dataMax = 1;
            }
            low = Automatic ? dataMin : Minimum;
            high = dataMax > low ? dataMax : low + 1;
        }

        internal float toPixel(double value, Rectangle plot, bool horizontal)
        {
            double part = (value - low) / (high - low);
            return horizontal ? (float)(plot.Left + part * plot.Width) : (float)(plot.Bottom - part * plot.Height);
        }

        internal void draw(Graphics g, Font font, Rectangle plot, bool horizontal)
        {
            if (!Visible)
            {
                return;
            }
            // Labels every 1, 2 or 5 times a power of ten, about five to ten of them.
            double step = Math.Pow(10, Math.Floor(Math.Log10((high - low) / 5)));
            if ((high - low) / step > 20) step *= 5;
            else if ((high - low) / step > 10) step *= 2;

            using (Pen gridPen = new Pen(Color.LightGray))
            {
                gridPen.DashStyle = DashStyle.Dot;
                for (double value = Math.Ceiling(low / step) * step; value <= high + step / 1000; value += step)
                {
                    float pixel = toPixel(value, plot, horizontal);
                    string label = Math.Round(value, 10).ToString();
                    SizeF size = g.MeasureString(label, font);
                    if (horizontal)
                    {
                        if (Grid.Visible) g.DrawLine(gridPen, pixel, plot.Top, pixel, plot.Bottom);
                        g.DrawLine(Pens.Black, pixel, plot.Bottom, pixel, plot.Bottom + 4);
                        g.DrawString(label, font, Brushes.Black, pixel - size.Width / 2, plot.Bottom + 5);
                    }
                    else
                    {
                        if (Grid.Visible) g.DrawLine(gridPen, plot.Left, pixel, plot.Right, pixel);
                        g.DrawLine(Pens.Black, plot.Left - 4, pixel, plot.Left, pixel);
                        g.DrawString(label, font, Brushes.Black, plot.Left - 5 - size.Width, pixel - size.Height / 2);
                    }
                }
            }

            SizeF titleSize = g.MeasureString(Title.Caption, font);
            if (horizontal)
            {
                g.DrawString(Title.Caption, font, Brushes.Black, plot.Left + (plot.Width - titleSize.Width) / 2, plot.Bottom + 5 + font.Height);
            }
            else
            {
                GraphicsState state = g.Save();
                g.TranslateTransform(plot.Left - 55 - font.Height, plot.Top + (plot.Height + titleSize.Width) / 2);
                g.RotateTransform(-90);
                g.DrawString(Title.Caption, font, Brushes.Black, 0, 0);
                g.Restore(state);
            }
        }
    }

    public class AxisTitle
    {
        public AxisTitle()
        {
            Caption = "";
        }

        public string Caption { get; set; }
        // Titles are drawn with no background whatever this says.
        public bool Transparent { get; set; }
    }

    public class AxisGrid
    {
        /// <summary>
        /// This stub defaults Visible to false, so grid lines are drawn only once it is set;
        /// TeeChart shows axis grid lines by default.
        /// </summary>
        public bool Visible { get; set; }
    }

    public class Header
    {
        public Header()
        {
            Lines = new string[0];
        }

        public string[] Lines { get; set; }
    }

    public class Legend
    {
        // No series carries a title, so no legend is drawn.
        public bool Visible { get; set; }
    }

    public class ChartPanel
    {
        public ChartPanel()
        {
            Brush = new ChartBrush();
        }

        public ChartBrush Brush { get; private set; }
    }

    public class ChartBrush
    {
        public Color Color { get; set; }
    }

    public class ChartPen
    {
        public ChartPen()
        {
            Visible = true;
            Width = 1;
        }

        public Color Color { get; set; }
        public int Width { get; set; }
        public bool Visible { get; set; }
        public int Transparency { get; set; }
    }

    public class Zoom
    {
        /// <summary>
        /// The stand-in keeps no mouse zoom, so there is nothing to undo.
        /// </summary>
        public void Undo()
        {
        }
    }
}
