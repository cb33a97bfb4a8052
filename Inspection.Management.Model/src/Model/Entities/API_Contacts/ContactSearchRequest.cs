/*
 * Defines the shapes used to search companies. A filter holds an id, a name and a list of company
 * type ids. A wrapper pairs that filter with paging settings. A result carries only id and name.
 */
using System.Collections.Generic;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    #region Search Request
    public class CompanySearchRequest
    {
        public string CompanyId { get; set; }
        public string CompanyName { get; set; }
        public List<string> CompanyTypeIds { get; set; }
    }
    #endregion

    #region Paged Search Request
    public class CompanyPagedSerchRequest
    {
        public CompanySearchRequest SearchRequest { get; set; }
        public PagedRequest PageRequest { get; set; }
    }
    #endregion

    #region CONTACT BASE MODELS
    public class CompanySearchResponse
    {
        public string CompanyId { get; set; }
        public string CompanyName { get; set; }
    }
    #endregion

    
}
