// Stand-in for Telerik UI for Xamarin (not served): the look of a RadListView item (background and border).
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>Background and border of list items (ItemStyle, SelectedItemStyle); kept for a renderer, nothing is drawn here.</summary>
    public class ListViewItemStyle : BindableObject
    {
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(ListViewItemStyle), Color.Default);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ListViewItemStyle), Color.Default);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(ListViewItemStyle), 0d);

        public static readonly BindableProperty BorderLocationProperty =
            BindableProperty.Create(nameof(BorderLocation), typeof(Location), typeof(ListViewItemStyle), Location.All);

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
