// Stand-in for Telerik UI for Xamarin (not served): the background and border that the list view's and the tree view's item styles share.
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls
{
    /// <summary>Background and border of an item; kept for a renderer, nothing is drawn here.</summary>
    public abstract class ItemStyleBase : BindableObject
    {
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(ItemStyleBase), Color.Default);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ItemStyleBase), Color.Default);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(ItemStyleBase), 0d);

        public static readonly BindableProperty BorderLocationProperty =
            BindableProperty.Create(nameof(BorderLocation), typeof(Location), typeof(ItemStyleBase), Location.All);

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public Location BorderLocation
        {
            get => (Location)GetValue(BorderLocationProperty);
            set => SetValue(BorderLocationProperty, value);
        }
    }
}
