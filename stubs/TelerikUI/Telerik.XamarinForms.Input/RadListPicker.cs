// Stand-in for Telerik UI for Xamarin (not served): RadListPicker and its bases (PickerContentView, RadPickerBase) and popup settings.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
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

        public string HeaderLabelText
        {
            get => (string)GetValue(HeaderLabelTextProperty);
            set => SetValue(HeaderLabelTextProperty, value);
        }
    }

    /// <summary>What all pickers share: the templates for the empty and the chosen state, and the popup settings.</summary>
    public abstract class RadPickerBase : PickerContentView
    {
        public static readonly BindableProperty PlaceholderTemplateProperty =
            BindableProperty.Create(nameof(PlaceholderTemplate), typeof(ControlTemplate), typeof(RadPickerBase));

        public static readonly BindableProperty DisplayTemplateProperty =
            BindableProperty.Create(nameof(DisplayTemplate), typeof(ControlTemplate), typeof(RadPickerBase));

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

        public PickerPopupSelectorSettings SelectorSettings
        {
            get => (PickerPopupSelectorSettings)GetValue(SelectorSettingsProperty);
            set => SetValue(SelectorSettingsProperty, value);
        }

        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadPickerBase), false, BindingMode.TwoWay);

        /// <summary>Whether the popup with the choices is open.</summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        private ICommand _toggleCommand;

        /// <summary>Opens or closes the popup (what the placeholder and display templates run when tapped).</summary>
        public ICommand ToggleCommand => _toggleCommand ?? (_toggleCommand = new Command(() => IsOpen = !IsOpen));

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (SelectorSettings != null) SetInheritedBindingContext(SelectorSettings, BindingContext);
        }
    }

    /// <summary>
    /// A picker over a list. <see cref="SelectedItem"/> binds two-way by default (choosing an entry in the popup sets it).
    /// It shows <see cref="RadPickerBase.PlaceholderTemplate"/> while nothing is picked and
    /// <see cref="RadPickerBase.DisplayTemplate"/> once something is (as its ControlTemplate, so their TemplateBindings
    /// reach the picker). The item styles and templates are kept for the popup a renderer would draw.
    /// </summary>
    public class RadListPicker : RadPickerBase
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadListPicker));

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(RadListPicker), null, BindingMode.TwoWay);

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

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SelectedItemProperty.PropertyName || propertyName == PlaceholderTemplateProperty.PropertyName
                || propertyName == DisplayTemplateProperty.PropertyName)
                ControlTemplate = SelectedItem == null ? PlaceholderTemplate : DisplayTemplate;
        }

        /// <summary>Stand-in only: the rows of the popup, the items of <see cref="ItemsSource"/>.</summary>
        public IList<object> GetDisplayedItems() => ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        /// <summary>Stand-in only: a tap on a row of the popup picks its item and closes the popup.</summary>
        public void SimulateItemTap(object item)
        {
            SelectedItem = item;
            IsOpen = false;
        }
    }
}
