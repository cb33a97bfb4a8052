/*
 * Holds a company's id, name and list of type ids; only the selection flag goes through the base
 * class's SetProperty, and the others are plain auto-properties.
 */
using Inspection.Management.Models.BaseModels;
using System.Collections.Generic;

namespace Inspection.Management.Model.Entities.Dbo
{
    public class CompanyDetail : BaseDboEntities
    {
        public string CompanyId { get; set; }
        public string CompanyName { get; set; }
        public List<string> CompanyTypeIds { get; set; }
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetProperty(ref _IsSelected, value); }
        }
    }
}
