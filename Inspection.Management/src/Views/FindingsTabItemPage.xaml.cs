/*
 * Builds in code the card that each row of the findings list shows, and installs it as the list's
 * item template. The list calls LoadDataTemplate once for each cell it creates. Each card's labels
 * bind to the row item's Entity. Its tap targets bind their commands to the BindingContext of the
 * element named "Parent" and pass the row item as the parameter. Styles, colours and formats come
 * from GetResource, which looks in this view's resources first and then in the application's.
 */
using System;
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Converters;
using Inspection.Management.Effects;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageSourceConverter = Inspection.Management.Converters.ImageSourceConverter;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindingsTabItemPage : ContentView
    {
        public FindingsTabItemPage()
        {
            // This must run first: it creates InspectionFindingsList and the named "Parent"
            // element that LoadDataTemplate later looks up.
            InitializeComponent();
            // The XAML's InspectionFindingsItemTemplate is empty; the finding card is built here.
            InspectionFindingsList.ItemTemplate = new DataTemplate(LoadDataTemplate);
        }

        private ListViewTemplateCell LoadDataTemplate()
        {
            // This lookup runs each time a cell is built. Command bindings use this element as
            // their source, so they reach the page's view model rather than the row item, which is
            // each cell's own BindingContext.
            var parent = FindByName("Parent");

            var cardTap = new TapGestureRecognizer();
            cardTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditFindingsCommand", source: parent));
            // Binding to "." passes the cell's row item, so the edit command receives the tapped
            // finding.
            cardTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var refNumberRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            refNumberRow.Children.Add(CreateNameLabel("Insp. Ref No"));
            refNumberRow.Children.Add(CreateDataLabel(new Binding("Entity.RefNumber"), LayoutOptions.Start));

            var typeRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            typeRow.Children.Add(CreateNameLabel("Type"));
            typeRow.Children.Add(CreateDataLabel(new Binding("Entity.TypeDetails.Name"), LayoutOptions.StartAndExpand));

            var dueDateRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            dueDateRow.Children.Add(CreateNameLabel("Due Date"));
            // The DateFormat resource is cast to string, so it must be a string resource such as a
            // composite format.
            dueDateRow.Children.Add(CreateDataLabel(new Binding("Entity.DueDate", stringFormat: (string)GetResource("DateFormat")), LayoutOptions.Start));

            var details = new StackLayout();
            details.Children.Add(refNumberRow);
            details.Children.Add(typeRow);
            details.Children.Add(dueDateRow);

            var downloadIcon = CreateActionIcon(IconResources.IC_Download_Blue, "BindingContext.DownloadFindingImgCommand", parent);
            downloadIcon.Effects.Add(new TooltipEffectn { Tooltip = "Download findings attachments" });

            var infoIcon = CreateActionIcon(IconResources.Ic_Info, "BindingContext.FindingsInfoCommand", parent);

            var deleteIcon = CreateActionIcon(IconResources.Ic_Delete, "BindingContext.DeleteFindingsCommand", parent);
            // IsSynced is read from the parent's BindingContext, not from the row item. Through
            // the inverting converter, delete and edit are hidden on every card at once when it is
            // true and shown when it is false.
            deleteIcon.SetBinding(VisualElement.IsVisibleProperty, CreateNotSyncedBinding(parent));

            var editIcon = CreateActionIcon(IconResources.Ic_Edit, "BindingContext.EditFindingsCommand", parent);
            editIcon.SetBinding(VisualElement.IsVisibleProperty, CreateNotSyncedBinding(parent));

            var actions = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                Margin = new Thickness(0, 0, 10, 0)
            };
            // Column 1 is Auto width (see the grid below), so the icons take their natural width
            // and the details fill the remaining star column 0.
            Grid.SetColumn(actions, 1);
            actions.Children.Add(downloadIcon);
            actions.Children.Add(infoIcon);
            actions.Children.Add(deleteIcon);
            actions.Children.Add(editIcon);

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Children.Add(details);
            grid.Children.Add(actions);

            // The fixed HeightRequest of 75 is sized to fit the three single-line detail rows.
            var frame = new VFrame
            {
                BorderColor = (Color)GetResource("LightGrayColor"),
                BackgroundColor = Color.FromHex("#FDFDFD"),
                CornerRadius = 5,
                HasShadow = true,
                HeightRequest = 75,
                Margin = new Thickness(0, 0, 0, 8),
                Padding = new Thickness(15, 15, 0, 8),
                Content = grid
            };

            var root = new StackLayout { BackgroundColor = (Color)GetResource("WhiteColor") };
            // The whole card is a tap target for editing, while each icon carries its own
            // recognizer for its own command.
            root.GestureRecognizers.Add(cardTap);
            root.Children.Add(frame);

            return new ListViewTemplateCell { View = root };
        }

        private Label CreateNameLabel(string text)
        {
            return new Label
            {
                Text = text,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)GetResource("LabelNameStyle")
            };
        }

        private Label CreateDataLabel(Binding textBinding, LayoutOptions horizontalOptions)
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = horizontalOptions,
                Style = (Style)GetResource("LabelDataStyle")
            };
            label.SetBinding(Label.TextProperty, textBinding);
            return label;
        }

        private Image CreateActionIcon(string icon, string commandPath, object parent)
        {
            // The markup extension is called directly with no service provider to turn the icon
            // resource string into an ImageSource.
            var image = new Image
            {
                Source = (ImageSource)((IMarkupExtension)new ImageSourceConverter { StrSource = icon }).ProvideValue(null),
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(15, 0, 0, 0)
            };

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: parent));
            // As with the card tap, the row item becomes the command parameter, so each command
            // knows which finding was acted on.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            image.GestureRecognizers.Add(tap);

            return image;
        }

        private Binding CreateNotSyncedBinding(object parent)
        {
            // The converter is looked up by key through GetResource, so that resource must exist
            // as an IValueConverter.
            return new Binding("BindingContext.IsSynced",
                converter: (IValueConverter)GetResource("InvertBooleanConverterKey"),
                source: parent);
        }

        private object GetResource(string key)
        {
            // A local hit wins, so a key defined in this view's resources overrides the
            // application-wide value.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // The ResourceDictionary indexer throws KeyNotFoundException when the key is absent
            // here too, so every key used above must exist in one of the two dictionaries.
            return Application.Current.Resources[key];
        }
    }
}
