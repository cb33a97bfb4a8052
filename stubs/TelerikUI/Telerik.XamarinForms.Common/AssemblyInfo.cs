// Stand-in for Telerik UI for Xamarin (not served): lets the sibling stand-in assemblies use the shared internal helpers.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Telerik.XamarinForms.Primitives")]
[assembly: InternalsVisibleTo("Telerik.XamarinForms.Input")]
[assembly: InternalsVisibleTo("Telerik.XamarinForms.DataControls")]
[assembly: InternalsVisibleTo("Telerik.XamarinForms.DataGrid")]
[assembly: InternalsVisibleTo("Telerik.XamarinForms.DataVisualization")]
[assembly: InternalsVisibleTo("Telerik.XamarinForms.ImageEditor")]
