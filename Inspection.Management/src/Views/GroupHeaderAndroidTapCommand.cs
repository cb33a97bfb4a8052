/*
 * Handles list view group header taps: CanExecute reports false for every tap, and Execute
 * collapses only headers nested below the top level.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;

namespace Inspection.Management.Views
{
    public class GroupHeaderAndroidTapCommand : ListViewCommand
    {
        public GroupHeaderAndroidTapCommand()
        {
            this.Id = CommandId.GroupHeaderTap;
            
        }

        public override bool CanExecute(object parameter)
        {
            
            return false;
        }

        public override void Execute(object parameter)
        {
            GroupHeaderContext context = (parameter as GroupHeaderContext);

            // A Level 1 header keeps its expanded state, while a Level 2 header is collapsed.
            if(context.Level>1)
            context.IsExpanded = false;
        }

        
    }
}
