/*
 * Creates the comments editor for a question row, bound to Details.Comment. The editor becomes
 * read-only when the page view model reports IsSynced or the row reports IsEditable false. When
 * focus leaves, it saves the row through SaveInspectionDetailsCommand. View model members are
 * reached through the element named "Parent".
 */
using Inspection.Management.Converters.TemplateSelector;
using Inspection.Management.Effects;
using Inspection.Management.GridGroupDiscriptor;
using Inspection.Management.Model;
using Prism.Behaviors;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionQuestionGridviewPage : Inspection.Management.Views.CustomPages.VContentPage

    {

        private void Editor_Completed(System.Object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Builds a new editor on each call, so every row gets its own triggers, effect and
        /// behavior.
        /// </summary>
        private Xamarin.Forms.Editor CreateCommentEditor()
        {
            var commentEditor = new Xamarin.Forms.Editor
            {
                HeightRequest = 30d,
                Placeholder = "Enter Comments",
                BackgroundColor = Color.White,
                Margin = new Thickness(2d, 2d)
            };
            commentEditor.SetBinding(Xamarin.Forms.Editor.TextProperty, new Binding("Details.Comment"));

            // Looked up once when the editor is created, then used as the binding source for both
            // the sync trigger and the save behavior.
            var parentReference = this.FindByName<object>("Parent");

            // Either trigger alone makes the editor read-only; both set the same value, so they
            // never conflict.
            var syncedTrigger = new DataTrigger(typeof(Xamarin.Forms.Editor))
            {
                Binding = new Binding("BindingContext.IsSynced", source: parentReference),
                Value = "True"
            };
            syncedTrigger.Setters.Add(new Setter { Property = InputView.IsReadOnlyProperty, Value = true });
            commentEditor.Triggers.Add(syncedTrigger);

            var notEditableTrigger = new DataTrigger(typeof(Xamarin.Forms.Editor))
            {
                Binding = new Binding("IsEditable"),
                Value = "False"
            };
            notEditableTrigger.Setters.Add(new Setter { Property = InputView.IsReadOnlyProperty, Value = true });
            commentEditor.Triggers.Add(notEditableTrigger);

            commentEditor.Effects.Add(new BorderLessEffect());

            // On Unfocused, the "." binding passes the whole row object as the command parameter,
            // not just the comment text.
            var unfocusedBehavior = new EventToCommandBehavior { EventName = "Unfocused" };
            unfocusedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContext.SaveInspectionDetailsCommand", source: parentReference));
            unfocusedBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("."));
            commentEditor.Behaviors.Add(unfocusedBehavior);

            return commentEditor;
        }
    }
}
