/*
 * Builds the closed-state header of the type picker as a grid with two columns. The first column
 * holds a tail-truncated label bound to Type.AttributeName, and the auto-width second column holds
 * an arrow image turned 90 degrees. A tap anywhere on the grid runs the templated parent's
 * ToggleCommand.
 */
using System;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataGrid;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

namespace Inspection.Management.Views
{
	public partial class ManageFindingsPage : CustomPages.VContentPage
	{
		private DataTemplate CreateAttributeTypeHeaderTemplate()
		{
			// The main constructor calls CreateContent on this template inside a ControlTemplate
			// for TypePicker, and that ControlTemplate gives the TemplateBinding a templated
			// parent to resolve against.
			return new DataTemplate(() =>
			{
				var headerGrid = new Grid
				{
					Padding = new Thickness(10, 0, 0, 0)
				};

				var toggleGesture = new TapGestureRecognizer();
				toggleGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
				headerGrid.GestureRecognizers.Add(toggleGesture);

				headerGrid.ColumnDefinitions.Add(new ColumnDefinition());
				headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var attributeNameLabel = new Label
				{
					FontSize = (double)FindStaticResource("SubHeaderFontSize"),
					LineBreakMode = LineBreakMode.TailTruncation,
					Style = (Style)FindStaticResource("LabelDataStyle"),
					VerticalOptions = LayoutOptions.Center
				};
				attributeNameLabel.SetBinding(Label.TextProperty, "Type.AttributeName");
				headerGrid.Children.Add(attributeNameLabel);

				var arrowImage = new Image
				{
					Margin = new Thickness(5, 0, 5, 0),
					Rotation = 90,
					Style = (Style)FindStaticResource("DropdownDownArrowStyle")
				};
				Grid.SetColumn(arrowImage, 1);
				arrowImage.Source = new OnPlatform<ImageSource>
				{
					WinPhone = ImageSource.FromFile("Assets/ic_next.png")
				};
				headerGrid.Children.Add(arrowImage);

				return headerGrid;
			});
		}
	}
}
