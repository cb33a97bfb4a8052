/*
 * Shows the locally stored vessel visits whose report status is Plan, keeps a count of them, and
 * lets the user open, add or delete a planned inspection. The base list view model calls
 * LoadItemsAsync to fill the list, and ItemSelected and the two commands lead to the add/edit page
 * or to deletion. After a save on the add/edit page, that page's view model sends the refresh
 * token and the list is rebuilt. After a deletion, this view model reloads itself and sends a
 * details-refresh message.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    public class PlannedInspectionListViewModel : BaseListViewModel<VesVisitWrapper>
        {
            private ILocalInspectionService _LocalInspectionService;
            private IPageDialogService _pageDialogService;

            /// <summary>
            /// Backing field for PlannedInspectionCount. It is set at the end of each
            /// LoadItemsAsync run.
            /// </summary>
            private int _PlannedInspectionCount;

            public int PlannedInspectionCount
            {
                get { return _PlannedInspectionCount; }
                set { SetProperty(ref _PlannedInspectionCount, value); }
            }


            #region Commands
            private DelegateCommand _AddPlanInspectionCommand;
            public DelegateCommand AddPlanInspectionCommand
            {
                // Built on first access. Its can-execute delegate always returns true, so the add
                // button is never disabled by this command.
                get { return _AddPlanInspectionCommand ?? (_AddPlanInspectionCommand = new DelegateCommand(NavigateToAddPlanInspPage, CanExecuteAddPlanInspCommand)); }
            }
            
            private DelegateCommand<object> _deleteReportCommand;

            public DelegateCommand<object> DeleteReportCommand
            {
                get
                {
                    // ObservesProperty makes the command raise CanExecuteChanged whenever IsBusy
                    // changes.
                    return _deleteReportCommand ?? (_deleteReportCommand =
                     new DelegateCommand<object>(ConfirmDeleteReport).
                     ObservesProperty(() => IsBusy));
                }
            }
            #endregion

            #region Constructor
            public PlannedInspectionListViewModel(ISecurityService securityService,
                                                     IPageDialogService pageDialogService,
                                                     INavigationService navigationService,
                                                     IExceptionService exceptionService,
                                                     IConnectivityService connectivityService,

                                                     ILocalInspectionService localInspectionService)
                                                     : base(securityService, navigationService, exceptionService, connectivityService, false, -1)
            {
                Title = "Planned Inspection";

                _LocalInspectionService = localInspectionService;
                _pageDialogService = pageDialogService;

                // Initialize returns a Task that is not awaited here, so the constructor returns
                // before the base initialization finishes.
                Initialize();

                // Unsubscribing first leaves this instance with at most one handler for the
                // refresh token, so one message triggers one reload.
                MessagingCenter.Unsubscribe<AddEditPlanInspectionViewModel, bool>(this, MessagingTokens.RefreshPlannedListToken);
                MessagingCenter.Subscribe<AddEditPlanInspectionViewModel, bool>(this, MessagingTokens.RefreshPlannedListToken, (sender, arg) => RefreshData(arg));

            }
            #endregion

            private void RefreshData(bool arg)
            {
                // The bool sent with the message is ignored. Every refresh message rebuilds the
                // list through the base class.
                InitializeListSource();
            }

            public async override Task Initialize()
            {
                await base.Initialize();
            }

            #region Override Methods
            protected async override void ItemSelected(VesVisitWrapper item)
            {
                base.ItemSelected(item);
                if (item != null)
                {
                    NavigationParameters parameters = new NavigationParameters();
                    // Passes the visit's VstID so the add/edit page can tell which visit to open.
                    parameters.Add(NavigationParams.VstId, item.Entity.VstID);
                    await NavigateAsync(PageLibrary.AddEditPlanInspectionPage, parameters);
                }
        }

        protected async override Task<List<VesVisitWrapper>> LoadItemsAsync()
        {
            List<VesVisitWrapper> ReportWrapper = new List<VesVisitWrapper>();
            List<VesVisit> vesVisit = new List<VesVisit>();
           
                // vesVisit is replaced only inside the success callback. If that callback never
                // runs, the method goes on with the empty list created above.
                await this.InvokeWebCallAsync(() => _LocalInspectionService.GetAllVesVisitReport(), response =>
                {
                    vesVisit = response;
                }, null, true, true, false, true);

            // Keeps only visits whose ReportStatus equals the key for ReportStatus.Plan. For
            // example, 5 stored visits of which 2 are planned give 2 wrappers and a count of 2.
            if (vesVisit.Any(x => x.ReportStatus == EnumHelper.GetKeyValue(ReportStatus.Plan)))
            {
                foreach (var visit in vesVisit.Where(x => x.ReportStatus == EnumHelper.GetKeyValue(ReportStatus.Plan)))
                {
                    ReportWrapper.Add(new VesVisitWrapper(visit));
                }
            }
           

            // Clears the busy flag and publishes the count before the list is handed back to the
            // base class.
            IsBusy = false;
            PlannedInspectionCount = ReportWrapper != null ? ReportWrapper.Count() : 0;

            return ReportWrapper;
        }

            #endregion

            #region Command Handler

            private void NavigateToAddPlanInspPage()
            {
                // Unlike ItemSelected, sends no VstId parameter, and the returned task is not
                // awaited.
                NavigateAsync(PageLibrary.AddEditPlanInspectionPage);
            }

            private bool CanExecuteAddPlanInspCommand()
            {
                return true;
            }

            private async void ConfirmDeleteReport(object selectedReport)
            {
                IsBusy = true;
                try
                {
                    // Any argument that is null or not a VesVisitWrapper skips the dialog and the
                    // deletion, and only the busy flag is reset.
                    if (selectedReport != null && selectedReport is VesVisitWrapper)
                    {
                        VesVisitWrapper vesVisitwrapper = selectedReport as VesVisitWrapper;
                        if (await _pageDialogService.DisplayAlertAsync("Confirm",
                                                "Saved data would be lost. Are you sure you want to delete this inspection?",
                                                "Yes",
                                                "No"))
                        {
                            // Deletes the stored report by the wrapper's VstID and uses the
                            // returned bool to pick the success or failure message.
                            if (await _LocalInspectionService.DeleteInspectionReportById(vesVisitwrapper?.Entity.VstID))
                            {
                                await _pageDialogService.DisplayAlertAsync("Success", Common.Constants.InspectionReportDeletedSuccessMessage, "OK");
                                // Reloads this list before clearing IsBusy, then tells listeners
                                // on the details token to refresh.
                                await Initialize();
                                IsBusy = false;
                                MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
                            }
                            else
                            {
                                await _pageDialogService.DisplayAlertAsync("Failed", Common.Constants.InspectionReportDeletedFailedMessage, "OK");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the dialogs, the deletion or the reload is passed to the
                    // exception service rather than thrown from this async void handler.
                    ExceptionService.Error(GetType().Name, ex, true);
                }
                // Reached on every path, so IsBusy is cleared after a cancelled, failed or faulted
                // delete as well as a successful one.
                IsBusy = false;
            }

            #endregion
        }
    }
