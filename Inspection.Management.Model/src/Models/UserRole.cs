namespace Inspection.Management.Models
{
    /// <summary>
    /// One role of the user.
    /// </summary>
    public class UserRole
    {
        /// <summary>
        /// Gets or sets the role identifier.
        /// </summary>
        /// <value>The role identifier.</value>
        public string RoleId { get; set; }

        /// <summary>
        /// Gets or sets the role description.
        /// </summary>
        /// <value>The role description.</value>
        public string RoleDescription { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this
        /// <see cref="T:Inspection.Management.Models.UserRole"/> is primary role.
        /// </summary>
        /// <value><c>true</c> if is primary; otherwise, <c>false</c>.</value>
        public bool IsPrimary { get; set; }
    }
}
