namespace Inspection.Management.Models.Enums
{
    /// <summary>
    /// The error codes the app gives an unsuccessful server answer.
    /// </summary>
    public enum HttpResponseCode
    {
        /// <summary>Bad request.</summary>
        Brg0001,
        /// <summary>Not found.</summary>
        Fnf0001,
        /// <summary>Forbidden.</summary>
        Forb0001,
        /// <summary>Internal server error.</summary>
        Irn0001,
        /// <summary>Not authorized.</summary>
        Sec0001
    }
}
