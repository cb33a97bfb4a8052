// Stand-in for Telerik UI for Xamarin (not served): RadCheckBox, a view with a two-way IsChecked and an IsCheckedChanged event.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>The old and new value of <see cref="RadCheckBox.IsChecked"/>.</summary>
    public class IsCheckedChangedEventArgs : EventArgs
    {
        public IsCheckedChangedEventArgs(bool oldValue, bool newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public bool OldValue { get; }
        public bool NewValue { get; }
    }

    /// <summary>
    /// A check box. <see cref="IsChecked"/> binds two-way by default; every change raises
    /// <see cref="IsCheckedChanged"/> (a tap flips it).
    /// </summary>
    public class RadCheckBox : View
    {
        /// <summary>
        /// IsChecked here is a two-state bool, while Telerik's is a nullable bool that also has an
        /// indeterminate state; this stub draws nothing and handles no tap, so only code or a
        /// binding changes it, where Telerik's control toggles on tap.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadCheckBox), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadCheckBox)b).IsCheckedChanged?.Invoke(b, new IsCheckedChangedEventArgs((bool)o, (bool)n)));

        public static readonly BindableProperty CheckedColorProperty =
            BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(RadCheckBox), Color.Default);

        public static readonly BindableProperty UncheckedColorProperty =
            BindableProperty.Create(nameof(UncheckedColor), typeof(Color), typeof(RadCheckBox), Color.Default);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(RadCheckBox));

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RadCheckBox), Color.Default);

        public event EventHandler<IsCheckedChangedEventArgs> IsCheckedChanged;

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public Color CheckedColor
        {
            get => (Color)GetValue(CheckedColorProperty);
            set => SetValue(CheckedColorProperty, value);
        }

        public Color UncheckedColor
        {
            get => (Color)GetValue(UncheckedColorProperty);
            set => SetValue(UncheckedColorProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
    }
}
