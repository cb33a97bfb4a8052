/*
 * Backs the General tab of an inspection section. It loads the condition and performance scale
 * lists and the previous visit's record for the same section, maps the section's stored rating ids
 * onto selected scale entries, and keeps the tab's mandatory, completed and data-entered flags
 * current. Initialize starts the loading, subscribes to the section's PropertyChanged and runs the
 * checks once. After that, every section property change re-runs them, and a change of
 * VisCouldNotInspect first asks the user to confirm. Selecting a rating writes its ScaleId back
 * into the section and recomputes the findings and comments requirements, and Destroy detaches the
 * handler that Initialize attached.
 */
using Inspection.Management.Common;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using Inspection.Management.Model.Entities.Dbo;
using System.Collections.ObjectModel;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Helper;

namespace Inspection.Management.ViewModels
{
    public class GeneralTabItemViewModel : BaseTabItemViewModel
    {

        /// <summary>
        /// Member Variables
        /// </summary>
        #region Member Variable
        private VesVisit _vesVisitDetails;
        /// <summary>
        /// Hierarchy node of the section; its Entity.SecId selects the attribute list that decides
        /// IsPerformanceScaleRequired, and the node is passed on to the previous-inspection page.
        /// </summary>
        private SectionHierarchy _sectionHierarchy;
        /// <summary>
        /// Template whose Condition and OperationalCondition scales fill the two selection lists.
        /// </summary>
        private string _templateId;
        private ILocalInspectionService _LocalInspectionService;
        private string _PreviousConditionRemark;
        private bool _IsPreInspCouldNotInspect;
        private IPageDialogService _pageDialogService;
        private bool _IsPreviousInspectionPresent;
        private bool _IsSynced;
        private bool _IsPerformanceScaleRequired;
        private VESInspectionSection _InspectionDetails;
        /// <summary>
        /// Filled in Sequence order by SetGeneralDropDown; the same instance is cleared and
        /// refilled on each load rather than replaced.
        /// </summary>
        private ObservableCollection<InspectionTemplateScale> _InspectionScaleList;
        /// <summary>
        /// Stays null unless IsPerformanceScaleRequired was true when SetPerformanceDropDown ran.
        /// </summary>
        private ObservableCollection<InspectionTemplateScale> _PerformanceList;
        private InspectionTemplateScale _SelectedGeneralCondition;
        private InspectionTemplateScale _SelectedPreviousGeneralCondition;
        private InspectionTemplateScale _SelectedPerformanceCondition;
        private InspectionTemplateScale _SelectedPreviousPerformanceCondition;
        private bool _IsCommentsMadatory;
        /// <summary>
        /// Set while the handler reverts a declined VisCouldNotInspect change, so that if the
        /// revert raises PropertyChanged again no second confirmation is shown; cleared at the end
        /// of every handler run.
        /// </summary>
        bool isreset = false;
        /// <summary>
        /// Section record from the previous visit with the same SecId and PtrId; null when none was
        /// found, which leaves IsPreviousInspectionPresent false.
        /// </summary>
        VESInspectionSection _previousSectionDetails = null;
        #endregion


        /// <summary>
        /// Public Properties
        /// </summary>
        #region Public Properties

        public string PreviousConditionRemark
        {
            get { return _PreviousConditionRemark; }
            set
            {
                SetProperty(ref _PreviousConditionRemark, value);
            }
        }

        public bool IsPreInspCouldNotInspect
        {
            get { return _IsPreInspCouldNotInspect; }
            set
            {
                SetProperty(ref _IsPreInspCouldNotInspect, value);
            }
        }

        public bool IsPreviousInspectionPresent
        {
            get { return _IsPreviousInspectionPresent; }
            set
            {
                SetProperty(ref _IsPreviousInspectionPresent, value);
            }
        }

        public bool IsSynced
        {
            get { return _IsSynced; }
            set
            {
                SetProperty(ref _IsSynced, value);
            }
        }


        public bool IsPerformanceScaleRequired
        {
            get { return _IsPerformanceScaleRequired; }
            set
            {
                SetProperty(ref _IsPerformanceScaleRequired, value);
            }
        }

        public VESInspectionSection InspectionDetails
        {
            get { return _InspectionDetails; }
            set { SetProperty(ref _InspectionDetails, value); }
        }

