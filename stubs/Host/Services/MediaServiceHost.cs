// Host stand-in (a platform head, headless): IMediaService and IImageOrientationService for this machine: pickers, camera and gallery ask on the console, images are measured, resized and turned with SkiaSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Events;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services.DependencyService;
using Prism.Events;
using SkiaSharp;

namespace Inspection.Management.Host.Services
{
    /// <summary>
    /// The UWP head opens the system file dialog for documents (GetImageStreamAsync) and text files
    /// (GetTxtStreamAsync) and resizes with the Windows imaging API. Here the dialogs are a question on the
    /// console (the path of a file; several separated by ';'; an empty line cancels) and images go through SkiaSharp.
    /// The camera and gallery of a phone (OpenCamera/OpenGallery, the iOS head's) hand their pictures back through the
    /// app's MediaResultEvent, as the head does; here they are Essentials' camera and file picker questions.
    /// </summary>
    public sealed class MediaServiceHost : IMediaService
    {
        private readonly LineSource _lines;

        public MediaServiceHost(LineSource lines)
        {
            _lines = lines;
        }

        /// <summary>The app's event aggregator (set when the head registers its services in the app's container).</summary>
        public Func<IEventAggregator> Events { get; set; }

        public async Task OpenGallery() => Publish(await Xamarin.Essentials.FilePicker.PickMultipleAsync(), MediaSourceType.Gallery);

        public async Task OpenCamera()
        {
            var photo = await Xamarin.Essentials.MediaPicker.CapturePhotoAsync();
            Publish(photo == null ? null : new[] { photo }, MediaSourceType.Camera);
        }

        private void Publish(IEnumerable<Xamarin.Essentials.FileResult> files, MediaSourceType source)
        {
            var result = new MediaResult { IsCancelled = files == null, ImageSourceType = source };
            result.Images = files?.Select(f => new ImageData { FileName = f.FileName, FilePath = f.FullPath }).ToList();
            Events?.Invoke().GetEvent<MediaResultEvent>().Publish(result);
        }

        public byte[] GetImageBytes(string filePath) => File.ReadAllBytes(filePath);

        public byte[] ResizeImage(byte[] imageData, float width, float height, bool isHeightChanged)
            => Images.Resize(imageData, width, height);

        public Task<byte[]> ResizeImageWindows(byte[] imageData, float width, float height, bool isHeightChanged)
            => Task.FromResult(Images.Resize(imageData, width, height));

        public PhotoDimensions GetPhotoDimensions(byte[] imageData)
        {
            var dimensions = new PhotoDimensions();
            if (imageData == null || imageData.Length == 0)
                return dimensions;
            using (var data = SKData.CreateCopy(imageData))
            using (var codec = SKCodec.Create(data))
            {
                if (codec != null)
                {
                    dimensions.Width = codec.Info.Width;
                    dimensions.Height = codec.Info.Height;
                }
            }
            return dimensions;
        }

        public async Task<List<ImageDetails>> GetImageStreamAsync()
        {
            var types = string.Join(" ", AppConfiguration.ValidDocumentFileTypes.Select(t => t.GetEnumKeyValue()));
            var paths = await AskForFiles($"file-picker: pick documents ({types}); type their paths separated by ';' (empty line = cancel):", true);
            if (paths.Count == 0)
                return null;
            return paths.Select(p => new ImageDetails
            {
                ImageStream = new MemoryStream(File.ReadAllBytes(p)),
                ImageExtension = Path.GetExtension(p),
            }).ToList();
        }

