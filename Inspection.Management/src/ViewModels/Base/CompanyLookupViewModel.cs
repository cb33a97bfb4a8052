/*
 * Backs a company lookup popup. Typing three or more non-blank characters into the search text
 * starts a server search whose results replace the bound company list, and shorter or blank text
 * clears the list instead. Selection is tracked in two ways: an IsSelected flag is moved from item
 * to item as picks are made, and a remembered confirmed item is updated by the select command and
 * restored by the cancel command before the popup closes. The company count follows the list
 * through its change event. Passing a company id runs the same search and takes the first result
 * as both the selected and the confirmed item.
 */
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Inspection.Management.ViewModels.Base
{
    public class CompanyLookupViewModel : BaseViewModel
    {
        #region variables
        /// <summary>
        /// Issues the paged company search in GetCompanyList.
        /// </summary>
        IServerConnectionService _ServerConnectionService;


        private string _SearchText;
        private ObservableCollection<CompanyDetail> _CompanyList;
        private CompanyDetail _SelectedItem;
        private CompanyDetail _LookUpSelectedItem;
        /// <summary>
        /// Last confirmed selection, written by SelectCommand and by the default-company load, and
        /// put back by CancleCommand.
        /// </summary>
        private CompanyDetail _PreviousSelelectedItem;
        private bool _IsPopUpOpen;
        private int _CompanyCount;
        private bool _IsInEditMode;
        #endregion

        #region Properties
        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                // Searches only when the text actually changes, so assigning the same value again
                // does not repeat the server call.
                if (SetProperty(ref _SearchText, value))
                {
                    SearchCompany();
                }
            }
        }

        public ObservableCollection<CompanyDetail> CompanyList
        {
            get { return _CompanyList; }
            set { SetProperty(ref _CompanyList, value); }
        }

        public CompanyDetail SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                SetProperty(ref _SelectedItem, value);
            }
        }

        public CompanyDetail LookUpSelectedItem
        {
            get { return _LookUpSelectedItem; }
            set
            {
                SetProperty(ref _LookUpSelectedItem, value);
            }
        }

        public bool IsPopUpOpen
        {
            get { return _IsPopUpOpen; }
            set
            {
                SetProperty(ref _IsPopUpOpen, value);
            }
        }

        public int CompanyCount
        {
            get { return _CompanyCount; }
            set { SetProperty(ref _CompanyCount, value); }
        }


        public bool IsInEditMode
        {
            get { return _IsInEditMode; }
            set
            {
                SetProperty(ref _IsInEditMode, value);
            }
        }

        #endregion


        #region command

        DelegateCommand<CompanyDetail> _SelectedItemCommand;
        /// <summary>
        /// Command to mark a company as selected
        /// </summary>
        public DelegateCommand<CompanyDetail> SelectedItemCommand => _SelectedItemCommand ?? (_SelectedItemCommand = new DelegateCommand<CompanyDetail>(SetSelectedItem));


        DelegateCommand _OpenPopupCommand;
        /// <summary>
        /// Command to open the lookup popup
        /// </summary>
        public DelegateCommand OpenPopupCommand => _OpenPopupCommand ?? (_OpenPopupCommand = new DelegateCommand(() =>
        {
            IsPopUpOpen = true;
        }));

        DelegateCommand _SelectCommand;
        /// <summary>
        /// Command to confirm the selection and close the popup
        /// </summary>
        public DelegateCommand SelectCommand => _SelectCommand ?? (_SelectCommand = new DelegateCommand(() =>
        {
            _PreviousSelelectedItem = SelectedItem;
            IsPopUpOpen = false;
        }));

        DelegateCommand _CancleCommand;
        /// <summary>
        /// Command to restore the previous selection and close the popup
        /// </summary>
        public DelegateCommand CancleCommand => _CancleCommand ?? (_CancleCommand = new DelegateCommand(() =>
        {
            // Going through SetSelectedItem clears the IsSelected flag on the abandoned pick
            // before the confirmed item is flagged again.
            SetSelectedItem(_PreviousSelelectedItem);
            IsPopUpOpen = false;
        }));

        #endregion


        /// <summary>
        /// Item whose IsSelected flag is currently set, kept so the next pick can clear it; unlike
        /// _PreviousSelelectedItem, it changes on every pick, not only on confirmation.
        /// </summary>
        CompanyDetail _prevSelectedItem = null;

        public CompanyLookupViewModel(IServerConnectionService serverConnectionService,
            ISecurityService securityService,
           INavigationService navigationService, IExceptionService exceptionService,
          IConnectivityService connectivityService,
         string title = null)
         : base(securityService, navigationService, exceptionService, connectivityService, title)
        {
            _ServerConnectionService = serverConnectionService;
            if (CompanyList == null)
            {
                CompanyList = new ObservableCollection<CompanyDetail>();
                // The count handler is attached to this collection instance, so CompanyCount
                // follows the Clear and Add calls made on it in GetCompanyList.
                CompanyList.CollectionChanged += CompanyList_CollectionChanged;
            }
        }


        public void checkandSetDefaultCompany(String CompanyId)
        {
            // The search is started without being awaited, so the default company is selected only
            // later, once the response has arrived; the current SearchText is still sent as the
            // name filter.
            var t = GetCompanyList(CompanyId);
        }

        #region event
        private void CompanyList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Recomputed on every change, so a Clear followed by three Adds moves the count 0, 1,
            // 2, 3.
            CompanyCount = CompanyList != null ? CompanyList.Count() : 0;
        }
        #endregion

        #region private method
        /// <summary>
        /// Keeps at most one item flagged by this method: picking A and then B sets A.IsSelected to
        /// false and B.IsSelected to true, and picking null only clears the old flag.
        /// </summary>
        private void SetSelectedItem(CompanyDetail selectedItem)
        {
            if (_prevSelectedItem != null)
            {
                _prevSelectedItem.IsSelected = false;
            }

            SelectedItem = _prevSelectedItem = selectedItem;

            if (SelectedItem != null)
            {
                SelectedItem.IsSelected = true;
            }
        }

        private void SearchCompany()
        {
            // "ab" and "   " clear the list, while "abc" starts a search.
            if (!String.IsNullOrWhiteSpace(SearchText) && !(SearchText.Length < 3))
            {
                // The task is discarded; failures are handled inside GetCompanyList, which logs
                // them through the exception service.
                var t = GetCompanyList(null);
            }
            else
            {
                if (CompanyList != null)
                {
                    CompanyList.Clear();
                }
            }
        }




        #endregion

        #region common method


        async Task GetCompanyList(String companyID)
        {
            IsBusy = true;
            try
            {
                CancellationToken token = GetCurrentCancellationToken();
                List<CompanySearchResponse> companysearchResponse = null;
                CompanySearchRequest companysearchrequest = new CompanySearchRequest();
                if (companyID != null)
                {
                    companysearchrequest.CompanyId = companyID;

                }
                // The name filter comes from SearchText even when a company id is given.
                companysearchrequest.CompanyName = SearchText;
                List<string> companyTypeIdval = new List<string>() { "SMO" };
                companysearchrequest.CompanyTypeIds = companyTypeIdval;

                // The response reaches this method only through the callback; if the callback is
                // not invoked, companysearchResponse stays null and the list ends up empty.
                await InvokeWebCallAsync(
                    async () => { return await _ServerConnectionService.SearchCompaniesPaged(companysearchrequest, token); },
                    response => { companysearchResponse = response; },
                 null, true, false, true, true);

                if (CompanyList == null)
                {
                    CompanyList = new ObservableCollection<CompanyDetail>();
                    CompanyList.CollectionChanged += CompanyList_CollectionChanged;
                }
                // Clearing before adding means an empty or missing response removes the earlier
                // results rather than keeping them.
                CompanyList.Clear();
                if (companysearchResponse != null && companysearchResponse.Any())
                {
                    foreach (var item in companysearchResponse)
                    {
                        CompanyList.Add(new CompanyDetail
                        {
                            CompanyName = item.CompanyName,
                            CompanyId = item.CompanyId

                        });
                    }

                    //set default company 
                    if (companyID != null && CompanyList != null && CompanyList.Any())
                    {
                        // A default is picked only on id lookups; the item is assigned directly,
                        // so its IsSelected flag is not set.
                        SelectedItem = CompanyList.FirstOrDefault();
                        _PreviousSelelectedItem = SelectedItem;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(this.GetType().Name, ex, true, (string)null, "Error");
            }
            finally
            {
                // Runs on success and on failure, so the busy indicator is always reset.
                IsBusy = false;
            }
        }
        #endregion

    }
}
