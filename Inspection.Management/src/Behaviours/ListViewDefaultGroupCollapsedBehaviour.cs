/*
 * Collapses the groups of a RadListView whenever the bound view model raises OnInitializeCompleted
 * or RaiseRefreshView. At most one group is left open: the group whose key property named by
 * MatchKeyName converts to a string equal to CurrentHeaderMatchValue. Attaching hooks
 * BindingContextChanged. Each context change moves the two view-model subscriptions onto the new
 * BaseViewModel, and RefeshView routes both events into Bindable_NativeControlLoaded with the
 * stored list view. That method waits briefly, then collapses the groups in the control's data
 * view.
 */
using System;
using System.Linq;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using ListView = Telerik.XamarinForms.DataControls.ListView;

namespace Inspection.Management.Behaviours
{
    public class ListViewDefaultGroupCollapsedBehaviour : Behavior<RadListView>
    {
        public static readonly BindableProperty CurrentHeaderContextProperty =
          BindableProperty.Create("CurrentHeaderContext", typeof(ListView.GroupHeaderContext), typeof(ListViewDefaultGroupCollapsedBehaviour), default(ListView.GroupHeaderContext));

        /// <summary>
        /// Compared with each group's key value. When it is null, every group is collapsed and none
        /// is kept open.
        /// </summary>
        public static readonly BindableProperty CurrentHeaderMatchValueProperty =
          BindableProperty.Create("CurrentHeaderMatchValue", typeof(string), typeof(ListViewDefaultGroupCollapsedBehaviour), default(string));

        /// <summary>
        /// Name of the property read by reflection from each group's Key. If it is null or names no
        /// property on the key type, the lookup throws, and the catch in
        /// Bindable_NativeControlLoaded swallows the exception.
        /// </summary>
        public static readonly BindableProperty MatchKeyNameProperty =
         BindableProperty.Create("MatchKeyName", typeof(string), typeof(ListViewDefaultGroupCollapsedBehaviour), default(string));


        public ListView.GroupHeaderContext CurrentHeaderContext // ...and here's the property for it
        {
            get => (ListView.GroupHeaderContext)GetValue(CurrentHeaderContextProperty);
            set => SetValue(CurrentHeaderContextProperty, value);
        }

        public string CurrentHeaderMatchValue // ...and here's the property for it
        {
            get
            {
                return (string)GetValue(CurrentHeaderMatchValueProperty);
            }
            set
            {
                SetValue(CurrentHeaderMatchValueProperty, value);
            }
        }

        public string MatchKeyName // ...and here's the property for it
        {
            get => (string)GetValue(MatchKeyNameProperty);
            set => SetValue(MatchKeyNameProperty, value);
        }

        /// <summary>
        /// The list view this behaviour is attached to. RefeshView passes it as the sender, because
        /// the view-model events carry no sender.
        /// </summary>
        private RadListView _bindable = default;
        /// <summary>
        /// View model whose events are currently routed to RefeshView. It is kept so that a context
        /// change or a detach can remove exactly those handlers.
        /// </summary>
        private Inspection.Management.ViewModels.Base.BaseViewModel _subscribedVm;
        /// <summary>
        /// Does nothing when no view model is held, so it can run before every resubscribe and
        /// again on detach.
        /// </summary>
        private void UnsubscribeVm()
        {
            if (_subscribedVm != null)
            {
                _subscribedVm.OnInitializeCompleted -= RefeshView;
                _subscribedVm.RaiseRefreshView -= RefeshView;
                _subscribedVm = null;
            }
        }
        protected override void OnAttachedTo(RadListView bindable)
        {
            base.OnAttachedTo(bindable);
            _bindable = bindable;
            bindable.BindingContextChanged += Bindable_BindingContextChanged;
        }

        private void Bindable_BindingContextChanged(object sender, EventArgs e)
        {
            // Unsubscribing first keeps at most one view model wired up, so a replaced context can
            // no longer trigger a refresh. A context that is not a BaseViewModel leaves no
            // subscription at all.
            UnsubscribeVm();
            if (_bindable != null && _bindable.BindingContext != null)
            {
                if (_bindable.BindingContext is Inspection.Management.ViewModels.Base.BaseViewModel vm)
                {
                    vm.OnInitializeCompleted += RefeshView;
                    vm.RaiseRefreshView += RefeshView;
                    _subscribedVm = vm;
                }
            }
        }

        /// <summary>
        /// Passing null EventArgs has no effect, because the handler never reads its second
        /// argument.
        /// </summary>
        private void RefeshView() =>
            Bindable_NativeControlLoaded(_bindable, null);

        protected override void OnDetachingFrom(RadListView bindable)
        {
            bindable.BindingContextChanged -= Bindable_BindingContextChanged;
            UnsubscribeVm();
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// This is async void, so nothing reaches the caller: every exception, including reflection
        /// failures, ends in the empty catch. The delay before the groups are read is 150 ms on
        /// Android and other platforms and 100 ms on iOS.
        /// </summary>
        private async void Bindable_NativeControlLoaded(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    await System.Threading.Tasks.Task.Delay(150);
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    await System.Threading.Tasks.Task.Delay(100);
                }
                else
                {
                    await System.Threading.Tasks.Task.Delay(150);
                }
                var r = (RadListView)sender;
                var info = r?.GetDataView();
                // Continues only when the list view, its data view and at least one group exist.
                // Any null turns the comparison false instead of throwing.
                if (info?.GetGroups(null)?.ToList()?.Any() == true)
                {
                    {
                        if (CurrentHeaderMatchValue != null)
                        {
                            // Picks the first group whose key property, passed through
                            // Convert.ToString, equals the match value exactly. For example,
                            // MatchKeyName "Id" with value "3" matches a key whose Id is 3. With
                            // no match, CurrentGroup is null and the loop below collapses every
                            // group.
                            var CurrentGroup = info.GetGroups(null)?.FirstOrDefault(x => Convert.ToString(x.Key.GetType().GetProperty(MatchKeyName).GetValue(x.Key, null)) == this.CurrentHeaderMatchValue);

                            // The matched group is not expanded here; it simply keeps whatever
                            // state it already had.
                            foreach (var item in info.GetGroups(null)?.Where(x => x.Equals(CurrentGroup) == false))
                            {
                                info.CollapseGroup(item);
                            }

                            // Only UWP scrolls the matched group into view.
                            if (Device.RuntimePlatform == Device.UWP)
                            {
                                r.ScrollItemIntoView(CurrentGroup);
                            }
                        }
                        else
                        {
                            foreach (var item in info.GetGroups(null))
                            {
                                info.CollapseGroup(item);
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
