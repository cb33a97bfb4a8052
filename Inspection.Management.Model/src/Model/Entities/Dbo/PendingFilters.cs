/*
 * Bindable filter entry. Name and id are plain auto-properties, while selection state and the
 * pending count use Prism's SetProperty, which raises PropertyChanged only when the value actually
 * changes.
 */
using Prism.Mvvm;

namespace Inspection.Management.Model.Entities.Dbo
{
    public class PendingFilters : BindableBase
    {
        public string FilterName { get; set; }
        public string FilterId { get; set; }

        private bool _IsFilterSelected;
        public bool IsFilterSelected
        {
            get { return _IsFilterSelected; }
            set { SetProperty(ref _IsFilterSelected, value); }
        }

        private int _PendingRatingCount;
        public int PendingRatingCount
        {
            get { return _PendingRatingCount; }
            set { SetProperty(ref _PendingRatingCount, value); }
        }
    }
}
