/*
 * Holds the result of uploading one document: a success flag, an identifier, a pre-signed URL,
 * logs, and the thumbnail id, status and error text.
 */
namespace Inspection.Management.Model.Entities.Shared
{
    public class CloudDocumentUploadResponse
    {
        public bool OperationSuccess { get; set; }
        public string ThumbnailStatus { get; set; }
        public string ThumbnailException { get; set; }
        public string Identifier { get; set; }
        public string Logs { get; set; }
        public string PreSignedUrl { get; set; }
        public string ThumbnailId { get; set; }
    }
}
