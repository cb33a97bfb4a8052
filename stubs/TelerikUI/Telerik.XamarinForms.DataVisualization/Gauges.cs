// Stand-in for Telerik UI for Xamarin (not served): RadRadialGauge with its axis, ranges and indicators as plain bindable objects.
using System.Collections.ObjectModel;
using Telerik.XamarinForms.Common.Internal;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataVisualization.Gauges
{
    /// <summary>The shape of the ends of a bar indicator.</summary>
    public enum GaugeBarIndicatorCap
    {
        Flat,
        Oval,
        ConcaveOval,
    }

    /// <summary>The scale of a gauge.</summary>
    public abstract class GaugeAxis : BindableObject
    {
        public static readonly BindableProperty MinimumProperty =
            BindableProperty.Create(nameof(Minimum), typeof(double), typeof(GaugeAxis), 0d);

        public static readonly BindableProperty MaximumProperty =
            BindableProperty.Create(nameof(Maximum), typeof(double), typeof(GaugeAxis), 100d);

        public static readonly BindableProperty ShowLabelsProperty =
            BindableProperty.Create(nameof(ShowLabels), typeof(bool), typeof(GaugeAxis), true);

        public static readonly BindableProperty StrokeThicknessProperty =
            BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(GaugeAxis), 1d);

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public bool ShowLabels
        {
            get => (bool)GetValue(ShowLabelsProperty);
            set => SetValue(ShowLabelsProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }
    }

    /// <summary>A linear scale from Minimum to Maximum.</summary>
    public class GaugeLinearAxis : GaugeAxis
    {
    }

    /// <summary>A coloured band of the scale, from <see cref="From"/> to <see cref="To"/>.</summary>
    public class GaugeRange : BindableObject
    {
        public static readonly BindableProperty FromProperty =
            BindableProperty.Create(nameof(From), typeof(double), typeof(GaugeRange), 0d);

        public static readonly BindableProperty ToProperty =
            BindableProperty.Create(nameof(To), typeof(double), typeof(GaugeRange), 0d);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(GaugeRange), Color.Default);

        public double From
        {
            get => (double)GetValue(FromProperty);
            set => SetValue(FromProperty, value);
        }

        public double To
        {
            get => (double)GetValue(ToProperty);
            set => SetValue(ToProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }

    /// <summary>The ranges of a gauge (content property: XAML nests GaugeRange elements) and how thick they are drawn.</summary>
    [ContentProperty(nameof(Ranges))]
    public class GaugeRangesDefinition : BindableObject
    {
        public static readonly BindableProperty StartThicknessProperty =
            BindableProperty.Create(nameof(StartThickness), typeof(double), typeof(GaugeRangesDefinition), 5d);

        public static readonly BindableProperty EndThicknessProperty =
            BindableProperty.Create(nameof(EndThickness), typeof(double), typeof(GaugeRangesDefinition), 5d);

        public static readonly BindableProperty OffsetProperty =
            BindableProperty.Create(nameof(Offset), typeof(double), typeof(GaugeRangesDefinition), 0d);

        private readonly OwnedCollection<GaugeRange> _ranges;

        public GaugeRangesDefinition()
        {
            _ranges = new OwnedCollection<GaugeRange>(this);
        }

        public ObservableCollection<GaugeRange> Ranges => _ranges;

        public double StartThickness
        {
            get => (double)GetValue(StartThicknessProperty);
            set => SetValue(StartThicknessProperty, value);
        }

        public double EndThickness
        {
            get => (double)GetValue(EndThicknessProperty);
            set => SetValue(EndThicknessProperty, value);
        }

        public double Offset
        {
            get => (double)GetValue(OffsetProperty);
            set => SetValue(OffsetProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _ranges.PropagateBindingContext();
        }
    }

    /// <summary>Something drawn on a gauge's scale.</summary>
    public abstract class GaugeIndicator : BindableObject
    {
        public static readonly BindableProperty OffsetProperty =
            BindableProperty.Create(nameof(Offset), typeof(double), typeof(GaugeIndicator), 0d);

        public static readonly BindableProperty FillProperty =
            BindableProperty.Create(nameof(Fill), typeof(Color), typeof(GaugeIndicator), Color.Default);

        public double Offset
        {
            get => (double)GetValue(OffsetProperty);
            set => SetValue(OffsetProperty, value);
        }

        public Color Fill
        {
            get => (Color)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }
    }

    /// <summary>An indicator that shows one value.</summary>
    public abstract class GaugeSingleValueIndicatorBase : GaugeIndicator
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(GaugeSingleValueIndicatorBase), 0d);

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }

    /// <summary>A bar from the axis minimum to <see cref="GaugeSingleValueIndicatorBase.Value"/>.</summary>
    public class GaugeBarIndicator : GaugeSingleValueIndicatorBase
    {
        public static readonly BindableProperty StartCapProperty =
            BindableProperty.Create(nameof(StartCap), typeof(GaugeBarIndicatorCap), typeof(GaugeBarIndicator), GaugeBarIndicatorCap.Flat);

        public static readonly BindableProperty EndCapProperty =
            BindableProperty.Create(nameof(EndCap), typeof(GaugeBarIndicatorCap), typeof(GaugeBarIndicator), GaugeBarIndicatorCap.Flat);

        public static readonly BindableProperty StartThicknessProperty =
            BindableProperty.Create(nameof(StartThickness), typeof(double), typeof(GaugeBarIndicator), 5d);

        public static readonly BindableProperty EndThicknessProperty =
            BindableProperty.Create(nameof(EndThickness), typeof(double), typeof(GaugeBarIndicator), 5d);

        public GaugeBarIndicatorCap StartCap
        {
            get => (GaugeBarIndicatorCap)GetValue(StartCapProperty);
            set => SetValue(StartCapProperty, value);
        }

        public GaugeBarIndicatorCap EndCap
        {
            get => (GaugeBarIndicatorCap)GetValue(EndCapProperty);
            set => SetValue(EndCapProperty, value);
        }

        public double StartThickness
        {
            get => (double)GetValue(StartThicknessProperty);
            set => SetValue(StartThicknessProperty, value);
        }

        public double EndThickness
        {
            get => (double)GetValue(EndThicknessProperty);
            set => SetValue(EndThicknessProperty, value);
        }
    }

    /// <summary>The base view of gauges: its axis, ranges and indicators take its BindingContext.</summary>
    public abstract class RadGaugeBase : View
    {
        public static readonly BindableProperty AxisProperty =
            BindableProperty.Create(nameof(Axis), typeof(GaugeAxis), typeof(RadGaugeBase), null,
                propertyChanged: (b, o, n) => BindingContextFlow.Inherit(n as BindableObject, b.BindingContext));

        public static readonly BindableProperty RangesProperty =
            BindableProperty.Create(nameof(Ranges), typeof(GaugeRangesDefinition), typeof(RadGaugeBase), null,
                propertyChanged: (b, o, n) => BindingContextFlow.Inherit(n as BindableObject, b.BindingContext));

        private readonly OwnedCollection<GaugeIndicator> _indicators;

        protected RadGaugeBase()
        {
            _indicators = new OwnedCollection<GaugeIndicator>(this);
        }

        public GaugeAxis Axis
        {
            get => (GaugeAxis)GetValue(AxisProperty);
            set => SetValue(AxisProperty, value);
        }

        public GaugeRangesDefinition Ranges
        {
            get => (GaugeRangesDefinition)GetValue(RangesProperty);
            set => SetValue(RangesProperty, value);
        }

        public ObservableCollection<GaugeIndicator> Indicators => _indicators;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContextFlow.Inherit(Axis, BindingContext);
            BindingContextFlow.Inherit(Ranges, BindingContext);
            _indicators.PropagateBindingContext();
        }
    }

    /// <summary>A round gauge drawn from <see cref="StartAngle"/> over <see cref="SweepAngle"/> degrees.</summary>
    public class RadRadialGauge : RadGaugeBase
    {
        /// <summary>
        /// Both angles are only stored here. Nothing in this stub draws the gauge. The library's
        /// radial gauge lays its axis, ranges and indicators out along this arc.
        /// </summary>
        public static readonly BindableProperty StartAngleProperty =
            BindableProperty.Create(nameof(StartAngle), typeof(double), typeof(RadRadialGauge), 180d);

        public static readonly BindableProperty SweepAngleProperty =
            BindableProperty.Create(nameof(SweepAngle), typeof(double), typeof(RadRadialGauge), 180d);

        public double StartAngle
        {
            get => (double)GetValue(StartAngleProperty);
            set => SetValue(StartAngleProperty, value);
        }

        public double SweepAngle
        {
            get => (double)GetValue(SweepAngleProperty);
            set => SetValue(SweepAngleProperty, value);
        }
    }
}
