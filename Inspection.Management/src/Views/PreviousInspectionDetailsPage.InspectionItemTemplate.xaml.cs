/*
 * Builds the row cell for the findings list of the previous-inspection details page. Each cell is
 * a white container holding a rounded, shadowed card. The card's two-column grid shows the
 * labelled reference number, type, due date and cleared date on the left and an info icon on the
 * right. The page constructor creates a new InspectionItemTemplate for each row, with parentValues
 * holding the page itself, and then calls LoadDataTemplate. Row values bind against the item that
 * becomes the cell's binding context, while the info icon takes its command from the page's view
 * model. Every style, color and format string comes from the application's resources through
 * Resource.
 */
using System;
using System.Linq;
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Converters;
using Inspection.Management.Views.CustomPages;
using Prism.Commands;
using Prism.Navigation;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class PreviousInspectionDetailsPage : VContentPage
    {
        private sealed partial class InspectionItemTemplate
        {
            /// <summary>
            /// Ancestor objects used to reach the page: the last Element among them is taken as the
            /// page whose name scope supplies the "Parent" element. It must be assigned before
            /// LoadDataTemplate runs.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Returns a ListViewTemplateCell for the Telerik list view. Each call builds a new
            /// control tree, so no views are shared between rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ListViewTemplateCell();

                var cellLayout = new StackLayout
                {
                    BackgroundColor = (Color)Resource("WhiteColor")
                };

                // The near-white fill is set inline rather than taken from a resource. The bottom
                // margin of 8 separates one card from the next.
                var card = new VFrame
                {
                    BorderColor = (Color)Resource("LightGrayColor"),
                    BackgroundColor = new Color(0.9921568632125854, 0.9921568632125854, 0.9921568632125854, 1d),
                    CornerRadius = 5f,
                    HasShadow = true,
                    HeightRequest = 75d,
                    Margin = new Thickness(0d, 0d, 0d, 8d),
                    Padding = new Thickness(15d, 15d, 0d, 8d)
                };

                // The first column takes whatever width remains and the second sizes to its
                // content, so the info icon keeps its width and the details get the rest.
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var detailsLayout = new StackLayout();

                // Reference number row
                var refRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                refRow.Children.Add(new Label
                {
                    Text = "Insp. Ref No",
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)Resource("LabelNameStyle")
                });

                var refNumberLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)Resource("LabelDataStyle")
                };
                // Binds relative to the row item, which must expose an Entity whose RefNumber is
                // shown here.
                refNumberLabel.SetBinding(Label.TextProperty, new Binding("Entity.RefNumber"));

                // Turns the reference number red while the item's IsOverDue matches the trigger
                // value. The style's color comes back once the condition stops holding.
                var overDueTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsOverDue"),
                    Value = "True"
                };
                overDueTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Resource("RedColor") });
                refNumberLabel.Triggers.Add(overDueTrigger);

                // Turns the reference number green in the same way while IsCleared matches.
                var clearedTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsCleared"),
                    Value = "True"
                };
                clearedTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Resource("GreenColor") });
                refNumberLabel.Triggers.Add(clearedTrigger);

                refRow.Children.Add(refNumberLabel);
                detailsLayout.Children.Add(refRow);

                // Type row
                var typeRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                typeRow.Children.Add(new Label
                {
                    Text = "Type",
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)Resource("LabelNameStyle")
                });

                var typeLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Style = (Style)Resource("LabelDataStyle")
                };
                // The type name is read through the nested Entity.TypeDetails path of the row
                // item.
                typeLabel.SetBinding(Label.TextProperty, new Binding("Entity.TypeDetails.Name"));
                typeRow.Children.Add(typeLabel);
                detailsLayout.Children.Add(typeRow);

                // Dates row
                var datesRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                datesRow.Children.Add(new Label
                {
                    Text = "Due Date",
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)Resource("LabelNameStyle")
                });

                var dueDateLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)Resource("LabelDataStyle")
                };
                // The due date is formatted with the application's "DateFormat" string, which is
                // read once when the cell is built.
                dueDateLabel.SetBinding(Label.TextProperty, new Binding("Entity.DueDate", stringFormat: (string)Resource("DateFormat")));
                datesRow.Children.Add(dueDateLabel);

                datesRow.Children.Add(new Label
                {
                    Margin = new Thickness(8d, 0d, 0d, 0d),
                    Text = "Date Cleared",
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)Resource("LabelNameStyle")
                });

                var clearedDateLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)Resource("LabelDataStyle")
                };
                // The cleared date is bound to Entity.DatClear and uses the same "DateFormat"
                // string.
                clearedDateLabel.SetBinding(Label.TextProperty, new Binding("Entity.DatClear", stringFormat: (string)Resource("DateFormat")));
                datesRow.Children.Add(clearedDateLabel);

                detailsLayout.Children.Add(datesRow);
                grid.Children.Add(detailsLayout);

                // Info icon
                var infoLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Start,
                    Spacing = 0d,
                    Margin = new Thickness(0d, 0d, 10d, 0d)
                };
                // Places the icon block in the auto-width second column; detailsLayout stays in
                // column 0 by default.
                Grid.SetColumn(infoLayout, 1);

                // The converter is used directly as a markup extension, with no service provider,
                // to turn the icon's resource string into an ImageSource.
                var infoSource = new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Info };
                var infoImage = new Image
                {
                    Source = (ImageSource)((IMarkupExtension)infoSource).ProvideValue(null),
                    HeightRequest = 20d,
                    WidthRequest = 20d,
                    Margin = new Thickness(15d, 0d, 0d, 0d)
                };

                // The page constructor assigns parentValues as { page }, so this yields that page.
                // With no Element in the array it is null, and the null-conditional below skips
                // the name lookup.
                var page = parentValues.OfType<Element>().LastOrDefault();
                var infoTap = new TapGestureRecognizer();
                // The source is the page's element named "Parent", and the path goes through its
                // BindingContext. The tap therefore runs the view model's FindingsInfoCommand
                // rather than looking for a command on the row item.
                infoTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.FindingsInfoCommand", source: page?.FindByName<object>("Parent")));
                // The path "." passes the whole row item as the command parameter.
                infoTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                infoImage.GestureRecognizers.Add(infoTap);

                infoLayout.Children.Add(infoImage);
                grid.Children.Add(infoLayout);

                card.Content = grid;
                cellLayout.Children.Add(card);
                cell.View = cellLayout;
                return cell;
            }

            /// <summary>
            /// Looks only in Application.Current.Resources, never in the page's resources. The
            /// dictionary indexer throws for an absent key, and each caller's cast fails if the
            /// stored value has another type.
            /// </summary>
            private static object Resource(string key)
            {
                return Application.Current.Resources[key];
            }
        }
    }
}
