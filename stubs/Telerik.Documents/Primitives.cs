// Stand-in for Telerik Document Processing (not served): size, point, thickness and colour values, in device-independent pixels (1/96 inch).
using System;

namespace Telerik.Documents.Primitives
{
    public readonly struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// This stub makes Width internal, unlike Height here and unlike Telerik's Size, where
        /// Width is public, so only this assembly can read it.
        /// </summary>
        internal double Width { get; }

        public double Height { get; }
    }

    public readonly struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        internal double X { get; }

        internal double Y { get; }
    }

    public readonly struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        internal double Left { get; }

        internal double Top { get; }

        internal double Right { get; }

        internal double Bottom { get; }
    }
}

namespace Telerik.Windows.Documents.Fixed.Model.ColorSpaces
{
    public sealed class RgbColor
    {
        public RgbColor(int r, int g, int b)
        {
            R = (byte)Math.Max(0, Math.Min(255, r));
            G = (byte)Math.Max(0, Math.Min(255, g));
            B = (byte)Math.Max(0, Math.Min(255, b));
        }

        internal byte R { get; }

        internal byte G { get; }

        internal byte B { get; }
    }
}
