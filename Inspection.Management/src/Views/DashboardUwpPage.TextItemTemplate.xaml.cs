/*
 * Builds a list item template that shows each item as one styled, coloured label. Its resource
 * lookup prefers the page's own dictionary over the application's.
 */
namespace Inspection.Management.Views
{
	using Inspection.Management.Common;
	using Inspection.Management.Controls;
	using Inspection.Management.Converters;
	using Inspection.Management.Data;
	using Inspection.Management.Model;
	using Inspection.Management.Resources;
	using Inspection.Management.ViewModels;
	using Inspection.Management.Views;
	using Inspection.Management.Views.CustomPages;
	using Newtonsoft.Json;
	using Prism.Ioc;
	using Prism.Unity;
	using Telerik.XamarinForms.Common;
	using Telerik.XamarinForms.DataControls;
	using Xamarin.Essentials;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	public partial class DashboardUwpPage : VContentPage
	{

		private DataTemplate CreateTextItemTemplate()
		{
			// The factory runs once for every item view the list creates, so no label or layout is
			// shared between items.
			return new DataTemplate(() =>
			{
				var itemLayout = new StackLayout
				{
					BackgroundColor = (Color)GetResource("WhiteColor"),
					Spacing = 0d,
					Margin = new Thickness(0d),
					Padding = new Thickness(0d)
				};

				var itemLabel = new Label
				{
					Margin = new Thickness(0d, 0d, 0d, 0d),
					HorizontalOptions = LayoutOptions.Start,
					HorizontalTextAlignment = TextAlignment.Start,
					Style = (Style)GetResource("LabelDataStyle"),
					TextColor = (Color)GetResource("MainThemeBlueColor")
				};
				// The path "." binds the label to the item itself rather than to one of its
				// properties, so a string item shows as written.
				itemLabel.SetBinding(Label.TextProperty, ".");

				itemLayout.Children.Add(itemLabel);
				return itemLayout;
			});
		}

		private object GetResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				return value;
			}

			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}

			// A key found in neither dictionary yields null here, where the page's
			// FindPageResource throws instead.
			return null;
		}
	}
}
