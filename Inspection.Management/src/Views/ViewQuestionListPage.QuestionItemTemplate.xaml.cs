/*
 * Builds, in code, the list cell for each question on the question list page. LoadQuestionTemplate
 * stacks a details view over two answer rows. The details view borrows the QuestionDetailsTemplate
 * control template with the item's Entity as its context. Bindings on IsTextQuestionType show
 * whichever answer row matches the question. CreateCommentsIcon makes the tappable icon for either
 * row, PlatformThickness picks margins per runtime platform, and GetStaticResource looks keys up
 * on the page and then on the application, so the page resources must already hold the converters,
 * styles and template when a cell is created.
 */
using Inspection.Management.Common;
using Telerik.XamarinForms.DataGrid;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
	public partial class ViewQuestionListPage : ContentPage
	{
		private ViewCell LoadQuestionTemplate()
		{
			var cell = new ViewCell();

			var container = new StackLayout
			{
				BackgroundColor = Color.White,
				Padding = new Thickness(15, 5),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			var content = new StackLayout
			{
				BackgroundColor = Color.White,
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = PlatformThickness(new Thickness(0, 15, 0, 0), new Thickness(0, 15, 0, 0), new Thickness(0, 15, 20, 0))
			};

			var details = new ContentView
			{
				ControlTemplate = (ControlTemplate)GetStaticResource("QuestionDetailsTemplate"),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// With Entity as its context, the template's BindingContext paths resolve against the
			// item's Entity rather than the row item itself.
			details.SetBinding(BindableObject.BindingContextProperty, "Entity");
			content.Children.Add(details);

			// Answer row for questions with selectable answers
			var choiceAnswerRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 0,
				Padding = new Thickness(0)
			};
			// This row is shown only for non-text questions, because the converter flips
			// IsTextQuestionType; the text row below binds the same flag without it.
			choiceAnswerRow.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("IsTextQuestionType", converter: (IValueConverter)GetStaticResource("InvertBooleanConverter")));

			var choiceAnswerCaption = new Label
			{
				Margin = new Thickness(0, 0, 5, 0),
				Text = "Answer",
				Style = (Style)GetStaticResource("LabelDataStyle")
			};
			choiceAnswerRow.Children.Add(choiceAnswerCaption);

			var answerColor = new BoxView();
			// The converter turns SelectedUserDefinedAns into the dot's visibility, and the fill
			// binds to that same answer's HexColor.
			answerColor.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("SelectedUserDefinedAns", converter: (IValueConverter)GetStaticResource("NullVisibilityConverter")));
			answerColor.Style = (Style)GetStaticResource("SmallCircleStyle");
			answerColor.SetBinding(VisualElement.BackgroundColorProperty, "SelectedUserDefinedAns.HexColor");
			answerColor.Margin = new Thickness(0, 0, 5, 0);
			choiceAnswerRow.Children.Add(answerColor);

			var answerText = new Label();
			// A dash is shown both when FormatedStrAnswer is null and when the path cannot be
			// resolved.
			answerText.SetBinding(Label.TextProperty, new Binding("FormatedStrAnswer") { FallbackValue = "-", TargetNullValue = "-" });
			answerText.Style = (Style)GetStaticResource("LabelDataStyle");
			answerText.LineBreakMode = LineBreakMode.WordWrap;
			answerText.FontFamily = (string)GetStaticResource("SemiBoldFontFamily");
			answerText.TextColor = Color.Black;
			// Only UWP gets a 5-unit gap before the answer text; iOS and Android get none.
			answerText.Margin = PlatformThickness(new Thickness(0), new Thickness(0), new Thickness(5, 0, 0, 0));
			choiceAnswerRow.Children.Add(answerText);

			var infoIcon = CreateCommentsIcon(IconResources.Ic_Info, "Assets/Ic_Info.png");
			choiceAnswerRow.Children.Add(infoIcon);

			content.Children.Add(choiceAnswerRow);

			// Answer row for text questions
			var textAnswerRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 0,
				Padding = new Thickness(0)
			};
			textAnswerRow.SetBinding(VisualElement.IsVisibleProperty, "IsTextQuestionType");

			var textAnswerCaption = new Label
			{
				Margin = new Thickness(0, 0, 5, 0),
				Text = "Answer",
				Style = (Style)GetStaticResource("LabelDataStyle")
			};
			textAnswerRow.Children.Add(textAnswerCaption);

			var commentsIcon = CreateCommentsIcon(IconResources.Ic_Comments_Filled, "Assets/ic_comments_filled.png");
			textAnswerRow.Children.Add(commentsIcon);

			content.Children.Add(textAnswerRow);

			container.Children.Add(content);
			cell.View = container;
			return cell;
		}

		/// <summary>
		/// Both rows call this. mobileIcon serves iOS and Android, and windowsIcon fills
		/// OnPlatform's WinPhone slot. Whichever icon is passed, visibility follows
		/// Details.IsTextAnswerFilled.
		/// </summary>
		private Image CreateCommentsIcon(string mobileIcon, string windowsIcon)
		{
			var icon = new Image();
			icon.SetBinding(VisualElement.IsVisibleProperty, "Details.IsTextAnswerFilled");
			icon.HeightRequest = 18;
			icon.WidthRequest = 18;
			icon.HorizontalOptions = LayoutOptions.End;
			icon.VerticalOptions = LayoutOptions.Center;
			icon.Source = new OnPlatform<ImageSource>
			{
				iOS = mobileIcon,
				Android = mobileIcon,
				WinPhone = windowsIcon
			};
			icon.Margin = PlatformThickness(new Thickness(4, 0, 4, 0), new Thickness(4, 0, 4, 0), new Thickness(4, 0, 10, 0));

			var tap = new TapGestureRecognizer();
			// The command path is read from the element named Parent if FindByName finds one, and
			// otherwise from the page itself, while the parameter is the row item's Details.
			tap.SetBinding(TapGestureRecognizer.CommandProperty,
				new Binding("BindingContext.OpenCommentsPopupCommand", source: FindByName("Parent") ?? this));
			tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Details");
			icon.GestureRecognizers.Add(tap);

			return icon;
		}

		/// <summary>
		/// For example, on Android PlatformThickness(a, b, c) returns b, and any platform other
		/// than iOS, Android or UWP gets zero margins.
		/// </summary>
		private static Thickness PlatformThickness(Thickness iOS, Thickness android, Thickness uwp)
		{
			switch (Device.RuntimePlatform)
			{
				case Device.iOS:
					return iOS;
				case Device.Android:
					return android;
				case Device.UWP:
					return uwp;
				default:
					return new Thickness(0);
			}
		}

		/// <summary>
		/// Unlike FindResource, a key that is found neither on the page nor on the application does
		/// not yield null, because the application dictionary's indexer is used as the last step.
		/// </summary>
		private object GetStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
