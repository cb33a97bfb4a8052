/*
 * Builds one row cell of the section list. The row is white and holds the section name with an
 * info icon, completion and mandatory indicators, a child count, inspect and view-questions icons,
 * a comments icon and a next arrow, with a separator underneath. Each cell gets its own name scope
 * for its key views. Taps are bound to commands on the binding context of the element named
 * Parent, passing the row item or its InspectionDetail.Entity. Styles, fonts and converters come
 * from FindResource, and most visibility is driven by bindings and triggers on the row item's
 * flags.
 */
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using IconSourceConverter = Inspection.Management.Converters.ImageSourceConverter;

namespace Inspection.Management.Views
{
	public partial class MainSectionUWPPage : VContentPage
	{
		private sealed partial class SectionItemTemplate
		{
			/// <summary>
			/// The elements searched, in order, for named elements and resources. This must be
			/// assigned before LoadDataTemplate runs, since that method enumerates it.
			/// </summary>
			internal object[] parentValues;
			internal object LoadDataTemplate()
			{
				// Resolved once per cell and then used as the source of every tap command binding
				// below.
				var parent = FindByName("Parent");
				// Used to show the comment icons only when InspectionDetail.CanInspect is false,
				// and to drive the not-filled comments layout from IsCommentsFilled.
				var invertBooleanConverter = FindResource<IValueConverter>("InvertBooleanConverterKey");

				var cell = new Telerik.XamarinForms.DataControls.ListView.ListViewTemplateCell();
				// A fresh name scope for each cell keeps the registered names unique within a row,
				// since every row registers the same names.
				var nameScope = new NameScope();
				NameScope.SetNameScope(cell, nameScope);

				var sectionNameLabel = new Label();
				var childIsCompletedImage = new Image();
				var childIndicator = new BoxView();
				var childLevelCountLabel = new Label();
				var inspectLayout = new StackLayout();
				var navigateInspectionGrid = new Grid();
				var navigateInspectionImage = new Image();
				var inspectionCompleteIndicator = new BoxView();
				var viewQuestionsImage = new Image();
				var commentsFilledLayout = new StackLayout();
				var commentsFilledImage = new Image();
				var commentsNotFilledLayout = new StackLayout();
				var commentNotFilledHolder = new StackLayout();
				var commentIcon = new SvgIcon();
				var expandCollapseNextImage = new Image();

				RegisterName(nameScope, "LabelSectionNameWithCode", sectionNameLabel);
				RegisterName(nameScope, "ImageChildIsCompleted", childIsCompletedImage);
				RegisterName(nameScope, "BoxViewChildIndicator", childIndicator);
				RegisterName(nameScope, "LabelChildLevelCount", childLevelCountLabel);
				RegisterName(nameScope, "StackLayoutInspect", inspectLayout);
				RegisterName(nameScope, "GridNavigateInspectionPage", navigateInspectionGrid);
				RegisterName(nameScope, "ImageNavigateInspectionPage", navigateInspectionImage);
				RegisterName(nameScope, "BoxViewInspectionCompleteIndicator", inspectionCompleteIndicator);
				RegisterName(nameScope, "ImageViewQuestions", viewQuestionsImage);
				RegisterName(nameScope, "StackLayoutChildCommentsFilled", commentsFilledLayout);
				RegisterName(nameScope, "ImageChildCommentsFilled", commentsFilledImage);
				RegisterName(nameScope, "StackLayoutChildCommentsNotFilled", commentsNotFilledLayout);
				RegisterName(nameScope, "ImageHolder_childcommentnotfilled", commentNotFilledHolder);
				RegisterName(nameScope, "SvgIconChildBtnComment", commentIcon);
				RegisterName(nameScope, "ImageChildExpandCollapseNext", expandCollapseNextImage);

				var rootLayout = new StackLayout
				{
					Style = FindResource<Style>("DefaultStackStyle"),
					BackgroundColor = Color.White,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Start
				};

				// The row has a fixed 60-unit height, and the parts that follow are laid out left
				// to right, mostly with fixed widths, so they line up from row to row.
				var rowLayout = new StackLayout
				{
					Style = FindResource<Style>("DefaultStackStyle"),
					Padding = new Thickness(20, 0, 20, 0),
					Orientation = StackOrientation.Horizontal,
					Spacing = 0,
					HeightRequest = 60,
					Margin = new Thickness(0),
					HorizontalOptions = LayoutOptions.FillAndExpand
				};

