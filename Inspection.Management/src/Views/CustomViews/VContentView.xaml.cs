/*
 * Provides a templated view with header, footer, main and overlay slots, each a bindable View,
 * plus a flag for showing the overlay. When this view's binding context changes, the handler
 * copies that context onto each slot that is set, so slot content binds against the same data as
 * the view. Slots are updated only at that moment, so a view assigned to a slot later is not given
 * the context by this handler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using VisualElement = Xamarin.Forms.VisualElement;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.PlatformConfiguration;

namespace Inspection.Management.Views.CustomViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VContentView : TemplatedView
    {
        public VContentView()
        {
            InitializeComponent();
            // Subscribing here makes every later binding context change reach the slot views.
            this.BindingContextChanged += CustomControl_BindingContextChanged;
        }
        private void CustomControl_BindingContextChanged(object sender, EventArgs e)
        {
            // The handler is only attached to this instance, so the sender is this view.
            var x = sender as VContentView;
            // Unset slots are null by default, so each one is checked before its context is
            // assigned.
            if(HeaderContent != null) HeaderContent.BindingContext = x.BindingContext;
            if (FooterContent != null) FooterContent.BindingContext = x.BindingContext;
            if (MainContent != null) MainContent.BindingContext = x.BindingContext;
            if (OverlayContent != null) OverlayContent.BindingContext = x.BindingContext;
        }
        public static readonly BindableProperty MainContentProperty =
            BindableProperty.Create(nameof(MainContent), typeof(View), typeof(VContentView));
        public View HeaderContent
        {
            get { return (View)GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }

        public static readonly BindableProperty HeaderContentProperty =
            BindableProperty.Create(nameof(HeaderContent), typeof(View), typeof(VContentView));

        public View FooterContent
        {
            get { return (View)GetValue(FooterContentProperty); }
            set { SetValue(FooterContentProperty, value); }
        }
        public View MainContent
        {
            get { return (View)GetValue(MainContentProperty); }
            set { SetValue(MainContentProperty, value); }
        }
        public View OverlayContent
        {
            get { return (View)GetValue(OverlayContentProperty); }
            set { SetValue(OverlayContentProperty, value); }
        }
        public bool IsOverlayContentVisible
        {
            get { return (bool)GetValue(IsOverlayContentVisibleProperty); }
            set { SetValue(IsOverlayContentVisibleProperty, value); }
        }

        public static readonly BindableProperty FooterContentProperty =
            BindableProperty.Create(nameof(FooterContent), typeof(View), typeof(VContentView));

        public static readonly BindableProperty OverlayContentProperty =
            BindableProperty.Create(nameof(OverlayContent), typeof(View), typeof(VContentView));

        /// <summary>
        /// Defaults to false, so the overlay starts hidden; two-way mode sends changes made on the
        /// view back to the bound source.
        /// </summary>
        public static readonly BindableProperty IsOverlayContentVisibleProperty =
            BindableProperty.Create(nameof(IsOverlayContentVisible), typeof(bool), typeof(VContentView), false, BindingMode.TwoWay);
    }
}
