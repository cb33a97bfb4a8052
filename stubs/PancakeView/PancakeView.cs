// Stand-in for Xamarin.Forms.PancakeView (not served): a ContentView that carries the corner radius, border and shadow a platform renderer would draw.
namespace Xamarin.Forms.PancakeView
{
    /// <summary>
    /// A <see cref="ContentView"/> with rounded corners, an optional border and an optional drop shadow. Layout
    /// and content are plain Xamarin.Forms; the decoration is kept in bindable properties for a renderer (a
    /// headless host draws nothing, but can read them).
    /// </summary>
    public class PancakeView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PancakeView), default(CornerRadius));

        public static readonly BindableProperty BorderProperty =
            BindableProperty.Create(nameof(Border), typeof(Border), typeof(PancakeView), null);

        public static readonly BindableProperty ShadowProperty =
            BindableProperty.Create(nameof(Shadow), typeof(DropShadow), typeof(PancakeView), null);

        public static readonly BindableProperty HasShadowProperty =
            BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(PancakeView), false);

        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(PancakeView), 0d);

        /// <summary>The radius of each corner (a renderer clips the content to it).</summary>
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>The border drawn along the rounded outline (none when null).</summary>
        public Border Border
        {
            get => (Border)GetValue(BorderProperty);
            set => SetValue(BorderProperty, value);
        }

        /// <summary>The drop shadow drawn under the view (none when null).</summary>
        public DropShadow Shadow
        {
            get => (DropShadow)GetValue(ShadowProperty);
            set => SetValue(ShadowProperty, value);
        }

        /// <summary>Whether a default shadow is drawn when <see cref="Shadow"/> is not set.</summary>
        public bool HasShadow
        {
            get => (bool)GetValue(HasShadowProperty);
            set => SetValue(HasShadowProperty, value);
        }

        /// <summary>A border width used when <see cref="Border"/> is not set.</summary>
        public double BorderThickness
        {
            get => (double)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }
    }
}
