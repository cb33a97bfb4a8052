/*
 * Builds the Questions column cell, shown only for rows whose CanInspect is true. The cell has an
 * underlined "answered/total" link that runs NavigateQuestionsCommand with the row as the
 * parameter. Beside it sits a small status dot whose colour and visibility come from
 * multi-triggers. The dot is red by default and turns green once mandatory questions exist and
 * IsQuestionsFilled is true. It is hidden when there are no mandatory questions or when
 * VisCouldNotInspect is true. GetStaticResource resolves fonts, colours and styles, looking in the
 * page's resources first and then the application's.
 */
using System;
using Inspection.Management.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views {
	public partial class MainSectionGridviewPage : Inspection.Management.Views.CustomPages.VContentPage {

		internal DataTemplate CreateQuestionsProgressTemplate() {
			return new DataTemplate(() => {
				var container = new StackLayout {
					Margin = new Thickness(0),
					Padding = new Thickness(0),
					Spacing = 0
				};
				// Rows that cannot be inspected show an empty cell, with no link and no dot.
				container.SetBinding(VisualElement.IsVisibleProperty, "CanInspect");

				var linkLayout = new StackLayout {
					Margin = new Thickness(0),
					Padding = new Thickness(0),
					Spacing = 0,
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Center
				};

				var tapGesture = new TapGestureRecognizer();
				// The command is looked up by the name Parent in the page's name scope, and "."
				// passes the row itself as the parameter.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
					new Binding("BindingContext.NavigateQuestionsCommand", source: this.FindByName<object>("Parent")));
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				linkLayout.GestureRecognizers.Add(tapGesture);

				var countLabel = new Label {
					Margin = new Thickness(8, 10, 2, 6),
					FontFamily = (string)GetStaticResource("SemiBoldFontFamily"),
					FontSize = 12,
					HorizontalOptions = LayoutOptions.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					LineBreakMode = LineBreakMode.TailTruncation,
					TextColor = (Color)GetStaticResource("MainThemeBlueColor"),
					TextDecorations = TextDecorations.Underline,
					VerticalTextAlignment = TextAlignment.Center
				};

				// The three spans join into one label; for example, QuestionsAnsweredCount 3 and
				// QuestionsCount 5 show "3/5".
				var answeredSpan = new Span();
				answeredSpan.SetBinding(Span.TextProperty, "QuestionsAnsweredCount");
				var totalSpan = new Span();
				totalSpan.SetBinding(Span.TextProperty, "QuestionsCount");

				var formattedText = new FormattedString();
				formattedText.Spans.Add(answeredSpan);
				formattedText.Spans.Add(new Span { Text = "/" });
				formattedText.Spans.Add(totalSpan);
				countLabel.FormattedText = formattedText;
				countLabel.Effects.Add(new CursorEffect());
				linkLayout.Children.Add(countLabel);

				// Red is the default. It stays red while mandatory questions exist but the entity
				// is not yet marked filled.
				var statusIndicator = new BoxView {
					Margin = new Thickness(5, 15, 8, 5),
					BackgroundColor = Color.Red,
					CornerRadius = 4,
					HorizontalOptions = LayoutOptions.Center,
					Style = (Style)GetStaticResource("SmallCircleStyle"),
					VerticalOptions = LayoutOptions.Start
				};

				// The dot turns green only when both IsMandatoryQuestionsCount and
				// Entity.IsQuestionsFilled match "True".
				var filledTrigger = new MultiTrigger(typeof(BoxView));
				filledTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsMandatoryQuestionsCount"), Value = "True" });
				filledTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("Entity.IsQuestionsFilled"), Value = "True" });
				filledTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Green });
				statusIndicator.Triggers.Add(filledTrigger);

				// The dot is hidden when IsMandatoryQuestionsCount matches "False", because there
				// is then no mandatory state to show.
				var noMandatoryTrigger = new MultiTrigger(typeof(BoxView));
				noMandatoryTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsMandatoryQuestionsCount"), Value = "False" });
				noMandatoryTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
				statusIndicator.Triggers.Add(noMandatoryTrigger);

				// The dot is also hidden when Entity.VisCouldNotInspect matches "True", whatever
				// the question counts are.
				var couldNotInspectTrigger = new MultiTrigger(typeof(BoxView));
				couldNotInspectTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("Entity.VisCouldNotInspect"), Value = "True" });
				couldNotInspectTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
				statusIndicator.Triggers.Add(couldNotInspectTrigger);

				linkLayout.Children.Add(statusIndicator);
				container.Children.Add(linkLayout);
				return container;
			});
		}

		/// <summary>
		/// This lookup has no null fallback: a key missing from the page goes to the application
		/// dictionary's indexer, so the key must exist there and Application.Current must be set.
		/// </summary>
		private object GetStaticResource(string key) {
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
