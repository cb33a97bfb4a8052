// Stand-in for Telerik UI for Xamarin (not served): RadImageEditor, a view that holds an image source, counts rotations and saves the image, turned by them, to a stream.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace Telerik.XamarinForms.ImageEditor
{
    /// <summary>The encoding <see cref="RadImageEditor.SaveAsync"/> is asked for.</summary>
    public enum ImageFormat
    {
        Jpeg,
        Png,
    }

    /// <summary>
    /// An image editor. It holds <see cref="Source"/> and the rotations applied from its toolbar
    /// (<see cref="RotationAngle"/>). <see cref="SaveAsync"/> writes the source image turned by that angle, in the
    /// format and quality asked for (SkiaSharp).
    /// </summary>
    public class RadImageEditor : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(RadImageEditor), null,
                propertyChanged: (b, o, n) => ((RadImageEditor)b).RotationAngle = 0);

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        /// <summary>Stand-in only: the clockwise rotation applied so far, in degrees (0, 90, 180 or 270).</summary>
        public int RotationAngle { get; private set; }

        internal void Rotate(int degrees) => RotationAngle = ((RotationAngle + degrees) % 360 + 360) % 360;

        /// <summary>
        /// Writes the image to <paramref name="outputStream"/>: the file of a FileImageSource, or the stream of a
        /// StreamImageSource, turned by <see cref="RotationAngle"/> and encoded as <paramref name="imageFormat"/> at
        /// <paramref name="imageQuality"/> (0 to 1). Throws InvalidOperationException without a source and
        /// NotSupportedException for other sources (a URI source would need the network) or data that is no image.
        /// </summary>
        public async Task SaveAsync(Stream outputStream, ImageFormat imageFormat, double imageQuality)
        {
            if (outputStream == null) throw new ArgumentNullException(nameof(outputStream));
            var source = new MemoryStream();
            switch (Source)
            {
                case null:
                    throw new InvalidOperationException("RadImageEditor has no Source to save.");
                case FileImageSource file:
                    using (var input = File.OpenRead(file.File))
                        await input.CopyToAsync(source).ConfigureAwait(false);
                    break;
                case StreamImageSource streamSource:
                    using (var input = await streamSource.Stream(CancellationToken.None).ConfigureAwait(false))
                    {
                        if (input == null) throw new InvalidOperationException("The StreamImageSource returned no stream.");
                        await input.CopyToAsync(source).ConfigureAwait(false);
                    }
                    break;
                default:
                    throw new NotSupportedException($"Saving a {Source.GetType().Name} is not supported by the stand-in.");
            }
            using (var image = SKBitmap.Decode(source.ToArray()) ?? throw new NotSupportedException("The source is not an image."))
            using (var turned = new SKBitmap(RotationAngle % 180 == 0 ? image.Width : image.Height, RotationAngle % 180 == 0 ? image.Height : image.Width))
            {
                using (var canvas = new SKCanvas(turned))
                {
                    canvas.Translate(turned.Width / 2f, turned.Height / 2f);
                    canvas.RotateDegrees(RotationAngle);
                    canvas.DrawBitmap(image, -image.Width / 2f, -image.Height / 2f);
                }
                using (var picture = SKImage.FromBitmap(turned))
                using (var encoded = picture.Encode(imageFormat == ImageFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, (int)Math.Round(imageQuality * 100)))
                    encoded.SaveTo(outputStream);
            }
            await outputStream.FlushAsync().ConfigureAwait(false);
        }
    }

    /// <summary>An item of a <see cref="RadImageEditorToolbar"/>.</summary>
    public abstract class ImageEditorToolbarItem : BindableObject
    {
        public static readonly BindableProperty AutoGenerateItemsProperty =
            BindableProperty.Create(nameof(AutoGenerateItems), typeof(bool), typeof(ImageEditorToolbarItem), true);

        /// <summary>Whether the item adds its own sub-items (kept only).</summary>
        public bool AutoGenerateItems
        {
            get => (bool)GetValue(AutoGenerateItemsProperty);
            set => SetValue(AutoGenerateItemsProperty, value);
        }

        internal abstract void Apply(RadImageEditor editor);
    }

    /// <summary>Rotates the image 90 degrees counter-clockwise.</summary>
    public class RotateLeftToolbarItem : ImageEditorToolbarItem
    {
        internal override void Apply(RadImageEditor editor) => editor.Rotate(-90);
    }

    /// <summary>Rotates the image 90 degrees clockwise.</summary>
    public class RotateRightToolbarItem : ImageEditorToolbarItem
    {
        internal override void Apply(RadImageEditor editor) => editor.Rotate(90);
    }

    /// <summary>
    /// The toolbar of a <see cref="RadImageEditor"/> (content property: XAML nests the items). Without
    /// <see cref="AutoGenerateItems"/> it holds just the given items; <see cref="SimulateItemTap"/> applies one to the editor.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class RadImageEditorToolbar : View
    {
        public static readonly BindableProperty ImageEditorProperty =
            BindableProperty.Create(nameof(ImageEditor), typeof(RadImageEditor), typeof(RadImageEditorToolbar));

        public static readonly BindableProperty AutoGenerateItemsProperty =
            BindableProperty.Create(nameof(AutoGenerateItems), typeof(bool), typeof(RadImageEditorToolbar), true);

        public RadImageEditorToolbar()
        {
            Items = new System.Collections.ObjectModel.ObservableCollection<ImageEditorToolbarItem>();
        }

        public RadImageEditor ImageEditor
        {
            get => (RadImageEditor)GetValue(ImageEditorProperty);
            set => SetValue(ImageEditorProperty, value);
        }

        public bool AutoGenerateItems
        {
            get => (bool)GetValue(AutoGenerateItemsProperty);
            set => SetValue(AutoGenerateItemsProperty, value);
        }

        public System.Collections.ObjectModel.ObservableCollection<ImageEditorToolbarItem> Items { get; }

        /// <summary>Stand-in only: the items the toolbar shows.</summary>
        public System.Collections.Generic.IList<ImageEditorToolbarItem> GetDisplayedItems() => Items;

        /// <summary>Stand-in only: a tap on a toolbar item applies it to <see cref="ImageEditor"/> (ignored while disabled).</summary>
        public void SimulateItemTap(ImageEditorToolbarItem item)
        {
            if (IsEnabled && item != null && ImageEditor != null) item.Apply(ImageEditor);
        }
    }
}
