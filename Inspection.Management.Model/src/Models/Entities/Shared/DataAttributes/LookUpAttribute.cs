using Prism.Mvvm;

namespace Inspection.Management.Models.Entities.Shared.DataAttributes
{
    /// <summary>
    /// Id and name pair used for lookups.
    /// </summary>
    public class LookUpAttribute : BindableBase
    {
        private string _AttributeName;

        /// <summary>
        /// Gets or sets the name of the attribute name.
        /// </summary>
        /// <value>The name of the attribute name.</value>
        public string AttributeName
        {
            get { return _AttributeName; }
            set { SetProperty(ref _AttributeName, value); }
        }

        private string _AttributeId;

        /// <summary>
        /// Gets or sets the attribute identifier.
        /// </summary>
        /// <value>The attribute identifier.</value>
        public string AttributeId
        {
            get { return _AttributeId; }
            set { SetProperty(ref _AttributeId, value); }
        }

        /// <summary>
        /// Equality uses only AttributeId, so items with the same id but different names match, and
        /// two null ids match too.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj is LookUpAttribute && obj != null)
            {
                return (AttributeId == ((LookUpAttribute)obj).AttributeId);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return AttributeId == null ? 0 : AttributeId.GetHashCode();
        }

    }


}
