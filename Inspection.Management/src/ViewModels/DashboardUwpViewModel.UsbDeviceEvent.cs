/*
 * Routes device connection events for the dashboard: when a device is added, its UDID string goes
 * to Connect, and when it is removed, the UDID goes to Disconnect. Any other event type is
 * ignored.
 */
using Inspection.Management.ViewModels.Base;
using Acr.UserDialogs;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Models;
using Inspection.Management.Models.Entities;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Shared;
using iMobileDevice;
using iMobileDevice.iDevice;
using iMobileDevice.Lockdown;
using iMobileDevice.Notification;
using System;
using Telerik.XamarinForms.DataGrid;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.ViewModels
{
    public partial class DashboardUwpViewModel : BaseViewModel
    {

        /// <summary>
        /// The parameter list has the iDevice event callback's shape, a ref event struct plus a
        /// user data pointer.
        /// </summary>
        private void OnDeviceEvent(ref iDeviceEvent devEvent, IntPtr data)
        {
            // No default case, so event types other than Add and Remove do nothing.
            switch (devEvent.@event)
            {
                case iDeviceEventType.Add:
                    // Connect and Disconnect both get the same UDID string, which is the only link
                    // between a device's add event and its later remove event.
                    Connect(devEvent.udidString);
                    break;
                case iDeviceEventType.Remove:
                    Disconnect(devEvent.udidString);
                    break;
            }
        }

    }
}
