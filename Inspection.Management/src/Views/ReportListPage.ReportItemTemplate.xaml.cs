/*
 * Builds, in code, the card shown for each report in the list: vessel name, inspection type, from
 * and to dates, a circular completion gauge with a percentage label, and download and delete
 * icons. LoadDataTemplate first finds the element named Parent through the name scopes in
 * parentValues and hands it to every tap gesture. The commands therefore come from that element's
 * binding context, while the tapped report item travels as the command parameter. CreateDateRow
 * builds each caption and date pair, and FindResource resolves styles, fonts and colors from the
 * ancestors before the application dictionary. parentValues must be set before LoadDataTemplate is
 * called, because both searches iterate it without a null check.
 */
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.Views.CustomViews;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataVisualization.Gauges;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class ReportListPage : VContentPage
    {
        private sealed partial class ReportItemTemplate
        {
            /// <summary>
            /// Ancestor objects supplied by the caller. Earlier entries win in both the resource
            /// search and the name search.
            /// </summary>
            internal object[] parentValues;
            internal object LoadDataTemplate()
            {
                // Parent is looked up once per cell and shared by every tap gesture built below.
                var parent = FindParent();

                var cell = new ListViewTemplateCell();

                // WhiteColor and the other Color and double resources are unboxed, so each key
                // must resolve to a value of that type.
                var rootGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = (Color)FindResource("WhiteColor")
                };

                var outerStack = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 10),
                    Margin = new Thickness(0, 0, 0, 13),
                    BackgroundColor = (Color)FindResource("WhiteColor"),
                    Spacing = 2
                };

                var frame = new VFrame
                {
                    Margin = new Thickness(0, 5, 0, 3),
                    Padding = new Thickness(18, 9, 0, 8),
                    BackgroundColor = Color.FromHex("#FDFDFD"),
                    BorderColor = Color.FromHex("#4797CF"),
                    CornerRadius = 5f,
                    HasShadow = true
                };

                // Star widths are proportions of the available width. 0.70 and 0.19 sum to 0.89,
                // so a 356-unit width splits into 280 for the text column and 76 for the gauge.
                // The rows are 50 and 30 units fixed, then Auto.
                var contentGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(0.70, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(0.19, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(50) },
                        new RowDefinition { Height = new GridLength(30) },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };
                // Tapping anywhere in the card body runs NavigateMainSectionCommand. The details
                // stack carries the same gesture as well.
                contentGrid.GestureRecognizers.Add(CreateTapGesture(parent, "BindingContext.NavigateMainSectionCommand"));

                var detailsStack = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(0)
                };
                Grid.SetRow(detailsStack, 0);
                detailsStack.GestureRecognizers.Add(CreateTapGesture(parent, "BindingContext.NavigateMainSectionCommand"));

                var vesselNameLabel = new Label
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
                Grid.SetColumnSpan(vesselNameLabel, 2);
                vesselNameLabel.SetBinding(Label.TextProperty, new Binding("Entity.VesName"));
                detailsStack.Children.Add(vesselNameLabel);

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
                inspectionTypeLabel.SetBinding(Label.TextProperty, new Binding("Entity.VrpInspectionType"));
                detailsStack.Children.Add(inspectionTypeLabel);

                // Both date rows share one layout and differ only in caption and bound path.
                detailsStack.Children.Add(CreateDateRow("From Date:", "Entity.VstFromDate"));
                detailsStack.Children.Add(CreateDateRow("To Date:", "Entity.VstTodate"));

                contentGrid.Children.Add(detailsStack);

                var gaugeGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 6, 0)
                };
                // The gauge sits in column 1, and in row 0 by default, beside the details.
                Grid.SetColumn(gaugeGrid, 1);

                // The axis runs from 0 to 100 with labels and stroke hidden. A start angle of 90
                // with a 360 sweep draws a full ring, so CompletionLevel reads as a share of the
                // circle.
                var gauge = new RadRadialGauge
                {
                    Margin = new Thickness(-5),
                    HeightRequest = 115,
                    StartAngle = 90,
                    SweepAngle = 360,
                    WidthRequest = 115,
                    Axis = new GaugeLinearAxis
                    {
                        Maximum = 100,
                        Minimum = 0,
                        ShowLabels = false,
                        StrokeThickness = 0
                    }
                };

                var rangesDefinition = new GaugeRangesDefinition
                {
                    EndThickness = 3,
                    StartThickness = 3,
                    Offset = 0
                };
                // A single gray range over the whole 0 to 100 span draws the empty track that the
                // orange bar fills.
                rangesDefinition.Ranges.Add(new GaugeRange
                {
                    Color = (Color)FindResource("GaugeGrayColor"),
                    From = 0,
                    To = 100
                });
                gauge.Ranges = rangesDefinition;

                var completionIndicator = new GaugeBarIndicator
                {
                    EndCap = GaugeBarIndicatorCap.Oval,
                    EndThickness = 3,
                    Fill = (Color)FindResource("OrangeColor"),
                    StartCap = GaugeBarIndicatorCap.Oval,
                    StartThickness = 3,
                    Offset = 0
                };
                // Example: a CompletionLevel of 45 fills 45 of the 100 units, just under half the
                // ring, and the label below reads 45%.
                completionIndicator.SetBinding(GaugeSingleValueIndicatorBase.ValueProperty, new Binding("Entity.CompletionLevel"));
                gauge.Indicators.Add(completionIndicator);
                gaugeGrid.Children.Add(gauge);

                // The label shares the gauge's grid cell, so the percentage is drawn centered over
                // the ring. Its font size comes from an OnPlatform converted to double for the
                // running platform: 7 on iOS and Android.
                var completionLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = (Color)FindResource("OrangeColor"),
                    FontFamily = (string)FindResource("SemiBoldFontFamily"),
                    Padding = new Thickness(0, 2, 0, 0),
                    VerticalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = (double)new OnPlatform<double> { iOS = 7, Android = 7, Default = 9, WinPhone = 11 }
                };
                completionLabel.SetBinding(Label.TextProperty, new Binding("Entity.CompletionLevel", stringFormat: "{0}%"));
                gaugeGrid.Children.Add(completionLabel);

                contentGrid.Children.Add(gaugeGrid);

                var actionsStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Spacing = 0,
                    Margin = new Thickness(0, 0, 15, 0)
                };
                // Row 1, spanning both columns, puts the icons along the bottom right of the card,
                // under the text and the gauge.
                Grid.SetRow(actionsStack, 1);
                Grid.SetColumnSpan(actionsStack, 2);

                var downloadImage = new Image
                {
                    HeightRequest = 17,
                    WidthRequest = 17,
                    Margin = new Thickness(15, 0, 5, 0),
                    Source = (ImageSource)new OnPlatform<ImageSource>
                    {
                        iOS = IconResources.IC_Download_Blue,
                        Android = IconResources.IC_Download_Blue,
                        WinPhone = "Assets/ic_download_blue.png"
                    }
                };
                // The command comes from Parent's binding context. The parameter binds to ".", the
                // gesture's own binding context, which is this cell's report item.
                downloadImage.GestureRecognizers.Add(CreateTapGesture(parent, "BindingContext.DownloadReportCommand"));
                actionsStack.Children.Add(downloadImage);

                var deleteStack = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(5, 0, 10, 0)
                };

                var deleteIcon = new SvgIcon
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Source = "resource://Inspection.Management.Resources.AppIcons.Delete.svg",
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 17,
                    HeightRequest = 17
                };
                // Follows the same pattern, so DeleteReportCommand receives the report item as its
                // parameter.
                deleteIcon.GestureRecognizers.Add(CreateTapGesture(parent, "BindingContext.DeleteReportCommand"));
                deleteStack.Children.Add(deleteIcon);
                actionsStack.Children.Add(deleteStack);

                contentGrid.Children.Add(actionsStack);

                frame.Content = contentGrid;
                outerStack.Children.Add(frame);
                rootGrid.Children.Add(outerStack);
                cell.View = rootGrid;
                return cell;
            }

            /// <summary>
            /// Builds one horizontal row with a fixed caption followed by a value bound to
            /// datePath.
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
                    FontSize = (double)new OnPlatform<double> { iOS = 10, Android = 10, WinPhone = 12 }
                };
                row.Children.Add(captionLabel);

                var dateLabel = new Label
                {
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontFamily = (string)FindResource("RegularFontFamily"),
                    TextColor = Color.Black,
                    Style = (Style)FindResource("LabelDataStyle"),
                    FontSize = (double)new OnPlatform<double> { iOS = 10, Android = 10, WinPhone = 12 }
                };
                // Formats the date with the DateFormat resource. When the bound date is null, the
                // row shows "Enter Date" instead.
                dateLabel.SetBinding(Label.TextProperty, new Binding(datePath, stringFormat: (string)FindResource("DateFormat"))
                {
                    TargetNullValue = "Enter Date"
                });
                row.Children.Add(dateLabel);

                return row;
            }

            /// <summary>
            /// The command is resolved against source through commandPath. The parameter is
            /// whatever item the gesture ends up bound to, so one helper serves every action on the
            /// card.
            /// </summary>
            private static TapGestureRecognizer CreateTapGesture(object source, string commandPath)
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: source));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                return tapGesture;
            }

            /// <summary>
            /// Returns the first element named Parent in the name scope of any BindableObject in
            /// parentValues, scanning in order. Returns null if no scope registers that name.
            /// </summary>
            private object FindParent()
            {
                foreach (var value in parentValues)
                {
                    if (value is BindableObject bindable)
                    {
                        var nameScope = NameScope.GetNameScope(bindable);
                        var element = nameScope?.FindByName("Parent");
                        if (element != null)
                            return element;
                    }
                }
                return null;
            }

            /// <summary>
            /// Searches the Resources of each VisualElement in parentValues in order, then reads
            /// Application.Current.Resources through its indexer. A key found nowhere is therefore
            /// left to that indexer rather than returned as null.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var value in parentValues)
                {
                    if (value is VisualElement element && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
