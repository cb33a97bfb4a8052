/*
 * The base class holds the page number, page size and a nullable total. The generic subclass adds
 * one request payload of any type.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class PagedRequest<T> : PagedRequest
    {
        public T RequestEntity { get; set; }
    }
    public class PagedRequest
    {
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public int? TotalRecords { get; set; }
    }
}
