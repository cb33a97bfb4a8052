/*
 * Carries a page orientation as event data, set once by the constructor and read-only afterwards.
 */
using System;
using Xamarin.Forms;

namespace Inspection.Management.Views.CustomPages
{
    public class PageOrientationEventArgs : EventArgs
    {
        public PageOrientationEventArgs(PageOrientation orientation)
        {
            this.Orientation = orientation;
        }
        public PageOrientation Orientation { get; }
    }
}
