/*
 * Holds one lookup row with an ID, code, name, description, a nullable active flag and a nullable
 * sort order.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class VESAttributeLookup
    {
        public string VLK_ID { get; set; }
        public string VLK_LookupCode { get; set; }
        public string VLK_Name { get; set; }
        public string VLK_Description { get; set; }
        public bool? VLK_Active { get; set; }
        public decimal? VLK_SortOrder { get; set; }
    }
}
