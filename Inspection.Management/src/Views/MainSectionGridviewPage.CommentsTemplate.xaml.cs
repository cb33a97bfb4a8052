
/*
 * Sets up the grid-view section page and builds, in code, a comments cell. The cell is an editor
 * beside a dropdown arrow, and its height and arrow rotation follow the item's IsExpandedcomments
 * flag. When the editor loses focus, it saves the item through the page's
 * SaveInspectionDetailsCommand and also carries a behavior bound to SetSelectedItemCommand. Both
 * commands are reached through the element named Parent. The arrow runs the item's own
 * ExpandCommentsCommand.
 */
using Inspection.Management.Behaviours;
using Inspection.Management.Common;
using Inspection.Management.Converters;
using Inspection.Management.Effects;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;

using Prism.Behaviors;

using System;


using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MainSectionGridviewPage : VContentPage
    {
        public MainSectionGridviewPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            try
            {
                // The back button is hidden on every device type except iPad.
                if (Common.DeviceInfo.DeviceHelper.GetDeviceType() != Common.DeviceInfo.AppDeviceType.iPad)
                {
                    NavigationPage.SetHasBackButton(this, false);
                }

                base.OnAppearing();
            }
            catch (Exception exp)
            {
                // The cast assumes the binding context is a ContentPageViewModel; only the
                // exception message is logged, under the page's tag.
                ContentPageViewModel ContentPageViewModel = (ContentPageViewModel)this.BindingContext;
                ContentPageViewModel.LoggingService.Log("MainSectionGridview-OnAppearing", exp.Message);
            }
        }

        /// <summary>
        /// Builds a new layout on every call, so no views are shared between cells.
        /// </summary>
        private object LoadCommentsTemplate()
        {
            var commentsLayout = new StackLayout
            {
                Margin = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };

            // Height is 180 when comments are expanded and 30 when collapsed. A value matching
            // neither trigger leaves the default height request.
            var expandedTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("IsExpandedcomments"),
                Value = true
            };
            expandedTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 180d });
            commentsLayout.Triggers.Add(expandedTrigger);

            var collapsedTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("IsExpandedcomments"),
                Value = false
            };
            collapsedTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            commentsLayout.Triggers.Add(collapsedTrigger);

            var commentsEditor = new Editor
            {
                Margin = new Thickness(2, 2),
                AutoSize = EditorAutoSizeOption.TextChanges,
                BackgroundColor = Color.White
            };
            // The editor's context is explicitly bound two-way to the cell's item, which is what
            // the behaviors' "." bindings pass on.
            commentsEditor.SetBinding(BindingContextProperty, new Binding(".", BindingMode.TwoWay));
            commentsEditor.SetDynamicResource(Editor.FontFamilyProperty, "RegularFontFamily");
            commentsEditor.FontSize = 12;
            commentsEditor.HeightRequest = 30;
            commentsEditor.HorizontalOptions = LayoutOptions.StartAndExpand;
            // Input is capped at 1000 characters.
            commentsEditor.MaxLength = 1000;
            commentsEditor.Placeholder = "Enter Comments";
            commentsEditor.WidthRequest = 260;

            // The editor becomes read-only when the item's IsEditable is false and stays editable
            // otherwise.
            var readOnlyTrigger = new DataTrigger(typeof(Editor))
            {
                Binding = new Binding("IsEditable"),
                Value = false
            };
            readOnlyTrigger.Setters.Add(new Setter { Property = InputView.IsReadOnlyProperty, Value = true });
            commentsEditor.Triggers.Add(readOnlyTrigger);

            commentsEditor.Effects.Add(new BorderLessEffect());

            // Resolved once per build from this page's name scope, so the Parent element must be
            // named in the page's XAML.
            var parentReference = FindByName("Parent");

            var saveBehavior = new EventToCommandBehavior();
            saveBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContext.SaveInspectionDetailsCommand", source: parentReference));
            saveBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("."));
            // Losing focus fires the save command with the item as its parameter.
            saveBehavior.EventName = "Unfocused";
            commentsEditor.Behaviors.Add(saveBehavior);

            // A second behavior, bound to the page's SetSelectedItemCommand with no parameter
            // bound here.
            var unfocusedBehavior = new CustomEditorUnFocusedBehavior();
            unfocusedBehavior.SetBinding(CustomEditorUnFocusedBehavior.CommandProperty, new Binding("BindingContext.SetSelectedItemCommand", source: parentReference));
            commentsEditor.Behaviors.Add(unfocusedBehavior);

            commentsLayout.Children.Add(commentsEditor);

            var expandLayout = new StackLayout
            {
                Margin = new Thickness(0, 2, 5, 0),
                HorizontalOptions = LayoutOptions.End,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };

            var expandTap = new TapGestureRecognizer();
            // Resolved against the item rather than the page, unlike the editor's commands.
            expandTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ExpandCommentsCommand"));
            expandTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            expandLayout.GestureRecognizers.Add(expandTap);

            // Rotation 90 points the arrow down while collapsed, and the trigger below turns it to
            // 270 when expanded.
            var dropdownIcon = new Image
            {
                StyleId = "DropdownIcon",
                Margin = new Thickness(5, 0, 5, 0),
                HeightRequest = 18,
                HorizontalOptions = LayoutOptions.End,
                Rotation = 90
            };
            var iconSource = new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Next };
            dropdownIcon.Source = (ImageSource)((IMarkupExtension)iconSource).ProvideValue(null);
            dropdownIcon.VerticalOptions = LayoutOptions.Center;

            var rotatedTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsExpandedcomments"),
                Value = true
            };
            rotatedTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 270d });
            dropdownIcon.Triggers.Add(rotatedTrigger);

            expandLayout.Children.Add(dropdownIcon);
            commentsLayout.Children.Add(expandLayout);

            return commentsLayout;
        }
    }
}
