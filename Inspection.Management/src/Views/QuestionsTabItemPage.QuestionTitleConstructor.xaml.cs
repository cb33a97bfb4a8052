/*
 * Constructs the questions tab view and builds in code a DataTemplate for a question title row.
 * The row is a two-column grid. The first column holds a wrapping label: question number, a space,
 * the description, and a red mandatory symbol. The second column holds an info icon that opens a
 * remarks popup. Text and visibility come from bindings to the item's BindingContext. The tap
 * command comes from the element named "Parent". Any exception during construction is caught and
 * only logged.
 */
using FFImageLoading;
using Inspection.Management.Common;
using System.Diagnostics;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class QuestionsTabItemPage : ContentView
    {
        public QuestionsTabItemPage()
        {
            try
            {
                InitializeComponent();

                // The lambda runs each time the template creates content, not when this
                // constructor runs, so resource lookups and FindByName below happen per created
                // row.
                DataTemplate loadDataTemplate = new DataTemplate(() =>
                {
                    // The first column takes the default star width and fills the remaining space;
                    // the second is Auto-sized to the icon, keeping it at the right edge.
                    Grid grid = new Grid()
                    {
                        ColumnDefinitions =
                        {
                            new ColumnDefinition(),
                            new ColumnDefinition
                            {
                                Width = GridLength.Auto
                            }
                        },
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    Label label = new Label()
                    {
                        Style = (Style)Application.Current.Resources["LabelDataStyle"],
                        Margin = new Thickness(0, 0, 5, 0),
                    };

                    label.SetValue(Grid.ColumnProperty, 0);

                    var span_QuesionNumber = new Span()
                    {
                        FontFamily = (string)Application.Current.Resources["SemiBoldFontFamily"],
                        FontSize = 12,
                        TextColor = Color.Black
                    };

                    // With stringFormat "{0}.", a QuestionNumber of 3 is shown as "3.".
                    span_QuesionNumber.SetBinding(Span.TextProperty, new TemplateBinding("BindingContext.QuestionNumber", stringFormat: "{0}."));

                    var span_Seperator = new Span { Text = " " };

                    var span_QuesionDescription = new Span();
                    span_QuesionDescription.SetBinding(Span.TextProperty, new TemplateBinding("BindingContext.Description", stringFormat: "{0}"));


                    // Whatever MandatorySymbolString holds is appended in red directly after the
                    // description, with no separator.
                    var span_QudIsMandatory = new Span();
                    span_QudIsMandatory.SetBinding(Span.TextProperty, new TemplateBinding("BindingContext.MandatorySymbolString", stringFormat: "{0}"));
                    span_QudIsMandatory.TextColor = Color.Red;

                    FormattedString formattedString = new FormattedString();

                    // The order of these Add calls is the display order: number, space,
                    // description, symbol.
                    formattedString.Spans.Add(span_QuesionNumber);
                    formattedString.Spans.Add(span_Seperator);
                    formattedString.Spans.Add(span_QuesionDescription);
                    formattedString.Spans.Add(span_QudIsMandatory);

                    label.FormattedText = formattedString;
                    grid.Children.Add(label);

                    // The converter is used as a markup extension and called directly with a null
                    // service provider; its result is cast to ImageSource.
                    var image = new Image()
                    {
                        Source = (ImageSource)((IMarkupExtension)new Converters.ImageSourceConverter
                        {
                            StrSource = IconResources.Ic_Info,
                        }).ProvideValue(null),
                        HorizontalOptions = LayoutOptions.End,
                    };

                    // The info icon is shown only while HasQuestionRemarks is true.
                    image.SetBinding(Image.IsVisibleProperty, new TemplateBinding("BindingContext.HasQuestionRemarks"));
                    image.SetValue(Grid.ColumnProperty, 1);

                    TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                    // The command is bound to the BindingContext of the element named "Parent" in
                    // this view's name scope, not to the row item. The item's QudRemarks becomes
                    // the command parameter.
                    tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Source = this.FindByName<Element>("Parent"), Path = "BindingContext.OpenRemarksPopupCommand" });
                    tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new TemplateBinding("BindingContext.QudRemarks"));
                    image.GestureRecognizers.Add(tapGestureRecognizer);

                    grid.Children.Add(image);

                    return grid;
                });
            }
            catch (System.Exception ex)
            {
                // Failures from InitializeComponent or template setup are only written to debug
                // output; the constructor does not rethrow.
                Debug.WriteLine(ex.Message);
            }
        }
    }
}
