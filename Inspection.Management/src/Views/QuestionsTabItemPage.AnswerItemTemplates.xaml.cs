/*
 * Builds, in code, the item views for a category picker: a fixed-width horizontal row holding a
 * small colored circle and a wrapping label. Each LoadDataTemplate call creates fresh views and
 * binds them by path to HexColor and QalName, so their values come from whatever binding context
 * the row inherits once placed. The selected variant differs only in its label style and bold
 * font. Styles are set as dynamic resources, so they are looked up by key at runtime and follow
 * changes to the resource dictionaries.
 */
using System;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class QuestionsTabItemPage : ContentView
    {
        private sealed partial class NestedTemplates
        {
            /// <summary>
            /// Template for a category entry that is not selected.
            /// </summary>
            internal sealed class CategoryItemTemplate
            {
                internal object[] parentValues;
                internal QuestionsTabItemPage root;

                /// <summary>
                /// Returns a new view tree on every call, because one view instance cannot sit in
                /// several rows at once.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    // The 175 width request bounds the row, so long names wrap inside it.
                    var categoryStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Spacing = 16d,
                        WidthRequest = 175d
                    };

                    var colorBox = new BoxView();
                    colorBox.SetDynamicResource(VisualElement.StyleProperty, "SmallCircleStyle");
                    // HexColor is resolved against the row's binding context and must convert to a
                    // Color to fill the circle.
                    colorBox.SetBinding(VisualElement.BackgroundColorProperty, "HexColor");
                    categoryStack.Children.Add(colorBox);

                    var categoryLabel = new Label
                    {
                        VerticalOptions = LayoutOptions.Center,
                        LineBreakMode = LineBreakMode.WordWrap
                    };
                    categoryLabel.SetDynamicResource(VisualElement.StyleProperty, "PickerLabelStyle");

                    // The name goes through a single Span in a FormattedString; the span's binding
                    // uses the label's inherited binding context.
                    var nameSpan = new Span();
                    nameSpan.SetBinding(Span.TextProperty, "QalName");
                    var formattedText = new FormattedString();
                    formattedText.Spans.Add(nameSpan);
                    categoryLabel.FormattedText = formattedText;
                    categoryStack.Children.Add(categoryLabel);

                    return categoryStack;
                }
            }

            /// <summary>
            /// Same layout as CategoryItemTemplate, used for the selected entry.
            /// </summary>
            internal sealed class SelectedCategoryItemTemplate
            {
                internal object[] parentValues;
                internal QuestionsTabItemPage root;

                internal object LoadDataTemplate()
                {
                    var categoryStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Spacing = 16d,
                        WidthRequest = 175d
                    };

                    var colorBox = new BoxView();
                    colorBox.SetDynamicResource(VisualElement.StyleProperty, "SmallCircleStyle");
                    colorBox.SetBinding(VisualElement.BackgroundColorProperty, "HexColor");
                    categoryStack.Children.Add(colorBox);

                    var categoryLabel = new Label
                    {
                        VerticalOptions = LayoutOptions.Center,
                        LineBreakMode = LineBreakMode.WordWrap
                    };
                    categoryLabel.SetDynamicResource(VisualElement.StyleProperty, "PickerLabelBoldfontStyle");
                    // A locally set FontAttributes overrides any style setter, so the text stays
                    // bold whatever the dynamic style defines.
                    categoryLabel.FontAttributes = FontAttributes.Bold;

                    var nameSpan = new Span();
                    nameSpan.SetBinding(Span.TextProperty, "QalName");
                    var formattedText = new FormattedString();
                    formattedText.Spans.Add(nameSpan);
                    categoryLabel.FormattedText = formattedText;
                    categoryStack.Children.Add(categoryLabel);

                    return categoryStack;
                }
            }
        }

        private sealed partial class ListItemTemplate
        {
            /// <summary>
            /// These fields have the same types as the fields on the nested templates; root is
            /// typed as the enclosing page.
            /// </summary>
            internal object[] parentValues;
            internal QuestionsTabItemPage root;
        }
    }
}
