// Stand-in for Telerik UI for Xamarin (not served): the commands of RadListView (ids, base command, user command, tap context).
using System.Windows.Input;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls.ListView.Commands
{
    /// <summary>What happened in a RadListView; a command in its Commands collection runs for its own id.</summary>
    public enum CommandId
    {
        /// <summary>An item was tapped; parameter: an <see cref="ItemTapCommandContext"/>.</summary>
        ItemTap,
        /// <summary>A group header was tapped; parameter: the <see cref="ListView.GroupHeaderContext"/>.</summary>
        GroupHeaderTap,
        /// <summary>The list wants more items; parameter: null.</summary>
        LoadOnDemand,
        /// <summary>The user pulled to refresh; parameter: null.</summary>
        PullToRefreshRequested,
    }

    /// <summary>
    /// A command of a RadListView, run for <see cref="Id"/>. A subclass that overrides CanExecute/Execute replaces the
    /// list's own handling of that id whenever its CanExecute returns true (a <see cref="ListViewUserCommand"/> does not:
    /// it runs in addition to it).
    /// </summary>
    public class ListViewCommand : ControlCommandBase<RadListView>
    {
        public static readonly BindableProperty IdProperty =
            BindableProperty.Create(nameof(Id), typeof(CommandId), typeof(ListViewCommand), CommandId.ItemTap);

        public CommandId Id
        {
            get => (CommandId)GetValue(IdProperty);
            set => SetValue(IdProperty, value);
        }
    }

    /// <summary>Runs a bound <see cref="ICommand"/> (typically a view model command) when its id happens.</summary>
    public class ListViewUserCommand : ListViewCommand
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ListViewUserCommand));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public override bool CanExecute(object parameter) => Command != null && Command.CanExecute(parameter);

        public override void Execute(object parameter) => Command?.Execute(parameter);
    }

    /// <summary>The parameter of an ItemTap command: the tapped data item.</summary>
    public class ItemTapCommandContext
    {
        public ItemTapCommandContext(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }
}
