using Inspection.Management.Common;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.DataGrid;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : VContentPage
    {
        public MainSectionGridviewPage()
        {
            InitializeComponent();
            // The page's pieces: the section list's rows, the group headers, the rating list's rows and the cells.
            SectionComboBox.ItemTemplate = CreateGridDescriptionTemplate();
            SectionComboBox.SelectedItemTemplate = CreateDescriptionTemplate();
            SectionListDataGrid.GroupHeaderTemplate = new DataTemplate(LoadGroupHeaderTemplate);
            SectionColumn.FilterControlTemplate = CreateItemNameFilterTemplate();
            Resources.Add("RatingItemTemplate", CreateScaleValueItemTemplate());
            Resources.Add("SelectedRatingItemTemplate", CreateLookupValueItemTemplate());
            CouldNotInspectColumn.CellContentTemplate = CreateCouldNotInspectTemplate();
            QuestionsColumn.CellContentTemplate = CreateQuestionsProgressTemplate();
            FindingsColumn.CellContentTemplate = new DataTemplate(() => new FindingsCountTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
        }

        // The view model loads the sections once the page is shown: its Initialize only marks it as loading.
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ((MainSectionGridViewModel)BindingContext).InitializeAfterLoad();
        }
    }
}
