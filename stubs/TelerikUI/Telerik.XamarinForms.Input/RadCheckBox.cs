// Stand-in for Telerik UI for Xamarin (not served): the Input flavour of RadCheckBox, with templates for the ticked and unticked box.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    /// <summary>The Primitives check box plus the templates drawn for its ticked and unticked states.</summary>
    public class RadCheckBox : Telerik.XamarinForms.Primitives.RadCheckBox
    {
        public static readonly BindableProperty TickTemplateProperty =
            BindableProperty.Create(nameof(TickTemplate), typeof(DataTemplate), typeof(RadCheckBox));

        public static readonly BindableProperty UntickTemplateProperty =
            BindableProperty.Create(nameof(UntickTemplate), typeof(DataTemplate), typeof(RadCheckBox));

        public DataTemplate TickTemplate
        {
            get => (DataTemplate)GetValue(TickTemplateProperty);
            set => SetValue(TickTemplateProperty, value);
        }

        public DataTemplate UntickTemplate
        {
            get => (DataTemplate)GetValue(UntickTemplateProperty);
            set => SetValue(UntickTemplateProperty, value);
        }
    }
}
