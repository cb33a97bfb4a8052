/*
 * Builds, in code, the cell for each row of the page's filter list: a checkbox two-way bound to
 * the row's selection, then the filter name and its pending count in parentheses. The page creates
 * a new instance for every cell and puts itself in parentValues. FindResource searches those
 * elements' resources before the application's, so a key defined on the page takes precedence over
 * the same key at application level.
 */
namespace Inspection.Management.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Telerik.XamarinForms.DataControls.ListView;
    
    
    public partial class MainSectionAndroidPage : Inspection.Management.Views.CustomPages.VContentPage {
        
        private sealed class FilterItemTemplate {
            
            /// <summary>
            /// These elements are searched in array order by FindResource; when this is null, only
            /// application resources are consulted.
            /// </summary>
            internal object[] parentValues;
            
            internal Inspection.Management.Views.MainSectionAndroidPage root;
            
            public FilterItemTemplate() {
            }
            
            internal object LoadDataTemplate() {
                ListViewTemplateCell listViewTemplateCell = new ListViewTemplateCell();
                StackLayout stackLabelName = new StackLayout();
                StackLayout mainStackFilterSelect = new StackLayout();
                CheckBox checkbox = new CheckBox();
                Label nameLabel = new Label();
                Label badgeLabel = new Label();

                // Each cell gets its own name scope, so the name checkboxIsChecked resolves only
                // within that cell and never clashes with the same name in other rows.
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(listViewTemplateCell, nameScope);
                ((INameScope)nameScope).RegisterName("checkboxIsChecked", checkbox);
                // StyleId mirrors the registered name unless something has already set it.
                if (checkbox.StyleId == null) {
                    checkbox.StyleId = "checkboxIsChecked";
                }

                stackLabelName.Orientation = StackOrientation.Horizontal;
                stackLabelName.HorizontalOptions = LayoutOptions.FillAndExpand;
                stackLabelName.Spacing = 0;
                stackLabelName.Margin = new Thickness(5);

                checkbox.Margin = new Thickness(10, 4, 0, 4);
                // TwoWay, so ticking or clearing the box writes IsFilterSelected back to the row's
                // item as well as reflecting it.
                checkbox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsFilterSelected", BindingMode.TwoWay));
                checkbox.HorizontalOptions = LayoutOptions.Start;
                stackLabelName.Children.Add(checkbox);

                mainStackFilterSelect.Orientation = StackOrientation.Horizontal;
                mainStackFilterSelect.HorizontalOptions = LayoutOptions.Start;
                mainStackFilterSelect.Spacing = 0;
                mainStackFilterSelect.Padding = new Thickness(0);
                mainStackFilterSelect.Margin = new Thickness(5, 0, 0, 0);

                nameLabel.VerticalOptions = LayoutOptions.Center;
                nameLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                nameLabel.LineBreakMode = LineBreakMode.WordWrap;
                nameLabel.SetBinding(Label.TextProperty, new Binding("FilterName"));
                nameLabel.FontSize = 12;
                nameLabel.Margin = new Thickness(3, 0, 0, 0);
                nameLabel.TextColor = Color.Black;
                mainStackFilterSelect.Children.Add(nameLabel);

                badgeLabel.VerticalOptions = LayoutOptions.Center;
                badgeLabel.FontSize = 12;
                badgeLabel.Margin = new Thickness(2, 0, 0, 0);
                // The format wraps the bound count, so a PendingRatingCount of 3 displays as (3).
                badgeLabel.SetBinding(Label.TextProperty, new Binding("PendingRatingCount", stringFormat: "({0})"));
                // The final lookup in FindResource uses the dictionary indexer, so a key missing
                // everywhere throws instead of returning null. A value that is not a Color makes
                // this cast throw.
                badgeLabel.TextColor = (Color)FindResource("MainThemeBlueColor");
                mainStackFilterSelect.Children.Add(badgeLabel);

                stackLabelName.Children.Add(mainStackFilterSelect);
                listViewTemplateCell.View = stackLabelName;
                return listViewTemplateCell;
            }

            /// <summary>
            /// Returns the first match among parentValues in order and skips entries that are not
            /// VisualElements or have no Resources. Only then does it fall back to
            /// Application.Current.Resources.
            /// </summary>
            private object FindResource(string key) {
                if (parentValues != null) {
                    foreach (object parent in parentValues) {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value)) {
                            return value;
                        }
                    }
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
