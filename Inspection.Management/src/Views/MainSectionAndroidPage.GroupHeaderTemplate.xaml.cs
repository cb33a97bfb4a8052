/*
 * Builds, in code, the group header of the section list: a thin separator above a six-column grid
 * holding the section icon, the name with an info button, a completed tick, a level count, an
 * inspect button and an expand arrow. Per-group values bind through the group's Key. Page-level
 * flags and commands bind through the element named Parent, which FindReference locates in the
 * name scopes of parentValues. FindResource resolves styles and fonts from parentValues first and
 * then from the application. parentValues must be set before LoadDataTemplate runs, because both
 * helpers iterate it directly.
 */
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionAndroidPage : VContentPage
    {
        private sealed partial class SectionGroupHeaderTemplate
        {
            /// <summary>
            /// The page passes an array holding only itself, so name and resource lookups resolve
            /// against that page.
            /// </summary>
            internal object[] parentValues;
            internal object LoadDataTemplate()
            {
                // Looked up once per header and then shared as the binding source for the grading
                // trigger and both command bindings.
                object parentReference = FindReference("Parent");

                var root = new StackLayout();
                // A fresh name scope per header keeps any names inside one header from clashing
                // with those in another.
                NameScope.SetNameScope(root, new NameScope());
                // The as cast yields null when the key is missing or holds something other than a
                // Style, which leaves the stack unstyled.
                root.Style = FindResource("DefaultStackStyle") as Style;
                root.BackgroundColor = Color.White;
                root.Margin = new Thickness(0, 0, 0, 0);

                // A 0.8-unit black line, inset 8 units on each side, separates consecutive groups.
                var separator = new BoxView
                {
                    HeightRequest = 0.8,
                    BackgroundColor = Color.Black,
                    Margin = new Thickness(8, 0)
                };
                root.Children.Add(separator);

                var headerGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 15, 0, 0),
                    Padding = new OnIdiom<Thickness>
                    {
                        Phone = new Thickness(15, 0, 15, 0),
                        Desktop = new Thickness(20, 0, 20, 0),
                        Tablet = new Thickness(20, 0, 20, 0)
                    }
                };
                // Columns in order: 0 icon, 1 title taking the remaining width, 2 completed tick,
                // 3 level count, 4 inspect button, 5 expand arrow. Every column except the title
                // sizes to its content.
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // Section icon
                var iconContainer = new StackLayout
                {
                    HeightRequest = 24,
                    WidthRequest = 24,
                    Padding = new Thickness(0),
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                // When the visit's IsGradingScaleApplicable matches True, the icon container gains
                // 10 units of top and bottom padding. Without a match, it keeps its zero padding.
                var gradingTrigger = new DataTrigger(typeof(StackLayout))
                {
                    Binding = new Binding("BindingContext.VesVisitDetails.IsGradingScaleApplicable", source: parentReference),
                    Value = "True"
                };
                gradingTrigger.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0, 10) });
                iconContainer.Triggers.Add(gradingTrigger);

                var svgIcon = new SVGImagePath
                {
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 24,
                    HeightRequest = 24
                };
                // The icon path comes from the group key, so each header shows its own parent
                // section's icon.
                svgIcon.SetBinding(SVGImagePath.PathProperty, "Key.ParentIcon");
                iconContainer.Children.Add(svgIcon);
                // No column is set here, so the icon lands in column 0.
                headerGrid.Children.Add(iconContainer);

                // Section name and info button
                var titleStack = new StackLayout();
                titleStack.Style = FindResource("DefaultStackStyle") as Style;
                titleStack.Orientation = StackOrientation.Horizontal;
                titleStack.VerticalOptions = LayoutOptions.Center;
                Grid.SetColumn(titleStack, 1);

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, "Key.ParentNameWithCode");
                titleLabel.Style = FindResource("ListViewSingleLabelStyle") as Style;
                titleLabel.FontFamily = FindResource("BoldFontFamily") as string;
                titleLabel.HorizontalOptions = LayoutOptions.Start;
                titleLabel.HorizontalTextAlignment = TextAlignment.Start;
                titleLabel.VerticalTextAlignment = TextAlignment.Center;
                titleLabel.TextColor = Color.Black;
                // Long names wrap to at most two lines and are then cut off at the end.
                titleLabel.MaxLines = 2;
                titleLabel.FontSize = 15;
                titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
                titleLabel.Margin = new Thickness(10, 0, 0, 2);
                titleStack.Children.Add(titleLabel);

                var infoImage = new Image
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HeightRequest = 18,
                    WidthRequest = 18,
                    VerticalOptions = LayoutOptions.Center
                };
                // iOS and Android share the same icon resource, while the WinPhone entry is a file
                // path.
                var infoSource = new OnPlatform<ImageSource>
                {
                    iOS = IconResources.Ic_Infoblue,
                    Android = IconResources.Ic_Infoblue,
                    WinPhone = "Assets/info.png"
                };
                infoImage.Source = infoSource;
                var infoTap = new TapGestureRecognizer();
                // Tapping the info icon runs the page's OpenInfoPopupCommand with this group's
                // ParentInspectionDetail as its parameter.
                infoTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenInfoPopupCommand", source: parentReference));
                infoTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Key.ParentInspectionDetail");
                infoImage.GestureRecognizers.Add(infoTap);
                titleStack.Children.Add(infoImage);
                headerGrid.Children.Add(titleStack);

                // Completed tick
                var completedImage = new Image();
                // The project's ImageSourceConverter acts here as a markup extension. ProvideValue
                // is called without a service provider, and its result is cast to ImageSource.
                completedImage.Source = (ImageSource)((IMarkupExtension)new global::Inspection.Management.Converters.ImageSourceConverter
                {
                    StrSource = IconResources.Ic_Successful
                }).ProvideValue(null);
                // The tick is visible only while IsParentCompleted is true for this group.
                completedImage.SetBinding(VisualElement.IsVisibleProperty, "Key.ParentInspectionDetail.IsParentCompleted");
                completedImage.HeightRequest = 15;
                completedImage.WidthRequest = 15;
                Grid.SetColumn(completedImage, 2);
                // On iOS the tick is nudged 4 units down; other platforms keep no margin.
                if (Device.RuntimePlatform == Device.iOS)
                    completedImage.Margin = new Thickness(0, 4, 0, 0);
                headerGrid.Children.Add(completedImage);

                // Level count
                var levelCountLabel = new Label { Margin = new Thickness(4, 0, 0, 0) };
                levelCountLabel.SetBinding(Label.TextProperty, "Key.ParentInspectionDetail.ParentLevelCount");
                levelCountLabel.Style = FindResource("SectionListLabelStyle") as Style;
                Grid.SetColumn(levelCountLabel, 3);
                headerGrid.Children.Add(levelCountLabel);

                // Inspect button
                var inspectStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    Spacing = 0,
                    Margin = new Thickness(4, 0, 0, 0),
                    WidthRequest = 30
                };
                Grid.SetColumn(inspectStack, 4);

                var inspectGrid = new Grid
                {
                    HeightRequest = 40,
                    WidthRequest = 30,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                // The 30 by 40 grid and the icon inside it both carry the same command and
                // parameter bindings. Either one therefore starts NavigateInspectionPageCommand
                // with this group's ParentSectionDetail.
                var inspectGridTap = new TapGestureRecognizer();
                inspectGridTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NavigateInspectionPageCommand", source: parentReference));
                inspectGridTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Key.ParentSectionDetail");
                inspectGrid.GestureRecognizers.Add(inspectGridTap);

                var inspectImage = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 6, 0),
                    HeightRequest = 20,
                    WidthRequest = 20
                };
                var inspectSource = new OnPlatform<ImageSource>
                {
                    iOS = IconResources.Ic_Inspect,
                    Android = IconResources.Ic_Inspect,
                    WinPhone = "Assets/ic_inspect.png"
                };
                inspectImage.Source = inspectSource;
                var inspectImageTap = new TapGestureRecognizer();
                inspectImageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NavigateInspectionPageCommand", source: parentReference));
                inspectImageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Key.ParentSectionDetail");
                inspectImage.GestureRecognizers.Add(inspectImageTap);

                inspectGrid.Children.Add(inspectImage);
                inspectStack.Children.Add(inspectGrid);
                headerGrid.Children.Add(inspectStack);

                // Expand arrow
                var expandImage = new Image();
                expandImage.Source = (ImageSource)((IMarkupExtension)new global::Inspection.Management.Converters.ImageSourceConverter
                {
                    StrSource = IconResources.Ic_Next
                }).ProvideValue(null);
                expandImage.HorizontalOptions = LayoutOptions.End;
                Grid.SetColumn(expandImage, 5);
                // The base rotation is 270, and the triggers below override it. It becomes 90 for
                // a collapsed group with children and 0 for a group without children. For example,
                // IsExpanded True with HasChild True matches neither trigger and keeps 270.
                expandImage.Rotation = 270;
                // The right margin is 15 on iOS and Android and 25 on UWP; any other platform
                // keeps the default.
                if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                    expandImage.Margin = new Thickness(4, 0, 15, 0);
                else if (Device.RuntimePlatform == Device.UWP)
                    expandImage.Margin = new Thickness(4, 0, 25, 0);

                var collapsedTrigger = new MultiTrigger(typeof(Image));
                // IsExpanded is read from the header's own binding context, while HasChild is read
                // from the Key.
                collapsedTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsExpanded"), Value = "False" });
                collapsedTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("Key.HasChild"), Value = "True" });
                collapsedTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 90d });
                expandImage.Triggers.Add(collapsedTrigger);

                var noChildTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("Key.HasChild"),
                    Value = "False"
                };
                noChildTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 0d });
                expandImage.Triggers.Add(noChildTrigger);

                headerGrid.Children.Add(expandImage);
                root.Children.Add(headerGrid);

                return root;
            }

            /// <summary>
            /// Returns the first non-null match from the name scopes attached to parentValues, in
            /// order. Entries without a name scope are skipped, and null means no scope defines the
            /// name.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (object value in parentValues)
                {
                    if (value is BindableObject bindable && NameScope.GetNameScope(bindable) is INameScope scope)
                    {
                        object found = scope.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }

            /// <summary>
            /// Searches element dictionaries first and then the application's. Returning null for a
            /// missing key lets the callers' as casts give null instead of throwing.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (object value in parentValues)
                {
                    if (value is VisualElement element && element.Resources.TryGetValue(key, out object resource))
                        return resource;
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appResource))
                    return appResource;
                return null;
            }
        }
    }
}
