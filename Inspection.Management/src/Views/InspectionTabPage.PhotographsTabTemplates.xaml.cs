/*
 * Supplies the two platform-specific templates for the Photographs tab's content. Each template
 * creates a new page and binds that page's BindingContext to a differently named property on the
 * tab page's own context, so the caller must use the template that matches the running platform.
 */
using Prism.Common;
using Prism.Commands;
using Prism.Services;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Common;
using Inspection.Management.Model;
using Inspection.Management.Services;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.Views;

namespace Inspection.Management.Views
{
    public partial class InspectionTabPage : VContentPage
    {
        internal DataTemplate PhotographsTabItemiOSTemplate => new DataTemplate(() =>
        {
            var page = new PhotographsTabItemiOSPage();
            // The path is read from the BindingContext the page inherits from its host, here the
            // tab page's view model.
            page.SetBinding(BindableObject.BindingContextProperty, "PhotographsTabItemViewModel");
            return page;
        });

        internal DataTemplate PhotographsTabItemAndroidTemplate => new DataTemplate(() =>
        {
            var page = new PhotographsTabItemPage();
            page.SetBinding(BindableObject.BindingContextProperty, "PhotographsTabItemAndroidViewModel");
            return page;
        });
    }
}
