// Stand-in for Telerik UI for Xamarin (not served): ListViewLoadOnDemandCollection, an item collection that loads more items on request.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Threading;

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>When a RadListView asks for more items: as the user nears the end, or on a "load more" tap.</summary>
    public enum LoadOnDemandMode
    {
        Automatic,
        Manual,
    }

    /// <summary>
    /// The items of a list that can fetch more. <see cref="LoadItemsOnDemand"/> (also run by a RadListView whose
    /// ItemsSource this is, when it asks for more items) calls the loader given to the constructor and appends what
    /// it returns; a null result adds nothing. The loader runs on the calling thread.
    /// </summary>
    public class ListViewLoadOnDemandCollection : ObservableCollection<object>
    {
        private readonly Func<CancellationToken, IEnumerable> _loader;
        private int _loading;

        public ListViewLoadOnDemandCollection(Func<CancellationToken, IEnumerable> action)
        {
            _loader = action;
        }

        /// <summary>Calls the loader once and appends its items (a call made while one runs is ignored).</summary>
        public void LoadItemsOnDemand()
        {
            if (_loader == null || Interlocked.Exchange(ref _loading, 1) == 1) return;
            try
            {
                var items = _loader(CancellationToken.None);
                if (items == null) return;
                foreach (var item in items) Add(item);
            }
            finally
            {
                Interlocked.Exchange(ref _loading, 0);
            }
        }
    }
}
