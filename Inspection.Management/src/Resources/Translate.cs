using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Resources
{
    /// <summary>
    /// The text of a key, as {resources:Translate Key} in XAML: the AppResources property of that name,
    /// or the key itself when there is none.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class Translate : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(Text))
                return string.Empty;
            var property = typeof(AppResources).GetProperty(Text, BindingFlags.Public | BindingFlags.Static);
            return property?.GetValue(null) as string ?? Text;
        }
    }
}