        public ObservableCollection<InspectionTemplateScale> InspectionScaleList
        {
            get { return _InspectionScaleList; }
            set { SetProperty(ref _InspectionScaleList, value); }
        }

        public ObservableCollection<InspectionTemplateScale> PerformanceList
        {
            get { return _PerformanceList; }
            set { SetProperty(ref _PerformanceList, value); }
        }

        /// <summary>
        /// Only a real change (SetProperty returning true) copies the entry's ScaleId into
        /// ConditionalRating and recomputes the findings and comments requirements; GetAllDropdowns
        /// sets the backing field directly to show a stored rating without this write-back.
        /// </summary>
        public InspectionTemplateScale SelectedGeneralCondition
        {
            get { return _SelectedGeneralCondition; }
            set
            {
                if (SetProperty(ref _SelectedGeneralCondition, value))
                {
                    InspectionDetails.ConditionalRating = value.ScaleId;
                    SetFindingsRequired();
                }
            }
        }

        /// <summary>
        /// The previous-visit selections are display-only: their setters write nothing back to
        /// InspectionDetails, and both are forwarded to the previous-details page.
        /// </summary>
        public InspectionTemplateScale SelectedPreviousGeneralCondition
        {
            get { return _SelectedPreviousGeneralCondition; }
            set
            {
                SetProperty(ref _SelectedPreviousGeneralCondition, value);
            }
        }

        /// <summary>
        /// Works like SelectedGeneralCondition but writes the entry's ScaleId into
        /// OperationalRating.
        /// </summary>
        public InspectionTemplateScale SelectedPerformanceCondition
        {
            get { return _SelectedPerformanceCondition; }
            set
            {
                if (SetProperty(ref _SelectedPerformanceCondition, value))
                {
                    InspectionDetails.OperationalRating = value.ScaleId;
                    SetFindingsRequired();
                }
            }
        }

        public InspectionTemplateScale SelectedPreviousPerformanceCondition
        {
            get { return _SelectedPreviousPerformanceCondition; }
            set
            {
                SetProperty(ref _SelectedPreviousPerformanceCondition, value);
            }
        }

        /// <summary>
        /// Computed by SetCommentsMandatory; when true, the completion checks also require a
        /// non-blank Remark.
        /// </summary>
        public bool IsCommentsMandatory
        {
            get { return _IsCommentsMadatory; }
            set
            {
                SetProperty(ref _IsCommentsMadatory, value);
            }
        }
        #endregion

        /// <summary>
        /// Public Constructors
        /// </summary>
        #region Public Constructors
        public GeneralTabItemViewModel(ILocalInspectionService localInspectionService,
                                       IPageDialogService pageDialogService,
                                       ISecurityService securityService,
                                       INavigationService navigationService,
                                       IExceptionService exceptionService,
                                       IConnectivityService connectivityService,
                                       VESInspectionSection vesInspectionSection,
                                       SectionHierarchy sectionEquipmentNode,
                                       string templateId,
                                       VesVisit vesVisit,
                                       bool isSynced,
                                       Action onInitializeCompleted)
            : base(securityService,
                  navigationService,
                  exceptionService,
                  connectivityService,
                  "General",
            IconResources.Ic_GeneralInformation,
                  onInitializeCompleted)
        {
            // The constructor only stores dependencies and the section; nothing is loaded until
            // Initialize runs.
            IsSynced = isSynced;
            _sectionHierarchy = sectionEquipmentNode;
            _templateId = templateId;
            _LocalInspectionService = localInspectionService;
            InspectionDetails = vesInspectionSection;
            _vesVisitDetails = vesVisit;
            _pageDialogService = pageDialogService;
        }


        #endregion


        /// <summary>
        /// Commands
        /// </summary>
        #region Commands
        DelegateCommand _NavigatePreviousInspectionDetails;
        /// <summary>
        /// The command is created on first access and reused afterwards.
        /// </summary>
        public DelegateCommand NavigatePreviousInspectionDetails =>
            _NavigatePreviousInspectionDetails ?? (_NavigatePreviousInspectionDetails = new DelegateCommand(ExecuteNavigatePreviousDetails));

        #endregion

