namespace Inspection.Management.Models
{
    /// <summary>
    /// Why a network service discovery gave no result.
    /// </summary>
    public enum NsdFailureCateogry
    {
        TimeOut
    }
}