				// Section name and info icon
				var sectionNameLayout = new StackLayout
				{
					Spacing = 0,
					Padding = new Thickness(0),
					Margin = new Thickness(0),
					WidthRequest = 340,
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center
				};

				sectionNameLabel.SetBinding(Label.TextProperty, new Binding("SectionNameWithCode"));
				sectionNameLabel.HorizontalOptions = LayoutOptions.Start;
				sectionNameLabel.VerticalOptions = LayoutOptions.Center;
				sectionNameLabel.Style = FindResource<Style>("ListViewSingleLabelStyle");
				sectionNameLabel.FontFamily = FindResource<string>("RegularFontFamily");
				sectionNameLabel.LineBreakMode = LineBreakMode.WordWrap;
				sectionNameLabel.Margin = new Thickness(55, 0, 0, 0);

				// Rows without child sections show their name in blue in the regular font. The tap
				// on the name sends the row to NavigateInspectionPageUWPCommand whether or not
				// children exist.
				var childAbsentTrigger = new DataTrigger(typeof(Label))
				{
					Binding = new Binding("IsChildPresent"),
					Value = "False"
				};
				childAbsentTrigger.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindResource<string>("RegularFontFamily") });
				childAbsentTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#2499CE") });
				sectionNameLabel.Triggers.Add(childAbsentTrigger);
				sectionNameLabel.GestureRecognizers.Add(CreateTap(parent, "BindingContext.NavigateInspectionPageUWPCommand", "."));
				sectionNameLayout.Children.Add(sectionNameLabel);

				// Windows takes the info icon from a local asset path; the other platforms take it
				// from IconResources.
				var infoSource = new OnPlatform<ImageSource>
				{
					iOS = IconResources.Ic_Infoblue,
					Android = IconResources.Ic_Infoblue,
					WinPhone = "Assets/info.png"
				};
				var infoImage = new Image
				{
					Margin = new Thickness(5, 2, 0, 0),
					VerticalOptions = LayoutOptions.Center,
					HeightRequest = 18,
					WidthRequest = 18
				};
				infoImage.Source = infoSource;
				// Unlike the name tap, the info tap passes InspectionDetail.Entity rather than the
				// row item.
				infoImage.GestureRecognizers.Add(CreateTap(parent, "BindingContext.OpenInfoPopupCommand", "InspectionDetail.Entity"));
				sectionNameLayout.Children.Add(infoImage);
				rowLayout.Children.Add(sectionNameLayout);

				// Completion and mandatory indicators
				var indicatorGrid = new Grid
				{
					HorizontalOptions = LayoutOptions.Start,
					Margin = new Thickness(10, 0, 0, 0),
					HeightRequest = 16,
					WidthRequest = 16
				};

				childIsCompletedImage.Source = CreateIconSource(IconResources.Ic_Successful);
				childIsCompletedImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCompleted"));
				childIsCompletedImage.HeightRequest = 14;
				childIsCompletedImage.WidthRequest = 14;
				childIsCompletedImage.HorizontalOptions = LayoutOptions.Center;
				childIsCompletedImage.Margin = new Thickness(0, 0, 0, 0);
				indicatorGrid.Children.Add(childIsCompletedImage);

				childIndicator.CornerRadius = new CornerRadius(4);
				childIndicator.BackgroundColor = Color.Red;
				childIndicator.HeightRequest = 7;
				childIndicator.WidthRequest = 7;
				childIndicator.VerticalOptions = LayoutOptions.Center;
				childIndicator.HorizontalOptions = LayoutOptions.Center;
				childIndicator.Margin = new Thickness(0, 0, 4, 0);
				// The dot starts hidden, and only the second trigger shows it. Traced through the
				// triggers: mandatory and not completed shows the dot, and mandatory and completed
				// hides it. When IsChildMandatory is False, neither trigger fires, so the dot
				// stays hidden.
				childIndicator.IsVisible = false;

				var hideIndicatorTrigger = new MultiTrigger(typeof(BoxView));
				hideIndicatorTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsChildMandatoryCompleted"), Value = "True" });
				hideIndicatorTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsChildMandatory"), Value = "True" });
				hideIndicatorTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
				childIndicator.Triggers.Add(hideIndicatorTrigger);

