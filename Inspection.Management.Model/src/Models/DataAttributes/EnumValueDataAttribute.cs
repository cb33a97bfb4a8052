using System;
namespace Inspection.Management.Models.DataAttributes
{
    /// <summary>
    /// Has no AttributeUsage, so it fits any target, once per target. Values come from named
    /// arguments.
    /// </summary>
    public class EnumValueDataAttribute : System.Attribute
    {
        /// <summary>
        /// Name, KeyValue and LiveKeyValue read null when left unset.
        /// </summary>
        private string _name;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _keyValue;

        /// <summary>
        /// Gets or sets the key value.
        /// </summary>
        /// <value>The key value.</value>
        public string KeyValue
        {
            get { return _keyValue; }
            set { _keyValue = value; }
        }

        private string _liveKeyValue;

        /// <summary>
        /// Gets or sets the live key value.
        /// </summary>
        /// <value>The live key value.</value>
        public string LiveKeyValue
        {
            get { return _liveKeyValue; }
            set { _liveKeyValue = value; }
        }
    }

}
