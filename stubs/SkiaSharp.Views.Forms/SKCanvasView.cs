// Stand-in for SkiaSharp.Views.Forms (not served): SKCanvasView, a view that really paints: InvalidateSurface runs the paint handlers on a raster SKSurface of the view's size.
namespace SkiaSharp.Views.Forms
{
    using System;
    using Xamarin.Forms;

    /// <summary>
    /// A view whose pixels the app paints with SkiaSharp. <see cref="InvalidateSurface"/> creates a raster
    /// <see cref="SKSurface"/> of the view's size, one pixel per unit (the laid-out size, else the requested size,
    /// else 64), and runs <see cref="OnPaintSurface"/> on it, whose base raises <see cref="PaintSurface"/>. As a
    /// platform repaints a view that gets a new size, the view also paints itself whenever it is laid out at a new
    /// non-empty size. The surface lives for the paint only: a handler that wants the pixels snapshots it.
    /// </summary>
    public class SKCanvasView : View
    {
        private const int DefaultCanvasSize = 64;

        /// <summary>Raised on each paint, by the base <see cref="OnPaintSurface"/>.</summary>
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>The size in pixels of the last painted canvas (empty before the first paint).</summary>
        public SKSize CanvasSize { get; private set; }

        /// <summary>Paints the view now, on a new surface of its size.</summary>
        public void InvalidateSurface()
        {
            var info = new SKImageInfo(Pixels(Width, WidthRequest), Pixels(Height, HeightRequest),
                SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            using (var surface = SKSurface.Create(info))
            {
                if (surface == null)
                    throw new InvalidOperationException($"SkiaSharp could not create a {info.Width}x{info.Height} surface.");
                CanvasSize = new SKSize(info.Width, info.Height);
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
            }
        }

        /// <summary>Paints on <paramref name="e"/>'s surface; the base raises <see cref="PaintSurface"/>.</summary>
        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            PaintSurface?.Invoke(this, e);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (width > 0 && height > 0)
                InvalidateSurface();
        }

        private static int Pixels(double laidOut, double requested)
        {
            var size = laidOut > 0 ? laidOut : requested > 0 ? requested : DefaultCanvasSize;
            return Math.Max(1, (int)Math.Ceiling(size));
        }
    }
}
