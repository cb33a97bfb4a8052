/*
 * Implements the UWP side of the media service with the system FileOpenPicker and Windows imaging
 * APIs. The picker methods let the user choose files and hand back read streams. The other members
 * read a file path into bytes, rescale encoded image bytes through a transcoding encoder, or read
 * the first line of a chosen text file. The methods share no state and can be called in any order,
 * and the streams they return are left open for the caller to dispose.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Services.DependencyService;
using Windows.Storage.Streams;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Imaging;
using Windows.Graphics.Imaging;
using System.IO;
using System.Collections.Generic;
using Windows.Storage.Pickers;
using Windows.Storage;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Helper;
using Inspection.Management.Model.Config;

namespace Inspection.Management.UWP.Services
{
    class MediaServiceImpl : IMediaService
    {
        /// <summary>
        /// Reads the whole file synchronously into memory, so any I/O error for the path propagates
        /// to the caller.
        /// </summary>
        public byte[] GetImageBytes(string filePath)
        {
            return File.ReadAllBytes(filePath);

        }

        private BitmapImage bitmapImage = new BitmapImage();

        /// <summary>
        /// Lets the user pick several documents and pairs each open stream with its extension,
        /// which StorageFile.FileType gives with the leading dot. Returns null when nothing is
        /// picked, whereas GetImageStreammultiAsync returns an empty list in that case.
        /// </summary>
        public async Task<List<ImageDetails>> GetImageStreamAsync()
        {
            var picker = new FileOpenPicker();
            picker.ViewMode = PickerViewMode.Thumbnail;
            picker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
            // Each allowed file type from configuration is turned into its extension string by
            // GetEnumKeyValue. FileOpenPicker needs at least one filter entry before it is shown,
            // so this list must not be empty.
            foreach (DocumentFileType item in AppConfiguration.ValidDocumentFileTypes)
            {
                picker.FileTypeFilter.Add(item.GetEnumKeyValue());
            }

            var files = await picker.PickMultipleFilesAsync();
            if (files.Count > 0)
            {
                var strArr = new List<ImageDetails>();
                foreach (var item in files)
                {
                    // The stream goes to an IRandomAccessStream and back to a .NET read stream. It
                    // is not disposed here, so it stays readable after this method returns and
                    // belongs to the caller.
                    var rand_a = await item.OpenStreamForReadAsync();
                    var iss = rand_a.AsRandomAccessStream();
                    var x = iss.AsStreamForRead();
                    strArr.Add(new ImageDetails { ImageStream = x, ImageExtension = item.FileType });
                }
                return strArr;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same picking flow as GetImageStreamAsync, but with a fixed set of image
        /// extensions and a start in the Pictures library.
        /// </summary>
        public async Task<List<Stream>> GetImageStreammultiAsync()
        {
            var picker = new FileOpenPicker();
            picker.ViewMode = PickerViewMode.Thumbnail;
            picker.SuggestedStartLocation = PickerLocationId.PicturesLibrary;
            picker.FileTypeFilter.Add(".jpg");
            picker.FileTypeFilter.Add(".jpeg");
            picker.FileTypeFilter.Add(".png");

            var files = await picker.PickMultipleFilesAsync();
          
                var strArr = new List<Stream>();
            // Because the list is created before this check, a cancelled picker yields an empty
            // list rather than null.
            if (files.Count > 0)
            {
                foreach (var item in files)
                {
                    var rand_a = await item.OpenStreamForReadAsync();
                    var iss = rand_a.AsRandomAccessStream();
                    var x = iss.AsStreamForRead();
                    strArr.Add(x);
                }
            }
                return strArr;
           
        }

        public Task OpenCamera()
        {
            throw new NotImplementedException();
        }

        public Task OpenGallery()
        {
            throw new NotImplementedException();
        }

        public PhotoDimensions GetPhotoDimensions(byte[] imageData)
        {
            var imageDimensions = new PhotoDimensions();

            using (var imageStream = new InMemoryRandomAccessStream())
            using (DataWriter written = new DataWriter(imageStream))
            {
                written.WriteBytes(imageData);
                written.StoreAsync();
                imageStream.Seek(0);
                var bitmap = new BitmapImage();
                bitmap.SetSourceAsync(imageStream);
                imageDimensions.Height = bitmap.PixelHeight;
                imageDimensions.Width = bitmap.PixelWidth;
                return imageDimensions;
            }

        }

        public byte[] ResizeImage(byte[] imageData, float width, float height, bool isHeightChanged)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Transcodes the image in its original format and scales it to exactly the given width and
        /// height, using linear interpolation.
        /// </summary>
        public async Task<byte[]> ResizeImageWindows(byte[] imageData, float width, float height, bool isHeightChanged)
        {
            byte[] resizedData;
            using (MemoryStream imgStream = new MemoryStream(imageData))
            {
                using (IRandomAccessStream memoryStream = imgStream.AsRandomAccessStream())
                {
                    // Create a decoder for the original file
                    BitmapDecoder decoder = await BitmapDecoder.CreateAsync(memoryStream);

                    // Create a memory stream for the encoded file.
                    var encodedMemoryStream = new InMemoryRandomAccessStream();
                    // Create an encoder with the desired format
                    var encoder = await BitmapEncoder.CreateForTranscodingAsync(encodedMemoryStream, decoder);
                    // Set the size of the output
                    encoder.BitmapTransform.InterpolationMode = BitmapInterpolationMode.Linear;
                    // The float-to-uint casts truncate toward zero, so a height of 480.7 becomes
                    // 480. The aspect ratio is whatever the caller's two values imply.
                    encoder.BitmapTransform.ScaledHeight = (uint)height;
                    encoder.BitmapTransform.ScaledWidth = (uint)width;
                    // Write the file
                    await encoder.FlushAsync();
                    // After FlushAsync the stream position sits at the end of the encoded data.
                    // Without rewinding, the read below would return nothing.
                    encodedMemoryStream.Seek(0);
                    // The buffer is sized to the full encoded output so that a single ReadAsync
                    // call copies the entire image.
                    resizedData = new byte[encodedMemoryStream.Size];
                    await encodedMemoryStream.ReadAsync(resizedData.AsBuffer(), (uint)encodedMemoryStream.Size, InputStreamOptions.None);

                }
            }

            return resizedData;
        }


        /// <summary>
        /// Lets the user pick one .txt file and returns only its first line. If the user cancels,
        /// file is null and the resulting exception is caught, so the method returns null; it also
        /// returns null on any read error.
        /// </summary>
        public async Task<string> GetTxtStreamAsync()
        {
            var picker = new FileOpenPicker();
            picker.ViewMode = PickerViewMode.Thumbnail;
            picker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
            picker.FileTypeFilter.Add(".txt");
            var file = await picker.PickSingleFileAsync();
            try
            {
                using (var strstream = await file.OpenStreamForReadAsync())
                {
                    using (StreamReader reader = new StreamReader(strstream))
                    {
                        // ReadLineAsync returns null for an empty file, so callers see null in
                        // that case as well.
                        var restul = await reader.ReadLineAsync();
                        return restul;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }



        }
    }
}
