// Stand-in for Telerik UI for Xamarin (not served): which sides of an item a border is drawn on.
namespace Telerik.XamarinForms.Common
{
    /// <summary>The sides of an item that get a border (used by the list and tree item styles).</summary>
    public enum Location
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
        All,
    }
}
