/*
 * Builds the inspection tab page and then wires the Photographs tab at runtime. It picks the
 * platform's content from the template pair, binds the Photographs header's name, icon and status
 * to that same platform's view model, and gives all four tab headers a control template.
 * InitializeComponent must run first, because the named tabs and headers used afterwards are
 * created by the XAML.
 */
using Prism.Navigation;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InspectionTabPage : CustomPages.VContentPage
    {
        public InspectionTabPage()
        {
            // Builds the page from its XAML, compiled at build time.
            InitializeComponent();
            // iOS gets the iOS template, and every other platform gets the Android one;
            // CreateContent runs that template's factory once.
            PhotographsTab.Content = (View)(Device.RuntimePlatform == Device.iOS ? PhotographsTabItemiOSTemplate : PhotographsTabItemAndroidTemplate).CreateContent();
            // The Photographs header shows the tab view model of the view shown.
            var photographs = Device.RuntimePlatform == Device.iOS ? "PhotographsTabItemViewModel." : "PhotographsTabItemAndroidViewModel.";
            // With the iOS prefix, for example, the name path becomes
            // PhotographsTabItemViewModel.Name.
            PhotographsTabHeader.SetBinding(Controls.VTabViewHeaderItem.HeaderNameProperty, photographs + "Name");
            PhotographsTabHeader.SetBinding(Controls.VTabViewHeaderItem.HeaderIconProperty, photographs + "IconName");
            PhotographsTabHeader.SetBinding(Controls.VTabViewHeaderItem.TabStatusProperty, photographs + "TabStatus");
            // Each header gets a ControlTemplate whose factory calls LoadDataTemplate on a new
            // TabHeaderTemplate tied to this page.
            foreach (var header in new[] { GeneralTabHeader, QuestionsTabHeader, FindingsTabHeader, PhotographsTabHeader })
                header.ControlTemplate = new ControlTemplate(new TabHeaderTemplate(this).LoadDataTemplate);
        }
    }
}
