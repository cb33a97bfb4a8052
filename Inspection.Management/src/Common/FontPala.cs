using Xamarin.Forms;

namespace Inspection.Management.Common
{
    /// <summary>A font name held as a resource, its text as ManageFindingsPage.xaml writes it.</summary>
    [ContentProperty(nameof(Text))]
    public class FontPala
    {
        public string Text { get; set; }
    }
}
