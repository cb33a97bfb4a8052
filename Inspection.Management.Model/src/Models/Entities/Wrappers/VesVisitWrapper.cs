/*
 * Wraps a vessel visit with bindable UI state for a list: whether it is selected, the vessel name
 * shown beside the visit, and whether its menu popup is open. Each setter raises change notice
 * only when the value changes, and the constructor just hands the visit to the base wrapper.
 */
using Inspection.Management.Models.Entities.Dbo;
using Prism.Mvvm;

namespace Inspection.Management.Models.Entities.Wrappers
{
    public class VesVisitWrapper : BaseEntityWrapper<VesVisit>
    {
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetProperty(ref _IsSelected, value); }
        }

        private string _VesselName;
        public string VesselName
        {
            get { return _VesselName; }
            set { SetProperty(ref _VesselName, value); }
        }

        /// <summary>
        /// Is in vessel detail page to show Inspection,Delete
        /// </summary>
        private bool _IsMenuPopupOpen;

        public bool IsMenuPopupOpen
        {
            get { return _IsMenuPopupOpen; }
            set { SetProperty(ref _IsMenuPopupOpen, value); }
        }

        public VesVisitWrapper(VesVisit entity) : base(entity)
        {

        }
    }
}
