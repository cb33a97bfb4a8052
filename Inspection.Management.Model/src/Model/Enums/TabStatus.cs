namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The state a tab of the inspection page shows.
    /// </summary>
    public enum TabStatus
    {
        Completing,
        Completed,
        Alert
    }
}
