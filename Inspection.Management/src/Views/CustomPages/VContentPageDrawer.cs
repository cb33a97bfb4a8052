/*
 * A Xamarin.Forms content page that builds its own name scope, white background and control
 * template in InitializeComponent, then adjusts its top spacing each time it appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

using Inspection.Management.Services;

namespace Inspection.Management.Views.CustomPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VContentPageDrawer : VOrientationAwareContentPage
    {
        private VOrientationAwareContentPage MainParent;

        public VContentPageDrawer()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // iOS tablets get a fixed 25-unit top padding. Every other case turns on the iOS
            // safe-area setting instead.
            if (Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Tablet)
            {               
                var safeAreaInsets = DependencyService.Get<ISafeAreaService>()?.GetSafeAreaInsets() ?? new Thickness(0);

                this.Padding = new Thickness(0, 25, 0, 0);
            }
            else
                this.On<iOS>().SetUseSafeArea(true);
        }

        private void InitializeComponent()
        {
            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("MainParent", this);
            if (StyleId == null)
                StyleId = "MainParent";
            MainParent = this;

            BackgroundColor = Color.White;
            this.On<iOS>().SetUseSafeArea(Device.Idiom == TargetIdiom.Phone);

            var controlTemplate = new ControlTemplate();
            var templateLoader = new ControlTemplateLoader
            {
                parentValues = new object[] { controlTemplate, this },
                root = this
            };
            ((IDataTemplate)controlTemplate).LoadTemplate = LoadDataTemplate;
            ControlTemplate = controlTemplate;
        }

        private sealed partial class ControlTemplateLoader
        {
            internal object[] parentValues;
            internal VContentPageDrawer root;
        }
    }
}
