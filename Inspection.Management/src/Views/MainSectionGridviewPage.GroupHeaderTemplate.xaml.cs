/*
 * Builds the section grid's group header and gives it to the grid as a DataTemplate. The header
 * has a breadcrumb line over a summary row. The summary row holds a comment icon, a boxed current
 * rating, the previous rating, and tappable Findings and Photos/Docs counts. Most values bind
 * through Group.Key. The comment icon's visibility instead binds to
 * InspectionDetail.IsCommentsFilled. The tap commands bind to the BindingContext of the page
 * element named Parent. GetResource resolves fonts, colours and the converter, looking in the
 * page's resources, then the application's, and returning null when neither has the key.
 */
using Inspection.Management.Controls;
using Inspection.Management.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : CustomPages.VContentPage
    {
        /// <summary>
        /// The breadcrumb text and the rating frame use fixed colours, while the other colours come
        /// from the resource dictionaries.
        /// </summary>
        private static readonly Color BreadCrumbColor = Color.FromHex("#4797CE");
        private static readonly Color RatingBorderColor = Color.FromHex("#E2E2E2");

        /// <summary>
        /// A missing key gives null. That is harmless for the string font casts, but the Color cast
        /// in CreateCountLabel needs MainThemeBlueColor to exist.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// This is the shared 13-point, vertically centred label style for the summary row; the
        /// caller gives the margin and the font key.
        /// </summary>
        private Label CreateGroupLabel(Thickness margin, string fontFamilyKey)
        {
            var label = new Label
            {
                Margin = margin,
                FontFamily = (string)GetResource(fontFamilyKey),
                FontSize = 13d,
                VerticalOptions = LayoutOptions.Center
            };
            return label;
        }

        /// <summary>
        /// The returned label shows the value at countPath in the theme blue and runs
        /// ManageFindingsCommand with the group header's own context as the parameter. Both the
        /// findings count and the attachments count use it.
        /// </summary>
        private Label CreateCountLabel(string countPath)
        {
            var label = CreateGroupLabel(new Thickness(5d, 0d, 0d, 0d), "SemiBoldFontFamily");
            label.SetBinding(Label.TextProperty, new Binding(countPath));
            label.TextColor = (Color)GetResource("MainThemeBlueColor");

            var tapGesture = new TapGestureRecognizer();
            // Here FindByName searches the page's name scope rather than the header's, so Parent
            // must be named in the page.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ManageFindingsCommand", source: this.FindByName<Element>("Parent")));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            label.GestureRecognizers.Add(tapGesture);
            return label;
        }

        /// <summary>
        /// The grid's group header template calls this for each header it builds, so every header
        /// gets a new grid and its own name scope.
        /// </summary>
        private Grid LoadGroupHeaderTemplate()
        {
            var grid = new Grid();
            var nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            // Three rows are declared as "Auto,*,Auto", but only the middle, star-sized row gets
            // content; the other two stay empty.
            grid.RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*,Auto");

            var contentStack = new StackLayout
            {
                Padding = new Thickness(0d),
                Spacing = 0d
            };
            Grid.SetRow(contentStack, 1);

            var breadCrumbStack = new StackLayout
            {
                Margin = new Thickness(5d, 15d, 0d, 0d),
                Padding = new Thickness(0d),
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d,
                VerticalOptions = LayoutOptions.Start
            };

            var breadCrumbLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = (string)GetResource("RegularFontFamily"),
                FontSize = 14d,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = BreadCrumbColor,
                VerticalOptions = LayoutOptions.Center
            };
            // The header's context is the grid's group, so the group key's properties are reached
            // through Group.Key.
            breadCrumbLabel.SetBinding(Label.TextProperty, new Binding("Group.Key.HierarchyBreadCrumb"));
            breadCrumbStack.Children.Add(breadCrumbLabel);
            contentStack.Children.Add(breadCrumbStack);

            var summaryStack = new StackLayout
            {
                Margin = new Thickness(5d, 10d, 0d, 10d),
                Padding = new Thickness(0d),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d
            };

            var commentStack = new StackLayout
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d
            };

            var imageHolderComment = new StackLayout
            {
                Margin = new Thickness(0d, 0d, 0d, 0d),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d,
                VerticalOptions = LayoutOptions.Center,
                StyleId = "ImageHolder_comment"
            };
            ((INameScope)nameScope).RegisterName("ImageHolder_comment", imageHolderComment);
            // The comment icon's holder binds through InspectionDetail rather than Group.Key. The
            // resource under InvertBooleanConverterKey converts its value, and that converter must
            // be present, since a missing key passes a null converter.
            imageHolderComment.SetBinding(VisualElement.IsVisibleProperty, new Binding("InspectionDetail.IsCommentsFilled", converter: (IValueConverter)GetResource("InvertBooleanConverterKey")));

            var commentIcon = new SvgIcon
            {
                Margin = new Thickness(0d),
                HeightRequest = 20d,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 24d
            };
            // The source is set through FFImageLoading's CachedImage.SourceProperty, using an
            // embedded-resource URI that is turned into an ImageSource by implicit conversion.
            commentIcon.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty, (ImageSource)"resource://Inspection.Management.Resources.AppIcons.Btncomment.svg");

            var commentTapGesture = new TapGestureRecognizer();
            commentTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenCommentsPopupCommand", source: this.FindByName<Element>("Parent")));
            // Unlike the count labels, the comments command gets the group's ParentVisId rather
            // than the whole header context.
            commentTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Group.Key.ParentVisId"));
            commentIcon.GestureRecognizers.Add(commentTapGesture);

            imageHolderComment.Children.Add(commentIcon);
            commentStack.Children.Add(imageHolderComment);
            summaryStack.Children.Add(commentStack);

            var ratingHolder = new StackLayout
            {
                Margin = new Thickness(12d, 0d, 0d, 0d),
                BackgroundColor = Color.White,
                HeightRequest = 25d,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d,
                VerticalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 150d
            };

            // The fixed 150-by-25 frame with a grey two-unit border wraps the "Current Rating"
            // title and a 40-wide grey box that holds the value.
            var ratingFrame = new PancakeView
            {
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(2d),
                HeightRequest = 25d,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 150d,
                Border = new Border
                {
                    Thickness = 2,
                    Color = RatingBorderColor
                }
            };

            var stacklayoutCurrRating = new StackLayout
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                BackgroundColor = Color.White,
                HeightRequest = 25d,
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d,
                WidthRequest = 150d,
                StyleId = "Stacklayoutcurrrating"
            };
            ((INameScope)nameScope).RegisterName("Stacklayoutcurrrating", stacklayoutCurrRating);

            var currentRatingTitle = new Label
            {
                FontFamily = (string)GetResource("RegularFontFamily"),
                FontSize = 13d,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Current Rating",
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            stacklayoutCurrRating.Children.Add(currentRatingTitle);

            var stackInnerRatingTxt = new StackLayout
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                BackgroundColor = RatingBorderColor,
                HeightRequest = 25d,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 0d,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40d,
                StyleId = "Stack_innerratingtxt"
            };
            ((INameScope)nameScope).RegisterName("Stack_innerratingtxt", stackInnerRatingTxt);

            var currentRatingValue = new Label
            {
                Margin = new Thickness(2d, 3d, 0d, 0d),
                FontFamily = (string)GetResource("SemiBoldFontFamily"),
                FontSize = 13d,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The current rating value comes from Group.Key.CurrRatingAvg; the previous rating
            // below uses PrevRatingAvg.
            currentRatingValue.SetBinding(Label.TextProperty, new Binding("Group.Key.CurrRatingAvg"));
            stackInnerRatingTxt.Children.Add(currentRatingValue);

            stacklayoutCurrRating.Children.Add(stackInnerRatingTxt);
            ratingFrame.Content = stacklayoutCurrRating;
            ratingHolder.Children.Add(ratingFrame);
            summaryStack.Children.Add(ratingHolder);

            // The labels are added to summaryStack in order, so left-to-right they read: the
            // previous rating pair, then Findings and its count, then Photos/Docs and its count,
            // after the comment icon and the rating frame.
            var previousRatingTitle = CreateGroupLabel(new Thickness(20d, 0d, 0d, 0d), "RegularFontFamily");
            previousRatingTitle.Text = "Previous Rating";
            summaryStack.Children.Add(previousRatingTitle);

            var previousRatingValue = CreateGroupLabel(new Thickness(5d, 0d, 0d, 0d), "SemiBoldFontFamily");
            previousRatingValue.FontAttributes = FontAttributes.Bold;
            previousRatingValue.SetBinding(Label.TextProperty, new Binding("Group.Key.PrevRatingAvg"));
            summaryStack.Children.Add(previousRatingValue);

            var findingsTitle = CreateGroupLabel(new Thickness(35d, 0d, 0d, 0d), "RegularFontFamily");
            findingsTitle.Text = "Findings";
            summaryStack.Children.Add(findingsTitle);

            summaryStack.Children.Add(CreateCountLabel("Group.Key.TotalFindingsCount"));

            var attachmentsTitle = CreateGroupLabel(new Thickness(35d, 0d, 0d, 0d), "RegularFontFamily");
            attachmentsTitle.Text = "Photos/Docs";
            summaryStack.Children.Add(attachmentsTitle);

            // The attachments count binds to the path TotalAttchmentsCount exactly as spelled
            // there, so it must match the property name on the group key.
            summaryStack.Children.Add(CreateCountLabel("Group.Key.TotalAttchmentsCount"));

            contentStack.Children.Add(summaryStack);
            grid.Children.Add(contentStack);
            return grid;
        }
    }
}
