/*
 * Effect that also defines an attached Tooltip string. Setting it through SetTooltip stores the
 * value and then invokes the static TooltipChanged action, which passes no arguments, so listeners
 * must read the value back themselves.
 */
using System;
using Xamarin.Forms;

namespace Inspection.Management.Effects
{
    public class TooltipSectionEffect : RoutingEffect
    {
        public TooltipSectionEffect() : base("com.inspection.manager.TooltipSectionEffect") { }

        public static readonly BindableProperty TooltipProperty =
               BindableProperty.CreateAttached("Tooltip", typeof(string), typeof(TooltipEffectn), default(string), propertyChanged: null);

        public static string GetTooltip(BindableObject view)
        {
            return (string)view.GetValue(TooltipProperty);
        }

        public static void SetTooltip(BindableObject view, string value)
        {
            view.SetValue(TooltipProperty, value);
            TooltipChanged?.Invoke();
        }

        /// <summary>
        /// A static field shared by every view: assigning it with = replaces earlier listeners, and
        /// it fires for a change on any view.
        /// </summary>
        public static Action TooltipChanged;
    }
}
