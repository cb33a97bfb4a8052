/*
 * Builds the Findings column cell, which shows either an underlined findings count or, for rows
 * with no findings, a finding icon. Both the icon and the count run NavigateFindingsCommand with
 * the row as the parameter. That command comes from the BindingContext of an element named Parent,
 * which FindReference looks up in the name scopes of parentValues. The page constructor fills
 * parentValues with the page itself before calling LoadDataTemplate. Data triggers on
 * FindingsCount and IsEditable decide which part shows, and they hide the whole cell for a
 * read-only row with zero findings.
 */
using Inspection.Management.Common;
using Inspection.Management.Resources.AppIcons;
using Inspection.Management.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageSourceConverter = Inspection.Management.Converters.ImageSourceConverter;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : CustomPages.VContentPage
    {
        private sealed partial class FindingsCountTemplate
        {
            /// <summary>
            /// This holds the objects whose name scopes are searched in order; it must be set
            /// before LoadDataTemplate runs, because the bindings resolve their source right away.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// The Findings column's DataTemplate calls this once for each cell it builds, so
            /// FindReference runs for every cell rather than once per page.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var iconTapGesture = new TapGestureRecognizer();
                // The command comes from the Parent element's BindingContext, and the "." binding
                // passes the row object itself as the parameter.
                iconTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NavigateFindingsCommand", source: FindReference("Parent")));
                iconTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                // The count label gets its own recognizer so that the icon stack and the count
                // stack each carry one.
                var countTapGesture = new TapGestureRecognizer();
                countTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NavigateFindingsCommand", source: FindReference("Parent")));
                countTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                var countLabel = new Label
                {
                    FontSize = 12,
                    Margin = new Thickness(8, 8, 8, 6),
                    FontFamily = (string)App.Current.Resources["SemiBoldFontFamily"],
                    TextColor = (Color)App.Current.Resources["MainThemeBlueColor"],
                    TextDecorations = TextDecorations.Underline,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // The label shows FindingsCount, and the triggers below compare the same value
                // against the text "0".
                countLabel.SetBinding(Label.TextProperty, "FindingsCount");

                var stackLayout = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            // The icon stack starts hidden. Its first trigger shows it only when
                            // FindingsCount matches "0", and its second hides it while IsEditable
                            // matches "False".
                            Children =
                            {
                                new Image
                                {
                                    // The icon source comes from the project's
                                    // ImageSourceConverter markup extension, called directly with
                                    // no service provider.
                                    Source = (ImageSource)((IMarkupExtension)new ImageSourceConverter { StrSource = IconResources.Ic_Finding_Mobile }).ProvideValue(null),
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalOptions = LayoutOptions.Center,
                                    WidthRequest = 16,
                                    HeightRequest = 16,
                                    Margin = new Thickness(5, 12, 0, 0)
                                }
                            },
                            Margin = 0,
                            Padding = 0,
                            Spacing = 0,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                            IsVisible = false,
                            GestureRecognizers = { iconTapGesture },
                            Triggers =
                            {
                                new DataTrigger(typeof(StackLayout))
                                {
                                    Binding = new Binding("FindingsCount"),
                                    Value = "0",
                                    Setters =
                                    {
                                        new Setter { Property = StackLayout.IsVisibleProperty, Value = true }
                                    }
                                },
                                new DataTrigger(typeof(StackLayout))
                                {
                                    Binding = new Binding("IsEditable"),
                                    Value = "False",
                                    Setters =
                                    {
                                        new Setter { Property = StackLayout.IsVisibleProperty, Value = false }
                                    }
                                }
                            }
                        },
                        new StackLayout
                        {
                            Children = { countLabel },
                            Margin = 0,
                            Padding = 0,
                            Spacing = 0,
                            GestureRecognizers = { countTapGesture },
                            Triggers =
                            {
                                new DataTrigger(typeof(StackLayout))
                                {
                                    // The count stack does the opposite of the icon: it is hidden
                                    // on "0", so a row with FindingsCount 3 shows an underlined 3
                                    // and no icon.
                                    Binding = new Binding("FindingsCount"),
                                    Value = "0",
                                    Setters =
                                    {
                                        new Setter { Property = StackLayout.IsVisibleProperty, Value = false }
                                    }
                                }
                            }
                        }
                    },
                    Margin = 0,
                    Padding = 0,
                    Spacing = 0,
                    Triggers =
                    {
                        new MultiTrigger(typeof(StackLayout))
                        {
                            // When a row is read-only and has zero findings, both conditions hold
                            // and the whole cell is hidden, because it has neither a count to show
                            // nor an icon to offer.
                            Conditions =
                            {
                                new BindingCondition { Binding = new Binding("IsEditable"), Value = "False" },
                                new BindingCondition { Binding = new Binding("FindingsCount"), Value = "0" }
                            },
                            Setters =
                            {
                                new Setter { Property = StackLayout.IsVisibleProperty, Value = false }
                            }
                        }
                    }
                };

                return stackLayout;
            }

            /// <summary>
            /// This returns the first non-null match found in the parentValues name scopes,
            /// skipping entries that are not BindableObjects or have no name scope. It returns null
            /// when nothing matches.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var value in parentValues)
                {
                    if (value is BindableObject bindable)
                    {
                        var found = Xamarin.Forms.Internals.NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }
        }
    }
}
