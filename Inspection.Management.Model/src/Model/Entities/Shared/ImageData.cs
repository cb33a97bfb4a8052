namespace Inspection.Management.Model.Entities.Shared
{
    /// <summary>
    /// Name and location of an image returned by a media call
    /// </summary>
    public class ImageData
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }
}
