/*
 * Builds a resource dictionary of Xamarin.Forms and Telerik styles and values in code, each
 * registered under a string key. Entries that inherit from or point at other entries look them up
 * at build time, so every referenced key must already exist. Some sizes depend on device idiom or
 * runtime platform.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelerikDataControls = Telerik.XamarinForms.DataControls;
using TelerikInput = Telerik.XamarinForms.Input;
using TelerikPrimitives = Telerik.XamarinForms.Primitives;

namespace Inspection.Management.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseResources : ResourceDictionary
    {
        public BaseResources()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: for example, LabelNameStyle reads LabelDataStyle, so that entry must be
        /// added first.
        /// </summary>
        private void InitializeComponent()
        {
            var defaultFrameStyle = new Style(typeof(Frame));
            defaultFrameStyle.Setters.Add(CreateSetter(Layout.PaddingProperty, new Thickness(0d)));
            defaultFrameStyle.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(0d)));
            Add("DefaultFrameStyle", defaultFrameStyle);

            Add("RadEntrySearchSpareBorderFrameMargin", new Thickness(0d, 0d, 0d, 0d));

            var inspectionCheckBoxStyle = new Style(typeof(TelerikPrimitives.RadCheckBox));
            inspectionCheckBoxStyle.BasedOn = (Style)FindStaticResource("BaseRadCheckBoxStyle");
            inspectionCheckBoxStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            Add("InspectionRadCheckBoxStyle", inspectionCheckBoxStyle);

            var sectionListStackPadding = new Thickness
            {
                Left = IdiomValue(10d, 20d),
                Right = IdiomValue(10d, 20d)
            };
            Add("sectionListStackPadding", sectionListStackPadding);

            var sectionListStackStyle = new Style(typeof(StackLayout));
            sectionListStackStyle.BasedOn = (Style)FindStaticResource("BaseListStackStyle");
            sectionListStackStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand));
            sectionListStackStyle.Setters.Add(CreateSetter(Layout.PaddingProperty, FindStaticResource("sectionListStackPadding")));
            Add("SectionListStacklayoutStyle", sectionListStackStyle);

            var searchSpareEntryStyle = new Style(typeof(TelerikInput.RadEntry));
            searchSpareEntryStyle.BasedOn = (Style)FindStaticResource("BaseRadEntryStyle");
            searchSpareEntryStyle.Setters.Add(CreateSetter(View.MarginProperty, FindStaticResource("RadEntrySearchSpareBorderFrameMargin")));
            searchSpareEntryStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand));
            searchSpareEntryStyle.Setters.Add(CreateSetter(TelerikInput.RadEntry.PaddingProperty, new Thickness(0d)));
            Add("SearchSpareRadEntryStyle", searchSpareEntryStyle);

            var flexLayoutStyle = new Style(typeof(FlexLayout));
            flexLayoutStyle.Setters.Add(CreateSetter(FlexLayout.DirectionProperty, FlexDirection.Row));
            flexLayoutStyle.Setters.Add(CreateSetter(FlexLayout.AlignItemsProperty, FlexAlignItems.Start));
            flexLayoutStyle.Setters.Add(CreateSetter(FlexLayout.JustifyContentProperty, FlexJustify.SpaceBetween));
            flexLayoutStyle.Setters.Add(CreateSetter(FlexLayout.WrapProperty, FlexWrap.Wrap));
            flexLayoutStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.End));
            flexLayoutStyle.Setters.Add(CreateSetter(FlexLayout.AlignContentProperty, FlexAlignContent.Start));
            Add("FlexlayoutStyle", flexLayoutStyle);

            var labelDataStyle = new Style(typeof(Label));
            labelDataStyle.BasedOn = (Style)FindStaticResource("BaseSubHeaderLabelStyle");
            labelDataStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, PlatformValue(Label.FontSizeProperty, 12d, 14d, 12d)));
            Add("LabelDataStyle", labelDataStyle);

            var labelSubHeaderDataStyle = new Style(typeof(Label));
            labelSubHeaderDataStyle.BasedOn = (Style)FindStaticResource("BaseSubHeaderLabelStyle");
            labelSubHeaderDataStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, PlatformValue(Label.FontSizeProperty, 12d, 14d, 12d)));
            Add("LabelSubHeaderDataStyle", labelSubHeaderDataStyle);

            var labelNameStyle = new Style(typeof(Label));
            labelNameStyle.BasedOn = (Style)FindStaticResource("LabelDataStyle");
            labelNameStyle.Setters.Add(CreateSetter(Label.TextColorProperty, FindStaticResource("SubSectionHeaderTextColor")));
            Add("LabelNameStyle", labelNameStyle);

            var headerLabelStyle = new Style(typeof(Label));
            headerLabelStyle.BasedOn = (Style)FindStaticResource("BaseLabelStyle");
            headerLabelStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand));
            headerLabelStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, 18d));
            headerLabelStyle.Setters.Add(CreateSetter(Label.FontFamilyProperty, FindStaticResource("SemiBoldFontFamily")));
            Add("HeaderLabelStyle", headerLabelStyle);

            var headerMiddleLabelStyle = new Style(typeof(Label));
            headerMiddleLabelStyle.BasedOn = (Style)FindStaticResource("BaseLabelStyle");
            headerMiddleLabelStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand));
            headerMiddleLabelStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, 18d));
            headerMiddleLabelStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center));
            headerMiddleLabelStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            headerMiddleLabelStyle.Setters.Add(CreateSetter(Label.FontFamilyProperty, FindStaticResource("SemiBoldFontFamily")));
            Add("HeaderMiddleLabelStyle", headerMiddleLabelStyle);

            var addNewLabelStyle = new Style(typeof(Label));
            addNewLabelStyle.BasedOn = (Style)FindStaticResource("BaseLabelStyle");
            addNewLabelStyle.Setters.Add(CreateSetter(Label.TextColorProperty, FindStaticResource("MainThemeBlueColor")));
            addNewLabelStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, FindStaticResource("SubHeaderFontSize")));
            addNewLabelStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.End));
            Add("AddNewLabelStyle", addNewLabelStyle);

            var buttonFlexLayoutStyle = new Style(typeof(FlexLayout));
            buttonFlexLayoutStyle.Setters.Add(CreateSetter(FlexLayout.DirectionProperty, FlexDirection.Row));
            Add("ButtonFlexlayoutStyle", buttonFlexLayoutStyle);

            var radBorderStyle = new Style(typeof(TelerikPrimitives.RadBorder));
            radBorderStyle.Setters.Add(CreateSetter(TelerikPrimitives.RadBorder.BorderColorProperty, Color.FromHex("#C6C6C6")));
            radBorderStyle.Setters.Add(CreateSetter(TelerikPrimitives.RadBorder.CornerRadiusProperty, new Thickness(4d)));
            radBorderStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Color.White));
            radBorderStyle.Setters.Add(CreateSetter(VisualElement.WidthRequestProperty, 330d));
            radBorderStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 320d));
            radBorderStyle.Setters.Add(CreateSetter(TelerikPrimitives.RadBorder.BorderThicknessProperty, new Thickness(0d)));
            Add("RadBorder", radBorderStyle);

            Add("SaveRadButtonHeightRequest", 65d);

            var saveButtonStyle = new Style(typeof(TelerikInput.RadButton));
            saveButtonStyle.BasedOn = (Style)FindStaticResource("BaseRadButtonStyle");
            saveButtonStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, FindStaticResource("LightBlueColor")));
            saveButtonStyle.Setters.Add(CreateSetter(Button.TextColorProperty, FindStaticResource("MainThemeBlueColor")));
            saveButtonStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, FindStaticResource("SaveRadButtonHeightRequest")));
            saveButtonStyle.Setters.Add(CreateSetter(Button.FontSizeProperty, FindStaticResource("HeaderFontSize")));
            saveButtonStyle.Setters.Add(CreateSetter(Button.FontFamilyProperty, FindStaticResource("SemiBoldFontFamily")));
            Add("SaveRadButtonStyle", saveButtonStyle);

            var listViewSingleLabelStyle = new Style(typeof(Label));
            listViewSingleLabelStyle.BasedOn = (Style)FindStaticResource("BaseSubHeaderLabelStyle");
            listViewSingleLabelStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, FindStaticResource("SubHeaderFontSize")));
            listViewSingleLabelStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand));
            listViewSingleLabelStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            listViewSingleLabelStyle.Setters.Add(CreateSetter(Label.FontFamilyProperty, FindStaticResource("SemiBoldFontFamily")));
            Add("ListViewSingleLabelStyle", listViewSingleLabelStyle);

            var listStackPadding = new Thickness
            {
                Left = IdiomValue(10d, 20d),
                Right = IdiomValue(10d, 20d)
            };
            Add("ListStackPadding", listStackPadding);

            var listStackStyle = new Style(typeof(StackLayout));
            listStackStyle.BasedOn = (Style)FindStaticResource("BaseListStackStyle");
            listStackStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand));
            listStackStyle.Setters.Add(CreateSetter(Layout.PaddingProperty, FindStaticResource("ListStackPadding")));
            Add("ListStacklayoutStyle", listStackStyle);

            Add("LightestGrayColor", Color.FromHex("#FAFAFA"));

            var pickerStyle = new Style(typeof(TelerikInput.RadListPicker));
            pickerStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 40d));
            pickerStyle.Setters.Add(CreateSetter(VisualElement.WidthRequestProperty, 70d));
            pickerStyle.Setters.Add(CreateSetter(TelerikInput.PickerContentView.BorderColorProperty, Color.FromHex("#F0F0F0")));
            pickerStyle.Setters.Add(CreateSetter(TelerikInput.PickerContentView.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 1d)));
            pickerStyle.Setters.Add(CreateSetter(TelerikInput.RadListPicker.ItemLengthProperty, 40d));
            pickerStyle.Setters.Add(CreateSetter(TelerikInput.RadListPicker.ItemSpacingProperty, 0d));
            Add("PickerStyle", pickerStyle);

            var pickerItemStyle = new Style(typeof(TelerikDataControls.SpinnerItemView));
            pickerItemStyle.Setters.Add(CreateSetter(TelerikDataControls.SpinnerItemView.TextColorProperty, Color.FromHex("#6A6A6A")));
            pickerItemStyle.Setters.Add(CreateSetter(TelerikDataControls.SpinnerItemView.FontSizeProperty, 14d));
            Add("PickerItemStyle", pickerItemStyle);

            var pickerLabelStyle = new Style(typeof(Label));
            pickerLabelStyle.Setters.Add(CreateSetter(Label.TextColorProperty, Color.FromHex("#6A6A6A")));
            pickerLabelStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, 14d));
            pickerLabelStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            Add("PickerLabelStyle", pickerLabelStyle);

            var pickerLabelBoldStyle = new Style(typeof(Label));
            pickerLabelBoldStyle.Setters.Add(CreateSetter(Label.TextColorProperty, Color.FromHex("#6A6A6A")));
            pickerLabelBoldStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, PlatformValue(Label.FontSizeProperty, 14d, 13d, 14d)));
            pickerLabelBoldStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            Add("PickerLabelBoldfontStyle", pickerLabelBoldStyle);

            var pickerLabelDataStyle = new Style(typeof(Label));
            pickerLabelDataStyle.BasedOn = (Style)FindStaticResource("BaseSubHeaderLabelStyle");
            pickerLabelDataStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, 16d));
            pickerLabelDataStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Header, typeof(Label))));
            Add("PickerLabelDataStyle", pickerLabelDataStyle);

            var pickerSelectionHighlightStyle = new Style(typeof(TelerikPrimitives.RadBorder));
            pickerSelectionHighlightStyle.Setters.Add(CreateSetter(TelerikPrimitives.RadBorder.BorderColorProperty, Color.FromHex("#F0F0F0")));
            pickerSelectionHighlightStyle.Setters.Add(CreateSetter(TelerikPrimitives.RadBorder.BorderThicknessProperty, new Thickness(0d, 3d)));
            Add("PickerSelectionHighlightStyle", pickerSelectionHighlightStyle);

            var smallCircleStyle = new Style(typeof(BoxView));
            smallCircleStyle.Setters.Add(CreateSetter(VisualElement.WidthRequestProperty, 8d));
            smallCircleStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 8d));
            smallCircleStyle.Setters.Add(CreateSetter(BoxView.CornerRadiusProperty, new CornerRadius(4d)));
            smallCircleStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            Add("SmallCircleStyle", smallCircleStyle);

            var dropdownArrowStyle = new Style(typeof(Image));
            dropdownArrowStyle.Setters.Add(CreateSetter(VisualElement.WidthRequestProperty, 7d));
            dropdownArrowStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 12d));
            Add("DropdownDownArrowStyle", dropdownArrowStyle);

            var pickerSelectedItemStyle = new Style(typeof(TelerikDataControls.SpinnerItemView));
            pickerSelectedItemStyle.Setters.Add(CreateSetter(TelerikDataControls.SpinnerItemView.TextColorProperty, Color.Black));
            pickerSelectedItemStyle.Setters.Add(CreateSetter(TelerikDataControls.SpinnerItemView.FontSizeProperty, 14d));
            pickerSelectedItemStyle.Setters.Add(CreateSetter(TelerikDataControls.SpinnerItemView.FontAttributesProperty, FontAttributes.Bold));
            Add("PickerSelectedItemStyle", pickerSelectedItemStyle);
        }

        private static Setter CreateSetter(BindableProperty property, object value)
        {
            return new Setter { Property = property, Value = value };
        }

        /// <summary>
        /// Searches this dictionary, then the application's resources. Keys such as BaseLabelStyle
        /// must already be in application resources, or construction throws.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (TryGetValue(key, out var value))
                return value;

            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        private static double IdiomValue(double phone, double tablet)
        {
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone:
                    return phone;
                case TargetIdiom.Tablet:
                    return tablet;
                default:
                    // Any other idiom, such as desktop, yields 0, so that padding collapses.
                    return 0d;
            }
        }

        private static object PlatformValue(BindableProperty property, double android, double uwp, double ios)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return android;
                case Device.UWP:
                    return uwp;
                case Device.iOS:
                    return ios;
                default:
                    // Any other platform gets the property's own default.
                    return property.DefaultValue;
            }
        }
    }
}