        /// <summary>
        /// Public Methods
        /// </summary>
        #region Public Methods
        public override Task Initialize()
        {
            // GetAllDropdowns is started but not awaited, so Initialize returns base.Initialize()
            // at once; the loading task re-runs the completion checks itself when it ends.
            var task = GetAllDropdowns();
            if (InspectionDetails != null)
            {
                // Pairs with the unsubscribe in Destroy.
                InspectionDetails.PropertyChanged += InspectionDetails_PropertyChanged;
                // These first checks see whatever lists and IsPerformanceScaleRequired exist at
                // this moment; the end of GetAllDropdowns repeats the last two with the loaded
                // data.
                SetMandatoryAsync();
                CheckMandatoryDetailsFilled();
                CheckDataEnteredDetailsFilled();
            }
            return base.Initialize();
        }

        /// <summary>
        /// Packs the visit id, the section's SecId and PtrId, both previous selections, the
        /// previous could-not-inspect flag and the hierarchy node into navigation parameters, then
        /// opens the previous-inspection details page.
        /// </summary>
        private async void ExecuteNavigatePreviousDetails()
        {
            var parameter = new NavigationParameters();
            parameter.Add(NavigationParams.VstId, _vesVisitDetails.VstID);
            parameter.Add(NavigationParams.SectionId, InspectionDetails.SecId);
            parameter.Add(NavigationParams.PtrId, InspectionDetails.PtrId);
            parameter.Add(NavigationParams.SelectedGeneralCondition, SelectedPreviousGeneralCondition);
            parameter.Add(NavigationParams.SelectedPerformanceCondition, SelectedPreviousPerformanceCondition);
            parameter.Add(NavigationParams.IsCouldNotInspect, IsPreInspCouldNotInspect);
            parameter.Add(NavigationParams.SectionDetails, _sectionHierarchy);
            var res = await NavigateAsync(PageLibrary.PreviousInspectionDetailsPage, parameter);
        }

        /// <summary>
        /// Findings are required on this tab when either selected rating's scale entry has
        /// IsFindingRequired, and the flag is set before InspectionDetails.SetFindingsRequired is
        /// called so that call sees the new value. Comments mandatory is recomputed even when
        /// InspectionDetails is null.
        /// </summary>
        public void SetFindingsRequired()
        {
            if (InspectionDetails != null)
            {
                // An exception in these two steps is caught here, so SetCommentsMandatory below
                // still runs.
                try
                {
                    InspectionDetails.IsGeneralTabFindingsRequired = (SelectedGeneralCondition != null && SelectedGeneralCondition.IsFindingRequired) ||
                                            (SelectedPerformanceCondition != null && SelectedPerformanceCondition.IsFindingRequired);
                    InspectionDetails.SetFindingsRequired();
                }
                catch (Exception ex)
                {

                }
            }
            SetCommentsMandatory();
        }

        /// <summary>
        /// A synced tab never requires comments. Otherwise comments are required when either
        /// selected entry has IsCommentsRequired or the section is VisCouldNotInspect; e.g.
        /// unsynced, a general entry without the flag, no performance entry and VisCouldNotInspect
        /// true gives true.
        /// </summary>
        void SetCommentsMandatory()
        {
            IsCommentsMandatory = IsSynced ? false : (SelectedGeneralCondition != null && SelectedGeneralCondition.IsCommentsRequired) ||
                                            (SelectedPerformanceCondition != null && SelectedPerformanceCondition.IsCommentsRequired) ||
                                            (InspectionDetails != null && InspectionDetails.VisCouldNotInspect);
        }
        /// <summary>
        /// Marks the tab mandatory only while unsynced, then recomputes IsCommentsMandatory.
        /// </summary>
        void SetMandatoryAsync()
        {
            IsMandatory = !IsSynced;
            SetCommentsMandatory();
        }


