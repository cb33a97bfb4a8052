/*
 * Plain sqlite-net row with a string primary key; with no Table attribute the table is named
 * Lookup.
 */
using SQLite;

namespace Inspection.Management.Model.Entities.Dbo
{
    public class Lookup
    {
        [PrimaryKey]
        public string Identifier { get; set; }

        public string Description { get; set; }

        public string LongDescription { get; set; }

        public string LookupCode { get; set; }
    }
}
