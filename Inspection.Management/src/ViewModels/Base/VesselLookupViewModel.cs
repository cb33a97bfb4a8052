using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels.Base
{
    /// <summary>
    /// Backs a searchable vessel picker shown in a popup. Changing SearchText starts a server
    /// search when the text is not blank and is at least three characters long; otherwise it
    /// empties VesselList, whose count is mirrored in VesselCount. Choosing a row marks it
    /// selected, the select command commits it and notifies SelectedItemChanged, and cancel
    /// restores the last committed item. Request counters make sure only the newest search fills
    /// the list and clears IsBusy.
    /// </summary>
    public class VesselLookupViewModel : BaseViewModel
    {
        #region Private_Variable        
        /// <summary>
        /// Invoked after the select command commits a choice; it may be left unset.
        /// </summary>
        public Action SelectedItemChanged;
        IServerConnectionService _ServerConnectionService;
        private string _SearchText;
        private bool _IsInEditMode;
        private ObservableCollection<PlanVesselDetails> _VesselList;
        private PlanVesselDetails _SelectedItem;
        private PlanVesselDetails _LookUpSelectedItem;
        /// <summary>
        /// Last committed selection, which the cancel command restores.
        /// </summary>
        private PlanVesselDetails _PreviousSelelectedItem;
        private bool _IsPopUpOpen;
        private int _PortCount;
        DelegateCommand<PlanVesselDetails> _SelectedItemCommand;
        DelegateCommand _OpenPopupCommand;
        DelegateCommand _SelectCommand;
        DelegateCommand _CancleCommand;
        /// <summary>
        /// Item currently flagged IsSelected, kept so it can be unflagged when another item is
        /// chosen.
        /// </summary>
        private PlanVesselDetails _prevSelectedItem;
        /// <summary>
        /// Incremented on every search text change, including changes that start no fetch.
        /// </summary>
        private int _SearchRequestId;
        /// <summary>
        /// Id of the most recently started fetch, used to decide which fetch may clear IsBusy.
        /// </summary>
        private int _ActiveSearchRequestId;
        #endregion

        #region Public_Properties

        public string SearchText
        {
            get => _SearchText;
            set
            {
                // SetProperty returns false for the same text, so reassigning it does not search
                // again.
                if (SetProperty(ref _SearchText, value))
                {
                    SearchVessel();
                }
            }
        }

        public bool IsInEditMode
        {
            get => _IsInEditMode;
            set => SetProperty(ref _IsInEditMode, value);
        }

        public ObservableCollection<PlanVesselDetails> VesselList
        {
            get => _VesselList;
            set => SetProperty(ref _VesselList, value);
        }
        public PlanVesselDetails SelectedItem
        {
            get => _SelectedItem;
            set
            {
                if (SetProperty(ref _SelectedItem, value))
                {
                }
            }
        }

        public PlanVesselDetails LookUpSelectedItem
        {
            get => _LookUpSelectedItem;
            set => SetProperty(ref _LookUpSelectedItem, value);
        }

        public bool IsPopUpOpen
        {
            get => _IsPopUpOpen;
            set => SetProperty(ref _IsPopUpOpen, value);
        }

        public int VesselCount
        {
            get => _PortCount;
            set => SetProperty(ref _PortCount, value);
        }

        public DelegateCommand<PlanVesselDetails> SelectedItemCommand => _SelectedItemCommand ?? (_SelectedItemCommand = new DelegateCommand<PlanVesselDetails>(SetSelectedItem));
        public DelegateCommand OpenPopupCommand => _OpenPopupCommand ?? (_OpenPopupCommand = new DelegateCommand(() =>
        {
            // Outside edit mode the popup stays closed.
            if (IsInEditMode)
            {
                IsPopUpOpen = true;
            }
        }));

        public DelegateCommand SelectCommand => _SelectCommand ?? (_SelectCommand = new DelegateCommand(() =>
        {
            _PreviousSelelectedItem = SelectedItem;
            IsPopUpOpen = false;
            SelectedItemChanged?.Invoke();
        }));

        public DelegateCommand CancleCommand => _CancleCommand ?? (_CancleCommand = new DelegateCommand(() =>
        {
            // If nothing was committed yet, this passes null, which clears the selection and
            // unflags the current item.
            SetSelectedItem(_PreviousSelelectedItem);
            IsPopUpOpen = false;
        }));
        #endregion

        #region Constructor

        public VesselLookupViewModel(IServerConnectionService serverConnectionService,
            ISecurityService securityService,
            INavigationService navigationService,
            IExceptionService exceptionService,
            IConnectivityService connectivityService,
            string title = null) : base(securityService, navigationService, exceptionService, connectivityService, title)
        {
            _ServerConnectionService = serverConnectionService;
            if (VesselList == null)
            {
                VesselList = new ObservableCollection<PlanVesselDetails>();
                VesselList.CollectionChanged += VesselList_CollectionChanged;
            }
        }

        #endregion

        #region Events
        private void VesselList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs on every Add and Clear, so loading five results reports 0 after the clear and
            // then 1 through 5.
            VesselCount = VesselList != null ? VesselList.Count() : 0;
        }

        private void SetSelectedItem(PlanVesselDetails selectedItem)
        {
            // Unflag the old item before flagging the new one, so the item tracked here is the
            // only one this class leaves marked.
            if(_prevSelectedItem != null)
            {
                _prevSelectedItem.IsSelected = false;
            }            
            SelectedItem = _prevSelectedItem = selectedItem;
            if (SelectedItem != null)
            {
                SelectedItem.IsSelected = true;
            }
        }
        #endregion

        #region Private_Methods

        private void SearchVessel()
        {
            // A short text also invalidates a running search. If "abc" starts fetch 1 and the user
            // then types "ab" (id 2), the list is cleared now, and fetch 1's response is dropped
            // at the staleness check because 1 differs from 2.
            _SearchRequestId++;
            if (!string.IsNullOrWhiteSpace(SearchText) && SearchText.Length >= 3)
            {
                // Fire-and-forget; exceptions are handled inside GetVesselsList.
                _ = GetVesselsList();
            }
            else
            {
                if (VesselList != null)
                {
                    VesselList.Clear();
                }
            }
        }

        private async Task GetVesselsList()
        {
            // Capture this fetch's id before awaiting, so later text changes can be detected.
            int requestId = _SearchRequestId;
            _ActiveSearchRequestId = requestId;
            IsBusy = true;
            try
            {
                CancellationToken token = GetCurrentCancellationToken();
                List<PlanVesselDetails> vesselList = null;

                // The response callback only stores the result, and the list is updated after the
                // call returns and the staleness check passes.
                await InvokeWebCallAsync(
                    async () =>
                    {
                        return await _ServerConnectionService.SearchVesselsByName(SearchText, token);
                    },
                    response =>
                    {
                        vesselList = response;
                    }, null, true, true, false, true);

                // A newer text change happened while waiting, so this response no longer matches
                // SearchText and is discarded.
                if (requestId != _SearchRequestId)
                {
                    return;
                }

                if (VesselList == null)
                {
                    VesselList = new ObservableCollection<PlanVesselDetails>();
                }
                // Clear and then add the items one at a time, each of which raises
                // CollectionChanged and updates VesselCount.
                VesselList.Clear();

                // A null or empty response leaves the list empty.
                if (vesselList != null && vesselList.Any())
                {
                    foreach (var item in vesselList)
                    {
                        VesselList.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
            }
            finally
            {
                // Only the most recently started fetch clears IsBusy; an older fetch finishing
                // after a newer one has started leaves the indicator on.
                if (_ActiveSearchRequestId == requestId)
                {
                    IsBusy = false;
                }
            }
        }
        #endregion
    }
}
