/*
 * Loads a list of T and feeds it to a Telerik load-on-demand collection, either page by page or
 * all at once, and routes list taps to ItemSelected as typed items. Initialize ends in
 * InitializeListSource, which resets paging, fetches the first page or the full list, and builds a
 * fresh ItemSource; LoadMoreCommand then appends later pages through LoadMoreItems. Both paths
 * share _CurrentPageNumber and _TotalPages, which ProcessPagedResponse advances after each
 * non-empty page. Derived classes supply data by overriding LoadItemsPaged when paging is on, or
 * LoadItemsAsync when it is off. FilterDescriptors must be assigned before ItemFilter, because the
 * filter hooks read it without a null check.
 */
using Inspection.Management.Common;
using Inspection.Management.Data;
using Inspection.Management.Models;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels.Base
{

    /// <summary>
    /// BaseViewModel For List and Support Pagination 
    /// T => Type off List
    /// </summary>
    public class BaseListViewModel<T> : BaseViewModel
    {
        /// <summary>
        /// Turns paging on, with a page size of DEFAULT_PAGE_SIZE (20).
        /// </summary>
        public BaseListViewModel(
          ISecurityService securityService,
          INavigationService navigationService,
          IExceptionService exceptionService,
          IConnectivityService connectivityService
          ) : this(securityService, navigationService, exceptionService, connectivityService, DEFAULT_PAGE_SIZE)
        {
        }

        /// <summary>
        /// Turns paging on, with the caller's page size.
        /// </summary>
        public BaseListViewModel(
              ISecurityService securityService,
              INavigationService navigationService,
              IExceptionService exceptionService,
              IConnectivityService connectivityService,
              int pageSize
              ) : this(securityService, navigationService, exceptionService, connectivityService, true, pageSize)
        {
        }

        public BaseListViewModel(
               ISecurityService securityService,
               INavigationService navigationService,
               IExceptionService exceptionService,
               IConnectivityService connectivityService,
               bool requiredPaging,
               int pageSize) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            _PageSize = pageSize;
            _IsPagingRequired = requiredPaging;
            // A non-paged list starts with CanLoadMoreData false, so it never offers to load more.
            _CanLoadMoreData = _IsPagingRequired;

        }

        const int DEFAULT_PAGE_SIZE = 20;


        private ListViewLoadOnDemandCollection _ItemSource;
        private int _PageSize;

        private bool _IsPagingRequired;
        /// <summary>
        /// Holds the next page to request, not the last page received; it starts at 1.
        /// </summary>
        private int _CurrentPageNumber = 1;
        /// <summary>
        /// Starting at 1 lets the first LoadMoreItems check (1 &lt;= 1) pass before any page has
        /// arrived.
        /// </summary>
        private int _TotalPages = 1;
        private bool _CanLoadMoreData;
        private bool _IsDataLoading;
        private Func<object, bool> _ItemFilter;
        private ObservableCollection<FilterDescriptorBase> _FilterDescriptorBases;
        private DelegateCommand<object> _ItemTapCommand;
        private DelegateCommand _LoadMoreCommand;
        private ObservableCollection<GroupDescriptorBase> _GroupDescriptorBases;
        private string _NoRecordsMessage = StringResources.NoRecordsMessage;
        private bool _ItemHasDaTa;

        public Func<object, bool> ItemFilter
        {
            get { return _ItemFilter; }
            set
            {
                // Descriptors are rebuilt only when a different delegate instance is assigned, so
                // reassigning the same delegate does nothing.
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
                // Assigning null stores the value but skips the initialization hook.
                if (_FilterDescriptorBases != null)
                {
                    onFilterDescriptorBasesInitialized();
                }
            }
        }

        public bool IsDataLoading
        {
            get { return _IsDataLoading; }
            set
            {
                SetProperty(ref _IsDataLoading, value);
            }
        }

        public ListViewLoadOnDemandCollection ItemSource
        {
            get
            {
                return _ItemSource;
            }
            set
            {
                SetProperty(ref _ItemSource, value);
            }
        }

        public bool CanLoadMoreData
        {
            get
            {
                return _CanLoadMoreData;
            }
            set
            {
                SetProperty(ref _CanLoadMoreData, value);
            }
        }

        public string NoRecordsMessage
        {
            get { return _NoRecordsMessage; }
            set
            {

                SetProperty(ref _NoRecordsMessage, value);

            }
        }
        public ObservableCollection<GroupDescriptorBase> GroupDescriptors
        {
            get { return _GroupDescriptorBases; }
            set
            {
                SetProperty(ref _GroupDescriptorBases, value);
                if (_GroupDescriptorBases != null)
                {
                    OnGroupDescriptorBasesInitialized();
                }
            }
        }
        public DelegateCommand<object> ItemTapCommand
        {
            // The command is created on first access. A tap from the Telerik list arrives wrapped
            // in ItemTapCommandContext and is unwrapped; any other argument is cast straight to T,
            // and that cast throws if it is not a T.
            get => _ItemTapCommand ?? (_ItemTapCommand = new DelegateCommand<object>((object item) =>
            {
                #region "Make Generic Type"

                // the selected item is sent instead of the ItemTapCommand context,
                // because consumers need T and not the tap context
                var selectedItem = default(T);
                if (item is ItemTapCommandContext)
                {
                    selectedItem = (T)((ItemTapCommandContext)item).Item;
                    ItemSelected(selectedItem);
                    return;
                }
                ItemSelected((T)item);

                #endregion "Make Generic Type"
            }, (object item) =>
            {
                #region "Make Generic Type"

                var selectedItem = default(T);

                if (item is ItemTapCommandContext)
                {
                    selectedItem = (T)((ItemTapCommandContext)item).Item;
                    return CanSelectItem(selectedItem);
                }
                return CanSelectItem((T)item);

                #endregion "Make Generic Type"
            }));
        }
        public DelegateCommand LoadMoreCommand
        {
            // The command cannot run while a page is loading or the view model is busy, which
            // keeps pages from being requested twice.
            get => _LoadMoreCommand ?? (_LoadMoreCommand = new DelegateCommand(async () =>
            {
                await LoadMoreItems();
            }, () => !IsDataLoading && !IsBusy));
        }
        public override async Task Initialize()
        {
            await base.Initialize();
            await InitializeListSource();
        }

        public override async Task Refresh()
        {
            await base.Refresh();
        }
        public bool ItemHasDaTa
        {
            get
            {
                return _ItemHasDaTa;
            }
            set
            {
                SetProperty(ref _ItemHasDaTa, value);
            }
        }
        public async Task InitializeListSource()
        {
            ItemHasDaTa = false;
            // IsBusy is set only for a normal load, so a pull-to-refresh shows its own indicator
            // instead of the busy state.
            IsBusy = !IsRefreshing;
            List<T> result = new List<T>();
            try
            {
            if (ItemSource != null)
            {
                // Off iOS the old collection is cleared first. On every platform it is replaced
                // with a new collection further down.
                if (Device.RuntimePlatform != "iOS")
                {
                    ItemSource?.Clear();
                }
            }

            if (_IsPagingRequired)
            {
                // Each full reload starts again from page 1.
                _CurrentPageNumber = 1;
                result = await ReturnListFromPagedResponse();
                // Example: 45 records at size 20 give 3 pages and move the counter to 2, so 2 <= 3
                // and more can load. If the first page is empty, the counter stays at 1 and this
                // is still true.
                CanLoadMoreData = (_CurrentPageNumber <= _TotalPages);
            }
            else
            {
                // The loader runs on a worker thread. Task.Run unwraps the returned task, so
                // result is the list itself.
                result = await Task.Run(() =>
               {
                   return LoadItemsAsync();
               });
            }
            }
            finally
            {
                // Busy is cleared even when loading throws. The exception still propagates, and
                // nothing below runs.
                IsBusy = false;
            }
            // The collection's own loader returns null. Items are added by hand here and in
            // LoadMoreItems, so further pages come from LoadMoreCommand and not from this
            // callback.
            ItemSource = new ListViewLoadOnDemandCollection((_) =>
            {
                return null;
            });

            if (result != null && result.Any())
            {
                ItemHasDaTa = true;
                foreach (var VARIABLE in result)
                {
                    ItemSource.Add(VARIABLE);
                }
            }
            ItemSource.LoadItemsOnDemand();
            // Ends a pull-to-refresh, whether or not it produced data.
            IsRefreshing = false;
        }

        private async Task<List<T>> ReturnListFromPagedResponse()
        {
            // The page number passed is the one about to be read; ProcessPagedResponse advances it
            // afterwards.
            var pagedResponse = await LoadItemsPaged(_PageSize, _CurrentPageNumber);
            await ProcessPagedResponse(pagedResponse);
            return pagedResponse?.Result;
        }
        private async Task ProcessPagedResponse(PagedResponse<T> pagedResponse)
        {
            await Task.Run(() =>
           {
               // Only a non-empty page moves the counter, so after an empty page the next load
               // asks for the same page again.
               if (pagedResponse != null && pagedResponse.Result != null && pagedResponse.Result.Any())
               {
                   if (_TotalPages != pagedResponse.TotalNumberOfPages)
                   {
                       // Total pages are recomputed locally from TotalRecords and _PageSize
                       // whenever they differ from the server's count. The decimal division rounds
                       // up: 41 records at size 20 give ceil(2.05) = 3.
                       _TotalPages = (int)Math.Ceiling(((decimal)pagedResponse.TotalRecords / _PageSize));
                   }
                   _CurrentPageNumber++;
               }
           });
        }

        public override void Destroy()
        {
            base.Destroy();
            if (ItemSource != null && ItemSource.Any())
                ItemSource.Clear();
        }

        protected virtual bool CanSelectItem(T item)
        {
            return !IsBusy;
        }
        protected virtual Task<PagedResponse<T>> LoadItemsPaged(int pageSize, int nextPageNumber)
        {
            // Any view model built with paging on must override this, or the first load throws.
            throw new NotSupportedException("Paged loading must be provided by the derived view model.");
        }
        /// <summary>
        /// The base version loads nothing. It returns null, which leaves the list empty, and it
        /// only sets ItemHasDaTa from whatever ItemSource already holds.
        /// </summary>
        protected virtual Task<List<T>> LoadItemsAsync()
        {
            if (ItemSource != null && ItemSource.Any())
            {
                ItemHasDaTa = true;
            }
            else
            {
                ItemHasDaTa = false;
            }
            return null;
        }

        protected virtual void ItemSelected(T item)
        {
        }
        protected async Task LoadMoreItems()
        {
            // Example: after pages 1 to 3 of 3 have been read, the counter is 4, so 4 > 3 and the
            // else branch turns load-more off.
            if (_CurrentPageNumber <= _TotalPages && !IsBusy)
            {
                IsDataLoading = true;

                var ListofDefect = await ReturnListFromPagedResponse();
                // New items are appended to the existing collection; the earlier pages stay in
                // place.
                if (ListofDefect != null && ListofDefect.Any())
                {
                    foreach (var VARIABLE in ListofDefect)
                    {
                        ItemSource.Add(VARIABLE);
                    }
                }
                IsDataLoading = false;
            }

            else
            {
                CanLoadMoreData = false;
            }

            // ItemHasDaTa reflects the whole collection, not just the latest page.
            if (ItemSource != null && ItemSource.Any())
            {
                ItemHasDaTa = true;
            }
            else
            {
                ItemHasDaTa = false;
            }
            // Reset again so the loading flag is false after either branch.
            IsDataLoading = false;
        }

        protected virtual void InitalizeItemFilter()
        {

        }
        protected virtual void onFilterDescriptorBasesInitialized()
        {
            // The hook runs first, so a derived class can set ItemFilter here. That assignment
            // goes through onItemFilerChanged, which adds a descriptor, and the Any check below
            // then stops a second one from being added.
            InitalizeItemFilter();

            if (!FilterDescriptors.Any())
            {
                var ItemFilterDescriptor = new DelegateFilterDescriptor
                {
                    Filter = ItemFilter
                };

                FilterDescriptors.Add(ItemFilterDescriptor);
            }
        }
        protected virtual void onItemFilerChanged()
        {
            // Every existing descriptor is removed, including any added elsewhere. The list then
            // holds exactly one descriptor wrapping the current filter, even when that filter is
            // null.
            if (FilterDescriptors.Any())
            {
                FilterDescriptors.Clear();
            }

            var ItemFilterDescriptor = new DelegateFilterDescriptor
            {
                Filter = ItemFilter
            };

            FilterDescriptors.Add(ItemFilterDescriptor);
        }

        protected virtual void OnGroupDescriptorBasesInitialized()
        {
        }
        protected virtual void OnSortDescriptorInitialized()
        {
        }
    }
}
