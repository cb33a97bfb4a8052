// Stand-in for Telerik UI for Xamarin (not served): RadPopup and PopupBase, a popup attached to a view that holds its content and open state.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>Where a popup is placed relative to the view it is attached to.</summary>
    public enum PlacementMode
    {
        Center,
        Top,
        Bottom,
        Left,
        Right,
    }

    /// <summary>
    /// The state of a popup: its <see cref="Content"/>, whether it <see cref="IsOpen"/> (two-way by default) and
    /// how it would be placed. Nothing is drawn here; the content is a logical child of the popup, which takes the
    /// BindingContext of the view it is attached to, so bindings inside the content work while it is closed too.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public abstract class PopupBase : Element
    {
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(PopupBase), null,
                propertyChanged: (b, o, n) => ((PopupBase)b).OnContentChanged((View)o, (View)n));

        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(PopupBase), false, BindingMode.TwoWay);

        public static readonly BindableProperty IsModalProperty =
            BindableProperty.Create(nameof(IsModal), typeof(bool), typeof(PopupBase), false);

        public static readonly BindableProperty OutsideBackgroundColorProperty =
            BindableProperty.Create(nameof(OutsideBackgroundColor), typeof(Color), typeof(PopupBase), Color.Default);

        public static readonly BindableProperty PlacementProperty =
            BindableProperty.Create(nameof(Placement), typeof(PlacementMode), typeof(PopupBase), PlacementMode.Center);

        public static readonly BindableProperty HorizontalOffsetProperty =
            BindableProperty.Create(nameof(HorizontalOffset), typeof(double), typeof(PopupBase), 0d);

        public static readonly BindableProperty VerticalOffsetProperty =
            BindableProperty.Create(nameof(VerticalOffset), typeof(double), typeof(PopupBase), 0d);

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public bool IsModal
        {
            get => (bool)GetValue(IsModalProperty);
            set => SetValue(IsModalProperty, value);
        }

        public Color OutsideBackgroundColor
        {
            get => (Color)GetValue(OutsideBackgroundColorProperty);
            set => SetValue(OutsideBackgroundColorProperty, value);
        }

        public PlacementMode Placement
        {
            get => (PlacementMode)GetValue(PlacementProperty);
            set => SetValue(PlacementProperty, value);
        }

        public double HorizontalOffset
        {
            get => (double)GetValue(HorizontalOffsetProperty);
            set => SetValue(HorizontalOffsetProperty, value);
        }

        public double VerticalOffset
        {
            get => (double)GetValue(VerticalOffsetProperty);
            set => SetValue(VerticalOffsetProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Content != null) SetInheritedBindingContext(Content, BindingContext);
        }

        private void OnContentChanged(View oldContent, View newContent)
        {
            if (oldContent != null && ReferenceEquals(oldContent.Parent, this)) oldContent.Parent = null;
            if (newContent == null) return;
            newContent.Parent = this;
            SetInheritedBindingContext(newContent, BindingContext);
        }
    }

    /// <summary>
    /// A popup. It is attached to a view with the <see cref="PopupProperty"/> attached property (XAML:
    /// &lt;telerik:RadPopup.Popup&gt; inside the view); it then takes that view's BindingContext and resources.
    /// </summary>
    public class RadPopup : PopupBase
    {
        public static readonly BindableProperty PopupProperty =
            BindableProperty.CreateAttached("Popup", typeof(RadPopup), typeof(RadPopup), null,
                propertyChanged: (b, o, n) => OnPopupChanged(b, (RadPopup)o, (RadPopup)n));

        private BindableObject _host;

        public static RadPopup GetPopup(BindableObject bindable) => (RadPopup)bindable.GetValue(PopupProperty);

        public static void SetPopup(BindableObject bindable, RadPopup value) => bindable.SetValue(PopupProperty, value);

        /// <summary>The view this popup is attached to, or null.</summary>
        public BindableObject PlacementTarget => _host;

        private static void OnPopupChanged(BindableObject host, RadPopup oldPopup, RadPopup newPopup)
        {
            oldPopup?.Detach(host);
            newPopup?.Attach(host);
        }

        private void Attach(BindableObject host)
        {
            _host = host;
            if (host is Element element) Parent = element;
            SetInheritedBindingContext(this, host.BindingContext);
            host.BindingContextChanged += OnHostBindingContextChanged;
        }

        private void Detach(BindableObject host)
        {
            host.BindingContextChanged -= OnHostBindingContextChanged;
            if (ReferenceEquals(_host, host)) _host = null;
            if (host is Element element && ReferenceEquals(Parent, element)) Parent = null;
        }

        private void OnHostBindingContextChanged(object sender, EventArgs e) =>
            SetInheritedBindingContext(this, ((BindableObject)sender).BindingContext);
    }
}
