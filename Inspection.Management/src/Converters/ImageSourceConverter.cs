using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Converters
{
    /// <summary>
    /// Turns an icon's file name (an IconResources entry) into the image source that shows it,
    /// from XAML as {ImageSourceConverter StrSource=...} and from code through ProvideValue.
    /// </summary>
    [ContentProperty(nameof(StrSource))]
    public class ImageSourceConverter : IMarkupExtension
    {
        public string StrSource { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return string.IsNullOrWhiteSpace(StrSource) ? null : ImageSource.FromFile(StrSource);
        }
    }
}
