// Stand-in for Telerik UI for Xamarin (not served): ListViewTemplateCell, the cell an item template of RadListView returns.
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>
    /// A cell whose <see cref="ViewCell.View"/> shows one item (content property, so XAML can nest the view). It is a
    /// Xamarin.Forms <see cref="ViewCell"/>, so the view takes the cell's BindingContext (the item).
    /// </summary>
    public class ListViewTemplateCell : ViewCell
    {
    }
}
