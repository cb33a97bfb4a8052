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
        LIVE,
        // Build configurations of the other heads that some screens compare against.
        Debug,
        DebugWithUSB,
        QA,
        Release,
        SandBox,
        DRY2,
        DRY5,
        Upgrade,
        DowngradeServiceR1
    }
}
