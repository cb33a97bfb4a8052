using Newtonsoft.Json;
namespace Inspection.Management.Models
{
    /// <summary>
    /// One permission entry from the server.
    /// </summary>
    public class SecControl
    {
        /// <summary>
        /// Gets or sets the control identifier.
        /// </summary>
        /// <value>The control identifier.</value>
        public string ControlId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user has this permission.
        /// </summary>
        /// <value><c>true</c> if has permission; otherwise, <c>false</c>.</value>
        [JsonProperty("Permission")]
        public bool HasPermission { get; set; }
    }
}
