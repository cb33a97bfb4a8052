/*
 * Plain holder for an activity type's id, description and type.
 */
namespace Inspection.Management.Model.Entities.Dbo
{
    public class PosActivityType
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
    }
}
