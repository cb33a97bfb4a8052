/*
 * View model for a screen that lists the signed-in customer's vessel visits and lets the user pick
 * one and write its inspection data to a text file. Initialize reads the customer id from the
 * security token, loads vessels from the local inspection service, and wraps each matching visit
 * with its vessel name and completion level. SetSelectedItemCommand toggles one wrapper, clears
 * all others and records it in _selectedItem. ExportInspectionCommand reads that field, serializes
 * the visit's export details (plus those of its previous visit) to JSON, writes them to a path
 * from ISave, then marks the visit exported, saves it and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Xamarin.Essentials.Permissions;

namespace Inspection.Management.ViewModels
{
    public class ExportInspectionReportViewModel : BaseViewModel
    {
        #region Private Variables

        private readonly ILocalInspectionService _LocalInspectionService;
        private readonly IDeviceInformation _DeviceInformation;
        private readonly IPageDialogService _pageDialogService;
        /// <summary>
        /// Set on every call of the selection command, even when the tap deselects the item or
        /// passes null; export reads only this field, not the wrappers' IsSelected flags.
        /// </summary>
        private VesVisitWrapper _selectedItem;

        /// <summary>
        /// Mirrors the IsSelected state of the item most recently toggled, so the view can react to
        /// whether a choice is active.
        /// </summary>
        private bool _IsItemSelected;
        private ObservableCollection<VesVisitWrapper> _OngoingInspection;

        private DelegateCommand _ExportInspectionCommand;
        private DelegateCommand<VesVisitWrapper> _SetSelectedItemCommand;
        private DelegateCommand _CancelCommand;
        #endregion

        #region Public Properties

        public bool IsItemSelected
        {
            get => _IsItemSelected;
            set => SetProperty(ref _IsItemSelected, value);
        }

        public ObservableCollection<VesVisitWrapper> OngoingInspection
        {
            get => _OngoingInspection;
            set => SetProperty(ref _OngoingInspection, value);
        }

        /// <summary>
        /// Each command is created on first access and cached in its backing field, so bindings
        /// always get the same instance.
        /// </summary>
        public DelegateCommand ExportInspectionCommand =>
            _ExportInspectionCommand ?? (_ExportInspectionCommand = new DelegateCommand(ExecuteExportInspectionCommand));

        public DelegateCommand<VesVisitWrapper> SetSelectedItemCommand =>
            _SetSelectedItemCommand ?? (_SetSelectedItemCommand = new DelegateCommand<VesVisitWrapper>(ExecuteSetSelectedItemCommand));

        public DelegateCommand CancelCommand =>
            _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancelCommand));
        #endregion

        #region Construcor

        public ExportInspectionReportViewModel
            (ISecurityService securityService,
             INavigationService navigationService,
             IExceptionService exceptionService,
             IConnectivityService connectivityService,
             ILocalInspectionService localInspectionService,
             IDeviceInformation deviceInformation,
             IPageDialogService pageDialogService) :
            base(securityService, navigationService, exceptionService, connectivityService)
        {
            _LocalInspectionService = localInspectionService;
            _DeviceInformation = deviceInformation;
            _pageDialogService = pageDialogService;
        }
        #endregion

        #region Public Methods

        public override async Task Initialize()
        {
            try
            {
                IsBusy = true;
                // Read before the list is touched: if the token cannot be parsed, the catch below
                // runs and the existing list is left as it was.
                string customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);

                List<Inspection.Management.Model.Entities.Dbo.Vessel> vesselList
                    = await _LocalInspectionService.GetOngoingAndUpcomingVesVisitDetails();

                // The existing collection is reused and cleared rather than replaced, so calling
                // Initialize again refills the same bound instance without duplicating entries.
                if (OngoingInspection == null)
                {
                    OngoingInspection = new ObservableCollection<VesVisitWrapper>();
                }
                OngoingInspection.Clear();

                if (vesselList != null && vesselList.Any())
                {
                    foreach (var vessel in vesselList)
                    {

                        if (vessel.VesVisits is not null
                            && customerIDFromToken is not null
                            && vessel.VesVisits.Any(x => x.CustomerId == customerIDFromToken))
                        {

                            // Only visits whose CustomerId equals the token's id are shown; a
                            // vessel can add several wrappers, one per matching visit.
                            foreach (var vesVisitsItem in vessel.VesVisits.Where(x => x.CustomerId == customerIDFromToken).ToList())
                            {
                                // One awaited lookup per visit, run in sequence; the level is
                                // stored on the entity before it is wrapped.
                                vesVisitsItem.CompletionLevel = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vesVisitsItem.VstID);
                                // The vessel name is copied from the parent vessel because the
                                // visit entity does not carry it, and export later uses it to name
                                // the file.
                                OngoingInspection.Add(new VesVisitWrapper(vesVisitsItem)
                                {
                                    VesselName = vessel.Name,
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex, true, null, "Error");
            }
            // Runs after both the normal path and the catch, so the busy indicator is always
            // cleared.
            IsBusy = false;
        }
        #endregion

        #region Private Methods

        private async void ExecuteCancelCommand()
        {
            await NavigateBack();
        }

        /// <summary>
        /// Toggles rather than sets. For example, tapping A flips A.IsSelected from false to true,
        /// sets IsItemSelected to true and clears every other item with a different VstID. Tapping
        /// A again flips both back to false.
        /// </summary>
        private void ExecuteSetSelectedItemCommand(VesVisitWrapper selectedItem)
        {
            _selectedItem = selectedItem;
            if (selectedItem != null)
            {
                selectedItem.IsSelected = !selectedItem.IsSelected;
                IsItemSelected = selectedItem.IsSelected;

                OngoingInspection?.Where(x => x.Entity.VstID != selectedItem.Entity.VstID)
                                                    .ToList().ForEach(x => x.IsSelected = false);
            }
        }

        /// <summary>
        /// Being async void, it cannot surface exceptions to a caller, so the whole body is wrapped
        /// in a catch that reports through ExceptionService.
        /// </summary>
        private async void ExecuteExportInspectionCommand()
        {
            IsBusy = true;
            try
            {

                string customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);

                if (_selectedItem is not null)
                {
                    VesVisitWrapper vesVisitwrapper = _selectedItem;

                    #region Export data to txt file
                    

                    // The current visit's details go first and the previous visit's second, which
                    // sets their order in the JSON array.
                    List<ExportInspectionDetails> lstresponses = new List<ExportInspectionDetails>();
                    ExportInspectionDetails response =
                        await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity.VstID);
                    var currentexportAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                    var vesselnm = vesVisitwrapper.VesselName;
                    ExportInspectionDetails prevresponse = null;
                    // The previous visit is looked up only when the entity links to one.
                    if(vesVisitwrapper.Entity.VstIdPrevious != null)
                    {
                        prevresponse  =
                        await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity.VstIdPrevious);
                    }

                    if (response is not null)
                    {
                        // The customer id from the token overwrites the one returned for the
                        // current visit only; the previous visit's details are left as loaded.
                        response.VesVisitDetails.CustomerId = customerIDFromToken;

                        lstresponses.Add(response);
                        
                    }
                    if (prevresponse is not null)
                    {
                        lstresponses.Add(prevresponse);

                    }
                    if (lstresponses.Any())
                    {
                        var data = JsonConvert.SerializeObject(lstresponses);

                        bool isWriteAccess = await CheckAndRequestWriteStoragePermission();

                        var fileFullPath = "";
                        // A missing vessel name is passed to the path service as an empty string.
                        if(vesselnm != null)
                        {
                            fileFullPath = await DependencyService.Get<ISave>().GetTxtFilePath(vesselnm);

                        }
                        else
                        {
                            fileFullPath = await DependencyService.Get<ISave>().GetTxtFilePath("");
                        }
                        // File.OpenWrite creates the file when it does not exist but does not
                        // truncate it; WriteAllText below then replaces the whole content.
                        using (var output = System.IO.File.OpenWrite(fileFullPath))
                        {
                            //just create 0 kb file and pass in to file saving service and save object serialiazed string using normal filestream
                            if (output != null)
                            {
                                output.Flush();
                                output.Close();
                            }
                        }
                        // On a write failure the method returns early, so the visit is never
                        // flagged as exported or saved. IsBusy is reset here because the return
                        // skips the reset at the end.
                        try
                        {
                            System.IO.File.WriteAllText(fileFullPath, data);
                        }
                        catch (Exception ex)
                        {
                            ExceptionService.Error(GetType().Name, ex, true, null, "Error");
                            IsBusy = false;
                            return;
                        }
                        // The flags are set only after the file was written, and they are
                        // persisted before the success alert and navigation.
                        vesVisitwrapper.Entity.IsExporteddata = true;
                        vesVisitwrapper.Entity.IsUsbdatatransfer = true;

                        vesVisitwrapper.Entity.IsSyncedCheckApplicable = true;
                        await _LocalInspectionService.SaveVesselVisit(vesVisitwrapper.Entity);
                        await _pageDialogService.DisplayAlertAsync("Success", "Data Exported in downloads folder successfully.", "OK");
                        await NavigateBack();
                    }
                    else
                    {
                        // Reached when neither the current nor the previous lookup returned
                        // details.
                        await _pageDialogService.DisplayAlertAsync("Failed", $"NO data found", "OK");
                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex, true, null, "Error");
            }
            IsBusy = false;
        }
        /// <summary>
        /// Returns true at once when write access is already granted. On iOS a denied status
        /// returns false without asking again. In every other case it shows the system request and
        /// returns whether it was granted.
        /// </summary>
        public async Task<bool> CheckAndRequestWriteStoragePermission()
        {
            var status = await Permissions.CheckStatusAsync<StorageWrite>();

            if (status == PermissionStatus.Granted)
                return status == PermissionStatus.Granted;

            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // On iOS once a permission has been denied it may not be requested again from the application
                return status == PermissionStatus.Granted;
            }
            if (Permissions.ShouldShowRationale<StorageWrite>())
            {
            }

            status = await Permissions.RequestAsync<StorageWrite>();

            return status == PermissionStatus.Granted;
        }
        /// <summary>
        /// Decodes the token with ReadToken and collects the value of claims whose type matches
        /// "CustomerId", ignoring case. If several match, the last one wins. If none match, an
        /// empty string is returned. A token that is not a JWT makes ReadToken or the Claims access
        /// throw, which the callers' catch blocks handle.
        /// </summary>
        public string GetCustomerIdFromToken(string omniToken)
        {
            var CustId = "";

            var handler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
            var jwtSecurityToken = handler.ReadToken(omniToken) as System.IdentityModel.Tokens.Jwt.JwtSecurityToken;
            var tokenClaims = jwtSecurityToken.Claims;
            foreach (var CustomerId in tokenClaims.Where(x => x.Type.ToLower() == "CustomerId".ToLower()))
            {
                CustId = CustomerId.Value;
            }
            return CustId;
        }
        #endregion
    }
}
