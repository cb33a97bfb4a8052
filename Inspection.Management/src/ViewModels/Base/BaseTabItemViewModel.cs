/*
 * Models one tab in a tabbed view: its name and icon plus three flags (mandatory, data entered,
 * completed) from which a display status is derived. Each flag setter recomputes TabStatus through
 * SetTabStatus only when SetProperty reports a real change, so callers just set flags and bind to
 * TabStatus.
 */
using Inspection.Management.Model.Enums;
using Inspection.Management.Services;
using Prism.Navigation;
using System;

namespace Inspection.Management.ViewModels.Base
{
    public class BaseTabItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Null when none of Alert, Completing or Completed applies, e.g. an optional tab with no
        /// data entered.
        /// </summary>
        TabStatus? _TabStatus;
        string _Name;
        string _IconName;
        bool _IsManadatory;
        bool _IsDataEntered;
        bool _IsCompleted;

        public TabStatus? TabStatus
        {
            get => _TabStatus;
            set => SetProperty(ref _TabStatus, value);
        }

        public string Name
        {
            get => _Name;
            set => SetProperty(ref _Name, value);
        }

        public string IconName
        {
            get => _IconName;
            set => SetProperty(ref _IconName, value);
        }

        public bool IsMandatory
        {
            get => _IsManadatory;
            set
            {
                if (SetProperty(ref _IsManadatory, value))
                    SetTabStatus();
            }
        }

        public bool IsDataEntered
        {
            get => _IsDataEntered;
            set
            {
                if (SetProperty(ref _IsDataEntered, value))
                    SetTabStatus();
            }
        }

        public bool IsCompleted
        {
            get => _IsCompleted;
            set
            {
                if (SetProperty(ref _IsCompleted, value))
                    SetTabStatus();
            }
        }


        /// <summary>
        /// Passes a null title to the base, so Title stays unset unless a derived class assigns it;
        /// the tab's label is Name instead.
        /// </summary>
        public BaseTabItemViewModel(ISecurityService securityService,
                                    INavigationService navigationService,
                                    IExceptionService exceptionService,
                                    IConnectivityService connectivityService,
                                    string tabName,
                                    string iconName,
                                    Action onInitializeCompleted = null)
            : base(securityService, navigationService, exceptionService, connectivityService, null, onInitializeCompleted)
        {
            Name = tabName;
            IconName = iconName;
        }

        void SetTabStatus()
        {
            // Checks run in order, so completion outranks everything: mandatory=true,
            // dataEntered=true, completed=false fails the first test and yields Completing, and
            // any combination with completed=true yields Completed.
            if (IsMandatory && !IsDataEntered && !IsCompleted)
                TabStatus = Model.Enums.TabStatus.Alert;
            else if (IsDataEntered && !IsCompleted)
                TabStatus = Model.Enums.TabStatus.Completing;
            else if (IsCompleted)
                TabStatus = Model.Enums.TabStatus.Completed;
            else
                TabStatus = null;
        }
    }
}
