/*
 * Builds the whole question list page in code. InitializeComponent assigns the page resources
 * first: the base resources, two converters and the details control template. Only then does it
 * create the header, the list and both popups, because those builders, and later every list cell,
 * look styles and the template up by key. The root grid carries the remarks popup and the inner
 * stack the comments popup. Each popup opens through a bound view-model flag and closes through a
 * bound command. The header shows QuestionsCount, and the list renders QuestionsList with one
 * LoadQuestionTemplate cell per item.
 */
using System;
using Inspection.Management.Controls;
using Inspection.Management.Converters;
using Inspection.Management.Resources;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewQuestionListPage : ContentPage
    {
        /// <summary>
        /// Black at about 30% opacity, used to dim the page behind either popup.
        /// </summary>
        private static readonly Color PopupOutsideColor = new Color(0d, 0d, 0d, 0.3019607961177826);

        /// <summary>
        /// Holds the instance built from CreateQuestionDetailsTemplateContent, the same one
        /// registered under the QuestionDetailsTemplate key.
        /// </summary>
        private ControlTemplate QuestionDetailsControlTemplate;
        private ListView QuestioListView;

        public ViewQuestionListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resources is assigned before any entry is added, so lookups made during the later
        /// builder calls already see the merged base resources and converters.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.MergedDictionaries.Add(new BaseResources());
            resources.Add("InvertBooleanConverter", new InvertBooleanConverter());
            resources.Add("NullVisibilityConverter", new NullVisibilityConverter());

            QuestionDetailsControlTemplate = new ControlTemplate(CreateQuestionDetailsTemplateContent);
            resources.Add("QuestionDetailsTemplate", QuestionDetailsControlTemplate);

            Title = "View Inspection Details";

            var root = new Grid();
            root.SetValue(RadPopup.PopupProperty, CreateRemarksPopup());

            var content = new StackLayout();
            content.SetValue(RadPopup.PopupProperty, CreateCommentsPopup());
            content.Children.Add(CreateQuestionsHeader());
            content.Children.Add(CreateQuestionList());

            root.Children.Add(content);
            Content = root;
        }

        /// <summary>
        /// The page's resources are searched first, then the application's. A missing key gives
        /// null, so the cast at the call site decides what happens next: a cast to Style or string
        /// yields null, while unboxing to Color or double throws.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private Label CreateQuestionsHeader()
        {
            var header = new Label
            {
                Style = (Style)FindResource("LabelDataStyle"),
                Margin = new Thickness(10d),
                FontSize = 16d
            };

            var formatted = new FormattedString();
            formatted.Spans.Add(new Span { Text = "Questions (" });
            var countSpan = new Span();
            // The span binds to the page's context, so with 12 questions the header reads
            // "Questions (12)".
            countSpan.SetBinding(Span.TextProperty, "QuestionsCount");
            formatted.Spans.Add(countSpan);
            formatted.Spans.Add(new Span { Text = ")" });
            header.FormattedText = formatted;

            return header;
        }

        private ListView CreateQuestionList()
        {
            // HasUnevenRows lets each cell take the height of its wrapped text, and the
            // DataTemplate calls LoadQuestionTemplate to give every cell its own control tree.
            QuestioListView = new ListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                IsPullToRefreshEnabled = false,
                BackgroundColor = Color.White,
                SeparatorColor = Color.White,
                Margin = new Thickness(0d, 0d, 0d, 20d),
                ItemTemplate = new DataTemplate(LoadQuestionTemplate)
            };
            // OneWay: the list follows the view model's QuestionsList and never writes back to it.
            QuestioListView.SetBinding(ListView.ItemsSourceProperty, "QuestionsList", BindingMode.OneWay);

            return QuestioListView;
        }

        private RadPopup CreateRemarksPopup()
        {
            // A VerticalOffset of -50 lifts this popup 50 units above centre. IsModal leaves the
            // page behind it inactive while the popup is open.
            var popup = new RadPopup
            {
                IsModal = true,
                OutsideBackgroundColor = PopupOutsideColor,
                Placement = PlacementMode.Center,
                VerticalOffset = -50d
            };
            // This page sets no handler of its own, so opening and closing depend entirely on the
            // view model changing IsRemarksPopupOpen.
            popup.SetBinding(PopupBase.IsOpenProperty, "IsRemarksPopupOpen");

            var border = new RadBorder
            {
                Style = (Style)FindResource("PopUpRadBorderStyle"),
                BorderThickness = new Thickness(0d)
            };

            // The box is fixed at 350 by 400, and the 280-high scroll view below keeps long
            // remarks from growing it.
            var container = new StackLayout
            {
                Spacing = 0d,
                WidthRequest = 350d,
                HeightRequest = 400d
            };

            var body = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            body.Children.Add(new Label
            {
                Text = "Remarks",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                Margin = new Thickness(0d, 10d, 0d, 0d)
            });

            var remarksFrame = new Frame
            {
                Margin = new Thickness(10d, 5d, 10d, 0d),
                Padding = new Thickness(4d, 8d),
                HasShadow = false,
                BorderColor = (Color)FindResource("LightGrayColor"),
                CornerRadius = 5f,
                BackgroundColor = (Color)FindResource("LightestGrayColor")
            };

            var remarksScroll = new ScrollView
            {
                HeightRequest = 280d,
                BackgroundColor = (Color)FindResource("LightestGrayColor")
            };

            var remarksLabel = new HtmlLabel
            {
                Margin = new Thickness(8d, 4d),
                IsEnabled = false,
                LineBreakMode = LineBreakMode.WordWrap,
                TextColor = Color.Black,
                BackgroundColor = (Color)FindResource("LightestGrayColor"),
                FontSize = (double)FindResource("SubHeaderFontSize"),
                FontFamily = (string)FindResource("RegularFontFamily")
            };
            // The text comes from QUDRemarks on the page's context, not from the tapped row, so
            // the popup shows whatever the view model holds there.
            remarksLabel.SetBinding(Label.TextProperty, "QUDRemarks");

            var remarksStack = new StackLayout();
            remarksStack.Children.Add(remarksLabel);
            remarksScroll.Content = remarksStack;
            remarksFrame.Content = remarksScroll;
            body.Children.Add(remarksFrame);

            var closeLabel = new Label
            {
                Text = "Close",
                Padding = new Thickness(15d),
                TextColor = (Color)FindResource("MainThemeBlueColor"),
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End
            };
            var closeTap = new TapGestureRecognizer();
            // Tapping Close runs CloseRemarksPopupCommand with no parameter.
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, "CloseRemarksPopupCommand");
            closeLabel.GestureRecognizers.Add(closeTap);
            body.Children.Add(closeLabel);

            container.Children.Add(body);
            border.Content = container;
            popup.Content = border;

            return popup;
        }

        private RadPopup CreateCommentsPopup()
        {
            // Unlike the remarks popup, this one has no vertical offset, so it sits at the exact
            // centre. It is opened through IsPopupOpen.
            var popup = new RadPopup
            {
                IsModal = true,
                OutsideBackgroundColor = PopupOutsideColor,
                Placement = PlacementMode.Center
            };
            popup.SetBinding(PopupBase.IsOpenProperty, "IsPopupOpen");

            var border = new RadBorder
            {
                Style = (Style)FindResource("PopUpRadBorderStyle"),
                BorderThickness = new Thickness(0d)
            };

            var container = new StackLayout
            {
                Spacing = 0d,
                WidthRequest = 350d,
                HeightRequest = 340d
            };

            var body = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var commentsFrame = new Frame
            {
                Margin = new Thickness(15d, 15d, 15d, 0d),
                Padding = new Thickness(4d, 8d),
                HasShadow = false,
                BorderColor = (Color)FindResource("LightGrayColor"),
                CornerRadius = 5f
            };

            var commentsScroll = new ScrollView { HeightRequest = 280d };

            var commentsLabel = new Label
            {
                Margin = new Thickness(4d, 8d),
                LineBreakMode = LineBreakMode.WordWrap
            };
            // As with the remarks popup, the text is read from the page's context. The row's
            // Details only reaches the view model as the parameter of OpenCommentsPopupCommand.
            commentsLabel.SetBinding(Label.TextProperty, "StrCommentsAnswer");

            commentsScroll.Content = commentsLabel;
            commentsFrame.Content = commentsScroll;
            body.Children.Add(commentsFrame);
            container.Children.Add(body);

            var closeLabel = new Label
            {
                Text = "Close",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)FindResource("LabelDataStyle"),
                TextColor = (Color)FindResource("MainThemeBlueColor"),
                Margin = new Thickness(0d, 10d, 15d, 15d),
                FontSize = 14d,
                FontFamily = (string)FindResource("SemiBoldFontFamily")
            };
            var closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, "CloseCommentsPopupCommand");
            closeLabel.GestureRecognizers.Add(closeTap);
            // Close is added to the container after the body, so it stays below the scrolling area
            // instead of scrolling with the comment.
            container.Children.Add(closeLabel);

            border.Content = container;
            popup.Content = border;

            return popup;
        }
    }
}
