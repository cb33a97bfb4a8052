/*
 * Port record whose identity and country fields are plain auto-properties; only IsSelected is
 * stored through the inherited SetProperty.
 */
using Inspection.Management.Models.BaseModels;
using SQLite;

namespace Inspection.Management.Model.Entities.Dbo
{
    public class PortDetail : BaseDboEntities
    {
        public string PortIdentifier { get; set; }
        public string PortName { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string UNLocode { get; set; }
        private bool _IsSelected;
        public bool IsSelected { get => _IsSelected; set => SetProperty(ref _IsSelected, value); }
    }
}
