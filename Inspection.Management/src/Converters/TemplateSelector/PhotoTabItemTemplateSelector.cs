/*
 * Picks a data template by platform rather than by item: on iOS it returns the iOS template, and
 * elsewhere it returns the common one. The item and container are ignored.
 */
using Xamarin.Forms;

namespace Inspection.Management.Converters.TemplateSelector
{
    public class PhotoTabItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PhotoTabItemCommonTemplate { get; set; }
        public DataTemplate PhotoTabItemIOSTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Either template property may be left unset, and then null is returned for that
            // platform.
            if (Device.RuntimePlatform == "iOS")
            {
                return PhotoTabItemIOSTemplate;
            }
            else
                return PhotoTabItemCommonTemplate;
        }
    }
}
