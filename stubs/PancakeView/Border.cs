// Stand-in for Xamarin.Forms.PancakeView (not served): the border (colour and thickness) of a PancakeView.
namespace Xamarin.Forms.PancakeView
{
    /// <summary>The line drawn along a <see cref="PancakeView"/>'s outline.</summary>
    public class Border : BindableObject
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(Border), Color.Default);

        public static readonly BindableProperty ThicknessProperty =
            BindableProperty.Create(nameof(Thickness), typeof(double), typeof(Border), 1d);

        /// <summary>The colour of the line.</summary>
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>The width of the line, in device-independent units.</summary>
        public double Thickness
        {
            get => (double)GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }
    }
}
