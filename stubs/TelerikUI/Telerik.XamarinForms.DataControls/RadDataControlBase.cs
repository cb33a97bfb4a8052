// Stand-in for Telerik UI for Xamarin (not served): the base view of RadListView and RadTreeView, and their selection modes.
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls
{
    /// <summary>The common base of the data controls (a plain <see cref="View"/>: no native rendering here).</summary>
    public abstract class RadDataControlBase : View
    {
    }

    /// <summary>How many items a tap can select.</summary>
    public enum SelectionMode
    {
        None,
        Single,
        Multiple,
    }
}
