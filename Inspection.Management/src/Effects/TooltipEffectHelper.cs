/*
 * Provides an attached tooltip string that can be bound in XAML. Whenever its value changes, the
 * new text is passed to TooltipSectionEffect.SetTooltip, which stores it and raises
 * TooltipChanged.
 */
using Inspection.Management.Effects;
using Xamarin.Forms;

namespace Inspection.Management.Effects
{
    public class TooltipEffectHelper
    {
        /// <summary>
        /// One-way, with a null default. OnBindableTooltipChanged runs only when the value actually
        /// changes.
        /// </summary>
        public static readonly BindableProperty BindableTooltipProperty =
            BindableProperty.CreateAttached("BindableTooltip", typeof(string), typeof(TooltipEffectHelper), null, BindingMode.OneWay, null, OnBindableTooltipChanged);

        public static string GetBindableTooltip(BindableObject view) => (string)view.GetValue(BindableTooltipProperty);
        public static void SetBindableTooltip(BindableObject view, string value) => view.SetValue(BindableTooltipProperty, value);

        private static void OnBindableTooltipChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as VisualElement;
            // Targets that are not VisualElements keep the bound value, but nothing is forwarded
            // to them and no TooltipChanged is raised.
            if (view != null)
            {
                TooltipSectionEffect.SetTooltip(view, newValue as string);
            }
        }
    }
}
