#pragma warning disable 1591

namespace Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private global::Windows.UI.Xaml.Markup.IXamlMember CreateXamlMember(string longMemberName)
        {
            global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember xamlMember = null;

            switch (longMemberName)
            {
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.IsExpanded":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsExpanded", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_0_TreeViewNode_IsExpanded;
                    xamlMember.Setter = set_0_TreeViewNode_IsExpanded;
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasUnrealizedChildren":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "HasUnrealizedChildren", "Boolean");
                    xamlMember.Getter = get_1_TreeViewNode_HasUnrealizedChildren;
                    xamlMember.Setter = set_1_TreeViewNode_HasUnrealizedChildren;
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.Content":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Content", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_2_TreeViewNode_Content;
                    xamlMember.Setter = set_2_TreeViewNode_Content;
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.Children":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Children", "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");
                    xamlMember.Getter = get_3_TreeViewNode_Children;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.Depth":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Depth", "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_4_TreeViewNode_Depth;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.HasChildren":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "HasChildren", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_5_TreeViewNode_HasChildren;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.TreeViewNode.Parent":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Parent", "Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember.Getter = get_6_TreeViewNode_Parent;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.Format":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Format", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_7_ChartAnnotationLabelDefinition_Format;
                    xamlMember.Setter = set_7_ChartAnnotationLabelDefinition_Format;
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.Template":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Template", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_8_ChartAnnotationLabelDefinition_Template;
                    xamlMember.Setter = set_8_ChartAnnotationLabelDefinition_Template;
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.DefaultVisualStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "DefaultVisualStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_9_ChartAnnotationLabelDefinition_DefaultVisualStyle;
                    xamlMember.Setter = set_9_ChartAnnotationLabelDefinition_DefaultVisualStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.Location":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Location", "Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_10_ChartAnnotationLabelDefinition_Location;
                    xamlMember.Setter = set_10_ChartAnnotationLabelDefinition_Location;
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.HorizontalAlignment":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "HorizontalAlignment", "Windows.UI.Xaml.HorizontalAlignment");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_11_ChartAnnotationLabelDefinition_HorizontalAlignment;
                    xamlMember.Setter = set_11_ChartAnnotationLabelDefinition_HorizontalAlignment;
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.VerticalAlignment":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "VerticalAlignment", "Windows.UI.Xaml.VerticalAlignment");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_12_ChartAnnotationLabelDefinition_VerticalAlignment;
                    xamlMember.Setter = set_12_ChartAnnotationLabelDefinition_VerticalAlignment;
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.HorizontalOffset":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "HorizontalOffset", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_13_ChartAnnotationLabelDefinition_HorizontalOffset;
                    xamlMember.Setter = set_13_ChartAnnotationLabelDefinition_HorizontalOffset;
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition.VerticalOffset":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "VerticalOffset", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_14_ChartAnnotationLabelDefinition_VerticalOffset;
                    xamlMember.Setter = set_14_ChartAnnotationLabelDefinition_VerticalOffset;
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartPalette.Name":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartPalette");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Name", "String");
                    xamlMember.Getter = get_15_ChartPalette_Name;
                    xamlMember.Setter = set_15_ChartPalette_Name;
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartPalette.FillEntries":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartPalette");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FillEntries", "Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection");
                    xamlMember.Getter = get_16_ChartPalette_FillEntries;
                    xamlMember.Setter = set_16_ChartPalette_FillEntries;
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection.Brushes":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Brushes", "System.Collections.Generic.List`1<Windows.UI.Xaml.Media.Brush>");
                    xamlMember.Getter = get_17_PaletteEntryCollection_Brushes;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartPalette.SpecialFillEntries":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartPalette");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SpecialFillEntries", "Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection");
                    xamlMember.Getter = get_18_ChartPalette_SpecialFillEntries;
                    xamlMember.Setter = set_18_ChartPalette_SpecialFillEntries;
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartPalette.StrokeEntries":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartPalette");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "StrokeEntries", "Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection");
                    xamlMember.Getter = get_19_ChartPalette_StrokeEntries;
                    xamlMember.Setter = set_19_ChartPalette_StrokeEntries;
                    break;
                case "Telerik.UI.Xaml.Controls.Chart.ChartPalette.SpecialStrokeEntries":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Chart.ChartPalette");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SpecialStrokeEntries", "Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection");
                    xamlMember.Getter = get_20_ChartPalette_SpecialStrokeEntries;
                    xamlMember.Setter = set_20_ChartPalette_SpecialStrokeEntries;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase.Orientation":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Orientation", "Windows.UI.Xaml.Controls.Orientation");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_21_HexLayoutDefinitionBase_Orientation;
                    xamlMember.Setter = set_21_HexLayoutDefinitionBase_Orientation;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase.ItemLength":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemLength", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_22_HexLayoutDefinitionBase_ItemLength;
                    xamlMember.Setter = set_22_HexLayoutDefinitionBase_ItemLength;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase.ItemsSpacing":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemsSpacing", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_23_HexLayoutDefinitionBase_ItemsSpacing;
                    xamlMember.Setter = set_23_HexLayoutDefinitionBase_ItemsSpacing;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase.ViewPortExtension":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ViewPortExtension", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_24_HexLayoutDefinitionBase_ViewPortExtension;
                    xamlMember.Setter = set_24_HexLayoutDefinitionBase_ViewPortExtension;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.HighlightStyle.FontFamily":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.HighlightStyle");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FontFamily", "Windows.UI.Xaml.Media.FontFamily");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_25_HighlightStyle_FontFamily;
                    xamlMember.Setter = set_25_HighlightStyle_FontFamily;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.HighlightStyle.FontWeight":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.HighlightStyle");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FontWeight", "Telerik.UI.Xaml.Controls.Input.FontWeightName");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_26_HighlightStyle_FontWeight;
                    xamlMember.Setter = set_26_HighlightStyle_FontWeight;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.HighlightStyle.FontStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.HighlightStyle");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FontStyle", "Windows.UI.Text.FontStyle");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_27_HighlightStyle_FontStyle;
                    xamlMember.Setter = set_27_HighlightStyle_FontStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.HighlightStyle.Foreground":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.HighlightStyle");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Foreground", "Windows.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_28_HighlightStyle_Foreground;
                    xamlMember.Setter = set_28_HighlightStyle_Foreground;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.HighlightStyle.FontSize":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.HighlightStyle");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FontSize", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_29_HighlightStyle_FontSize;
                    xamlMember.Setter = set_29_HighlightStyle_FontSize;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.CalendarCellStyle.ContentStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.CalendarCellStyle");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ContentStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_30_CalendarCellStyle_ContentStyle;
                    xamlMember.Setter = set_30_CalendarCellStyle_ContentStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.CalendarCellStyle.DecorationStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.CalendarCellStyle");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "DecorationStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_31_CalendarCellStyle_DecorationStyle;
                    xamlMember.Setter = set_31_CalendarCellStyle_DecorationStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.Calendar.CalendarTimeRulerItemStyleSelector.VerticalLineStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.Calendar.CalendarTimeRulerItemStyleSelector");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "VerticalLineStyle", "Windows.UI.Xaml.Style");
                    xamlMember.Getter = get_32_CalendarTimeRulerItemStyleSelector_VerticalLineStyle;
                    xamlMember.Setter = set_32_CalendarTimeRulerItemStyleSelector_VerticalLineStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.Calendar.CalendarTimeRulerItemStyleSelector.HorizontalLineStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.Calendar.CalendarTimeRulerItemStyleSelector");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "HorizontalLineStyle", "Windows.UI.Xaml.Style");
                    xamlMember.Getter = get_33_CalendarTimeRulerItemStyleSelector_HorizontalLineStyle;
                    xamlMember.Setter = set_33_CalendarTimeRulerItemStyleSelector_HorizontalLineStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.Calendar.CalendarTimeRulerItemStyleSelector.TimeLabelStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.Calendar.CalendarTimeRulerItemStyleSelector");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "TimeLabelStyle", "Windows.UI.Xaml.Style");
                    xamlMember.Getter = get_34_CalendarTimeRulerItemStyleSelector_TimeLabelStyle;
                    xamlMember.Setter = set_34_CalendarTimeRulerItemStyleSelector_TimeLabelStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.Calendar.SpecialSlotStyleSelector.DefaultStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.Calendar.SpecialSlotStyleSelector");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "DefaultStyle", "Windows.UI.Xaml.Style");
                    xamlMember.Getter = get_35_SpecialSlotStyleSelector_DefaultStyle;
                    xamlMember.Setter = set_35_SpecialSlotStyleSelector_DefaultStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.Calendar.SpecialSlotStyleSelector.ReadOnlyStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.Calendar.SpecialSlotStyleSelector");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ReadOnlyStyle", "Windows.UI.Xaml.Style");
                    xamlMember.Getter = get_36_SpecialSlotStyleSelector_ReadOnlyStyle;
                    xamlMember.Setter = set_36_SpecialSlotStyleSelector_ReadOnlyStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.Items":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Items", "System.Collections.ObjectModel.ObservableCollection`1<Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem>");
                    xamlMember.Getter = get_37_RadRadialMenu_Items;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.ChildItems":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ChildItems", "System.Collections.ObjectModel.ObservableCollection`1<Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem>");
                    xamlMember.Getter = get_38_RadialMenuItem_ChildItems;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.ToolTipContent":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ToolTipContent", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_39_RadialMenuItem_ToolTipContent;
                    xamlMember.Setter = set_39_RadialMenuItem_ToolTipContent;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.CommandParameter":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "CommandParameter", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_40_RadialMenuItem_CommandParameter;
                    xamlMember.Setter = set_40_RadialMenuItem_CommandParameter;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.IsEnabled":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_41_RadialMenuItem_IsEnabled;
                    xamlMember.Setter = set_41_RadialMenuItem_IsEnabled;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.Command":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Command", "System.Windows.Input.ICommand");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_42_RadialMenuItem_Command;
                    xamlMember.Setter = set_42_RadialMenuItem_Command;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.ParentItem":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ParentItem", "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember.Getter = get_43_RadialMenuItem_ParentItem;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.IsSelected":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsSelected", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_44_RadialMenuItem_IsSelected;
                    xamlMember.Setter = set_44_RadialMenuItem_IsSelected;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.GroupName":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "GroupName", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_45_RadialMenuItem_GroupName;
                    xamlMember.Setter = set_45_RadialMenuItem_GroupName;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.Selectable":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Selectable", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_46_RadialMenuItem_Selectable;
                    xamlMember.Setter = set_46_RadialMenuItem_Selectable;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.Deselectable":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Deselectable", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_47_RadialMenuItem_Deselectable;
                    xamlMember.Setter = set_47_RadialMenuItem_Deselectable;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.Header":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Header", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_48_RadialMenuItem_Header;
                    xamlMember.Setter = set_48_RadialMenuItem_Header;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.IconContent":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IconContent", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_49_RadialMenuItem_IconContent;
                    xamlMember.Setter = set_49_RadialMenuItem_IconContent;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.ContentSectorBackground":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ContentSectorBackground", "Windows.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_50_RadialMenuItem_ContentSectorBackground;
                    xamlMember.Setter = set_50_RadialMenuItem_ContentSectorBackground;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.ShowToolTip":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ShowToolTip", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_51_RadRadialMenu_ShowToolTip;
                    xamlMember.Setter = set_51_RadRadialMenu_ShowToolTip;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.IsOpen":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsOpen", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_52_RadRadialMenu_IsOpen;
                    xamlMember.Setter = set_52_RadRadialMenu_IsOpen;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.StartAngle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "StartAngle", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_53_RadRadialMenu_StartAngle;
                    xamlMember.Setter = set_53_RadRadialMenu_StartAngle;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.InnerNavigationRadiusFactor":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "InnerNavigationRadiusFactor", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_54_RadRadialMenu_InnerNavigationRadiusFactor;
                    xamlMember.Setter = set_54_RadRadialMenu_InnerNavigationRadiusFactor;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.InnerRadiusFactor":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "InnerRadiusFactor", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_55_RadRadialMenu_InnerRadiusFactor;
                    xamlMember.Setter = set_55_RadRadialMenu_InnerRadiusFactor;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.OuterRadiusFactor":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "OuterRadiusFactor", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_56_RadRadialMenu_OuterRadiusFactor;
                    xamlMember.Setter = set_56_RadRadialMenu_OuterRadiusFactor;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.ContentMenuBackgroundStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ContentMenuBackgroundStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_57_RadRadialMenu_ContentMenuBackgroundStyle;
                    xamlMember.Setter = set_57_RadRadialMenu_ContentMenuBackgroundStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.NavigationMenuBackgroundStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "NavigationMenuBackgroundStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_58_RadRadialMenu_NavigationMenuBackgroundStyle;
                    xamlMember.Setter = set_58_RadRadialMenu_NavigationMenuBackgroundStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.CommandService":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "CommandService", "Telerik.UI.Xaml.Controls.Primitives.Menu.CommandService");
                    xamlMember.Getter = get_59_RadRadialMenu_CommandService;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.Commands":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Commands", "Telerik.UI.Xaml.Controls.Primitives.CommandCollection`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>");
                    xamlMember.Getter = get_60_RadRadialMenu_Commands;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>.Owner":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Owner", "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember.Getter = get_61_AttachableObject_Owner;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.TargetElement":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "TargetElement", "Windows.UI.Xaml.FrameworkElement");
                    xamlMember.Getter = get_62_RadRadialMenu_TargetElement;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.RadControl.CurrentVisualState":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadControl");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "CurrentVisualState", "String");
                    xamlMember.Getter = get_63_RadControl_CurrentVisualState;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.RadialMenuTriggerBehavior.AttachTriggers":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuTriggerBehavior");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "AttachTriggers", "Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_64_RadialMenuTriggerBehavior_AttachTriggers;
                    xamlMember.Setter = set_64_RadialMenuTriggerBehavior_AttachTriggers;
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Windows.UI.Xaml.FrameworkElement>.Owner":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Windows.UI.Xaml.FrameworkElement>");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Owner", "Windows.UI.Xaml.FrameworkElement");
                    xamlMember.Getter = get_65_AttachableObject_Owner;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.BusyIndicator.BusyIndicatorAnimationAdapter.Animation":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.BusyIndicator.BusyIndicatorAnimationAdapter");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Animation", "Windows.UI.Xaml.Media.Animation.Storyboard");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_66_BusyIndicatorAnimationAdapter_Animation;
                    xamlMember.Setter = set_66_BusyIndicatorAnimationAdapter_Animation;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.ListView.Primitives.ListViewGroupHeader.IsExpanded":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.ListView.Primitives.ListViewGroupHeader");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsExpanded", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_67_ListViewGroupHeader_IsExpanded;
                    xamlMember.Setter = set_67_ListViewGroupHeader_IsExpanded;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.ListView.Primitives.ListViewGroupHeader.IsFrozen":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.ListView.Primitives.ListViewGroupHeader");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsFrozen", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_68_ListViewGroupHeader_IsFrozen;
                    xamlMember.Setter = set_68_ListViewGroupHeader_IsFrozen;
                    break;
                case "Telerik.UI.Xaml.Controls.RadContentControl.CurrentVisualState":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadContentControl");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "CurrentVisualState", "String");
                    xamlMember.Getter = get_69_RadContentControl_CurrentVisualState;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.RadContentControl.IsLoaded":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadContentControl");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsLoaded", "Boolean");
                    xamlMember.Getter = get_70_RadContentControl_IsLoaded;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.RadContentControl.IsTemplateApplied":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadContentControl");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsTemplateApplied", "Boolean");
                    xamlMember.Getter = get_71_RadContentControl_IsTemplateApplied;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.RadContentControl.IsFocused":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadContentControl");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsFocused", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_72_RadContentControl_IsFocused;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.XamarinForms.DataControlsRenderer.UWP.UWPListView.EnableNativeFocus":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.XamarinForms.DataControlsRenderer.UWP.UWPListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "EnableNativeFocus", "Boolean");
                    xamlMember.Getter = get_73_UWPListView_EnableNativeFocus;
                    xamlMember.Setter = set_73_UWPListView_EnableNativeFocus;
                    break;
                case "Telerik.XamarinForms.DataControlsRenderer.UWP.UWPListView.ListView":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.XamarinForms.DataControlsRenderer.UWP.UWPListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ListView", "Telerik.XamarinForms.DataControls.RadListView");
                    xamlMember.Getter = get_74_UWPListView_ListView;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.XamarinForms.DataControlsRenderer.UWP.UWPListView.VerticalScrollBarVisibility":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.XamarinForms.DataControlsRenderer.UWP.UWPListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "VerticalScrollBarVisibility", "Windows.UI.Xaml.Controls.ScrollBarVisibility");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_75_UWPListView_VerticalScrollBarVisibility;
                    xamlMember.Setter = set_75_UWPListView_VerticalScrollBarVisibility;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.RealizedItemsBufferScale":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "RealizedItemsBufferScale", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_76_RadListView_RealizedItemsBufferScale;
                    xamlMember.Setter = set_76_RadListView_RealizedItemsBufferScale;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.EmptyContent":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "EmptyContent", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_77_RadListView_EmptyContent;
                    xamlMember.Setter = set_77_RadListView_EmptyContent;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.EmptyContentDisplayMode":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "EmptyContentDisplayMode", "Telerik.UI.Xaml.Controls.Data.EmptyContentDisplayMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_78_RadListView_EmptyContentDisplayMode;
                    xamlMember.Setter = set_78_RadListView_EmptyContentDisplayMode;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemTemplate":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_79_RadListView_ItemTemplate;
                    xamlMember.Setter = set_79_RadListView_ItemTemplate;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_80_RadListView_ItemStyle;
                    xamlMember.Setter = set_80_RadListView_ItemStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemStyleSelector":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemStyleSelector", "Windows.UI.Xaml.Controls.StyleSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_81_RadListView_ItemStyleSelector;
                    xamlMember.Setter = set_81_RadListView_ItemStyleSelector;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemTemplateSelector":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemTemplateSelector", "Windows.UI.Xaml.Controls.DataTemplateSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_82_RadListView_ItemTemplateSelector;
                    xamlMember.Setter = set_82_RadListView_ItemTemplateSelector;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.Orientation":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Orientation", "Windows.UI.Xaml.Controls.Orientation");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_83_RadListView_Orientation;
                    xamlMember.Setter = set_83_RadListView_Orientation;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ListHeader":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ListHeader", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_84_RadListView_ListHeader;
                    xamlMember.Setter = set_84_RadListView_ListHeader;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ListFooter":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ListFooter", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_85_RadListView_ListFooter;
                    xamlMember.Setter = set_85_RadListView_ListFooter;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.GroupHeaderTemplate":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "GroupHeaderTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_86_RadListView_GroupHeaderTemplate;
                    xamlMember.Setter = set_86_RadListView_GroupHeaderTemplate;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.GroupHeaderTemplateSelector":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "GroupHeaderTemplateSelector", "Windows.UI.Xaml.Controls.DataTemplateSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_87_RadListView_GroupHeaderTemplateSelector;
                    xamlMember.Setter = set_87_RadListView_GroupHeaderTemplateSelector;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.GroupHeaderStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "GroupHeaderStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_88_RadListView_GroupHeaderStyle;
                    xamlMember.Setter = set_88_RadListView_GroupHeaderStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.GroupHeaderStyleSelector":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "GroupHeaderStyleSelector", "Windows.UI.Xaml.Controls.StyleSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_89_RadListView_GroupHeaderStyleSelector;
                    xamlMember.Setter = set_89_RadListView_GroupHeaderStyleSelector;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.GroupHeaderDisplayMode":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "GroupHeaderDisplayMode", "Telerik.UI.Xaml.Controls.Data.ListViewGroupHeaderDisplayMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_90_RadListView_GroupHeaderDisplayMode;
                    xamlMember.Setter = set_90_RadListView_GroupHeaderDisplayMode;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.CommandService":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "CommandService", "Telerik.UI.Xaml.Controls.Data.ListView.Commands.CommandService");
                    xamlMember.Getter = get_91_RadListView_CommandService;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.IncrementalLoadingMode":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IncrementalLoadingMode", "Telerik.Core.Data.BatchLoadingMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_92_RadListView_IncrementalLoadingMode;
                    xamlMember.Setter = set_92_RadListView_IncrementalLoadingMode;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.IncrementalLoadingBufferItemsCount":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IncrementalLoadingBufferItemsCount", "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_93_RadListView_IncrementalLoadingBufferItemsCount;
                    xamlMember.Setter = set_93_RadListView_IncrementalLoadingBufferItemsCount;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.DisabledStateOpacity":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "DisabledStateOpacity", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_94_RadListView_DisabledStateOpacity;
                    xamlMember.Setter = set_94_RadListView_DisabledStateOpacity;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.IsBusyIndicatorEnabled":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsBusyIndicatorEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_95_RadListView_IsBusyIndicatorEnabled;
                    xamlMember.Setter = set_95_RadListView_IsBusyIndicatorEnabled;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemsSource":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemsSource", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_96_RadListView_ItemsSource;
                    xamlMember.Setter = set_96_RadListView_ItemsSource;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.LayoutDefinition":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "LayoutDefinition", "Telerik.UI.Xaml.Controls.Data.ListView.LayoutDefinitionBase");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_97_RadListView_LayoutDefinition;
                    xamlMember.Setter = set_97_RadListView_LayoutDefinition;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.SortDescriptors":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SortDescriptors", "Telerik.Data.Core.SortDescriptorCollection");
                    xamlMember.Getter = get_98_RadListView_SortDescriptors;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.Data.Core.SortDescriptorBase.Comparer":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.Data.Core.SortDescriptorBase");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Comparer", "System.Collections.IComparer");
                    xamlMember.Getter = get_99_SortDescriptorBase_Comparer;
                    xamlMember.Setter = set_99_SortDescriptorBase_Comparer;
                    break;
                case "Telerik.Data.Core.OrderedDescriptor.SortOrder":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.Data.Core.OrderedDescriptor");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SortOrder", "Telerik.Data.Core.SortOrder");
                    xamlMember.Getter = get_100_OrderedDescriptor_SortOrder;
                    xamlMember.Setter = set_100_OrderedDescriptor_SortOrder;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.GroupDescriptors":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "GroupDescriptors", "Telerik.Data.Core.GroupDescriptorCollection");
                    xamlMember.Getter = get_101_RadListView_GroupDescriptors;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.Data.Core.GroupDescriptorBase.DisplayContent":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.Data.Core.GroupDescriptorBase");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "DisplayContent", "Object");
                    xamlMember.Getter = get_102_GroupDescriptorBase_DisplayContent;
                    xamlMember.Setter = set_102_GroupDescriptorBase_DisplayContent;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.FilterDescriptors":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FilterDescriptors", "Telerik.Data.Core.FilterDescriptorCollection");
                    xamlMember.Getter = get_103_RadListView_FilterDescriptors;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.AggregateDescriptors":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "AggregateDescriptors", "Telerik.Data.Core.AggregateDescriptorCollection");
                    xamlMember.Getter = get_104_RadListView_AggregateDescriptors;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.Commands":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Commands", "Telerik.UI.Xaml.Controls.Primitives.CommandCollection`1<Telerik.UI.Xaml.Controls.Data.RadListView>");
                    xamlMember.Getter = get_105_RadListView_Commands;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Data.RadListView>.Owner":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Data.RadListView>");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Owner", "Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember.Getter = get_106_AttachableObject_Owner;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ScrollOffset":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ScrollOffset", "Double");
                    xamlMember.Getter = get_107_RadListView_ScrollOffset;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.CurrentItem":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "CurrentItem", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_108_RadListView_CurrentItem;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.EnsureCurrentItemIntoView":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "EnsureCurrentItemIntoView", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_109_RadListView_EnsureCurrentItemIntoView;
                    xamlMember.Setter = set_109_RadListView_EnsureCurrentItemIntoView;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.IsSynchronizedWithCurrentItem":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsSynchronizedWithCurrentItem", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_110_RadListView_IsSynchronizedWithCurrentItem;
                    xamlMember.Setter = set_110_RadListView_IsSynchronizedWithCurrentItem;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemRemovedAnimation":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemRemovedAnimation", "Telerik.Core.RadAnimation");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_111_RadListView_ItemRemovedAnimation;
                    xamlMember.Setter = set_111_RadListView_ItemRemovedAnimation;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemAddedAnimation":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemAddedAnimation", "Telerik.Core.RadAnimation");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_112_RadListView_ItemAddedAnimation;
                    xamlMember.Setter = set_112_RadListView_ItemAddedAnimation;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemAnimationMode":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemAnimationMode", "Telerik.UI.Xaml.Controls.Data.ItemAnimationMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_113_RadListView_ItemAnimationMode;
                    xamlMember.Setter = set_113_RadListView_ItemAnimationMode;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemCheckBoxPosition":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemCheckBoxPosition", "Telerik.UI.Xaml.Controls.Data.ListView.CheckBoxPosition");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_114_RadListView_ItemCheckBoxPosition;
                    xamlMember.Setter = set_114_RadListView_ItemCheckBoxPosition;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemCheckBoxStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemCheckBoxStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_115_RadListView_ItemCheckBoxStyle;
                    xamlMember.Setter = set_115_RadListView_ItemCheckBoxStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.IsCheckModeActive":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsCheckModeActive", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_116_RadListView_IsCheckModeActive;
                    xamlMember.Setter = set_116_RadListView_IsCheckModeActive;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemSwipeDirection":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemSwipeDirection", "Telerik.UI.Xaml.Controls.Data.ListViewItemSwipeDirection");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_117_RadListView_ItemSwipeDirection;
                    xamlMember.Setter = set_117_RadListView_ItemSwipeDirection;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.IsPullToRefreshEnabled":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsPullToRefreshEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_118_RadListView_IsPullToRefreshEnabled;
                    xamlMember.Setter = set_118_RadListView_IsPullToRefreshEnabled;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.PullToRefreshScrollMode":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "PullToRefreshScrollMode", "Telerik.UI.Xaml.Controls.Data.ListView.PullToRefreshScrollMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_119_RadListView_PullToRefreshScrollMode;
                    xamlMember.Setter = set_119_RadListView_PullToRefreshScrollMode;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.IsPullToRefreshActive":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsPullToRefreshActive", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_120_RadListView_IsPullToRefreshActive;
                    xamlMember.Setter = set_120_RadListView_IsPullToRefreshActive;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.IsItemReorderEnabled":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsItemReorderEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_121_RadListView_IsItemReorderEnabled;
                    xamlMember.Setter = set_121_RadListView_IsItemReorderEnabled;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ReorderMode":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ReorderMode", "Telerik.UI.Xaml.Controls.Data.ListViewReorderMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_122_RadListView_ReorderMode;
                    xamlMember.Setter = set_122_RadListView_ReorderMode;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.SelectedItems":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SelectedItems", "System.Collections.ObjectModel.ObservableCollection`1<Object>");
                    xamlMember.Getter = get_123_RadListView_SelectedItems;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.SelectedItem":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SelectedItem", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_124_RadListView_SelectedItem;
                    xamlMember.Setter = set_124_RadListView_SelectedItem;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.SelectionMode":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SelectionMode", "Telerik.UI.Xaml.Controls.Data.ListView.DataControlsSelectionMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_125_RadListView_SelectionMode;
                    xamlMember.Setter = set_125_RadListView_SelectionMode;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemSwipeThreshold":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemSwipeThreshold", "Double");
                    xamlMember.Getter = get_126_RadListView_ItemSwipeThreshold;
                    xamlMember.Setter = set_126_RadListView_ItemSwipeThreshold;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.ItemSwipeOffset":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemSwipeOffset", "Windows.UI.Xaml.Thickness");
                    xamlMember.Getter = get_127_RadListView_ItemSwipeOffset;
                    xamlMember.Setter = set_127_RadListView_ItemSwipeOffset;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.IsActionOnSwipeEnabled":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsActionOnSwipeEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_128_RadListView_IsActionOnSwipeEnabled;
                    xamlMember.Setter = set_128_RadListView_IsActionOnSwipeEnabled;
                    break;
                case "Telerik.UI.Xaml.Controls.Data.RadListView.SwipeActionContent":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SwipeActionContent", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_129_RadListView_SwipeActionContent;
                    xamlMember.Setter = set_129_RadListView_SwipeActionContent;
                    break;
                case "Telerik.XamarinForms.InputRenderer.UWP.ExtendedRadAutoCompleteBox.AutoComplete":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.XamarinForms.InputRenderer.UWP.ExtendedRadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "AutoComplete", "Telerik.XamarinForms.Input.RadAutoComplete");
                    xamlMember.Getter = get_130_ExtendedRadAutoCompleteBox_AutoComplete;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.Text":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Text", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_131_RadAutoCompleteBox_Text;
                    xamlMember.Setter = set_131_RadAutoCompleteBox_Text;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.FilterMode":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FilterMode", "Telerik.UI.Xaml.Controls.Input.AutoCompleteBoxFilterMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_132_RadAutoCompleteBox_FilterMode;
                    xamlMember.Setter = set_132_RadAutoCompleteBox_FilterMode;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.FilterComparisonMode":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FilterComparisonMode", "System.StringComparison");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_133_RadAutoCompleteBox_FilterComparisonMode;
                    xamlMember.Setter = set_133_RadAutoCompleteBox_FilterComparisonMode;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.FilterMemberPath":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FilterMemberPath", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_134_RadAutoCompleteBox_FilterMemberPath;
                    xamlMember.Setter = set_134_RadAutoCompleteBox_FilterMemberPath;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.DisplayMemberPath":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "DisplayMemberPath", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_135_RadAutoCompleteBox_DisplayMemberPath;
                    xamlMember.Setter = set_135_RadAutoCompleteBox_DisplayMemberPath;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.FilterStartThreshold":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FilterStartThreshold", "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_136_RadAutoCompleteBox_FilterStartThreshold;
                    xamlMember.Setter = set_136_RadAutoCompleteBox_FilterStartThreshold;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.FilterDelay":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FilterDelay", "TimeSpan");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_137_RadAutoCompleteBox_FilterDelay;
                    xamlMember.Setter = set_137_RadAutoCompleteBox_FilterDelay;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.FilterMemberProvider":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FilterMemberProvider", "System.Func`2<Object, String>");
                    xamlMember.Getter = get_138_RadAutoCompleteBox_FilterMemberProvider;
                    xamlMember.Setter = set_138_RadAutoCompleteBox_FilterMemberProvider;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.FilteredItems":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FilteredItems", "System.Collections.IEnumerable");
                    xamlMember.Getter = get_139_RadAutoCompleteBox_FilteredItems;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.ItemsSource":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemsSource", "System.Collections.IEnumerable");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_140_RadAutoCompleteBox_ItemsSource;
                    xamlMember.Setter = set_140_RadAutoCompleteBox_ItemsSource;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.ItemTemplate":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_141_RadAutoCompleteBox_ItemTemplate;
                    xamlMember.Setter = set_141_RadAutoCompleteBox_ItemTemplate;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.ItemTemplateSelector":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ItemTemplateSelector", "Windows.UI.Xaml.Controls.DataTemplateSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_142_RadAutoCompleteBox_ItemTemplateSelector;
                    xamlMember.Setter = set_142_RadAutoCompleteBox_ItemTemplateSelector;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.AutosuggestFirstItem":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "AutosuggestFirstItem", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_143_RadAutoCompleteBox_AutosuggestFirstItem;
                    xamlMember.Setter = set_143_RadAutoCompleteBox_AutosuggestFirstItem;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.DropDownPlacement":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "DropDownPlacement", "Telerik.UI.Xaml.Controls.Input.AutoCompleteBoxPlacementMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_144_RadAutoCompleteBox_DropDownPlacement;
                    xamlMember.Setter = set_144_RadAutoCompleteBox_DropDownPlacement;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.DropDownMaxHeight":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "DropDownMaxHeight", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_145_RadAutoCompleteBox_DropDownMaxHeight;
                    xamlMember.Setter = set_145_RadAutoCompleteBox_DropDownMaxHeight;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.IsDropDownOpen":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsDropDownOpen", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_146_RadAutoCompleteBox_IsDropDownOpen;
                    xamlMember.Setter = set_146_RadAutoCompleteBox_IsDropDownOpen;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.Watermark":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Watermark", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_147_RadAutoCompleteBox_Watermark;
                    xamlMember.Setter = set_147_RadAutoCompleteBox_Watermark;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.WatermarkTemplate":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "WatermarkTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_148_RadAutoCompleteBox_WatermarkTemplate;
                    xamlMember.Setter = set_148_RadAutoCompleteBox_WatermarkTemplate;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.SelectedItem":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SelectedItem", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_149_RadAutoCompleteBox_SelectedItem;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.NoResultsContent":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "NoResultsContent", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_150_RadAutoCompleteBox_NoResultsContent;
                    xamlMember.Setter = set_150_RadAutoCompleteBox_NoResultsContent;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.IsNoResultsContentEnabled":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsNoResultsContentEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_151_RadAutoCompleteBox_IsNoResultsContentEnabled;
                    xamlMember.Setter = set_151_RadAutoCompleteBox_IsNoResultsContentEnabled;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.NoResultsContentTemplate":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "NoResultsContentTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_152_RadAutoCompleteBox_NoResultsContentTemplate;
                    xamlMember.Setter = set_152_RadAutoCompleteBox_NoResultsContentTemplate;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.IsClearButtonVisible":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsClearButtonVisible", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_153_RadAutoCompleteBox_IsClearButtonVisible;
                    xamlMember.Setter = set_153_RadAutoCompleteBox_IsClearButtonVisible;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.SelectAllOnKeyboardFocus":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SelectAllOnKeyboardFocus", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_154_RadAutoCompleteBox_SelectAllOnKeyboardFocus;
                    xamlMember.Setter = set_154_RadAutoCompleteBox_SelectAllOnKeyboardFocus;
                    break;
                case "Telerik.UI.Xaml.Controls.RadHeaderedControl.Header":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadHeaderedControl");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Header", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_155_RadHeaderedControl_Header;
                    xamlMember.Setter = set_155_RadHeaderedControl_Header;
                    break;
                case "Telerik.UI.Xaml.Controls.RadHeaderedControl.HeaderTemplate":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadHeaderedControl");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "HeaderTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_156_RadHeaderedControl_HeaderTemplate;
                    xamlMember.Setter = set_156_RadHeaderedControl_HeaderTemplate;
                    break;
                case "Telerik.UI.Xaml.Controls.RadHeaderedControl.HeaderStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadHeaderedControl");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "HeaderStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_157_RadHeaderedControl_HeaderStyle;
                    xamlMember.Setter = set_157_RadHeaderedControl_HeaderStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.TextMatchHighlightStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "TextMatchHighlightStyle", "Telerik.UI.Xaml.Controls.Input.HighlightStyle");
                    xamlMember.SetTargetTypeName("Windows.UI.Xaml.DependencyObject");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.SetIsAttachable();
                    xamlMember.Getter = get_158_RadAutoCompleteBox_TextMatchHighlightStyle;
                    xamlMember.Setter = set_158_RadAutoCompleteBox_TextMatchHighlightStyle;
                    break;
                case "Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox.IsTextMatchHighlightEnabled":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsTextMatchHighlightEnabled", "Boolean");
                    xamlMember.SetTargetTypeName("Windows.UI.Xaml.DependencyObject");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.SetIsAttachable();
                    xamlMember.Getter = get_159_RadAutoCompleteBox_IsTextMatchHighlightEnabled;
                    xamlMember.Setter = set_159_RadAutoCompleteBox_IsTextMatchHighlightEnabled;
                    break;
                case "Telerik.XamarinForms.InputRenderer.UWP.ExtendedSuggestionItem.HighlightFontSize":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.XamarinForms.InputRenderer.UWP.ExtendedSuggestionItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "HighlightFontSize", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_160_ExtendedSuggestionItem_HighlightFontSize;
                    xamlMember.Setter = set_160_ExtendedSuggestionItem_HighlightFontSize;
                    break;
                case "Telerik.XamarinForms.InputRenderer.UWP.ExtendedSuggestionItem.HighlightForeground":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.XamarinForms.InputRenderer.UWP.ExtendedSuggestionItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "HighlightForeground", "Windows.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_161_ExtendedSuggestionItem_HighlightForeground;
                    xamlMember.Setter = set_161_ExtendedSuggestionItem_HighlightForeground;
                    break;
                case "Telerik.XamarinForms.InputRenderer.UWP.ExtendedSuggestionItem.ImageSource":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.XamarinForms.InputRenderer.UWP.ExtendedSuggestionItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ImageSource", "Xamarin.Forms.ImageSource");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_162_ExtendedSuggestionItem_ImageSource;
                    xamlMember.Setter = set_162_ExtendedSuggestionItem_ImageSource;
                    break;
                case "Telerik.XamarinForms.InputRenderer.UWP.ExtendedSuggestionItem.IsTextMatchHighlightEnabled":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.XamarinForms.InputRenderer.UWP.ExtendedSuggestionItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsTextMatchHighlightEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_163_ExtendedSuggestionItem_IsTextMatchHighlightEnabled;
                    xamlMember.Setter = set_163_ExtendedSuggestionItem_IsTextMatchHighlightEnabled;
                    break;
                case "Telerik.XamarinForms.InputRenderer.UWP.ExtendedSuggestionItem.Text":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.XamarinForms.InputRenderer.UWP.ExtendedSuggestionItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Text", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_164_ExtendedSuggestionItem_Text;
                    xamlMember.Setter = set_164_ExtendedSuggestionItem_Text;
                    break;
                case "Telerik.XamarinForms.InputRenderer.UWP.ExtendedSuggestionItem.SuggestionItemTemplate":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Telerik.XamarinForms.InputRenderer.UWP.ExtendedSuggestionItem");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SuggestionItemTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_165_ExtendedSuggestionItem_SuggestionItemTemplate;
                    xamlMember.Setter = set_165_ExtendedSuggestionItem_SuggestionItemTemplate;
                    break;
                case "Xamarin.Forms.Platform.UWP.ShellRenderer.FlyoutBackgroundColor":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Xamarin.Forms.Platform.UWP.ShellRenderer");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "FlyoutBackgroundColor", "Windows.UI.Xaml.Media.Brush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_166_ShellRenderer_FlyoutBackgroundColor;
                    xamlMember.Setter = set_166_ShellRenderer_FlyoutBackgroundColor;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.IsTitleBarAutoPaddingEnabled":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsTitleBarAutoPaddingEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_167_NavigationView_IsTitleBarAutoPaddingEnabled;
                    xamlMember.Setter = set_167_NavigationView_IsTitleBarAutoPaddingEnabled;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.IsSettingsVisible":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsSettingsVisible", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_168_NavigationView_IsSettingsVisible;
                    xamlMember.Setter = set_168_NavigationView_IsSettingsVisible;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.IsPaneVisible":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsPaneVisible", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_169_NavigationView_IsPaneVisible;
                    xamlMember.Setter = set_169_NavigationView_IsPaneVisible;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.IsPaneToggleButtonVisible":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsPaneToggleButtonVisible", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_170_NavigationView_IsPaneToggleButtonVisible;
                    xamlMember.Setter = set_170_NavigationView_IsPaneToggleButtonVisible;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.IsPaneOpen":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsPaneOpen", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_171_NavigationView_IsPaneOpen;
                    xamlMember.Setter = set_171_NavigationView_IsPaneOpen;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.IsBackEnabled":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsBackEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_172_NavigationView_IsBackEnabled;
                    xamlMember.Setter = set_172_NavigationView_IsBackEnabled;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.IsBackButtonVisible":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "IsBackButtonVisible", "Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_173_NavigationView_IsBackButtonVisible;
                    xamlMember.Setter = set_173_NavigationView_IsBackButtonVisible;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.HeaderTemplate":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "HeaderTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_174_NavigationView_HeaderTemplate;
                    xamlMember.Setter = set_174_NavigationView_HeaderTemplate;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.Header":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "Header", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_175_NavigationView_Header;
                    xamlMember.Setter = set_175_NavigationView_Header;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.ExpandedModeThresholdWidth":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ExpandedModeThresholdWidth", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_176_NavigationView_ExpandedModeThresholdWidth;
                    xamlMember.Setter = set_176_NavigationView_ExpandedModeThresholdWidth;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemContainerStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "MenuItemContainerStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_177_NavigationView_MenuItemContainerStyle;
                    xamlMember.Setter = set_177_NavigationView_MenuItemContainerStyle;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.ContentOverlay":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ContentOverlay", "Windows.UI.Xaml.UIElement");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_178_NavigationView_ContentOverlay;
                    xamlMember.Setter = set_178_NavigationView_ContentOverlay;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.CompactPaneLength":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "CompactPaneLength", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_179_NavigationView_CompactPaneLength;
                    xamlMember.Setter = set_179_NavigationView_CompactPaneLength;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.CompactModeThresholdWidth":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "CompactModeThresholdWidth", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_180_NavigationView_CompactModeThresholdWidth;
                    xamlMember.Setter = set_180_NavigationView_CompactModeThresholdWidth;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.AutoSuggestBox":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "AutoSuggestBox", "Windows.UI.Xaml.Controls.AutoSuggestBox");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_181_NavigationView_AutoSuggestBox;
                    xamlMember.Setter = set_181_NavigationView_AutoSuggestBox;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemContainerStyleSelector":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "MenuItemContainerStyleSelector", "Windows.UI.Xaml.Controls.StyleSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_182_NavigationView_MenuItemContainerStyleSelector;
                    xamlMember.Setter = set_182_NavigationView_MenuItemContainerStyleSelector;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.AlwaysShowHeader":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "AlwaysShowHeader", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_183_NavigationView_AlwaysShowHeader;
                    xamlMember.Setter = set_183_NavigationView_AlwaysShowHeader;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.ShoulderNavigationEnabled":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "ShoulderNavigationEnabled", "Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_184_NavigationView_ShoulderNavigationEnabled;
                    xamlMember.Setter = set_184_NavigationView_ShoulderNavigationEnabled;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.SelectionFollowsFocus":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SelectionFollowsFocus", "Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_185_NavigationView_SelectionFollowsFocus;
                    xamlMember.Setter = set_185_NavigationView_SelectionFollowsFocus;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.SelectedItem":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SelectedItem", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_186_NavigationView_SelectedItem;
                    xamlMember.Setter = set_186_NavigationView_SelectedItem;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.PaneToggleButtonStyle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "PaneToggleButtonStyle", "Windows.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_187_NavigationView_PaneToggleButtonStyle;
                    xamlMember.Setter = set_187_NavigationView_PaneToggleButtonStyle;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.PaneTitle":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "PaneTitle", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_188_NavigationView_PaneTitle;
                    xamlMember.Setter = set_188_NavigationView_PaneTitle;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.PaneHeader":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "PaneHeader", "Windows.UI.Xaml.UIElement");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_189_NavigationView_PaneHeader;
                    xamlMember.Setter = set_189_NavigationView_PaneHeader;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.PaneFooter":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "PaneFooter", "Windows.UI.Xaml.UIElement");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_190_NavigationView_PaneFooter;
                    xamlMember.Setter = set_190_NavigationView_PaneFooter;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.PaneDisplayMode":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "PaneDisplayMode", "Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_191_NavigationView_PaneDisplayMode;
                    xamlMember.Setter = set_191_NavigationView_PaneDisplayMode;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.PaneCustomContent":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "PaneCustomContent", "Windows.UI.Xaml.UIElement");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_192_NavigationView_PaneCustomContent;
                    xamlMember.Setter = set_192_NavigationView_PaneCustomContent;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.OverflowLabelMode":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "OverflowLabelMode", "Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_193_NavigationView_OverflowLabelMode;
                    xamlMember.Setter = set_193_NavigationView_OverflowLabelMode;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.OpenPaneLength":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "OpenPaneLength", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_194_NavigationView_OpenPaneLength;
                    xamlMember.Setter = set_194_NavigationView_OpenPaneLength;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemsSource":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "MenuItemsSource", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_195_NavigationView_MenuItemsSource;
                    xamlMember.Setter = set_195_NavigationView_MenuItemsSource;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemTemplateSelector":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "MenuItemTemplateSelector", "Windows.UI.Xaml.Controls.DataTemplateSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_196_NavigationView_MenuItemTemplateSelector;
                    xamlMember.Setter = set_196_NavigationView_MenuItemTemplateSelector;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItemTemplate":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "MenuItemTemplate", "Windows.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_197_NavigationView_MenuItemTemplate;
                    xamlMember.Setter = set_197_NavigationView_MenuItemTemplate;
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.DisplayMode":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "DisplayMode", "Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_198_NavigationView_DisplayMode;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.MenuItems":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "MenuItems", "System.Collections.Generic.IList`1<Object>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_199_NavigationView_MenuItems;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.SettingsItem":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "SettingsItem", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_200_NavigationView_SettingsItem;
                    xamlMember.SetIsReadOnly();
                    break;
                case "Microsoft.UI.Xaml.Controls.NavigationView.TemplateSettings":
                    _ = (global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_201_NavigationView_TemplateSettings;
                    xamlMember.SetIsReadOnly();
                    break;
            }
            return xamlMember;
        }

    }
}

#pragma warning restore 1591
