namespace Inspection.Management.Common
{
    /// <summary>
    /// The icon file names the models use beside the ones in IconResources.cs.
    /// </summary>
    public static partial class IconResources
    {
        public static string Ic_InspectionManager = "ic_inspection_manager";
        public static string Ic_Pdf = "ic_pdf.png";
        public static string Ic_Csv = "ic_csv.png";
        public static string Ic_Txt = "ic_txt.png";
        public static string Ic_doc = "ic_doc.png";
        public static string Ic_Xls = "ic_xls.png";
        public static string Ic_CloseTransparent = "ic_close_transparent.png";
    }
}
