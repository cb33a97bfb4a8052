// Stand-in for Plugin.InputKit (not served): RadioButtonGroupView, a StackLayout in which at most one RadioButton child is checked.
namespace Plugin.InputKit.Shared.Controls
{
    using System.Linq;
    using Xamarin.Forms;

    /// <summary>
    /// A <see cref="StackLayout"/> whose <see cref="RadioButton"/> children form one group: when one is checked
    /// the others are unchecked. Other children (labels) are laid out as usual.
    /// </summary>
    public class RadioButtonGroupView : StackLayout
    {
        internal void Select(RadioButton chosen)
        {
            foreach (var other in Children.OfType<RadioButton>().Where(b => !ReferenceEquals(b, chosen)).ToList())
                other.IsChecked = false;
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is RadioButton added && added.IsChecked)
                Select(added);
        }
    }
}
