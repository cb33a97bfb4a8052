/*
 * Adds a bindable visibility flag to a toolbar item, which shows or hides it by adding it to or
 * removing it from its parent page's toolbar list. Each visibility change queues that list edit on
 * the main thread.
 */
using System;
using Xamarin.Forms;

namespace Inspection.Management.Controls
{
    public class VToolBarItem : ToolbarItem
    {
        /// <summary>
        /// Defaults to true, so a new item counts as visible without any callback running.
        /// </summary>
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VToolBarItem), true,
                propertyChanged: OnIsVisibleChanged);


        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(ToolbarItemPosition), typeof(VToolBarItem), ToolbarItemPosition.Right,
                propertyChanged: OnPositionChanged);


        public bool IsVisible
        {
            get => (bool) GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public ToolbarItemPosition Position
        {
            get => (ToolbarItemPosition) GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        private static void OnIsVisibleChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // Changes made before the item has a parent are ignored, so hiding takes effect only
            // once it is attached.
            if (!(bindable is VToolBarItem item)||item.Parent == null) return;
            // The parent must be a ContentPage; any other parent makes this cast throw.
            var toolbarItems = ((ContentPage) item.Parent).ToolbarItems;
            if ((bool)newvalue)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Stops the item from being added twice when visibility is set to true again.
                    if (!toolbarItems.Contains(item))
                    {
                        toolbarItems.Add(item);
                    }
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    toolbarItems.Remove(item);
                });
            }
        }

        private static void OnPositionChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }
    }
}
