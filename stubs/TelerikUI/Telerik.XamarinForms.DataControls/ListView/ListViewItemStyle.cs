// Stand-in for Telerik UI for Xamarin (not served): the look of a RadListView item (background and border).
namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>Background and border of list items (ItemStyle, SelectedItemStyle).</summary>
    public class ListViewItemStyle : ItemStyleBase
    {
    }
}
