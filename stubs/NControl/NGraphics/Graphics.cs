// Replacement of NGraphics written for this project (the package is not served by the registry): the drawing types, with a canvas that records what is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NGraphics
{
    /// <summary>Colour with channels from 0 to 1 (values outside are clamped).</summary>
    public struct Color
    {
        /// <summary>
        /// This stub keeps each channel as an unrounded double. NGraphics's Color stores its
        /// channels as bytes, so a value read back there comes in steps of 1/255.
        /// </summary>
        double _red, _green, _blue, _alpha;

        public Color(double red, double green, double blue, double alpha = 1.0)
        {
            _red = Clamp(red);
            _green = Clamp(green);
            _blue = Clamp(blue);
            _alpha = Clamp(alpha);
        }

        public double Red { get => _red; set => _red = Clamp(value); }
        public double Green { get => _green; set => _green = Clamp(value); }
        public double Blue { get => _blue; set => _blue = Clamp(value); }
        public double Alpha { get => _alpha; set => _alpha = Clamp(value); }

        static double Clamp(double value) => double.IsNaN(value) ? 0 : Math.Max(0, Math.Min(1, value));
    }

    public static class Colors
    {
        public static readonly Color White = new Color(1, 1, 1);
        public static readonly Color Gray = new Color(0.5, 0.5, 0.5);
        public static readonly Color DarkGray = new Color(0.25, 0.25, 0.25);
        public static readonly Color LightGray = new Color(0.75, 0.75, 0.75);
    }

    public struct Point
    {
        public double X;
        public double Y;

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Size
    {
        public double Width;
        public double Height;

        public Size(double size) : this(size, size)
        {
        }

        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }
    }

    public struct Rect
    {
        public double X;
        public double Y;
        public double Width;
        public double Height;

        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>Grows the rect by dx on the left and the right and by dy on the top and the bottom (shrinks when negative).</summary>
        public void Inflate(double dx, double dy)
        {
            X -= dx;
            Y -= dy;
            Width += 2 * dx;
            Height += 2 * dy;
        }
    }

    public class Pen
    {
        public Color Color;
        public double Width;

        public Pen(Color color, double width = 1.0)
        {
            Color = color;
            Width = width;
        }
    }

    public abstract class Brush
    {
    }

    public class SolidBrush : Brush
    {
        public Color Color;

        public SolidBrush(Color color)
        {
            Color = color;
        }
    }

    public struct GradientStop
    {
        public double Offset;
        public Color Color;

        public GradientStop(double offset, Color color)
        {
            Offset = offset;
            Color = color;
        }
    }

    /// <summary>Gradient from Start to End, points relative to the filled shape's bounds (0..1).</summary>
    public class LinearGradientBrush : Brush
    {
        public Point Start;
        public Point End;
        public readonly List<GradientStop> Stops;

        public LinearGradientBrush(Point start, Point end, params GradientStop[] stops)
        {
            Start = start;
            End = end;
            Stops = (stops ?? new GradientStop[0]).OrderBy(s => s.Offset).ToList();
        }
    }

    public static class Brushes
    {
        public static SolidBrush White => new SolidBrush(Colors.White);
    }

    public abstract class PathOp
    {
    }

    public class MoveTo : PathOp
    {
        public Point Point;

        public MoveTo(Point point)
        {
            Point = point;
        }
    }

    public class LineTo : PathOp
    {
        public Point Point;

        public LineTo(Point point)
        {
            Point = point;
        }
    }

    /// <summary>
    /// This stub declares only three drawing calls. NGraphics's ICanvas also declares saving and
    /// restoring state, transforms, and drawing text and images.
    /// </summary>
    public interface ICanvas
    {
        void DrawEllipse(Rect frame, Pen pen = null, Brush brush = null);

        void DrawRectangle(Rect frame, Size corner, Pen pen = null, Brush brush = null);

        void DrawPath(IEnumerable<PathOp> ops, Pen pen = null, Brush brush = null);
    }

    /// <summary>A drawn shape, as a canvas records it.</summary>
    public abstract class Element
    {
        protected Element(Pen pen, Brush brush)
        {
            Pen = pen;
            Brush = brush;
        }

        public Pen Pen { get; }
        public Brush Brush { get; }
    }

    public class Ellipse : Element
    {
        public Ellipse(Rect frame, Pen pen = null, Brush brush = null) : base(pen, brush)
        {
            Frame = frame;
        }

        public Rect Frame { get; }
    }

    public class Rectangle : Element
    {
        public Rectangle(Rect frame, Size corner, Pen pen = null, Brush brush = null) : base(pen, brush)
        {
            Frame = frame;
            Corner = corner;
        }

        public Rect Frame { get; }
        public Size Corner { get; }
    }

    public class Path : Element
    {
        public Path(IEnumerable<PathOp> operations, Pen pen = null, Brush brush = null) : base(pen, brush)
        {
            Operations = operations.ToList();
        }

        public IReadOnlyList<PathOp> Operations { get; }
    }

    /// <summary>
    /// Canvas without a surface: keeps each drawing call, in order, as an Element (there is no renderer here).
    /// </summary>
    public class RecordingCanvas : ICanvas
    {
        readonly List<Element> _elements = new List<Element>();

        public IReadOnlyList<Element> Elements => _elements;

        public void DrawEllipse(Rect frame, Pen pen = null, Brush brush = null)
        {
            _elements.Add(new Ellipse(frame, pen, brush));
        }

        public void DrawRectangle(Rect frame, Size corner, Pen pen = null, Brush brush = null)
        {
            _elements.Add(new Rectangle(frame, corner, pen, brush));
        }

        public void DrawPath(IEnumerable<PathOp> ops, Pen pen = null, Brush brush = null)
        {
            if (ops == null)
                throw new ArgumentNullException(nameof(ops));
            _elements.Add(new Path(ops, pen, brush));
        }
    }
}
