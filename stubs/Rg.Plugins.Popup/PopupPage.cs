// Stand-in for Rg.Plugins.Popup (not served): PopupPage, the ContentPage a popup is written as (XAML root).
namespace Rg.Plugins.Popup.Pages
{
    using Xamarin.Forms;

    /// <summary>
    /// A page shown over the current page by <see cref="Services.PopupNavigation"/>. Here it is shown as a modal
    /// page, so a host sees it as the current page.
    /// </summary>
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        /// <summary>Whether a tap outside the content closes the popup (true by default).</summary>
        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }
    }
}
