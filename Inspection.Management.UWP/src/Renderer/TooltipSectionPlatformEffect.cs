/*
 * Keeps an element's native tooltip in step with the tooltip text read through
 * TooltipSectionEffect. Attaching subscribes to the static TooltipChanged event and sets the first
 * tooltip. Each change event reads the text again and either sets a new tooltip or, when the text
 * is blank, clears it. Detaching unsubscribes and clears the tooltip. Because the event is static,
 * each attached instance refreshes whenever it is raised.
 */
using System;
using Inspection.Management.Effects;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.UWP;

namespace Inspection.Management.UWP.Renderer
{
    public class TooltipSectionPlatformEffect : PlatformEffect
    {
        private ToolTip toolTipView;

        protected override void OnAttached()
        {
            // Any exception while reading the text or setting the tooltip is swallowed, and the
            // view keeps its previous tooltip.
            try
            {
                // The subscription comes before the view check, so the handler stays registered
                // even when no view exists yet.
                TooltipSectionEffect.TooltipChanged += TooltipChanged;
                string tip = TooltipSectionEffect.GetTooltip(Element);
                var view = Control ?? Container;
                if (view == null) { return; }

                // On attach, blank text leaves the view as it is; only TooltipChanged clears a
                // tooltip.
                if (!string.IsNullOrWhiteSpace(tip))
                {
                    var tooltip = new ToolTip
                    {
                        Content = tip
                    };

                    ToolTipService.SetToolTip(view, tooltip);
                }
            } catch(Exception ex) { }
        }

        /// <summary>
        /// The event has no arguments, so each instance reads its own element's text again.
        /// </summary>
        private void TooltipChanged()
        {
            try
            {
                string tip = TooltipSectionEffect.GetTooltip(Element);
                var view = Control ?? Container;
                if (view == null) { return; }

                if (!string.IsNullOrWhiteSpace(tip))
                {
                    var tooltip = new ToolTip
                    {
                        Content = tip
                    };

                    ToolTipService.SetToolTip(view, tooltip);
                }
                else
                {
                    // Blank text removes the tooltip, e.g. after the text is set to an empty
                    // string.
                    ToolTipService.SetToolTip(view, null);
                }
            } catch(Exception ex) { }

        }

        protected override void OnDetached()
        {
            // The static event would otherwise keep a reference to this effect and keep calling it
            // after detach.
            TooltipSectionEffect.TooltipChanged -= TooltipChanged;
            var view = Control ?? Container;
            if (view != null)
            {
                ToolTipService.SetToolTip(view, null);
            }
        }
    }
}
