/*
 * Wires up the question grid page: the constructor plugs code-built and XAML-declared templates
 * into the section list grid's columns. The grid's groups carry GroupKey keys with CanExpand and
 * ParentVisId. After each data bind, the groups that cannot expand are collapsed. The expand and
 * collapse taps act on every expandable root group and swap the two toggle images, and a
 * group-header tap toggles or collapses the matching root group. Every group handler casts the
 * group keys to GroupKey, so the grid's grouping must produce those keys.
 */
using Inspection.Management.Common;
using Inspection.Management.GridGroupDiscriptor;
using Inspection.Management.Converters.TemplateSelector;
using Inspection.Management.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.XamarinForms.Common.Data;
using Telerik.XamarinForms.DataGrid;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainSectionQuestionGridviewPage : CustomPages.VContentPage
    {
        public MainSectionQuestionGridviewPage()
        {
            InitializeComponent();
            // The page's pieces: the section list's rows, the group headers and the cells; the answer cell shows the control of
            // the question's answer type.
            SectionComboBox.ItemTemplate = CreateItemNameTemplate();
            SectionListDataGrid.GroupHeaderTemplate = new DataTemplate(CreateGroupHeaderView);
            ReferenceNumberColumn.CellContentTemplate = CreateQuestionReferenceNumberTemplate();
            QuestionColumn.CellContentTemplate = CreateQuestionDescriptionTemplate();
            // These resource keys must not already be declared in the page XAML, because the
            // resource dictionary rejects a duplicate key on Add.
            Resources.Add("ScaleValueItemTemplate", CreateScaleValueItemTemplate());
            Resources.Add("QalItemTemplate", CreateQalLegendItemTemplate());
            Resources.Add("QalSelectedItemTemplate", new DataTemplate(() => new QalTemplates.SelectedItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate()));
            // The selector picks one template per question type. Three of them are read from the
            // page XAML by key, so this must run after InitializeComponent. The Yes/No template
            // gets the page as its only parent, so its lookups search the page's resources and
            // name scope.
            AnswerColumn.CellContentTemplate = new QuestionTypeItemTemplateSelector
            {
                YesOrNoQuestionTemplate = new DataTemplate(() => new YesNoAnswerTemplate { parentValues = new object[] { this } }.LoadDataTemplate()),
                ScaleQuestionTemplate = (DataTemplate)Resources["ScaleAnswerTemplate"],
                UserDefinedListTemplate = (DataTemplate)Resources["UserDefinedAnswerTemplate"],
                NumberQuestionTemplate = CreateNumericAnswerTemplate(),
                DateTimeQuestionTemplate = new DataTemplate(LoadDateAnswerTemplate),
                TextQuestionTemplate = (DataTemplate)Resources["TextAnswerTemplate"],
            };
            PreviousAnswerColumn.CellContentTemplate = CreatePreviousAnswerTemplate();
            // Each comment editor gets its Completed handler when its cell is created, so
            // finishing an edit in any row reaches Editor_Completed.
            CommentsColumn.CellContentTemplate = new DataTemplate(() =>
            {
                var commentEditor = CreateCommentEditor();
                commentEditor.Completed += Editor_Completed;
                return commentEditor;
            });
            // Collapsing the non-expandable groups is repeated after every bind, so each newly
            // bound data set starts with them collapsed.
            SectionListDataGrid.DataBindingComplete += SectionListDataGrid_DataBindingComplete;
            MessagingCenter.Unsubscribe<MainSectionQuestionGridViewModel, bool>(this, MessagingTokens.RefreshDetailsToken);
            MessagingCenter.Subscribe<MainSectionQuestionGridViewModel, bool>(this, MessagingTokens.RefreshDetailsToken, (sender, arg) =>
            {
            });

        }

        /// <summary>
        /// Collapses each root group whose GroupKey has CanExpand false and leaves the others as
        /// they are. It does nothing when the grid has no data view or no groups.
        /// </summary>
        private async void RefreshData(bool arg)
        {
            IDataViewCollection dataView = this.SectionListDataGrid.GetDataView();
            if (dataView != null)
            {

                IEnumerable<IDataGroup> rootGroups = dataView.GetGroups(null);

                if (rootGroups != null && rootGroups.Any())
                {

                    foreach (IDataGroup rootGroup in rootGroups)
                    {
                        bool GroupCanExpand = ((GroupKey)rootGroup.Key).CanExpand;
                        if (GroupCanExpand == false)
                        {
                            dataView.CollapseGroup(rootGroup);

                        }
                    }



                }

            }
        }

        private void SectionListDataGrid_DataBindingComplete(object sender, DataBindingCompleteEventArgs e)
        {
            RefreshData(true);
        }

        private void expandButton_Clicked(object sender, EventArgs e)
        {
        }

        private void collapseButton_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Expands only the root groups marked CanExpand and skips the rest. It then hides
        /// ImageToggleLessDetails and shows ImageToggleMoreDetails, and the images swap even when
        /// no group changed.
        /// </summary>
        private void Expand_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            IDataViewCollection dataView = this.SectionListDataGrid.GetDataView();

            if (dataView != null)
            {

                IEnumerable<IDataGroup> rootGroups = dataView.GetGroups(null);

                if (rootGroups != null && rootGroups.Any())
                {

                    foreach (IDataGroup rootGroup in rootGroups)
                    {


                        bool GroupCanExpand = ((GroupKey)rootGroup.Key).CanExpand;
                        if (GroupCanExpand == false)
                        {
                            continue;
                            

                        }
                        else
                        {
                            dataView.ExpandGroup(rootGroup);
                        }

                        

                    }



                }

            }

            ImageToggleLessDetails.IsVisible = false;
            ImageToggleMoreDetails.IsVisible = true;
        }

        /// <summary>
        /// Mirrors the expand handler: it collapses the expandable root groups and shows
        /// ImageToggleLessDetails in place of ImageToggleMoreDetails. Groups marked CanExpand false
        /// are skipped; they stay collapsed from RefreshData because the expand handler never opens
        /// them.
        /// </summary>
        private void Collapse_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            IDataViewCollection dataView = this.SectionListDataGrid.GetDataView();

            if (dataView != null)
            {

                IEnumerable<IDataGroup> rootGroups = dataView.GetGroups(null);

                if (rootGroups != null && rootGroups.Any())
                {

                    foreach (IDataGroup rootGroup in rootGroups)
                    {


                        bool GroupCanExpand = ((GroupKey)rootGroup.Key).CanExpand;
                        if (GroupCanExpand == false)
                        {
                            continue;


                        }
                        else
                        {
                            dataView.CollapseGroup(rootGroup);
                        }
                    }
                }
            }
            ImageToggleLessDetails.IsVisible = true;
            ImageToggleMoreDetails.IsVisible = false;
        }

        /// <summary>
        /// Handles a tap on a group header. The sender must be a StackLayout bound to a
        /// GroupHeaderContext, and the code acts on the first root group whose key has the same
        /// ParentVisId. For example, tapping an expandable header with ParentVisId 7 while it is
        /// expanded collapses that root group, and tapping it again expands it. A header that
        /// cannot expand always collapses its match.
        /// </summary>
        private void CheckAndCollapseCurrentGroup(object sender, EventArgs e)
        {
            IDataViewCollection dataView = SectionListDataGrid.GetDataView();
            IEnumerable<IDataGroup> rootGroups = dataView.GetGroups(null);
         // Any exception from the casts or the group calls is caught and written to debug output
         // instead of reaching the tap event.
         try
            {
            var parentVisId = ((GroupKey)((GroupHeaderContext)((StackLayout)sender).BindingContext).Group.Key).ParentVisId;
            var GroupCanExpand = ((GroupKey)((GroupHeaderContext)((StackLayout)sender).BindingContext).Group.Key).CanExpand;
            if (GroupCanExpand)
            {
              var tappedGroup = (GroupHeaderContext)((StackLayout)sender).BindingContext;
              var children = rootGroups.FirstOrDefault(x => ((GroupKey)x.Key).ParentVisId == parentVisId);
                    if (tappedGroup.IsExpanded)
                        dataView.CollapseGroup(children);

                    else
                      dataView.ExpandGroup(children);

            }
            else
            {
              var children = rootGroups.FirstOrDefault(x => ((GroupKey)x.Key).ParentVisId == parentVisId);
                dataView.CollapseGroup(children);
            }


            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }
      }
}
