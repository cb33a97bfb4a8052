/// <summary>
/// Platform-supplied queries about the running Android version: a message, and a version-threshold
/// check.
/// </summary>
public interface IAndroidVersionService
{
    string GetVersionMessage();

    bool IsAndroid15OrAbove();
}
