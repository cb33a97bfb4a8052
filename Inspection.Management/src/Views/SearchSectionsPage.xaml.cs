/*
 * Builds each row of the page's section list in code and binds it to one search result. The
 * constructor installs LoadDataTemplate as the list's item template factory, so it runs once for
 * every cell the list creates. Each call builds a new tree: a three-column grid with the parent
 * section name, up to four nested section names, and a next icon. The row and the icon both send
 * the row's item to a command on the BindingContext of the element named "Parent".
 * SetStaticResource looks up fonts, colours and the row style by key, first in the page's
 * resources and then in the application's.
 */
using System.Collections.Generic;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Inspection.Management.Views
{
    public partial class SearchSectionsPage : Inspection.Management.Views.CustomPages.VContentPage
    {
        public SearchSectionsPage()
        {
            // The template must be assigned after InitializeComponent, because
            // VListViewsectionsList is only set once the XAML has loaded.
            InitializeComponent();
            // Passing the method, not a built view, makes DataTemplate call LoadDataTemplate for
            // each new cell, so cells never share controls.
            VListViewsectionsList.ItemTemplate = new DataTemplate(LoadDataTemplate);
        }

        private object LoadDataTemplate()
        {
            // Looks up the element named "Parent" in the page's name scope. A cell's
            // BindingContext is its row item, so the tap bindings below use this element as their
            // source to reach a command that the row item does not have.
            var parentReference = this.FindByName<object>("Parent");

            var sectionHeaderLabel = new Label
            {
                StyleId = "SectionHeaderLabel",
                FontSize = 12,
                Margin = new Thickness(0, 5, 0, 0),
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.WordWrap
            };
            SetStaticResource(sectionHeaderLabel, Label.FontFamilyProperty, "SemiBoldFontFamily");
            // The five labels bind to properties of the row item by name. A level whose property
            // is empty or missing shows an empty label.
            sectionHeaderLabel.SetBinding(Label.TextProperty, "ParentSectionname");

            var childHeaderLabel = new Label
            {
                StyleId = "ChildHeaderLabel",
                FontSize = 12,
                LineBreakMode = LineBreakMode.WordWrap,
                MaxLines = 2
            };
            // The font and colour come from resource keys. They are set once when the cell is
            // built and do not change if the resource changes later.
            SetStaticResource(childHeaderLabel, Label.FontFamilyProperty, "SemiBoldFontFamily");
            SetStaticResource(childHeaderLabel, Label.TextColorProperty, "MainThemeBlueColor");
            childHeaderLabel.SetBinding(Label.TextProperty, "ChildSectionname");

            var subChildHeaderLabel = new Label
            {
                StyleId = "SubChildHeaderLabel",
                FontSize = 12,
                Margin = new Thickness(0, 5, 0, 0),
                MaxLines = 2,
                LineBreakMode = LineBreakMode.WordWrap
            };
            SetStaticResource(subChildHeaderLabel, Label.FontFamilyProperty, "SemiBoldFontFamily");
            SetStaticResource(subChildHeaderLabel, Label.TextColorProperty, "MainThemeBlueColor");
            subChildHeaderLabel.SetBinding(Label.TextProperty, "SubChildSectionname");

            var subSubChildHeaderLabel = new Label
            {
                StyleId = "SubSubChildHeaderLabel",
                FontSize = 12,
                Margin = new Thickness(0, 5, 0, 0),
                MaxLines = 2,
                LineBreakMode = LineBreakMode.WordWrap
            };
            SetStaticResource(subSubChildHeaderLabel, Label.FontFamilyProperty, "SemiBoldFontFamily");
            SetStaticResource(subSubChildHeaderLabel, Label.TextColorProperty, "MainThemeBlueColor");
            subSubChildHeaderLabel.SetBinding(Label.TextProperty, "SubSubChildSectionname");

            var subSubSubChildSectionname = new Label
            {
                StyleId = "SubSubSubChildSectionname",
                FontSize = 12,
                Margin = new Thickness(0, 5, 0, 0),
                MaxLines = 2,
                LineBreakMode = LineBreakMode.WordWrap
            };
            SetStaticResource(subSubSubChildSectionname, Label.FontFamilyProperty, "SemiBoldFontFamily");
            SetStaticResource(subSubSubChildSectionname, Label.TextColorProperty, "MainThemeBlueColor");
            subSubSubChildSectionname.SetBinding(Label.TextProperty, "SubSubSubChildSectionname");

            var rowTapGesture = new TapGestureRecognizer();
            // With this source, the path "BindingContext.NavigateInspectionPageCommand" resolves
            // against the named element's BindingContext, not the row item.
            rowTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NavigateInspectionPageCommand", source: parentReference));
            // "." binds the parameter to the whole row item, so the command receives the item that
            // was tapped.
            rowTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            var iconTapGesture = new TapGestureRecognizer();
            // This is a second recognizer wired to the same command and parameter, so a tap on the
            // icon and a tap on the row both send the same item.
            iconTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NavigateInspectionPageCommand", source: parentReference));
            iconTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            var imageNextIcon = new Image
            {
                StyleId = "ImageNextIcon",
                HorizontalOptions = LayoutOptions.Start,
                Source = (ImageSource)new Inspection.Management.Converters.ImageSourceConverter()
                {
                    // ProvideValue is called directly with a null service provider, turning the
                    // icon resource string into an ImageSource when the cell is built.
                    StrSource = Inspection.Management.Common.IconResources.Ic_Next
                }.ProvideValue(null),
                GestureRecognizers =
                {
                    iconTapGesture
                }
            };

            var sectionColumn = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 120,
                Children =
                {
                    sectionHeaderLabel
                }
            };
            // Grid.SetColumn is an attached property stored on the child, so it can be set before
            // the child is added to the grid's Children.
            Grid.SetColumn(sectionColumn, 0);

            var childColumn = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0, 5, 0, 0),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 270,
                Children =
                {
                    childHeaderLabel,
                    subChildHeaderLabel,
                    subSubChildHeaderLabel,
                    subSubSubChildSectionname
                }
            };
            Grid.SetColumn(childColumn, 1);

            var nextIconLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new OnPlatform<Thickness>
                {
                    Platforms =
                    {
                        new On
                        {
                            // Each On entry matches one platform name. iOS and Android get a top
                            // margin of 5; UWP also gets 10 on the right.
                            Platform = new List<string> { Device.iOS },
                            Value = new Thickness(0, 5, 0, 0)
                        },
                        new On
                        {
                            Platform = new List<string> { Device.Android },
                            Value = new Thickness(0, 5, 0, 0)
                        },
                        new On
                        {
                            Platform = new List<string> { Device.UWP },
                            Value = new Thickness(0, 5, 10, 0)
                        }
                    }
                },
                HorizontalOptions = new OnPlatform<LayoutOptions>
                {
                    Platforms =
                    {
                        new On
                        {
                            // The icon sits at the end of its column on Android and iOS and is
                            // centred on UWP.
                            Platform = new List<string> { Device.Android },
                            Value = LayoutOptions.End
                        },
                        new On
                        {
                            Platform = new List<string> { Device.iOS },
                            Value = LayoutOptions.End
                        },
                        new On
                        {
                            Platform = new List<string> { Device.UWP },
                            Value = LayoutOptions.Center
                        }
                    }
                },
                VerticalOptions = new OnPlatform<LayoutOptions>
                {
                    Platforms =
                    {
                        new On
                        {
                            // All three platforms use Start, so the icon lines up with the first
                            // line of text.
                            Platform = new List<string> { Device.Android },
                            Value = LayoutOptions.Start
                        },
                        new On
                        {
                            Platform = new List<string> { Device.iOS },
                            Value = LayoutOptions.Start
                        },
                        new On
                        {
                            Platform = new List<string> { Device.UWP },
                            Value = LayoutOptions.Start
                        }
                    }
                },
                Children =
                {
                    imageNextIcon
                }
            };
            Grid.SetColumn(nextIconLayout, 2);

            var grid = new Grid
            {
                Padding = new OnIdiom<Thickness>
                {
                    Phone = new Thickness(15, 0, 15, 0),
                    Desktop = new Thickness(15, 20, 20, 0),
                    Tablet = new Thickness(20, 0, 20, 0)
                },
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        // The two Auto columns take roughly their content's requested widths, 120
                        // and 270. The star column gets what remains. On a 500-wide phone row, 500
                        // − 30 padding − 390 leaves about 80 for the icon.
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                    },
                    new ColumnDefinition
                    {
                        Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
                    }
                },
                GestureRecognizers =
                {
                    rowTapGesture
                },
                Children =
                {
                    sectionColumn,
                    childColumn,
                    nextIconLayout
                }
            };

            var rootLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                Margin = new Thickness(10, 5, 0, 5),
                Children =
                {
                    grid
                }
            };
            // The row style is applied after the other properties. Any value it sets for those
            // same properties overwrites the ones set above.
            SetStaticResource(rootLayout, VisualElement.StyleProperty, "SectionListStacklayoutStyle");

            // ListViewTemplateCell is the Telerik list's cell type, which holds rootLayout as its
            // content.
            var cell = new ListViewTemplateCell
            {
                View = rootLayout
            };

            INameScope nameScope = new NameScope();
            // A separate name scope on each cell matches what x:Name does in XAML. FindByName on a
            // cell then finds only its own controls, and the same names can repeat across cells.
            NameScope.SetNameScope(cell, nameScope);
            nameScope.RegisterName("SectionHeaderLabel", sectionHeaderLabel);
            nameScope.RegisterName("ChildHeaderLabel", childHeaderLabel);
            nameScope.RegisterName("SubChildHeaderLabel", subChildHeaderLabel);
            nameScope.RegisterName("SubSubChildHeaderLabel", subSubChildHeaderLabel);
            nameScope.RegisterName("SubSubSubChildSectionname", subSubSubChildSectionname);
            // Each name must be unique within this cell's scope.
            nameScope.RegisterName("ImageNextIcon", imageNextIcon);

            return cell;
        }

        private void SetStaticResource(BindableObject target, BindableProperty property, string key)
        {
            // Page resources are checked first, so a key defined on the page overrides the same
            // key in the application.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                target.SetValue(property, value);
            }
            else if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                // If neither dictionary has the key, nothing is set and the property keeps its
                // default value, with no error.
                target.SetValue(property, value);
            }
        }
    }
}
