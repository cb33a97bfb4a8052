/*
 * Holds the header of one earlier visit: its VST_ID, nullable from and to dates, an ID and name
 * pair for each end, and an activity name.
 */
using System;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class PreviousInspection
    {
        public string VST_ID { get; set; }
        public DateTime? VST_To { get; set; }
        public DateTime? VST_From { get; set; }
        public string VST_InspName { get; set; }
        public string CNT_ID_From { get; set; }
        public string PRT_Name_From { get; set; }
        public string CNT_ID_To { get; set; }
        public string PRT_Name_To { get; set; }
        public string ActivityName { get; set; }
    }
}
