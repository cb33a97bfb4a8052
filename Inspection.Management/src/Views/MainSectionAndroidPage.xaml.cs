/*
 * Drives the page's grouped section list. It installs the code-built group header and filter item
 * templates and expands or collapses groups to follow the view model's header selection. Header
 * taps and refresh messages both go through MyListView_GroupHeaderTapped. That method re-reads the
 * list's data view and groups, waits briefly, and then matches groups to the view model's previous
 * and current header contexts by their ParentNameWithCode value. The isRefresh flag, set by
 * RefreshData before its call, chooses between the tap path and the refresh path, and the
 * handler's finally block clears it.
 */
using Inspection.Management.Common;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Plugin.InputKit.Shared.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.XamarinForms.Common.Data;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;

using Telerik.XamarinForms.DataControls.ListView;
using Inspection.Management.Services;
using System.Threading.Tasks;
using Preferences = Xamarin.Essentials.Preferences;
using Prism.Ioc;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainSectionAndroidPage : VContentPage
    {
        // ItemSource for Grouped MainPage
        public IEnumerable<IDataGroup> _Groups { get; set; }
        /// <summary>
        /// Cached by each run of the tap handler. RefreshData acts only once this is non-null, so a
        /// refresh message that arrives before the data view has been read does nothing.
        /// </summary>
        public IDataViewCollection _DataView { get; set; }

        /// <summary>
        /// True only between RefreshData setting it and the end of the handler run it starts.
        /// </summary>
        bool isRefresh = false;
        public MainSectionAndroidPage()
        {
            InitializeComponent();
            // Every header and filter cell gets a new template instance with this page as its only
            // parent. The name Parent and the page's resources therefore resolve against this
            // page.
            MyListView.GroupHeaderTemplate = new DataTemplate(() => new SectionGroupHeaderTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
            FilterList.ItemTemplate = new DataTemplate(() => new FilterItemTemplate { parentValues = new object[] { this }, root = this }.LoadDataTemplate());
            MessagingCenter.Unsubscribe<MainSectionAndroidPage, Boolean>(this, MessagingTokens.RefreshDetailsToken);
            // A message sent with this token by a MainSectionAndroidPage sender, carrying a
            // Boolean, triggers a refresh.
            MessagingCenter.Subscribe<MainSectionAndroidPage, Boolean>(this, MessagingTokens.RefreshDetailsToken, (sender, arg) =>
            {
                RefreshData(arg);
            });
              }

        async void RefreshData(Boolean arg) {
           // UWP waits 20 ms before the refresh; other platforms go straight on.
           if (Device.RuntimePlatform == "UWP")
                {
                    await Task.Delay(20);
                }
            if (_DataView != null)
            {
                isRefresh = true;
                // Null sender and args are what the refresh path expects, and isRefresh must
                // already be set so the handler takes that branch.
                MyListView_GroupHeaderTapped(null, null);
            }
        }

        private async void MyListView_GroupHeaderTapped(object sender, GroupHeaderTapEventArgs eventArgs)
        {
            try
            {
                // Re-read on every call, so the groups reflect the list as it currently stands.
                _DataView = this?.MyListView?.GetDataView();
                _Groups = _DataView?.GetGroups(null);

                if (_DataView != null && _Groups != null && _Groups.Any())
               {
                    // Before groups are touched, the handler waits 150 ms on Android, 100 ms on
                    // iOS and 10 ms elsewhere.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        await Task.Delay(150);
                    }
                    else if (Device.RuntimePlatform == Device.iOS)
                    {
                        await Task.Delay(100);
                    }
                    else
                    {
                        await Task.Delay(10);
                    }

                    var VM = this?.BindingContext as MainSectionAndroidViewModel;
                    if (VM != null)
                    {
                        if (!isRefresh)
                        {
                            if (VM.PreviousHeaderContext != null && _Groups != null && _Groups.Any())
                            {
                                // Groups are matched by reading ParentNameWithCode through
                                // reflection on each key and comparing the values as strings. A
                                // key type without that property makes GetProperty return null, so
                                // GetValue throws, and the catch below logs it.
                                var PreviousGroup = _Groups.Where(x => Convert.ToString(x.Key.GetType().GetProperty("ParentNameWithCode").GetValue(x.Key, null)) ==
        Convert.ToString(VM.PreviousHeaderContext.Key.GetType().GetProperty("ParentNameWithCode").GetValue(VM.PreviousHeaderContext.Key, null)));
                                if (PreviousGroup != null && PreviousGroup.Any())
                                {
                                    // Only the first group with the previous header's name is
                                    // collapsed.
                                    _DataView.CollapseGroup(PreviousGroup.First());
                                }
                            }
                            if (VM.CurrentHeaderContext != null && _Groups != null && _Groups.Any())
                            {
                                var CurrentGroup = _Groups.Where(x => Convert.ToString(x.Key.GetType().GetProperty("ParentNameWithCode").GetValue(x.Key, null)) ==
                          Convert.ToString(VM.CurrentHeaderContext.Key.GetType().GetProperty("ParentNameWithCode").GetValue(VM.CurrentHeaderContext.Key, null)));
                                if (CurrentGroup != null && CurrentGroup.Any())
                                {
                                    // On a tap, the args' IsExpanded decides the action. A group
                                    // reported as expanded is collapsed; otherwise it is expanded
                                    // and scrolled into view. With null args, for example from a
                                    // direct call, it always expands.
                                    if (eventArgs != null && eventArgs.IsExpanded == true)
                                    {
                                        _DataView.CollapseGroup(CurrentGroup.First());
                                    }
                                    else
                                    {
                                        _DataView.ExpandGroup(CurrentGroup.First());
                                        MyListView.ScrollItemIntoView(CurrentGroup.First());
                                    }
                                }
                            }
                            isRefresh = false;
                        }
                        else
                        {
                            if (VM.CurrentHeaderContext != null && _Groups != null && _Groups.Any())
                            {
                                // On the refresh path, only UWP re-applies expansion: every group
                                // except the current one is collapsed, then the current one is
                                // expanded. Other platforms just clear the flag.
                                if (Device.RuntimePlatform == "UWP")
                                {
                                    var CurrentGroup = _Groups.FirstOrDefault(x => Convert.ToString(x.Key.GetType().GetProperty("ParentNameWithCode").GetValue(x.Key, null)) ==
                                      Convert.ToString(VM.CurrentHeaderContext.Key.GetType().GetProperty("ParentNameWithCode").GetValue(VM.CurrentHeaderContext.Key, null)));
                                    if (CurrentGroup != null)
                                    {
                                        foreach (var item in _Groups.Where(x => !x.Equals(CurrentGroup)))
                                        {
                                            _DataView.CollapseGroup(item);
                                        }
                                        _DataView.ExpandGroup(CurrentGroup);
                                    }
                                }
                                isRefresh = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures, including reflection errors, only reach debug output, so they are not
                // rethrown from this async void handler.
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                // Clears the flag on every exit, including when no data view or groups were found.
                isRefresh = false;
            }
        }
    }
}
