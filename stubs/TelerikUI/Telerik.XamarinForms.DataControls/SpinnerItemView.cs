// Stand-in for Telerik UI for Xamarin (not served): SpinnerItemView, the label a picker's spinner shows each item in.
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls
{
    /// <summary>One entry of a picker's spinner; a <see cref="Label"/> (TextColor, FontSize, FontAttributes, ...), so styles can target it.</summary>
    public class SpinnerItemView : Label
    {
    }
}
