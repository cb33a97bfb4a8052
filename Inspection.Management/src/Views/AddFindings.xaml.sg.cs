/*
 * Builds the visual cell for one entry in a list of image attachments: a fixed-size card holding a
 * header row (file name and delete icon), an image drop control and a "Choose or Drop files"
 * caption. LoadDataTemplate creates the whole element tree on each call. It uses FindResource for
 * styles, colours and sizes, and FindReference for named elements, and both search the objects in
 * parentValues. Data triggers bound to the item's IsAddItem and IsUWP properties switch between an
 * "add" placeholder entry and a normal image entry, and between UWP and other layouts. Deletion
 * runs a command taken from the binding context of the element named "Parent".
 */
#pragma warning disable
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Telerik.XamarinForms.DataControls.ListView;
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Converters;

namespace Inspection.Management.Views
{
    public partial class AddFindings : global::Inspection.Management.Views.CustomPages.VContentPage
    {
        private sealed partial class ImageListItemTemplate
        {
            /// <summary>
            /// Objects searched, in array order, by FindResource and FindReference; both loop over
            /// it without a null check, so it must be assigned before LoadDataTemplate is called.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Returns a new ListViewTemplateCell on each call, so no view is shared between rows;
            /// resources are resolved once here, while the tree is built.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ListViewTemplateCell();
                // Each cell gets its own empty name scope, so names registered inside one row
                // cannot clash with those of another row.
                NameScope.SetNameScope(cell, new NameScope());

                // Fixes the size of every entry: 100 high by 120 wide on phones and tablets on
                // each platform, and 150 by 200 on desktop under the WinPhone setting.
                var container = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    HeightRequest = new OnPlatform<double>
                    {
                        WinPhone = new OnIdiom<double> { Phone = 100, Tablet = 100, Desktop = 150 },
                        Android = new OnIdiom<double> { Phone = 100, Tablet = 100 },
                        iOS = new OnIdiom<double> { Phone = 100, Tablet = 100 }
                    },
                    WidthRequest = new OnPlatform<double>
                    {
                        WinPhone = new OnIdiom<double> { Phone = 120, Tablet = 120, Desktop = 200 },
                        Android = new OnIdiom<double> { Phone = 120, Tablet = 120 },
                        iOS = new OnIdiom<double> { Phone = 120, Tablet = 120 }
                    }
                };

                var card = new global::Xamarin.Forms.PancakeView.PancakeView
                {
                    // The shadow and border colour come from resources; if a key is found nowhere,
                    // FindResource returns null.
                    CornerRadius = new CornerRadius(5),
                    BackgroundColor = new Color(0.9803921580314636, 0.9803921580314636, 0.9803921580314636, 1),
                    Shadow = (global::Xamarin.Forms.PancakeView.DropShadow)FindResource("ShadowValue"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Border = new global::Xamarin.Forms.PancakeView.Border
                    {
                        // Color is a struct, so casting a null result here throws; the
                        // "DarkGrayColor" key must exist in a parent or in the application
                        // resources.
                        Color = (Color)FindResource("DarkGrayColor"),
                        Thickness = 1
                    }
                };

                var content = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    Orientation = StackOrientation.Vertical
                };

                var header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(5, 5, 5, 0),
                    Spacing = 0,
                    Padding = new Thickness(0)
                };
                // Hides the whole header for the add placeholder entry, so that entry shows
                // neither a file name nor a delete icon.
                var headerTrigger = new DataTrigger(typeof(StackLayout))
                {
                    Binding = new Binding("IsAddItem"),
                    Value = "True"
                };
                headerTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                header.Triggers.Add(headerTrigger);

