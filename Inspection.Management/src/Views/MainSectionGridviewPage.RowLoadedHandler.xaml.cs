/*
 * Handles the grid's RowLoaded event. When the loaded cell's bound object is a
 * MainSection_Masterrows, it asks the grid's CreateApform_ScreenViewModel to load that row's child
 * sections. It then has the row's EntityMetadata run CheckImplementationLevel for the GridView
 * component with three events, in the order LoadSubSection, ProcessCommentRows, ProcessCommentCol.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.DataGrid;
using Inspection.Management.Services;
using Acr.UserDialogs;
using Telerik.XamarinForms.DataGridInternal;
using Telerik.XamarinForms.DataGrid.Commands;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.ViewModels;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainSectionGridviewPage : VContentPage
    {
        public MainSectionGridviewPage()
        {
            InitializeComponent();
        }
        #region Rowdataload
        void GridView_RowLoaded(object sender, Telerik.XamarinForms.DataGrid.Events.RowLoadedEventArgs e)
        {
            // The sender must be a RadDataGrid whose BindingContext is a
            // CreateApform_ScreenViewModel. Otherwise a null reference is dereferenced once a
            // MainSection_Masterrows row loads.
            var grid = sender as RadDataGrid;
            MainSection_Masterrows Item;
            var binding = (grid.BindingContext as CreateApform_ScreenViewModel);
            // Rows bound to any other type are passed over with no effect.
            if (e.Cell.BoundObject is MainSection_Masterrows)
            {
                Item = (e.Cell.BoundObject as MainSection_Masterrows);
                // The child sections are loaded before the metadata checks run, so those checks
                // run after the load call returns.
                binding.LoadChildSectionListCommandImplementation(Item);
                Item.EntityMetadata.CheckImplementationLevel(CommonLibrary.Enums.ComponentType.GridView.ToString(), CommonLibrary.Enums.ComponentEvent.LoadSubSection.ToString());
                Item.EntityMetadata.CheckImplementationLevel(CommonLibrary.Enums.ComponentType.GridView.ToString(), CommonLibrary.Enums.ComponentEvent.ProcessCommentRows.ToString());
                Item.EntityMetadata.CheckImplementationLevel(CommonLibrary.Enums.ComponentType.GridView.ToString(), CommonLibrary.Enums.ComponentEvent.ProcessCommentCol.ToString());
            }
        }
        #endregion
    }
}
