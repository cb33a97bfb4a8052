/*
 * Builds in code the visual tree for one ongoing inspection row: a shadowed card with the
 * inspection type and formatted start date on the left, and Activate, edit and delete actions on
 * the right. The host page passes itself in parentValues before it calls LoadDataTemplate. Styles,
 * colours and the converter are then read from those elements' resources or the application's.
 * Action commands come from the BindingContext of an element named "Parent" in their name scope,
 * and each tap sends the row's own binding context as the command parameter.
 */
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace Inspection.Management.Views
{
    public partial class DashBoardPage : Inspection.Management.Views.CustomPages.VContentPage
    {
        private sealed partial class OngoingInspectionRowTemplate
        {
            /// <summary>
            /// The elements that FindResource and FindReference search, in order. It must be set
            /// before LoadDataTemplate, because both methods loop over it and a null array would
            /// throw.
            /// </summary>
            internal object[] parentValues;
            internal object LoadDataTemplate()
            {
                // The constructors cast this cell to ViewCell and its View to StackLayout, so root
                // must stay a StackLayout for the shared button block to be appended below the
                // card.
                var cell = new ListViewTemplateCell();

                var root = new StackLayout
                {
                    Padding = new Thickness(0),
                    BackgroundColor = (Color)FindResource("WhiteColor"),
                    Spacing = 2
                };

                // A HeightRequest of 40 with 8 units of padding top and bottom leaves about 24
                // units for the row inside the card, and the type line and date line share that
                // space.
                var frame = new VFrame
                {
                    Margin = new Thickness(0, 0, 0, 8),
                    Padding = new Thickness(15, 8, 0, 8),
                    BackgroundColor = new Color(0.9921568632125854, 0.9921568632125854, 0.9921568632125854, 1),
                    BorderColor = (Color)FindResource("LightGrayColor"),
                    CornerRadius = 5,
                    HasShadow = true,
                    HeightRequest = 40
                };

                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                var details = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(5, 0, 0, 0),
                    BackgroundColor = Color.White,
                    Orientation = StackOrientation.Vertical
                };

                var typeLabel = new Label();
                Grid.SetColumnSpan(typeLabel, 2);
                typeLabel.FontFamily = (string)FindResource("SemiBoldFontFamily");
                typeLabel.FontSize = (double)FindResource("SubSectionFontSizen");
                typeLabel.HorizontalOptions = LayoutOptions.Start;
                typeLabel.HorizontalTextAlignment = TextAlignment.Start;
                typeLabel.Style = (Style)FindResource("LabelDataStyle");
                // Binds to Entity.VrpInspectionType, so each row's binding context must expose an
                // Entity. TailTruncation with MaxLines 1 keeps a long type on a single truncated
                // line.
                typeLabel.SetBinding(Label.TextProperty, new Binding("Entity.VrpInspectionType"));
                typeLabel.LineBreakMode = LineBreakMode.TailTruncation;
                typeLabel.MaxLines = 1;
                details.Children.Add(typeLabel);

                var dateRow = new StackLayout
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };

                // OnPlatform picks the source by runtime platform. iOS and Android use the
                // IconResources value, and WinPhone uses a path under Assets.
                var calendarSource = new OnPlatform<ImageSource>
                {
                    iOS = IconResources.Ic_CalendarGrey,
                    Android = IconResources.Ic_CalendarGrey,
                    WinPhone = "Assets/ic_calendar_grey.png"
                };
                var calendarImage = new Image
                {
                    Source = calendarSource
                };
                dateRow.Children.Add(calendarImage);

                var dateLabel = new Label
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("LabelDataStyle")
                };
                // Formats Entity.VstFromDate with the format string stored under the DateFormat
                // resource key.
                dateLabel.SetBinding(Label.TextProperty, new Binding("Entity.VstFromDate", stringFormat: (string)FindResource("DateFormat")));
                // Resolves to 10 on iOS and Android and to 12 on other platforms, through
                // OnPlatform's implicit conversion to double when it is assigned below.
                var dateFontSize = new OnPlatform<double>
                {
                    iOS = 10,
                    Android = 10,
                    Default = 12,
                    WinPhone = 12
                };
                dateLabel.FontSize = dateFontSize;
                dateRow.Children.Add(dateLabel);

                details.Children.Add(dateRow);
                row.Children.Add(details);

                // The right-aligned action panel holds, from left to right, the Activate button,
                // the edit icon and the delete icon.
                var actions = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    BackgroundColor = Color.White,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 5, 5, 5)
                };

                var activateHost = new StackLayout
                {
                    VerticalOptions = LayoutOptions.EndAndExpand
                };

                // A rounded box 60 wide and 25 tall with a 1-unit coloured border. The tap gesture
                // is attached to the 60-wide label inside it, not to the box.
                var activateButton = new Xamarin.Forms.PancakeView.PancakeView
                {
                    CornerRadius = new CornerRadius(2),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    HeightRequest = 25,
                    WidthRequest = 60,
                    BackgroundColor = Color.White,
                    Border = new Xamarin.Forms.PancakeView.Border
                    {
                        Color = new Color(0.21568627655506134, 0.6470588445663452, 0.2823529541492462, 1),
                        Thickness = 1
                    }
                };

                var activateContent = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };

                var activateLabel = new Label
                {
                    BackgroundColor = Color.White,
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "Activate",
                    TextColor = new Color(0.21568627655506134, 0.6470588445663452, 0.2823529541492462, 1),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    WidthRequest = 60
                };
                var activateTap = new TapGestureRecognizer();
                // The command is read from the BindingContext of the element named "Parent" in the
                // page's name scope, which lets a row reach the page-level command. The "."
                // binding passes the row's own binding context as the parameter.
                activateTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ActivateCommand", source: FindReference("Parent")));
                activateTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                activateLabel.GestureRecognizers.Add(activateTap);
                activateContent.Children.Add(activateLabel);

                activateButton.Content = activateContent;
                activateHost.Children.Add(activateButton);
                actions.Children.Add(activateHost);

                var editSource = new OnPlatform<ImageSource>
                {
                    iOS = IconResources.Ic_Edit,
                    Android = IconResources.Ic_Edit,
                    WinPhone = "Assets/ic_edit.png"
                };
                // Starts hidden, and only the trigger below can make it visible.
                var editImage = new Image
                {
                    HeightRequest = 20,
                    WidthRequest = 20,
                    IsVisible = false,
                    Margin = new Thickness(5, 0, 0, 0),
                    Source = editSource
                };

                // All three conditions must hold at the same time. The inverted IsDataSynced must
                // equal true, which means IsDataSynced is false, and IsExporteddata and
                // IsUsbdatatransferuwptoios must both be false. For example, a synced row keeps
                // the icon hidden even when it has not been exported. The converter is read from
                // the InvertBooleanConverterKey resource.
                var editTrigger = new MultiTrigger(typeof(Image));
                editTrigger.Conditions.Add(new BindingCondition
                {
                    Binding = new Binding("Entity.IsDataSynced", converter: (IValueConverter)FindResource("InvertBooleanConverterKey")),
                    Value = "True"
                });
                editTrigger.Conditions.Add(new BindingCondition
                {
                    Binding = new Binding("Entity.IsExporteddata"),
                    Value = "False"
                });
                editTrigger.Conditions.Add(new BindingCondition
                {
                    Binding = new Binding("Entity.IsUsbdatatransferuwptoios"),
                    Value = "False"
                });
                editTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.IsVisibleProperty,
                    Value = true
                });
                editImage.Triggers.Add(editTrigger);

                var editTap = new TapGestureRecognizer();
                // Uses the same lookup as Activate, but binds UpcomingEditInspectionCommand and
                // passes the row's context as the parameter.
                editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.UpcomingEditInspectionCommand", source: FindReference("Parent")));
                editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                editImage.GestureRecognizers.Add(editTap);
                actions.Children.Add(editImage);

                var deleteSource = new OnPlatform<ImageSource>
                {
                    iOS = IconResources.Ic_Delete,
                    Android = IconResources.Ic_Delete,
                    WinPhone = "Assets/ic_delete.png"
                };
                // Unlike the edit icon, the delete icon has no trigger and shows on every row.
                var deleteImage = new Image
                {
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Margin = new Thickness(5, 0, 7, 0),
                    IsVisible = true,
                    Source = deleteSource
                };
                var deleteTap = new TapGestureRecognizer();
                // Binds DeleteInspectionCommand from the "Parent" element's BindingContext and
                // passes the row's own context as the parameter.
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteInspectionCommand", source: FindReference("Parent")));
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteImage.GestureRecognizers.Add(deleteTap);
                actions.Children.Add(deleteImage);

                row.Children.Add(actions);
                frame.Content = row;
                root.Children.Add(frame);
                cell.View = root;
                return cell;
            }

            /// <summary>
            /// Checks each element's own Resources in array order, so an earlier element wins when
            /// keys are duplicated, and only then the application dictionary. It returns null when
            /// no dictionary has the key, so unboxing casts at the call sites, such as (double),
            /// need the key to exist.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var value in parentValues)
                {
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appResource))
                    return appResource;
                return null;
            }

            /// <summary>
            /// Searches the name scope of each bindable element for the given name and returns the
            /// first match. An element with no name scope is skipped through the null-conditional
            /// call, and the method returns null when nothing matches.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var value in parentValues)
                {
                    if (value is BindableObject bindable)
                    {
                        var found = Xamarin.Forms.Internals.NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }
        }
    }
}
