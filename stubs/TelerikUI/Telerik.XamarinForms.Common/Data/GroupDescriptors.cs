// Stand-in for Telerik UI for Xamarin (not served): the group descriptors of RadDataGrid (by key lookup or by property).
using System.ComponentModel;
using Telerik.XamarinForms.Common.Internal;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Common.Data
{
    /// <summary>
    /// One grouping level of a RadDataGrid. Each descriptor in the grid's GroupDescriptors adds a level;
    /// groups of a level are ordered by key in <see cref="SortDirection"/> when the keys are comparable,
    /// else by first appearance.
    /// </summary>
    public abstract class GroupDescriptorBase : BindableObject
    {
        public static readonly BindableProperty SortDirectionProperty =
            BindableProperty.Create(nameof(SortDirection), typeof(ListSortDirection), typeof(GroupDescriptorBase), ListSortDirection.Ascending);

        public ListSortDirection SortDirection
        {
            get => (ListSortDirection)GetValue(SortDirectionProperty);
            set => SetValue(SortDirectionProperty, value);
        }

        /// <summary>The group key of <paramref name="item"/>.</summary>
        internal abstract object GetKey(object item);
    }

    /// <summary>Groups by the key an <see cref="IKeyLookup"/> returns (null lookup: every item in one null-key group).</summary>
    public class DelegateGroupDescriptor : GroupDescriptorBase
    {
        public static readonly BindableProperty KeyLookupProperty =
            BindableProperty.Create(nameof(KeyLookup), typeof(IKeyLookup), typeof(DelegateGroupDescriptor));

        public IKeyLookup KeyLookup
        {
            get => (IKeyLookup)GetValue(KeyLookupProperty);
            set => SetValue(KeyLookupProperty, value);
        }

        internal override object GetKey(object item) => KeyLookup?.GetKey(item);
    }

    /// <summary>Groups by the value of a (possibly dotted) property path of each item.</summary>
    public class PropertyGroupDescriptor : GroupDescriptorBase
    {
        public static readonly BindableProperty PropertyNameProperty =
            BindableProperty.Create(nameof(PropertyName), typeof(string), typeof(PropertyGroupDescriptor));

        public string PropertyName
        {
            get => (string)GetValue(PropertyNameProperty);
            set => SetValue(PropertyNameProperty, value);
        }

        internal override object GetKey(object item) => PropertyPathReader.Read(item, PropertyName);
    }
}
