/*
 * Keeps a Xamarin.Forms Editor's text in step with the Remark of the SectionHierarchy entity in
 * its binding context, and runs a bindable command when the editor loses focus. Attaching stores
 * the editor and subscribes to its text, focus and binding-context events. Detaching removes those
 * handlers and clears the stored reference. A new binding context loads Remark into the editor,
 * and each text change writes the text back to Remark. On unfocus, Remark is written again and
 * Command executes.
 */
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Inspection.Management.Behaviours
{
    public class CustomEditorUnFocusedBehavior : Behavior<Editor>
    {
        

        /// <summary>
        /// Editor this behavior is attached to; it is null after detaching, and the handlers check
        /// for that before acting.
        /// </summary>
        Editor _editor;

        protected override void OnAttachedTo(Editor bindable)
        {
            _editor = bindable;
            if(_editor != null)
            {
                _editor.TextChanged += _editor_TextChanged;
                _editor.Unfocused += (RaiseUnfoucusedCommand);
                _editor.BindingContextChanged += _editor_BindingContextChanged;
            }
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Editor bindable)
        {
            if(bindable != null)
            {
                bindable.TextChanged -= _editor_TextChanged;
                bindable.Unfocused -= (RaiseUnfoucusedCommand);
                bindable.BindingContextChanged -= _editor_BindingContextChanged;
            }
            _editor = null;
            base.OnDetachingFrom(bindable);
        }

        private void _editor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(_editor != null && _editor.BindingContext != null)
            {
                (_editor.BindingContext as SectionHierarchy).Entity.Remark = _editor.Text;
            }
        }

        private void _editor_Completed(object sender, EventArgs e)
        {
            if(_editor != null && _editor.BindingContext != null)
            {
                (_editor.BindingContext as SectionHierarchy).Entity.Remark = _editor.Text;
                Command?.Execute(_editor.BindingContext);
            }
        }

        private void _editor_BindingContextChanged(object sender, EventArgs e)
        {
            if(_editor != null && _editor.BindingContext != null)
            {
                // Setting Text here raises TextChanged, which writes the same value straight back
                // to Remark.
                _editor.Text = (_editor.BindingContext as SectionHierarchy).Entity.Remark;
            }
        }

        private void RaiseUnfoucusedCommand(object sender, FocusEventArgs e)
        {
            if (_editor != null && _editor.BindingContext != null)
            {
                (_editor.BindingContext as SectionHierarchy).Entity.Remark = _editor.Text;
                Command?.Execute(_editor.BindingContext);
            }
        }
        /// <summary>
        /// Bindable so a binding can supply the command; it receives the binding context as its
        /// parameter, and nothing runs when it is null.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(CustomEditorUnFocusedBehavior));

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }
    }

}
