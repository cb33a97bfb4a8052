// Stand-in for Telerik UI for Xamarin (not served): the group and filter descriptors of RadListView.
using System;
using Telerik.XamarinForms.Common.Internal;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>One grouping level of a RadListView (each descriptor in GroupDescriptors adds a level).</summary>
    public abstract class GroupDescriptorBase : BindableObject
    {
        /// <summary>The group key of <paramref name="item"/>; items with equal keys (object.Equals) share a group.</summary>
        internal abstract object GetKey(object item);
    }

    /// <summary>Groups by the key <see cref="KeyExtractor"/> returns (null extractor: one null-key group).</summary>
    public class DelegateGroupDescriptor : GroupDescriptorBase
    {
        public static readonly BindableProperty KeyExtractorProperty =
            BindableProperty.Create(nameof(KeyExtractor), typeof(Func<object, object>), typeof(DelegateGroupDescriptor));

        public Func<object, object> KeyExtractor
        {
            get => (Func<object, object>)GetValue(KeyExtractorProperty);
            set => SetValue(KeyExtractorProperty, value);
        }

        internal override object GetKey(object item) => KeyExtractor?.Invoke(item);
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

    /// <summary>A filter of a RadListView; an item is shown only if every filter descriptor accepts it.</summary>
    public abstract class FilterDescriptorBase : BindableObject
    {
        internal abstract bool PassesFilter(object item);
    }

    /// <summary>Accepts the items <see cref="Filter"/> returns true for (a null filter accepts everything).</summary>
    public class DelegateFilterDescriptor : FilterDescriptorBase
    {
        public static readonly BindableProperty FilterProperty =
            BindableProperty.Create(nameof(Filter), typeof(Func<object, bool>), typeof(DelegateFilterDescriptor));

        public Func<object, bool> Filter
        {
            get => (Func<object, bool>)GetValue(FilterProperty);
            set => SetValue(FilterProperty, value);
        }

        internal override bool PassesFilter(object item) => Filter == null || Filter(item);
    }
}
