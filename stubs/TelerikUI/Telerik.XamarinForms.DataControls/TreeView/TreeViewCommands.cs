// Stand-in for Telerik UI for Xamarin (not served): the commands of RadTreeView (ids, base command, user command, load-on-demand context).
using System.Windows.Input;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls.TreeView.Commands
{
    /// <summary>What happened in a RadTreeView; a command in its Commands collection runs for its own id.</summary>
    public enum TreeViewCommandId
    {
        /// <summary>An item was tapped; parameter: its <see cref="TreeViewDataItem"/>.</summary>
        ItemTap,
        /// <summary>An item without children is being expanded; parameter: a <see cref="TreeViewLoadOnDemandCommandContext"/>.</summary>
        LoadChildrenOnDemand,
    }

    /// <summary>A command of a RadTreeView, run for <see cref="Id"/>; when its CanExecute is true it replaces the tree's own handling.</summary>
    public class TreeViewCommand : ControlCommandBase<RadTreeView>
    {
        public static readonly BindableProperty IdProperty =
            BindableProperty.Create(nameof(Id), typeof(TreeViewCommandId), typeof(TreeViewCommand), TreeViewCommandId.ItemTap);

        public TreeViewCommandId Id
        {
            get => (TreeViewCommandId)GetValue(IdProperty);
            set => SetValue(IdProperty, value);
        }
    }

    /// <summary>
    /// Runs a bound <see cref="ICommand"/> when its id happens. The tree's own handling (select and expand/collapse on
    /// a tap) still runs afterwards unless <see cref="SuppressDefaultCommand"/> is true.
    /// </summary>
    public class TreeViewUserCommand : TreeViewCommand
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TreeViewUserCommand));

        public static readonly BindableProperty SuppressDefaultCommandProperty =
            BindableProperty.Create(nameof(SuppressDefaultCommand), typeof(bool), typeof(TreeViewUserCommand), false);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public bool SuppressDefaultCommand
        {
            get => (bool)GetValue(SuppressDefaultCommandProperty);
            set => SetValue(SuppressDefaultCommandProperty, value);
        }

        public override bool CanExecute(object parameter) => Command != null && Command.CanExecute(parameter);

        public override void Execute(object parameter) => Command?.Execute(parameter);
    }

    /// <summary>
    /// The parameter of a LoadChildrenOnDemand command: the item being expanded. The handler adds the children to the
    /// item's children collection and calls <see cref="Finish"/>.
    /// </summary>
    public class TreeViewLoadOnDemandCommandContext
    {
        internal TreeViewLoadOnDemandCommandContext(object item)
        {
            Item = item;
        }

        public object Item { get; }

        /// <summary>True once <see cref="Finish"/> was called.</summary>
        public bool IsFinished { get; private set; }

        /// <summary>Ends the load (the tree reads children when it needs them, so it sees the added ones).</summary>
        public void Finish() => IsFinished = true;
    }
}
