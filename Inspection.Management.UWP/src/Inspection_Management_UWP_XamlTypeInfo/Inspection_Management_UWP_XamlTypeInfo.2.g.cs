#pragma warning disable 1591

namespace Inspection.Management.UWP.Inspection_Management_UWP_XamlTypeInfo
{
    partial class XamlTypeInfoProvider
    {
        private global::Windows.UI.Xaml.Markup.IXamlType CreateXamlType(int typeIndex)
        {
            global::Windows.UI.Xaml.Markup.IXamlType xamlType = null;
            string typeName = _typeNameTable[typeIndex];
            global::System.Type type = _typeTable[typeIndex];
            
            switch (typeIndex)
            {
                case 0: // Xamarin.Forms.Platform.UWP.WindowsPage
                    {
                        var userType0 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Xamarin.Forms.Platform.UWP.WindowsBasePage"));
                        userType0.Activator = Activate_0_WindowsPage;
                        xamlType = userType0;
                    }
                    break;
                case 1: // Xamarin.Forms.Platform.UWP.WindowsBasePage
                    {
                        var userType1 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.Page"));
                        xamlType = userType1;
                    }
                    break;
                case 2: // Grid
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 3: // ResourceDictionary
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 4: // Inspection.Management.UWP.MainPage
                    {
                        var userType4 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Xamarin.Forms.Platform.UWP.WindowsPage"));
                        userType4.Activator = Activate_4_MainPage;
                        userType4.SetIsLocalType();
                        xamlType = userType4;
                    }
                    break;
                case 5: // Windows.UI.Xaml.Controls.TreeViewNode
                    {
                        var userType5 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userType5.Activator = Activate_5_TreeViewNode;
                        userType5.AddMemberName("IsExpanded");
                        userType5.AddMemberName("HasUnrealizedChildren");
                        userType5.AddMemberName("Content");
                        userType5.AddMemberName("Children");
                        userType5.AddMemberName("Depth");
                        userType5.AddMemberName("HasChildren");
                        userType5.AddMemberName("Parent");
                        userType5.SetIsBindable();
                        xamlType = userType5;
                    }
                    break;
                case 6: // ControlTemplate
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 7: // Windows.Foundation.Collections.IObservableVector`1<Windows.UI.Xaml.Controls.TreeViewItemTemplateSettings>
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 8: // Windows.UI.Xaml.Controls.TreeViewItemTemplateSettings
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 9: // System.Collections.Generic.IList`1<Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition>
                    {
                        var userType9 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, 
                            null);
                        userType9.CollectionAdd = VectorAdd_9_IList;
                        userType9.SetIsReturnTypeStub();
                        xamlType = userType9;
                    }
                    break;
                case 10: // Windows.UI.Xaml.DataTemplate
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 11: // Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelDefinition
                    {
                        var userType11 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userType11.Activator = Activate_11_ChartAnnotationLabelDefinition;
                        userType11.AddMemberName("Format");
                        userType11.AddMemberName("Template");
                        userType11.AddMemberName("DefaultVisualStyle");
                        userType11.AddMemberName("Location");
                        userType11.AddMemberName("HorizontalAlignment");
                        userType11.AddMemberName("VerticalAlignment");
                        userType11.AddMemberName("HorizontalOffset");
                        userType11.AddMemberName("VerticalOffset");
                        userType11.SetIsBindable();
                        xamlType = userType11;
                    }
                    break;
                case 12: // string
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 13: // Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelFormatTemplate
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 14: // Windows.UI.Xaml.Style
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 15: // Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation
                    {
                        var userType15 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType15.AddEnumValue("Left", (global::Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation)0);
                        userType15.AddEnumValue("Top", (global::Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation)1);
                        userType15.AddEnumValue("Right", (global::Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation)2);
                        userType15.AddEnumValue("Bottom", (global::Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation)3);
                        userType15.AddEnumValue("Inside", (global::Telerik.UI.Xaml.Controls.Chart.ChartAnnotationLabelLocation)4);
                        xamlType = userType15;
                    }
                    break;
                case 16:
                    {
                        var userType16 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                        xamlType = userType16;
                    }
                    break;
                case 17:
                    {
                        var userType17 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        xamlType = userType17;
                    }
                    break;
                case 18: // double
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 19: // object
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 20: // Windows.UI.Xaml.Media.Brush
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 21: // Telerik.UI.Xaml.Controls.Chart.ChartPalette
                    {
                        var userType21 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userType21.Activator = Activate_21_ChartPalette;
                        userType21.AddMemberName("Name");
                        userType21.AddMemberName("FillEntries");
                        userType21.AddMemberName("SpecialFillEntries");
                        userType21.AddMemberName("StrokeEntries");
                        userType21.AddMemberName("SpecialStrokeEntries");
                        userType21.SetIsBindable();
                        xamlType = userType21;
                    }
                    break;
                case 22: // Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection
                    {
                        var userType22 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        userType22.Activator = Activate_22_PaletteEntryCollection;
                        userType22.SetContentPropertyName("Telerik.UI.Xaml.Controls.Chart.PaletteEntryCollection.Brushes");
                        userType22.AddMemberName("Brushes");
                        xamlType = userType22;
                    }
                    break;
                case 23: // System.Collections.Generic.List`1<Windows.UI.Xaml.Media.Brush>
                    {
                        var userType23 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        userType23.CollectionAdd = VectorAdd_23_List;
                        userType23.SetIsReturnTypeStub();
                        xamlType = userType23;
                    }
                    break;
                case 24: // Windows.UI.Xaml.Style[]
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 25: // Telerik.UI.Xaml.Controls.Data.HexView.AngledHexLayoutDefinition
                    {
                        var userType25 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase"));
                        userType25.Activator = Activate_25_AngledHexLayoutDefinition;
                        userType25.SetIsBindable();
                        xamlType = userType25;
                    }
                    break;
                case 26: // Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase
                    {
                        var userType26 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userType26.AddMemberName("Orientation");
                        userType26.AddMemberName("ItemLength");
                        userType26.AddMemberName("ItemsSpacing");
                        userType26.AddMemberName("ViewPortExtension");
                        xamlType = userType26;
                    }
                    break;
                case 27: // bool
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 28: // Telerik.UI.Xaml.Controls.Data.HexView.FlatLooseHexLayoutDefinition
                    {
                        var userType28 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase"));
                        userType28.Activator = Activate_28_FlatLooseHexLayoutDefinition;
                        userType28.SetIsBindable();
                        xamlType = userType28;
                    }
                    break;
                case 29: // Telerik.UI.Xaml.Controls.Data.HexView.FlatTightHexLayoutDefinition
                    {
                        var userType29 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.HexView.HexLayoutDefinitionBase"));
                        userType29.Activator = Activate_29_FlatTightHexLayoutDefinition;
                        userType29.SetIsBindable();
                        xamlType = userType29;
                    }
                    break;
                case 30: // Telerik.UI.Xaml.Controls.Input.HighlightStyle
                    {
                        var userType30 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userType30.Activator = Activate_30_HighlightStyle;
                        userType30.AddMemberName("FontFamily");
                        userType30.AddMemberName("FontWeight");
                        userType30.AddMemberName("FontStyle");
                        userType30.AddMemberName("Foreground");
                        userType30.AddMemberName("FontSize");
                        userType30.SetIsBindable();
                        xamlType = userType30;
                    }
                    break;
                case 31: // Windows.UI.Text.FontFamily
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 32: // Telerik.UI.Xaml.Controls.Input.FontWeightName
                    {
                        var userType32 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType32.AddEnumValue("Black", (global::Telerik.UI.Xaml.Controls.Input.FontWeightName)0);
                        userType32.AddEnumValue("Bold", (global::Telerik.UI.Xaml.Controls.Input.FontWeightName)1);
                        userType32.AddEnumValue("ExtraBlack", (global::Telerik.UI.Xaml.Controls.Input.FontWeightName)2);
                        userType32.AddEnumValue("ExtraBold", (global::Telerik.UI.Xaml.Controls.Input.FontWeightName)3);
                        userType32.AddEnumValue("ExtraLight", (global::Telerik.UI.Xaml.Controls.Input.FontWeightName)4);
                        userType32.AddEnumValue("Light", (global::Telerik.UI.Xaml.Controls.Input.FontWeightName)5);
                        userType32.AddEnumValue("Medium", (global::Telerik.UI.Xaml.Controls.Input.FontWeightName)6);
                        userType32.AddEnumValue("Normal", (global::Telerik.UI.Xaml.Controls.Input.FontWeightName)7);
                        userType32.AddEnumValue("SemiBold", (global::Telerik.UI.Xaml.Controls.Input.FontWeightName)8);
                        userType32.AddEnumValue("SemiLight", (global::Telerik.UI.Xaml.Controls.Input.FontWeightName)9);
                        userType32.AddEnumValue("Thin", (global::Telerik.UI.Xaml.Controls.Input.FontWeightName)10);
                        xamlType = userType32;
                    }
                    break;
                case 33: // Windows.UI.Text.FontStyle
                    {
                        var userType33 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType33.AddEnumValue("Normal", (global::Windows.UI.Text.FontStyle)0);
                        userType33.AddEnumValue("Oblique", (global::Windows.UI.Text.FontStyle)1);
                        userType33.AddEnumValue("Italic", (global::Windows.UI.Text.FontStyle)2);
                        xamlType = userType33;
                    }
                    break;
                case 34: // Telerik.UI.Xaml.Controls.Input.CalendarCellStyle
                    {
                        var userType34 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userType34.Activator = Activate_34_CalendarCellStyle;
                        userType34.AddMemberName("ContentStyle");
                        userType34.AddMemberName("DecorationStyle");
                        userType34.SetIsBindable();
                        xamlType = userType34;
                    }
                    break;
                case 35: // Telerik.UI.Xaml.Controls.Input.CalendarTimeRulerItemStyleSelector
                    {
                        var userType35 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.StyleSelector"));
                        userType35.Activator = Activate_35_CalendarTimeRulerItemStyleSelector;
                        userType35.AddMemberName("VerticalLineStyle");
                        userType35.AddMemberName("HorizontalLineStyle");
                        userType35.AddMemberName("TimeLabelStyle");
                        userType35.SetIsBindable();
                        xamlType = userType35;
                    }
                    break;
                case 36: // Windows.UI.Xaml.Style[][]
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 37: // Telerik.UI.Xaml.Controls.Input.SpecialSlotStyleSelector
                    {
                        var userType37 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.StyleSelector"));
                        userType37.Activator = Activate_37_SpecialSlotStyleSelector;
                        userType37.AddMemberName("DefaultStyle");
                        userType37.AddMemberName("ReadOnlyStyle");
                        userType37.SetIsBindable();
                        xamlType = userType37;
                    }
                    break;
                case 38: // Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu
                    {
                        var userType38 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadControl"));
                        userType38.Activator = Activate_38_RadRadialMenu;
                        userType38.SetContentPropertyName("Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu.Items");
                        userType38.AddMemberName("Items");
                        userType38.AddMemberName("ShowToolTip");
                        userType38.AddMemberName("IsOpen");
                        userType38.AddMemberName("StartAngle");
                        userType38.AddMemberName("InnerNavigationRadiusFactor");
                        userType38.AddMemberName("InnerRadiusFactor");
                        userType38.AddMemberName("OuterRadiusFactor");
                        userType38.AddMemberName("ContentMenuBackgroundStyle");
                        userType38.AddMemberName("NavigationMenuBackgroundStyle");
                        userType38.AddMemberName("CommandService");
                        userType38.AddMemberName("Commands");
                        userType38.AddMemberName("TargetElement");
                        userType38.SetIsBindable();
                        xamlType = userType38;
                    }
                    break;
                case 39: // Telerik.UI.Xaml.Controls.RadControl
                    {
                        var userType39 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.Control"));
                        userType39.AddMemberName("CurrentVisualState");
                        xamlType = userType39;
                    }
                    break;
                case 40: // bool?
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 41: // System.Collections.ObjectModel.ObservableCollection`1<Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem>
                    {
                        var userType41 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem>"));
                        userType41.CollectionAdd = VectorAdd_41_ObservableCollection;
                        userType41.SetIsReturnTypeStub();
                        xamlType = userType41;
                    }
                    break;
                case 42: // System.Collections.ObjectModel.Collection`1<Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem>
                    {
                        var userType42 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        userType42.Activator = Activate_42_Collection;
                        userType42.CollectionAdd = VectorAdd_42_Collection;
                        xamlType = userType42;
                    }
                    break;
                case 43: // Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem
                    {
                        var userType43 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadDependencyObject"));
                        userType43.Activator = Activate_43_RadialMenuItem;
                        userType43.SetContentPropertyName("Telerik.UI.Xaml.Controls.Primitives.RadialMenuItem.ChildItems");
                        userType43.AddMemberName("ChildItems");
                        userType43.AddMemberName("ToolTipContent");
                        userType43.AddMemberName("CommandParameter");
                        userType43.AddMemberName("IsEnabled");
                        userType43.AddMemberName("Command");
                        userType43.AddMemberName("ParentItem");
                        userType43.AddMemberName("IsSelected");
                        userType43.AddMemberName("GroupName");
                        userType43.AddMemberName("Selectable");
                        userType43.AddMemberName("Deselectable");
                        userType43.AddMemberName("Header");
                        userType43.AddMemberName("IconContent");
                        userType43.AddMemberName("ContentSectorBackground");
                        xamlType = userType43;
                    }
                    break;
                case 44:
                    {
                        var userType44 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        xamlType = userType44;
                    }
                    break;
                case 45: // System.Collections.Generic.IList`1<System.Object>
                    {
                        var userType45 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, 
                            null);
                        userType45.SetIsReturnTypeStub();
                        xamlType = userType45;
                    }
                    break;
                case 46: // Telerik.UI.Xaml.Controls.Primitives.RadRadialMenuCommandService
                    {
                        var userType46 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.CommandServiceBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>"));
                        userType46.SetIsReturnTypeStub();
                        xamlType = userType46;
                    }
                    break;
                case 47: // Telerik.UI.Xaml.Controls.Primitives.CommandServiceBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>
                    {
                        var userType47 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.ServiceBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>"));
                        xamlType = userType47;
                    }
                    break;
                case 48: // Telerik.UI.Xaml.Controls.Primitives.ServiceBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>
                    {
                        var userType48 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>"));
                        xamlType = userType48;
                    }
                    break;
                case 49: // Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>
                    {
                        var userType49 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadDependencyObject"));
                        userType49.AddMemberName("Owner");
                        xamlType = userType49;
                    }
                    break;
                case 50: // Telerik.UI.Xaml.Controls.Primitives.CommandCollection`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>
                    {
                        var userType50 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObjectCollection`2<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu, Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>>"));
                        userType50.CollectionAdd = VectorAdd_50_CommandCollection;
                        userType50.SetIsReturnTypeStub();
                        xamlType = userType50;
                    }
                    break;
                case 51: // Telerik.UI.Xaml.Controls.Primitives.AttachableObjectCollection`2<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu, Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>>
                    {
                        var userType51 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>>"));
                        userType51.CollectionAdd = VectorAdd_51_AttachableObjectCollection;
                        xamlType = userType51;
                    }
                    break;
                case 52: // System.Collections.ObjectModel.ObservableCollection`1<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>>
                    {
                        var userType52 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>>"));
                        userType52.Activator = Activate_52_ObservableCollection;
                        userType52.CollectionAdd = VectorAdd_52_ObservableCollection;
                        xamlType = userType52;
                    }
                    break;
                case 53: // System.Collections.ObjectModel.Collection`1<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>>
                    {
                        var userType53 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        userType53.Activator = Activate_53_Collection;
                        userType53.CollectionAdd = VectorAdd_53_Collection;
                        xamlType = userType53;
                    }
                    break;
                case 54: // Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>
                    {
                        var userType54 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Primitives.RadRadialMenu>"));
                        xamlType = userType54;
                    }
                    break;
                case 55:
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 56: // Telerik.UI.Xaml.Controls.Primitives.RadialMenuTriggerBehavior
                    {
                        var userType56 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Windows.UI.Xaml.FrameworkElement>"));
                        userType56.Activator = Activate_56_RadialMenuTriggerBehavior;
                        userType56.AddMemberName("AttachTriggers");
                        userType56.SetIsBindable();
                        xamlType = userType56;
                    }
                    break;
                case 57: // Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Windows.UI.Xaml.FrameworkElement>
                    {
                        var userType57 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadDependencyObject"));
                        userType57.AddMemberName("Owner");
                        xamlType = userType57;
                    }
                    break;
                case 58: // Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers
                    {
                        var userType58 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType58.AddEnumValue("None", (global::Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers)1);
                        userType58.AddEnumValue("PointerPressed", (global::Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers)2);
                        userType58.AddEnumValue("PointerOver", (global::Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers)4);
                        userType58.AddEnumValue("Focused", (global::Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers)8);
                        userType58.AddEnumValue("PressedOrFocused", (global::Telerik.UI.Xaml.Controls.Primitives.RadialMenuAttachTriggers)10);
                        xamlType = userType58;
                    }
                    break;
                case 59: // Telerik.UI.Xaml.Controls.Primitives.BusyIndicatorAnimationAdapter
                    {
                        var userType59 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.FrameworkElement"));
                        userType59.Activator = Activate_59_BusyIndicatorAnimationAdapter;
                        userType59.AddMemberName("Animation");
                        userType59.SetIsBindable();
                        xamlType = userType59;
                    }
                    break;
                case 60: // Windows.UI.Xaml.Media.Animation.Storyboard
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 61: // Telerik.UI.Xaml.Controls.Data.ListView.Primitives.ExtendedGroupHeader
                    {
                        var userType61 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.ListView.Primitives.ListViewGroupHeader"));
                        userType61.Activator = Activate_61_ExtendedGroupHeader;
                        userType61.SetIsBindable();
                        xamlType = userType61;
                    }
                    break;
                case 62: // Telerik.UI.Xaml.Controls.Data.ListView.Primitives.ListViewGroupHeader
                    {
                        var userType62 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadContentControl"));
                        userType62.Activator = Activate_62_ListViewGroupHeader;
                        userType62.AddMemberName("IsExpanded");
                        userType62.AddMemberName("IsFrozen");
                        xamlType = userType62;
                    }
                    break;
                case 63: // Telerik.UI.Xaml.Controls.RadContentControl
                    {
                        var userType63 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userType63.Activator = Activate_63_RadContentControl;
                        userType63.AddMemberName("CurrentVisualState");
                        userType63.AddMemberName("IsLoaded");
                        userType63.AddMemberName("IsTemplateApplied");
                        userType63.AddMemberName("IsFocused");
                        xamlType = userType63;
                    }
                    break;
                case 64: // Windows.UI.Xaml.GroupStyle
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 65:
                    {
                        var userType65 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Data.RadListView"));
                        userType65.AddMemberName("EnableNativeFocus");
                        userType65.AddMemberName("ListView");
                        userType65.AddMemberName("VerticalScrollBarVisibility");
                        userType65.SetIsBindable();
                        xamlType = userType65;
                    }
                    break;
                case 66: // Telerik.UI.Xaml.Controls.Data.RadListView
                    {
                        var userType66 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadControl"));
                        userType66.Activator = Activate_66_RadListView;
                        userType66.AddMemberName("RealizedItemsBufferScale");
                        userType66.AddMemberName("EmptyContent");
                        userType66.AddMemberName("EmptyContentDisplayMode");
                        userType66.AddMemberName("ItemTemplate");
                        userType66.AddMemberName("ItemStyle");
                        userType66.AddMemberName("ItemStyleSelector");
                        userType66.AddMemberName("ItemTemplateSelector");
                        userType66.AddMemberName("Orientation");
                        userType66.AddMemberName("ListHeader");
                        userType66.AddMemberName("ListFooter");
                        userType66.AddMemberName("GroupHeaderTemplate");
                        userType66.AddMemberName("GroupHeaderTemplateSelector");
                        userType66.AddMemberName("GroupHeaderStyle");
                        userType66.AddMemberName("GroupHeaderStyleSelector");
                        userType66.AddMemberName("GroupHeaderDisplayMode");
                        userType66.AddMemberName("CommandService");
                        userType66.AddMemberName("IncrementalLoadingMode");
                        userType66.AddMemberName("IncrementalLoadingBufferItemsCount");
                        userType66.AddMemberName("DisabledStateOpacity");
                        userType66.AddMemberName("IsBusyIndicatorEnabled");
                        userType66.AddMemberName("ItemsSource");
                        userType66.AddMemberName("LayoutDefinition");
                        userType66.AddMemberName("SortDescriptors");
                        userType66.AddMemberName("GroupDescriptors");
                        userType66.AddMemberName("FilterDescriptors");
                        userType66.AddMemberName("AggregateDescriptors");
                        userType66.AddMemberName("Commands");
                        userType66.AddMemberName("ScrollOffset");
                        userType66.AddMemberName("CurrentItem");
                        userType66.AddMemberName("EnsureCurrentItemIntoView");
                        userType66.AddMemberName("IsSynchronizedWithCurrentItem");
                        userType66.AddMemberName("ItemRemovedAnimation");
                        userType66.AddMemberName("ItemAddedAnimation");
                        userType66.AddMemberName("ItemAnimationMode");
                        userType66.AddMemberName("ItemCheckBoxPosition");
                        userType66.AddMemberName("ItemCheckBoxStyle");
                        userType66.AddMemberName("IsCheckModeActive");
                        userType66.AddMemberName("ItemSwipeDirection");
                        userType66.AddMemberName("IsPullToRefreshEnabled");
                        userType66.AddMemberName("PullToRefreshScrollMode");
                        userType66.AddMemberName("IsPullToRefreshActive");
                        userType66.AddMemberName("IsItemReorderEnabled");
                        userType66.AddMemberName("ReorderMode");
                        userType66.AddMemberName("SelectedItems");
                        userType66.AddMemberName("SelectedItem");
                        userType66.AddMemberName("SelectionMode");
                        userType66.AddMemberName("ItemSwipeThreshold");
                        userType66.AddMemberName("ItemSwipeOffset");
                        userType66.AddMemberName("IsActionOnSwipeEnabled");
                        userType66.AddMemberName("SwipeActionContent");
                        xamlType = userType66;
                    }
                    break;
                case 67: // Telerik.XamarinForms.DataControls.RadListView
                    {
                        var userType67 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.XamarinForms.DataControls.FormsListViewControlBase"));
                        userType67.SetIsReturnTypeStub();
                        xamlType = userType67;
                    }
                    break;
                case 68: // Telerik.XamarinForms.DataControls.FormsListViewControlBase
                    {
                        var userType68 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.XamarinForms.Common.RadView"));
                        xamlType = userType68;
                    }
                    break;
                case 69: // Telerik.XamarinForms.Common.RadView
                    {
                        var userType69 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Xamarin.Forms.View"));
                        xamlType = userType69;
                    }
                    break;
                case 70: // Xamarin.Forms.View
                    {
                        var userType70 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Xamarin.Forms.VisualElement"));
                        xamlType = userType70;
                    }
                    break;
                case 71: // Xamarin.Forms.VisualElement
                    {
                        var userType71 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Xamarin.Forms.NavigableElement"));
                        xamlType = userType71;
                    }
                    break;
                case 72: // Xamarin.Forms.NavigableElement
                    {
                        var userType72 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Xamarin.Forms.Element"));
                        xamlType = userType72;
                    }
                    break;
                case 73: // Xamarin.Forms.Element
                    {
                        var userType73 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Xamarin.Forms.BindableObject"));
                        xamlType = userType73;
                    }
                    break;
                case 74: // Xamarin.Forms.BindableObject
                    {
                        var userType74 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        xamlType = userType74;
                    }
                    break;
                case 75:
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 76: // Telerik.UI.Xaml.Controls.Data.EmptyContentDisplayMode
                    {
                        var userType76 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType76.AddEnumValue("None", (global::Telerik.UI.Xaml.Controls.Data.EmptyContentDisplayMode)0);
                        userType76.AddEnumValue("DataSourceNull", (global::Telerik.UI.Xaml.Controls.Data.EmptyContentDisplayMode)1);
                        userType76.AddEnumValue("DataSourceEmpty", (global::Telerik.UI.Xaml.Controls.Data.EmptyContentDisplayMode)2);
                        userType76.AddEnumValue("Always", (global::Telerik.UI.Xaml.Controls.Data.EmptyContentDisplayMode)3);
                        xamlType = userType76;
                    }
                    break;
                case 77:
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 78: // Telerik.UI.Xaml.Controls.Data.ListViewGroupHeaderDisplayMode
                    {
                        var userType78 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType78.AddEnumValue("Frozen", (global::Telerik.UI.Xaml.Controls.Data.ListViewGroupHeaderDisplayMode)0);
                        userType78.AddEnumValue("Scrollable", (global::Telerik.UI.Xaml.Controls.Data.ListViewGroupHeaderDisplayMode)1);
                        xamlType = userType78;
                    }
                    break;
                case 79: // Telerik.UI.Xaml.Controls.Primitives.RadListViewCommandService
                    {
                        var userType79 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.CommandServiceBase`1<Telerik.UI.Xaml.Controls.Data.RadListView>"));
                        userType79.SetIsReturnTypeStub();
                        xamlType = userType79;
                    }
                    break;
                case 80: // Telerik.UI.Xaml.Controls.Primitives.CommandServiceBase`1<Telerik.UI.Xaml.Controls.Data.RadListView>
                    {
                        var userType80 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.ServiceBase`1<Telerik.UI.Xaml.Controls.Data.RadListView>"));
                        xamlType = userType80;
                    }
                    break;
                case 81: // Telerik.UI.Xaml.Controls.Primitives.ServiceBase`1<Telerik.UI.Xaml.Controls.Data.RadListView>
                    {
                        var userType81 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Data.RadListView>"));
                        xamlType = userType81;
                    }
                    break;
                case 82: // Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Data.RadListView>
                    {
                        var userType82 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.RadDependencyObject"));
                        userType82.AddMemberName("Owner");
                        xamlType = userType82;
                    }
                    break;
                case 83: // Telerik.Core.Data.BatchLoadingMode
                    {
                        var userType83 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType83.AddEnumValue("Auto", (global::Telerik.Core.Data.BatchLoadingMode)0);
                        userType83.AddEnumValue("Explicit", (global::Telerik.Core.Data.BatchLoadingMode)1);
                        xamlType = userType83;
                    }
                    break;
                case 84: // Telerik.Core.Data.DataSource`1<Object>
                    {
                        var userType84 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.Core.ViewModelBase"));
                        userType84.SetIsReturnTypeStub();
                        xamlType = userType84;
                    }
                    break;
                case 85: // Telerik.Core.Data.ISupportsLoadOnDemand
                    {
                        var userType85 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        xamlType = userType85;
                    }
                    break;
                case 86: // Telerik.Data.Core.SortDescriptorCollection
                    {
                        var userType86 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.Data.Core.DataDescriptorCollection`1<Telerik.Data.Core.SortDescriptorBase>"));
                        userType86.CollectionAdd = VectorAdd_86_SortDescriptorCollection;
                        userType86.SetIsReturnTypeStub();
                        xamlType = userType86;
                    }
                    break;
                case 87: // Telerik.Data.Core.DataDescriptorCollection`1<Telerik.Data.Core.SortDescriptorBase>
                    {
                        var userType87 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.Data.Core.SortDescriptorBase>"));
                        userType87.CollectionAdd = VectorAdd_87_DataDescriptorCollection;
                        xamlType = userType87;
                    }
                    break;
                case 88: // System.Collections.ObjectModel.ObservableCollection`1<Telerik.Data.Core.SortDescriptorBase>
                    {
                        var userType88 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.Data.Core.SortDescriptorBase>"));
                        userType88.Activator = Activate_88_ObservableCollection;
                        userType88.CollectionAdd = VectorAdd_88_ObservableCollection;
                        xamlType = userType88;
                    }
                    break;
                case 89: // System.Collections.ObjectModel.Collection`1<Telerik.Data.Core.SortDescriptorBase>
                    {
                        var userType89 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        userType89.Activator = Activate_89_Collection;
                        userType89.CollectionAdd = VectorAdd_89_Collection;
                        xamlType = userType89;
                    }
                    break;
                case 90: // Telerik.Data.Core.SortDescriptorBase
                    {
                        var userType90 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.Data.Core.OrderedDescriptor"));
                        userType90.AddMemberName("Comparer");
                        xamlType = userType90;
                    }
                    break;
                case 91: // Telerik.Data.Core.OrderedDescriptor
                    {
                        var userType91 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.Data.Core.DataDescriptor"));
                        userType91.AddMemberName("SortOrder");
                        xamlType = userType91;
                    }
                    break;
                case 92: // Telerik.Data.Core.DataDescriptor
                    {
                        var userType92 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.Core.ViewModelBase"));
                        xamlType = userType92;
                    }
                    break;
                case 93:
                    {
                        var userType93 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, 
                            null);
                        userType93.SetIsReturnTypeStub();
                        xamlType = userType93;
                    }
                    break;
                case 94: // Telerik.Data.Core.SortOrder
                    {
                        var userType94 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType94.AddEnumValue("Ascending", (global::Telerik.Data.Core.SortOrder)0);
                        userType94.AddEnumValue("Descending", (global::Telerik.Data.Core.SortOrder)1);
                        xamlType = userType94;
                    }
                    break;
                case 95: // Telerik.Data.Core.GroupDescriptorCollection
                    {
                        var userType95 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.Data.Core.DataDescriptorCollection`1<Telerik.Data.Core.GroupDescriptorBase>"));
                        userType95.CollectionAdd = VectorAdd_95_GroupDescriptorCollection;
                        userType95.SetIsReturnTypeStub();
                        xamlType = userType95;
                    }
                    break;
                case 96: // Telerik.Data.Core.DataDescriptorCollection`1<Telerik.Data.Core.GroupDescriptorBase>
                    {
                        var userType96 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.Data.Core.GroupDescriptorBase>"));
                        userType96.CollectionAdd = VectorAdd_96_DataDescriptorCollection;
                        xamlType = userType96;
                    }
                    break;
                case 97: // System.Collections.ObjectModel.ObservableCollection`1<Telerik.Data.Core.GroupDescriptorBase>
                    {
                        var userType97 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.Data.Core.GroupDescriptorBase>"));
                        userType97.Activator = Activate_97_ObservableCollection;
                        userType97.CollectionAdd = VectorAdd_97_ObservableCollection;
                        xamlType = userType97;
                    }
                    break;
                case 98: // System.Collections.ObjectModel.Collection`1<Telerik.Data.Core.GroupDescriptorBase>
                    {
                        var userType98 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        userType98.Activator = Activate_98_Collection;
                        userType98.CollectionAdd = VectorAdd_98_Collection;
                        xamlType = userType98;
                    }
                    break;
                case 99: // Telerik.Data.Core.GroupDescriptorBase
                    {
                        var userType99 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.Data.Core.OrderedDescriptor"));
                        userType99.AddMemberName("DisplayContent");
                        xamlType = userType99;
                    }
                    break;
                case 100: // Telerik.Data.Core.FilterDescriptorCollection
                    {
                        var userType100 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.Data.Core.DataDescriptorCollection`1<Telerik.Data.Core.FilterDescriptorBase>"));
                        userType100.CollectionAdd = VectorAdd_100_FilterDescriptorCollection;
                        userType100.SetIsReturnTypeStub();
                        xamlType = userType100;
                    }
                    break;
                case 101: // Telerik.Data.Core.DataDescriptorCollection`1<Telerik.Data.Core.FilterDescriptorBase>
                    {
                        var userType101 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.Data.Core.FilterDescriptorBase>"));
                        userType101.CollectionAdd = VectorAdd_101_DataDescriptorCollection;
                        xamlType = userType101;
                    }
                    break;
                case 102: // System.Collections.ObjectModel.ObservableCollection`1<Telerik.Data.Core.FilterDescriptorBase>
                    {
                        var userType102 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.Data.Core.FilterDescriptorBase>"));
                        userType102.Activator = Activate_102_ObservableCollection;
                        userType102.CollectionAdd = VectorAdd_102_ObservableCollection;
                        xamlType = userType102;
                    }
                    break;
                case 103: // System.Collections.ObjectModel.Collection`1<Telerik.Data.Core.FilterDescriptorBase>
                    {
                        var userType103 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        userType103.Activator = Activate_103_Collection;
                        userType103.CollectionAdd = VectorAdd_103_Collection;
                        xamlType = userType103;
                    }
                    break;
                case 104: // Telerik.Data.Core.FilterDescriptorBase
                    {
                        var userType104 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.Data.Core.DataDescriptor"));
                        xamlType = userType104;
                    }
                    break;
                case 105: // Telerik.Data.Core.AggregateDescriptorCollection
                    {
                        var userType105 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.Data.Core.DataDescriptorCollection`1<Telerik.Data.Core.AggregateDescriptorBase>"));
                        userType105.CollectionAdd = VectorAdd_105_AggregateDescriptorCollection;
                        userType105.SetIsReturnTypeStub();
                        xamlType = userType105;
                    }
                    break;
                case 106: // Telerik.Data.Core.DataDescriptorCollection`1<Telerik.Data.Core.AggregateDescriptorBase>
                    {
                        var userType106 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.Data.Core.AggregateDescriptorBase>"));
                        userType106.CollectionAdd = VectorAdd_106_DataDescriptorCollection;
                        xamlType = userType106;
                    }
                    break;
                case 107: // System.Collections.ObjectModel.ObservableCollection`1<Telerik.Data.Core.AggregateDescriptorBase>
                    {
                        var userType107 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.Data.Core.AggregateDescriptorBase>"));
                        userType107.Activator = Activate_107_ObservableCollection;
                        userType107.CollectionAdd = VectorAdd_107_ObservableCollection;
                        xamlType = userType107;
                    }
                    break;
                case 108: // System.Collections.ObjectModel.Collection`1<Telerik.Data.Core.AggregateDescriptorBase>
                    {
                        var userType108 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        userType108.Activator = Activate_108_Collection;
                        userType108.CollectionAdd = VectorAdd_108_Collection;
                        xamlType = userType108;
                    }
                    break;
                case 109: // Telerik.Data.Core.AggregateDescriptorBase
                    {
                        var userType109 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.Data.Core.DataDescriptor"));
                        xamlType = userType109;
                    }
                    break;
                case 110: // Telerik.UI.Xaml.Controls.Primitives.CommandCollection`1<Telerik.UI.Xaml.Controls.Data.RadListView>
                    {
                        var userType110 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObjectCollection`2<Telerik.UI.Xaml.Controls.Data.RadListView, Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Data.RadListView>>"));
                        userType110.CollectionAdd = VectorAdd_110_CommandCollection;
                        userType110.SetIsReturnTypeStub();
                        xamlType = userType110;
                    }
                    break;
                case 111: // Telerik.UI.Xaml.Controls.Primitives.AttachableObjectCollection`2<Telerik.UI.Xaml.Controls.Data.RadListView, Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Data.RadListView>>
                    {
                        var userType111 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.ObservableCollection`1<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Data.RadListView>>"));
                        userType111.CollectionAdd = VectorAdd_111_AttachableObjectCollection;
                        xamlType = userType111;
                    }
                    break;
                case 112: // System.Collections.ObjectModel.ObservableCollection`1<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Data.RadListView>>
                    {
                        var userType112 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Data.RadListView>>"));
                        userType112.Activator = Activate_112_ObservableCollection;
                        userType112.CollectionAdd = VectorAdd_112_ObservableCollection;
                        xamlType = userType112;
                    }
                    break;
                case 113: // System.Collections.ObjectModel.Collection`1<Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Data.RadListView>>
                    {
                        var userType113 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        userType113.Activator = Activate_113_Collection;
                        userType113.CollectionAdd = VectorAdd_113_Collection;
                        xamlType = userType113;
                    }
                    break;
                case 114: // Telerik.UI.Xaml.Controls.Primitives.ControlCommandBase`1<Telerik.UI.Xaml.Controls.Data.RadListView>
                    {
                        var userType114 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Primitives.AttachableObject`1<Telerik.UI.Xaml.Controls.Data.RadListView>"));
                        xamlType = userType114;
                    }
                    break;
                case 115: // System.Reflection.MemberInfo
                    {
                        var userType115 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        userType115.SetIsReturnTypeStub();
                        xamlType = userType115;
                    }
                    break;
                case 116: // Telerik.UI.Xaml.Controls.Data.ItemAnimationMode
                    {
                        var userType116 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType116.AddEnumValue("None", (global::Telerik.UI.Xaml.Controls.Data.ItemAnimationMode)0);
                        userType116.AddEnumValue("PlayOnNewSource", (global::Telerik.UI.Xaml.Controls.Data.ItemAnimationMode)1);
                        userType116.AddEnumValue("PlayOnAdd", (global::Telerik.UI.Xaml.Controls.Data.ItemAnimationMode)2);
                        userType116.AddEnumValue("PlayOnRemove", (global::Telerik.UI.Xaml.Controls.Data.ItemAnimationMode)4);
                        userType116.AddEnumValue("PlayOnSourceReset", (global::Telerik.UI.Xaml.Controls.Data.ItemAnimationMode)8);
                        userType116.AddEnumValue("PlayAll", (global::Telerik.UI.Xaml.Controls.Data.ItemAnimationMode)15);
                        xamlType = userType116;
                    }
                    break;
                case 117: // Telerik.UI.Xaml.Controls.Data.ListView.CheckBoxPosition
                    {
                        var userType117 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType117.AddEnumValue("BeforeItem", (global::Telerik.UI.Xaml.Controls.Data.ListView.CheckBoxPosition)0);
                        userType117.AddEnumValue("NextToItem", (global::Telerik.UI.Xaml.Controls.Data.ListView.CheckBoxPosition)1);
                        xamlType = userType117;
                    }
                    break;
                case 118: // Telerik.UI.Xaml.Controls.Data.ListViewItemSwipeDirection
                    {
                        var userType118 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType118.AddEnumValue("Forward", (global::Telerik.UI.Xaml.Controls.Data.ListViewItemSwipeDirection)0);
                        userType118.AddEnumValue("Backwards", (global::Telerik.UI.Xaml.Controls.Data.ListViewItemSwipeDirection)1);
                        userType118.AddEnumValue("All", (global::Telerik.UI.Xaml.Controls.Data.ListViewItemSwipeDirection)2);
                        xamlType = userType118;
                    }
                    break;
                case 119: // Telerik.UI.Xaml.Controls.Data.ListView.PullToRefreshScrollMode
                    {
                        var userType119 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType119.AddEnumValue("ContentAndIndicator", (global::Telerik.UI.Xaml.Controls.Data.ListView.PullToRefreshScrollMode)0);
                        userType119.AddEnumValue("IndicatorOnly", (global::Telerik.UI.Xaml.Controls.Data.ListView.PullToRefreshScrollMode)1);
                        xamlType = userType119;
                    }
                    break;
                case 120: // Telerik.UI.Xaml.Controls.Data.ListViewReorderMode
                    {
                        var userType120 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType120.AddEnumValue("Default", (global::Telerik.UI.Xaml.Controls.Data.ListViewReorderMode)0);
                        userType120.AddEnumValue("Handle", (global::Telerik.UI.Xaml.Controls.Data.ListViewReorderMode)1);
                        xamlType = userType120;
                    }
                    break;
                case 121: // System.Collections.ObjectModel.ObservableCollection`1<System.Object>
                    {
                        var userType121 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Collections.ObjectModel.Collection`1<Object>"));
                        userType121.CollectionAdd = VectorAdd_121_ObservableCollection;
                        userType121.SetIsReturnTypeStub();
                        xamlType = userType121;
                    }
                    break;
                case 122: // System.Collections.ObjectModel.Collection`1<System.Object>
                    {
                        var userType122 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        userType122.Activator = Activate_122_Collection;
                        userType122.CollectionAdd = VectorAdd_122_Collection;
                        xamlType = userType122;
                    }
                    break;
                case 123: // Telerik.UI.Xaml.Controls.Data.ListView.DataControlsSelectionMode
                    {
                        var userType123 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType123.AddEnumValue("None", (global::Telerik.UI.Xaml.Controls.Data.ListView.DataControlsSelectionMode)0);
                        userType123.AddEnumValue("Single", (global::Telerik.UI.Xaml.Controls.Data.ListView.DataControlsSelectionMode)1);
                        userType123.AddEnumValue("Multiple", (global::Telerik.UI.Xaml.Controls.Data.ListView.DataControlsSelectionMode)2);
                        userType123.AddEnumValue("MultipleWithCheckBoxes", (global::Telerik.UI.Xaml.Controls.Data.ListView.DataControlsSelectionMode)3);
                        xamlType = userType123;
                    }
                    break;
                case 124: // System.Collections.IList
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 125:
                    {
                        var userType125 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox"));
                        userType125.AddMemberName("AutoComplete");
                        userType125.SetIsBindable();
                        xamlType = userType125;
                    }
                    break;
                case 126: // Telerik.UI.Xaml.Controls.Input.RadAutoCompleteBox
                    {
                        var userType126 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadHeaderedControl"));
                        userType126.Activator = Activate_126_RadAutoCompleteBox;
                        userType126.AddMemberName("Text");
                        userType126.AddMemberName("FilterMode");
                        userType126.AddMemberName("FilterComparisonMode");
                        userType126.AddMemberName("FilterMemberPath");
                        userType126.AddMemberName("DisplayMemberPath");
                        userType126.AddMemberName("FilterStartThreshold");
                        userType126.AddMemberName("FilterDelay");
                        userType126.AddMemberName("FilterMemberProvider");
                        userType126.AddMemberName("FilteredItems");
                        userType126.AddMemberName("ItemsSource");
                        userType126.AddMemberName("ItemTemplate");
                        userType126.AddMemberName("ItemTemplateSelector");
                        userType126.AddMemberName("AutosuggestFirstItem");
                        userType126.AddMemberName("DropDownPlacement");
                        userType126.AddMemberName("DropDownMaxHeight");
                        userType126.AddMemberName("IsDropDownOpen");
                        userType126.AddMemberName("Watermark");
                        userType126.AddMemberName("WatermarkTemplate");
                        userType126.AddMemberName("SelectedItem");
                        userType126.AddMemberName("NoResultsContent");
                        userType126.AddMemberName("IsNoResultsContentEnabled");
                        userType126.AddMemberName("NoResultsContentTemplate");
                        userType126.AddMemberName("IsClearButtonVisible");
                        userType126.AddMemberName("SelectAllOnKeyboardFocus");
                        userType126.AddMemberName("TextMatchHighlightStyle");
                        userType126.AddMemberName("IsTextMatchHighlightEnabled");
                        xamlType = userType126;
                    }
                    break;
                case 127: // Telerik.UI.Xaml.Controls.RadHeaderedControl
                    {
                        var userType127 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.RadControl"));
                        userType127.AddMemberName("Header");
                        userType127.AddMemberName("HeaderTemplate");
                        userType127.AddMemberName("HeaderStyle");
                        xamlType = userType127;
                    }
                    break;
                case 128: // Telerik.XamarinForms.Common.FormsControlBase
                    {
                        var userType128 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.XamarinForms.Common.RadView"));
                        userType128.SetIsReturnTypeStub();
                        xamlType = userType128;
                    }
                    break;
                case 129: // Telerik.UI.Xaml.Controls.Input.AutoCompleteBoxFilterMode
                    {
                        var userType129 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType129.AddEnumValue("StartsWith", (global::Telerik.UI.Xaml.Controls.Input.AutoCompleteBoxFilterMode)0);
                        userType129.AddEnumValue("Contains", (global::Telerik.UI.Xaml.Controls.Input.AutoCompleteBoxFilterMode)1);
                        xamlType = userType129;
                    }
                    break;
                case 130: // System.StringComparison
                    {
                        var userType130 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType130.AddEnumValue("CurrentCulture", (global::System.StringComparison)0);
                        userType130.AddEnumValue("CurrentCultureIgnoreCase", (global::System.StringComparison)1);
                        userType130.AddEnumValue("InvariantCulture", (global::System.StringComparison)2);
                        userType130.AddEnumValue("InvariantCultureIgnoreCase", (global::System.StringComparison)3);
                        userType130.AddEnumValue("Ordinal", (global::System.StringComparison)4);
                        userType130.AddEnumValue("OrdinalIgnoreCase", (global::System.StringComparison)5);
                        xamlType = userType130;
                    }
                    break;
                case 131:
                    {
                        var userType131 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.ValueType"));
                        userType131.SetIsReturnTypeStub();
                        xamlType = userType131;
                    }
                    break;
                case 132: // Telerik.UI.Xaml.Controls.Input.AutoCompleteBox.FilterPredicate`1<Telerik.UI.Xaml.Controls.Input.AutoCompleteBox.SuggestionItem>
                    {
                        var userType132 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.MulticastDelegate"));
                        userType132.SetIsReturnTypeStub();
                        xamlType = userType132;
                    }
                    break;
                case 133: // System.MulticastDelegate
                    {
                        var userType133 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Delegate"));
                        xamlType = userType133;
                    }
                    break;
                case 134: // System.Delegate
                    {
                        var userType134 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Object"));
                        xamlType = userType134;
                    }
                    break;
                case 135: // Telerik.XamarinForms.Input.Validation.IValidator
                    {
                        var userType135 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, 
                            null);
                        userType135.SetIsReturnTypeStub();
                        xamlType = userType135;
                    }
                    break;
                case 136: // Telerik.UI.Xaml.Controls.Input.AutoCompleteBoxPlacementMode
                    {
                        var userType136 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType136.AddEnumValue("Auto", (global::Telerik.UI.Xaml.Controls.Input.AutoCompleteBoxPlacementMode)0);
                        userType136.AddEnumValue("Top", (global::Telerik.UI.Xaml.Controls.Input.AutoCompleteBoxPlacementMode)1);
                        userType136.AddEnumValue("Bottom", (global::Telerik.UI.Xaml.Controls.Input.AutoCompleteBoxPlacementMode)2);
                        userType136.AddEnumValue("None", (global::Telerik.UI.Xaml.Controls.Input.AutoCompleteBoxPlacementMode)3);
                        xamlType = userType136;
                    }
                    break;
                case 137:
                    {
                        var userType137 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Telerik.UI.Xaml.Controls.Input.AutoCompleteBox.SuggestionItem"));
                        userType137.AddMemberName("HighlightFontSize");
                        userType137.AddMemberName("HighlightForeground");
                        userType137.AddMemberName("ImageSource");
                        userType137.AddMemberName("IsTextMatchHighlightEnabled");
                        userType137.AddMemberName("Text");
                        userType137.AddMemberName("SuggestionItemTemplate");
                        userType137.SetIsBindable();
                        xamlType = userType137;
                    }
                    break;
                case 138: // Telerik.UI.Xaml.Controls.Input.AutoCompleteBox.SuggestionItem
                    {
                        var userType138 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.ListBoxItem"));
                        userType138.Activator = Activate_138_SuggestionItem;
                        xamlType = userType138;
                    }
                    break;
                case 139: // Windows.UI.Xaml.Media.ImageSource
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 140:
                    {
                        var userType140 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Xamarin.Forms.Element"));
                        userType140.SetIsReturnTypeStub();
                        xamlType = userType140;
                    }
                    break;
                case 141: // Inspection.Management.UWP.Views.AppShell.Shell.ShellRenderer
                    {
                        var userType141 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView"));
                        userType141.Activator = Activate_141_ShellRenderer;
                        userType141.AddMemberName("FlyoutBackgroundColor");
                        userType141.SetIsBindable();
                        xamlType = userType141;
                    }
                    break;
                case 142: // Microsoft.UI.Xaml.Controls.NavigationView
                    {
                        var userType142 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.Controls.ContentControl"));
                        userType142.Activator = Activate_142_NavigationView;
                        userType142.AddMemberName("IsTitleBarAutoPaddingEnabled");
                        userType142.AddMemberName("IsSettingsVisible");
                        userType142.AddMemberName("IsPaneVisible");
                        userType142.AddMemberName("IsPaneToggleButtonVisible");
                        userType142.AddMemberName("IsPaneOpen");
                        userType142.AddMemberName("IsBackEnabled");
                        userType142.AddMemberName("IsBackButtonVisible");
                        userType142.AddMemberName("HeaderTemplate");
                        userType142.AddMemberName("Header");
                        userType142.AddMemberName("ExpandedModeThresholdWidth");
                        userType142.AddMemberName("MenuItemContainerStyle");
                        userType142.AddMemberName("ContentOverlay");
                        userType142.AddMemberName("CompactPaneLength");
                        userType142.AddMemberName("CompactModeThresholdWidth");
                        userType142.AddMemberName("AutoSuggestBox");
                        userType142.AddMemberName("MenuItemContainerStyleSelector");
                        userType142.AddMemberName("AlwaysShowHeader");
                        userType142.AddMemberName("ShoulderNavigationEnabled");
                        userType142.AddMemberName("SelectionFollowsFocus");
                        userType142.AddMemberName("SelectedItem");
                        userType142.AddMemberName("PaneToggleButtonStyle");
                        userType142.AddMemberName("PaneTitle");
                        userType142.AddMemberName("PaneHeader");
                        userType142.AddMemberName("PaneFooter");
                        userType142.AddMemberName("PaneDisplayMode");
                        userType142.AddMemberName("PaneCustomContent");
                        userType142.AddMemberName("OverflowLabelMode");
                        userType142.AddMemberName("OpenPaneLength");
                        userType142.AddMemberName("MenuItemsSource");
                        userType142.AddMemberName("MenuItemTemplateSelector");
                        userType142.AddMemberName("MenuItemTemplate");
                        userType142.AddMemberName("DisplayMode");
                        userType142.AddMemberName("MenuItems");
                        userType142.AddMemberName("SettingsItem");
                        userType142.AddMemberName("TemplateSettings");
                        xamlType = userType142;
                    }
                    break;
                case 143: // Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible
                    {
                        var userType143 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType143.AddEnumValue("Collapsed", (global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible)0);
                        userType143.AddEnumValue("Visible", (global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible)1);
                        userType143.AddEnumValue("Auto", (global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible)2);
                        xamlType = userType143;
                    }
                    break;
                case 144: // Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible?
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 145:
                    {
                        xamlType = new global::Windows.UI.Xaml.Markup.XamlSystemBaseType(typeName, type);
                    }
                    break;
                case 146: // Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled
                    {
                        var userType146 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType146.AddEnumValue("WhenSelectionFollowsFocus", (global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled)0);
                        userType146.AddEnumValue("Always", (global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled)1);
                        userType146.AddEnumValue("Never", (global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled)2);
                        xamlType = userType146;
                    }
                    break;
                case 147: // Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus
                    {
                        var userType147 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType147.AddEnumValue("Disabled", (global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus)0);
                        userType147.AddEnumValue("Enabled", (global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus)1);
                        xamlType = userType147;
                    }
                    break;
                case 148: // Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode
                    {
                        var userType148 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType148.AddEnumValue("Auto", (global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode)0);
                        userType148.AddEnumValue("Left", (global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode)1);
                        userType148.AddEnumValue("Top", (global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode)2);
                        userType148.AddEnumValue("LeftCompact", (global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode)3);
                        userType148.AddEnumValue("LeftMinimal", (global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode)4);
                        xamlType = userType148;
                    }
                    break;
                case 149: // Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode
                    {
                        var userType149 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType149.AddEnumValue("MoreLabel", (global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode)0);
                        userType149.AddEnumValue("NoLabel", (global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode)1);
                        xamlType = userType149;
                    }
                    break;
                case 150: // Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode
                    {
                        var userType150 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("System.Enum"));
                        userType150.AddEnumValue("Minimal", (global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode)0);
                        userType150.AddEnumValue("Compact", (global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode)1);
                        userType150.AddEnumValue("Expanded", (global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode)2);
                        xamlType = userType150;
                    }
                    break;
                case 151: // System.Collections.Generic.IEnumerable`1<System.Object>
                    {
                        var userType151 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, 
                            null);
                        userType151.CollectionAdd = VectorAdd_151_IList;
                        userType151.SetIsReturnTypeStub();
                        xamlType = userType151;
                    }
                    break;
                case 152: // Microsoft.UI.Xaml.Controls.WebView2
                    {
                        var userType152 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Windows.UI.Xaml.DependencyObject"));
                        userType152.SetIsReturnTypeStub();
                        xamlType = userType152;
                    }
                    break;
                case 153: // Inspection.Management.UWP.Views.AppShell.Shell.ShellSectionRenderer
                    {
                        var userType153 = new global::Windows.UI.Xaml.Markup.XamlUserType(this, typeName, type, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView"));
                        userType153.Activator = Activate_153_ShellSectionRenderer;
                        userType153.SetIsBindable();
                        xamlType = userType153;
                    }
                    break;
            }
            return xamlType;
        }
    }
}
