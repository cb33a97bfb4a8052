/*
 * Builds the drawer page's whole visual tree in code. A root grid holds a RadSideDrawer whose main
 * area is a ContentPresenter and whose side panel lists the menu items, with a modal download
 * popup and a busy overlay on top. Most bindings reach the DrawerViewModel through a
 * TemplateBinding, so the tree takes its values from the control it is templated onto. The side
 * panel carries its own resource dictionary, and the DrawerParentInside field keeps the drawer so
 * the menu item template's resource lookup can reach that dictionary.
 */
using System;
using Inspection.Management.Common;
using Prism.Behaviors;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views.CustomPages
{
	public partial class VContentPageDrawer : VOrientationAwareContentPage
	{
		/// <summary>
		/// Set in LoadDataTemplate; until then GetResourceValue goes straight to the application
		/// resources.
		/// </summary>
		private RadSideDrawer DrawerParentInside;

		object LoadDataTemplate()
		{
			// These styles are local to the side panel; they are attached to drawerContent below,
			// where the menu item template looks them up.
			var resources = new ResourceDictionary();
			resources.Add("ListOuterStackStyle", new Style(typeof(StackLayout))
			{
				Setters =
				{
					new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0, 0, 0, 0) }
				}
			});
			resources.Add("ListStyle", new Style(typeof(ListView))
			{
				Setters =
				{
					new Setter { Property = ListView.SeparatorColorProperty, Value = Color.Transparent }
				}
			});
			resources.Add("ListViewCellStackStyle", new Style(typeof(StackLayout))
			{
				Setters =
				{
					new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal },
					new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
					new Setter { Property = StackLayout.SpacingProperty, Value = 10.0 },
					new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(10, 10, 5, 10) }
				}
			});
			resources.Add("ImageSytle", new Style(typeof(Image))
			{
				Setters =
				{
					new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
					new Setter { Property = VisualElement.HeightRequestProperty, Value = 30.0 },
					new Setter { Property = VisualElement.WidthRequestProperty, Value = 23.0 }
				}
			});
			// FindStaticResource runs now, at build time, so SubSectionTextColor must already be
			// in the page or application resources.
			resources.Add("LabelMenuStyle", new Style(typeof(Label))
			{
				Setters =
				{
					new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
					new Setter { Property = Label.FontSizeProperty, Value = 16.0 },
					new Setter { Property = Label.TextColorProperty, Value = FindStaticResource("SubSectionTextColor") }
				}
			});

			var root = new Grid();
			// A fresh name scope on the root lets the drawer, busy indicator and list view be
			// registered by name, as x:Name would do in XAML.
			INameScope nameScope = new NameScope();
			NameScope.SetNameScope(root, nameScope);
			root.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
			root.SetValue(Grid.ColumnSpacingProperty, 0.0);
			root.SetValue(Grid.RowSpacingProperty, 0.0);
			root.SetValue(View.MarginProperty, new Thickness(0));

			// Stored in the field before CreateMenuItemTemplate is called below, so that
			// template's resource lookup can find this drawer.
			var drawer = DrawerParentInside = new RadSideDrawer();
			nameScope.RegisterName("DrawerParentInside", drawer);
			drawer.StyleId = "DrawerParentInside";
			drawer.SetValue(RadSideDrawer.DrawerLengthProperty, 350.0);
			// TwoWay, so opening or closing the drawer by gesture writes back to IsDrawerOpen; the
			// path starts at the templated control's BindingContext.
			drawer.SetBinding(RadSideDrawer.IsOpenProperty, new TemplateBinding("BindingContext.DrawerViewModel.IsDrawerOpen", BindingMode.TwoWay));

			// The ContentPresenter shows, inside the drawer's main area, the content of the
			// control the template is applied to.
			var presenter = new ContentPresenter();
			presenter.SetValue(VisualElement.BackgroundColorProperty, Color.White);
			presenter.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
			drawer.SetValue(RadSideDrawer.MainContentProperty, presenter);

			var drawerContent = new StackLayout();
			// The later relative bindings in the side panel, such as MenuItemsSource,
			// SelectedMenu, NavigateCommand, UserName, CurrentAppVersion and SiteName, resolve
			// against this DrawerViewModel.
			drawerContent.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext.DrawerViewModel"));
			drawerContent.Resources = resources;

			var popup = new RadPopup();
			popup.SetValue(PopupBase.IsModalProperty, true);
			// The source is the drawer, so the path runs through the drawer's BindingContext to
			// IsPopupOpen.
			popup.SetBinding(PopupBase.IsOpenProperty, new Binding("BindingContext.DrawerViewModel.IsPopupOpen", source: drawer));
			// ARGB hex with alpha 0x4D, about 30% opaque black, dims the page behind the modal
			// popup.
			popup.SetValue(PopupBase.OutsideBackgroundColorProperty, Color.FromHex("#4D000000"));
			popup.SetValue(PopupBase.PlacementProperty, PlacementMode.Center);
			// On UWP the offset is 350, the same as the drawer length set above; elsewhere it is
			// 30.
			popup.SetValue(PopupBase.HorizontalOffsetProperty, Device.RuntimePlatform == Device.UWP ? 350.0 : 30.0);

			var popupBorder = new RadBorder();
			popupBorder.Style = (Style)FindStaticResource("PopUpRadBorderStyle");
			popupBorder.SetValue(RadBorder.BorderThicknessProperty, new Thickness(0));

			var popupContent = new StackLayout
			{
				Margin = new Thickness(20),
				Orientation = StackOrientation.Vertical,
				Spacing = 10,
				VerticalOptions = LayoutOptions.Start,
				WidthRequest = 250
			};

			var busyRow = new StackLayout { Orientation = StackOrientation.Horizontal };

			var busyIndicator = new RadBusyIndicator();
			nameScope.RegisterName("RadBusy2", busyIndicator);
			busyIndicator.StyleId = "RadBusy2";
			busyIndicator.SetValue(RadBusyIndicator.AnimationContentHeightRequestProperty, 50.0);
			busyIndicator.SetValue(RadBusyIndicator.AnimationContentWidthRequestProperty, 50.0);
			busyIndicator.SetValue(RadBusyIndicator.AnimationTypeProperty, AnimationType.Animation1);
			busyIndicator.HeightRequest = 40;
			busyIndicator.HorizontalOptions = LayoutOptions.Start;
			// IsBusy is fixed to true, so the indicator animates whenever the popup is shown.
			busyIndicator.SetValue(RadBusyIndicator.IsBusyProperty, true);
			busyIndicator.IsVisible = true;
			busyIndicator.VerticalOptions = LayoutOptions.Start;
			busyIndicator.WidthRequest = 40;
			busyIndicator.AnimationContentColor = Device.RuntimePlatform == Device.iOS
				? (Color)FindStaticResource("MainThemeBlueColor")
				: Color.Accent;
			busyRow.Children.Add(busyIndicator);

			var downloadLabel = new Label
			{
				Margin = new Thickness(8, 0, 0, 0),
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = (Style)FindStaticResource("BasePlaceHolderStyle"),
				Text = "Downloading Error log report....",
				LineBreakMode = LineBreakMode.WordWrap,
				VerticalOptions = LayoutOptions.Start,
				VerticalTextAlignment = TextAlignment.Center
			};
			busyRow.Children.Add(downloadLabel);

			popupContent.Children.Add(busyRow);
			popupBorder.Content = popupContent;
			popup.SetValue(PopupBase.ContentProperty, popupBorder);
			// The popup is attached to the side panel through RadPopup's attached Popup property.
			drawerContent.SetValue(RadPopup.PopupProperty, popup);

			var menuPanel = new StackLayout
			{
				Spacing = 0,
				BackgroundColor = (Color)FindStaticResource("Maindrawerbg")
			};

			var header = new StackLayout
			{
				BackgroundColor = (Color)FindStaticResource("MainThemeBlueColor"),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = Device.RuntimePlatform == Device.iOS ? 73.0
					: Device.RuntimePlatform == Device.Android ? 64.0
					: Device.RuntimePlatform == Device.UWP ? 70.0
					: 0.0
			};

			var searchImage = new Image { HorizontalOptions = LayoutOptions.Start };
			// On other platforms the search image has no source.
			if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
				searchImage.Source = IconResources.Ic_Search;
			else if (Device.RuntimePlatform == Device.UWP)
				searchImage.Source = "Assets/ic_search.png";
			header.Children.Add(searchImage);

			var userNameLabel = new Label
			{
				TextColor = Color.White,
				FontSize = 20,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				LineBreakMode = LineBreakMode.WordWrap,
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center
			};
			userNameLabel.SetBinding(Label.TextProperty, "UserName");
			header.Children.Add(userNameLabel);
			menuPanel.Children.Add(header);

			var listContainer = new StackLayout
			{
				Style = (Style)resources["ListOuterStackStyle"],
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			var listView = new ListView();
			nameScope.RegisterName("listView", listView);
			listView.StyleId = "listView";
			listView.SetBinding(ListView.ItemsSourceProperty, "MenuItemsSource");
			// TwoWay, so a tap updates SelectedMenu and a change in the view model moves the
			// list's selection.
			listView.SetBinding(ListView.SelectedItemProperty, "SelectedMenu", BindingMode.TwoWay);
			listView.Style = (Style)resources["ListStyle"];
			listView.VerticalOptions = LayoutOptions.FillAndExpand;
			listView.ItemTemplate = CreateMenuItemTemplate();

			// Every tap, including one on the row that is already selected, is routed to the view
			// model's NavigateCommand.
			var itemTappedBehavior = new EventToCommandBehavior { EventName = "ItemTapped" };
			itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "NavigateCommand");
			listView.Behaviors.Add(itemTappedBehavior);
			listContainer.Children.Add(listView);

			var appImage = new Image();
			if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
			{
				appImage.Source = IconResources.Ic_InspectionManager;
			}
			else if (Device.RuntimePlatform == Device.UWP)
			{
				// On UWP the same icon value goes through the project's ImageSourceConverter
				// markup extension, called directly with a null service provider.
				var sourceConverter = new Inspection.Management.Converters.ImageSourceConverter
				{
					StrSource = IconResources.Ic_InspectionManager
				};
				appImage.Source = (ImageSource)((IMarkupExtension)sourceConverter).ProvideValue(null);
			}
			bool knownPlatform = Device.RuntimePlatform == Device.iOS
				|| Device.RuntimePlatform == Device.Android
				|| Device.RuntimePlatform == Device.UWP;
			// A zero size on unrecognised platforms keeps the image from taking space.
			appImage.HeightRequest = knownPlatform ? 45.0 : 0.0;
			appImage.WidthRequest = knownPlatform ? 50.0 : 0.0;
			listContainer.Children.Add(appImage);

			var appNameLabel = new Label
			{
				Text = "Inspection Management",
				TextColor = (Color)FindStaticResource("DarkerGrayColor"),
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 0, 0, 4)
			};
			listContainer.Children.Add(appNameLabel);

			var versionLabel = new Label();
			// Shows the value through the "Version {0}" format; TargetNullValue and FallbackValue
			// are empty strings, covering a null value and an unresolved path.
			versionLabel.SetBinding(Label.TextProperty, new Binding("CurrentAppVersion", stringFormat: "Version {0}")
			{
				TargetNullValue = "",
				FallbackValue = ""
			});
			versionLabel.TextColor = (Color)FindStaticResource("DarkerGrayColor");
			versionLabel.HorizontalOptions = LayoutOptions.Center;
			versionLabel.Margin = new Thickness(0, 0, 0, 4);
			listContainer.Children.Add(versionLabel);

			var siteNameLabel = new Label();
			siteNameLabel.SetBinding(Label.TextProperty, new Binding("SiteName")
			{
				TargetNullValue = "",
				FallbackValue = ""
			});
			siteNameLabel.TextColor = (Color)FindStaticResource("DarkerGrayColor");
			siteNameLabel.HorizontalOptions = LayoutOptions.Center;
			siteNameLabel.Margin = new Thickness(0, 0, 0, 10);
			listContainer.Children.Add(siteNameLabel);

			menuPanel.Children.Add(listContainer);
			drawerContent.Children.Add(menuPanel);
			drawer.SetValue(RadSideDrawer.DrawerContentProperty, drawerContent);
			root.Children.Add(drawer);

			// Added to the root after the drawer, so it sits in the same cell on top and covers
			// the page while visible; its grey fill is semi-transparent (alpha 0x4D).
			var busyOverlay = new Grid
			{
				BackgroundColor = Color.FromHex("#4DC0C0C0"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0),
				Padding = new Thickness(0)
			};
			// FindByName runs once, at build time, and the overlay follows IsBusy on that
			// element's BindingContext rather than on the DrawerViewModel.
			busyOverlay.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsBusy", source: FindByName("MainParent")));

			var loadingStack = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

			var loadingLabel = new Label
			{
				Text = "Loading...",
				Margin = new Thickness(0, 0, 0, 0),
				FontFamily = (string)FindStaticResource("SemiBoldFontFamily"),
				Padding = new Thickness(30, 20, 25, 20),
				FontSize = 30,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				TextColor = (Color)FindStaticResource("MainThemeBlueColor"),
				BackgroundColor = Color.White
			};
			loadingStack.Children.Add(loadingLabel);
			busyOverlay.Children.Add(loadingStack);
			root.Children.Add(busyOverlay);

			return root;
		}

		/// <summary>
		/// Checks the page resources first, then the application's through the indexer, which
		/// throws when the key is missing; unlike GetResourceValue it never consults the side
		/// panel's dictionary.
		/// </summary>
		object FindStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
