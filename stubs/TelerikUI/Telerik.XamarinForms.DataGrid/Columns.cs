// Stand-in for Telerik UI for Xamarin (not served): the columns of RadDataGrid (text, numerical and template columns).
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataGrid
{
    /// <summary>How a column's width is decided.</summary>
    public enum DataGridColumnSizeMode
    {
        Stretch,
        Auto,
        Fixed,
    }

    /// <summary>
    /// A column of a RadDataGrid: the item property it shows (<see cref="PropertyName"/>), its header and its sizing.
    /// Columns take the grid's BindingContext, so their properties can be bound to the page's view model.
    /// </summary>
    public abstract class DataGridColumn : BindableObject
    {
        public static readonly BindableProperty PropertyNameProperty =
            BindableProperty.Create(nameof(PropertyName), typeof(string), typeof(DataGridColumn));

        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(object), typeof(DataGridColumn));

        public static readonly BindableProperty SizeModeProperty =
            BindableProperty.Create(nameof(SizeMode), typeof(DataGridColumnSizeMode), typeof(DataGridColumn), DataGridColumnSizeMode.Stretch);

        public static readonly BindableProperty WidthProperty =
            BindableProperty.Create(nameof(Width), typeof(double), typeof(DataGridColumn), -1d);

        public static readonly BindableProperty MinWidthProperty =
            BindableProperty.Create(nameof(MinWidth), typeof(double), typeof(DataGridColumn), 0d);

        public static readonly BindableProperty MaxWidthProperty =
            BindableProperty.Create(nameof(MaxWidth), typeof(double), typeof(DataGridColumn), double.PositiveInfinity);

        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(DataGridColumn), true);

        public static readonly BindableProperty CanUserEditProperty =
            BindableProperty.Create(nameof(CanUserEdit), typeof(bool), typeof(DataGridColumn), true);

        public static readonly BindableProperty CanUserResizeProperty =
            BindableProperty.Create(nameof(CanUserResize), typeof(bool), typeof(DataGridColumn), true);

        public static readonly BindableProperty SortMemberPathProperty =
            BindableProperty.Create(nameof(SortMemberPath), typeof(string), typeof(DataGridColumn));

        public static readonly BindableProperty FooterTemplateProperty =
            BindableProperty.Create(nameof(FooterTemplate), typeof(DataTemplate), typeof(DataGridColumn));

        /// <summary>The view of the column's filter (a filter control over the column's property), kept for the renderer that would show it.</summary>
        public static readonly BindableProperty FilterControlTemplateProperty =
            BindableProperty.Create(nameof(FilterControlTemplate), typeof(DataTemplate), typeof(DataGridColumn));

        /// <summary>The style of the view a cell shows its content in (settable as an attached property too).</summary>
        public static readonly BindableProperty CellContentStyleProperty =
            BindableProperty.Create(nameof(CellContentStyle), typeof(Style), typeof(DataGridColumn));

        public static Style GetCellContentStyle(BindableObject column) => (Style)column.GetValue(CellContentStyleProperty);

        public static void SetCellContentStyle(BindableObject column, Style value) => column.SetValue(CellContentStyleProperty, value);

        public string PropertyName
        {
            get => (string)GetValue(PropertyNameProperty);
            set => SetValue(PropertyNameProperty, value);
        }

        /// <summary>Text or a view.</summary>
        public object Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public DataGridColumnSizeMode SizeMode
        {
            get => (DataGridColumnSizeMode)GetValue(SizeModeProperty);
            set => SetValue(SizeModeProperty, value);
        }

        public double Width
        {
            get => (double)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        public double MinWidth
        {
            get => (double)GetValue(MinWidthProperty);
            set => SetValue(MinWidthProperty, value);
        }

        public double MaxWidth
        {
            get => (double)GetValue(MaxWidthProperty);
            set => SetValue(MaxWidthProperty, value);
        }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public bool CanUserEdit
        {
            get => (bool)GetValue(CanUserEditProperty);
            set => SetValue(CanUserEditProperty, value);
        }

        public bool CanUserResize
        {
            get => (bool)GetValue(CanUserResizeProperty);
            set => SetValue(CanUserResizeProperty, value);
        }

        public string SortMemberPath
        {
            get => (string)GetValue(SortMemberPathProperty);
            set => SetValue(SortMemberPathProperty, value);
        }

        public DataTemplate FooterTemplate
        {
            get => (DataTemplate)GetValue(FooterTemplateProperty);
            set => SetValue(FooterTemplateProperty, value);
        }

        public DataTemplate FilterControlTemplate
        {
            get => (DataTemplate)GetValue(FilterControlTemplateProperty);
            set => SetValue(FilterControlTemplateProperty, value);
        }

        public Style CellContentStyle
        {
            get => (Style)GetValue(CellContentStyleProperty);
            set => SetValue(CellContentStyleProperty, value);
        }
    }

    /// <summary>
    /// A column showing text: the <see cref="PropertyName"/> value of each item, or what <see cref="Binding"/> gives
    /// (a binding object the column keeps, evaluated against each item, not bound to the column itself).
    /// </summary>
    public class DataGridTextColumn : DataGridColumn
    {
        public static readonly BindableProperty IsReadOnlyProperty =
            BindableProperty.Create(nameof(IsReadOnly), typeof(bool), typeof(DataGridTextColumn), false);

        public static readonly BindableProperty HorizontalOptionsProperty =
            BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(DataGridTextColumn), LayoutOptions.Fill);

        public static readonly BindableProperty StyleProperty =
            BindableProperty.Create(nameof(Style), typeof(Style), typeof(DataGridTextColumn));

        /// <summary>How a cell's text is obtained from its item (null: the PropertyName value).</summary>
        public BindingBase Binding { get; set; }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public LayoutOptions HorizontalOptions
        {
            get => (LayoutOptions)GetValue(HorizontalOptionsProperty);
            set => SetValue(HorizontalOptionsProperty, value);
        }

        /// <summary>The style of the cell's label.</summary>
        public Style Style
        {
            get => (Style)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }
    }

    /// <summary>A column showing a number (the PropertyName value of each item).</summary>
    public class DataGridNumericalColumn : DataGridColumn
    {
    }

    /// <summary>A column whose cells are built from <see cref="CellContentTemplate"/> (bound to the row's item).</summary>
    public class DataGridTemplateColumn : DataGridColumn
    {
        public static readonly BindableProperty CellContentTemplateProperty =
            BindableProperty.Create(nameof(CellContentTemplate), typeof(DataTemplate), typeof(DataGridTemplateColumn));

        public DataTemplate CellContentTemplate
        {
            get => (DataTemplate)GetValue(CellContentTemplateProperty);
            set => SetValue(CellContentTemplateProperty, value);
        }
    }
}