        /// <summary>
        /// Runs on every property change of the section, not only VisCouldNotInspect, so edits to
        /// ratings or Remark refresh the flags.
        /// </summary>
        private async void InspectionDetails_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs != null)
            {
                // The prompt comes after the value has already changed. Yes keeps the new value
                // and clears Remark; No flips it back through SetVisCouldNotInspect with isreset
                // set.
                if (eventArgs.PropertyName == "VisCouldNotInspect" && !isreset)
                {
                    var confirmMessage = "Data would be lost, do you still want to continue?";
                    var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage, "Yes", "No");
                    if (confirm)
                    {
                        InspectionDetails.Remark = null;
                    }
                    else
                    {
                        isreset = true;
                        InspectionDetails.SetVisCouldNotInspect(!InspectionDetails.VisCouldNotInspect);
                    }
                }
            }
            // Reached after the dialog is answered, so the flags are recomputed with the final
            // VisCouldNotInspect and Remark.
            isreset = false;
            SetMandatoryAsync();
            CheckMandatoryDetailsFilled();
            CheckDataEnteredDetailsFilled();
        }

        /// <summary>
        /// A could-not-inspect section needs only a non-blank Remark. Otherwise ConditionalRating
        /// must be non-blank, OperationalRating too when the performance scale is required, and
        /// Remark too when comments are mandatory; e.g. a rating set, performance not required,
        /// comments mandatory and an empty Remark give IsCompleted false.
        /// </summary>
        private void CheckMandatoryDetailsFilled()
        {
            if (InspectionDetails.VisCouldNotInspect)
            {
                IsCompleted = !string.IsNullOrWhiteSpace(InspectionDetails.Remark);
            }
            else
            {
                IsCompleted = !string.IsNullOrWhiteSpace(InspectionDetails.ConditionalRating)
                          && (!IsPerformanceScaleRequired || !string.IsNullOrWhiteSpace(InspectionDetails.OperationalRating))
                          && (!IsCommentsMandatory || !string.IsNullOrWhiteSpace(InspectionDetails.Remark));
            }
        }

        /// <summary>
        /// Applies the same rule as CheckMandatoryDetailsFilled but writes IsDataEntered, and only
        /// while unsynced; for a synced tab IsDataEntered keeps its previous value.
        /// </summary>
        private void CheckDataEnteredDetailsFilled()
        {
            if (!IsSynced)
            {

                if (InspectionDetails.VisCouldNotInspect)
                {
                    IsDataEntered = !string.IsNullOrWhiteSpace(InspectionDetails.Remark);
                }
                else
                {
                    IsDataEntered = !string.IsNullOrWhiteSpace(InspectionDetails.ConditionalRating)
                           && (!IsPerformanceScaleRequired || !string.IsNullOrWhiteSpace(InspectionDetails.OperationalRating))
                           && (!IsCommentsMandatory || !string.IsNullOrWhiteSpace(InspectionDetails.Remark));
                }
            }
        }

        async Task GetAllDropdowns()
        {

            try
            {
                // The three loads run concurrently. The mapping below waits for all of them
                // because it reads both lists, IsPerformanceScaleRequired and
                // _previousSectionDetails, and a failure in any of them skips the mapping and goes
                // to ExceptionService with an error dialog.
                await Task.WhenAll(new Task[] { SetPreviousInspection(),
                                                SetGeneralDropDown(),
                                                SetPerformanceDropDown()});

                if (InspectionDetails != null)
                {
                    if (!string.IsNullOrWhiteSpace(InspectionDetails.ConditionalRating))
                    {
                        // Assigning the backing field and raising the change shows the stored
                        // rating without the setter's write-back to ConditionalRating or its
                        // findings recomputation; an id absent from the list yields null.
                        _SelectedGeneralCondition = InspectionScaleList.Where(x => x.ScaleId == InspectionDetails.ConditionalRating).FirstOrDefault();
                        RaisePropertyChanged(nameof(SelectedGeneralCondition));
                    }
                    if (IsPerformanceScaleRequired)
                    {

                        if (!string.IsNullOrWhiteSpace(InspectionDetails.OperationalRating))
                        {
                            _SelectedPerformanceCondition = PerformanceList.Where(x => x.ScaleId == InspectionDetails.OperationalRating).FirstOrDefault();
                            RaisePropertyChanged(nameof(SelectedPerformanceCondition));
                        }
                    }
                    if (IsPreviousInspectionPresent)
                    {
                        if (_previousSectionDetails != null)
                        {
                            PreviousConditionRemark = _previousSectionDetails.Remark;
                            IsPreInspCouldNotInspect = _previousSectionDetails.VisCouldNotInspect;
                            if (PerformanceList != null && PerformanceList.Any())
                            {
                                // The previous visit's ids are matched against this visit's lists,
                                // so an id no longer present leaves the selection null.
                                SelectedPreviousPerformanceCondition = PerformanceList.FirstOrDefault(x => x.ScaleId == _previousSectionDetails.OperationalRating);
                            }
                            if (InspectionScaleList != null && InspectionScaleList.Any())
                            {
                                SelectedPreviousGeneralCondition = InspectionScaleList.FirstOrDefault(x => x.ScaleId == _previousSectionDetails.ConditionalRating);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(this.GetType().Name, ex, silent: false, dialogTitle: "Error");
            }

            // This sits outside the try, so the flags are recomputed even after a load failure.
            if (InspectionDetails != null)
            {
                CheckMandatoryDetailsFilled();
                CheckDataEnteredDetailsFilled();
            }
        }

        /// <summary>
        /// A null visit passes a null previous-visit id to the lookup.
        /// </summary>
        async Task SetPreviousInspection()
        {
            // get the inspection of the previous visit
            _previousSectionDetails = await _LocalInspectionService.GetPreVesInspectionSectionDetailsById(_vesVisitDetails?.VstIdPrevious, InspectionDetails.SecId, InspectionDetails.PtrId);
            IsPreviousInspectionPresent = _previousSectionDetails == null ? false : true;
        }

        /// <summary>
        /// Requests the template's Condition scales, passing !IsSynced as the last argument, and
        /// refills InspectionScaleList in Sequence order. Because the existing collection is
        /// cleared and reused, views bound to it see the new items without a property change; a
        /// null or empty result leaves the list empty.
        /// </summary>
        async Task SetGeneralDropDown()
        {
            List<InspectionTemplateScale> scaleList = await _LocalInspectionService.GetInspectionTemplateScales(_templateId, InspectionTemplateScaleTypes.Condition, !IsSynced);
            if (InspectionScaleList == null)
            {
                InspectionScaleList = new ObservableCollection<InspectionTemplateScale>();
            }
            InspectionScaleList.Clear();
            if (scaleList != null && scaleList.Any())
            {
                foreach (var scale in scaleList.OrderBy(x => x.Sequence))
                {
                    InspectionScaleList.Add(scale);
                }
            }

        }

        async Task SetPerformanceDropDown()
        {
            // The key of PerformanceIndexIsApplicable, as a string, both filters the section
            // attributes and is matched against DetailType.
            var performanceIndexApplicableID = EnumHelper.GetKeyValue(SubSectionAttributeType.PerformanceIndexIsApplicable).ToString();
            List<InspectionTemplateSectionDetails> attributesList = await _LocalInspectionService.GetInspectionSectionTypeDetailsList(_sectionHierarchy?.Entity?.SecId, new List<string> { performanceIndexApplicableID }, !IsSynced);
            if (attributesList != null)
            {
                // When the section has that attribute, its IsRequired sets
                // IsPerformanceScaleRequired; when it does not, the property keeps its current
                // value.
                if (attributesList.Any(x => x.DetailType == performanceIndexApplicableID))
                {
                    IsPerformanceScaleRequired = attributesList.FirstOrDefault(x => x.DetailType == performanceIndexApplicableID).IsRequired;
                }
            }
            // Operational scales are loaded only when required; otherwise PerformanceList is left
            // as it was.
            if (IsPerformanceScaleRequired)
            {
                List<InspectionTemplateScale> performancescaleList = await _LocalInspectionService.GetInspectionTemplateScales(_templateId, InspectionTemplateScaleTypes.OperationalCondition, !IsSynced);
                if (PerformanceList == null)
                {
                    PerformanceList = new ObservableCollection<InspectionTemplateScale>();
                }
                PerformanceList.Clear();
                if (performancescaleList != null && performancescaleList.Any())
                {
                    foreach (var scale in performancescaleList.OrderBy(x => x.Sequence))
                    {
                        PerformanceList.Add(scale);
                    }
                }
            }
        }

        /// <summary>
        /// Clears both ratings when the section is marked could-not-inspect; otherwise the section
        /// is left unchanged.
        /// </summary>
        public void SetSave()
        {
            if (InspectionDetails != null)
            {
                if (InspectionDetails.VisCouldNotInspect)
                {
                    InspectionDetails.ConditionalRating = null;
                    InspectionDetails.OperationalRating = null;
                }
            }

        }

        /// <summary>
        /// Detaches the handler attached in Initialize, so later changes to the section object no
        /// longer run this view model's prompt and checks.
        /// </summary>
        public override void Destroy()
        {
            if (InspectionDetails != null)
            {
                InspectionDetails.PropertyChanged -= InspectionDetails_PropertyChanged;
            }
            base.Destroy();
        }
        #endregion


    }
}
