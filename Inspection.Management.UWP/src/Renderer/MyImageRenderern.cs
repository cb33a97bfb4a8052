/*
 * Swaps an image's icon as the pointer enters and leaves, using the text of the element's
 * TooltipEffect. On each pointer event, a tooltip with that text is built, placed below the view
 * and attached to it. The same text then picks an asset: blue variants on enter, black variants on
 * exit. Text that matches no known value leaves the current image unchanged.
 */
using Inspection.Management.Controls;
using System;
using System.Linq;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Imaging;
using Xamarin.Forms;
using Xamarin.Forms.Platform.UWP;
using src = FFImageLoading.Forms.Platform;
using Primitives = Windows.UI.Xaml.Controls.Primitives;

namespace Inspection.Management.UWP.Renderer
{
    public class MyImageRenderern :  ImageRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Image> e)
        {
            base.OnElementChanged(e);
            // Both handlers are added after the base setup whenever a native Image exists.
            if (Control != null)
            {
                Control.PointerEntered += Control_PointerEntered;
                Control.PointerExited += Control_PointerExited;
            }
        }

        private void Control_PointerExited(object sender, PointerRoutedEventArgs e)
        {
            // ico is the native Image that raised the event; each branch below resolves its asset
            // path against the BaseUri of that image.
            var ico = (sender as Windows.UI.Xaml.Controls.Image);
            // The tooltip goes on the renderer's Control, or on the sender when there is no
            // Control.
            var view = Control ?? sender;

            // Only the first TooltipEffect on the element counts; with none, tipEffect is null,
            // the check below fails and nothing changes.
            var tipEffect = Element.Effects.OfType<TooltipEffect>().FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(tipEffect?.Tooltip))
            {
                if (view != null)
                {
                    // A new tooltip is built on every exit and replaces the one attached on entry.
                    var tooltip = new ToolTip
                    {
                        Content = tipEffect?.Tooltip,
                        Placement = Primitives.PlacementMode.Bottom
                    };

                    ToolTipService.SetToolTip((Windows.UI.Xaml.DependencyObject)view, tooltip);
                    // The tooltip text picks the black asset. Equals on a string compares
                    // ordinally and is case-sensitive, so "download findings" in lower case would
                    // match nothing and keep the blue image.
                    if (tooltip != null && "Sync report to office for further processing".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        // For example, with the text "Sync report to office for further
                        // processing", this resolves Assets/datatransfer_black.png against the
                        // image's BaseUri.
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/datatransfer_black.png");
                        ico.Source = ss;
                    }
                    else if (tooltip != null && "Syncs the Data to server over network".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/data_sync_black.png");
                        ico.Source = ss;
                    }
                    else if (tooltip != null && "Syncs the document(s) to server over network".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/data_sync_black.png");
                        ico.Source = ss;
                    }
                    else if (tooltip != null && "Download Findings".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/download_black.png");
                        ico.Source = ss;
                    }
                    else if (tooltip != null && "Edit Inspection".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/edit_black.png");
                        ico.Source = ss;
                    }
                    else if (tooltip != null && "View Inspection".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/view_black.png");
                        ico.Source = ss;
                    }
                    else if (tooltip != null && "Delete Inspection".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/delete_black.png");
                        ico.Source = ss;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the exit handler but loads the _blue assets, so an icon is blue while hovered
        /// and black after the pointer leaves.
        /// </summary>
        private void Control_PointerEntered(object sender, PointerRoutedEventArgs e)
        {
            var ico = (sender as Windows.UI.Xaml.Controls.Image);
            var view = Control ?? sender;
           

            // With no TooltipEffect, or only blank text, no tooltip is set and the icon keeps its
            // current image.
            var tipEffect = Element.Effects.OfType<TooltipEffect>().FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(tipEffect?.Tooltip))
            {
                if (view != null)
                {
                    var tooltip = new ToolTip
                    {
                        Content = tipEffect?.Tooltip,
                        Placement = Primitives.PlacementMode.Bottom
                    };

                    // The tooltip is attached again on every entry, replacing the one attached on
                    // the last exit.
                    ToolTipService.SetToolTip((Windows.UI.Xaml.DependencyObject)view, tooltip);
                    // Same text-to-asset table as on exit; for example, "Edit Inspection" loads
                    // edit_blue.png here, and the exit handler swaps it back to edit_black.png.
                    if (tooltip != null && "Sync report to office for further processing".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/datatransfer_blue.png");
                        ico.Source = ss;
                    }
                    else if (tooltip != null && "Syncs the Data to server over network".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/data_sync_blue.png");
                        ico.Source = ss;
                    }
                    else if (tooltip != null && "Syncs the document(s) to server over network".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/data_sync_blue.png");
                        ico.Source = ss;
                    }
                    else if (tooltip != null && "Download Findings".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/download_blue.png");
                        ico.Source = ss;
                    }
                    else if (tooltip != null && "Edit Inspection".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/edit_blue.png");
                        ico.Source = ss;
                    }
                    else if (tooltip != null && "View Inspection".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/view_blue.png");
                        ico.Source = ss;
                    }
                    else if (tooltip != null && "Delete Inspection".Equals(tooltip.Content))
                    {
                        var ss = new BitmapImage();
                        ss.UriSource = new Uri(ico.BaseUri, "Assets/delete_blue.png");
                        ico.Source = ss;
                    }
                }
            }
        }
    }
}
