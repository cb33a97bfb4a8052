/*
 * A Xamarin.Forms page base that keeps the page's native ToolbarItems in step with the bindable
 * ToolbarButtons collection. Setting ShowToolbarItems to true adds each visible button that is
 * missing and removes each hidden one, while false removes every button. RefreshToolbarItems acts
 * as a one-shot trigger: each change runs the same sync, then resets the property to false, with a
 * flag so that the reset does not sync again. The page also holds an animation color and type, and
 * clears IsBusy when Prism destroys it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Prism.Navigation;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Inspection.Management.Views.CustomPages
{
    public class VOrientationAwareContentPage : ContentPage, IDestructible
    {
        double _width;
        double _height;
        /// <summary>
        /// Hex accent used as the AnimationContentColor default on every platform other than
        /// Android.
        /// </summary>
        const string IOSACCENTCOLOR = "#2499CE";

        public bool RefreshToolbarItems
        {
            get { return (bool)GetValue(RefreshToolbarItemsProperty); }
            set { SetValue(RefreshToolbarItemsProperty, value); }
        }

        public System.Collections.ObjectModel.ObservableCollection<Controls.VToolBarItem> ToolbarButtons
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<Controls.VToolBarItem>)GetValue(ToolbarButtonsProperty); }
            set { SetValue(ToolbarButtonsProperty, value); }
        }

        public bool ShowToolbarItems
        {
            get { return (bool)GetValue(ShowToolbarItemsProperty); }
            set { SetValue(ShowToolbarItemsProperty, value); }
        }

        public Color AnimationContentColor
        {
            get { return (Color)GetValue(AnimationContentColorProperty); }
            set { SetValue(AnimationContentColorProperty, value); }
        }

        public AnimationType AnimationType
        {
            get { return (AnimationType)GetValue(AnimationTypeProperty); }
            set { SetValue(AnimationTypeProperty, value); }
        }

        public event EventHandler<PageOrientationEventArgs> OnOrientationChanged;
        /// <summary>
        /// Toggles so that the reset to false made inside OnRefreshToolbarItemsPropertyChanged is
        /// swallowed instead of being handled as a new refresh.
        /// </summary>
        private bool canRefreshToolBarItems = true;

        public VOrientationAwareContentPage()
        {
            Init();
            // The bindable default is null and UpdateToolBar enumerates this collection, so each
            // page gets its own empty one.
            ToolbarButtons = new System.Collections.ObjectModel.ObservableCollection<Controls.VToolBarItem>();
        }

        /// <summary>
        /// Called by Prism when the page is torn down; virtual so derived pages can release more
        /// state.
        /// </summary>
        public virtual void Destroy()
        {
            IsBusy = false;
        }

        void Init()
        {
            _width = Width;
            _height = Height;
        }

        /// <summary>
        /// Casts newValue to bool, so it is only used from the two bool property callbacks. The
        /// Contains checks keep a button from being added twice or removed when absent.
        /// </summary>
        private static void UpdateToolBar(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue != newValue)
            {
                if (bindable != null && bindable is VOrientationAwareContentPage)
                {
                    var page = bindable as VOrientationAwareContentPage;
                    // With buttons A visible and B hidden, A is added if missing and B is removed
                    // if present. Any ToolbarItems not in ToolbarButtons are left alone.
                    if ((bool)newValue == true)
                    {
                        foreach (Controls.VToolBarItem item in page.ToolbarButtons)
                        {
                            if (item.IsVisible)
                            {
                                if (!page.ToolbarItems.Contains(item))
                                {
                                    page.ToolbarItems.Add(item);
                                }
                            }
                            else
                            {
                                if (page.ToolbarItems.Contains(item))
                                {
                                    page.ToolbarItems.Remove(item);
                                }
                            }
                        }

                    }
                    else
                    {
                        foreach (Controls.VToolBarItem item in page.ToolbarButtons)
                        {
                            if (page.ToolbarItems.Contains(item))
                            {
                                page.ToolbarItems.Remove(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Trace: setting true with the flag set syncs using true, clears the flag and writes
        /// false. That write re-enters here with the flag clear and only sets it back. The sync
        /// uses newValue, so a refresh shows visible buttons whatever ShowToolbarItems holds.
        /// </summary>
        private static void OnRefreshToolbarItemsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var page = bindable as VOrientationAwareContentPage;
            if (page.canRefreshToolBarItems)
            {
                UpdateToolBar(bindable, oldValue, newValue);
                page.canRefreshToolBarItems = false;
                page.RefreshToolbarItems = false;
            }
            else
            {
                page.canRefreshToolBarItems = true;
            }
        }

        private static void OnShowToolbarItemsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            UpdateToolBar(bindable, oldValue, newValue);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        #region Bindable Properties

        public static readonly BindableProperty AnimationContentColorProperty =
            BindableProperty.Create(nameof(AnimationContentColor), typeof(Color), typeof(VOrientationAwareContentPage), (Device.RuntimePlatform == "Android" ? Color.Accent : Color.FromHex(IOSACCENTCOLOR)));

        public static readonly BindableProperty AnimationTypeProperty =
            BindableProperty.Create(nameof(AnimationType), typeof(AnimationType), typeof(VOrientationAwareContentPage), AnimationType.Animation7);

        public static readonly BindableProperty ToolbarButtonsProperty = BindableProperty.Create(nameof(ToolbarButtons), typeof(System.Collections.ObjectModel.ObservableCollection<Controls.VToolBarItem>), typeof(VOrientationAwareContentPage), null, BindingMode.TwoWay);

        public static readonly BindableProperty ShowToolbarItemsProperty =
            BindableProperty.Create(nameof(ShowToolbarItems), typeof(bool), typeof(VOrientationAwareContentPage), false, propertyChanged: OnShowToolbarItemsPropertyChanged);

        /// <summary>
        /// TwoWay so that the reset to false inside the callback flows back to the bound source,
        /// letting the next true count as a change.
        /// </summary>
        public static readonly BindableProperty RefreshToolbarItemsProperty =
            BindableProperty.Create(nameof(RefreshToolbarItems), typeof(bool), typeof(VOrientationAwareContentPage), false, BindingMode.TwoWay, null, OnRefreshToolbarItemsPropertyChanged);
        #endregion
    }
}
