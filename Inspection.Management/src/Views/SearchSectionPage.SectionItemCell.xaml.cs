/*
 * Builds each row of the section search list. A left label shows the parent section, a column of
 * up to four deeper section names sits beside it, and a next icon closes the row. Tapping the row
 * or the icon runs the page view model's NavigateInspectionPageCommand with the row's item. The
 * method is the factory behind the SectionListItemTemplate resource. It finds the page through the
 * "Parent" name that InitializeComponent registers last, so it depends on that scope already
 * existing.
 */
namespace Inspection.Management.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    using Common;
    using Model;
    using Telerik.XamarinForms.DataControls.ListView.Commands;
    using Inspection.Management.Services;
    using Prism.Unity;
    using Prism.Navigation;
    using Inspection.Management.ViewModels;

    public partial class SearchSectionPage : Inspection.Management.Views.CustomPages.VContentPage
    {
        private Telerik.XamarinForms.DataControls.ListView.ListViewTemplateCell CreateSectionItemCell()
        {
            // Resolved through the page's name scope. It serves as the binding source for both
            // navigation gestures.
            var parentPage = FindByName("Parent");
            // The style, font and colour are looked up once per cell and shared by all the labels
            // below.
            var sectionListStyle = (Style)FindResource("SectionListStacklayoutStyle");
            var semiBoldFontFamily = (string)FindResource("SemiBoldFontFamily");
            var mainThemeBlueColor = (Color)FindResource("MainThemeBlueColor");

            var sectionHeaderLabel = new Label
            {
                StyleId = "SectionHeaderLabel",
                FontSize = 12,
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = semiBoldFontFamily,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.WordWrap
            };
            // The parent section name wraps within the fixed 120-wide column.
            sectionHeaderLabel.SetBinding(Label.TextProperty, "ParentSectionname");

            var sectionHeaderLayout = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 120
            };
            sectionHeaderLayout.Children.Add(sectionHeaderLabel);

            // The first child level allows 2 lines. The three deeper levels allow 3 lines each and
            // add a 5-unit top gap.
            var childHeaderLabel = CreateChildSectionLabel("ChildHeaderLabel", "ChildSectionname", new Thickness(0), LayoutOptions.FillAndExpand, 2, semiBoldFontFamily, mainThemeBlueColor);
            var subChildHeaderLabel = CreateChildSectionLabel("SubChildHeaderLabel", "SubChildSectionname", new Thickness(0, 5, 0, 0), LayoutOptions.FillAndExpand, 3, semiBoldFontFamily, mainThemeBlueColor);
            var subSubChildHeaderLabel = CreateChildSectionLabel("SubSubChildHeaderLabel", "SubSubChildSectionname", new Thickness(0, 5, 0, 0), LayoutOptions.Fill, 3, semiBoldFontFamily, mainThemeBlueColor);
            // This element's StyleId and registered name both reuse its binding path, matching the
            // name used in the scope registration below.
            var subSubSubChildSectionLabel = CreateChildSectionLabel("SubSubSubChildSectionname", "SubSubSubChildSectionname", new Thickness(0, 5, 0, 0), LayoutOptions.Fill, 3, semiBoldFontFamily, mainThemeBlueColor);

            var childSectionsLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = PlatformValue(new Thickness(0, 5, 0, 5), new Thickness(0, 5, 0, 5), new Thickness(0, 5, 0, 0))
            };
            childSectionsLayout.Children.Add(childHeaderLabel);
            childSectionsLayout.Children.Add(subChildHeaderLabel);
            childSectionsLayout.Children.Add(subSubChildHeaderLabel);
            childSectionsLayout.Children.Add(subSubSubChildSectionLabel);

            // The converter acts as a markup extension, and ProvideValue turns the icon resource
            // into an ImageSource.
            var nextIconConverter = new Inspection.Management.Converters.ImageSourceConverter();
            nextIconConverter.StrSource = IconResources.Ic_Next;

            var imageNextIcon = new Image
            {
                StyleId = "ImageNextIcon",
                HorizontalOptions = LayoutOptions.Start,
                Source = (ImageSource)((IMarkupExtension)nextIconConverter).ProvideValue(null)
            };
            // The icon gets its own recognizer, so a tap on it navigates just as a tap on the row
            // does.
            imageNextIcon.GestureRecognizers.Add(CreateNavigateGesture(parentPage));

            var nextIconLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = PlatformValue(new Thickness(0, 5, 0, 0), new Thickness(0, 5, 0, 0), new Thickness(0, 5, 10, 0)),
                HorizontalOptions = PlatformValue(LayoutOptions.End, LayoutOptions.End, LayoutOptions.Center),
                VerticalOptions = PlatformValue(LayoutOptions.Start, LayoutOptions.Start, LayoutOptions.Start)
            };
            nextIconLayout.Children.Add(imageNextIcon);

            // Arranges the parent name, the child names and the next icon left to right. The same
            // style is applied to the outer layout.
            var sectionRowLayout = new StackLayout
            {
                Style = sectionListStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Margin = new Thickness(0, 5, 0, 5),
                Orientation = StackOrientation.Horizontal
            };
            // The recognizer on the whole row lets a tap anywhere navigate with the row's item.
            sectionRowLayout.GestureRecognizers.Add(CreateNavigateGesture(parentPage));
            sectionRowLayout.Children.Add(sectionHeaderLayout);
            sectionRowLayout.Children.Add(childSectionsLayout);
            sectionRowLayout.Children.Add(nextIconLayout);

            var rootLayout = new StackLayout
            {
                Style = sectionListStyle,
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 5, 0, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootLayout.Children.Add(sectionRowLayout);

            var cell = new Telerik.XamarinForms.DataControls.ListView.ListViewTemplateCell();
            // Each cell gets a fresh name scope, so the same names can be registered for every row
            // without clashing with the page's scope or other rows.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            nameScope.RegisterName("SectionHeaderLabel", sectionHeaderLabel);
            nameScope.RegisterName("ChildHeaderLabel", childHeaderLabel);
            nameScope.RegisterName("SubChildHeaderLabel", subChildHeaderLabel);
            nameScope.RegisterName("SubSubChildHeaderLabel", subSubChildHeaderLabel);
            nameScope.RegisterName("SubSubSubChildSectionname", subSubSubChildSectionLabel);
            nameScope.RegisterName("ImageNextIcon", imageNextIcon);

            cell.View = rootLayout;
            return cell;
        }

        /// <summary>
        /// Creates one bound, word-wrapped section label in the theme colour. The label is cut off
        /// after maxLines lines. For example, maxLines 2 keeps two wrapped lines and drops the
        /// rest.
        /// </summary>
        private static Label CreateChildSectionLabel(string name, string textPath, Thickness margin, LayoutOptions verticalOptions, int maxLines, string fontFamily, Color textColor)
        {
            var label = new Label
            {
                StyleId = name,
                FontSize = 12,
                Margin = margin,
                FontFamily = fontFamily,
                TextColor = textColor,
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = verticalOptions,
                MaxLines = maxLines
            };
            label.SetBinding(Label.TextProperty, textPath);
            return label;
        }

        /// <summary>
        /// Creates a separate recognizer for each call. The command path goes through the page's
        /// BindingContext, and the parameter binds to the cell's item.
        /// </summary>
        private static TapGestureRecognizer CreateNavigateGesture(object parentPage)
        {
            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NavigateInspectionPageCommand", source: parentPage));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            return tapGesture;
        }

        /// <summary>
        /// Checks the page resources first. Otherwise it indexes the application dictionary, which
        /// throws if the key is absent.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
