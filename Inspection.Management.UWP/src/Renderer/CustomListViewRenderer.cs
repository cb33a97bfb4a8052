/*
 * Makes Xamarin.Forms list views on UWP non-selectable: after the base renderer builds the native
 * ListView, selection and item-click events are switched off.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Platform.UWP;
using Inspection.Management.UWP.Renderer;

using Windows.UI.Xaml.Controls;

namespace Inspection.Management.UWP.Renderer
{
    public class CustomListViewRenderer : ListViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);
            // Runs only once the native control exists.
            if (base.List != null)
            {
                base.List.SelectionMode = ListViewSelectionMode.None;
                this.List.IsItemClickEnabled = false;
            }
        }
    }
}
