/*
 * Builds in code the row template for a Telerik list view of ongoing inspections. Each call to
 * LoadDataTemplate creates a fresh ListViewTemplateCell that shows the row item's vessel name,
 * inspection type and start date, plus activate, edit and delete actions. Resource keys and
 * element names are resolved by FindResource and FindByName, which search parentValues in order;
 * resources then fall back to application resources, while a missing name throws. parentValues
 * must therefore be filled before LoadDataTemplate runs. The action taps bind to commands on the
 * BindingContext of the element named "Parent" and pass the row item as the command parameter.
 */
using System;
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Inspection.Management.Views
{
    public partial class DashboardUwpPage : global::Inspection.Management.Views.CustomPages.VContentPage
    {
        private sealed partial class OngoingInspectionRowTemplate
        {
            /// <summary>
            /// Ordered chain of objects searched for resources and named elements, where earlier
            /// entries win. It must be non-null before LoadDataTemplate runs, because both lookups
            /// iterate it with foreach.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Builds a new cell and view tree on every call, so no controls are shared between
            /// rows. Every resource and name lookup runs here, so a missing resource or a missing
            /// "Parent" element fails while the row is being built.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ListViewTemplateCell();
                // Attaches a new, empty name scope to the cell. FindByName never consults it,
                // since that method searches only parentValues.
                NameScope.SetNameScope(cell, new NameScope());

                var vesselNameLabel = new Label
                {
                    FontFamily = (string)FindResource("BoldFontFamily"),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("LabelDataStyle"),
                    TextColor = Color.Black,
                    FontSize = 12d,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0d, 5d, 0d, 0d)
                };
                Grid.SetColumnSpan(vesselNameLabel, 2);
                // Relative path, so it resolves against the row item that becomes the cell's
                // binding context.
                vesselNameLabel.SetBinding(Label.TextProperty, "VesselName");

                var inspectionTypeLabel = new Label
                {
                    Margin = new Thickness(0d, 0d, 0d, 0d),
                    FontFamily = (string)FindResource("SemiBoldFontFamily"),
                    FontSize = 12d,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("LabelDataStyle"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1,
                    TextColor = Color.Black
                };
                Grid.SetColumnSpan(inspectionTypeLabel, 2);
                // Dotted path that reads VrpInspectionType from the row item's Entity property.
                inspectionTypeLabel.SetBinding(Label.TextProperty, "Entity.VrpInspectionType");

                // Resolves to 10 on iOS and Android and 11 elsewhere. It is converted implicitly
                // to double when assigned to FontSize below.
                var dateFontSize = new OnPlatform<double>
                {
                    iOS = 10d,
                    Android = 10d,
                    Default = 11d,
                    WinPhone = 11d
                };
                var fromDateLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("LabelDataStyle"),
                    TextColor = Color.Black,
                    FontSize = dateFontSize
                };
                // The format string is read from resources once, at build time. Binding applies it
                // through String.Format, so the resource must contain a {0} placeholder for the
                // date to appear.
                fromDateLabel.SetBinding(Label.TextProperty, new Binding("Entity.VstFromDate", stringFormat: (string)FindResource("DateFormat")));

                var dateLayout = new StackLayout
                {
                    Margin = new Thickness(0d, 0d, 0d, 5d),
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0d
                };
                dateLayout.Children.Add(fromDateLabel);

                var detailsLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(5d, 0d, 0d, 0d),
                    BackgroundColor = Color.White,
                    Orientation = StackOrientation.Horizontal
                };
                // The horizontal orientation places the name, type and date column side by side.
                detailsLayout.Children.Add(vesselNameLabel);
                detailsLayout.Children.Add(inspectionTypeLabel);
                detailsLayout.Children.Add(dateLayout);

                var activateLabel = new Label
                {
                    BackgroundColor = Color.White,
                    FontSize = 12d,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "Activate",
                    TextColor = Color.FromHex("#37A548"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    WidthRequest = 75d
                };
                var activateTap = new TapGestureRecognizer();
                // Uses the element named "Parent" as the binding source, so the tap runs
                // ActivateCommand from that element's BindingContext rather than from the row
                // item.
                activateTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ActivateCommand", source: FindByName("Parent")));
                // The "." path binds the parameter to the row item itself, so the command receives
                // the inspection shown in this row.
                activateTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                activateLabel.GestureRecognizers.Add(activateTap);

                var activateLayout = new StackLayout
                {
                    Padding = new Thickness(0d),
                    Spacing = 0d,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                activateLayout.Children.Add(activateLabel);

                // Wraps the label in a 70×25 box with a 2-unit corner radius and a 1-unit green
                // border, matching the label's text colour.
                var activateButton = new Xamarin.Forms.PancakeView.PancakeView
                {
                    CornerRadius = new CornerRadius(2d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    HeightRequest = 25d,
                    WidthRequest = 70d,
                    BackgroundColor = Color.White,
                    Border = new Xamarin.Forms.PancakeView.Border
                    {
                        Color = Color.FromHex("#37A548"),
                        Thickness = 1
                    },
                    Content = activateLayout
                };

                var activateContainer = new StackLayout
                {
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                activateContainer.Children.Add(activateButton);

                var editImage = new Image
                {
                    HeightRequest = 20d,
                    BackgroundColor = Color.Transparent,
                    Source = new OnPlatform<ImageSource>
                    {
                        iOS = IconResources.Ic_Edit,
                        Android = IconResources.Ic_Edit,
                        WinPhone = ImageSource.FromFile("Assets/edit_black.png")
                    }
                };
                editImage.SetValue(TooltipEffect.TextProperty, "test");
                var editTap = new TapGestureRecognizer();
                // Same pattern as the activate tap: the command comes from Parent's BindingContext
                // and the parameter is the row item.
                editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.UpcomingEditInspectionCommand", source: FindByName("Parent")));
                editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                editImage.GestureRecognizers.Add(editTap);

                var deleteImage = new Image
                {
                    HeightRequest = 20d,
                    Margin = new Thickness(5d, 0d, 0d, 0d),
                    Source = new OnPlatform<ImageSource>
                    {
                        iOS = IconResources.Ic_Delete,
                        Android = IconResources.Ic_Delete,
                        WinPhone = ImageSource.FromFile("Assets/delete_black.png")
                    }
                };
                var deleteTap = new TapGestureRecognizer();
                // The delete command is resolved the same way and also receives the row item as
                // its parameter.
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteInspectionCommand", source: FindByName("Parent")));
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteImage.GestureRecognizers.Add(deleteTap);

                // The OnPlatform value makes the whole action column visible only on the WinPhone
                // target and hidden on iOS, Android and the default. The children, and their
                // command bindings, are still built and bound on every platform.
                var actionsLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0d, 18d, 10d, 5d),
                    HeightRequest = 25d,
                    VerticalOptions = LayoutOptions.End,
                    IsVisible = new OnPlatform<bool>
                    {
                        iOS = false,
                        Android = false,
                        Default = false,
                        WinPhone = true
                    }
                };
                actionsLayout.Children.Add(activateContainer);
                actionsLayout.Children.Add(editImage);
                actionsLayout.Children.Add(deleteImage);

                var contentLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };
                contentLayout.Children.Add(detailsLayout);
                contentLayout.Children.Add(actionsLayout);

                // Card with a fixed 70-unit height, so the contents must fit within it after the 8
                // top and 10 bottom padding.
                var frame = new VFrame
                {
                    Margin = new Thickness(0d, 0d, 0d, 4d),
                    Padding = new Thickness(15d, 8d, 0d, 10d),
                    BackgroundColor = (Color)FindResource("WhiteColor"),
                    BorderColor = Color.FromHex("#4797CF"),
                    CornerRadius = 5f,
                    HasShadow = true,
                    HeightRequest = 70d,
                    Content = contentLayout
                };

                // The margins shift the row 5 units left and keep 5 units of space on its right
                // and bottom. The width request is 250.
                var rootLayout = new StackLayout
                {
                    Padding = new Thickness(0d),
                    BackgroundColor = (Color)FindResource("WhiteColor"),
                    Spacing = 2d,
                    Margin = new Thickness(-5d, 0d, 5d, 5d),
                    WidthRequest = 250d
                };
                rootLayout.Children.Add(frame);

                // The cell's binding context flows down to every child, which is why the relative
                // bindings above resolve against the row item.
                cell.View = rootLayout;
                return cell;
            }

            /// <summary>
            /// Returns the first match from a VisualElement in parentValues that has a non-null
            /// Resources dictionary. Entries that are not VisualElements are skipped. The callers
            /// cast the result directly, so a value of the wrong type throws InvalidCastException.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                // Fallback when no parent defines the key; for example, "WhiteColor" missing from
                // every parent is read here. The ResourceDictionary indexer throws
                // KeyNotFoundException if the application lacks the key too.
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Returns the first non-null match from the name scopes of the BindableObjects in
            /// parentValues, in order. Objects with no name scope are skipped through the
            /// null-conditional operator.
            /// </summary>
            private object FindByName(string name)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        var found = NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                // Reached when no scope contains the name, which aborts LoadDataTemplate because
                // all three action taps call this method with "Parent".
                throw new InvalidOperationException($"Can not find the object referenced by `{name}`");
            }
        }
    }
}
