namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The image sizes the resize popup offers, smallest first.
    /// </summary>
    public enum ImageResizeOptions
    {
        Very_small,
        Small,
        Medium,
        Large
    }
}
