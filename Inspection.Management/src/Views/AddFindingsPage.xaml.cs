/*
 * Builds, in code, two data templates for the AddFindings page: a tappable group header that shows
 * a group's attribute name beside an arrow, and a centred picker row that shows an item's
 * AttributeName. Both templates read styles and font sizes through FindResource. FindResource
 * looks in the page's own resources first and then in the application's. Each template is a
 * factory, so every item gets its own new views.
 */
using Inspection.Management.Common;
using Inspection.Management.Resources;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
	public partial class AddFindings : VContentPage
	{
		/// <summary>
		/// Group header: the group's attribute name with an arrow; tapping toggles the group.
		/// </summary>
		private DataTemplate CreateGroupHeaderTemplate()
		{
			return new DataTemplate(() =>
			{
				var headerGrid = new Grid
				{
					Padding = new Thickness(10, 0, 0, 0)
				};

				var toggleGesture = new TapGestureRecognizer();
				// The command comes from a TemplateBinding, so it is resolved on the templated
				// parent rather than on the item's BindingContext. The gesture sits on the whole
				// grid, so a tap anywhere on the header toggles the group.
				toggleGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
				headerGrid.GestureRecognizers.Add(toggleGesture);

				headerGrid.ColumnDefinitions.Add(new ColumnDefinition());
				// The first column takes the remaining width for the title, and the auto column
				// sizes to the arrow.
				headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var titleLabel = new Label
				{
					VerticalOptions = LayoutOptions.Center,
					Style = (Style)FindResource("LabelDataStyle"),
					FontSize = (double)FindResource("SubHeaderFontSize"),
					LineBreakMode = LineBreakMode.TailTruncation
				};
				// The path is nested, so the header's binding context must expose Type with an
				// AttributeName. Tail truncation keeps long names on one line so the arrow stays
				// visible.
				titleLabel.SetBinding(Label.TextProperty, "Type.AttributeName");
				headerGrid.Children.Add(titleLabel);

				var arrowImage = new Image
				{
					Style = (Style)FindResource("DropdownDownArrowStyle"),
					Margin = new Thickness(5, 0, 5, 0),
					Rotation = 90
				};
				// This puts the arrow in the auto column; without it, the arrow would share column
				// 0 with the title.
				Grid.SetColumn(arrowImage, 1);
				arrowImage.Source = new OnPlatform<ImageSource>
				{
					iOS = IconResources.Ic_Next,
					Android = IconResources.Ic_Next,
					WinPhone = "Assets/ic_next.png"
				};
				headerGrid.Children.Add(arrowImage);

				return headerGrid;
			});
		}

		/// <summary>
		/// Picker item: the attribute name, centred.
		/// </summary>
		private DataTemplate CreateAttributePickerItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var itemLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Spacing = 10,
					WidthRequest = 200
				};

				var nameLabel = new Label
				{
					VerticalOptions = LayoutOptions.Center,
					LineBreakMode = LineBreakMode.WordWrap
				};
				nameLabel.SetBinding(Label.TextProperty, "AttributeName");
				nameLabel.Style = (Style)FindResource("PickerLabelStyle");
				itemLayout.Children.Add(nameLabel);

				return itemLayout;
			});
		}

		private object FindResource(string key)
		{
			// A page-level key overrides an app-wide one. If neither dictionary has the key, the
			// application dictionary's indexer throws.
			if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
			{
				return value;
			}
			return Application.Current.Resources[key];
		}
	}
}
