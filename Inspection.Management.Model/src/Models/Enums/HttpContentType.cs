using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Models.Enums
{
    /// <summary>
    /// The content types of a request body; the key value is the media type.
    /// APPLICATION_JSON and FORM_URL_ENCODED are other names of Json and Form.
    /// </summary>
    public enum HttpContentType
    {
        [EnumValueData(KeyValue = "application/json")] Json,
        [EnumValueData(KeyValue = "application/json")] APPLICATION_JSON,
        [EnumValueData(KeyValue = "application/x-www-form-urlencoded")] Form,
        [EnumValueData(KeyValue = "application/x-www-form-urlencoded")] FORM_URL_ENCODED,
        [EnumValueData(KeyValue = "application/x-www-form-urlencoded")] KeyValuePair
    }
}
