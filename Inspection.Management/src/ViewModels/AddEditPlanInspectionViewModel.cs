/*
 * Backs the page that plans a new vessel inspection visit or edits an existing one: it holds the
 * form state, fills its pick lists from the server and saves the visit locally. Initialize reads
 * an optional visit id from the navigation parameters, loads that visit, restores vessel, company,
 * dates and location, then fetches inspection types, templates and activity types in that order.
 * Choosing a vessel reloads inspection types, choosing an inspection type recomputes the
 * next-visit date and reloads templates, and changing the end date recomputes the next-visit date.
 * Saving validates the form, copies every field into the shared VesVisitDetails record, requests a
 * VstID from the server when creating, stores vessel and visit locally and, for new visits, starts
 * a template download whose completion callback navigates back. Web calls share one tokenSource
 * field that each call replaces and that is cancelled on leaving or destroying the page.
 */
using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using IConnectivityService = Inspection.Management.Services.IConnectivityService;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// One view model serves both modes: IsInEditMode is true only when Initialize receives a
    /// non-blank VstId, and many steps below branch on it.
    /// </summary>
    public class AddEditPlanInspectionViewModel : BaseViewModel
    {
        #region AddEditPlanInspectionViewModel PROPERTIES
        /// <summary>
        /// Services come from the constructor and stay fixed for the view model's lifetime; the
        /// server service supplies the lookups, the local service reads and writes visits.
        /// </summary>
        private ILocalInspectionService _LocalInspectionService { get; set; }
        private IServerConnectionService _ServerConnectionService { get; set; }
        private ISettingService _SettingService { get; set; }
        private IPageDialogService _pageDialogService { get; set; }

        private bool _IsInEditMode;
        public bool IsInEditMode
        {
            get { return _IsInEditMode; }
            set { SetProperty(ref _IsInEditMode, value); }
        }

        /// <summary>
        /// Set in Initialize: true only for an office user creating a new visit.
        /// </summary>
        private bool _IsVesselLookupEditMode;
        public bool IsVesselLookupEditMode
        {
            get { return _IsVesselLookupEditMode; }
            set { SetProperty(ref _IsVesselLookupEditMode, value); }
        }

        private bool _IsCompanyLookupEditMode;
        public bool IsCompanyLookupEditMode
        {
            get { return _IsCompanyLookupEditMode; }
            set { SetProperty(ref _IsCompanyLookupEditMode, value); }
        }

        private bool _InPort;
        public bool InPort
        {
            get { return _InPort; }
            set { if (SetProperty(ref _InPort, value)) SetLocationIsInPort(true); }
        }

        private bool _Sailing;
        public bool IsSailing
        {
            get { return _Sailing; }
            set { if (SetProperty(ref _Sailing, value)) SetLocationIsInPort(false); }
        }
        private string _defaultInterval;
        public string DefaultInterval
        {
            get { return _defaultInterval; }
            set { SetProperty(ref _defaultInterval, value); }
        }
        /// <summary>
        /// The collection properties below keep one instance once created; loaders clear and refill
        /// it so bound pickers keep their source.
        /// </summary>
        private ObservableCollection<Lookup> _InspectionTypeList;
        public ObservableCollection<Lookup> InspectionTypeList
        {
            get { return _InspectionTypeList; }
            set { SetProperty(ref _InspectionTypeList, value); }
        }
        private ObservableCollection<InspectionTemplateResponse> _TemplateList;
        public ObservableCollection<InspectionTemplateResponse> TemplateList
        {
            get { return _TemplateList; }
            set { SetProperty(ref _TemplateList, value); }
        }
        /// <summary>
        /// Chosen either by SetTemplate (active default template) or, after SetInspectionType, by
        /// matching the stored TemplateId.
        /// </summary>
        private InspectionTemplateResponse _SelctedTemplate;
        public InspectionTemplateResponse SelectedTemplate
        {
            get { return _SelctedTemplate; }
            set { SetProperty(ref _SelctedTemplate, value); }
        }
        private ObservableCollection<PosActivityType> _ActivityList;
        public ObservableCollection<PosActivityType> ActivityList
        {
            get { return _ActivityList; }
            set { SetProperty(ref _ActivityList, value); }
        }
        private PosActivityType _SelectedActivityType;
        public PosActivityType SelectedActivityType
        {
            get { return _SelectedActivityType; }
            set { SetProperty(ref _SelectedActivityType, value); }
        }
        private Lookup _SelectedInspectionType;
        public Lookup SelectedInspectionType
        {
            get
            {
                return _SelectedInspectionType;
            }

            set
            {
                // Only a real change triggers the follow-ups: the next-visit date is recomputed at
                // once and the template reload is started without being awaited, so TemplateList
                // fills later. SetInspectionType writes the backing field directly to avoid these
                // follow-ups.
                if (SetProperty(ref _SelectedInspectionType, value))
                {
                    SetNextVisitDueDate();
                    _ = LoadTemplate(_SelectedInspectionType?.Identifier);
                }
            }
        }
        #region Dates
        private DateTime? _StartDate;
        public DateTime? StartDate
        {
            get
            {
                return _StartDate;
            }
            set
            {
                // A date in year 1, the year of DateTime.MinValue and of a default DateTime, is
                // stored as null so the form shows no start date.
                if (value.HasValue && value.Value.Year == DateTime.MinValue.Year)
                    SetProperty(ref _StartDate, null);
                else
                    SetProperty(ref _StartDate, value);
            }
        }
        private DateTime? _EndDate;
        public DateTime? EndDate
        {
            get
            {
                return _EndDate;
            }
            set
            {
                // Year-1 dates become null as for StartDate; this branch always recomputes the
                // next-visit date, even when the stored value was already null.
                if (value.HasValue && value.Value.Year == DateTime.MinValue.Year)
                {
                    SetProperty(ref _EndDate, null);
                    SetNextVisitDueDate();
                }
                else
                {
                    // A real end-date change recomputes NextVisitDueDate, which for mandatory
                    // inspection types follows the end date by a fixed number of months.
                    if (SetProperty(ref _EndDate, value))
                        SetNextVisitDueDate();
                }

            }
        }
        /// <summary>
        /// Either entered through the date picker or computed by SetNextVisitDueDate; Validate
        /// requires it to lie after EndDate.
        /// </summary>
        private DateTime? _NextVisitDueDate;
        public DateTime? NextVisitDueDate
        {
            get
            {
                return _NextVisitDueDate;
            }
            set
            {
                SetProperty(ref _NextVisitDueDate, value);
            }
        }
        #endregion Dates
        private VesselLookupViewModel _VesselLookup;
        public VesselLookupViewModel VesselLookup
        {
            get
            {
                return _VesselLookup;
            }
            set
            {
                SetProperty(ref _VesselLookup, value);
            }
        }
        private CompanyLookupViewModel _CompanyLookup;
        public CompanyLookupViewModel CompanyLookup
        {
            get
            {
                return _CompanyLookup;
            }
            set
            {
                SetProperty(ref _CompanyLookup, value);
            }
        }
        private PortLookupViewModel _WherePortLookup;
        public PortLookupViewModel WherePortLookup
        {
            get
            {
                return _WherePortLookup;
            }
            set
            {
                SetProperty(ref _WherePortLookup, value);
            }
        }

        /// <summary>
        /// Child view model that downloads the templates for a saved visit; its OnDownloadComplete
        /// event is handled by DownloadComplete.
        /// </summary>
        private DownloadTemplateViewModel _DownloadTemplateLookup;
        public DownloadTemplateViewModel DownloadTemplateViewModel
        {
            get
            {
                return _DownloadTemplateLookup;
            }
            set
            {
                SetProperty(ref _DownloadTemplateLookup, value);
            }
        }
        /// <summary>
        /// Taken from the stored visit in Initialize and updated from the download child when a
        /// download ends.
        /// </summary>
        private bool _IsDownloadFailed;
        public bool IsDownloadFailed
        {
            get
            {
                return _IsDownloadFailed;
            }
            set
            {
                SetProperty(ref _IsDownloadFailed, value);
            }
        }

        private PortLookupViewModel _FromPortLookup;
        public PortLookupViewModel FromPortLookup
        {
            get
            {
                return _FromPortLookup;
            }
            set
            {
                SetProperty(ref _FromPortLookup, value);
            }
        }
        private PortLookupViewModel _ToPortLookup;
        public PortLookupViewModel ToPortLookup
        {
            get
            {
                return _ToPortLookup;
            }
            set
            {
                SetProperty(ref _ToPortLookup, value);
            }
        }

        /// <summary>
        /// True when the local completion level is exactly 100; it makes Validate require an end
        /// date and location details.
        /// </summary>
        private bool _IsInspectionCompleted;
        public bool IsInspectionCompleted
        {
            get { return _IsInspectionCompleted; }
            set { SetProperty(ref _IsInspectionCompleted, value); }
        }
        private bool _IsOfficeUser;
        public bool IsOfficeUser
        {
            get { return _IsOfficeUser; }
            set { SetProperty(ref _IsOfficeUser, value); }
        }

        #endregion AddEditPlanInspectionViewModel PROPERTIES

        #region AddEditPlanInspectionViewModel COMMANDS

        private DelegateCommand _SaveCommand;
        /// <summary>
        /// Each command is created on first access and cached in its field, so bindings always get
        /// the same instance.
        /// </summary>
        public DelegateCommand SaveCommand => _SaveCommand ?? (_SaveCommand = new DelegateCommand(ExecuteSaveCommand));

        private DelegateCommand _DownloadTemplateCommand;
        public DelegateCommand DownloadTemplateCommand => _DownloadTemplateCommand ?? (_DownloadTemplateCommand = new DelegateCommand(ExecuteDownloadTemplateCommand));

        private DelegateCommand _CancelCommand;
        public DelegateCommand CancelCommand => _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancelCommand));

        private DelegateCommand _SelectStartDateCommand;
        public DelegateCommand SelectStartDateCommand => _SelectStartDateCommand ?? (_SelectStartDateCommand = new DelegateCommand(ExecuteSelectStartDateCommand));
        private DelegateCommand _SelectEndDateCommand;
        public DelegateCommand SelectEndDateCommand => _SelectEndDateCommand ?? (_SelectEndDateCommand = new DelegateCommand(ExecuteSelectEndDateCommand));
        private DelegateCommand _SelectNextVisitDateCommand;
        public DelegateCommand SelectNextVisitDateCommand => _SelectNextVisitDateCommand ?? (_SelectNextVisitDateCommand = new DelegateCommand(ExecuteSelectNextVisitDateCommand));

        private DelegateCommand<bool?> _InPortClickCommand;
        /// <summary>
        /// The bool? parameter maps null to false: only an explicit true sets InPort to true.
        /// </summary>
        public DelegateCommand<bool?> InPortClickCommand => _InPortClickCommand ?? (_InPortClickCommand = new DelegateCommand<bool?>((result) => InPort = result == true));

        private DelegateCommand<bool?> _SailingClickCommand;
        public DelegateCommand<bool?> SailingClickCommand => _SailingClickCommand ?? (_SailingClickCommand = new DelegateCommand<bool?>((result) => IsSailing = result == true));

        #endregion AddEditPlanInspectionViewModel COMMANDS

        #region MEMBERS
        /// <summary>
        /// Shared by every web call and the start-date picker; each new call replaces it, so
        /// OnNavigatedFrom and Destroy cancel only the latest one.
        /// </summary>
        private CancellationTokenSource tokenSource = null;
        /// <summary>
        /// Type in force at the previous SetNextVisitDueDate call, used to spot a switch from a
        /// mandatory ("Yes") to a non-mandatory ("No") type.
        /// </summary>
        private Lookup _previousInspectionType;
        #endregion MEMBERS

        public AddEditPlanInspectionViewModel(ILocalInspectionService localInspectionService, IPageDialogService pageDialogService
            , IServerConnectionService serverConnectionService, ISecurityService securityService
            , INavigationService navigationService, IExceptionService exceptionService
            , IConnectivityService connectivityService, ISettingService settingService) :
            base(securityService, navigationService, exceptionService, connectivityService, "Add Inspection")
        {
            _LocalInspectionService = localInspectionService;
            _ServerConnectionService = serverConnectionService;
            _SettingService = settingService;
            _pageDialogService = pageDialogService;

            // The vessel lookup gets SelectedVesselChanged as its callback so picking a vessel
            // reloads the inspection types for that vessel.
            VesselLookup = new VesselLookupViewModel(serverConnectionService, securityService, navigationService, exceptionService, connectivityService) { SelectedItemChanged = SelectedVesselChanged };
            CompanyLookup = new CompanyLookupViewModel(serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            WherePortLookup = new PortLookupViewModel(serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            FromPortLookup = new PortLookupViewModel(serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            ToPortLookup = new PortLookupViewModel(serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            DownloadTemplateViewModel = new DownloadTemplateViewModel(localInspectionService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            // Subscribed here and removed in Destroy; DownloadComplete closes the popup and, on
            // success, navigates back.
            DownloadTemplateViewModel.OnDownloadComplete += DownloadComplete;
        }

        /// <summary>
        /// Async void because it is used as a plain callback; it waits for the inspection-type
        /// reload to finish.
        /// </summary>
        private async void SelectedVesselChanged() => await SetInspectionType();

        #region GETSERVERDATA

        /// <summary>
        /// The visit being created or edited; Initialize loads or creates it and ExecuteSaveCommand
        /// fills and saves the same instance.
        /// </summary>
        Models.Entities.Dbo.VesVisit VesVisitDetails = null;
        /// <summary>
        /// All form loading happens only when navigation parameters are present; GetDropDowns runs
        /// in every case, wrapped in IsBusy.
        /// </summary>
        public override async Task Initialize()
        {
            // Edit base data
            // if editing data, VstId will al ways will be available
            if (NavigationParameters != null && NavigationParameters.Any()) // Load existing data 
            {
                // The VstId parameter decides edit mode: a non-blank id loads the stored visit and
                // switches the title and IsInEditMode.
                if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                {
                    string vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                    if (!string.IsNullOrWhiteSpace(vstId))
                    {
                        Title = "Edit Inspection";
                        IsInEditMode = true;
                        // The completion level is fetched separately and written onto the loaded
                        // record, then compared with 100 to mark the inspection completed.
                        VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId, true);
                        VesVisitDetails.CompletionLevel = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vstId);
                        IsInspectionCompleted = VesVisitDetails.CompletionLevel == 100;
                        InPort = VesVisitDetails.InPort;
                        IsDownloadFailed = VesVisitDetails.IsDownloadFailed;
                    }
                }

                // A new visit starts from an empty record, so the date and lookup steps below work
                // on the same object in both modes.
                if (VesVisitDetails == null)
                    VesVisitDetails = new Models.Entities.Dbo.VesVisit();
                StartDate = VesVisitDetails.VstFromDate;
                EndDate = VesVisitDetails.VstTodate;
                NextVisitDueDate = VesVisitDetails.NextVisit;

                // IsOfficeUser comes from app configuration; non-office users always plan for the
                // vessel the server connection already holds.
                IsVesselLookupEditMode = Model.Config.AppConfiguration.IsOfficeUser && !IsInEditMode;
                IsOfficeUser = Model.Config.AppConfiguration.IsOfficeUser;
                if (!Model.Config.AppConfiguration.IsOfficeUser)
                    VesselLookup.SelectedItem = _ServerConnectionService.VesselDetails;
                else
                {
                    // For office users the vessel can be changed only on new visits, while the
                    // company lookup takes IsInEditMode as it stands.
                    VesselLookup.IsInEditMode = !IsInEditMode;
                    if (!string.IsNullOrWhiteSpace(VesVisitDetails.VesId))
                        VesselLookup.SelectedItem = new PlanVesselDetails() { VesselId = VesVisitDetails.VesId, VesselName = VesVisitDetails.VesName };

                    // Existing company values are rebuilt into a CompanyDetail and pushed through
                    // the lookup's SelectCommand, the same path the ports use in GetDropDowns.
                    CompanyLookup.IsInEditMode = IsInEditMode;
                    if (!string.IsNullOrWhiteSpace(VesVisitDetails.CompanyId))
                    {
                        CompanyLookup.SelectedItem = new Model.Entities.Dbo.CompanyDetail() { CompanyId = VesVisitDetails.CompanyId, CompanyName = VesVisitDetails.CompanyName };
                        CompanyLookup.SelectCommand?.Execute();
                    }

                    if (!IsInEditMode)
                    {
                        // Starts empty and stays empty if reading the profile throws, in which
                        // case no default company is applied.
                        string siteId = "";
                        try
                        {
                            siteId = SecurityService?.UserProfile?.SiteId;
                        }
                        catch (Exception)
                        {
                        }

                        if (!string.IsNullOrWhiteSpace(siteId))
                        {
                            // New visits get a default company chosen by the user's site id.
                            CompanyLookup.checkandSetDefaultCompany(siteId);
                        }
                    }
                }

                // Runs after the vessel is set so the inspection types requested are those for
                // that vessel.
                await SetInspectionType();
            }

            #region Populate Drop Downs

            // GetDropDowns also restores the location choice and recomputes the next-visit date,
            // so it must follow the vessel and type loading above.
            IsBusy = true;

            await GetDropDowns();

            #endregion Populate Drop Downs

            IsBusy = false;
        }

        /// <summary>
        /// Set default Inspection template 
        /// </summary>
        private void SetTemplate()
        {
            // Picks the first template that is active, belongs to the selected type (VrpId equals
            // Identifier) and is flagged default; null when none matches or the list is null.
            SelectedTemplate = TemplateList?.FirstOrDefault(x => x.IsActive
                    && x.VrpId == _SelectedInspectionType.Identifier && x.IsDefault);
        }
        #region NextVisitDueDate ADJUST

        /// <summary>
        /// Keeps NextVisitDueDate and DefaultInterval in step with the inspection type and end
        /// date. A type whose LongDescription is "Yes" is treated as mandatory and its LookupCode
        /// holds a month count.
        /// </summary>
        private void SetNextVisitDueDate()
        {
            // Mandatory type with a month count and an end date: the due date is the end date plus
            // that many months, so LookupCode "6" gives EndDate.AddMonths(6). LookupCode must be
            // an integer string for Convert.ToInt32.
            if (_SelectedInspectionType != null && _SelectedInspectionType.LongDescription.Equals("Yes") && !string.IsNullOrWhiteSpace(_SelectedInspectionType.LookupCode) && EndDate.HasValue)
            {
                int defaultMonthInterval = Convert.ToInt32(_SelectedInspectionType.LookupCode);
                NextVisitDueDate = EndDate.Value.AddMonths(defaultMonthInterval);
            }
            else if (_SelectedInspectionType != null && _SelectedInspectionType.LongDescription.Equals("Yes") && EndDate.HasValue==false)
            {
                // Mandatory type without an end date: no due date can be computed, so it is
                // cleared.
                NextVisitDueDate = null;
               
            }
            else if (EndDate.HasValue == false)
            {
                // Any other case without an end date also clears the due date; with an end date
                // and a non-mandatory type the user's own date is kept.
                NextVisitDueDate = null;
                

            }

            // Label shown for the interval: "1" gives "1 Month", "0" gives "0 Month", and any
            // other code, such as "12", gives "12 Months".
            if (_SelectedInspectionType != null)
            {
                if (!string.IsNullOrWhiteSpace(_SelectedInspectionType.LookupCode) && _SelectedInspectionType.LookupCode.Equals("1"))
                    DefaultInterval = "1 Month";
                else if (!string.IsNullOrWhiteSpace(_SelectedInspectionType.LookupCode) && _SelectedInspectionType.LookupCode.Equals("0"))
                    DefaultInterval = "0 Month";
                else
                    DefaultInterval = _SelectedInspectionType.LookupCode + " Months";
            }
            // Switching from a mandatory to a non-mandatory type drops the computed due date, so a
            // value calculated for the old type does not stay.
            if (_previousInspectionType!=null && _previousInspectionType.LongDescription.Equals("Yes") && _SelectedInspectionType!=null && _SelectedInspectionType.LongDescription.Equals("No"))
            {
                NextVisitDueDate = null;
            }
            // Recorded on every call, including calls from the EndDate setter, so the comparison
            // above always sees the type from the last recompute.
            _previousInspectionType = _SelectedInspectionType;
        }
        #endregion

        /// <summary>
        /// Refills TemplateList for the given type and the selected vessel, then applies the
        /// default template through SetTemplate.
        /// </summary>
        private async Task LoadTemplate(string selectedInspectionTypeId)
        {
            try
            {
                // Without a connection it alerts, clears IsBusy and returns, leaving TemplateList
                // and SelectedTemplate as they were.
                if (!CommonFunctions.IsInternetAvailable())
                {
                    await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                    IsBusy = false;
                    return;
                }

                // A fresh token source replaces the shared one, so leaving the page cancels this
                // request.
                tokenSource = new CancellationTokenSource();
                CancellationToken token = tokenSource.Token;
                List<InspectionTemplateResponse> inspectionTemplateList = null;
                // The request runs only when both a type id and a vessel id are known; otherwise
                // the local list stays null and TemplateList ends empty.
                if (!string.IsNullOrWhiteSpace(selectedInspectionTypeId) && VesselLookup != null && VesselLookup.SelectedItem != null && !string.IsNullOrWhiteSpace(VesselLookup.SelectedItem.VesselId))
                {
                    await InvokeWebCallAsync(async () => await _ServerConnectionService.GetInspectionTemplateListByVesId(selectedInspectionTypeId, VesselLookup.SelectedItem.VesselId, token), (response) => { inspectionTemplateList = response; }, null, true, true,true,true);
                }

                // Clearing happens whatever the response, so a failed or skipped request leaves no
                // templates from an earlier type.
                if (TemplateList == null)
                    TemplateList = new ObservableCollection<InspectionTemplateResponse>();
                TemplateList.Clear();

                // list will be null on http error or cancel request
                if (inspectionTemplateList != null && inspectionTemplateList.Any())
                {
                    // Templates are listed by name and then by version number.
                    foreach (var item in inspectionTemplateList.OrderBy(x=>x.TemplateName).ThenBy(x=>x.VersionNumber))
                        TemplateList.Add(item);
                }

                // Runs after the list is filled, so the default is chosen from the new templates
                // or comes out null.
                SetTemplate();
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Raised by the download child when it finishes; async void because it is an event
        /// handler.
        /// </summary>
        private async void DownloadComplete()
        {
            DownloadTemplateViewModel.IsPopupOpen = false;
            IsDownloadFailed = DownloadTemplateViewModel.IsDownloadFailed;
            if (DownloadTemplateViewModel.IsDownloadFailed)
            { 
                await _pageDialogService.DisplayAlertAsync("Failed", Constants.DownloadTemplateFailedMessage, "Ok");
            }
            // The planned list is told to refresh whether or not the download failed, since the
            // visit itself was already saved.
            MessagingCenter.Send(this, MessagingTokens.RefreshPlannedListToken, true);

            // On failure the page stays open so the user can retry through
            // DownloadTemplateCommand; on success it navigates back.
            if(!DownloadTemplateViewModel.IsDownloadFailed)
                await NavigateBack();
        }
        #endregion GETSERVERDATA

        #region Create-update plan inspection
        /// <summary>
        /// Flow: validate, check the connection, copy the form into VesVisitDetails, obtain a VstID
        /// for new visits, save locally, notify, then download templates (new) or go back (edit).
        /// </summary>
        private async void ExecuteSaveCommand()
        {
            // Validate shows its own message, so a false result just ends the command.
            if (Validate())
            {
                if (!CommonFunctions.IsInternetAvailable())
                    await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                else
                {
                    IsBusy = true;
                    // Every form value is written into the same VesVisitDetails instance loaded by
                    // Initialize, so fields not set here keep their stored values.
                    this.VesVisitDetails.TemplateId = SelectedTemplate?.TplId;
                    this.VesVisitDetails.TemplateName = SelectedTemplate?.TemplateName;
                    this.VesVisitDetails.VstFromDate = StartDate;
                    this.VesVisitDetails.VstTodate = EndDate;
                    this.VesVisitDetails.NextVisit = NextVisitDueDate;
                    this.VesVisitDetails.VesId = VesselLookup.SelectedItem?.VesselId;
                    this.VesVisitDetails.VesName = VesselLookup.SelectedItem?.VesselName;
                    this.VesVisitDetails.VrpId = SelectedInspectionType?.Identifier;
                    this.VesVisitDetails.VrpInspectionType = SelectedInspectionType?.Description;
                    this.VesVisitDetails.DefaultInterval = DefaultInterval;
                    this.VesVisitDetails.IsMandatoryInspection = _SelectedInspectionType != null && _SelectedInspectionType.LongDescription.Equals("Yes");
                    if (CompanyLookup != null && CompanyLookup.SelectedItem != null)
                    {
                        this.VesVisitDetails.CompanyId = CompanyLookup.SelectedItem.CompanyId;
                        this.VesVisitDetails.CompanyName = CompanyLookup.SelectedItem.CompanyName;
                    }
                    this.VesVisitDetails.ToPortId = ToPortLookup.SelectedItem?.PortIdentifier;
                    this.VesVisitDetails.ToPort = ToPortLookup.SelectedItem?.PortName;
                    // Location is stored by mode: sailing keeps the from-port and clears the
                    // activity; in port stores the activity and puts the where-port into the
                    // FromPort fields.
                    if (!InPort)
                    {
                        this.VesVisitDetails.ActivityTypeId = null;
                        this.VesVisitDetails.VstActivity = null;

                        this.VesVisitDetails.FromPortId = FromPortLookup.SelectedItem?.PortIdentifier;
                        this.VesVisitDetails.FromPort = FromPortLookup.SelectedItem?.PortName;
                    }
                    else
                    {
                        this.VesVisitDetails.ActivityTypeId = SelectedActivityType?.Id;
                        this.VesVisitDetails.VstActivity = SelectedActivityType?.Description;

                        this.VesVisitDetails.FromPortId = WherePortLookup.SelectedItem?.PortIdentifier;
                        this.VesVisitDetails.FromPort = WherePortLookup.SelectedItem?.PortName;
                    }
                    // Inspector and owner fields are set only when creating, so editing never
                    // changes who planned the visit.
                    if (!IsInEditMode)
                    {
                        this.VesVisitDetails.DepartmentId = SecurityService?.UserProfile?.DepartmentId;
                        this.VesVisitDetails.InspectorTitle = SecurityService?.UserPrimaryRole.RoleDescription;
                        // Name is role description, a space and the display name; a missing part
                        // leaves an extra space.
                        this.VesVisitDetails.VstInspectorName = $"{this.VesVisitDetails.InspectorTitle} {SecurityService?.UserProfile?.UserDisplayname}";
                        // Names over 50 characters are cut to the first 50.
                        if (!string.IsNullOrWhiteSpace(this.VesVisitDetails.VstInspectorName) && this.VesVisitDetails.VstInspectorName.Length > 50)
                        {
                            this.VesVisitDetails.VstInspectorName = this.VesVisitDetails.VstInspectorName.Substring(0, 50);
                        }
                        // Display name split on spaces: the first word is the forename and the
                        // rest is the surname. For "A B C" the forename is "A" and the surname,
                        // made by removing "A ", is "B C". A single word sets no surname.
                        if (!string.IsNullOrWhiteSpace(SecurityService?.UserProfile?.UserDisplayname) && SecurityService?.UserProfile?.UserDisplayname.Split(' ')?.Count() > 0)
                        {
                            this.VesVisitDetails.VstInspForeName = SecurityService?.UserProfile?.UserDisplayname.Split(' ')[0];
                            if (SecurityService?.UserProfile?.UserDisplayname.Split(' ')?.Count() > 1)
                            {
                                string suramae = SecurityService?.UserProfile?.UserDisplayname;
                                this.VesVisitDetails.VstInspSurName = suramae.Replace($"{this.VesVisitDetails.VstInspForeName} ", "");
                            }
                        }
                        this.VesVisitDetails.UserId = SecurityService?.UserProfile?.UserId;
                    }
                    this.VesVisitDetails.UpdatedBy = SecurityService?.UserProfile?.UserId;
                    this.VesVisitDetails.InPort = InPort;
                    // Update time is local device time.
                    this.VesVisitDetails.UpdatedOn = DateTime.Now;

                    try
                    {
                        // New visits need a VstID from the server before saving; on failure VstID
                        // stays blank and the "Failed" alert below is shown.
                        if (!IsInEditMode)
                        {
                            var token = GetCurrentCancellationToken();
                            await InvokeWebCallAsync(async () => await _ServerConnectionService.GeneratePrimarykeyForVesVisit(token), (response) => VesVisitDetails.VstID = response, null, true, true, false, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Error(GetType().Name, ex);
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                    // Saving goes on only when a VstID exists: edits carry their loaded id, new
                    // visits the one just generated.
                    if (VesVisitDetails != null && !string.IsNullOrWhiteSpace(VesVisitDetails.VstID))
                    {
                        // New visits also store the vessel locally with Pending status, and the
                        // visit's ReportStatus is set to Pending below.
                        if (!IsInEditMode)
                        {
                            var vessel = new Model.Entities.Dbo.Vessel();
                            vessel.VesId = VesVisitDetails.VesId;
                            vessel.Name = VesVisitDetails.VesName;
                            vessel.VesselInspectionStatus = Model.Enums.ReportStatus.Pending.GetKeyValue();

                            await _LocalInspectionService.SaveVessel(vessel);
                        }

                        if (!IsInEditMode)
                            this.VesVisitDetails.ReportStatus = Model.Enums.ReportStatus.Pending.GetKeyValue();
                        await _LocalInspectionService.SaveVesselVisit(VesVisitDetails);

                        MessagingCenter.Send(this, MessagingTokens.RefreshPlannedListToken, true);

                        await _pageDialogService.DisplayAlertAsync("Success", IsInEditMode ? Constants.PlanInspectionUpdateMessage : Constants.PlanInspectionSuccessMessage, "Ok");

                        // For new visits the success alert is followed by the template download
                        // popup, and DownloadComplete handles navigation; edits go straight back.
                        if (!IsInEditMode)
                        {
                            DownloadTemplateViewModel.IsPopupOpen = true;
                            DownloadTemplateViewModel.VesVisitDetails = VesVisitDetails;
                            // The download runs on a thread-pool thread through Task.Run.
                            await Task.Run(() => DownloadTemplateViewModel.AsyncDownloadInspectionDetails());
                        }
                        else
                            await NavigateBack();
                    }
                    else
                        await _pageDialogService.DisplayAlertAsync("Failed", Constants.PlanInspectionFailedMessage, "OK");
                }
            }
        }
        /// <summary>
        /// Starts a manual template download for the current visit without awaiting it.
        /// </summary>
        private void ExecuteDownloadTemplateCommand()
        {
            _ = DownloadTemplate();
        }
        private async Task DownloadTemplate()
        {
            DownloadTemplateViewModel.IsPopupOpen = true;
            DownloadTemplateViewModel.VesVisitDetails = VesVisitDetails;
            await Task.Run(() => DownloadTemplateViewModel.AsyncDownloadInspectionDetails());
        }
        #endregion Create-update plan inspection

        #region Validation
        /// <summary>
        /// Checks rules in order and shows only the first failing message. ShowValidationMessage is
        /// not awaited, so the result returns while the alert is still open.
        /// </summary>
        private bool Validate()
        {
            // Always required: inspection type, template, vessel and start date; office users also
            // need a company.
            bool isvalidate = SelectedInspectionType != null && SelectedTemplate != null && VesselLookup.SelectedItem != null
                        && StartDate.HasValue &&
                        (!Model.Config.AppConfiguration.IsOfficeUser || CompanyLookup.SelectedItem != null);

            if (!isvalidate)
                _ = ShowValidationMessage(Constants.MandatoryDataMissingMessage);
            else
            {
                // A completed inspection also needs an end date and location data: in port an
                // activity and a where-port, sailing a from-port.
                if (IsInspectionCompleted && (!StartDate.HasValue || (InPort && (SelectedActivityType == null || WherePortLookup.SelectedItem == null))
                    || (!InPort && FromPortLookup.SelectedItem == null) || !EndDate.HasValue))
                { isvalidate = false; _ = ShowValidationMessage(Constants.MandatoryDataMissingMessage); }
                else
                {
                    if (!StartDate.HasValue)
                    { isvalidate = false; _ = ShowValidationMessage(Constants.StartDateMadatory); }
                    else
                    {
                        // End date must not be before the start date; the same day passes.
                        if (EndDate.HasValue && StartDate.HasValue && EndDate.Value < StartDate.Value)
                        {
                            isvalidate = false; _ = ShowValidationMessage(Constants.EndDateLessThanStartDateMessage);
                        }
                        else
                        {
                            if (IsInspectionCompleted && NextVisitDueDate.HasValue && !EndDate.HasValue)
                            {
                                isvalidate = false; _ = ShowValidationMessage(Constants.EndDateMadatory);
                            }
                            else
                            {
                                // Next visit must fall strictly after the end date: a due date
                                // equal to the end date fails.
                                if (NextVisitDueDate.HasValue && EndDate.HasValue && NextVisitDueDate.Value <= EndDate.Value)
                                {
                                    isvalidate = false; _ = ShowValidationMessage(Constants.NextVisitdueDateLessThanEndDate);
                                }
                            }
                        }
                    }
                }
            }
            return isvalidate;
        }
        /// <summary>
        /// Shows a "Failed" alert with the given message.
        /// </summary>
        private async Task ShowValidationMessage(string Message)
        {
            await _pageDialogService.DisplayAlertAsync("Failed", Message, "OK");
        }
        #endregion Validation

        #region CANCEL
        /// <summary>
        /// Leaves the page without saving anything.
        /// </summary>
        private async void ExecuteCancelCommand()
        {
            await NavigateBack();
        }
        #endregion CANCEL

        #region navigation
        /// <summary>
        /// Cancels the latest pending web call or start-date prompt when the page is left; any
        /// exception from Cancel is ignored.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            try
            {
                tokenSource?.Cancel();
            }
            catch (Exception) { }
            base.OnNavigatedFrom(parameters);
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }
        #endregion navigation

        #region Select start date
        /// <summary>
        /// Opens a date prompt seeded with the current start date or today. Its "Clear" button is
        /// the cancel button, so cancelling clears the start date.
        /// </summary>
        private async void ExecuteSelectStartDateCommand()
        {
            var config = new DatePromptConfig();
            // Replaces the shared token source, so leaving the page closes this prompt; exceptions
            // from the prompt are ignored.
            tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;
            if (StartDate != null)
                config.SelectedDate = StartDate.Value.Date;
            else
                config.SelectedDate = DateTime.Now.Date;

            config.CancelText = "Clear";
            config.OkText = "Done";
            config.iOSPickerStyle = iOSPickerStyle.Inline;

            try
            {
                var result = await UserDialogs.Instance.DatePromptAsync(config, token);
                if (result.Ok)
                    StartDate = result.SelectedDate;
                else
                    StartDate = null;
            }
            catch (Exception) { }
        }
        #endregion Start End date

        #region Select END date
        /// <summary>
        /// Opens the end-date prompt; as with the start date, "Clear" (cancel) sets the end date to
        /// null, and the EndDate setter recomputes the next-visit date.
        /// </summary>
        private async void ExecuteSelectEndDateCommand()
        {
            var config = new DatePromptConfig();
            // The minimum date is applied only when an end date already exists and a start date is
            // set; the start/end order is checked again in Validate.
            if (EndDate != null)
            {
                if (StartDate != null)
                    config.MinimumDate = StartDate.Value.Date;

                config.SelectedDate = EndDate.Value.Date;
            }
            else
                config.SelectedDate = DateTime.Now.Date;

            config.CancelText = "Clear";
            config.OkText = "Done";
            config.iOSPickerStyle = iOSPickerStyle.Inline;

            var result = await UserDialogs.Instance.DatePromptAsync(config);
            if (result.Ok)
                EndDate = result.SelectedDate;
            else
                EndDate = null;
        }
        #endregion Select END date

        /// <summary>
        /// The next-visit picker opens only when no type is selected or the type is not mandatory;
        /// mandatory types get their date from SetNextVisitDueDate.
        /// </summary>
        private async void ExecuteSelectNextVisitDateCommand()
        {
            if (_SelectedInspectionType == null || !_SelectedInspectionType.LongDescription.Equals("Yes"))
            {
                var config = new DatePromptConfig();
                if (NextVisitDueDate != null)
                    config.SelectedDate = NextVisitDueDate.Value.Date;
                else
                    config.SelectedDate = DateTime.Now.Date;

                config.CancelText = "Clear";
                config.OkText = "Done";
                config.iOSPickerStyle = iOSPickerStyle.Inline;

                var result = await UserDialogs.Instance.DatePromptAsync(config);
                if (result.Ok)
                    NextVisitDueDate = result.SelectedDate;
                else
                    NextVisitDueDate = null;
            }
        }

        #region Drop Downs

        /// <summary>
        /// Loads activity types and then restores the stored location into the port lookups;
        /// without a connection it alerts and returns before any of this.
        /// </summary>
        async Task GetDropDowns()
        {
            //Actions list
            if (!CommonFunctions.IsInternetAvailable())
            {
                await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                return;
            }
            // Replaces the shared token source so the activity request can be cancelled on
            // leaving.
            tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;
            List<PosActivityType>  inspectionActionList=null;
           
            await InvokeWebCallAsync(async () => await _ServerConnectionService.GetPosActivityType(PosActivityTypeLookupCode.Activity, token)
                                      , (response) => { inspectionActionList = response; }, null, true, true, true, true);

            if (ActivityList == null)
                ActivityList = new ObservableCollection<PosActivityType>();
            ActivityList.Clear();

            if (inspectionActionList != null && inspectionActionList.Any())
            {
                foreach (var item in inspectionActionList)
                    ActivityList.Add(item);
            }

            // Selects the activity whose Id matches the stored ActivityTypeId, or null when the
            // list is empty or nothing matches.
            SelectedActivityType = ActivityList == null || !ActivityList.Any() ? null : ActivityList.FirstOrDefault(x => x.Id == VesVisitDetails.ActivityTypeId);

            // Get Selected Port
            if (!InPort)
            {
                // Setting IsSailing runs SetLocationIsInPort(false) when it changes, which clears
                // the where-port and the activity just selected before the from- and to-ports are
                // restored.
                IsSailing = true;
                if (!string.IsNullOrWhiteSpace(VesVisitDetails.FromPortId))
                {
                    FromPortLookup.SelectedItem = new PortDetail() { PortIdentifier = VesVisitDetails.FromPortId, PortName = VesVisitDetails.FromPort };
                    FromPortLookup.SelectCommand?.Execute();
                }
                if (!string.IsNullOrWhiteSpace(VesVisitDetails.ToPortId))
                {
                    ToPortLookup.SelectedItem = new PortDetail() { PortIdentifier = VesVisitDetails.ToPortId, PortName = VesVisitDetails.ToPort };
                    ToPortLookup.SelectCommand?.Execute();
                }
            }
            else
            {
                // In port, the stored FromPort fields are restored into the where-port lookup,
                // mirroring how ExecuteSaveCommand saved them.
                WherePortLookup.SelectedItem = new PortDetail() { PortIdentifier = VesVisitDetails.FromPortId, PortName = VesVisitDetails.FromPort };
                WherePortLookup.SelectCommand?.Execute();
            }

            // New visits always start in port, which clears the from- and to-port lookups; edits
            // take the mode stored on the visit.
            if (!IsInEditMode)
                SetLocationIsInPort(true);
            else
            {
                SetLocationIsInPort(VesVisitDetails.InPort);
            }
            // Recomputed last, once the inspection type and end date are both in place.
            SetNextVisitDueDate();

        }
        /// <summary>
        /// Reloads the inspection types for the selected vessel, restores the stored type for
        /// existing visits, then loads templates and restores the stored template.
        /// </summary>
        async Task SetInspectionType()
        {
            if (!CommonFunctions.IsInternetAvailable())
            {
                await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                return;
            }
            //set to null 
            _SelectedInspectionType = null;
            // The selection is cleared through the backing field and a change notification, so the
            // setter's template reload and date recompute do not run here.
            RaisePropertyChanged(nameof(SelectedInspectionType));
            tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;
            // With no vessel chosen the method stops after clearing the selection, leaving
            // InspectionTypeList as it was.
            if (VesselLookup == null || VesselLookup.SelectedItem == null || string.IsNullOrWhiteSpace(VesselLookup.SelectedItem.VesselId))
            {
                return;
            }
            List<Lookup>  inspectionTypeList=null;
           
            await InvokeWebCallAsync(async () => await _ServerConnectionService.GetInspectionTypeListByVesId(VesselLookup.SelectedItem.VesselId, token)
                                       , (response) => { inspectionTypeList = response; }, null, true, true, true, true);

            if (InspectionTypeList == null)
                InspectionTypeList = new ObservableCollection<Lookup>();
            InspectionTypeList.Clear();

            if (inspectionTypeList != null && inspectionTypeList.Any())
            {
                foreach (var item in inspectionTypeList)
                    InspectionTypeList.Add(item);
            }

            // Only a record with a VstID has a stored type to restore; new visits keep no
            // selection.
            if (VesVisitDetails != null && !string.IsNullOrWhiteSpace(VesVisitDetails.VstID))
            {
                // Set Existing inspection type from the list
                _SelectedInspectionType = InspectionTypeList == null || !InspectionTypeList.Any() ? null : InspectionTypeList.FirstOrDefault(x => x.Identifier == VesVisitDetails.VrpId);

                RaisePropertyChanged(nameof(SelectedInspectionType));
            }

            // Templates are loaded for the restored type (or none), and the template matching the
            // stored TemplateId then replaces the default chosen by SetTemplate.
            await LoadTemplate(_SelectedInspectionType?.Identifier);
            //set default template to selection
            SelectedTemplate = TemplateList == null || !TemplateList.Any() ? null : TemplateList.FirstOrDefault(x => x.TplId == VesVisitDetails.TemplateId);
        }
        #endregion Drop Downs

        /// <summary>
        /// Switches between in port and sailing by writing both backing fields and raising both
        /// notifications, so the two flags stay opposite without re-entering their setters; null
        /// changes nothing.
        /// </summary>
        private void SetLocationIsInPort(bool? answer)
        {
            // In port clears the from- and to-port lookups, which belong to sailing.
            if (answer == true)
            {
                _InPort = true;
                RaisePropertyChanged(nameof(InPort));
                _Sailing = false;
                RaisePropertyChanged(nameof(IsSailing));
                FromPortLookup.SelectedItem = null;
                ToPortLookup.SelectedItem = null;

            }
            else if (answer == false)
            {
                // Sailing clears the where-port and activity, which belong to in port.
                _InPort = false;
                RaisePropertyChanged(nameof(InPort));
                _Sailing = true;
                RaisePropertyChanged(nameof(IsSailing));
                WherePortLookup.SelectedItem = null;
                SelectedActivityType = null;
            }
        }
        /// <summary>
        /// Builds a zip at the destination path from the given files and returns true when the
        /// archive file exists afterwards.
        /// </summary>
        public bool QuickZip(string[] filesToZip, string destinationZipFullPath)
        {
            try
            {
                // An existing file at the destination is deleted first because
                // ZipArchiveMode.Create writes a new archive.
                if (System.IO.File.Exists(destinationZipFullPath)) System.IO.File.Delete(destinationZipFullPath);
                using (System.IO.Compression.ZipArchive zip = System.IO.Compression.ZipFile.Open(destinationZipFullPath, System.IO.Compression.ZipArchiveMode.Create))
                {
                    foreach (var fileToZip in filesToZip)
                    {
                        // Each entry is named by file name only, so folder structure is not kept;
                        // an empty array produces an empty archive.
                        zip.CreateEntryFromFile(fileToZip, System.IO.Path.GetFileName(fileToZip), System.IO.Compression.CompressionLevel.Optimal);
                    }
                }
                // Returns whether the archive file is present after the using block closes it.
                return System.IO.File.Exists(destinationZipFullPath);
            }
            catch (Exception ex)
            {
                // Any exception is written to the console and reported as false.
                System.Console.WriteLine("Exception: " + ex.Message);
                return false;
            }
        }
        #region DESTROY
        /// <summary>
        /// Releases the download child and cancels the latest pending call before base cleanup.
        /// </summary>
        public override void Destroy()
        {
            if(DownloadTemplateViewModel!=null)
            {
                // Removing the handler stops the child from calling DownloadComplete on this view
                // model after it is destroyed.
                DownloadTemplateViewModel.OnDownloadComplete -= DownloadComplete;
                DownloadTemplateViewModel = null;
            }
            try
            {
                // Exceptions from Cancel are ignored so base.Destroy always runs.
                tokenSource?.Cancel();
            }
            catch (Exception) { }
            base.Destroy();
        }
        #endregion DESTROY
    }
}
