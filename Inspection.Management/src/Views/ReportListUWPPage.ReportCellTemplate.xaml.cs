/*
 * Builds in code the list cell for each inspection report. The cell is a bordered card with vessel
 * name, inspection type, from and to dates, a circular completion gauge with a percentage, and
 * download and delete icons. Fonts, styles and colours are looked up by key in the objects held in
 * parentValues, then in the application. Every tap is bound to a command on the binding context of
 * the element registered as "Parent", and the tapped report is passed as the parameter.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataVisualization.Gauges;
using Xamarin.Forms;

namespace Inspection.Management.Views
{
    public partial class ReportListUWPPage : CustomPages.VContentPage
    {
        private sealed partial class ReportCellTemplate
        {
            /// <summary>
            /// Objects searched in order by FindResource and FindReference, where the first match
            /// wins. This must be assigned before LoadDataTemplate runs, because both lookups loop
            /// over it.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Builds a new view tree on each call, so every realized cell gets its own controls.
            /// Resources are resolved again on every call.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ListViewTemplateCell();

                var frame = new Inspection.Management.Controls.VFrame
                {
                    Margin = new Thickness(0, 5, 0, 3),
                    Padding = new Thickness(18, 9, 0, 8),
                    BackgroundColor = Color.FromHex("#FDFDFD"),
                    BorderColor = Color.FromHex("#4797CF"),
                    CornerRadius = 5,
                    HasShadow = true
                };

                var content = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0)
                };

                // The two star columns share the width in the ratio 0.70 to 0.19. For 890 units of
                // width that gives about 700 for the text and 190 for the gauge.
                var grid = new Grid { VerticalOptions = LayoutOptions.StartAndExpand };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.70, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.19, GridUnitType.Star) });
                // Row 0 at a fixed 50 holds the header and the gauge, and row 1 at 30 holds the
                // action icons.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Taps anywhere on the card grid navigate. The header below gets its own
                // recognizer for the same command.
                grid.GestureRecognizers.Add(CreateTapGesture("BindingContext.NavigateMainSectionCommand"));

                var header = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(0)
                };
                Grid.SetRow(header, 0);
                header.GestureRecognizers.Add(CreateTapGesture("BindingContext.NavigateMainSectionCommand"));

                var vesselLabel = new Label
                {
                    FontFamily = (string)FindResource("BoldFontFamily"),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("LabelDataStyle"),
                    TextColor = Color.Black,
                    Margin = new Thickness(0, 5, 0, 0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12
                };
                Grid.SetColumnSpan(vesselLabel, 2);
                vesselLabel.SetBinding(Label.TextProperty, "Entity.VesName");
                header.Children.Add(vesselLabel);

                var inspectionTypeLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 12,
                    Style = (Style)FindResource("LabelDataStyle"),
                    TextColor = Color.Black,
                    FontFamily = (string)FindResource("RegularFontFamily"),
                    Margin = new Thickness(0, 6, 0, 0)
                };
                Grid.SetColumnSpan(inspectionTypeLabel, 2);
                inspectionTypeLabel.SetBinding(Label.TextProperty, "Entity.VrpInspectionType");
                header.Children.Add(inspectionTypeLabel);

                // Both date rows share one layout and differ only in caption and bound path.
                header.Children.Add(CreateDateRow("From Date:", "Entity.VstFromDate"));
                header.Children.Add(CreateDateRow("To Date:", "Entity.VstTodate"));
                grid.Children.Add(header);

                var gaugeGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 6, 0)
                };
                Grid.SetColumn(gaugeGrid, 1);

                // A full circle starting at 90 degrees, sized 115 by 115 and enlarged by its
                // negative margin.
                var gauge = new RadRadialGauge
                {
                    Margin = new Thickness(-5),
                    HeightRequest = 115,
                    StartAngle = 90,
                    SweepAngle = 360,
                    WidthRequest = 115
                };
                gauge.Axis = new GaugeLinearAxis
                {
                    Maximum = 100,
                    Minimum = 0,
                    ShowLabels = false,
                    StrokeThickness = 0
                };

                var ranges = new GaugeRangesDefinition
                {
                    EndThickness = 3,
                    StartThickness = 3,
                    Offset = 0
                };
                // A gray band over the whole 0 to 100 axis forms the track that the orange bar
                // fills.
                ranges.Ranges.Add(new GaugeRange
                {
                    Color = (Color)FindResource("GaugeGrayColor"),
                    From = 0,
                    To = 100
                });
                gauge.Ranges = ranges;

                var indicator = new GaugeBarIndicator
                {
                    EndCap = GaugeBarIndicatorCap.Oval,
                    EndThickness = 3,
                    Fill = (Color)FindResource("OrangeColor"),
                    StartCap = GaugeBarIndicatorCap.Oval,
                    StartThickness = 3,
                    Offset = 0
                };
                // The bar length follows CompletionLevel on the 0 to 100 axis. For example, 42
                // fills 42 percent of the circle.
                indicator.SetBinding(GaugeSingleValueIndicatorBase.ValueProperty, "Entity.CompletionLevel");
                gauge.Indicators.Add(indicator);
                gaugeGrid.Children.Add(gauge);

                var completionLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = (Color)FindResource("OrangeColor"),
                    FontFamily = (string)FindResource("SemiBoldFontFamily"),
                    Padding = new Thickness(0, 2, 0, 0),
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 11,
                    FontAttributes = FontAttributes.Bold
                };
                // Shows the same value as text. For example, 42 becomes "42%".
                completionLabel.SetBinding(Label.TextProperty, new Binding("Entity.CompletionLevel", stringFormat: "{0}%"));
                // Replaces the 11 set in the initializer with a size chosen per platform.
                completionLabel.FontSize = new OnPlatform<double> { iOS = 7, Android = 7, Default = 9, WinPhone = 11 };
                gaugeGrid.Children.Add(completionLabel);
                grid.Children.Add(gaugeGrid);

                var actions = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Spacing = 0,
                    Margin = new Thickness(0, 0, 15, 0)
                };
                // The actions go in row 1 and span both columns, so they align to the card's right
                // edge under the gauge.
                Grid.SetRow(actions, 1);
                Grid.SetColumnSpan(actions, 2);

                var downloadImage = new Image
                {
                    HeightRequest = 17,
                    WidthRequest = 17,
                    Margin = new Thickness(15, 0, 5, 0),
                    Source = new OnPlatform<ImageSource>
                    {
                        iOS = Inspection.Management.Common.IconResources.IC_Download_Blue,
                        Android = Inspection.Management.Common.IconResources.IC_Download_Blue,
                        WinPhone = "Assets/ic_download_blue.png"
                    }
                };
                // Passes the tapped report to the view model's download command.
                downloadImage.GestureRecognizers.Add(CreateTapGesture("BindingContext.DownloadReportCommand"));
                actions.Children.Add(downloadImage);

                var deleteContainer = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(5, 0, 10, 0)
                };
                var deleteIcon = new Inspection.Management.Controls.SvgIcon
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Source = "resource://Inspection.Management.Resources.AppIcons.Delete.svg",
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 17,
                    HeightRequest = 17
                };
                // Passes the tapped report to the view model's delete command.
                deleteIcon.GestureRecognizers.Add(CreateTapGesture("BindingContext.DeleteReportCommand"));
                deleteContainer.Children.Add(deleteIcon);
                actions.Children.Add(deleteContainer);
                grid.Children.Add(actions);

                content.Children.Add(grid);
                // The nesting is card frame, then stack, then grid. The frame becomes the cell's
                // view.
                frame.Content = content;
                cell.View = frame;
                return cell;
            }

            /// <summary>
            /// Builds one horizontal caption and date pair. The caption text is fixed, and the date
            /// is bound to datePath on the report.
            /// </summary>
            private StackLayout CreateDateRow(string caption, string datePath)
            {
                var row = new StackLayout
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };

                var captionLabel = new Label
                {
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("LabelDataStyle"),
                    FontFamily = (string)FindResource("RegularFontFamily"),
                    TextColor = Color.Black,
                    Text = caption,
                    FontSize = DateFontSize()
                };
                row.Children.Add(captionLabel);

                var dateLabel = new Label
                {
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontFamily = (string)FindResource("RegularFontFamily"),
                    TextColor = Color.Black
                };
                // A null date shows "Enter Date". Otherwise the value is formatted with the
                // DateFormat resource string.
                dateLabel.SetBinding(Label.TextProperty, new Binding(datePath)
                {
                    TargetNullValue = "Enter Date",
                    StringFormat = (string)FindResource("DateFormat")
                });
                dateLabel.Style = (Style)FindResource("LabelDataStyle");
                dateLabel.FontSize = DateFontSize();
                row.Children.Add(dateLabel);

                return row;
            }

            /// <summary>
            /// Creates a new OnPlatform on each call and converts it to a double for the running
            /// platform.
            /// </summary>
            private static double DateFontSize()
            {
                return new OnPlatform<double> { iOS = 10, Android = 10, WinPhone = 12 };
            }

            /// <summary>
            /// The command is resolved on the "Parent" element's binding context, which is the
            /// page's view model. The parameter binds to "." so it carries the cell's own item.
            /// </summary>
            private TapGestureRecognizer CreateTapGesture(string commandPath)
            {
                var gesture = new TapGestureRecognizer();
                gesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: FindReference("Parent")));
                gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                return gesture;
            }

            /// <summary>
            /// Returns the first non-null element named `name` from the name scopes of the bindable
            /// objects in parentValues. It returns null when none has a scope holding that name.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var value in parentValues)
                {
                    if (value is BindableObject bindable)
                    {
                        var scope = Xamarin.Forms.Internals.NameScope.GetNameScope(bindable);
                        var found = scope?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }

            /// <summary>
            /// Checks the Resources of each visual element in parentValues in order, then the
            /// application resources. It returns null when no dictionary has the key.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var value in parentValues)
                {
                    if (value is VisualElement element && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appResource))
                    return appResource;
                return null;
            }
        }
    }
}
