/*
 * Fills a Telerik load-on-demand list for a generic item type, either in one unpaged load or one
 * page at a time. Initialize calls InitializeListSource, which resets the page counter, gets the
 * first page or the whole list from overridable loaders, and builds a new ItemSource.
 * LoadMoreCommand then runs LoadMoreItems, which fetches further pages through the same
 * ReturnListFromPagedResponse path. ProcessPagedResponse advances _CurrentPageNumber and
 * recomputes _TotalPages, and these two shared counters decide when CanLoadMoreData turns false.
 * Filter descriptors are kept in step with ItemFilter by replacing them with one
 * DelegateFilterDescriptor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Inspection.Management.Common;
using Inspection.Management.Models;
using Inspection.Management.Services;
using Prism.Commands;
using Prism.Navigation;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.ViewModels.Base
{
    public class UWPBaseListViewModel<T> : BaseViewModel
    {
        #region Constructor
        /// <summary>
        /// Uses a page size of 20 with paging turned on.
        /// </summary>
        public UWPBaseListViewModel(ISecurityService securityService,
                                     INavigationService navigationService,
                                     IExceptionService exceptionService,
                                     IConnectivityService connectivityService)
            : this(securityService, navigationService, exceptionService, connectivityService, DEFAULT_PAGE_SIZE)
        {
        }

        /// <summary>
        /// Paging is always turned on through this constructor.
        /// </summary>
        public UWPBaseListViewModel(ISecurityService securityService,
                                     INavigationService navigationService,
                                     IExceptionService exceptionService,
                                     IConnectivityService connectivityService,
                                     int pageSize)
            : this(securityService, navigationService, exceptionService, connectivityService, true, pageSize)
        {
        }
        /// <summary>
        /// Holds the 1-based number of the next page to request, not the last page loaded, because
        /// ProcessPagedResponse increments it after each non-empty page.
        /// </summary>
        private int _CurrentPageNumber = 1;
        /// <summary>
        /// Starts at 1 so the first page check in LoadMoreItems passes before any response has
        /// arrived.
        /// </summary>
        private int _TotalPages = 1;
        private string _NoRecordsMessage = StringResources.NoRecordsMessage;

        public UWPBaseListViewModel(ISecurityService securityService,
                                    INavigationService navigationService,
                                    IExceptionService exceptionService,
                                    IConnectivityService connectivityService,
                                    bool requiredPaging,
                                    int pageSize)
                                    : base(securityService, navigationService, exceptionService, connectivityService)
        {
            _PageSize = pageSize;
            _IsPagingRequired = requiredPaging;

            // When paging is off, CanLoadMoreData starts false, so loading more is not offered.
            _CanLoadMoreData = _IsPagingRequired;
        }
        #endregion

        #region Property

        #region Public

        private ListViewLoadOnDemandCollection _ItemSource;
        private bool _IsPagingRequired;

        private int _PageSize;
        private bool _CanLoadMoreData;

        private bool _IsDataLoading;

        private Func<object, bool> _ItemFilter;

        private ObservableCollection<FilterDescriptorBase> _FilterDescriptorBases;

        public Func<object, bool> ItemFilter
        {
            get { return _ItemFilter; }
            set
            {
                
                // The equality check stops a reassignment of the same delegate from rebuilding the
                // filter descriptors.
                if (_ItemFilter != value)
                {
                    SetProperty(ref _ItemFilter, value);
                    onItemFilerChanged();
                }
            }
        }


        public ObservableCollection<FilterDescriptorBase> FilterDescriptors
        {
            get { return _FilterDescriptorBases; }
            set
            {
                SetProperty(ref _FilterDescriptorBases, value);
                // Only a non-null collection triggers the hook, because that hook reads from the
                // collection and adds to it.
                if (_FilterDescriptorBases != null)
                {
                    onFilterDescriptorBasesInitialized();
                }
            }
        }


        public bool IsDataLoading
        {
            get { return _IsDataLoading; }
            set { SetProperty(ref _IsDataLoading, value); }
        }

        public ListViewLoadOnDemandCollection ItemSource
        {
            get { return _ItemSource; }
            set { SetProperty(ref _ItemSource, value); }
        }


        public bool CanLoadMoreData
        {
            get { return _CanLoadMoreData; }
            set { SetProperty(ref _CanLoadMoreData, value); }
        }

        public string NoRecordsMessage
        {
            get
            {
                return _NoRecordsMessage;
            }
            set
            {
                SetProperty(ref _NoRecordsMessage, value);
            }
        }

        private const int DEFAULT_PAGE_SIZE = 20;



        public ObservableCollection<GroupDescriptorBase> GroupDescriptors
        {
            get { return _GroupDescriptorBases; }
            set
            {
                SetProperty<ObservableCollection<GroupDescriptorBase>>(ref _GroupDescriptorBases, value, "GroupDescriptors");
                if (_GroupDescriptorBases != null)
                {
                    OnGroupDescriptorBasesInitialized();
                }
            }
        }

        DelegateCommand<object> _ItemTapCommand;

        /// <summary>
        /// Created once, on first access. Both the execute and can-execute delegates expect an
        /// ItemTapCommandContext whose Item is a T, and they cast it to T.
        /// </summary>
        public DelegateCommand<object> ItemTapCommand => _ItemTapCommand ?? (_ItemTapCommand = new DelegateCommand<object>((item) =>
        {
            this.ItemSelected((T)(item as ItemTapCommandContext).Item);
        }, (item) =>
        {
            return this.CanSelectItem((T)(item as ItemTapCommandContext).Item);
        }));


        DelegateCommand _LoadMoreCommand;

        /// <summary>
        /// The can-execute delegate blocks a second load while a load is running or the view model
        /// is busy.
        /// </summary>
        public DelegateCommand LoadMoreCommand => _LoadMoreCommand ?? (_LoadMoreCommand = new DelegateCommand(async () =>
        {
            await LoadMoreItems();

        }, () => !IsDataLoading && !IsBusy));

        private ObservableCollection<GroupDescriptorBase> _GroupDescriptorBases;

        #endregion

        #endregion

        #region Methods

        #region Public
        public async override Task Initialize()
        {
            await base.Initialize();
            await InitializeListSource();
        }
        public async override Task Refresh()
        {
            await base.Refresh();
        }
        public async Task InitializeListSource()
        {
            // During a pull-to-refresh, IsBusy stays false, so only the refresh indicator shows.
            IsBusy = !IsRefreshing;
            List<T> result = new List<T>();
            if (ItemSource != null)
            {
                // On iOS the old collection is dropped instead of cleared. On either platform a
                // new collection is assigned further down.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ItemSource = null;
                }
                else
                {
                    ItemSource?.Clear();
                }

            }

            if (_IsPagingRequired)
            {
                // Resets the counter so a refresh starts at page 1. Example: 45 records with a
                // page size of 20 gives _TotalPages 3 and _CurrentPageNumber 2 after the first
                // page, so CanLoadMoreData is true.
                _CurrentPageNumber = 1;
                result = await ReturnListFromPagedResponse();
                // An empty first page leaves both counters unchanged. With the starting values 1
                // and 1, the flag still comes out true.
                CanLoadMoreData = _CurrentPageNumber <= _TotalPages;
            }
            else
            {
                // Task.Run moves the override's work off the calling thread.
                result = await Task.Run(() => LoadItemsAsync());
            }

            IsBusy = false;

            // The collection's loader callback returns null. Items are added by hand below, and
            // later pages arrive through LoadMoreCommand.
            ItemSource = new ListViewLoadOnDemandCollection((ct) =>
            {
                return null;
            });

            if (result != null && result.Any())
            {
                foreach (T access in result)
                    ItemSource.Add(access);
            }
            ItemSource.LoadItemsOnDemand();

            // Cleared last, so the refresh indicator stops only after the items are in place.
            IsRefreshing = false;
        }

        private async Task<List<T>> ReturnListFromPagedResponse()
        {
            var result = new List<T>();

            // Requests page _CurrentPageNumber before ProcessPagedResponse advances it.
            var pagedResponse = await LoadItemsPaged(_PageSize, _CurrentPageNumber);

            await ProcessPagedResponse(pagedResponse);

            if (pagedResponse != null)
                return pagedResponse.Result;

            else
            {
                // Returns null, so every caller checks the list for null before adding items.
                return default(List<T>);
            }
        }

        private async Task ProcessPagedResponse(PagedResponse<T> pagedResponse)
        {
            await Task.Run(() =>
            {
                if (pagedResponse != null && pagedResponse.Result != null)
                {
                    if (pagedResponse.Result != null && pagedResponse.Result.Any())
                    {
                        // _TotalPages is recalculated from TotalRecords and the page size, not
                        // copied from TotalNumberOfPages. Example: 45 records with a page size of
                        // 20 gives Math.Ceiling(2.25) = 3.
                        if (!_TotalPages.Equals(pagedResponse.TotalNumberOfPages))
                        {
                            _TotalPages = (int)Math.Ceiling((double)pagedResponse.TotalRecords / _PageSize);
                        }

                        // The counter advances only for a non-empty page. After an empty page, the
                        // next call asks for the same page number again.
                        _CurrentPageNumber++;
                    }
                }

            });
        }

        public override void Destroy()
        {
            base.Destroy();
            // Empties the collection so the list drops its items when the view model is torn down.
            if (ItemSource != null && ItemSource.Any())
            {
                ItemSource.Clear();
            }
        }
        #endregion

        #region Protected
        /// <summary>
        /// By default, taps are ignored while the view model is busy.
        /// </summary>
        protected virtual bool CanSelectItem(T item) { return !IsBusy; }

        /// <summary>
        /// The default loaders return null, which produces an empty list. A subclass overrides the
        /// loader that matches its paging mode: this one when paging is on, LoadItemsAsync when it
        /// is off.
        /// </summary>
        protected virtual Task<PagedResponse<T>> LoadItemsPaged(int pageSize, int nextPageNumber)
        {
            return Task.FromResult<PagedResponse<T>>(null);
        }
        protected virtual Task<List<T>> LoadItemsAsync()
        {
            return Task.FromResult<List<T>>(null);
        }

        protected virtual void ItemSelected(T item)
        { }

        protected async Task LoadMoreItems()
        {
            // Example: with 3 pages in total, the counter is 4 once pages 1 to 3 are loaded. The
            // next call then sets CanLoadMoreData to false instead of fetching, so the flag turns
            // off one call after the last page.
            if (_CurrentPageNumber <= _TotalPages && !IsBusy)
            {
                // While this is true, LoadMoreCommand's can-execute check fails.
                IsDataLoading = true;
                List<T> ListofDefect;

                ListofDefect = await ReturnListFromPagedResponse();

                if (ListofDefect != null && ListofDefect.Any())
                {
                    foreach (T item in ListofDefect)
                        this.ItemSource.Add(item);
                }

                IsDataLoading = false;
            }

            else
                CanLoadMoreData = false;
        }

        protected virtual void InitalizeItemFilter()
        { }


        protected virtual void onFilterDescriptorBasesInitialized()
        {
            this.InitalizeItemFilter();
            // A descriptor is added only when the collection is empty, so descriptors already
            // present are kept.
            if (!this.FilterDescriptors.Any())
            {
                DelegateFilterDescriptor delegateFilterDescriptor = new DelegateFilterDescriptor();
                delegateFilterDescriptor.Filter = ItemFilter;
                this.FilterDescriptors.Add(delegateFilterDescriptor);
            }
        }

        /// <summary>
        /// Replaces every existing descriptor with one that wraps the current ItemFilter.
        /// FilterDescriptors must be assigned before ItemFilter changes, because this method reads
        /// it.
        /// </summary>
        protected virtual void onItemFilerChanged()
        {
            if (this.FilterDescriptors.Any())
            {
                FilterDescriptors.Clear();
            }
            DelegateFilterDescriptor delegateFilterDescriptor = new DelegateFilterDescriptor();
            delegateFilterDescriptor.Filter = ItemFilter;
            this.FilterDescriptors.Add(delegateFilterDescriptor);
        }

        /// <summary>
        /// Empty hook that runs after a non-null GroupDescriptors collection is assigned.
        /// </summary>
        protected virtual void OnGroupDescriptorBasesInitialized()
        { }

        protected virtual void OnSortDescriptorInitialized()
        { }

        #endregion

        #endregion
    }
}
