/*
 * Holds a PTR_ID with a name and code; section rows also carry PTR_ID.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class VESPARTICULAR
    {
        public string PTR_ID { get; set; }
        public string PTR_Name { get; set; }
        public string PTR_Code { get; set; }
    }
}
