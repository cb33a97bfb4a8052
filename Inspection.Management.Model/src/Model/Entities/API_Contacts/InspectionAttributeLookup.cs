/*
 * Holds one lookup row with an ID, code, name, description and display data.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class InspectionAttributeLookup
    {
        public string IAL_ID { get; set; }
        public string IAL_LookupCode { get; set; }
        public string IAL_Name { get; set; }
        public string IAL_Description { get; set; }
        /// <summary>
        /// Nullable, so a missing flag or sort index stays null rather than false or zero.
        /// </summary>
        public bool? IAL_Active { get; set; }
        public decimal? IAL_SortIndex { get; set; }
        public string IAL_DataType { get; set; }
        public string IAL_VectorImage { get; set; }
    }
}
