/*
 * Draws an SVG path data string as a blue stroked outline on a white SkiaSharp canvas, sized to
 * fit the view. The bindable Path supplies the string, and each paint parses it, fits it to the
 * surface and draws it.
 */
using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Inspection.Management.Controls
{
    public class SVGImagePath : SKCanvasView
    {
        SKPaintSurfaceEventArgs _args = null;
        string _path;
        private static void SetIcon(BindableObject bindable, object oldValue, object newValue)
        {

        }
        #region Binding Property
        public static readonly BindableProperty PathProperty =
          BindableProperty.Create(nameof(Path), typeof(string), typeof(SVGImagePath), default(string),BindingMode.OneWay, propertyChanged: SetIcon);

        public string Path
        {
            get { return (string)GetValue(PathProperty); }
            set { SetValue(PathProperty, value); }
        }
        #endregion
        /// <summary>
        /// Stroke width is in path units, because the canvas scale is applied before the path is
        /// drawn.
        /// </summary>
        SKPaint paint = new SKPaint() { Style = SKPaintStyle.Stroke, Color = SKColor.Parse("#4697CE"), StrokeWidth = 20f, StrokeJoin = SKStrokeJoin.Miter };

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs args)
        {
            if (this.Path != null)
            {
                // Keeps the last non-null Path so that a later null value still draws the previous
                // shape.
                this._path = this.Path;
            }
            _args = args;
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear(SKColors.White);
            SKRect bounds;
            SKPath path = SKPath.ParseSvgPathData(Path ?? _path);
            if (path != null)
            {
                path.GetBounds(out bounds);
                // The uniform scale keeps the aspect ratio: a 200x100 surface with 50x50 bounds
                // gives min(4, 2) = 2, so the shape becomes 100x100.
                canvas.Scale((float)Math.Min(info.Width / bounds.Width, info.Height / bounds.Height));
                // This runs after Scale, so the offset is in path units and moves the top-left
                // corner of the bounds to the canvas origin.
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.DrawPath(path, paint);
                path.Dispose();
            }
            base.OnPaintSurface(args);
        }
    }
}
