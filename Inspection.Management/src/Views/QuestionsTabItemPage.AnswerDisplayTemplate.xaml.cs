/*
 * Supplies the control template that shows the chosen answer of a user-defined list question: a
 * colored dot, the answer name and a downward arrow. A tap anywhere on it toggles the picker that
 * hosts it. Its resource lookups walk from the page up through its ancestors before falling back
 * to the application.
 */
using System;
using Inspection.Management.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
	public partial class QuestionsTabItemPage : ContentView
	{
		/// <summary>
		/// The lambda runs each time the template is applied, so resources are looked up and views
		/// are built anew for each use. Bindings without a source resolve against the inherited
		/// binding context, which must expose SelectedUserDefinedAns.
		/// </summary>
		private ControlTemplate CreateSelectedAnswerTemplate()
		{
			return new ControlTemplate(() =>
			{
				var rootGrid = new Grid { Padding = new Thickness(16, 0) };
				var tapGesture = new TapGestureRecognizer();
				// The TemplateBinding reaches the control that applies this template, so the tap
				// calls that control's ToggleCommand.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
				rootGrid.GestureRecognizers.Add(tapGesture);

				var contentGrid = new Grid();
				contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				contentGrid.ColumnDefinitions.Add(new ColumnDefinition());
				contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var colorCircle = new BoxView
				{
					InputTransparent = true,
					Style = (Style)FindStaticResource("SmallCircleStyle")
				};
				colorCircle.SetBinding(VisualElement.BackgroundColorProperty, "SelectedUserDefinedAns.HexColor");
				Grid.SetColumn(colorCircle, 0);
				contentGrid.Children.Add(colorCircle);

				var answerLabel = new Label
				{
					VerticalOptions = LayoutOptions.Center,
					LineBreakMode = LineBreakMode.WordWrap,
					Style = (Style)FindStaticResource("LabelDataStyle"),
					FontSize = (double)FindStaticResource("SubHeaderFontSize")
				};
				Grid.SetColumn(answerLabel, 1);
				var answerSpan = new Span();
				answerSpan.SetBinding(Span.TextProperty, "SelectedUserDefinedAns.QalName");
				var formattedText = new FormattedString();
				formattedText.Spans.Add(answerSpan);
				answerLabel.FormattedText = formattedText;
				contentGrid.Children.Add(answerLabel);

				var arrowImage = new Image
				{
					Style = (Style)FindStaticResource("DropdownDownArrowStyle"),
					Margin = new Thickness(6, 0, 0, 0),
					Source = (ImageSource)((IMarkupExtension)new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Next }).ProvideValue(null)
				};
				// The source is the element named "Parent" in this page's name scope. The arrow
				// shows only while that element's view model has IsSynced false, because the
				// converter inverts the flag.
				arrowImage.SetBinding(VisualElement.IsVisibleProperty, new Binding(
					"BindingContext.IsSynced",
					converter: (IValueConverter)FindStaticResource("InvertBooleanConverterKey"),
					source: this.FindByName<object>("Parent")));
				// Rotating the "next" icon by 90 degrees makes it point downward.
				arrowImage.Rotation = 90;
				Grid.SetColumn(arrowImage, 2);
				contentGrid.Children.Add(arrowImage);

				rootGrid.Children.Add(contentGrid);
				return rootGrid;
			});
		}

		/// <summary>
		/// Returns the first match from this element's Resources, then from each Parent's in turn,
		/// then from the application's, or null if none has the key. A null result passes through
		/// the Style casts, but the (double) unboxing of SubHeaderFontSize throws on it.
		/// </summary>
		private object FindStaticResource(string key)
		{
			for (Element element = this; element != null; element = element.Parent)
			{
				if (element is VisualElement visualElement
					&& visualElement.Resources != null
					&& visualElement.Resources.TryGetValue(key, out var value))
				{
					return value;
				}
			}

			object appValue = null;
			Application.Current?.Resources?.TryGetValue(key, out appValue);
			return appValue;
		}
	}
}
