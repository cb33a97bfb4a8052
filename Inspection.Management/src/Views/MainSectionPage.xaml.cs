/*
 * Sets up the section list and the filter list on the main section page. Group headers come from
 * the nested GroupHeaderTemplate, which builds a ViewCell in code. Each header holds a separator,
 * an icon, the name with an info button, a completed mark, a level count, an inspect button and an
 * expand arrow, bound mostly against the group Key. Commands bind to the BindingContext of the
 * element named "Parent", found through a name scope, and styles and fonts come from page
 * resources before application resources. The page is handed to each template instance through
 * parentValues, which both lookups search.
 */
using System.Collections.Generic;
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Inspection.Management.Views
{
    public partial class MainSectionPage : VContentPage
    {
        /// <summary>
        /// InitializeComponent must run before the two template assignments because it creates
        /// SectionList and FilterList; the templates only apply to cells created afterwards.
        /// </summary>
        public MainSectionPage()
        {
            InitializeComponent();
            // A fresh GroupHeaderTemplate is made for each header cell, each holding this page so
            // that its name and resource lookups resolve here.
            SectionList.GroupHeaderTemplate = new DataTemplate(() => new GroupHeaderTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
            // Passes the method group, so LoadDataTemplate from the filter item partial is called
            // once per filter item.
            FilterList.ItemTemplate = new DataTemplate(LoadDataTemplate);
        }

        private sealed partial class GroupHeaderTemplate
        {
            /// <summary>
            /// Objects searched in order by FindReference and FindResource. It must be set before
            /// LoadDataTemplate runs, because both loops enumerate it directly and a null array
            /// would throw.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Builds one group header cell. The cell's own context is the group, so item paths
            /// start with Key, while page commands bind through parentReference to its
            /// BindingContext.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Resolved once per cell; FindReference gives null when no element named "Parent"
                // is found.
                var parentReference = FindReference("Parent");

                var viewCell = new ViewCell();

                var containerStack = new StackLayout();
                // FindResource returns null for an unknown key, so a missing style or font family
                // casts to null instead of throwing, leaving the control's default.
                containerStack.Style = (Style)FindResource("DefaultStackStyle");
                containerStack.SetValue(VisualElement.BackgroundColorProperty, Color.White);
                containerStack.SetValue(View.MarginProperty, new Thickness(0d, 0d, 0d, 0d));

                var headerTapGesture = new TapGestureRecognizer();
                // Tapping the header container runs GroupHeaderSelectedCommand with the group Key
                // as parameter.
                headerTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GroupHeaderSelectedCommand", source: parentReference));
                headerTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Key"));
                containerStack.GestureRecognizers.Add(headerTapGesture);

                // A black rule 0.8 units high, inset 8 on each side, sits above each header grid
                // as a separator.
                var separator = new BoxView();
                separator.SetValue(VisualElement.HeightRequestProperty, 0.8d);
                separator.SetValue(VisualElement.BackgroundColorProperty, Color.Black);
                separator.SetValue(View.MarginProperty, new Thickness(8d, 0d));
                containerStack.Children.Add(separator);

                var headerGrid = new Grid();
                headerGrid.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                headerGrid.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
                headerGrid.SetValue(View.MarginProperty, new Thickness(0d, 5d, 0d, 5d));
                // Horizontal padding depends on the device: 15 on phones, 20 on tablets and
                // desktops, and none on any other idiom.
                if (Device.Idiom == TargetIdiom.Phone)
                    headerGrid.Padding = new Thickness(15d, 0d, 15d, 0d);
                else if (Device.Idiom == TargetIdiom.Desktop || Device.Idiom == TargetIdiom.Tablet)
                    headerGrid.Padding = new Thickness(20d, 0d, 20d, 0d);
                else
                    headerGrid.Padding = new Thickness(0d);
                // Six columns: 0 icon, 1 name, 2 completed mark, 3 level count, 4 inspect button,
                // 5 expand arrow. Only column 1 is star-sized and takes the leftover width; the
                // rest size to their content.
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var iconStack = new StackLayout();
                iconStack.SetValue(VisualElement.HeightRequestProperty, 24d);
                iconStack.SetValue(VisualElement.WidthRequestProperty, 24d);
                iconStack.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0d));
                iconStack.SetValue(StackLayout.SpacingProperty, 0d);
                iconStack.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
                iconStack.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                iconStack.SetValue(View.MarginProperty, new Thickness(0d, 0d, 0d, 0d));
                // When IsGradingScaleApplicable on the view model matches "True", the icon stack
                // gains 5 units of vertical padding; otherwise its padding stays 0.
                var gradingTrigger = new DataTrigger(typeof(StackLayout))
                {
                    Binding = new Binding("BindingContext.VesVisitDetails.IsGradingScaleApplicable", source: parentReference),
                    Value = "True"
                };
                gradingTrigger.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0d, 5d) });
                iconStack.Triggers.Add(gradingTrigger);

                var parentIcon = new SVGImagePath();
                parentIcon.SetBinding(SVGImagePath.PathProperty, new Binding("Key.ParentIcon"));
                parentIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
                parentIcon.SetValue(VisualElement.WidthRequestProperty, 24d);
                parentIcon.SetValue(VisualElement.HeightRequestProperty, 24d);
                iconStack.Children.Add(parentIcon);
                // No Grid.Column is set on the icon stack, so it lands in column 0.
                headerGrid.Children.Add(iconStack);

                var nameStack = new StackLayout();
                nameStack.Style = (Style)FindResource("DefaultStackStyle");
                nameStack.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
                nameStack.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                nameStack.SetValue(Grid.ColumnProperty, 1);

                var nameLabel = new Label();
                // ParentNameWithCode shows at most two lines, with the end cut off by an ellipsis
                // beyond that.
                nameLabel.SetBinding(Label.TextProperty, new Binding("Key.ParentNameWithCode"));
                nameLabel.Style = (Style)FindResource("ListViewSingleLabelStyle");
                nameLabel.FontFamily = (string)FindResource("BoldFontFamily");
                nameLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
                nameLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Start);
                nameLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
                nameLabel.SetValue(Label.TextColorProperty, Color.Black);
                nameLabel.SetValue(Label.MaxLinesProperty, 2);
                nameLabel.SetValue(Label.FontSizeProperty, 15d);
                nameLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                nameLabel.SetValue(View.MarginProperty, new Thickness(10d, 0d, 0d, 2d));
                nameStack.Children.Add(nameLabel);

                var infoImage = new Image();
                infoImage.SetValue(View.MarginProperty, new Thickness(5d, 0d, 0d, 0d));
                infoImage.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
                infoImage.SetValue(VisualElement.HeightRequestProperty, 18d);
                infoImage.SetValue(VisualElement.WidthRequestProperty, 18d);
                infoImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                // iOS and Android use the shared info icon resource, while WinPhone uses a bundled
                // asset path.
                var infoSource = new OnPlatform<ImageSource>();
                infoSource.iOS = IconResources.Ic_Infoblue;
                infoSource.Android = IconResources.Ic_Infoblue;
                infoSource.WinPhone = "Assets/info.png";
                infoImage.SetValue(Image.SourceProperty, (ImageSource)infoSource);
                var infoTapGesture = new TapGestureRecognizer();
                // The info icon runs OpenInfoPopupCommand with this group's
                // ParentInspectionDetail.
                infoTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenInfoPopupCommand", source: parentReference));
                infoTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Key.ParentInspectionDetail"));
                infoImage.GestureRecognizers.Add(infoTapGesture);
                nameStack.Children.Add(infoImage);
                headerGrid.Children.Add(nameStack);

                var completedImage = new Image();
                // The converter is used directly as a markup extension with a null service
                // provider, turning the icon name into an ImageSource once, outside any binding.
                completedImage.Source = (ImageSource)new Inspection.Management.Converters.ImageSourceConverter { StrSource = IconResources.Ic_Successful }.ProvideValue(null);
                // The completed mark is shown only while ParentInspectionDetail.IsParentCompleted
                // is true.
                completedImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("Key.ParentInspectionDetail.IsParentCompleted"));
                completedImage.SetValue(VisualElement.HeightRequestProperty, 15d);
                completedImage.SetValue(VisualElement.WidthRequestProperty, 15d);
                completedImage.SetValue(Grid.ColumnProperty, 2);
                // On iOS the completed mark is nudged down by 4 units; other platforms use no
                // margin.
                completedImage.Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0d, 4d, 0d, 0d) : new Thickness(0d);
                headerGrid.Children.Add(completedImage);

                var levelCountLabel = new Label();
                levelCountLabel.SetValue(View.MarginProperty, new Thickness(4d, 0d, 0d, 0d));
                levelCountLabel.SetBinding(Label.TextProperty, new Binding("Key.ParentInspectionDetail.ParentLevelCount"));
                levelCountLabel.Style = (Style)FindResource("SectionListLabelStyle");
                levelCountLabel.SetValue(Grid.ColumnProperty, 3);
                headerGrid.Children.Add(levelCountLabel);

                var inspectStack = new StackLayout();
                inspectStack.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
                inspectStack.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                inspectStack.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                inspectStack.SetValue(StackLayout.SpacingProperty, 0d);
                inspectStack.SetValue(View.MarginProperty, new Thickness(4d, 0d, 0d, 0d));
                inspectStack.SetValue(VisualElement.WidthRequestProperty, 30d);
                inspectStack.SetValue(Grid.ColumnProperty, 4);
                inspectStack.SetValue(VisualElement.HeightRequestProperty, 40d);

                var inspectImage = new Image();
                inspectImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                inspectImage.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                inspectImage.SetValue(View.MarginProperty, new Thickness(0d, 0d, 6d, 0d));
                inspectImage.SetValue(VisualElement.HeightRequestProperty, 20d);
                inspectImage.SetValue(VisualElement.WidthRequestProperty, 20d);
                var inspectSource = new OnPlatform<ImageSource>();
                inspectSource.iOS = IconResources.Ic_Inspect;
                inspectSource.Android = IconResources.Ic_Inspect;
                inspectSource.WinPhone = "Assets/ic_inspect.png";
                inspectImage.SetValue(Image.SourceProperty, (ImageSource)inspectSource);
                var inspectTapGesture = new TapGestureRecognizer();
                // The inspect icon runs NavigateInspectionPageCommand, passing the same
                // ParentInspectionDetail the info icon uses.
                inspectTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NavigateInspectionPageCommand", source: parentReference));
                inspectTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Key.ParentInspectionDetail"));
                inspectImage.GestureRecognizers.Add(inspectTapGesture);
                inspectStack.Children.Add(inspectImage);
                headerGrid.Children.Add(inspectStack);

                var expandArrow = new Image();
                expandArrow.Source = (ImageSource)new Inspection.Management.Converters.ImageSourceConverter { StrSource = IconResources.Ic_Next }.ProvideValue(null);
                expandArrow.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                expandArrow.SetValue(Grid.ColumnProperty, 5);
                // Rotation resolves as follows. A group with children and IsExpanded false gets 90
                // from the multi-trigger, and any group with HasChild false gets 0. Otherwise the
                // base 270 remains, which covers an expanded group with children. The two triggers
                // never apply together because they need opposite HasChild values.
                expandArrow.SetValue(VisualElement.RotationProperty, 270d);
                var arrowMargin = new OnPlatform<Thickness>();
                // The arrow's right margin is 15 on iOS and Android and 25 on UWP; the left margin
                // is 4 on all three.
                arrowMargin.Platforms.Add(new On { Platform = new List<string>(1) { Device.iOS }, Value = new Thickness(4d, 0d, 15d, 0d) });
                arrowMargin.Platforms.Add(new On { Platform = new List<string>(1) { Device.Android }, Value = new Thickness(4d, 0d, 15d, 0d) });
                arrowMargin.Platforms.Add(new On { Platform = new List<string>(1) { Device.UWP }, Value = new Thickness(4d, 0d, 25d, 0d) });
                expandArrow.SetValue(View.MarginProperty, (Thickness)arrowMargin);

                var expandedTrigger = new MultiTrigger(typeof(Image));
                expandedTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("Key.IsExpanded"), Value = "False" });
                expandedTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("Key.HasChild"), Value = "True" });
                expandedTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 90d });
                expandArrow.Triggers.Add(expandedTrigger);

                var noChildTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("Key.HasChild"),
                    Value = "False"
                };
                noChildTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 0d });
                expandArrow.Triggers.Add(noChildTrigger);
                headerGrid.Children.Add(expandArrow);

                containerStack.Children.Add(headerGrid);
                viewCell.View = containerStack;
                return viewCell;
            }

            /// <summary>
            /// Returns the first non-null match for name from the name scope of each BindableObject
            /// in parentValues, in array order. Non-bindable entries and elements without a name
            /// scope are skipped, and null is returned when nothing matches.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var value in parentValues)
                {
                    if (value is BindableObject bindable)
                    {
                        var found = NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }

            /// <summary>
            /// Checks each VisualElement's own Resources in array order, then the application's. It
            /// returns null instead of throwing when the key is missing everywhere.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var value in parentValues)
                {
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appResource))
                    return appResource;
                return null;
            }
        }
    }
}
