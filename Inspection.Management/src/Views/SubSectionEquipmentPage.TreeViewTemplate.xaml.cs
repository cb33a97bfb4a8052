/*
 * Builds the visual tree for one tree-view row, used as the page's item template, so each row gets
 * its own controls. Every binding path starts with "Item.", so the row's binding context must
 * expose the section data under Item. Row taps on icons go through CreateTapGestureRecognizer,
 * which reads a command from the page's view model and passes the row's own context as the
 * parameter. GetIconSource and CreatePlatformValue are small helpers that turn an icon name into
 * an image source and a platform name into an OnPlatform entry.
 */
using System;
using System.Collections.Generic;
using Inspection.Management.Behaviours;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Shared;
using Prism.Navigation;
using Telerik.XamarinForms.DataControls.TreeView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class SubSectionEquipmentPage : CustomPages.VContentPage
    {
        /// <summary>
        /// Called by the DataTemplate each time a row is realised; returns the outer grid. Controls
        /// are created first and nested only at the end, so their order of creation does not decide
        /// their order on screen.
        /// </summary>
        private object LoadDataTemplate()
        {
            // Default width is star, so this column takes all the space the auto column leaves
            // over.
            ColumnDefinition columnDefinition0 = new ColumnDefinition();

            ColumnDefinition columnDefinition1 = new ColumnDefinition
            { 
                Width = GridLength.Auto
            };

            // Fixed 80 by 250 row; content that needs more height is clipped or squeezed by this
            // request.
            Grid _parentGrid = new Grid
            {
                HeightRequest = 80,
                WidthRequest = 250,
                ColumnDefinitions = 
                {
                    columnDefinition0,
                    columnDefinition1,
                }
            };

           
            StackLayout stacklayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand, 
            };
            // Indents the row by its depth: Item.Level goes through the LevelToPaddingConverterKey
            // resource to a padding, which needs that key to resolve to a converter.
            stacklayout.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding { Path = "Item.Level", Converter = (IValueConverter)FindResource("LevelToPaddingConverterKey") });
            // Spans both columns so the whole row content sits in one horizontal stack.
            Grid.SetColumnSpan(stacklayout, 2);

            // A 30 by 30 cell shared by the expand icon and the busy indicator; both are added to
            // it without rows or columns, so they overlap.
            Grid LoadGrid = new Grid
            {
                WidthRequest = 30,
                HeightRequest = 30,
            };

            // Hidden while Item.IsLoading is true (the boolean is inverted), so the expand icon
            // and the busy spinner swap places in the same cell.
            Grid grid = new Grid
            {
                Margin = new Thickness(10, 0, 0, 0),
            };
            grid.SetBinding(VisualElement.IsVisibleProperty, new Binding
            {
                Path = "Item.IsLoading",
                Converter = (IValueConverter)FindResource("InvertBooleanConverterKey"),
                ConverterParameter = new Binding { Path = "." },
            });

            // Holds the expand/collapse icon; its vertical margin is 25 on iOS and Android and 20
            // on UWP.
            StackLayout ExpandImageLayout = new StackLayout
            {
                HeightRequest =20,
                WidthRequest =20,
                Children =
                        { 
                                new Image
                                {
                                    // The source is set only by the two triggers below, so with
                                    // neither matching the image has no source.
                                    HeightRequest = 20,
                                    WidthRequest = 20,
                                    VerticalOptions = LayoutOptions.Center,
                                    Triggers =
                                    { 
                                        new DataTrigger(typeof(Image))
                                        {
                                            // Item.IsCollapsed true shows the plus icon, false
                                            // shows the minus icon.
                                            Binding = new Binding
                                            {
                                                Path = "Item.IsCollapsed",
                                            },
                                            Value = "True",
                                            Setters=
                                            {
                                                new Setter { Property=Image.SourceProperty, Value=GetIconSource(Inspection.Management.Common.IconResources.IC_CirclePlus) } 
                                            }
                                        },
                                        new DataTrigger(typeof(Image))
                                        {
                                            Binding = new Binding
                                            {
                                                Path = "Item.IsCollapsed",
                                            },
                                            Value = "False",
                                            Setters =
                                            {
                                                new Setter { Property=Image.SourceProperty, Value=GetIconSource(Inspection.Management.Common.IconResources.IC_CircleMinus) } 
                                            }
                                        },
                                    },
                                }
                             },
                Margin = new OnPlatform<Thickness>()
                {
                    Platforms =
                    {
                        CreatePlatformValue("iOS", new Thickness(0,25)),
                        CreatePlatformValue("Android", new Thickness(0,25)),
                        CreatePlatformValue("UWP", new Thickness(0,20)),
                    }
                }
            };
            // The icon appears only for items with children, so leaves show an empty 30 by 30
            // slot.
            ExpandImageLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "Item.HasChild" });

            // Spinner shown in place of the expand icon while the item's children load.
            Telerik.XamarinForms.Primitives.RadBusyIndicator busyIndicator = new Telerik.XamarinForms.Primitives.RadBusyIndicator
            {
                Content = new Grid
                {
                    WidthRequest = 22
                },
                WidthRequest = 20,
                HeightRequest = 20,
                AnimationType = Telerik.XamarinForms.Primitives.AnimationType.Animation10,
            };
            // IsBusy and IsVisible both follow Item.IsLoading, so the spinner animates only while
            // it is shown.
            busyIndicator.SetBinding(Telerik.XamarinForms.Primitives.RadBusyIndicator.IsBusyProperty, new Binding { Path = "Item.IsLoading" });
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "Item.IsLoading" });

            // Names wrap onto at most four lines before being cut.
            Label nameLabel = new Label
            {
                Style = (Style)FindResource("ListViewSingleLabelStyle"),
                Margin=new Thickness(0, 5, 0, 10), 
                HorizontalOptions=LayoutOptions.Start,
                VerticalOptions=LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                MaxLines = 4,
                Triggers =
                {
                    new DataTrigger(typeof(Label))
                    {
                        // For non-root items the regular font family replaces the style's font and
                        // the margin is set to zero on every platform; root items keep the style
                        // font and the 0,5,0,10 margin.
                        Binding = new Binding
                        {
                            Path = "Item.IsRoot",
                        },
                        Value = "False",
                        Setters=
                        {
                            new Setter { Property = Label.FontFamilyProperty, Value = FindResource("RegularFontFamily") },

                            new Setter
                            {
                                Property = View.MarginProperty,

                                Value = (Thickness)new OnPlatform<Thickness>
                                {                           
                                    // All three entries are zero thickness, so the platform choice
                                    // does not change the result.
                                    Platforms =
                                    {
                                        CreatePlatformValue("iOS", new Thickness(0,0,0,0)),
                                        CreatePlatformValue("Android", new Thickness(0,0,0,0)),
                                        CreatePlatformValue("UWP", new Thickness(0,0,0,0)),
                                    }
                                },
                            },
                        }
                    }
                },
            };
            // The displayed text is Item.ItemName.
            nameLabel.SetBinding(Label.TextProperty, new Binding { Path = "Item.ItemName" });

            // Info icon next to the name; a tap runs the view model's OpenInfoPopupCommand with
            // this row's context as parameter.
            Image infoImage = new Image
            {

                Margin = new Thickness(5, 0, 0, 0),

                HeightRequest = 18,
                WidthRequest = 18,

                VerticalOptions = LayoutOptions.Center,

                Source = new OnPlatform<ImageSource>
                {
                    iOS = Inspection.Management.Common.IconResources.Ic_Infoblue, 
                    Android = Inspection.Management.Common.IconResources.Ic_Infoblue, 
                    WinPhone = (FileImageSource)new ImageSourceConverter().ConvertFromInvariantString("Assets/info.png"),
                },

                GestureRecognizers =
                {
                    CreateTapGestureRecognizer("BindingContext.OpenInfoPopupCommand")
                },
            };
            // Shown only when Item.IsComponent is false, through the inverting converter resource.
            infoImage.SetBinding(VisualElement.IsVisibleProperty, new Binding
            {
                Path = "Item.IsComponent",
                Converter = (IValueConverter)FindResource("InvertBooleanConverterKey"),
            });

            // Keeps the name and its info icon together in a 250-wide horizontal group.
            StackLayout nameValue = new StackLayout
            {

                Style = (Style)FindResource("DefaultStackStyle"),
                Orientation = StackOrientation.Horizontal, 
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center, 
                WidthRequest = 250,
                Children =
                {
                    nameLabel,
                    infoImage,
                }
            };

            // Check-mark icon pushed to the right end of the status area.
            Image completedImage = new Image
            {
                Margin = new Thickness(0, 0, 15, 0),
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 20,
                WidthRequest = 20,
                Source = new OnPlatform<ImageSource>
                {
                    iOS = Inspection.Management.Common.IconResources.Ic_Successful,
                    Android = Inspection.Management.Common.IconResources.Ic_Successful,
                    WinPhone = (FileImageSource)new ImageSourceConverter().ConvertFromInvariantString("Assets/ic_successful.png"),
                }
            };
            // Visible only when Item.IsRootChildsCompleted is true.
            completedImage.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "Item.IsRootChildsCompleted" });

            // Status area at the right end of the row: the check mark and a red dot first, then
            // the inspect button and the questions icon added further down.
            StackLayout StatusLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(4, 4, 0, 4),
                Children =
                {
                    completedImage,

                    new BoxView
                    {
                        CornerRadius = (CornerRadius)new CornerRadiusTypeConverter().ConvertFromInvariantString("4"),

                        BackgroundColor = Color.Red, 
                        HeightRequest = 7,
                        WidthRequest = 7,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.End,
                        IsVisible = false,

                        Margin = new OnPlatform<Thickness>()
                        {
                            Platforms =
                            {
                                CreatePlatformValue("iOS", new Thickness(0,0,20,0)),
                                CreatePlatformValue("Android", new Thickness(0,0,20,0)),
                                CreatePlatformValue("UWP", new Thickness(0,0,40,0)),
                            }
                        },

                        Triggers =
                        {
                            new MultiTrigger(typeof(BoxView))
                            {
                                // The red dot starts hidden and is shown only for mandatory
                                // children not yet completed: IsChildMandatory true with
                                // IsRootChildsCompleted false shows it, and with
                                // IsRootChildsCompleted true hides it. When IsChildMandatory is
                                // false, neither trigger applies and the dot stays hidden.
                                Conditions =
                                {
                                    new BindingCondition {Binding = new Binding { Path = "Item.IsRootChildsCompleted" }, Value="True"},
                                    new BindingCondition {Binding = new Binding { Path = "Item.IsChildMandatory" }, Value="True"},
                                },
                                Setters =
                                {
                                   new Setter { Property=VisualElement.IsVisibleProperty, Value = false },
                                },
                            },
                            new MultiTrigger(typeof(BoxView))
                            {
                                Conditions =
                                {
                                    new BindingCondition {Binding = new Binding { Path = "Item.IsRootChildsCompleted" }, Value="False"},
                                    new BindingCondition {Binding = new Binding { Path = "Item.IsChildMandatory" }, Value="True"},
                                },
                                Setters =
                                {
                                     new Setter { Property=VisualElement.IsVisibleProperty, Value = true },
                                }
                            }
                        }
                    },
                }
            };

            // Inspect button. Its width is 40 on iOS and Android phones and 80 on tablets, on
            // desktops and on WinPhone. The grid and the image inside it both carry a tap
            // recogniser bound to NavigateInspectionPageCommand.
            Grid CanInspectLayout = new Grid
            {
                HeightRequest = 65,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = new OnIdiom<double>
                {
                    Phone = new OnPlatform<double>()
                    {
                        iOS = 40,
                        Android = 40,
                        WinPhone = 80
                    },

                    Tablet = new OnPlatform<double>()
                    {
                        iOS = 80,
                        Android = 80,
                        WinPhone = 80
                    },

                    Desktop = new OnPlatform<double>()
                    {
                        iOS = 80,
                        Android = 80,
                        WinPhone = 80
                    }
                },
                GestureRecognizers =
                {
                    CreateTapGestureRecognizer("BindingContext.NavigateInspectionPageCommand")
                },
                Children =
                {
                    new Image
                    {
                        // The icon is 23 square on phones and 27 on iOS or Android tablets and
                        // desktops, with a right margin that grows from 15 to 40 by device type.
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.End,
                        Margin = new OnIdiom<Thickness>
                        {
                            Phone = new Thickness(0, 0, 15,0 ),
                            Tablet = new Thickness(0, 0, 35,0),
                            Desktop = new Thickness(0, 0, 40,0)
                        },
                        HeightRequest = new OnIdiom<double>
                        {
                            Phone = new OnPlatform<double>()
                            {
                                iOS = 23,
                                Android = 23,
                                WinPhone = 23
                            },
                            Tablet = new OnPlatform<double>()
                            {
                                iOS = 27,
                                Android = 27,
                                WinPhone = 23
                            },
                           Desktop = new OnPlatform<double>()
                            {
                                iOS = 27,
                                Android = 27,
                                WinPhone = 23
                            },
                        },
                        WidthRequest = new OnIdiom<double>
                        {
                            Phone = new OnPlatform<double>()
                            {
                                iOS = 23,
                                Android = 23,
                                WinPhone = 23
                            },
                            Tablet = new OnPlatform<double>()
                            {
                                iOS = 27,
                                Android = 27,
                                WinPhone = 23
                            },
                           Desktop = new OnPlatform<double>()
                            {
                                iOS = 27,
                                Android = 27,
                                WinPhone = 23
                            },
                        },
                        Source = (ImageSource)GetIconSource(Inspection.Management.Common.IconResources.Ic_Inspect),

                        GestureRecognizers =
                        {
                            CreateTapGestureRecognizer("BindingContext.NavigateInspectionPageCommand")
                        },
                    },

                    new BoxView
                    {
                        CornerRadius = (CornerRadius)new CornerRadiusTypeConverter().ConvertFromInvariantString("4"),

                        BackgroundColor = Color.Red,
                        HeightRequest = 7,
                        WidthRequest= 7,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.Center,
                        Margin = new OnIdiom<Thickness>()
                        {
                            Phone = new Thickness(18,15, 14, 0),
                            Tablet = new Thickness(18,15, 14, 0),
                            Desktop = new Thickness(18,18, 18, 0),
                        },
                        Triggers =
                        {
                            new MultiTrigger(typeof(BoxView))
                            {
                                // Colours the dot over the inspect icon from the entity state.
                                // Completed and not "could not inspect" gives green, and completed
                                // with "could not inspect" gives orange. Not completed and not
                                // mandatory to fill hides it, while not completed and mandatory
                                // keeps the default red.
                                Conditions =
                                {
                                    new BindingCondition {Binding = new Binding{ Path ="Item.Entity.VisIsInspectioncompleted"} , Value="True"},
                                    new BindingCondition {Binding = new Binding{ Path ="Item.Entity.VisCouldNotInspect"}, Value="False"},
                                },
                                Setters =
                                {
                                        new Setter { Property=VisualElement.BackgroundColorProperty, Value = Color.Green},
                                }
                            },
                            new MultiTrigger(typeof(BoxView))
                            {
                                Conditions =
                                {
                                    new BindingCondition {Binding = new Binding{ Path ="Item.Entity.VisIsInspectioncompleted"} , Value="True"},
                                    new BindingCondition {Binding = new Binding{ Path ="Item.Entity.VisCouldNotInspect"}, Value="True"},
                                },
                                Setters =
                                {
                                        new Setter { Property=VisualElement.BackgroundColorProperty, Value = Color.Orange},
                                }
                            },
                            new MultiTrigger(typeof(BoxView))
                            {
                                Conditions =
                                {
                                    new BindingCondition {Binding = new Binding{ Path ="Item.Entity.VisIsInspectioncompleted"} , Value="False"},
                                    new BindingCondition {Binding = new Binding { Path ="Item.IsMandatoryToFill"}, Value="False"},
                                },
                                Setters =
                                {
                                   new Setter { Property=VisualElement.IsVisibleProperty, Value = false },
                                },
                            },
                        },
                    },
                },
            };
            // The whole inspect button, dot included, is shown only when Item.CanInspect is true.
            CanInspectLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "Item.CanInspect" });

            // Questions icon; a tap runs NavigateViewQuestionsCommand with this row's context.
            Image ViewQuestions = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 20,
                WidthRequest = 24,
                Source = (ImageSource)GetIconSource(Inspection.Management.Common.IconResources.Ic_Attachments),
                Margin = new OnPlatform<Thickness>()
                {
                    Platforms =
                    {
                        CreatePlatformValue("iOS", new Thickness(2,0,15,0)),
                        CreatePlatformValue("Android", new Thickness(2,0,15,0)),
                        CreatePlatformValue("UWP", new Thickness(2,0,20,0)),
                    }
                },

                GestureRecognizers =
                {
                    CreateTapGestureRecognizer("BindingContext.NavigateViewQuestionsCommand")
                },
            };
            // Visible only when Item.IsViewQuestions is true.
            ViewQuestions.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "Item.IsViewQuestions" });

            grid.Children.Add(ExpandImageLayout);

            LoadGrid.Children.Add(grid);
            // Added after the expand-icon grid, so the spinner is drawn on top in the shared cell.
            LoadGrid.Children.Add(busyIndicator);

            // Appended after the check mark and red dot, so the inspect button and the questions
            // icon come last at the right.
            StatusLayout.Children.Add(CanInspectLayout);
            StatusLayout.Children.Add(ViewQuestions);

            // The order of these three adds sets the left-to-right order: the expand/loading slot,
            // the name, then the status area.
            stacklayout.Children.Add(LoadGrid);
            stacklayout.Children.Add(nameValue);
            stacklayout.Children.Add(StatusLayout);

            _parentGrid.Children.Add(stacklayout);

            return _parentGrid;
        }

        /// <summary>
        /// Wraps an icon name in the project's image-source markup extension and asks it for its
        /// value with no service provider; callers cast the returned object.
        /// </summary>
        private static object GetIconSource(string source)
        {
            IMarkupExtension extension = new Inspection.Management.Converters.ImageSourceConverter { StrSource = source };
            return extension.ProvideValue(null);
        }

        /// <summary>
        /// Builds one OnPlatform entry for a single platform name; the names used here are "iOS",
        /// "Android" and "UWP".
        /// </summary>
        private static On CreatePlatformValue(string platform, object value)
        {
            return new On
            {
                Platform = new List<string> { platform },
                Value = value
            };
        }

        private TapGestureRecognizer CreateTapGestureRecognizer(string commandPath)
        {
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            // The source is the element registered under the name "Parent", so the path
            // "BindingContext.X" reads the command from the page's view model and not from the
            // row.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Path = commandPath, Source = this.FindByName<object>("Parent") });
            // Path "." passes the row's own binding context to the command, which tells the view
            // model which item was tapped.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Path = "." });
            return tapGestureRecognizer;
        }
    }
}
