/*
 * Single-string holder; the Obsolete attribute makes any use raise a compiler warning.
 */
using System;

namespace Inspection.Management.Model.Entities.Dbo
{
    [Obsolete]
    public class InspectionResponse
    {
        public string stringValue { get; set; }
    }
}
