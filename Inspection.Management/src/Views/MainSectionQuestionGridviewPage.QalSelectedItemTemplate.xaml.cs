/*
 * Builds the highlighted row for a selected Qal item without needing the page instance. It uses
 * the same circle-and-name layout as the legend entry, plus a light sky blue background and bold
 * text. Resources are resolved through parentValues, searched in array order before the
 * application resources, and a missing key throws.
 */
using System;
using System.Collections.Generic;
using Inspection.Management.Effects;
using Newtonsoft.Json;
using Plugin.InputKit.Shared.Controls;
using Prism.Events;
using Prism.Navigation;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionQuestionGridviewPage: CustomPages.VContentPage
    {
		private sealed partial class QalTemplates
		{
			internal sealed partial class SelectedItemTemplate
			{
				/// <summary>
				/// Must be assigned before LoadDataTemplate runs when the style keys live outside
				/// the application resources. A null array goes straight to the application lookup.
				/// </summary>
				internal object[] parentValues;
				internal object LoadDataTemplate()
				{
					var layout = new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						BackgroundColor = Color.LightSkyBlue,
						Padding = new Thickness(8.0, 4.0),
						HorizontalOptions = LayoutOptions.Center,
						VerticalOptions = LayoutOptions.Center,
						Spacing = 16.0,
						WidthRequest = 175.0
					};

					var circle = new BoxView
					{
						Style = (Style)FindResource("SmallCircleStyle")
					};
					circle.SetBinding(VisualElement.BackgroundColorProperty, new Binding("HexColor"));
					layout.Children.Add(circle);

					// Apart from the layout's background, FontAttributes.Bold is the only
					// difference from the legend template's label.
					var label = new Label
					{
						VerticalOptions = LayoutOptions.Center,
						LineBreakMode = LineBreakMode.TailTruncation,
						FontFamily = (string)FindResource("RegularFontFamily"),
						FontSize = 12.0,
						FontAttributes = FontAttributes.Bold
					};
					var nameSpan = new Span();
					nameSpan.SetBinding(Span.TextProperty, new Binding("QalName"));
					var formattedText = new FormattedString();
					formattedText.Spans.Add(nameSpan);
					label.FormattedText = formattedText;
					layout.Children.Add(label);

					return layout;
				}

				/// <summary>
				/// For each entry, a VisualElement's own Resources is tried before the entry is
				/// treated as a ResourceDictionary. The first match across the array wins, so
				/// earlier entries hide later ones that share a key. A key found nowhere throws
				/// KeyNotFoundException instead of returning null.
				/// </summary>
				private object FindResource(string key)
				{
					if (parentValues != null)
					{
						foreach (var parent in parentValues)
						{
							if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var elementValue))
								return elementValue;
							if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var dictionaryValue))
								return dictionaryValue;
						}
					}

					if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
						return appValue;

					throw new KeyNotFoundException($"StaticResource not found for key {key}");
				}
			}
		}

		private sealed partial class en
		{
			internal object[] parentValues;

			internal MainSectionQuestionGridviewPage root;
		}
    }
}
