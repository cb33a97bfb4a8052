// Stand-in for Plugin.InputKit (not served): RadioButton, a checkable mark (tapping checks it) whose group keeps one button checked.
namespace Plugin.InputKit.Shared.Controls
{
    using Xamarin.Forms;

    /// <summary>
    /// A radio mark ("◉" checked, "○" not) drawn in <see cref="TextColor"/>. A tap checks it; inside a
    /// <see cref="RadioButtonGroupView"/> checking one button unchecks the others. <see cref="IsChecked"/> binds
    /// two-way by default.
    /// </summary>
    public class RadioButton : StackLayout
    {
        internal const string CheckedMark = "\u25C9";
        internal const string UncheckedMark = "\u25CB";

        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((RadioButton)bindable).OnIsCheckedChanged((bool)newValue));

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RadioButton), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((RadioButton)bindable)._mark.TextColor = (Color)newValue);

        private readonly Label _mark;

        public RadioButton()
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 0;
            _mark = new Label { Text = UncheckedMark, VerticalOptions = LayoutOptions.Center };
            Children.Add(_mark);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => { if (IsEnabled) IsChecked = true; };
            GestureRecognizers.Add(tap);
        }

        /// <summary>Whether the button is checked.</summary>
        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        /// <summary>The colour of the mark.</summary>
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        private void OnIsCheckedChanged(bool isChecked)
        {
            _mark.Text = isChecked ? CheckedMark : UncheckedMark;
            if (isChecked)
                (Parent as RadioButtonGroupView)?.Select(this);
        }
    }
}
