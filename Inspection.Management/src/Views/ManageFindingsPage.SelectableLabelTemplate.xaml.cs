/*
 * Builds the ControlTemplate that the main constructor assigns to both FindingTab and PhotosTab.
 * The template is a 100-wide horizontal stack holding one label, and the label's color shows
 * whether the tab is selected. Colors come from GetStaticResource, which checks page resources
 * before the application dictionary.
 */
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Effects;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Resources;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.Views.CustomViews;
using Prism.Navigation;
using Telerik.XamarinForms.Common.Data;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Inspection.Management.Behaviours;
using Acr.UserDialogs;
using Plugin.InputKit.Shared.Controls;
using Telerik.XamarinForms.Common;
using SkiaSharp.Views.Forms;
using EvraTo.DeviceInfoDetails;
using Inspection.Management.Data;
using Plugin.FilePicker;
using Microsoft.IdentityModel.Tokens;

namespace Inspection.Management.Views
{
    public partial class ManageFindingsPage : VContentPage
    {
        private ControlTemplate CreateSelectableLabelTemplate()
        {
            return new ControlTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Margin = new Thickness(3, 0, 0, 0),
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    WidthRequest = 100
                };
                // TemplateBinding makes the content follow the tab's IsEnabled, so disabling the
                // tab also disables what the template shows.
                layout.SetBinding(VisualElement.IsEnabledProperty, new TemplateBinding("IsEnabled"));

                // MainThemeBlueColor is the color while the tab is selected; the trigger below
                // replaces it otherwise.
                var label = new Label
                {
                    Margin = new Thickness(3, 0, 0, 0),
                    FontSize = 13,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Text = "",
                    TextColor = (Color)GetStaticResource("MainThemeBlueColor"),
                    VerticalTextAlignment = TextAlignment.Start,
                    WidthRequest = 100
                };

                // While the tab's IsSelected matches the trigger value "False", DarkerGrayColor
                // replaces the blue; once IsSelected changes, the setter is dropped and the blue
                // returns. The gray is looked up each time the template builds its content.
                var notSelectedTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new TemplateBinding("IsSelected"),
                    Value = "False"
                };
                notSelectedTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = GetStaticResource("DarkerGrayColor")
                });
                label.Triggers.Add(notSelectedTrigger);

                layout.Children.Add(label);
                return layout;
            });
        }

        /// <summary>
        /// A page-level key takes precedence over an application-level one; a key missing from both
        /// reaches the application indexer, which throws.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
