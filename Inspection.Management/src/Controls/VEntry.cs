/*
 * Bindable styling and validity values for an entry, kept on the control so XAML bindings and
 * styles can set them and each platform's renderer can read them. Each value is a bindable
 * property with a plain CLR wrapper over GetValue and SetValue.
 */
using Xamarin.Forms;

namespace Inspection.Management.Controls
{
    /// <summary>
    /// The app's entry: an Entry with the border colours, corner radius and validity that the platform heads
    /// draw it with.
    /// </summary>
    public class VEntry : Entry
    {
        /// <summary>
        /// Bindable, so XAML styles and bindings can set it; until then it reads Color.Default.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(VEntry), Color.Default);
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        /// <summary>
        /// Also reads Color.Default until it is set.
        /// </summary>
        public static readonly BindableProperty FocusBorderColorProperty = BindableProperty.Create(nameof(FocusBorderColor), typeof(Color), typeof(VEntry), Color.Default);
        public Color FocusBorderColor
        {
            get => (Color)GetValue(FocusBorderColorProperty);
            set => SetValue(FocusBorderColorProperty, value);
        }

        /// <summary>
        /// Radius of the border's corners; 0 until it is set.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(VEntry), default(double));
        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// Starts true, so an entry counts as valid until a binding or code sets it false.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(VEntry), true);
        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }
    }
}
