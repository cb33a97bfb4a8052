// Stand-in for Telerik UI for Xamarin (not served): RadRating, a view with a two-way Value that can be vetoed in ValueChanging.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    /// <summary>A pending change of <see cref="RadRating.Value"/>; set <see cref="Cancel"/> to keep the old value.</summary>
    public class ValueChangingEventArgs : EventArgs
    {
        public ValueChangingEventArgs(double oldValue, double newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double OldValue { get; }
        public double NewValue { get; }
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// A row of <see cref="ItemsCount"/> stars. <see cref="Value"/> binds two-way by default and is kept between 0
    /// and ItemsCount; every change first raises <see cref="ValueChanging"/>, whose handlers may cancel it.
    /// </summary>
    public class RadRating : View
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(RadRating), 0d, BindingMode.TwoWay,
                coerceValue: (b, v) => ((RadRating)b).CoerceValue((double)v));

        public static readonly BindableProperty ItemsCountProperty =
            BindableProperty.Create(nameof(ItemsCount), typeof(int), typeof(RadRating), 5);

        public event EventHandler<ValueChangingEventArgs> ValueChanging;

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int ItemsCount
        {
            get => (int)GetValue(ItemsCountProperty);
            set => SetValue(ItemsCountProperty, value);
        }

        private double CoerceValue(double proposed)
        {
            var value = Math.Max(0, Math.Min(ItemsCount, proposed));
            var current = Value;
            if (value.Equals(current)) return value;
            var args = new ValueChangingEventArgs(current, value);
            ValueChanging?.Invoke(this, args);
            return args.Cancel ? current : value;
        }
    }
}
