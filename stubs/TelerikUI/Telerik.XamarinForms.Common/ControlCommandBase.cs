// Stand-in for Telerik UI for Xamarin (not served): the base of the commands a control keeps in its Commands collection.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Common
{
    /// <summary>
    /// A command that belongs to a control of type <typeparamref name="T"/>. The control runs the commands in its
    /// Commands collection whose id matches what happened (an item tap, a load-on-demand request, ...), passing a
    /// context object as the parameter. It is a <see cref="BindableObject"/> so XAML can bind its properties; the
    /// owning control hands its BindingContext down to it.
    /// </summary>
    public abstract class ControlCommandBase<T> : BindableObject, ICommand where T : class
    {
        /// <summary>The control whose Commands collection holds this command (null while it is in none).</summary>
        public T Owner { get; internal set; }

        /// <summary>Raised when <see cref="CanExecute"/> may answer differently.</summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>Whether <see cref="Execute"/> should run for this parameter. True unless overridden.</summary>
        public virtual bool CanExecute(object parameter) => true;

        /// <summary>Does the command's work. Nothing unless overridden.</summary>
        public virtual void Execute(object parameter)
        {
        }

        /// <summary>Raises <see cref="CanExecuteChanged"/>.</summary>
        protected void OnCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
