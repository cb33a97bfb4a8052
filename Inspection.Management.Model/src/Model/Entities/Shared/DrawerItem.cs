/*
 * Bindable entry for a menu list: it holds a menu name, a page name, two icon names, an info-icon
 * flag, a selected flag, and the page and view model types to open. Every setter goes through
 * Prism's SetProperty, which stores the value and raises PropertyChanged only when it differs from
 * the current one. Selecting an entry or swapping its icon therefore updates bound views without
 * any extra code.
 */
using Prism.Mvvm;
using System;

namespace Inspection.Management.Model.Entities.Shared
{
    public class DrawerItem : BindableBase
    {
        /// <summary>
        /// Until a caller assigns them, both icon properties return the same default name, so an
        /// entry always has an icon to show.
        /// </summary>
        private string _Icon = "ic_search";
        private string _BlueIcon = "ic_search";
        private bool _IsInfoIconVisible;
        private string _MenuName;
        private string _PageName;
        /// <summary>
        /// Stored as Type objects rather than instances: the entry records which page and view
        /// model belong to it, and creating them is left to the code that reads these properties.
        /// </summary>
        private Type _ViewModelType;
        private Type _PageType;
        private bool _IsSelected = false;

        public bool IsInfoIconVisible
        {
            get { return _IsInfoIconVisible; }
            set { SetProperty(ref _IsInfoIconVisible, value); }
        }


        public string Icon
        {
            get { return _Icon; }
            set { SetProperty(ref _Icon, value); }
        }


        public string BlueIcon
        {
            get { return _BlueIcon; }
            set { SetProperty(ref _BlueIcon, value); }
        }
        public string MenuName
        {
            get { return _MenuName; }
            set { SetProperty(ref _MenuName, value); }
        }
        public string PageName
        {
            get { return _PageName; }
            set { SetProperty(ref _PageName, value); }
        }
        public Type ViewModelType
        {
            get { return _ViewModelType; }
            set { SetProperty(ref _ViewModelType, value); }
        }
        public Type PageType
        {
            get { return _PageType; }
            set { SetProperty(ref _PageType, value); }
        }
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetProperty(ref _IsSelected, value); }
        }
    }
}
