/*
 * Declares one parameterless call that clears stored web view data.
 */
namespace Inspection.Management.Services
{
    public interface IWebViewDataCleaner
    {
        void ClearWebViewData();
    }
}
