/*
 * Carries an application version string together with its release-notes text.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class AppUpdateDetails
    {
        public string AppVersionNumber { get; set; }
        public string ReleaseNotes { get; set; }
    }
}
