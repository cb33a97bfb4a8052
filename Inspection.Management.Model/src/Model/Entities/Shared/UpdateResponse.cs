namespace Inspection.Management.Model.Entities.Shared
{
    /// <summary>
    /// Used to indicate the number of records affected when an
    /// update is performed (this class is used instead of simply
    /// returning the count so that any error could be wrapped 
    /// in this instance as well)
    /// </summary>
    public class UpdateResponse<T>
    {
        /// <summary>
        /// Number of records that were impacted by the update
        /// </summary>
        public int? RecordsAffected { get; set; }
        public T Result { get; set; }
        public bool OperationSuccess { get; set; }
    }
}
