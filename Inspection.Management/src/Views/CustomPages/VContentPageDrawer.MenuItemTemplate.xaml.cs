/*
 * Builds the cell template for the drawer's menu list. Each item shows an icon, its name and an
 * optional info icon, and the item's IsSelected flag drives triggers that restyle all three.
 * Styles and colours come through GetResourceValue, which checks the resources that
 * LoadDataTemplate attaches to the drawer content before the application's.
 */
using Inspection.Management.Common;
using Xamarin.Forms;

namespace Inspection.Management.Views.CustomPages
{
    public partial class VContentPageDrawer : VOrientationAwareContentPage
    {
        #region Private Methods

        private DataTemplate CreateMenuItemTemplate()
        {
            // The factory runs once per row, so each cell gets its own views, triggers and gesture
            // recognizer.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout { Spacing = 0 };
                // While the item's IsSelected is true the row background becomes WhiteColor; when
                // it turns false the setter is undone and the earlier background returns.
                var backgroundTrigger = new DataTrigger(typeof(StackLayout)) { Binding = new Binding("IsSelected"), Value = true };
                backgroundTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = GetResourceValue("WhiteColor") });
                itemLayout.Triggers.Add(backgroundTrigger);

                var contentLayout = new StackLayout
                {
                    Margin = new Thickness(21, 0, 0, 0),
                    Style = (Style)GetResourceValue("ListViewCellStackStyle")
                };

                var menuIcon = new Image();
                menuIcon.SetBinding(Image.SourceProperty, "Icon");
                menuIcon.Style = (Style)GetResourceValue("ImageSytle");
                var iconTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("IsSelected"), Value = true };
                // iOS, Android and UWP bind the selected icon to the item's BlueIcon; any other
                // platform gets a fixed file source instead.
                bool isKnownPlatform = Device.RuntimePlatform == Device.iOS
                                       || Device.RuntimePlatform == Device.Android
                                       || Device.RuntimePlatform == Device.UWP;
                iconTrigger.Setters.Add(new Setter
                {
                    Property = Image.SourceProperty,
                    Value = isKnownPlatform ? (object)new Binding("BlueIcon") : ImageSource.FromFile("Accent")
                });
                menuIcon.Triggers.Add(iconTrigger);
                contentLayout.Children.Add(menuIcon);

                var menuLabel = new Label();
                menuLabel.SetBinding(Label.TextProperty, "MenuName");
                menuLabel.Style = (Style)GetResourceValue("LabelMenuStyle");
                var labelTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("IsSelected"), Value = true };
                // A selected item's text takes MainThemeBlueColor on iOS and the platform accent
                // colour elsewhere.
                labelTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = Device.RuntimePlatform == Device.iOS ? GetResourceValue("MainThemeBlueColor") : Color.Accent
                });
                menuLabel.Triggers.Add(labelTrigger);
                contentLayout.Children.Add(menuLabel);

                var infoIcon = new Image { Style = (Style)GetResourceValue("ImageSytle") };
                infoIcon.SetBinding(VisualElement.IsVisibleProperty, "IsInfoIconVisible");
                infoIcon.Source = GetInfoIconSource();
                var infoTap = new TapGestureRecognizer();
                // The command comes from the MainParent element's BindingContext rather than from
                // the menu item, and the parameter below is the item's MenuName, so one command
                // serves every row.
                infoTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.DrawerViewModel.ShowInfoPopupCommand", source: MainParent));
                infoTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "MenuName");
                infoIcon.GestureRecognizers.Add(infoTap);
                contentLayout.Children.Add(infoIcon);

                itemLayout.Children.Add(contentLayout);
                return new ViewCell { View = itemLayout };
            });
        }

        /// <summary>
        /// iOS and Android use the icon resource, and UWP uses an asset path that converts
        /// implicitly to an ImageSource; on any other platform the info icon has no source.
        /// </summary>
        private static ImageSource GetInfoIconSource()
        {
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                return IconResources.Ic_GeneralInformation;
            }
            if (Device.RuntimePlatform == Device.UWP)
            {
                return "Assets/ic_general_information.png";
            }
            return null;
        }

        /// <summary>
        /// WhiteColor and MainThemeBlueColor are not in the drawer content's dictionary, so they
        /// are read through the application dictionary's indexer, which throws if the key is
        /// missing there too; the same fallback applies while DrawerParentInside or its content is
        /// still null.
        /// </summary>
        private object GetResourceValue(string key)
        {
            // The menu item styles live in the drawer content's resources, where the item's StaticResource found them.
            if (DrawerParentInside?.DrawerContent?.Resources != null && DrawerParentInside.DrawerContent.Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        #endregion
    }
}
