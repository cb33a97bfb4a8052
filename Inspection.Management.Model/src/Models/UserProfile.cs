/*
 * Holds a user's identity and email, the company, and placement ids for site, fleet, department
 * and vessel, as plain data with no logic.
 */
namespace Inspection.Management.Models
{
    public class UserProfile
    {
        public string UserId { get; set; }
        public string Username { get; set; }
        public string UserDisplayname { get; set; }
        public string Email { get; set; }

        public string SiteId { get; set; }
        public string SiteType { get; set; }
        public string FleetId { get; set; }

        public string UserCompany { get; set; }
        public string DepartmentId { get; set; }
        public string VesselId { get; set; }
    }
}