                var fileNameLabel = new Label
                {
                    Style = (Style)FindResource("LabelDataStyle"),
                    FontSize = (double)FindResource("SubSectionFontSize"),
                    TextColor = Color.Black,
                    WidthRequest = 50,
                    MaxLines = 1
                };
                // Shows the file name of the item's ImageDetails in a single line.
                fileNameLabel.SetBinding(Label.TextProperty, new Binding("ImageDetails.FileName"));
                // Middle truncation keeps both the start of the name and its extension visible
                // within the 50-unit width.
                fileNameLabel.LineBreakMode = LineBreakMode.MiddleTruncation;
                fileNameLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                fileNameLabel.Margin = new Thickness(0, 0, 5, 0);
                // On UWP the wider card leaves room for 120 units, so the label grows and
                // truncates at the tail instead.
                var fileNameTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsUWP"),
                    Value = "True"
                };
                fileNameTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 120d });
                fileNameTrigger.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation });
                fileNameLabel.Triggers.Add(fileNameTrigger);
                header.Children.Add(fileNameLabel);

                // The delete icon is 15 by 15 and sits at the right end of the header row, pushed
                // there by the label's StartAndExpand.
                var deleteImage = new Image
                {
                    HeightRequest = 15,
                    BackgroundColor = Color.White,
                    WidthRequest = 15,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Source = (ImageSource)((IMarkupExtension)new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Delete }).ProvideValue(null)
                };
                // The source is the element named "Parent", found once by FindReference; the icon
                // is hidden when that element's context reports IsSynced as true.
                var deleteTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("BindingContext.IsSynced", source: FindReference("Parent")),
                    Value = "True"
                };
                deleteTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                deleteImage.Triggers.Add(deleteTrigger);
                var deleteTap = new TapGestureRecognizer();
                // The command comes from the Parent's context, not from the row item; the "."
                // binding passes the row item itself as the parameter, so the command knows which
                // entry to remove.
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteCommand", source: FindReference("Parent")));
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteImage.GestureRecognizers.Add(deleteTap);
                header.Children.Add(deleteImage);
                content.Children.Add(header);

                // Starts at 35 by 35 with a margin of 8, 8, 8, 5; the data triggers below replace
                // the size, margin and alignment depending on the item.
                var dropControl = new VDropControl
                {
                    Margin = new Thickness(8, 8, 8, 5),
                    Aspect = Aspect.Fill,
                    ErrorPlaceholder = (ImageSource)((IMarkupExtension)new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Document }).ProvideValue(null),
                    HeightRequest = 35
                };
                dropControl.SetBinding(CachedImage.SourceProperty, new Binding("Source"));
                dropControl.WidthRequest = 35;

                // For a normal entry on a non-UWP platform, the image becomes 60 high by 100 wide,
                // has no margin and is centred.
                var mobileTrigger = new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding("IsUWP"),
                    Value = "False"
                };
                mobileTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 60d });
                mobileTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 100d });
                mobileTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) });
                mobileTrigger.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
                mobileTrigger.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
                dropControl.Triggers.Add(mobileTrigger);

                // On UWP the image becomes 100 by 200, with margin 8, 4, 8, 8, which fits the
                // larger 150 by 200 desktop card.
                var desktopTrigger = new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding("IsUWP"),
                    Value = "True"
                };
                desktopTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 100d });
                desktopTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 200d });
                desktopTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(8, 4, 8, 8) });
                desktopTrigger.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
                desktopTrigger.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
                dropControl.Triggers.Add(desktopTrigger);

                // The add placeholder shrinks back to a 35 by 35 icon with a top margin of 27,
                // which moves it down into the space left by the hidden header.
                var addItemTrigger = new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding("IsAddItem"),
                    Value = "True"
                };
                addItemTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 35d });
                addItemTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 35d });
                addItemTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 27, 0, 0) });
                addItemTrigger.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
                addItemTrigger.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
                dropControl.Triggers.Add(addItemTrigger);
                content.Children.Add(dropControl);

                var dropLabel = new Label();
                // The caption is bound to IsAddItem, so only the add placeholder can show it.
                dropLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAddItem"));
                dropLabel.Margin = new Thickness(0, 5, 0, 0);
                dropLabel.FontSize = 11;
                dropLabel.Style = (Style)FindResource("LabelDataStyle");
                dropLabel.HorizontalTextAlignment = TextAlignment.Center;
                dropLabel.HorizontalOptions = LayoutOptions.Center;
                dropLabel.Text = "Choose or Drop files";
                dropLabel.TextColor = (Color)FindResource("MainThemeBlueColor");
                dropLabel.VerticalOptions = LayoutOptions.Start;
                // The caption is also hidden off UWP, so it appears only for the add placeholder
                // on UWP.
                var dropLabelTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsUWP"),
                    Value = "False"
                };
                dropLabelTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                dropLabel.Triggers.Add(dropLabelTrigger);
                content.Children.Add(dropLabel);

                // Nesting order: content stack inside the card, the card inside the fixed-size
                // container, and the container as the cell's view.
                card.Content = content;
                container.Children.Add(card);
                cell.View = container;
                return cell;
            }

            /// <summary>
            /// Returns the first match found in the local Resources of the parent elements, in
            /// array order, then in the application's resources, and null if the key is nowhere.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var value in parentValues)
                {
                    // Entries that are not VisualElements, or that have no Resources, are skipped.
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }
                var application = Application.Current;
                if (application?.Resources != null && application.Resources.TryGetValue(key, out var applicationResource))
                    return applicationResource;
                return null;
            }

            /// <summary>
            /// Looks the name up in the name scope of each parent in turn and returns the first
            /// non-null hit, or null; the new cell's own scope is not searched.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var value in parentValues)
                {
                    if (value is BindableObject bindable)
                    {
                        // A parent without an attached name scope gives null here and is skipped.
                        var found = NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }
        }
    }
}
#pragma warning restore
