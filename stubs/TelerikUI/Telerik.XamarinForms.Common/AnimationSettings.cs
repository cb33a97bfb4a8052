// Stand-in for Telerik UI for Xamarin (not served): animation settings a page keeps as a resource.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Common
{
    /// <summary>Whether a control animates; nothing animates here, the value is only kept.</summary>
    public class AnimationSettings : BindableObject
    {
        public static readonly BindableProperty EnabledProperty =
            BindableProperty.Create(nameof(Enabled), typeof(bool), typeof(AnimationSettings), true);

        public bool Enabled
        {
            get => (bool)GetValue(EnabledProperty);
            set => SetValue(EnabledProperty, value);
        }
    }
}
