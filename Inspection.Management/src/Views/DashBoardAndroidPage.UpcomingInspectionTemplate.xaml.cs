/*
 * Builds the card template for upcoming inspections in a Telerik list, with the inspection type
 * and start date on the left and the Activate, edit and delete actions on the right. Each action's
 * tap is bound to a command on the BindingContext of the element named Parent and passes the row
 * item as its parameter, so one view model command handles every card. Icons come from icon
 * resources on iOS and Android and from asset files on UWP.
 */
using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.ViewModels;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives.BusyIndicator;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class DashBoardAndroidPage : CustomPages.VContentPage
    {
        private DataTemplate CreateUpcomingInspectionTemplate()
        {
            // Passing the method as the factory makes every row build its own card.
            return new DataTemplate(CreateUpcomingInspectionCell);
        }

        private object CreateUpcomingInspectionCell()
        {
            // One green value is shared by the Activate text and its border, so the two always
            // match.
            var accentColor = Color.FromHex("#37A548");

            // The unboxing cast needs SubSectionFontSizen to hold a double; MaxLines 1 with
            // TailTruncation keeps long type names to one line ending in an ellipsis.
            var typeLabel = new Label
            {
                FontFamily = (string)FindStaticResource("SemiBoldFontFamily"),
                FontSize = (double)FindStaticResource("SubSectionFontSizen"),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)FindStaticResource("LabelDataStyle"),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1
            };
            Grid.SetColumnSpan(typeLabel, 2);
            typeLabel.SetBinding(Label.TextProperty, "Entity.VrpInspectionType");

            var calendarImage = new Image
            {
                Source = GetPlatformImage(IconResources.Ic_CalendarGrey, "Assets/ic_calendar_grey.png")
            };

            // Dates are 10 points on iOS and Android and 12 on other platforms.
            var dateLabel = new Label
            {
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)FindStaticResource("LabelDataStyle"),
                FontSize = Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android ? 10d : 12d
            };
            // VstFromDate is formatted with the DateFormat resource, which must therefore hold a
            // format string.
            dateLabel.SetBinding(Label.TextProperty, new Binding("Entity.VstFromDate", stringFormat: (string)FindStaticResource("DateFormat")));

            var dateRow = new StackLayout
            {
                Margin = new Thickness(0, 5, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            dateRow.Children.Add(calendarImage);
            dateRow.Children.Add(dateLabel);

            var detailsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(5, 0, 0, 0),
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical
            };
            detailsLayout.Children.Add(typeLabel);
            detailsLayout.Children.Add(dateRow);

            var activateLabel = new Label
            {
                BackgroundColor = Color.White,
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Activate",
                TextColor = accentColor,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                WidthRequest = 60
            };
            // Only the label carries the gesture recognizer, not the PancakeView around it.
            activateLabel.GestureRecognizers.Add(CreateParentCommandTap("ActivateCommand"));

            var activateContent = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            activateContent.Children.Add(activateLabel);

            // Draws the 60 by 25 button with corner radius 2 and a border of thickness 1 in the
            // shared green.
            var activateButton = new Xamarin.Forms.PancakeView.PancakeView
            {
                CornerRadius = 2,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 25,
                WidthRequest = 60,
                BackgroundColor = Color.White,
                Border = new Xamarin.Forms.PancakeView.Border
                {
                    Color = accentColor,
                    Thickness = 1
                },
                Content = activateContent
            };

            var activateHolder = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            activateHolder.Children.Add(activateButton);

            // Hidden by default; the MultiTrigger below is the only thing that makes it visible.
            var editImage = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                IsVisible = false,
                Margin = new Thickness(5, 0, 0, 0),
                Source = GetPlatformImage(IconResources.Ic_Edit, "Assets/ic_edit.png")
            };

            // The edit icon shows only while all three conditions hold: IsDataSynced, after
            // InvertBooleanConverterKey, matches "True", and IsExporteddata and
            // IsUsbdatatransferuwptoios both match "False"; as soon as any one stops holding,
            // IsVisible goes back to false.
            var editVisibleTrigger = new MultiTrigger(typeof(Image));
            editVisibleTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("Entity.IsDataSynced", converter: (IValueConverter)FindStaticResource("InvertBooleanConverterKey")),
                Value = "True"
            });
            editVisibleTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("Entity.IsExporteddata"),
                Value = "False"
            });
            editVisibleTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("Entity.IsUsbdatatransferuwptoios"),
                Value = "False"
            });
            editVisibleTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            editImage.Triggers.Add(editVisibleTrigger);
            editImage.GestureRecognizers.Add(CreateParentCommandTap("UpcomingEditInspectionCommand"));

            // Unlike the edit icon, the delete icon is always visible.
            var deleteImage = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(5, 0, 7, 0),
                IsVisible = true,
                Source = GetPlatformImage(IconResources.Ic_Delete, "Assets/ic_delete.png")
            };
            deleteImage.GestureRecognizers.Add(CreateParentCommandTap("DeleteInspectionCommand"));

            var actionsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 5, 5, 5)
            };
            actionsLayout.Children.Add(activateHolder);
            actionsLayout.Children.Add(editImage);
            actionsLayout.Children.Add(deleteImage);

            var rowLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            rowLayout.Children.Add(detailsLayout);
            rowLayout.Children.Add(actionsLayout);

            // The frame gives the card rounded corners, a shadow and a light grey border; the
            // bottom margin of 8 spaces consecutive cards apart.
            var cardFrame = new VFrame
            {
                Margin = new Thickness(0, 0, 0, 8),
                Padding = new Thickness(15, 8, 0, 8),
                BackgroundColor = Color.FromHex("#FDFDFD"),
                BorderColor = (Color)FindStaticResource("LightGrayColor"),
                CornerRadius = 5f,
                HasShadow = true,
                HeightRequest = 40,
                Content = rowLayout
            };

            var outerLayout = new StackLayout
            {
                Padding = new Thickness(0),
                BackgroundColor = (Color)FindStaticResource("WhiteColor"),
                Spacing = 2
            };
            outerLayout.Children.Add(cardFrame);

            // ListViewTemplateCell is the Telerik list's cell type, so this template is meant for
            // a RadListView rather than a Xamarin.Forms ListView.
            return new ListViewTemplateCell
            {
                View = outerLayout
            };
        }

        /// <summary>
        /// Looks up the element named Parent each time a cell is built and binds to the named
        /// command on its BindingContext; the parameter "." is the row's own item, so every card
        /// passes its inspection to the shared command.
        /// </summary>
        private TapGestureRecognizer CreateParentCommandTap(string commandName)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext." + commandName, source: this.FindByName<object>("Parent")));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            return tap;
        }

        /// <summary>
        /// On iOS and Android, mobileIcon converts implicitly from its string to an ImageSource;
        /// UWP loads windowsFile from disk, and other platforms get null, which leaves the image
        /// empty.
        /// </summary>
        private static ImageSource GetPlatformImage(string mobileIcon, string windowsFile)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                case Device.Android:
                    return mobileIcon;
                case Device.UWP:
                    return ImageSource.FromFile(windowsFile);
                default:
                    return null;
            }
        }
    }
}