        public async Task<string> GetTxtStreamAsync()
        {
            var paths = await AskForFiles("file-picker: pick a text file (.txt); type its path (empty line = cancel):", false);
            if (paths.Count == 0)
                return null;
            try
            {
                using (var reader = new StreamReader(paths[0]))
                    return await reader.ReadLineAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private async Task<List<string>> AskForFiles(string question, bool several)
        {
            HostConsole.Say(question);
            var line = (await _lines.ReadAnswerAsync())?.Trim();
            var found = new List<string>();
            if (string.IsNullOrEmpty(line))
                return found;
            var parts = several ? line.Split(';') : new[] { line };
            foreach (var part in parts.Select(p => Unquote(p.Trim())).Where(p => p.Length > 0))
            {
                if (File.Exists(part))
                    found.Add(Path.GetFullPath(part));
                else
                    HostConsole.Say($"file-picker: no such file: {part}");
            }
            return found;
        }

        private static string Unquote(string text)
        {
            if (text.Length >= 2 && ((text[0] == '"' && text[text.Length - 1] == '"') || (text[0] == '\'' && text[text.Length - 1] == '\'')))
                return text.Substring(1, text.Length - 2);
            return text;
        }
    }

    /// <summary>IImageOrientationService: turns a photo upright by its EXIF orientation (a JPEG without the tag comes back as it is).</summary>
    public sealed class ImageOrientationServiceHost : IImageOrientationService
    {
        public Stream FixOrientation(string filePath)
        {
            var bytes = File.ReadAllBytes(filePath);
            return new MemoryStream(Images.Upright(bytes));
        }
    }

    /// <summary>Image work with SkiaSharp: decode, scale, turn, encode in the original format where SkiaSharp can write it (else JPEG).</summary>
    internal static class Images
    {
        private const int Quality = 90;

        public static byte[] Resize(byte[] imageData, float width, float height)
        {
            if (imageData == null || imageData.Length == 0)
                return imageData;
            var w = Math.Max(1, (int)Math.Round(width));
            var h = Math.Max(1, (int)Math.Round(height));
            using (var data = SKData.CreateCopy(imageData))
            using (var codec = SKCodec.Create(data))
            {
                if (codec == null)
                    throw new NotSupportedException("The data is not an image SkiaSharp can read.");
                using (var source = SKBitmap.Decode(codec))
                using (var scaled = source.Resize(new SKImageInfo(w, h, source.ColorType, source.AlphaType), SKFilterQuality.High))
                {
                    if (scaled == null)
                        throw new InvalidOperationException($"The image could not be scaled to {w}x{h}.");
                    return Encode(scaled, codec.EncodedFormat);
                }
            }
        }

        public static byte[] Upright(byte[] imageData)
        {
            using (var data = SKData.CreateCopy(imageData))
            using (var codec = SKCodec.Create(data))
            {
                if (codec == null || codec.EncodedOrigin == SKEncodedOrigin.TopLeft)
                    return imageData;
                using (var source = SKBitmap.Decode(codec))
                {
                    var origin = codec.EncodedOrigin;
                    var swap = origin == SKEncodedOrigin.LeftTop || origin == SKEncodedOrigin.RightTop
                        || origin == SKEncodedOrigin.RightBottom || origin == SKEncodedOrigin.LeftBottom;
                    var width = swap ? source.Height : source.Width;
                    var height = swap ? source.Width : source.Height;
                    using (var turned = new SKBitmap(new SKImageInfo(width, height, source.ColorType, source.AlphaType)))
                    {
                        using (var canvas = new SKCanvas(turned))
                        {
                            canvas.SetMatrix(OriginMatrix(origin, source.Width, source.Height));
                            canvas.DrawBitmap(source, 0, 0);
                        }
                        return Encode(turned, codec.EncodedFormat);
                    }
                }
            }
        }

        /// <summary>The transform that draws the stored pixels upright (EXIF orientations 2-8).</summary>
        private static SKMatrix OriginMatrix(SKEncodedOrigin origin, int w, int h)
        {
            switch (origin)
            {
                case SKEncodedOrigin.TopRight: return new SKMatrix(-1, 0, w, 0, 1, 0, 0, 0, 1);
                case SKEncodedOrigin.BottomRight: return new SKMatrix(-1, 0, w, 0, -1, h, 0, 0, 1);
                case SKEncodedOrigin.BottomLeft: return new SKMatrix(1, 0, 0, 0, -1, h, 0, 0, 1);
                case SKEncodedOrigin.LeftTop: return new SKMatrix(0, 1, 0, 1, 0, 0, 0, 0, 1);
                case SKEncodedOrigin.RightTop: return new SKMatrix(0, -1, h, 1, 0, 0, 0, 0, 1);
                case SKEncodedOrigin.RightBottom: return new SKMatrix(0, -1, h, -1, 0, w, 0, 0, 1);
                case SKEncodedOrigin.LeftBottom: return new SKMatrix(0, 1, 0, -1, 0, w, 0, 0, 1);
                default: return SKMatrix.CreateIdentity();
            }
        }

        private static byte[] Encode(SKBitmap bitmap, SKEncodedImageFormat format)
        {
            if (format != SKEncodedImageFormat.Png && format != SKEncodedImageFormat.Webp)
                format = SKEncodedImageFormat.Jpeg;
            using (var image = SKImage.FromBitmap(bitmap))
            using (var encoded = image.Encode(format, Quality))
                return encoded.ToArray();
        }
    }
}
