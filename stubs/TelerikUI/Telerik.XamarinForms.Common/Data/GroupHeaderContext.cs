// Stand-in for Telerik UI for Xamarin (not served): the binding context of a data grid group header.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Telerik.XamarinForms.Common.Data
{
    /// <summary>
    /// What a RadDataGrid group row is bound to: the group and whether it is expanded. Setting
    /// <see cref="IsExpanded"/> expands or collapses the group in the grid's data view.
    /// </summary>
    public class GroupHeaderContext : INotifyPropertyChanged
    {
        private readonly DataViewEngine _view;
        private readonly DataGroup _group;

        internal GroupHeaderContext(DataViewEngine view, DataGroup group)
        {
            _view = view;
            _group = group;
            group.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(DataGroup.IsExpanded))
                    OnPropertyChanged(nameof(IsExpanded));
            };
        }

        /// <summary>The group this header stands for.</summary>
        public IDataGroup Group => _group;

        /// <summary>Whether the group's rows are shown.</summary>
        public bool IsExpanded
        {
            get => _view.IsGroupExpanded(_group);
            set
            {
                if (value) _view.ExpandGroup(_group);
                else _view.CollapseGroup(_group);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string name = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