				var showIndicatorTrigger = new MultiTrigger(typeof(BoxView));
				showIndicatorTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsChildMandatoryCompleted"), Value = "False" });
				showIndicatorTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsChildMandatory"), Value = "True" });
				showIndicatorTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
				childIndicator.Triggers.Add(showIndicatorTrigger);

				indicatorGrid.Children.Add(childIndicator);
				rowLayout.Children.Add(indicatorGrid);

				// Child count, inspect and view questions
				var actionsLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Margin = new Thickness(10, 0, 0, 0),
					WidthRequest = 40
				};
				// Widens the actions area from 40 to 64 units when the view-questions icon is
				// shown, so the icon fits beside the count and the inspect icon.
				var viewQuestionsTrigger = new DataTrigger(typeof(StackLayout))
				{
					Binding = new Binding("InspectionDetail.IsViewQuestions"),
					Value = "True"
				};
				viewQuestionsTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 64d });
				actionsLayout.Triggers.Add(viewQuestionsTrigger);

				childLevelCountLabel.SetBinding(Label.TextProperty, new Binding("ChildLevelCount"));
				childLevelCountLabel.HorizontalOptions = LayoutOptions.Start;
				childLevelCountLabel.VerticalOptions = LayoutOptions.Center;
				childLevelCountLabel.Style = FindResource<Style>("SectionListLabelStyle");
				childLevelCountLabel.FontSize = 12;
				childLevelCountLabel.WidthRequest = 40;
				childLevelCountLabel.IsVisible = true;
				childLevelCountLabel.Margin = new Thickness(0, 0, 0, 0);

				// A count of exactly 00/00 hides the label; any other text, such as 02/05, stays
				// visible.
				var emptyCountTrigger = new DataTrigger(typeof(Label))
				{
					Binding = new Binding("ChildLevelCount"),
					Value = "00/00"
				};
				emptyCountTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
				childLevelCountLabel.Triggers.Add(emptyCountTrigger);
				actionsLayout.Children.Add(childLevelCountLabel);

				inspectLayout.Orientation = StackOrientation.Horizontal;
				// The whole inspect area, including the completion dot, appears only when
				// InspectionDetail.CanInspect is true.
				inspectLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("InspectionDetail.CanInspect"));
				inspectLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
				inspectLayout.HorizontalOptions = LayoutOptions.Center;
				inspectLayout.Spacing = 0;
				inspectLayout.WidthRequest = 30;

				navigateInspectionGrid.HeightRequest = 40;
				navigateInspectionGrid.WidthRequest = 30;
				navigateInspectionGrid.VerticalOptions = LayoutOptions.CenterAndExpand;
				navigateInspectionGrid.HorizontalOptions = LayoutOptions.CenterAndExpand;
				// The grid and the image inside it carry the same command, so taps on the icon and
				// on the space around it both navigate.
				navigateInspectionGrid.GestureRecognizers.Add(CreateTap(parent, "BindingContext.NavigateInspectionPageCommand", "."));

				navigateInspectionImage.VerticalOptions = LayoutOptions.Center;
				navigateInspectionImage.HorizontalOptions = LayoutOptions.End;
				navigateInspectionImage.HeightRequest = 20;
				navigateInspectionImage.WidthRequest = 20;
				navigateInspectionImage.Margin = new Thickness(0, 0, 5, 0);
				navigateInspectionImage.IsVisible = true;
				navigateInspectionImage.Source = "Assets/ic_inspect.png";
				navigateInspectionImage.GestureRecognizers.Add(CreateTap(parent, "BindingContext.NavigateInspectionPageCommand", "."));
				navigateInspectionGrid.Children.Add(navigateInspectionImage);

				inspectionCompleteIndicator.CornerRadius = new CornerRadius(4);
				// Colored by InspectionCompletionColor and shown according to
				// IsInspectionIconVisible, the dot is drawn at the top-right corner of the inspect
				// icon.
				inspectionCompleteIndicator.SetBinding(VisualElement.BackgroundColorProperty, new Binding("InspectionCompletionColor"));
				inspectionCompleteIndicator.HeightRequest = 8;
				inspectionCompleteIndicator.WidthRequest = 8;
				inspectionCompleteIndicator.VerticalOptions = LayoutOptions.Start;
				inspectionCompleteIndicator.HorizontalOptions = LayoutOptions.End;
				inspectionCompleteIndicator.Margin = new Thickness(0, 6, 2, 0);
				inspectionCompleteIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsInspectionIconVisible"));
				navigateInspectionGrid.Children.Add(inspectionCompleteIndicator);

				inspectLayout.Children.Add(navigateInspectionGrid);
				actionsLayout.Children.Add(inspectLayout);

				viewQuestionsImage.Source = CreateIconSource(IconResources.Ic_Attachments);
				viewQuestionsImage.HorizontalOptions = LayoutOptions.End;
				viewQuestionsImage.HeightRequest = 20;
				viewQuestionsImage.WidthRequest = 24;
				// Visible only for rows whose InspectionDetail.IsViewQuestions is true, which is
				// the same flag the width trigger above uses.
				viewQuestionsImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("InspectionDetail.IsViewQuestions"));
				viewQuestionsImage.Margin = new Thickness(2, 0, 0, 0);
				viewQuestionsImage.GestureRecognizers.Add(CreateTap(parent, "BindingContext.NavigateViewQuestionsCommand", "."));
				actionsLayout.Children.Add(viewQuestionsImage);
				rowLayout.Children.Add(actionsLayout);

				// Comments
				var commentsLayout = new StackLayout
				{
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Start,
					Padding = new Thickness(0),
					Spacing = 0,
					Margin = new Thickness(10, 0, 0, 0),
					WidthRequest = 25
				};

				// The filled layout follows IsCommentsFilled directly, and the not-filled one
				// follows it through the invert converter. In both, the tappable part also depends
				// on CanInspect, and its tap opens OpenCommentsPopupCommand with
				// InspectionDetail.Entity.
				commentsFilledLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("InspectionDetail.IsCommentsFilled"));
				commentsFilledLayout.HorizontalOptions = LayoutOptions.Start;
				commentsFilledLayout.Padding = new Thickness(0);
				commentsFilledLayout.Spacing = 0;
				commentsFilledLayout.WidthRequest = 23;
				commentsFilledLayout.VerticalOptions = LayoutOptions.CenterAndExpand;

				commentsFilledImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("InspectionDetail.CanInspect", converter: invertBooleanConverter));
				commentsFilledImage.Margin = new Thickness(2, 0, 7, 0);
				commentsFilledImage.HeightRequest = 25;
				commentsFilledImage.WidthRequest = 23;
				commentsFilledImage.HorizontalOptions = LayoutOptions.Center;
				commentsFilledImage.VerticalOptions = LayoutOptions.CenterAndExpand;
				commentsFilledImage.Source = "Assets/ic_comments_filled.png";
				commentsFilledImage.GestureRecognizers.Add(CreateTap(parent, "BindingContext.OpenCommentsPopupCommand", "InspectionDetail.Entity"));
				commentsFilledLayout.Children.Add(commentsFilledImage);
				commentsLayout.Children.Add(commentsFilledLayout);

				commentsNotFilledLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("InspectionDetail.IsCommentsFilled", converter: invertBooleanConverter));
				commentsNotFilledLayout.HorizontalOptions = LayoutOptions.Start;
				commentsNotFilledLayout.VerticalOptions = LayoutOptions.Center;
				commentsNotFilledLayout.Padding = new Thickness(0);
				commentsNotFilledLayout.Spacing = 0;
				commentsNotFilledLayout.Margin = new Thickness(0, 0, 0, 0);
				commentsNotFilledLayout.WidthRequest = 20;

				commentNotFilledHolder.Spacing = 0;
				commentNotFilledHolder.Margin = new Thickness(2, 0, 7, 0);
				commentNotFilledHolder.Orientation = StackOrientation.Horizontal;
				commentNotFilledHolder.VerticalOptions = LayoutOptions.Center;
				commentNotFilledHolder.HorizontalOptions = LayoutOptions.Start;
				commentNotFilledHolder.SetBinding(VisualElement.IsVisibleProperty, new Binding("InspectionDetail.CanInspect", converter: invertBooleanConverter));
				commentNotFilledHolder.GestureRecognizers.Add(CreateTap(parent, "BindingContext.OpenCommentsPopupCommand", "InspectionDetail.Entity"));

				// The comment icon is an SVG loaded from an embedded resource through the cached
				// image source property.
				commentIcon.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty, (ImageSource)"resource://Inspection.Management.Resources.AppIcons.Btncomment.svg");
				commentIcon.Margin = new Thickness(0);
				commentIcon.HeightRequest = 18;
				commentIcon.WidthRequest = 18;
				commentIcon.VerticalOptions = LayoutOptions.Center;
				commentIcon.HorizontalOptions = LayoutOptions.Center;
				commentNotFilledHolder.Children.Add(commentIcon);
				commentsNotFilledLayout.Children.Add(commentNotFilledHolder);
				commentsLayout.Children.Add(commentsNotFilledLayout);
				rowLayout.Children.Add(commentsLayout);

				// Expand to child sections
				var nextLayout = new StackLayout
				{
					Padding = new Thickness(0, 0, 0, 0),
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.Start,
					Margin = new Thickness(20, 0, 0, 0)
				};

				expandCollapseNextImage.Source = CreateIconSource(IconResources.Ic_Next);
				// The next arrow appears only for rows that have child sections.
				expandCollapseNextImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsChildPresent"));
				expandCollapseNextImage.HorizontalOptions = LayoutOptions.Start;
				expandCollapseNextImage.WidthRequest = 8;
				expandCollapseNextImage.Margin = new Thickness(0, 0, 0, 0);
				nextLayout.Children.Add(expandCollapseNextImage);
				rowLayout.Children.Add(nextLayout);

				rootLayout.Children.Add(rowLayout);

				// A one-unit gray line under each row, placed inside the root layout so it moves
				// with the row.
				var separator = new BoxView
				{
					HeightRequest = 1,
					BackgroundColor = FindResource<Color>("LightGrayColor")
				};
				rootLayout.Children.Add(separator);

				cell.View = rootLayout;
				return cell;
			}

			/// <summary>
			/// Registers the element under its name in the cell's scope. It copies that name into
			/// StyleId only when StyleId is still null, so a StyleId set elsewhere is kept.
			/// </summary>
			private static void RegisterName(INameScope nameScope, string name, Element element)
			{
				nameScope.RegisterName(name, element);
				if (element.StyleId == null)
					element.StyleId = name;
			}

			/// <summary>
			/// The command is read from commandPath on the given source element. The parameter
			/// binding has no source, so it resolves against the tapped view's binding context,
			/// which is the row item.
			/// </summary>
			private static TapGestureRecognizer CreateTap(object source, string commandPath, string parameterPath)
			{
				var tap = new TapGestureRecognizer();
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: source));
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(parameterPath));
				return tap;
			}

			/// <summary>
			/// Reuses the image source converter markup extension from code by setting StrSource
			/// and calling ProvideValue with no service provider.
			/// </summary>
			private static ImageSource CreateIconSource(string icon)
			{
				var converter = new IconSourceConverter { StrSource = icon };
				return (ImageSource)((IMarkupExtension)converter).ProvideValue(null);
			}

			/// <summary>
			/// Returns the first element with this name found in the name scopes of parentValues,
			/// in array order. Entries that are not bindable or have no scope are skipped, and null
			/// means no match.
			/// </summary>
			private object FindByName(string name)
			{
				foreach (var value in parentValues)
				{
					if (value is BindableObject bindable)
					{
						var scope = NameScope.GetNameScope(bindable);
						var found = scope?.FindByName(name);
						if (found != null)
							return found;
					}
				}
				return null;
			}

			/// <summary>
			/// Looks in each parent element's resources in order and stops at the first hit, then
			/// falls back to the application resources. An OnPlatform value is converted to T for
			/// the current platform. For a value type such as Color, the key has to exist, because
			/// a null result cannot be cast to it.
			/// </summary>
			private T FindResource<T>(string key)
			{
				object resource = null;
				foreach (var value in parentValues)
				{
					if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out resource))
						break;
					// Clears whatever a failed lookup left behind, so the application fallback
					// below sees null.
					resource = null;
				}
				if (resource == null && Application.Current != null)
					Application.Current.Resources.TryGetValue(key, out resource);

				if (resource is OnPlatform<T> onPlatform)
					return onPlatform;
				return (T)resource;
			}
		}
	}
}
