/*
 * Holds one hierarchy row that pairs section IDs with visit-section IDs and their parents, plus an
 * order, a VST_ID and three mandatory flags.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class VesInspectionEquipmentHierarchy
    {
        public string VIS_ID { get; set; }
        public string SEC_ID { get; set; }
        public string SEC_ID_Parent { get; set; }
        public string VIS_ID_Parent { get; set; }
        public decimal? SEC_Sequence { get; set; }
        /// <summary>
        /// The order is carried twice, once as a nullable decimal and once as a string.
        /// </summary>
        public string SEC_SequenceString { get; set; }
        public string IAL_ID_ConductInspection { get; set; }
        public string PTR_ID { get; set; }
        public string PGR_ID { get; set; }
        public string VST_ID { get; set; }
        /// <summary>
        /// Plain bools, false unless set.
        /// </summary>
        public bool IsDetailsMandatory { get; set; }
        public bool IsQuestionMandatory { get; set; }
        public bool IsPhotographMandatory { get; set; }
    }
}
