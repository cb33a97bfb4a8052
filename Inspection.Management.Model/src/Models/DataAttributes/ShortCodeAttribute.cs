using System;
namespace Inspection.Management.Models.DataAttributes
{
    /// <summary>
    /// Set through a named argument, e.g. ShortCode = "AB"; unset reads null.
    /// </summary>
    public class ShortCodeAttribute : System.Attribute
    {
        private string _shortCode;

        /// <summary>
        /// Gets or sets the code value.
        /// </summary>
        /// <value>The value.</value>
        public string ShortCode
        {
            get { return _shortCode; }
            set { _shortCode = value; }
        }
    }
}
