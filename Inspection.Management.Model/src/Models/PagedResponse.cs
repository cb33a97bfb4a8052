/*
 * Holds one page of results of any type, together with total page and record counts.
 */
using System.Collections.Generic;
namespace Inspection.Management.Models
{
    public class PagedResponse<T>
    {
        public int TotalNumberOfPages { get; set; }
        public List<T> Result { get; set; }
        public int TotalRecords { get; set; }
    }
}
