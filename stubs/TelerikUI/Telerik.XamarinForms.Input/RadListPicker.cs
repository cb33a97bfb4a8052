// Stand-in for Telerik UI for Xamarin (not served): RadListPicker and its bases (PickerContentView, RadPickerBase) and popup settings.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Telerik.XamarinForms.Common.Internal;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    /// <summary>A content view with the border pickers draw.</summary>
    public class PickerContentView : ContentView
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(PickerContentView), Color.Default);

        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(PickerContentView), default(Thickness));

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Thickness BorderThickness
        {
            get => (Thickness)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }
    }

    /// <summary>The settings of the popup a picker opens.</summary>
    public class PickerPopupSelectorSettings : BindableObject
    {
        public static readonly BindableProperty HeaderLabelTextProperty =
            BindableProperty.Create(nameof(HeaderLabelText), typeof(string), typeof(PickerPopupSelectorSettings));

        public static readonly BindableProperty HeaderTemplateProperty =
            BindableProperty.Create(nameof(HeaderTemplate), typeof(ControlTemplate), typeof(PickerPopupSelectorSettings));

        public static readonly BindableProperty FooterTemplateProperty =
            BindableProperty.Create(nameof(FooterTemplate), typeof(ControlTemplate), typeof(PickerPopupSelectorSettings));

        public string HeaderLabelText
        {
            get => (string)GetValue(HeaderLabelTextProperty);
            set => SetValue(HeaderLabelTextProperty, value);
        }

        /// <summary>The popup's header (its title, HeaderLabelText).</summary>
        public ControlTemplate HeaderTemplate
        {
            get => (ControlTemplate)GetValue(HeaderTemplateProperty);
            set => SetValue(HeaderTemplateProperty, value);
        }

        /// <summary>The popup's footer (its OK and Cancel buttons).</summary>
        public ControlTemplate FooterTemplate
        {
            get => (ControlTemplate)GetValue(FooterTemplateProperty);
            set => SetValue(FooterTemplateProperty, value);
        }
    }

    /// <summary>
    /// What all pickers share: the templates for the empty and the chosen state (the picker shows the one that fits as its
    /// control template), the popup settings, and the popup's open state, which <see cref="ToggleCommand"/> (what the
    /// templates' taps run) turns.
    /// </summary>
    public abstract class RadPickerBase : PickerContentView
    {
        public static readonly BindableProperty PlaceholderTemplateProperty =
            BindableProperty.Create(nameof(PlaceholderTemplate), typeof(ControlTemplate), typeof(RadPickerBase),
                propertyChanged: (b, o, n) => ((RadPickerBase)b).UpdateTemplate());

        public static readonly BindableProperty DisplayTemplateProperty =
            BindableProperty.Create(nameof(DisplayTemplate), typeof(ControlTemplate), typeof(RadPickerBase),
                propertyChanged: (b, o, n) => ((RadPickerBase)b).UpdateTemplate());

        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadPickerBase), false, BindingMode.TwoWay);

        protected RadPickerBase()
        {
            ToggleCommand = new Command(() => IsOpen = !IsOpen);
        }

        /// <summary>Opens the popup when it is closed, closes it when open.</summary>
        public ICommand ToggleCommand { get; }

        /// <summary>Whether the popup is open.</summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>Whether something is picked (the display template shows), else the placeholder shows.</summary>
        protected virtual bool HasValue => false;

        protected void UpdateTemplate() => ControlTemplate = HasValue ? DisplayTemplate : PlaceholderTemplate;

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(RadPickerBase));

        public static readonly BindableProperty SelectorSettingsProperty =
            BindableProperty.Create(nameof(SelectorSettings), typeof(PickerPopupSelectorSettings), typeof(RadPickerBase), null,
                propertyChanged: (b, o, n) => { if (n != null) SetInheritedBindingContext((BindableObject)n, ((BindableObject)b).BindingContext); });

        /// <summary>Shown while nothing is picked.</summary>
        public ControlTemplate PlaceholderTemplate
        {
            get => (ControlTemplate)GetValue(PlaceholderTemplateProperty);
            set => SetValue(PlaceholderTemplateProperty, value);
        }

        /// <summary>Shown once something is picked.</summary>
        public ControlTemplate DisplayTemplate
        {
            get => (ControlTemplate)GetValue(DisplayTemplateProperty);
            set => SetValue(DisplayTemplateProperty, value);
        }

        /// <summary>The text the placeholder shows.</summary>
        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public PickerPopupSelectorSettings SelectorSettings
        {
            get => (PickerPopupSelectorSettings)GetValue(SelectorSettingsProperty);
            set => SetValue(SelectorSettingsProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (SelectorSettings != null) SetInheritedBindingContext(SelectorSettings, BindingContext);
        }
    }

    /// <summary>
    /// A picker over a list. <see cref="SelectedItem"/> binds two-way by default (choosing an entry in the popup sets it).
    /// <see cref="DisplayString"/> is the DisplayMemberPath text of the selected item.
    /// The styles and templates are kept for the renderer that would draw them; a host reads the popup's entries with
    /// <see cref="GetDisplayedItems"/> and chooses one with <see cref="SimulateItemTap"/>.
    /// </summary>
    public class RadListPicker : RadPickerBase
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadListPicker));

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(RadListPicker), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => { ((RadListPicker)b).UpdateTemplate(); ((RadListPicker)b).UpdateDisplayString(); });

        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(RadListPicker), null,
                propertyChanged: (b, o, n) => ((RadListPicker)b).UpdateDisplayString());

        private static readonly BindablePropertyKey DisplayStringPropertyKey =
            BindableProperty.CreateReadOnly(nameof(DisplayString), typeof(string), typeof(RadListPicker), null);

        public static readonly BindableProperty DisplayStringProperty = DisplayStringPropertyKey.BindableProperty;

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RadListPicker));

        public static readonly BindableProperty SelectedItemTemplateProperty =
            BindableProperty.Create(nameof(SelectedItemTemplate), typeof(DataTemplate), typeof(RadListPicker));

        public static readonly BindableProperty ItemStyleProperty =
            BindableProperty.Create(nameof(ItemStyle), typeof(Style), typeof(RadListPicker));

        public static readonly BindableProperty SelectedItemStyleProperty =
            BindableProperty.Create(nameof(SelectedItemStyle), typeof(Style), typeof(RadListPicker));

        public static readonly BindableProperty SelectionHighlightStyleProperty =
            BindableProperty.Create(nameof(SelectionHighlightStyle), typeof(Style), typeof(RadListPicker));

        public static readonly BindableProperty ItemLengthProperty =
            BindableProperty.Create(nameof(ItemLength), typeof(double), typeof(RadListPicker), 40d);

        public static readonly BindableProperty ItemSpacingProperty =
            BindableProperty.Create(nameof(ItemSpacing), typeof(double), typeof(RadListPicker), 0d);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public string DisplayMemberPath
        {
            get => (string)GetValue(DisplayMemberPathProperty);
            set => SetValue(DisplayMemberPathProperty, value);
        }

        /// <summary>What the picker shows for its selected item (null while none is).</summary>
        public string DisplayString => (string)GetValue(DisplayStringProperty);

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public DataTemplate SelectedItemTemplate
        {
            get => (DataTemplate)GetValue(SelectedItemTemplateProperty);
            set => SetValue(SelectedItemTemplateProperty, value);
        }

        public Style ItemStyle
        {
            get => (Style)GetValue(ItemStyleProperty);
            set => SetValue(ItemStyleProperty, value);
        }

        public Style SelectedItemStyle
        {
            get => (Style)GetValue(SelectedItemStyleProperty);
            set => SetValue(SelectedItemStyleProperty, value);
        }

        public Style SelectionHighlightStyle
        {
            get => (Style)GetValue(SelectionHighlightStyleProperty);
            set => SetValue(SelectionHighlightStyleProperty, value);
        }

        public double ItemLength
        {
            get => (double)GetValue(ItemLengthProperty);
            set => SetValue(ItemLengthProperty, value);
        }

        public double ItemSpacing
        {
            get => (double)GetValue(ItemSpacingProperty);
            set => SetValue(ItemSpacingProperty, value);
        }

        protected override bool HasValue => SelectedItem != null;

        /// <summary>Stand-in only: the entries the popup lists, its ItemsSource.</summary>
        public IReadOnlyList<object> GetDisplayedItems() => ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        /// <summary>Stand-in only: a person opens the popup, taps this entry and accepts it; the popup closes (ignored while disabled).</summary>
        public void SimulateItemTap(object item)
        {
            if (!IsEnabled) return;
            SelectedItem = item;
            IsOpen = false;
        }

        private void UpdateDisplayString() =>
            SetValue(DisplayStringPropertyKey, SelectedItem == null ? null : PropertyPathReader.Display(SelectedItem, DisplayMemberPath));
    }
}
