/*
 * Builds the group header for the question grid. Each header shows the section name, a risk rating
 * total, and Findings and Photos/Docs entries, bound under Group.Key of the header's context. Each
 * entry shows either an add icon or a count. Tapping the header runs CheckAndCollapseCurrentGroup.
 * Tapping the name or an entry runs a command on the BindingContext of the element named "Parent".
 * CreateCountLayout, CreateNavigateTap and CreateVisibilityTrigger are shared helpers, and
 * LookupResource resolves fonts and colours.
 */
using System;
using System.Windows.Input;
using Inspection.Management.Common;
using Prism.Navigation;
using Telerik.XamarinForms.DataGrid;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionQuestionGridviewPage : CustomPages.VContentPage
    {
        #region Constructor
        #endregion

        #region Group Header Template
        /// <summary>
        /// Returns a new header view per call, and every data path inside it starts at Group.Key.
        /// </summary>
        private View CreateGroupHeaderView()
        {
            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(5, 7, 0, 10),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The handler is attached as an event, not a command, so the page method runs for
            // every tap on the header layout.
            var collapseTap = new TapGestureRecognizer();
            collapseTap.Tapped += CheckAndCollapseCurrentGroup;
            headerLayout.GestureRecognizers.Add(collapseTap);

            var sectionNameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = (Color)LookupResource("MainThemeBlueColor"),
                FontSize = 14
            };
            sectionNameLabel.SetBinding(Label.TextProperty, "Group.Key.SectionName");
            // Tapping the section name runs NavigateInspectionPageCommand with the section name as
            // parameter; this tap sits on the label inside the header that carries the collapse
            // tap.
            sectionNameLabel.GestureRecognizers.Add(CreateNavigateTap("BindingContext.NavigateInspectionPageCommand", "Group.Key.SectionName"));
            headerLayout.Children.Add(sectionNameLabel);

            var detailsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 5, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };

            // The count span uses the semibold font while the "Risk Rating  " prefix uses the
            // regular font.
            var riskRatingCountSpan = new Span
            {
                FontFamily = (string)LookupResource("SemiBoldFontFamily"),
                FontSize = 13
            };
            riskRatingCountSpan.SetBinding(Span.TextProperty, "Group.Key.TotalRiskratingCount");
            var riskRatingText = new FormattedString();
            riskRatingText.Spans.Add(new Span
            {
                Text = "Risk Rating  ",
                FontFamily = (string)LookupResource("RegularFontFamily"),
                FontSize = 13
            });
            riskRatingText.Spans.Add(riskRatingCountSpan);
            var riskRatingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontFamily = (string)LookupResource("SemiBoldFontFamily"),
                TextColor = Color.Black,
                Padding = new Thickness(0, 0, 5, 0),
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center,
                FormattedText = riskRatingText
            };
            detailsLayout.Children.Add(riskRatingLabel);

            // Each caption starts 35 units to the right of the block before it.
            detailsLayout.Children.Add(new Label
            {
                Text = "Findings",
                FontFamily = (string)LookupResource("RegularFontFamily"),
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(35, 0, 0, 0)
            });
            // For Findings, both the add icon and the count tap into NavigateFindingsCommand.
            detailsLayout.Children.Add(CreateCountLayout(
                "Group.Key.IsAddFindingsVisible",
                "BindingContext.NavigateFindingsCommand",
                IconResources.Ic_Finding_Mobile,
                "Group.Key.TotalFindingsCount",
                false));

            detailsLayout.Children.Add(new Label
            {
                Text = "Photos/Docs",
                FontFamily = (string)LookupResource("RegularFontFamily"),
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(35, 0, 0, 0)
            });
            // Photos/Docs uses the same structure with the attachment flags and command; passing
            // true centres its count and truncates it.
            detailsLayout.Children.Add(CreateCountLayout(
                "Group.Key.IsAddAttchmentsVisible",
                "BindingContext.NavigateAttachmentsCommand",
                IconResources.Ic_AddNote,
                "Group.Key.TotalAttchmentsCount",
                true));

            headerLayout.Children.Add(detailsLayout);
            return headerLayout;
        }

        /// <summary>
        /// Places two alternatives side by side and runs the same command with
        /// Group.Key.ParentVisId from either one. When the add-visible flag is "True", the add icon
        /// shows and the count is hidden. When the flag is "False", the icon is hidden and the
        /// count shows.
        /// </summary>
        private StackLayout CreateCountLayout(string addVisiblePath, string commandPath, string iconSource, string countPath, bool isAttachmentCount)
        {
            var countLayout = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal
            };

            var addLayout = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The add icon's visibility is also bound to Group.Key.IsEditable, and the two
            // triggers below set it when the flag matches "False" or "True".
            addLayout.SetBinding(VisualElement.IsVisibleProperty, "Group.Key.IsEditable");
            addLayout.Triggers.Add(CreateVisibilityTrigger(addVisiblePath, "False", false));
            addLayout.Triggers.Add(CreateVisibilityTrigger(addVisiblePath, "True", true));
            addLayout.GestureRecognizers.Add(CreateNavigateTap(commandPath, "Group.Key.ParentVisId"));
            var iconConverter = new Converters.ImageSourceConverter { StrSource = iconSource };
            addLayout.Children.Add(new Image
            {
                Source = (ImageSource)((IMarkupExtension)iconConverter).ProvideValue(null),
                Margin = new Thickness(8, 3, 0, 0),
                HeightRequest = 16,
                WidthRequest = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            });
            countLayout.Children.Add(addLayout);

            var totalLayout = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The count has a single trigger, so for any flag value other than "True" it keeps its
            // default visibility.
            totalLayout.Triggers.Add(CreateVisibilityTrigger(addVisiblePath, "True", false));
            totalLayout.GestureRecognizers.Add(CreateNavigateTap(commandPath, "Group.Key.ParentVisId"));
            var totalLabel = new Label
            {
                FontFamily = (string)LookupResource("SemiBoldFontFamily"),
                TextColor = (Color)LookupResource("MainThemeBlueColor"),
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(8, 0, 0, 0)
            };
            totalLabel.SetBinding(Label.TextProperty, countPath);
            // Only the attachments count is centred and cut with an ellipsis when too long.
            if (isAttachmentCount)
            {
                totalLabel.HorizontalOptions = LayoutOptions.Center;
                totalLabel.VerticalTextAlignment = TextAlignment.Center;
                totalLabel.HorizontalTextAlignment = TextAlignment.Center;
                totalLabel.LineBreakMode = LineBreakMode.TailTruncation;
            }
            totalLayout.Children.Add(totalLabel);
            countLayout.Children.Add(totalLayout);

            return countLayout;
        }

        /// <summary>
        /// The command source is the element named "Parent", found when the tap is built. The
        /// parameter path binds against the header's own context.
        /// </summary>
        private TapGestureRecognizer CreateNavigateTap(string commandPath, string parameterPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: FindByName("Parent")));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, parameterPath);
            return tap;
        }

        /// <summary>
        /// Returns a new trigger that sets IsVisible to isVisible while bindingPath matches value.
        /// </summary>
        private static DataTrigger CreateVisibilityTrigger(string bindingPath, string value, bool isVisible)
        {
            var trigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding(bindingPath),
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = isVisible });
            return trigger;
        }

        /// <summary>
        /// Looks in page resources first, then reads the application dictionary by indexer, which
        /// throws when the key is absent. Callers cast the result, so MainThemeBlueColor must be a
        /// Color and the font keys must be strings.
        /// </summary>
        private object LookupResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
        #endregion
    }
}
