/*
 * Builds the sub-section equipment page in code: it registers resources first, then a tree view
 * bound to SectionHierarchies whose taps go to the view model's SectionTappedCommand, then an
 * overlay popup. The tree's item template is looked up by key, so the "TreeViewTemplate" resource
 * has to be added before the descriptor is created. The popup takes InfoDescriptionPopupViewModel
 * as its binding context, shows it while IsInfoPopupOpen is true, and its close button binds
 * InfoCancelCommand.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Shared;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.XamarinForms.DataControls.TreeView;
using Telerik.XamarinForms.DataControls.TreeView.Commands;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using FFImageLoading.Svg.Forms;

using IOPath = System.IO.Path;
using Inspection.Management.Views.CustomPages;
using Xamarin.Essentials;
using Inspection.Management.Behaviours;
using Inspection.Management.Resources;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.Input;

namespace Inspection.Management.Views
{
    public partial class SubSectionEquipmentPage : VContentPage
    {
        private new SubSectionEquipmentPage Parent;
        private RadTreeView treeview;
        private ContentView popupInfoDescMobSubSectionView;
        private Label LabelInfoTitleMobSubSection;
        private Label LabelDescMobSubSection;
        private RadButton btnInfoCancelMobSubSection;

        private void InitializeComponent()
        {
            Parent = this;
            StyleId = StyleId ?? "Parent";

            SetBinding(Page.TitleProperty, new Binding("Title"));
            SetBinding(Page.IsBusyProperty, new Binding("IsBusy"));

            var pageResources = new ResourceDictionary();
            pageResources.MergedDictionaries.Add(new BaseResources());
            Resources.Add(pageResources);
            Resources.Add("TreeViewTemplate", new DataTemplate(LoadDataTemplate));

            var rootGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0,
                Margin = new Thickness(5)
            };

            // Tree of sections and equipment
            treeview = new RadTreeView { StyleId = "treeview" };
            treeview.SetBinding(RadTreeView.ItemsSourceProperty, new Binding("SectionHierarchies"));
            treeview.VerticalOptions = LayoutOptions.FillAndExpand;

            var treeViewBehaviour = new RadTreeViewCustomBehaviours();
            treeViewBehaviour.SetBinding(RadTreeViewCustomBehaviours.ItemTappedProperty, new Binding("BindingContext.SectionTappedCommand", source: this));
            var expandCollapseManually = new OnPlatform<bool>();
            expandCollapseManually.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = true });
            expandCollapseManually.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = true });
            expandCollapseManually.Platforms.Add(new On { Platform = new List<string> { "UWP" }, Value = true });
            treeViewBehaviour.SetValue(RadTreeViewCustomBehaviours.ExpandCollapseManuallyProperty, (bool)expandCollapseManually);
            treeview.Behaviors.Add(treeViewBehaviour);

            var itemStyle = new TreeViewItemStyle
            {
                BackgroundColor = Color.White,
                BorderColor = (Color)FindResource("DarkerGrayColor"),
                BorderWidth = (double)FindResource("BaseVListViewBorderWidth"),
                BorderLocation = Telerik.XamarinForms.Common.Location.Top
            };
            treeview.ItemStyle = itemStyle;

            var indicatorStyle = new Style(typeof(ExpandCollapseIndicator));
            indicatorStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Blue });
            indicatorStyle.Setters.Add(new Setter { Property = ExpandCollapseIndicator.ExpandedSymbolProperty, Value = string.Empty });
            indicatorStyle.Setters.Add(new Setter { Property = ExpandCollapseIndicator.CollapsedSymbolProperty, Value = string.Empty });
            var treeViewResources = new ResourceDictionary();
            treeViewResources.Add(indicatorStyle);
            treeview.Resources = treeViewResources;

            var itemTapCommand = new TreeViewUserCommand { Id = TreeViewCommandId.ItemTap };
            itemTapCommand.SetBinding(TreeViewUserCommand.CommandProperty, new Binding("BindingContext.SectionTappedCommand", source: this));
            var suppressDefaultCommand = new OnPlatform<bool>();
            suppressDefaultCommand.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = true });
            suppressDefaultCommand.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = true });
            suppressDefaultCommand.Platforms.Add(new On { Platform = new List<string> { "UWP" }, Value = true });
            itemTapCommand.SetValue(TreeViewUserCommand.SuppressDefaultCommandProperty, (bool)suppressDefaultCommand);
            treeview.Commands.Add(itemTapCommand);

            treeview.Descriptors.Add(new TreeViewDescriptor
            {
                ItemsSourcePath = "Children",
                TargetType = typeof(SectionHierarchy),
                ItemTemplate = (DataTemplate)FindResource("TreeViewTemplate")
            });
            rootGrid.Children.Add(treeview);

            // Info description popup
            popupInfoDescMobSubSectionView = new ContentView
            {
                StyleId = "popupInfoDescMobSubSectionView",
                BackgroundColor = Color.FromRgba(128, 128, 128, 192),
                Padding = new Thickness(0, 0)
            };
            popupInfoDescMobSubSectionView.SetBinding(BindingContextProperty, new Binding("InfoDescriptionPopupViewModel"));
            popupInfoDescMobSubSectionView.SetBinding(IsVisibleProperty, new Binding("IsInfoPopupOpen"));
            AbsoluteLayout.SetLayoutBounds(popupInfoDescMobSubSectionView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popupInfoDescMobSubSectionView, AbsoluteLayoutFlags.All);

            var popupOuterLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var popupBoxLayout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                WidthRequest = 350,
                HeightRequest = 400
            };
            var popupContentLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            LabelInfoTitleMobSubSection = new Label { StyleId = "LabelInfoTitleMobSubSection" };
            LabelInfoTitleMobSubSection.SetBinding(Label.TextProperty, new Binding("Title"));
            LabelInfoTitleMobSubSection.Style = (Style)FindResource("BasePlaceHolderStyle");
            LabelInfoTitleMobSubSection.VerticalOptions = LayoutOptions.Center;
            LabelInfoTitleMobSubSection.HorizontalOptions = LayoutOptions.CenterAndExpand;
            LabelInfoTitleMobSubSection.VerticalTextAlignment = TextAlignment.Start;
            LabelInfoTitleMobSubSection.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            LabelInfoTitleMobSubSection.LineBreakMode = LineBreakMode.TailTruncation;
            LabelInfoTitleMobSubSection.Margin = new Thickness(0, 10, 0, 0);
            popupContentLayout.Children.Add(LabelInfoTitleMobSubSection);

            var descriptionFrame = new Frame
            {
                Margin = new Thickness(10, 5, 10, 0),
                Padding = new Thickness(4, 8),
                HasShadow = false,
                BorderColor = (Color)FindResource("LightGrayColor"),
                CornerRadius = 5f
            };
            var descriptionScroll = new ScrollView { HeightRequest = 280 };
            var descriptionGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            descriptionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            LabelDescMobSubSection = new Label
            {
                StyleId = "LabelDescMobSubSection",
                Margin = new Thickness(4, 8),
                LineBreakMode = LineBreakMode.WordWrap
            };
            LabelDescMobSubSection.SetBinding(Label.TextProperty, new Binding("SecDescription"));
            Grid.SetRow(LabelDescMobSubSection, 0);
            descriptionGrid.Children.Add(LabelDescMobSubSection);
            descriptionScroll.Content = descriptionGrid;
            descriptionFrame.Content = descriptionScroll;
            popupContentLayout.Children.Add(descriptionFrame);

            var buttonLayout = new FlexLayout
            {
                Style = (Style)FindResource("ButtonFlexlayoutStyle"),
                VerticalOptions = LayoutOptions.End
            };
            btnInfoCancelMobSubSection = new RadButton { StyleId = "btnInfoCancelMobSubSection" };
            btnInfoCancelMobSubSection.SetBinding(Button.CommandProperty, new Binding("InfoCancelCommand"));
            FlexLayout.SetBasis(btnInfoCancelMobSubSection, new FlexBasis(1f, true));
            btnInfoCancelMobSubSection.Style = (Style)FindResource("SaveRadButtonStyle");
            btnInfoCancelMobSubSection.Text = "CLOSE";
            btnInfoCancelMobSubSection.BorderThickness = new Thickness(0);
            buttonLayout.Children.Add(btnInfoCancelMobSubSection);
            popupContentLayout.Children.Add(buttonLayout);

            popupBoxLayout.Children.Add(popupContentLayout);
            popupOuterLayout.Children.Add(popupBoxLayout);
            popupInfoDescMobSubSectionView.Content = popupOuterLayout;
            rootGrid.Children.Add(popupInfoDescMobSubSectionView);

            Content = rootGrid;
        }

        /// <summary>
        /// Looks in the page resources first, then in the application resources, and returns null
        /// when neither has the key; a missing key in callers that unbox the result, such as
        /// (Color), throws.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            var appResources = Application.Current?.Resources;
            return appResources != null && appResources.TryGetValue(key, out value) ? value : null;
        }
    }
}
