/*
 * Forwards taps on SectionHierarchy nodes of a RadTreeView to a bound ICommand. When
 * ExpandCollapseManually is true, it then sets the node's expansion from the item's IsCollapsed
 * flag. Attaching subscribes to the tree's collapse, expand and tap events. Detaching removes
 * those handlers and clears the stored tree, which the tap handler uses to expand or collapse
 * nodes.
 */
using System;
using System.Windows.Input;
using Inspection.Management.Model.Entities.Shared;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.TreeView;
using Xamarin.Forms;

namespace Inspection.Management.Behaviours
{
    public class RadTreeViewCustomBehaviours : Behavior<RadTreeView>
    {
        /// <summary>
        /// Defaults to false. In that case a tap only runs the command and leaves expansion to the
        /// tree itself.
        /// </summary>
        public static readonly BindableProperty ExpandCollapseManuallyProperty =
         BindableProperty.Create(nameof(ExpandCollapseManually), typeof(bool), typeof(RadTreeViewCustomBehaviours), false);

        public bool ExpandCollapseManually // ...and here's the property for it
        {
            get
            {
                return (bool)GetValue(ExpandCollapseManuallyProperty);
            }
            set
            {
                SetValue(ExpandCollapseManuallyProperty, value);
            }
        }

        public static readonly BindableProperty ItemTappedProperty =
        BindableProperty.Create("ItemTapped", typeof(ICommand), typeof(RadTreeViewCustomBehaviours), default(ICommand));

        public ICommand ItemTapped // ...and here's the property for it
        {
            get
            {
                return (ICommand)GetValue(ItemTappedProperty);
            }
            set
            {
                SetValue(ItemTappedProperty, value);
            }
        }

        /// <summary>
        /// Tree that Bindable_ItemTapped expands and collapses. It is set on attach and cleared on
        /// detach.
        /// </summary>
        RadTreeView _bindable;
        protected override void OnAttachedTo(RadTreeView bindable)
        {
            if (bindable != null)
            {
                _bindable = bindable;
                bindable.ItemCollapsed += Bindable_ItemCollapsed;
                bindable.ItemExpanded += Bindable_ItemExpanded;
                bindable.ItemTapped += Bindable_ItemTapped;
            }
            base.OnAttachedTo(bindable);
        }

        private void Bindable_ItemExpanded(object sender, TreeViewItemEventArgs e)
        {
        }

        private void Bindable_ItemCollapsed(object sender, TreeViewItemEventArgs e)
        {
        }

        protected override void OnDetachingFrom(RadTreeView bindable)
        {
            if (bindable != null)
            {
                bindable.ItemCollapsed -= Bindable_ItemCollapsed;
                bindable.ItemExpanded -= Bindable_ItemExpanded;
                bindable.ItemTapped -= Bindable_ItemTapped;
            }
            _bindable = null;
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// Nothing happens unless a command is bound and the tapped item is a SectionHierarchy;
        /// other item types are ignored. Exceptions from the command or from the tree are
        /// swallowed.
        /// </summary>
        private void Bindable_ItemTapped(object sender, TreeViewItemEventArgs eventArgs)
        {
            try
            {
                if (this.ItemTapped != null)
                {
                    var item = eventArgs.Item;
                    if (item is SectionHierarchy sectionHierarchy)
                    {
                        // IsCollapsed is read after the command runs, so any change the command
                        // makes to it decides whether the node is collapsed or expanded below.
                        this.ItemTapped?.Execute(eventArgs.Item);

                        if (ExpandCollapseManually)
                        {
                            if (sectionHierarchy.IsCollapsed)
                            {
                                _bindable.Collapse(eventArgs.Item);
                            }
                            else
                            {
                                _bindable.Expand(eventArgs.Item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
