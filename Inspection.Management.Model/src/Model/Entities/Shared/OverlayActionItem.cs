using Prism.Mvvm;
using System;
namespace Inspection.Management.Model.Entities.Shared
{
    /// <summary>
    /// Used to display action items that can be selected by
    /// the user from an overlay based set of options
    /// </summary>
    public class OverlayActionItem : BindableBase
    {
        /// <summary>
        /// Will be triggered when the overlay action item is selected
        /// </summary>
        public Action<object> ActionSelected;
        #region overlay action item properties
        private string _Name;
        /// <summary>
        /// Name of the action to display
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                SetProperty(ref _Name, value);
            }
        }
        private string _Description;
        /// <summary>
        /// Description of the action to display
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set
            {
                SetProperty(ref _Description, value);
            }
        }
        private string _IconName;
        /// <summary>
        /// File name of the icon to display (a path has to be 
        /// added to this to make it the full path and URI)
        /// </summary>
        public string IconName
        {
            get { return _IconName; }
            set
            {
                SetProperty(ref _IconName, value);
            }
        }
        #endregion overlay action item properties
    }
}
