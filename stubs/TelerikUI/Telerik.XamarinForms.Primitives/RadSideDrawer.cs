// Stand-in for Telerik UI for Xamarin (not served): RadSideDrawer, a view with main content and a drawer that opens and closes.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>
    /// Main content with a drawer beside it. Both views are children of a Grid (so layout, bindings and resources
    /// work); the drawer is visible only while <see cref="IsOpen"/> (two-way by default) is true.
    /// </summary>
    public class RadSideDrawer : ContentView
    {
        public static readonly BindableProperty MainContentProperty =
            BindableProperty.Create(nameof(MainContent), typeof(View), typeof(RadSideDrawer), null,
                propertyChanged: (b, o, n) => ((RadSideDrawer)b).Arrange());

        public static readonly BindableProperty DrawerContentProperty =
            BindableProperty.Create(nameof(DrawerContent), typeof(View), typeof(RadSideDrawer), null,
                propertyChanged: (b, o, n) => ((RadSideDrawer)b).Arrange());

        public static readonly BindableProperty DrawerLengthProperty =
            BindableProperty.Create(nameof(DrawerLength), typeof(double), typeof(RadSideDrawer), 280d,
                propertyChanged: (b, o, n) => ((RadSideDrawer)b).Arrange());

        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadSideDrawer), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadSideDrawer)b).Arrange());

        private readonly Grid _host = new Grid { ColumnSpacing = 0, RowSpacing = 0, Padding = 0 };

        public RadSideDrawer()
        {
            Content = _host;
        }

        public View MainContent
        {
            get => (View)GetValue(MainContentProperty);
            set => SetValue(MainContentProperty, value);
        }

        public View DrawerContent
        {
            get => (View)GetValue(DrawerContentProperty);
            set => SetValue(DrawerContentProperty, value);
        }

        public double DrawerLength
        {
            get => (double)GetValue(DrawerLengthProperty);
            set => SetValue(DrawerLengthProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        private void Arrange()
        {
            _host.Children.Clear();
            if (MainContent != null) _host.Children.Add(MainContent);
            if (DrawerContent != null)
            {
                DrawerContent.WidthRequest = DrawerLength;
                DrawerContent.HorizontalOptions = LayoutOptions.Start;
                DrawerContent.IsVisible = IsOpen;
                _host.Children.Add(DrawerContent);
            }
        }
    }
}
