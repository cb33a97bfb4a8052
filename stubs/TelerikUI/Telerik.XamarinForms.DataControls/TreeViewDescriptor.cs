// Stand-in for Telerik UI for Xamarin (not served): TreeViewDescriptor, which tells RadTreeView where the children of an item type are.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls
{
    /// <summary>
    /// For items of <see cref="TargetType"/> (or a subtype): the property holding their children
    /// (<see cref="ItemsSourcePath"/>), the text to show (<see cref="DisplayMemberPath"/>) and the template.
    /// </summary>
    public class TreeViewDescriptor : BindableObject
    {
        public static readonly BindableProperty TargetTypeProperty =
            BindableProperty.Create(nameof(TargetType), typeof(Type), typeof(TreeViewDescriptor));

        public static readonly BindableProperty ItemsSourcePathProperty =
            BindableProperty.Create(nameof(ItemsSourcePath), typeof(string), typeof(TreeViewDescriptor));

        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(TreeViewDescriptor));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(TreeViewDescriptor));

        public Type TargetType
        {
            get => (Type)GetValue(TargetTypeProperty);
            set => SetValue(TargetTypeProperty, value);
        }

        public string ItemsSourcePath
        {
            get => (string)GetValue(ItemsSourcePathProperty);
            set => SetValue(ItemsSourcePathProperty, value);
        }

        public string DisplayMemberPath
        {
            get => (string)GetValue(DisplayMemberPathProperty);
            set => SetValue(DisplayMemberPathProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }
    }
}
