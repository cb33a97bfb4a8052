using Xamarin.Forms;

namespace Inspection.Management.Views
{
    /// <summary>
    /// A data-grid column's filter control: names the property of the row items it filters.
    /// </summary>
    public class CustomDataGridFilterControlBase : ContentView
    {
        public string PropertyName { get; set; }
    }
}
