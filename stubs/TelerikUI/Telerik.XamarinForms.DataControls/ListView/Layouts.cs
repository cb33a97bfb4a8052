// Stand-in for Telerik UI for Xamarin (not served): the layouts of RadListView (linear list or grid of items).
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>How a RadListView arranges its items; kept for a renderer, nothing is arranged here.</summary>
    public abstract class ListViewLayoutBase : BindableObject
    {
        public static readonly BindableProperty ItemLengthProperty =
            BindableProperty.Create(nameof(ItemLength), typeof(double), typeof(ListViewLayoutBase), -1d);

        public static readonly BindableProperty VerticalItemSpacingProperty =
            BindableProperty.Create(nameof(VerticalItemSpacing), typeof(double), typeof(ListViewLayoutBase), 0d);

        /// <summary>The item height (-1: as tall as its content).</summary>
        public double ItemLength
        {
            get => (double)GetValue(ItemLengthProperty);
            set => SetValue(ItemLengthProperty, value);
        }

        public double VerticalItemSpacing
        {
            get => (double)GetValue(VerticalItemSpacingProperty);
            set => SetValue(VerticalItemSpacingProperty, value);
        }
    }

    /// <summary>One item per row (the default layout).</summary>
    public class ListViewLinearLayout : ListViewLayoutBase
    {
    }

    /// <summary><see cref="SpanCount"/> items per row.</summary>
    public class ListViewGridLayout : ListViewLayoutBase
    {
        public static readonly BindableProperty SpanCountProperty =
            BindableProperty.Create(nameof(SpanCount), typeof(int), typeof(ListViewGridLayout), 2);

        public static readonly BindableProperty HorizontalItemSpacingProperty =
            BindableProperty.Create(nameof(HorizontalItemSpacing), typeof(double), typeof(ListViewGridLayout), 0d);

        public int SpanCount
        {
            get => (int)GetValue(SpanCountProperty);
            set => SetValue(SpanCountProperty, value);
        }

        public double HorizontalItemSpacing
        {
            get => (double)GetValue(HorizontalItemSpacingProperty);
            set => SetValue(HorizontalItemSpacingProperty, value);
        }
    }
}
