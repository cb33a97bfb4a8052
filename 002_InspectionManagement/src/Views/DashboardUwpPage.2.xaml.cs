namespace Inspection.Management.Views
{
	using Inspection.Management.Common;
	using Inspection.Management.Common.Dependency;
	using Inspection.Management.Common.Extensions;
	using Inspection.Management.Common.Helpers;
	using Inspection.Management.Common.Model;
	using Inspection.Management.Controls;
	using Inspection.Management.Converters;
	using Inspection.Management.Data;
	using Inspection.Management.Effects;
	using Inspection.Management.Helpers;
	using Inspection.Management.Interface;
	using Inspection.Management.Model;
	using Inspection.Management.Model.Logbook;
	using Inspection.Management.Model.Planning;
	using Inspection.Management.Model.Reports;
	using Inspection.Management.Resources;
	using Inspection.Management.Resources.Plugins;
	using Inspection.Management.ViewModels;
	using Inspection.Management.ViewModels.Candidate;
	using Inspection.Management.ViewModels.Carousel;
	using Inspection.Management.ViewModels.ChartMeta;
	using Inspection.Management.ViewModels.CommonPopups;
	using Inspection.Management.ViewModels.Company;
	using Inspection.Management.ViewModels.Crew;
	using Inspection.Management.ViewModels.CrewAssessment;
	using Inspection.Management.ViewModels.Defect;
	using Inspection.Management.ViewModels.DigitalForm;
	using Inspection.Management.ViewModels.Dsr;
	using Inspection.Management.ViewModels.Incident;
	using Inspection.Management.ViewModels.Inspection;
	using Inspection.Management.ViewModels.InspectionForm;
	using Inspection.Management.ViewModels.Inspections;
	using Inspection.Management.ViewModels.Inventory;
	using Inspection.Management.ViewModels.JobPlaning;
	using Inspection.Management.ViewModels.Logs;
	using Inspection.Management.ViewModels.MachinerySpaces;
	using Inspection.Management.ViewModels.MooringForm;
	using Inspection.Management.ViewModels.NearMiss;
	using Inspection.Management.ViewModels.Planned_Maintenance_System;
	using Inspection.Management.ViewModels.Planning;
	using Inspection.Management.ViewModels.Popover;
	using Inspection.Management.ViewModels.PortLog;
	using Inspection.Management.ViewModels.Reports;
	using Inspection.Management.ViewModels.Settings;
	using Inspection.Management.ViewModels.Survey;
	using Inspection.Management.ViewModels.SyncFusion;
	using Inspection.Management.ViewModels.Ticket;
	using Inspection.Management.ViewModels.Uwp;
	using Inspection.Management.ViewModels.VesselChartServices;
	using Inspection.Management.ViewModels.Vessels;
	using Inspection.Management.ViewModels.Voyage;
	using Inspection.Management.Views;
	using Inspection.Management.Views.CustomPages;
	using Inspection.Management.Views.CustomViews;
	using Newtonsoft.Json;
	using Prism.Ioc;
	using Prism.Unity;
	using Telerik.XamarinForms.Common;
	using Telerik.XamarinForms.DataControls;
	using Xamarin.Essentials;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DashboardUwpPage : VContentPage
	{
		public DashboardUwpPage()
		{
			InitializeComponent();
		}

		private DataTemplate CreateTextItemTemplate()
		{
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

			return null;
		}
	}
}
