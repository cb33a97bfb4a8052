// Stand-in for SkiaSharp.Views.Forms (not served): SKPaintSurfaceEventArgs, the surface to paint on and its image info.
namespace SkiaSharp.Views.Forms
{
    using System;

    /// <summary>What a paint of an <see cref="SKCanvasView"/> draws on.</summary>
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        /// <summary>The surface; draw on its Canvas.</summary>
        public SKSurface Surface { get; }

        /// <summary>The surface's size in pixels and its pixel format.</summary>
        public SKImageInfo Info { get; }
    }
}
