/*
 * Builds the section list's templates in code. Each item row comes from SectionItemTemplate, and
 * each group header comes from LoadDataTemplate, a horizontal row whose parts bind to the header's
 * Key (icon, name with code, completed mark, level count, comment icons) and to the group's
 * IsExpanded. Taps on the info and comment icons run commands read from the BindingContext of the
 * element named Parent, with Key.Entity as the parameter, through CreatePopupTapGesture.
 * WithBinding and CreateImageSource let bindings and image sources be set inside nested object
 * initializers.
 */
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Converters;
using Inspection.Management.Model;
using Inspection.Management.Resources;
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainSectionUWPPage : VContentPage
    {
        /// <summary>
        /// Wires the list's templates after the XAML is loaded; both are factories, so each
        /// realized row or header gets freshly built views.
        /// </summary>
        public MainSectionUWPPage()
        {
            // Creates SectionListView and the other named XAML elements; the two assignments below
            // would hit a null field if moved above this call.
            InitializeComponent();
            // Each item row gets a new SectionItemTemplate handed this page in parentValues, and
            // that instance's LoadDataTemplate result becomes the row's view.
            SectionListView.ItemTemplate = new DataTemplate(() => new SectionItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
            // The method group is the factory, so LoadDataTemplate runs once for each header the
            // list creates, and each header binds to its own group object.
            SectionListView.GroupHeaderTemplate = new DataTemplate(LoadDataTemplate);
        }

        /// <summary>
        /// Bindable string property with a null default and one-way binding; the static field is
        /// the key that GetValue and SetValue in ListViewItemCount use, so XAML bindings can target
        /// the property.
        /// </summary>
        public static BindableProperty ListViewItemCountProperty = BindableProperty.Create(nameof(ListViewItemCount), typeof(string),
           typeof(MainSectionUWPPage), default(string), BindingMode.OneWay);

        public string ListViewItemCount
        {
            get { return (string)GetValue(ListViewItemCountProperty); }
            set { SetValue(ListViewItemCountProperty, value); }
        }

        /// <summary>
        /// Returns a new header view on each call: a white horizontal row, 56 units high, with 20
        /// units of side padding. All bindings are relative to the header's binding context, so the
        /// group object must expose Key (with the properties bound below) and IsExpanded; a missing
        /// path leaves that binding at its default or fallback value.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // Children from left to right: parent icon, name with info button, completed check,
            // level count, one of two comment icons, and the expand arrow. Several parts pull
            // styles from Application.Current.Resources by key; a missing key yields a null style
            // through the as cast rather than an exception.
            return new StackLayout()
            {
                Style = Application.Current.Resources["DefaultStackStyle"] as Style,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Padding = new Thickness(20, 0, 20, 0),
                HeightRequest = 56,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Children =
                {
                    new StackLayout()
                    {
                        // Fixed 34 by 34 box around the 24 by 24 icon whose Path binds to
                        // Key.ParentIcon, with a 5-unit top margin nudging the icon down.
                        HeightRequest = 34,
                        WidthRequest = 34,
                        Padding = new Thickness(0),
                        Spacing = 0,
                        VerticalOptions = LayoutOptions.Center,
                        BackgroundColor = Color.White,
                        Children =
                        {
                            WithBinding(new SVGImagePath
                            {
                                HorizontalOptions = LayoutOptions.Start,
                                Margin=new Thickness(0,5,0,0),
                                HeightRequest = 24,
                                WidthRequest = 24,
                                StyleId="SVGImagePathParentIcon",
                            }, SVGImagePath.PathProperty, new Binding("Key.ParentIcon"))
                        }
                    }
                    ,new StackLayout()
                    {
                        Style = Application.Current.Resources["DefaultStackStyle"] as Style,
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        WidthRequest = 350,
                        Children =
                        {
                            WithBinding(new Label()
                            {
                                HorizontalOptions = LayoutOptions.Start,
                                Style = Application.Current.Resources["ListViewSingleLabelStyle"] as Style,
                                VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                                Margin=new Thickness(20,0,0,0),
                                StyleId="LabelParentNameWithCode",
                            }, Label.TextProperty, new Binding("Key.ParentNameWithCode")),
                            new Image
                            {
                                Margin=new Thickness(5,2,0,0),
                                HeightRequest=18,
                                WidthRequest=18,
                                VerticalOptions=LayoutOptions.Center,
                                Source=new OnPlatform<ImageSource>
                                {
                                     iOS = Common.IconResources.Ic_Infoblue,
                                     Android = IconResources.Ic_Infoblue,
                                     WinPhone = "Assets/info.png",
                                },
                                GestureRecognizers=
                                {
                                    CreatePopupTapGesture("BindingContext.OpenInfoPopupCommand")
                                }
                            }
                        }
                    },
                    new Grid()
                    {
                        HorizontalOptions=LayoutOptions.Start,
                        Margin=new Thickness(20,0,0,0),
                        WidthRequest=15,
                        Children =
                        {
                            WithBinding(new Image
                            {
                                HorizontalOptions=LayoutOptions.Start,
                                VerticalOptions=LayoutOptions.Center,
                                Source = CreateImageSource(IconResources.Ic_Successful),
                                HeightRequest=15,
                                WidthRequest=15,
                                StyleId="ImageIsParentCompleted",
                            }, VisualElement.IsVisibleProperty, new Binding("Key.IsParentCompleted") { TargetNullValue = "False", FallbackValue = "False" })
                        }
                    },
                    new StackLayout()
                    {
                        Style = Application.Current.Resources["DefaultStackStyle"] as Style,
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions=LayoutOptions.Start,
                        VerticalOptions=LayoutOptions.FillAndExpand,
                        Margin=new Thickness(10,0,0,0),
                        Children=
                        {
                            WithBinding(new Label()
                            {
                                Margin = new Thickness(4, 0, 0, 0),
                                HorizontalOptions=LayoutOptions.Start,
                                VerticalOptions=LayoutOptions.Center,
                                FontSize=12,
                                WidthRequest=40,
                                Style = Application.Current.Resources["SectionListLabelStyle"] as Style,
                                StyleId="LabelParentLevelCount"
                            }, Label.TextProperty, new Binding("Key.ParentLevelCount"))
                        }
                    },
                    WithBinding(new StackLayout()
                    {
                        Style = Application.Current.Resources["DefaultStackStyle"] as Style,
                        HorizontalOptions=LayoutOptions.Start,
                        VerticalOptions=LayoutOptions.Center,
                        Padding=new Thickness(0),
                        Spacing=0,
                        Margin=new Thickness(8,0,0,0),
                        StyleId="StackLayoutParentCommentsFilled",
                        Children=
                        {
                            new Image
                            {
                                // The block around this icon is shown when Key.IsCommentsFilled is
                                // true. Both TargetNullValue and FallbackValue are the string
                                // False, so a null flag or a missing path hides it. A tap opens
                                // the comments popup command with Key.Entity.
                                HeightRequest=18,
                                WidthRequest=18,
                                HorizontalOptions=LayoutOptions.Center,
                                VerticalOptions=LayoutOptions.Center,
                                Source="Assets/ic_comments_filled.png",
                                Margin=new Thickness(4,0,4,0),
                                GestureRecognizers={ CreatePopupTapGesture("BindingContext.OpenCommentsPopupCommand") },
                                StyleId="ImageParentCommentsPopup"
                            }
                        }
                    }, VisualElement.IsVisibleProperty, new Binding("Key.IsCommentsFilled") { TargetNullValue = "False", FallbackValue = "False" }),
                    WithBinding(new StackLayout()
                    {
                        Style = Application.Current.Resources["DefaultStackStyle"] as Style,
                        HorizontalOptions=LayoutOptions.Start,
                        VerticalOptions=LayoutOptions.Center,
                        Padding=new Thickness(0),
                        Spacing=0,
                        Margin=new Thickness(8,0,0,0),
                        StyleId="StackLayoutParentCommentsNotFilled",
                        Children=
                        {
                            new StackLayout()
                            {
                                // Counterpart of the filled block: its visibility binds to the
                                // same Key.IsCommentsFilled through the converter stored under
                                // InvertBooleanConverterKey, and here the tap gesture sits on this
                                // inner stack rather than on the icon, running the same popup
                                // command.
                                Style = Application.Current.Resources["DefaultStackStyle"] as Style,
                                Spacing=0,
                                Margin=new Thickness(4,0,4,0),
                                Orientation=StackOrientation.Horizontal,
                                VerticalOptions=LayoutOptions.Center,
                                HorizontalOptions=LayoutOptions.Center,
                                StyleId="ImageHolder_comment",
                                GestureRecognizers={ CreatePopupTapGesture("BindingContext.OpenCommentsPopupCommand") },
                                Children =
                                {
                                    new SvgIcon
                                    {
                                        // The icon loads from an embedded SVG resource path rather
                                        // than through IconResources like the other icons in this
                                        // header.
                                        Source="resource://Inspection.Management.Resources.AppIcons.Btncomment.svg",
                                        Margin=0  ,
                                        HeightRequest=18,
                                        WidthRequest=18,VerticalOptions=LayoutOptions.Center,HorizontalOptions=LayoutOptions.Center,
                                        StyleId="SvgIconBtnComment"
                                    }
                                }
                            }
                        }
                    }, VisualElement.IsVisibleProperty, new Binding("Key.IsCommentsFilled",
                        converter: Application.Current.Resources["InvertBooleanConverterKey"] as IValueConverter) { TargetNullValue = "False", FallbackValue = "False" }),
                    new StackLayout()
                    {
                        Padding=new Thickness(8,0,0,0),
                        Style = Application.Current.Resources["DefaultStackStyle"] as Style,
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.Center,
                        Margin = new Thickness(10,0,0,0),
                        Children =
                        {
                            new Image
                            {
                                // The arrow's rotation comes from three sources: 270 by default,
                                // 90 from the MultiTrigger when the group is collapsed and has
                                // children, and 0 from the DataTrigger when it has no children.
                                // For example, HasChild true with IsExpanded true matches neither
                                // trigger and keeps 270; HasChild false fails the MultiTrigger and
                                // gives 0 whatever IsExpanded is.
                                Source = CreateImageSource(IconResources.Ic_Next),
                                HorizontalOptions=LayoutOptions.Start,
                                VerticalOptions=LayoutOptions.Center,
                                Rotation=270,
                                StyleId="ImageParentExpandCollapseArrow",
                                Triggers=
                                {
                                    new MultiTrigger(typeof(Xamarin.Forms.Image))
                                    {
                                        // Both conditions must hold; IsExpanded is read from the
                                        // group itself, not from Key, while HasChild comes from
                                        // Key.
                                        Conditions=
                                        {
                                            new BindingCondition{ Binding=new Binding("IsExpanded"), Value="False" },
                                            new BindingCondition{ Binding=new Binding("Key.HasChild"), Value="True" },
                                        },
                                        Setters=
                                        {
                                            new Setter{ Property=Image.RotationProperty,Value=90d},
                                        }
                                    },
                                    new DataTrigger(typeof(Xamarin.Forms.Image))
                                    {
                                        Binding=new Binding("Key.HasChild"),
                                        Value="False",
                                        Setters=
                                        {
                                            new Setter{ Property=Image.RotationProperty,Value=0d},
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Builds a tap whose Command is read at the given path on the element named Parent and
        /// whose CommandParameter is the header's Key.Entity; a fresh recognizer is made for each
        /// icon that calls it.
        /// </summary>
        private TapGestureRecognizer CreatePopupTapGesture(string commandPath)
        {
            var tapGesture = new TapGestureRecognizer();
            // FindByName looks up Parent in this page's name scope at the moment the header is
            // built; the path starts with BindingContext, so the command comes from that element's
            // context, not from the header's group.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: FindByName("Parent")));
            // Relative to the header's own binding context, so the popup receives the entity of
            // the group whose icon was tapped.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Key.Entity"));
            return tapGesture;
        }

        /// <summary>
        /// Sets the binding and hands back the same object typed as T, so a bound view can sit
        /// directly inside a Children collection initializer.
        /// </summary>
        private static T WithBinding<T>(T target, BindableProperty property, BindingBase binding) where T : BindableObject
        {
            target.SetBinding(property, binding);
            return target;
        }

        /// <summary>
        /// Runs the project's ImageSourceConverter as a markup extension with no service provider,
        /// so it must not need one; a result that is not an ImageSource comes back null through the
        /// as cast.
        /// </summary>
        private static ImageSource CreateImageSource(string strSource)
        {
            return ((IMarkupExtension)new Inspection.Management.Converters.ImageSourceConverter { StrSource = strSource }).ProvideValue(null) as ImageSource;
        }
    }
}
