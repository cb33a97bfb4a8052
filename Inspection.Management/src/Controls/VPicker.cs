/*
 * Adds three bindable properties to the Xamarin.Forms Picker: text size, placeholder color and
 * left padding. Each CLR property only wraps GetValue and SetValue on its BindableProperty, so
 * code, XAML and bindings share one stored value. Nothing in this class reads these values.
 */
using Xamarin.Forms;


namespace Inspection.Management.Controls
{
    public class VPicker : Picker
    {
        public VPicker()
        {
        }
        /// <summary>
        /// Defaults to 24, and its two-way mode writes changes made on the control back to a bound
        /// source.
        /// </summary>
        public static readonly BindableProperty TextSizeProperty = BindableProperty.Create("TextSize", typeof(int), typeof(VPicker), 24, BindingMode.TwoWay);

        public static Color DefaultColor => Color.FromHex("#e2e2e2");
        /// <summary>
        /// DefaultColor is read only once, here, when the static field is initialized.
        /// </summary>
        public static BindableProperty PlaceholderColorProperty = BindableProperty.Create("PlaceholderColor", typeof(Color), typeof(VPicker), DefaultColor, BindingMode.TwoWay);

        public static readonly BindableProperty LeftPaddingProperty = BindableProperty.Create("LeftPadding", typeof(int), typeof(VPicker), 0, BindingMode.TwoWay);
        public int TextSize
        {
            get { return (int)GetValue(TextSizeProperty); }
            set { SetValue(TextSizeProperty, value); }
        }

        public Color PlaceholderColor
        {
            get { return (Color)GetValue(PlaceholderColorProperty); }
            set { SetValue(PlaceholderColorProperty, value); }
        }

        public int LeftPadding
        {
            get { return (int)GetValue(LeftPaddingProperty); }
            set { SetValue(LeftPaddingProperty, value); }
        }
    }
}
