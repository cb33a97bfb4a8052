/*
 * Builds the attachment cell for a Telerik list on ManageFindingsPage: a rounded card with a
 * file-name header and delete icon above an image control, or, when the item's IsAddItem is true,
 * a smaller centered image with a "Choose or Drop files" caption. Item bindings read the cell's
 * own context (IsAddItem, ImageDetails.FileName, Source), while the delete command and the
 * IsSynced flag come from the BindingContext of the page element named Parent.
 * AttachmentCellTemplate keeps the page so that resource lookups and that name lookup can use it.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using FFImageLoading.Forms;
using Telerik.XamarinForms.DataControls.ListView;
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Converters;
using ImageSourceConverter = Inspection.Management.Converters.ImageSourceConverter;

namespace Inspection.Management.Views {
    public partial class ManageFindingsPage : Inspection.Management.Views.CustomPages.VContentPage {

        /// <summary>
        /// Holds only the page reference; every call to LoadDataTemplate builds a new cell from
        /// scratch.
        /// </summary>
        private sealed class AttachmentCellTemplate {
            private readonly ManageFindingsPage page;

            public AttachmentCellTemplate(ManageFindingsPage page) {
                this.page = page;
            }

            /// <summary>
            /// Looks in the page's own resources first, then the application's, and returns null
            /// when neither has the key. Callers unbox DarkGrayColor, MainThemeBlueColor and
            /// SubSectionFontSize to value types, so those keys must exist or the cast throws.
            /// </summary>
            private object GetResource(string key) {
                object value = null;
                // TryGetValue sets value to null on a miss, so falling through carries no stale
                // result into the application lookup.
                if (page != null && page.Resources != null && page.Resources.TryGetValue(key, out value)) {
                    return value;
                }
                if (Application.Current != null && Application.Current.Resources != null) {
                    Application.Current.Resources.TryGetValue(key, out value);
                }
                return value;
            }

            /// <summary>
            /// Resolved anew for each binding; null when there is no page or no element by that
            /// name.
            /// </summary>
            private object GetParentReference() {
                return page?.FindByName("Parent");
            }

            /// <summary>
            /// The outer stack fixes the cell at 80 by 50, and the card fills it with a corner
            /// radius of 5, a shadow from ShadowValue and a 1-unit DarkGrayColor border.
            /// </summary>
            internal object LoadDataTemplate() {
                ListViewTemplateCell cell = new ListViewTemplateCell();

                StackLayout outerLayout = new StackLayout();
                outerLayout.Spacing = 0;
                outerLayout.VerticalOptions = LayoutOptions.Start;
                outerLayout.HorizontalOptions = LayoutOptions.Start;
                outerLayout.Padding = new Thickness(0);
                outerLayout.Margin = new Thickness(0);
                outerLayout.HeightRequest = 50;
                outerLayout.WidthRequest = 80;

                PancakeView card = new PancakeView();
                card.CornerRadius = new CornerRadius(5);
                card.BackgroundColor = Color.FromHex("#FAFAFA");
                card.Shadow = (DropShadow)GetResource("ShadowValue");
                card.HorizontalOptions = LayoutOptions.FillAndExpand;
                card.VerticalOptions = LayoutOptions.FillAndExpand;

                Border border = new Border();
                border.Color = (Color)GetResource("DarkGrayColor");
                border.Thickness = 1;
                card.Border = border;

                StackLayout content = new StackLayout();
                content.Spacing = 0;
                content.Padding = new Thickness(0);
                content.Margin = new Thickness(0);
                content.Orientation = StackOrientation.Vertical;

                StackLayout header = new StackLayout();
                header.Orientation = StackOrientation.Horizontal;
                header.HorizontalOptions = LayoutOptions.Fill;
                header.Margin = new Thickness(5, 5, 5, 0);
                header.Spacing = 0;
                header.Padding = new Thickness(0);

                // The file-name and delete header is hidden for the add-item entry, which shows
                // only the image and the caption.
                DataTrigger headerTrigger = new DataTrigger(typeof(StackLayout));
                headerTrigger.Binding = new Binding("IsAddItem");
                headerTrigger.Value = "True";
                headerTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                header.Triggers.Add(headerTrigger);

                Label fileNameLabel = new Label();
                fileNameLabel.Style = (Style)GetResource("LabelDataStyle");
                fileNameLabel.FontSize = (double)GetResource("SubSectionFontSize");
                fileNameLabel.TextColor = Color.Black;
                fileNameLabel.WidthRequest = 50;
                fileNameLabel.SetBinding(Label.TextProperty, new Binding("ImageDetails.FileName"));
                fileNameLabel.LineBreakMode = LineBreakMode.TailTruncation;
                fileNameLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                fileNameLabel.Margin = new Thickness(0, 0, 5, 0);
                header.Children.Add(fileNameLabel);

                Image deleteImage = new Image();
                deleteImage.HeightRequest = 15;
                deleteImage.BackgroundColor = Color.White;
                deleteImage.WidthRequest = 15;
                deleteImage.HorizontalOptions = LayoutOptions.End;
                deleteImage.VerticalOptions = LayoutOptions.Start;
                ImageSourceConverter deleteIcon = new ImageSourceConverter();
                deleteIcon.StrSource = IconResources.Ic_Delete;
                // A direct cast, so a converter result that is not an ImageSource throws here
                // instead of leaving the icon empty.
                deleteImage.Source = (ImageSource)deleteIcon.ProvideValue(null);

                // Delete is hidden once the page-level context reports IsSynced true; this watches
                // the page's context, not the item, so every cell changes together.
                DataTrigger syncedTrigger = new DataTrigger(typeof(Image));
                syncedTrigger.Binding = new Binding("BindingContext.IsSynced", source: GetParentReference());
                syncedTrigger.Value = "True";
                syncedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                deleteImage.Triggers.Add(syncedTrigger);

                TapGestureRecognizer deleteTap = new TapGestureRecognizer();
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteCommand", source: GetParentReference()));
                // The parameter is the cell's whole item, so DeleteCommand receives the tapped
                // attachment entry.
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteImage.GestureRecognizers.Add(deleteTap);

                header.Children.Add(deleteImage);
                content.Children.Add(header);

                VDropControl dropControl = new VDropControl();
                dropControl.Margin = new Thickness(8, 8, 8, 5);
                // The control is configured through CachedImage's bindable properties; when Source
                // fails to load, the document icon set as ErrorPlaceholder is shown.
                dropControl.SetValue(CachedImage.AspectProperty, Aspect.Fill);
                ImageSourceConverter documentIcon = new ImageSourceConverter();
                documentIcon.StrSource = IconResources.Ic_Document;
                dropControl.ErrorPlaceholder = (ImageSource)documentIcon.ProvideValue(null);
                dropControl.HeightRequest = 60;
                dropControl.SetBinding(CachedImage.SourceProperty, new Binding("Source"));
                dropControl.WidthRequest = 100;

                // For the add item, the 100 by 60 image shrinks to 35 by 35, centered, with a
                // 16-unit top margin; the values are written as double literals to match the
                // properties' type.
                DataTrigger addItemTrigger = new DataTrigger(typeof(CachedImage));
                addItemTrigger.Binding = new Binding("IsAddItem");
                addItemTrigger.Value = "True";
                addItemTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 35d });
                addItemTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 35d });
                addItemTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 16, 0, 0) });
                addItemTrigger.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
                addItemTrigger.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
                dropControl.Triggers.Add(addItemTrigger);
                content.Children.Add(dropControl);

                Label dropLabel = new Label();
                // Visible only when IsAddItem is true, the inverse of the header's trigger.
                dropLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAddItem"));
                dropLabel.Margin = new Thickness(0, 5, 0, 12);
                dropLabel.FontSize = 11;
                dropLabel.Style = (Style)GetResource("LabelDataStyle");
                dropLabel.HorizontalTextAlignment = TextAlignment.Center;
                dropLabel.HorizontalOptions = LayoutOptions.Center;
                dropLabel.Text = "Choose or Drop files";
                dropLabel.TextColor = (Color)GetResource("MainThemeBlueColor");
                dropLabel.VerticalOptions = LayoutOptions.Start;
                content.Children.Add(dropLabel);

                card.Content = content;
                outerLayout.Children.Add(card);
                // The finished card layout becomes the cell's view, and the cell itself, not the
                // layout, is returned as the template content.
                cell.View = outerLayout;
                return cell;
            }
        }
    }
}
