/*
 * Sets up the drawer dashboard page. Once the markup is loaded, the constructor installs
 * code-built templates on three lists, and this part adds the update list's item layout with its
 * colour lookup.
 */
using Inspection.Management.Data;
using Inspection.Management.Model;
using Inspection.Management.Resources;
using Inspection.Management.Services;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.Views.CustomViews;
using Prism.Unity;
using Rg.Plugins.Popup.Extensions;
using System;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DashboardiPadPage : VContentPageDrawer
	{
		public DashboardiPadPage()
		{
			// This call assigns the three list fields, so the template assignments below depend on
			// it running first.
			InitializeComponent();
			OngoingInspectionList.GroupHeaderTemplate = CreateKeyItemTemplate();
			// LoadDataTemplate returns object, which fits the DataTemplate factory signature, so
			// it runs once per row.
			OngoingActionListView.ItemTemplate = new DataTemplate(LoadDataTemplate);
			UpdateList.ItemTemplate = CreateUpdateItemTemplate();
		}

		private DataTemplate CreateUpdateItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var updateVersionNumber = new Label
				{
					StyleId = "UpdateVersionNumber",
					FontSize = 16,
					TextColor = GetColorResource("MainThemeBlueColor")
				};
				// A bound version of 3.1 appears as " Version 3.1", with the leading space coming
				// from the format string.
				updateVersionNumber.SetBinding(Label.TextProperty, new Binding("AppVersionNumber", stringFormat: " Version {0}"));

				var updateReleaseNotes = new Label
				{
					StyleId = "UpdateReleaseNotes",
					Margin = new Thickness(10, 0, 0, 0),
					FontSize = 14,
					FontAttributes = FontAttributes.Bold
				};
				updateReleaseNotes.SetBinding(Label.TextProperty, new Binding("ReleaseNotes"));

				var stack = new StackLayout
				{
					Padding = new Thickness(0),
					BackgroundColor = GetColorResource("WhiteColor"),
					Spacing = 2,
					Margin = new Thickness(0, 0, 0, 10)
				};
				stack.Children.Add(updateVersionNumber);
				stack.Children.Add(updateReleaseNotes);

				return new ListViewTemplateCell { View = stack };
			});
		}

		/// <summary>
		/// Page resources win over application ones. A key missing from both makes the application
		/// indexer throw KeyNotFoundException, and a non-colour value fails the cast.
		/// </summary>
		private Color GetColorResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return (Color)value;
			return (Color)Application.Current.Resources[key];
		}
	}
}
