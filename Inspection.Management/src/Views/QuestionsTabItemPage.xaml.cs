/*
 * Builds, in code, a question list whose row template a selector picks from six data templates,
 * overlaid by a remarks popup whose visibility, text and close command bind to the binding
 * context.
 */
namespace Inspection.Management.Views {
    using System.Collections.Generic;
    using Inspection.Management.Controls;
    using Inspection.Management.Converters;
    using Inspection.Management.Converters.TemplateSelector;
    using Telerik.XamarinForms.Primitives;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\QuestionsTabItemPage.xaml")]
    public partial class QuestionsTabItemPage : Xamarin.Forms.ContentView {
        
        private void InitializeComponent() {
            var baseResources = new global::Inspection.Management.Resources.BaseResources();
            var pageResources = new ResourceDictionary();
            var stringToNullableIntConverter = new StringToNullableIntConverter();
            var questionDetailsControlTemplate = new ControlTemplate();
            var radioButtonControlTemplate = new ControlTemplate();
            var yesNoQuestionListTemplate = new DataTemplate();
            var dateQuestionListTemplate = new DataTemplate();
            var scaleQuestionListTemplate = new DataTemplate();
            var userDefinedListItemTemplate = new DataTemplate();
            var numericQuestionListTemplate = new DataTemplate();
            var textQuestionListTemplate = new DataTemplate();
            var questionTypeItemTemplateSelector = new QuestionTypeItemTemplateSelector();
            var questionListView = new VNonselecListview();
            var remarksContentStackLayout = new StackLayout();
            var remarksTitleLabel = new Label();
            var remarksHtmlLabel = new HtmlLabel();
            var remarksTextLayout = new StackLayout();
            var remarksScrollView = new ScrollView();
            var remarksFrame = new Frame();
            var closeTapGestureRecognizer = new TapGestureRecognizer();
            var closeLabel = new Label();
            var popupContentLayout = new StackLayout();
            var popupSizeLayout = new StackLayout();
            var popupBackgroundLayout = new StackLayout();
            var popupBorder = new RadBorder();
            var popupCenterLayout = new StackLayout();
            var popupOverlayView = new ContentView();
            var mainQuestionDetailsLayout = new Grid();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("Parent", this);
            if (StyleId == null)
                StyleId = "Parent";
            nameScope.RegisterName("QuestionDetailsControlTemplate", questionDetailsControlTemplate);
            nameScope.RegisterName("QuestioListView", questionListView);
            if (questionListView.StyleId == null)
                questionListView.StyleId = "QuestioListView";
            nameScope.RegisterName("popupCommentsView", popupOverlayView);
            if (popupOverlayView.StyleId == null)
                popupOverlayView.StyleId = "popupCommentsView";
            Parent = this;
            QuestionDetailsControlTemplate = questionDetailsControlTemplate;
            QuestioListView = questionListView;
            popupCommentsView = popupOverlayView;

            pageResources.MergedDictionaries.Add(baseResources);
            BackgroundColor = Color.White;
            Resources.Add(pageResources);
            Resources.Add("StringToNullableIntConverter", stringToNullableIntConverter);

            ((IDataTemplate)questionDetailsControlTemplate).LoadTemplate = new QuestionDetailsTemplateLoader {
                parentValues = new object[] { questionDetailsControlTemplate, this },
                root = this
            }.LoadDataTemplate;
            Resources.Add("QuestionDetailsTemplate", questionDetailsControlTemplate);

            ((IDataTemplate)radioButtonControlTemplate).LoadTemplate = new RadioButtonTemplateLoader {
                parentValues = new object[] { radioButtonControlTemplate, this },
                root = this
            }.LoadDataTemplate;
            Resources.Add("RadioButtonTemplate", radioButtonControlTemplate);

            var radioButtonStyle = new Style(typeof(RadioButton));
            radioButtonStyle.Setters.Add(new Setter {
                Property = TemplatedView.ControlTemplateProperty,
                Value = radioButtonControlTemplate
            });
            Resources.Add(radioButtonStyle);

            ((IDataTemplate)yesNoQuestionListTemplate).LoadTemplate = new YesNoQuestionListTemplateLoader {
                parentValues = new object[] { yesNoQuestionListTemplate, this },
                root = this
            }.LoadDataTemplate;
            Resources.Add("YesNoQuestionListTemplate", yesNoQuestionListTemplate);

            ((IDataTemplate)dateQuestionListTemplate).LoadTemplate = new DateQuestionListTemplateLoader {
                parentValues = new object[] { dateQuestionListTemplate, this },
                root = this
            }.LoadDataTemplate;
            Resources.Add("DateQuestionListTemplate", dateQuestionListTemplate);

            ((IDataTemplate)scaleQuestionListTemplate).LoadTemplate = new ScaleQuestionListTemplateLoader {
                parentValues = new object[] { scaleQuestionListTemplate, this },
                root = this
            }.LoadDataTemplate;
            Resources.Add("ScaleQuestionListTemplate", scaleQuestionListTemplate);

            ((IDataTemplate)userDefinedListItemTemplate).LoadTemplate = new UserDefinedListItemTemplateLoader {
                parentValues = new object[] { userDefinedListItemTemplate, this },
                root = this
            }.LoadDataTemplate;
            Resources.Add("UserDefinedListItemTemplate", userDefinedListItemTemplate);

            ((IDataTemplate)numericQuestionListTemplate).LoadTemplate = new NumericQuestionListTemplateLoader {
                parentValues = new object[] { numericQuestionListTemplate, this },
                root = this
            }.LoadDataTemplate;
            Resources.Add("NumericQuestionListTemplate", numericQuestionListTemplate);

            ((IDataTemplate)textQuestionListTemplate).LoadTemplate = new TextQuestionListTemplateLoader {
                parentValues = new object[] { textQuestionListTemplate, this },
                root = this
            }.LoadDataTemplate;
            Resources.Add("TextQuestionListTemplate", textQuestionListTemplate);

            questionTypeItemTemplateSelector.TextQuestionTemplate = textQuestionListTemplate;
            questionTypeItemTemplateSelector.DateTimeQuestionTemplate = dateQuestionListTemplate;
            questionTypeItemTemplateSelector.YesOrNoQuestionTemplate = yesNoQuestionListTemplate;
            questionTypeItemTemplateSelector.ScaleQuestionTemplate = scaleQuestionListTemplate;
            questionTypeItemTemplateSelector.NumberQuestionTemplate = numericQuestionListTemplate;
            questionTypeItemTemplateSelector.UserDefinedListTemplate = userDefinedListItemTemplate;
            Resources.Add("QuestionTypeItemTemplateSelector", questionTypeItemTemplateSelector);

            mainQuestionDetailsLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            mainQuestionDetailsLayout.BackgroundColor = Color.White;
            mainQuestionDetailsLayout.Margin = Device.RuntimePlatform == Device.UWP ? new Thickness(0, 0, 20, 0) : new Thickness(0);

            remarksContentStackLayout.VerticalOptions = LayoutOptions.FillAndExpand;

            questionListView.VerticalOptions = LayoutOptions.FillAndExpand;
            questionListView.HasUnevenRows = true;
            questionListView.SelectionMode = ListViewSelectionMode.None;
            questionListView.SetBinding(ListView.ItemsSourceProperty, new Binding("QuestionsList", BindingMode.TwoWay));
            questionListView.ItemTemplate = questionTypeItemTemplateSelector;
            questionListView.IsPullToRefreshEnabled = false;
            questionListView.BackgroundColor = Color.White;
            questionListView.SeparatorColor = Color.White;
            questionListView.Margin = new Thickness(0, 0, 0, 20);
            remarksContentStackLayout.Children.Add(questionListView);
            mainQuestionDetailsLayout.Children.Add(remarksContentStackLayout);

            popupOverlayView.BackgroundColor = Color.Transparent;
            popupOverlayView.SetBinding(BindingContextProperty, new Binding("."));
            popupOverlayView.Padding = new Thickness(0);
            popupOverlayView.SetBinding(IsVisibleProperty, new Binding("IsRemarksPopupOpen") {
                TargetNullValue = "false",
                FallbackValue = "false"
            });
            AbsoluteLayout.SetLayoutBounds(popupOverlayView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popupOverlayView, AbsoluteLayoutFlags.All);

            popupCenterLayout.VerticalOptions = LayoutOptions.Center;
            popupCenterLayout.HorizontalOptions = LayoutOptions.Center;

            popupBorder.Style = (Style)GetStaticResource("PopUpRadBorderStyle");
            popupBorder.BorderThickness = new Thickness(0);

            popupBackgroundLayout.Spacing = 0;
            popupBackgroundLayout.BackgroundColor = Color.White;
            popupBackgroundLayout.WidthRequest = 350;
            popupBackgroundLayout.HeightRequest = 400;

            popupSizeLayout.Spacing = 0;
            popupSizeLayout.WidthRequest = 350;
            popupSizeLayout.HeightRequest = 400;

            popupContentLayout.Orientation = StackOrientation.Vertical;
            popupContentLayout.VerticalOptions = LayoutOptions.StartAndExpand;

            remarksTitleLabel.Text = "Remarks";
            remarksTitleLabel.VerticalOptions = LayoutOptions.Center;
            remarksTitleLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            remarksTitleLabel.VerticalTextAlignment = TextAlignment.Start;
            remarksTitleLabel.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            remarksTitleLabel.Margin = new Thickness(0, 10, 0, 0);
            popupContentLayout.Children.Add(remarksTitleLabel);

            remarksFrame.Margin = new Thickness(10, 5, 10, 0);
            remarksFrame.Padding = new Thickness(4, 8);
            remarksFrame.HasShadow = false;
            remarksFrame.BorderColor = (Color)GetStaticResource("LightGrayColor");
            remarksFrame.CornerRadius = 5f;
            remarksFrame.BackgroundColor = (Color)GetStaticResource("LightestGrayColor");
            remarksFrame.IsVisible = Device.RuntimePlatform == Device.iOS
                || Device.RuntimePlatform == Device.Android
                || Device.RuntimePlatform == Device.UWP;

            remarksScrollView.HeightRequest = 280;
            remarksScrollView.BackgroundColor = (Color)GetStaticResource("LightestGrayColor");

            remarksHtmlLabel.Margin = new Thickness(8, 4);
            remarksHtmlLabel.IsEnabled = false;
            remarksHtmlLabel.LineBreakMode = LineBreakMode.WordWrap;
            remarksHtmlLabel.TextColor = Color.Black;
            remarksHtmlLabel.BackgroundColor = (Color)GetStaticResource("LightestGrayColor");
            remarksHtmlLabel.FontSize = (double)GetStaticResource("SubHeaderFontSize");
            remarksHtmlLabel.FontFamily = (string)GetStaticResource("RegularFontFamily");
            remarksHtmlLabel.SetBinding(Label.TextProperty, new Binding("QUDRemarks"));
            remarksTextLayout.Children.Add(remarksHtmlLabel);
            remarksScrollView.Content = remarksTextLayout;
            remarksFrame.Content = remarksScrollView;
            popupContentLayout.Children.Add(remarksFrame);

            closeLabel.Text = "Close";
            closeLabel.Padding = new Thickness(15);
            closeLabel.TextColor = (Color)GetStaticResource("MainThemeBlueColor");
            closeLabel.HorizontalOptions = LayoutOptions.End;
            closeLabel.HorizontalTextAlignment = TextAlignment.End;
            closeTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("CloseRemarksPopupCommand"));
            closeLabel.GestureRecognizers.Add(closeTapGestureRecognizer);
            popupContentLayout.Children.Add(closeLabel);

            popupSizeLayout.Children.Add(popupContentLayout);
            popupBackgroundLayout.Children.Add(popupSizeLayout);
            popupBorder.Content = popupBackgroundLayout;
            popupCenterLayout.Children.Add(popupBorder);
            popupOverlayView.Content = popupCenterLayout;
            mainQuestionDetailsLayout.Children.Add(popupOverlayView);
            Content = mainQuestionDetailsLayout;
        }

        /// <summary>
        /// Looks up the view's own resources first, then the application's, and throws
        /// KeyNotFoundException if neither holds the key.
        /// </summary>
        private object GetStaticResource(string key) {
            if (Resources.TryGetValue(key, out object value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
