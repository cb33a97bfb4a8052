namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// DEV is 0, so an unset ConfigurationType reads as DEV.
    /// </summary>
    public enum ConfigurationType
    {
        DEV,
        UAT,
        SANDBOX,
        LIVE
    }
}
