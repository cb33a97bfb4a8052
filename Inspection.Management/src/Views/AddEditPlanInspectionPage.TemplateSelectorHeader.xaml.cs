/*
 * Builds the header of a template selector in code: a grid holding a truncating label for
 * SelectedTemplate.TemplateName and an arrow image whose visibility is bound to IsInEditMode.
 * Tapping the grid runs whatever ToggleCommand the templated parent exposes. Styles, the font size
 * and the converter are looked up by key in the new elements, then in parentValues, then in
 * application resources, so parentValues should be set before LoadDataTemplate when ancestor
 * resources are needed.
 */
using System.Collections.Generic;
using Inspection.Management.Common;
using Xamarin.Forms;

namespace Inspection.Management.Views
{
    partial class AddEditPlanInspectionPage
    {
        private sealed partial class TemplateSelectorHeaderTemplate
        {
            /// <summary>
            /// Extra lookup candidates searched after the elements passed to FindResource; null is
            /// allowed and simply skipped.
            /// </summary>
            internal object[] parentValues;
            internal object LoadDataTemplate()
            {
                var grid = new Grid { Padding = new Thickness(10.0, 0.0, 0.0, 0.0) };

                var tapGestureRecognizer = new TapGestureRecognizer();
                // TemplateBinding resolves against the templated parent, not the binding context,
                // so the command comes from the hosting control.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
                grid.GestureRecognizers.Add(tapGestureRecognizer);

                grid.ColumnDefinitions.Add(new ColumnDefinition());
                // Column 0 is star-sized and takes the remaining width; column 1 only fits the
                // arrow.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var templateNameLabel = new Label { VerticalOptions = LayoutOptions.Center };
                templateNameLabel.SetBinding(Label.TextProperty, "SelectedTemplate.TemplateName");
                templateNameLabel.Style = (Style)FindResource("LabelDataStyle", templateNameLabel, grid);
                templateNameLabel.FontSize = (double)FindResource("SubHeaderFontSize", templateNameLabel, grid);
                templateNameLabel.LineBreakMode = LineBreakMode.TailTruncation;
                grid.Children.Add(templateNameLabel);

                var arrowImage = new Image();
                arrowImage.Style = (Style)FindResource("DropdownDownArrowStyle", arrowImage, grid);
                arrowImage.Margin = new Thickness(5, 0, 5, 0);
                arrowImage.Source = IconResources.Ic_Next;
                // Rotates the Ic_Next icon by 90 degrees.
                arrowImage.Rotation = 90.0;
                arrowImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsInEditMode")
                {
                    Converter = (IValueConverter)FindResource("InvertBooleanConverterKey", arrowImage, grid)
                });
                Grid.SetColumn(arrowImage, 1);
                grid.Children.Add(arrowImage);

                return grid;
            }

            /// <summary>
            /// Searches candidates in order and returns the first match: for example, the label's
            /// Resources, then the grid's, then parentValues, then application resources.
            /// Candidates that are neither a VisualElement nor a ResourceDictionary are ignored.
            /// </summary>
            private object FindResource(string key, params object[] elements)
            {
                var candidates = new List<object>(elements);
                if (parentValues != null)
                {
                    candidates.AddRange(parentValues);
                }

                foreach (var candidate in candidates)
                {
                    if (candidate is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                    if (candidate is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var dictionaryValue))
                    {
                        return dictionaryValue;
                    }
                }

                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                {
                    return applicationValue;
                }

                // A missing key stops the header from being built rather than yielding null.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }

        private sealed partial class PageItemTemplate
        {
            internal object[] parentValues;
            internal AddEditPlanInspectionPage root;
        }
    }
}
