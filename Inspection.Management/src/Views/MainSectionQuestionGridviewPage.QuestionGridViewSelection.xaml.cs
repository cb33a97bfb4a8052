/*
 * Sets up selection handling for the question grid and defines the scale-value cell template and
 * the QuestionGridView selection manager. The page's parameterless constructor loads the XAML,
 * then wraps a new QuestionGridView for question_gridview in a GridSelectionBehavior, so the
 * grid's selection flows into that manager. QuestionGridView takes its save, back and
 * not-applicable buttons from the grid's Resources, registers itself with FeedbackFormGridView,
 * subscribes to its own SelectionChanged and loads the merge comments stacker. LoadCommentsViewer
 * responds to a tapped cell by filling the comments list with that question's actions, or by
 * hiding the viewer.
 */
using Inspection.Management.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using System.Collections.Generic;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.Common;
using System.Linq;
using Inspection.Management.Controls;
using Inspection.Management.Model;
using Xamarin.Forms.PancakeView;

namespace Inspection.Management.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainSectionQuestionGridviewPage : VContentPage
	{
		public MainSectionQuestionGridviewPage ()
		{
			InitializeComponent ();
            // This must follow InitializeComponent, because question_gridview is created there.
            this.question_gridview.SelectionBehavior = new GridSelectionBehavior(new QuestionGridView(question_gridview,this));
		}

        private DataTemplate CreateScaleValueTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 16,
                    Padding = new Thickness(10, 5),
                    BackgroundColor = Color.LightSkyBlue,
                    WidthRequest = 175
                };

                var circle = new BoxView
                {
                    Style = (Style)FindStaticResource("SmallCircleStyle")
                };
                // The circle's background is bound to LookupAttribute.Name on the item rather than
                // to a HexColor property.
                circle.SetBinding(VisualElement.BackgroundColorProperty, "LookupAttribute.Name");
                layout.Children.Add(circle);

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontFamily = (string)FindStaticResource("RegularFontFamily"),
                    FontSize = 12
                };

                // The three spans show ScaleValue, a literal " - ", then Description. For example,
                // a ScaleValue of 3 with a Description of Good reads "3 - Good".
                var scaleValueSpan = new Span();
                scaleValueSpan.SetBinding(Span.TextProperty, "ScaleValue");
                var descriptionSpan = new Span();
                descriptionSpan.SetBinding(Span.TextProperty, "Description");

                var formattedText = new FormattedString();
                formattedText.Spans.Add(scaleValueSpan);
                formattedText.Spans.Add(new Span { Text = " - " });
                formattedText.Spans.Add(descriptionSpan);
                label.FormattedText = formattedText;

                layout.Children.Add(label);
                return layout;
            });
        }

        /// <summary>
        /// Returns null for a missing key, so the Style cast gives null and the label keeps its
        /// default font family.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (this.Resources != null && this.Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }

    public class QuestionGridView : GridSelectionManager
    {
        string IsFromCS = "";
        /// <summary>
        /// The base call sets selection to a single row before the constructor body runs.
        /// </summary>
        public QuestionGridView(RadDataGrid dataGrid,Page page) : base(dataGrid, SelectionMode.Single)
        {
            var checkBox = new CheckBoxNoLabelRenderer();

            this.question_gridview = dataGrid;
            // The Resources indexer throws KeyNotFoundException when the grid's dictionary lacks
            // save_Btn, back_btn or not_applicable_btn. The casts also require each entry to be a
            // VBox.
            this.save_btn = (VBox)this.question_gridview.Resources["save_Btn"];
            this.back_btn = (VBox)this.question_gridview.Resources["back_btn"];
            NoneAppicableIcon = "{ic_fa_radiocircle}";
            // page_container is set only while it is still null, so a value that is already there
            // is kept.
            if (this.page_container == null)
                this.page_container = page;
            checkBox.CheckBoxColor = Xamarin.Forms.Color.FromHex("#1790cf");
            checkBox.CheckBoxCheckedColor = Xamarin.Forms.Color.FromHex("#1790cf");
            checkBox.CheckBoxBorderColor = Xamarin.Forms.Color.Gray;
            // Registers this instance with FeedbackFormGridView before the selection handler is
            // attached and the comments are loaded.
            FeedbackFormGridView.SetMainSectionQuestionGridView(this);
            this.SelectionChanged += QuestionGridView_SelectionChanged;
            not_applicable_btn = (VBox)this.question_gridview.Resources["not_applicable_btn"];
            this.IsFromCS = CSName.CS05;
            this.LoadMergeCommentsStacker();
        }

      
        /// <summary>
        /// The list and the merge selection are cleared first, so every exit below leaves an empty
        /// list. A negative RowIndex hides the viewer, while an early return keeps its current
        /// visibility.
        /// </summary>
        public override void LoadCommentsViewer(DataGridTappedEventArgs cell)
        {
            FrameOnModalBody(false,false);
            CommentsDatagrid.commentsListview.ItemsSource = null;
            this.MergeCommentsSelectedList = new List<CommentsSectionQuestionAction_ViewModel>();
            if (cell.RowIndex >= 0)
            {
                var item = (InspectionSectionQuestion)cell.DataGrid.GetRowInfoAtIndex(cell.RowIndex).Item;
                // The record is fetched by the tapped question's Id. Nothing is shown when the
                // record is missing or has no attachment actions.
                var questionAPI = FeedbackFormGridView.QuestionGridObj.GetQuestionRecordFromAPI(item.Id);

                if (questionAPI == null || questionAPI.AttachmentActions == null || 
                (questionAPI.AttachmentActions != null && questionAPI.AttachmentActions.Count ==0)) return;
                
                this.SetActionsDataTemplates();
                var Actions = this.ActionsCollection(questionAPI);
                // This stops only when both the actions and the template list are empty.
                if (Actions.Count == 0 && this.ActionsDataTemplates.Count == 0) return;
                CommentsDatagrid.commentsListview.ItemsSource = Actions;

                // Every action row uses the eighth entry of ActionsDataTemplates.
                CommentsDatagrid.commentsListview.ItemTemplate = this.ActionsDataTemplates[7];
                ViewCommentsStackLayout.Focus();
                ViewCommentsStackLayout.IsVisible = true;
            }
            else
                ViewCommentsStackLayout.IsVisible = false;
        }
    }
}
