/*
 * Holds the image file names of icons as static strings, so other code can refer to an icon
 * through a field instead of repeating its file name.
 */
namespace Inspection.Management.Common
{
    public static partial class IconResources
    {
        /// <summary>
        /// These fields are neither const nor readonly, so assigning one at run time changes the
        /// file name that every later reader gets.
        /// </summary>
        public static string All_Arrow_White = "IC_All_Arrow_Internal_White.png";
        public static string Ic_Photo = "ic_photo.png";
        public static string Ic_Video = "ic_videosurveillance.png";
        public static string Ic_Clock = "clock.png";
        public static string Ic_Sketch = "ic_edit_pen.png";
        public static string Ic_Next = "ic_next.png";
        public static string Ic_PreviewNext = "ic_preview_next.png";
        public static string Ic_PreviewPrevious = "ic_preview_previous.png";
        public static string Ic_Search = "search_icon.png";
        public static string Ic_Close = "ic_close.png";
    }
}
