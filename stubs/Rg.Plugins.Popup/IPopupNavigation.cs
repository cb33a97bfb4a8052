// Stand-in for Rg.Plugins.Popup (not served): IPopupNavigation, the popup stack that PopupNavigation.Instance is.
namespace Rg.Plugins.Popup.Contracts
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Rg.Plugins.Popup.Pages;

    /// <summary>Shows and hides popup pages, last shown on top.</summary>
    public interface IPopupNavigation
    {
        /// <summary>The popups shown, the bottom one first.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        /// <summary>Shows <paramref name="page"/> on top of everything.</summary>
        Task PushAsync(PopupPage page, bool animate = true);

        /// <summary>Hides the top popup; fails when none is shown.</summary>
        Task PopAsync(bool animate = true);

        /// <summary>Hides every popup, the top one first.</summary>
        Task PopAllAsync(bool animate = true);
    }
}
