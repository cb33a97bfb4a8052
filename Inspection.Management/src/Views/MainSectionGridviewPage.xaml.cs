/*
 * Supplies two grid cell templates for the page: an "Auto Loading" banner whose visibility follows
 * IsDataLoading, and a Description cell styled from resources. Both font and style are resolved by
 * FindStaticResource, which searches the page dictionary before the application dictionary and
 * throws when neither has the key.
 */
using System;
using Inspection.Management.Common;
using Inspection.Management.Effects;
using Inspection.Management.ViewModels;
using Telerik.XamarinForms.DataGrid;
using Telerik.XamarinForms.Input;
using Telerik.Windows.Documents.Flow.FormatProviders.Pdf;
using Telerik.XamarinForms.DataVisualization.Chart;
using Telerik.Windows.Documents.Flow.FormatProviders.Docx;
using Telerik.Windows.Documents.Flow.FormatProviders.Txt;
using System.Collections.Generic;
using Inspection.Management.Views.CustomViews;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Inspection.Management.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]		
	public partial class MainSectionGridviewPage : VContentPage
	{
		#region Templates

		/// <summary>
		/// Each created label is visible only while the bound context's IsDataLoading is true; its
		/// text, colours and size are fixed.
		/// </summary>
		DataTemplate CreateAutoLoadingTemplate()
		{
			return new DataTemplate(() =>
			{
				var loadingLabel = new Label
				{
					BackgroundColor = Color.PaleTurquoise,
					FontSize = 25,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Text = "Auto Loading",
					TextColor = Color.Orange,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				loadingLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDataLoading");
				return loadingLabel;
			});
		}

		DataTemplate CreateGridDescriptionTemplate()
		{
			return new DataTemplate(() =>
			{
				var container = new StackLayout
				{
					Padding = new Thickness(10, 5),
					HorizontalOptions = LayoutOptions.Start,
					Orientation = StackOrientation.Horizontal,
					Spacing = 16,
					VerticalOptions = LayoutOptions.Center
				};

				var descriptionLabel = new Label();
				descriptionLabel.FontFamily = (string)FindStaticResource("RegularFontFamily");
				descriptionLabel.FontSize = 12;
				descriptionLabel.LineBreakMode = LineBreakMode.WordWrap;
				// Properties set directly on the label, such as FontSize and TextColor, take
				// precedence over matching setters in PickerLabelStyle, whatever order they are
				// assigned in.
				descriptionLabel.Style = (Style)FindStaticResource("PickerLabelStyle");
				descriptionLabel.TextColor = Color.Black;
				descriptionLabel.VerticalOptions = LayoutOptions.Center;

				var descriptionSpan = new Span();
				descriptionSpan.SetBinding(Span.TextProperty, "Description");
				var formattedText = new FormattedString();
				formattedText.Spans.Add(descriptionSpan);
				descriptionLabel.FormattedText = formattedText;

				container.Children.Add(descriptionLabel);
				return container;
			});
		}

		/// <summary>
		/// Resolves a key against the page's own Resources and then the application's, returning
		/// the first hit. Each step is guarded, so a null dictionary or a null Application.Current
		/// is skipped rather than dereferenced.
		/// </summary>
		object FindStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			// Unlike the null-returning lookups on the question grid page, a key found nowhere
			// raises KeyNotFoundException. A missing RegularFontFamily or PickerLabelStyle
			// therefore surfaces when a cell is built, not as silent default styling.
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}

		#endregion
	}
}
