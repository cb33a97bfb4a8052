/*
 * Ties each document file type through EnumValueData to its lower-case extension with the leading
 * dot, so EnumHelper.GetKeyValue(DocumentFileType.Pdf) gives ".pdf". A lookup by extension ignores
 * case, so ".PDF" also finds Pdf, while an unknown extension falls back to Bitmap, the member with
 * value 0.
 */
using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The file types a document may have; the key value is the file extension.
    /// </summary>
    public enum DocumentFileType
    {
        [EnumValueData(KeyValue = ".bmp")] Bitmap,
        [EnumValueData(KeyValue = ".jpg")] Jpg,
        [EnumValueData(KeyValue = ".jpeg")] Jpeg,
        [EnumValueData(KeyValue = ".gif")] Gif,
        [EnumValueData(KeyValue = ".png")] Png,
        [EnumValueData(KeyValue = ".tif")] Tif,
        [EnumValueData(KeyValue = ".txt")] Txt,
        [EnumValueData(KeyValue = ".pdf")] Pdf,
        [EnumValueData(KeyValue = ".csv")] Csv,
        [EnumValueData(KeyValue = ".xls")] Xls,
        [EnumValueData(KeyValue = ".xlsx")] Xlsx,
        [EnumValueData(KeyValue = ".doc")] Doc,
        [EnumValueData(KeyValue = ".docx")] Docx
    }
}
