// Stand-in for Telerik UI for Xamarin (not served): PlatformToken, a markup extension picking a number per platform (named so by ManageFindingsPage.DefectTableLayout.xaml).
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Telerik.XamarinForms.DataControls
{
    /// <summary>
    /// {dataControls:PlatformToken Android=150, iOS=190}: the value for <see cref="Device.RuntimePlatform"/>, else
    /// <see cref="Default"/>. Not a Telerik UI for Xamarin API as far as the app shows; it exists because the app's
    /// XAML names it under this namespace.
    /// </summary>
    [AcceptEmptyServiceProvider]
    public class PlatformToken : IMarkupExtension<double>
    {
        public double Android { get; set; } = -1;
        public double iOS { get; set; } = -1;
        public double UWP { get; set; } = -1;
        public double Default { get; set; } = -1;

        public double ProvideValue(IServiceProvider serviceProvider)
        {
            string platform;
            try { platform = Device.RuntimePlatform; }
            catch (InvalidOperationException) { platform = null; }
            switch (platform)
            {
                case Device.Android: return Android >= 0 ? Android : Default;
                case Device.iOS: return iOS >= 0 ? iOS : Default;
                case Device.UWP: return UWP >= 0 ? UWP : Default;
                default: return Default;
            }
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
