using Xamarin.Forms;

namespace Inspection.Management.Common
{
    /// <summary>Layout values the XAML reads with x:Static (AddFindings.xaml).</summary>
    public static class UIConstants
    {
        public static readonly Thickness ThicknessPagePadding = new Thickness(10);
    }
}
