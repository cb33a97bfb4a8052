/*
 * Backs a port lookup popup. Text typed into SearchText is sent to the server as a paged port
 * search once it has at least three characters, and the results fill PortList, whose count is
 * mirrored in PortCount. Each text change bumps a request counter, so a response that arrives
 * after newer input is dropped. Picking an item flags it as selected, SelectCommand commits that
 * choice and closes the popup, and CancleCommand restores the last committed item.
 */
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace Inspection.Management.ViewModels.Base
{
    public class PortLookupViewModel : BaseViewModel
    {
        private IServerConnectionService _ServerConnectionService;
        #region LookupProperty
        
        private string _SearchText;
        public string SearchText
        {
            get => _SearchText;
            set
            {
                // SearchPort runs only when the value actually changes, so assigning the same text
                // again sends no request.
                if (SetProperty(ref _SearchText, value))
                {
                    SearchPort();
                }
            }
        }
        private ObservableCollection<PortDetail> _PortList;
        public ObservableCollection<PortDetail> PortList
        {
            get => _PortList;
            set => SetProperty(ref _PortList, value);
        }

        private PortDetail _SelectedItem;
        public PortDetail SelectedItem
        {
            get => _SelectedItem;
            set => SetProperty(ref _SelectedItem, value);
        }
        private PortDetail _LookUpSelectedItem;
        public PortDetail LookUpSelectedItem
        {
            get => _LookUpSelectedItem;
            set => SetProperty(ref _LookUpSelectedItem, value);
        }
        /// <summary>
        /// The item last confirmed through SelectCommand, which CancleCommand restores. It is
        /// separate from _prevSelectedItem, which tracks whose IsSelected flag is currently on.
        /// </summary>
        private PortDetail _PreviousSelelectedItem;
        private bool _IsPopUpOpen;
        public bool IsPopUpOpen
        {
            get => _IsPopUpOpen;
            set => SetProperty(ref _IsPopUpOpen, value);
        }
        /// <summary>
        /// Kept equal to PortList's count by PortList_CollectionChanged on every Add and Clear.
        /// </summary>
        private int _PortCount;
        public int PortCount
        {
            get => _PortCount;
            set => SetProperty(ref _PortCount, value);
        }

        private DelegateCommand<PortDetail> _SelectedItemCommand;
        public DelegateCommand<PortDetail> SelectedItemCommand
        {
            get => _SelectedItemCommand ?? (_SelectedItemCommand = new DelegateCommand<PortDetail>(SetSelectedItem));
        }
        private DelegateCommand _OpenPopupCommand;
        public DelegateCommand OpenPopupCommand
        {
            get => _OpenPopupCommand ?? (_OpenPopupCommand = new DelegateCommand(() =>
            {
                IsPopUpOpen = true;
            }));
        }
        private DelegateCommand _SelectCommand;
        public DelegateCommand SelectCommand
        {
            get => _SelectCommand ?? (_SelectCommand = new DelegateCommand(() =>
            {
                _PreviousSelelectedItem = SelectedItem;
                IsPopUpOpen = false;
            }));
        }

        private DelegateCommand _CancleCommand;
        public DelegateCommand CancleCommand
        {
            get => _CancleCommand ?? (_CancleCommand = new DelegateCommand(() =>
            {
                // If nothing was ever committed this passes null, which unflags the current item
                // and leaves SelectedItem null.
                SetSelectedItem(_PreviousSelelectedItem);
                IsPopUpOpen = false;
            }));
        }

        /// <summary>
        /// The item whose IsSelected flag SetSelectedItem last turned on, so it can be turned off
        /// when another item is picked.
        /// </summary>
        PortDetail _prevSelectedItem;
        private int _SearchRequestId;
        #endregion


        public PortLookupViewModel(IServerConnectionService serverConnectionService
           , ISecurityService securityService
               , INavigationService navigationService
               , IExceptionService exceptionService
               , IConnectivityService connectivityService
               , string title = null)
            : base(securityService
                   , navigationService
                   , exceptionService
                   , connectivityService
                   , title)
        {
            _ServerConnectionService = serverConnectionService;
            if (PortList == null)
            {
                PortList = new ObservableCollection<PortDetail>();
                PortList.CollectionChanged += PortList_CollectionChanged;
            }
        }
        private void PortList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PortCount = PortList != null ? PortList.Count() : 0;
        }
        private void SetSelectedItem(PortDetail selectedItem)
        {
            if (_prevSelectedItem != null)
            {
                _prevSelectedItem.IsSelected = false;
            }

            // The old item was unflagged above, so at most one item made selected through here
            // carries IsSelected at a time.
            SelectedItem = _prevSelectedItem = selectedItem;

            if (SelectedItem != null)
            {
                SelectedItem.IsSelected = true;
            }

        }

        private void SearchPort()
        {
            // Incremented even when no request is sent, so shortening the text while a search is
            // pending also invalidates that search.
            _SearchRequestId++;
            // Length counts every character, so "Rot" searches while "Ro" clears the list.
            // Whitespace-only text never searches.
            if (!string.IsNullOrWhiteSpace(SearchText) && SearchText.Length >= 3)
            {
                _ = GetPortsList(SearchText);
            }
            else
            {
                if (PortList != null)
                    PortList.Clear();
            }
        }

        private async Task GetPortsList(string SearchText)
        {
            IsBusy = true;
            try
            {
                var token = GetCurrentCancellationToken();
                // Captured before the first await, so it equals the id SearchPort has just set.
                var requestId = _SearchRequestId;
                PagedRequest<SearchPortRequest> searchPortRequest = null;
                if (searchPortRequest == null)
                {
                    searchPortRequest = new PagedRequest<SearchPortRequest>()
                    {
                        RequestEntity = new SearchPortRequest()
                        {
                            PortName = SearchText
                        }
                    };
                }
                List<PortDetail> portList = null;
                await InvokeWebCallAsync(async () =>
                {
                    return await _ServerConnectionService.SearchPortsPaged(searchPortRequest, token);
                }, (response) =>
                {
                    // If this callback does not run, portList stays null and the list below is
                    // only cleared.
                    portList = response.Result;
                });
                // Example: typing "Rot" sends request 2, then typing "Rott" makes the counter 3
                // before request 2 returns. Request 2's result is dropped here, and only request 3
                // fills the list.
                if (requestId != _SearchRequestId)
                    return;
                if (PortList == null)
                {
                    PortList = new ObservableCollection<PortDetail>();
                    PortList.CollectionChanged += PortList_CollectionChanged;
                }
                // Clearing and adding one by one raises CollectionChanged for each change, so
                // PortCount follows every step.
                PortList.Clear();
                if (portList != null && portList.Any())
                {
                    foreach (PortDetail port in portList)
                    {
                        PortList.Add(port);
                    }
                }
            }
            catch (Exception exp)
            {
                // Failures are logged under the runtime type's name rather than rethrown, since
                // the caller does not await this task.
                ExceptionService.Error(GetType().Name, exp);
            }
            finally
            {
                // Reset on every exit, including when the response was dropped as stale.
                IsBusy = false;
            }
        }
    }
}
