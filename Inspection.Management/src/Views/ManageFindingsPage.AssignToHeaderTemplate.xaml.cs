/*
 * Builds in code a tappable header row for ManageFindingsPage: a label bound to
 * AssignTo.AttributeName beside a rotated dropdown arrow, with the whole grid running the
 * templated parent's ToggleCommand. Its styles and font size are fetched by FindTemplateResource,
 * which checks page resources first and then the application's.
 */
using System;
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Resources;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.Input;
using VerticalAlignment = Telerik.XamarinForms.Input.VerticalAlignment;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class ManageFindingsPage : VContentPage
    {
        private View LoadAssignToHeaderTemplate()
        {
            var grid = new Grid
            {
                Padding = new Thickness(10, 0, 0, 0)
            };

            var toggleTap = new TapGestureRecognizer();
            // TemplateBinding resolves against the control whose template contains this grid, so
            // the view only works inside a ControlTemplate whose parent offers ToggleCommand.
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
            grid.GestureRecognizers.Add(toggleTap);

            // A star column lets the label take the remaining width and truncate at its tail,
            // while the auto column keeps the arrow at its own width.
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var assignToLabel = new Label
            {
                FontSize = (double)FindTemplateResource("SubHeaderFontSize"),
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = (Style)FindTemplateResource("LabelDataStyle")
            };
            assignToLabel.SetBinding(Label.TextProperty, "AssignTo.AttributeName");
            assignToLabel.VerticalOptions = LayoutOptions.Center;
            grid.Children.Add(assignToLabel);

            var arrowImage = new Image
            {
                Margin = new Thickness(5, 0, 5, 0),
                Rotation = 90,
                Style = (Style)FindTemplateResource("DropdownDownArrowStyle"),
                Source = new OnPlatform<ImageSource> { WinPhone = "Assets/ic_next.png" }
            };
            Grid.SetColumn(arrowImage, 1);
            grid.Children.Add(arrowImage);

            return grid;
        }

        /// <summary>
        /// Page resources win over application resources for the same key. A key found in neither
        /// throws ArgumentException, and the caller's cast to double or Style throws if the value
        /// has another type.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            throw new ArgumentException($"StaticResource not found for key {key}");
        }
    }
}
