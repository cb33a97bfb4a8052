// Stand-in for Telerik UI for Xamarin (not served): RadButton, a Xamarin.Forms Button with a border thickness.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    /// <summary>A <see cref="Button"/> (Text, Command, Clicked, CornerRadius, BorderColor, ...) with a per-side border thickness.</summary>
    public class RadButton : Button
    {
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(RadButton), default(Thickness));

        public Thickness BorderThickness
        {
            get => (Thickness)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }
    }
}
