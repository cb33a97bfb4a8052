namespace Inspection.Management.Models.Enums
{
    /// <summary>
    /// What a crash report records: a caught exception or a crash of unknown kind.
    /// </summary>
    public enum AppCrashType
    {
        UNDEFINED,
        Exception
    }
}
