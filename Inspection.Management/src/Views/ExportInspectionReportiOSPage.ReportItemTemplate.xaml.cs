/*
 * Builds in code the list cell used for inspection report items: a rounded card with a details
 * column on the left and a circular completion gauge on the right. Each call of the template's
 * factory creates a fresh view tree whose labels and gauge bind to properties under Entity of the
 * item bound to that cell. Styling comes from resources, found on the page first and in the
 * application second. Tapping a card sends the item to a command on another element's binding
 * context, and a trigger tints the card while the item is selected.
 */
using Inspection.Management.Common;
using Telerik.XamarinForms.DataVisualization.Gauges;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExportInspectionReportiOSPage : Inspection.Management.Views.CustomPages.VContentPage
    {
		public ExportInspectionReportiOSPage ()
		{
			// Expects InitializeComponent to leave an InspectionChecklistItemViewModel as the
			// binding context, because the next two lines call UpdateCheckListImageValue on it
			// before the page is used.
			this.InitializeComponent ();
			ViewModels.InspectionChecklistItemViewModel inspectioncheckitem = this.BindingContext as ViewModels.InspectionChecklistItemViewModel;
			inspectioncheckitem.UpdateCheckListImageValue ();
		}

		/// <summary>
		/// Each read of this property returns a new DataTemplate, and a list calls
		/// CreateReportItemCell once for every cell it builds, so no views are shared between rows.
		/// </summary>
		public DataTemplate ReportItemTemplate => new DataTemplate (CreateReportItemCell);

		object FindResource (string key)
		{
			// A key defined on the page wins over the application-wide entry with the same key.
			if (this.Resources != null && this.Resources.TryGetValue (key, out var value))
				return value;
			return Application.Current.Resources[key];
		}

		static OnPlatform<double> DataFontSize ()
		{
			// The OnPlatform value resolves to the running platform's size, giving 10 on iOS and
			// Android and 12 on WinPhone.
			return new OnPlatform<double> { iOS = 10d, Android = 10d, WinPhone = 12d };
		}

		object CreateReportItemCell ()
		{
			// Left column: vessel, inspection type, start date, creator and role
			var vesselNameLabel = new Label {
				FontFamily = (string)FindResource ("SemiBoldFontFamily"),
				FontSize = (double)FindResource ("SubSectionFontSizen"),
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = (Style)FindResource ("LabelDataStyle"),
				TextColor = (Color)FindResource ("MainThemeBlueColor")
			};
			Grid.SetColumnSpan (vesselNameLabel, 2);
			vesselNameLabel.SetBinding (Label.TextProperty, "Entity.VesName");

			var inspectionTypeLabel = new Label {
				FontFamily = (string)FindResource ("SemiBoldFontFamily"),
				FontSize = (double)FindResource ("SubSectionFontSizen"),
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = (Style)FindResource ("LabelDataStyle"),
				Margin = new Thickness (0, 5, 0, 0)
			};
			inspectionTypeLabel.SetBinding (Label.TextProperty, "Entity.VrpInspectionType");

			var calendarImage = new Image {
				Source = new OnPlatform<ImageSource> {
					iOS = IconResources.Ic_CalendarGrey,
					Android = IconResources.Ic_CalendarGrey,
					WinPhone = ImageSource.FromFile ("Assets/ic_calendar_grey.png")
				}
			};

			var fromDateLabel = new Label {
				Margin = new Thickness (10, 0, 0, 0),
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = (Style)FindResource ("LabelDataStyle"),
				FontSize = DataFontSize ()
			};
			// The start date is formatted with the shared DateFormat resource instead of a format
			// string written in this method.
			fromDateLabel.SetBinding (Label.TextProperty, new Binding ("Entity.VstFromDate", stringFormat: (string)FindResource ("DateFormat")));

			var dateLayout = new StackLayout {
				Margin = new Thickness (0, 5, 0, 0),
				Orientation = StackOrientation.Horizontal,
				Spacing = 0
			};
			dateLayout.Children.Add (calendarImage);
			dateLayout.Children.Add (fromDateLabel);

			var createdByLabel = new Label {
				Margin = new Thickness (0, 5, 10, 0),
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = (Style)FindResource ("LabelDataStyle"),
				FontSize = DataFontSize ()
			};
			createdByLabel.SetBinding (Label.TextProperty, "Entity.CreatedByName");

			var userRoleLabel = new Label {
				Margin = new Thickness (0, 5, 10, 0),
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = (Style)FindResource ("LabelDataStyle"),
				FontSize = DataFontSize ()
			};
			userRoleLabel.SetBinding (Label.TextProperty, "Entity.UserRole");

			var detailsLayout = new StackLayout { Spacing = 0 };
			detailsLayout.Children.Add (vesselNameLabel);
			detailsLayout.Children.Add (inspectionTypeLabel);
			detailsLayout.Children.Add (dateLayout);
			detailsLayout.Children.Add (createdByLabel);
			detailsLayout.Children.Add (userRoleLabel);

			// Right column: completion gauge
			var gauge = new RadRadialGauge {
				Margin = new Thickness (-5),
				HeightRequest = 60,
				StartAngle = 90,
				SweepAngle = 360,
				WidthRequest = 60,
				Axis = new GaugeLinearAxis {
					Maximum = 100,
					Minimum = 0,
					ShowLabels = false,
					StrokeThickness = 0
				}
			};

			// The single gray range runs from 0 to 100, the axis bounds, so it draws a full ring
			// that acts as the empty track beneath the orange bar.
			var ranges = new GaugeRangesDefinition {
				EndThickness = 3,
				StartThickness = 3,
				Offset = 0
			};
			ranges.Ranges.Add (new GaugeRange {
				Color = (Color)FindResource ("GaugeGrayColor"),
				From = 0,
				To = 100
			});
			gauge.Ranges = ranges;

			var indicator = new GaugeBarIndicator {
				EndCap = GaugeBarIndicatorCap.Oval,
				EndThickness = 3,
				Fill = (Color)FindResource ("OrangeColor"),
				StartCap = GaugeBarIndicatorCap.Oval,
				StartThickness = 3,
				Offset = 0
			};
			// Because the axis spans 0 to 100, CompletionLevel reads as a percentage; a value of
			// 45 fills 45 of the 100 units of the ring.
			indicator.SetBinding (GaugeSingleValueIndicatorBase.ValueProperty, "Entity.CompletionLevel");
			gauge.Indicators.Add (indicator);

			var completionLabel = new Label {
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = (Color)FindResource ("OrangeColor"),
				FontFamily = (string)FindResource ("SemiBoldFontFamily"),
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = new OnPlatform<double> { iOS = 7d, Android = 7d, Default = 9d, WinPhone = 9d }
			};
			// The same value drives the centered text, so 45 displays as "45%" on top of the
			// gauge, which shares the same grid cell.
			completionLabel.SetBinding (Label.TextProperty, new Binding ("Entity.CompletionLevel", stringFormat: "{0}%"));

			var gaugeGrid = new Grid {
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness (0, 0, 10, 0)
			};
			// Column 1 is the narrow right column; detailsLayout sets no column, so it stays in
			// column 0 on the left.
			Grid.SetColumn (gaugeGrid, 1);
			gaugeGrid.Children.Add (gauge);
			gaugeGrid.Children.Add (completionLabel);

			var contentGrid = new Grid {
				VerticalOptions = LayoutOptions.StartAndExpand,
				Margin = new Thickness (15)
			};
			// Star widths split the row by ratio: 0.70 and 0.19 give the details column about 79%
			// of the width and the gauge about 21%.
			contentGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (0.70, GridUnitType.Star) });
			contentGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (0.19, GridUnitType.Star) });
			contentGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (45) });
			contentGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (35) });
			contentGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			// Neither child sets a row, so both sit in the first row, 45 units high.
			contentGrid.Children.Add (detailsLayout);
			contentGrid.Children.Add (gaugeGrid);

			// Card with selection tap and highlight
			var tap = new TapGestureRecognizer ();
			// The command comes from the binding context of the element named "Parent" in this
			// page's name scope, not from the row's own item.
			tap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.SetSelectedItemCommand", source: this.FindByName<object> ("Parent")));
			// The path "." passes the cell's whole bound item as the command parameter, so the
			// command knows which card was tapped.
			tap.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));

			// While the item's IsSelected matches the value, the card background becomes
			// LightBlueColor; when it stops matching, the white background set below returns.
			var selectedTrigger = new DataTrigger (typeof (StackLayout)) {
				Binding = new Binding ("IsSelected"),
				Value = "True"
			};
			selectedTrigger.Setters.Add (new Setter {
				Property = VisualElement.BackgroundColorProperty,
				Value = FindResource ("LightBlueColor")
			});

			var cardLayout = new StackLayout {
				Padding = new Thickness (0),
				BackgroundColor = (Color)FindResource ("WhiteColor"),
				Spacing = 2
			};
			cardLayout.GestureRecognizers.Add (tap);
			cardLayout.Triggers.Add (selectedTrigger);
			cardLayout.Children.Add (contentGrid);

			// The bottom margin of 8 separates consecutive cards in the list, and the rounded
			// corners and shadow frame each card.
			var frame = new Inspection.Management.Controls.VFrame {
				Padding = new Thickness (0),
				Margin = new Thickness (0, 0, 0, 8),
				BackgroundColor = Color.FromRgb (253, 253, 253),
				BorderColor = (Color)FindResource ("LightGrayColor"),
				CornerRadius = 5,
				HasShadow = true,
				Content = cardLayout
			};

			var frameLayout = new StackLayout {
				Padding = new Thickness (0),
				BackgroundColor = (Color)FindResource ("WhiteColor"),
				Spacing = 2
			};
			frameLayout.Children.Add (frame);

			var rootLayout = new StackLayout ();
			rootLayout.Children.Add (frameLayout);

			// The built tree is wrapped in a ViewCell, the cell type the list expects from this
			// template's factory.
			return new ViewCell { View = rootLayout };
		}
	}
}
