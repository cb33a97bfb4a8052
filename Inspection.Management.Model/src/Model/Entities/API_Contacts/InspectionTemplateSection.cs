/*
 * Holds one template section row. It is tied to a template by TPL_ID and carries its own SEC_ID
 * plus SEC_ID_Parent.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class InspectionTemplateSection
    {
        public string SEC_ID { get; set; }
        public string TPL_ID { get; set; }
        public string SEC_ID_Parent { get; set; }
        public string SEC_Name { get; set; }
        public string IAL_ID_Profile { get; set; }
        public string SEC_Code { get; set; }
        /// <summary>
        /// A nullable decimal, so the order may be fractional or missing.
        /// </summary>
        public decimal? SEC_Sequence { get; set; }
        public string IAL_ID_ConductInspection { get; set; }
        public string PGR_ID { get; set; }
        public string SYA_ID { get; set; }
        public bool? SEC_UserDefinedSubSection { get; set; }
        /// <summary>
        /// Non-nullable and false by default, unlike the nullable SEC_UserDefinedSubSection.
        /// </summary>
        public bool SEC_IsDeleted { get; set; }
        public string SEC_Description { get; set; }
    }
}
