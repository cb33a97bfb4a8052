// Stand-in for Telerik Document Processing (not served): namespaces the app imports but takes nothing from, kept so its using directives resolve.
namespace Telerik.Documents.Core.TextFormatting { internal static class NamespaceMarker { } }
namespace Telerik.Documents.Flow.FormatProviders { internal static class NamespaceMarker { } }
namespace Telerik.Documents.Flow.Model { internal static class NamespaceMarker { } }
namespace Telerik.Documents.Media { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Model { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Fixed.FormatProviders.Pdf.Export { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Fixed.Model.Editing.Tables.Styles { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Fixed.Model.Fonts { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Fixed.Model.Graphics { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Fixed.Model.Objects { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Fixed.Model.Preview { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Fixed.Model.Resources { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Fixed.Model.Text { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Flow.FormatProviders.Docx { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Flow.FormatProviders.Pdf { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Flow.Model.Styles { internal static class NamespaceMarker { } }
