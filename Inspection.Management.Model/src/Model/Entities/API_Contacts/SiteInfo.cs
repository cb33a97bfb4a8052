/*
 * Holds one site record as string fields plus SITExpire.
 */
using System;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class SiteInfo
    {
        public string SITID { get; set; }
        public string SITName { get; set; }
        public string SITType { get; set; }
        public string SITLocCode { get; set; }
        /// <summary>
        /// Not nullable, so an unset expiry is DateTime.MinValue.
        /// </summary>
        public DateTime SITExpire { get; set; }
        public string SITRepLocation { get; set; }
        public string SITLorrovik2RepLocation { get; set; }
    }
}
