/*
 * Collapses tapped list view group headers, but only those nested below the first grouping level.
 */
using Telerik.XamarinForms.DataControls.ListView.Commands;

namespace Inspection.Management.Views
{
    public class GroupHeaderTapCommand : ListViewCommand
    {
        public GroupHeaderTapCommand()
        {
            // This Id ties the command to group header taps in the list view.
            this.Id = CommandId.GroupHeaderTap;
        }

        public override bool CanExecute(object parameter)
        {
            return false;
        }

        public override void Execute(object parameter)
        {
            Telerik.XamarinForms.DataControls.ListView.GroupHeaderContext context = parameter as Telerik.XamarinForms.DataControls.ListView.GroupHeaderContext;
            // A level 1 header stays as it is, while a level 2 header collapses.
            if (context.Level > 1)
                context.IsExpanded = false;
        }
    }
}
