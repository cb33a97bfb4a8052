/*
 * Extends the Telerik tab header item with bindable properties for a name, two icon names, a
 * count, an optional status, a title and two colors. Each CLR property only forwards to GetValue
 * or SetValue on its static BindableProperty, so bindings, styles and direct assignment all read
 * and write the same stored value and raise the same change notifications.
 */
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Inspection.Management.Model.Enums;

namespace Inspection.Management.Controls
{
    /// <summary>
    /// Tab header with a name, selected and unselected icon names, a count badge and an optional
    /// status, all bindable so the tab view can bind them.
    /// </summary>
    public class VTabViewHeaderItem : TabViewHeaderItem
    {
        /// <summary>
        /// HeaderName, HeaderIcon, UnSelectedHeaderIconName and Title are created with no default
        /// value, so their getters return null until something sets them.
        /// </summary>
        public static readonly BindableProperty HeaderNameProperty =
            BindableProperty.Create(nameof(HeaderName), typeof(string), typeof(VTabViewHeaderItem));

        public static readonly BindableProperty UnSelectedHeaderIconNameProperty =
            BindableProperty.Create("UnSelectedIconName", typeof(string), typeof(VTabViewHeaderItem));

        public static readonly BindableProperty HeaderIconProperty =
            BindableProperty.Create(nameof(HeaderIcon), typeof(string), typeof(VTabViewHeaderItem));

        /// <summary>
        /// Defaults to 0 when never set, so the getter's cast to int never meets null.
        /// </summary>
        public static readonly BindableProperty CountProperty =
            BindableProperty.Create(nameof(Count), typeof(int), typeof(VTabViewHeaderItem),0);

        /// <summary>
        /// Nullable with no default, so TabStatus stays null until set, leaving the tab without a
        /// status.
        /// </summary>
        public static readonly BindableProperty TabStatusProperty =
            BindableProperty.Create(nameof(TabStatus), typeof(TabStatus?), typeof(VTabViewHeaderItem));
        public string HeaderName
        {
            // Casting to string passes a null stored value through unchanged, so reading an unset
            // name never throws.
            get => (string) GetValue(HeaderNameProperty);
            set => SetValue(HeaderNameProperty, value);
        }

        public string UnSelectedHeaderIconName
        {
            get => (string)GetValue(UnSelectedHeaderIconNameProperty);
            set => SetValue(UnSelectedHeaderIconNameProperty, value);
        }

        public string HeaderIcon
        {
            get => (string)GetValue(HeaderIconProperty);
            set => SetValue(HeaderIconProperty, value);
        }

        public int Count
        {
            get => (int)GetValue(CountProperty);
            // Going through SetValue raises property-changed for CountProperty, which lets a view
            // bound to Count refresh when the number changes.
            set => SetValue(CountProperty, value);
        }
        public TabStatus? TabStatus
        {
            // The cast works for both a boxed TabStatus and the null default, so reading an unset
            // status yields null rather than throwing.
            get => (TabStatus?)GetValue(TabStatusProperty);
            set => SetValue(TabStatusProperty, value);
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(VTabViewHeaderItem));

        /// <summary>
        /// Both colors default to Color.Default, which in Xamarin.Forms means no explicit color, so
        /// until one is set the platform's usual color applies.
        /// </summary>
        public static readonly BindableProperty UnSelectedTextColorProperty =
            BindableProperty.Create(nameof(UnSelectedTextColor), typeof(Color), typeof(VTabViewHeaderItem), Color.Default);

        public static readonly BindableProperty BackGroundColorProperty =
            BindableProperty.Create(nameof(BackGroundColor), typeof(Color), typeof(VTabViewHeaderItem), Color.Default);

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public Color UnSelectedTextColor
        {
            get => (Color)GetValue(UnSelectedTextColorProperty);
            set => SetValue(UnSelectedTextColorProperty, value);
        }

        public Color BackGroundColor
        {
            get => (Color)GetValue(BackGroundColorProperty);
            set => SetValue(BackGroundColorProperty, value);
        }
    }
}
