/*
 * Takes files dropped onto a cached image. Dropped storage items that are JPEG or PNG files are
 * opened as read streams and passed, with their extensions, to the element's binding context when
 * that context is an IDropTraget that accepts drops. Otherwise the streams are disposed. When the
 * drop target takes the list, it also takes ownership of the streams. Drag-over marks the
 * operation as a copy and shows a caption.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Imaging;
using src = FFImageLoading.Forms.Platform;
using Xamarin.Forms.Platform.UWP;
using Windows.ApplicationModel.DataTransfer;
using System.Collections.Generic;
using System.IO;
using Windows.Storage;
using Inspection.Management.Model.Entities.Shared;
using System;
using Inspection.Management.Model.Entities.Interfaces;
using System.Linq;

namespace Inspection.Management.UWP.Renderer
{
    public partial class DragDropControlRenderer: src.CachedImageRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<FFImageLoading.Forms.CachedImage> e)
        {
            base.OnElementChanged(e);
            if (Control != null && e.NewElement != null)
            {
                // The handler is added only when both a native control and a new element exist,
                // and it runs on every binding context change.
                e.NewElement.BindingContextChanged += Element_BindingContextChanged;
            }
        }

        private async void Control_Drop(object sender, DragEventArgs e)
        {
            if (e.DataView.Contains(StandardDataFormats.StorageItems) && Element != null)
            {
                // The item list is read asynchronously, so Element and its binding context are
                // read again after the await.
                var pathItems = await e.DataView.GetStorageItemsAsync();
                if (pathItems != null && pathItems.Any() && pathItems.Count > 0)
                {
                    List<ImageDetails> items = new List<ImageDetails>();
                    foreach (var item in pathItems)
                    {
                        // Ensure it is StorageFile and valid extension...
                        var pathItem = item as StorageFile;
                        // Files are matched by MIME content type, not by extension. A folder is
                        // not a StorageFile, so pathItem is null and the comparisons fail; a GIF
                        // fails on its type.
                        if ((pathItem?.ContentType == "image/jpg")
                            || (pathItem?.ContentType == "image/png")
                            || (pathItem?.ContentType == "image/jpeg"))
                        {
                            var stream = (await pathItem.OpenStreamForReadAsync()).AsRandomAccessStream();
                            // FileType includes the leading dot, e.g. ".png" for a PNG file.
                            items.Add(new ImageDetails {ImageStream=stream.AsStreamForRead(), ImageExtension=pathItem.FileType});
                        }
                    }

                    // The binding context is read at drop time, so a context that changed after
                    // the element was bound is the one that gets the items.
                    IDropTraget dropTraget = Element.BindingContext as IDropTraget;
                    if (dropTraget != null && dropTraget.CanDrop)
                    {
                        // The target receives the list even when it is empty, which happens when
                        // no dropped file matched.
                        dropTraget.DropedImageItems(items);
                    }
                    else
                    {
                        // No target takes the streams, so they are disposed here to release the
                        // open files.
                        foreach (var image in items)
                        {
                            image.ImageStream?.Dispose();
                        }
                    }
                }
            }
        }

        private void Control_DragOver(object sender, DragEventArgs e)
        {
            // Setting a copy operation is what lets the platform accept the drop; with the default
            // None, Drop is not raised.
            e.AcceptedOperation = DataPackageOperation.Copy;
            e.DragUIOverride.Caption = "Copy the image here";
            e.DragUIOverride.IsGlyphVisible = true;
            e.DragUIOverride.IsContentVisible = true;
            e.DragUIOverride.IsCaptionVisible = true;
        }
    }
}
