using Newtonsoft.Json;

namespace Inspection.Management.Models
{
    /// <summary>
    /// JSON members Id and name map to VesselId and Vesselname.
    /// </summary>
    public class VesselDetails
    {
        /// <summary>
        /// Gets or sets the vessel identifier.
        /// </summary>
        /// <value>The vessel identifier.</value>
        [JsonProperty("Id")]
        public string VesselId { get; set; }


        /// <summary>
        /// Gets or sets the vesselname.
        /// </summary>
        /// <value>The vesselname.</value>
        [JsonProperty("name")]
        public string Vesselname { get; set; }
    }
}
