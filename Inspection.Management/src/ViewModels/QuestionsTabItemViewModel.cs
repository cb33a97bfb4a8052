/*
 * A tab view model lists the questions of one inspection section with their saved answers and
 * keeps completion flags current as the user answers. The constructor stores its inputs and
 * subscribes to the section's property changes. Initialize starts the load without awaiting it.
 * The load reads the scale options first, then the questions, matching each to its saved answer,
 * scale condition and user-defined answer list, and wraps them. Every wrapper and its Details are
 * then subscribed, so any edit recomputes whether findings are required, IsCompleted and
 * IsDataEntered. Destroy removes these subscriptions.
 */
using Inspection.Management.Common;
using Inspection.Management.Models.Enums;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Model.Enums;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Data;
using Inspection.Management.Validations;
using Xamarin.Essentials;
using Task = System.Threading.Tasks.Task;

namespace Inspection.Management.ViewModels
{
    public class QuestionsTabItemViewModel : BaseTabItemViewModel
    {
        /// <summary>
        /// Supplies the section id used to look up this tab's questions.
        /// </summary>
        private readonly SectionHierarchy _sectionHierarchy;
        /// <summary>
        /// Template key used to load the drop-down scale options.
        /// </summary>
        private string _templateId;
        private readonly ILocalInspectionService _LocalInspectionService;
        /// <summary>
        /// Number of required questions, set once when the questions load and zero before then; it
        /// selects the completion rule in CheckAllMandatoryQuestionsAnswered.
        /// </summary>
        private int _MandatoryQuestionsCount;

        /// <summary>
        /// Set in Initialize from the section's grading-scale flag; it is not recomputed when that
        /// flag changes later.
        /// </summary>
        private bool _IsNonGradingType;

        public bool IsNonGradingType
        {
            get => _IsNonGradingType;
            set => SetProperty(ref _IsNonGradingType, value);
        }

        #region Global PopUp

        /// <summary>
        /// This variable will enable/Disable the Remarks popup 
        /// </summary>
        private bool _IsRemarksPopupOpen;
        public bool IsRemarksPopupOpen
        {
            get => _IsRemarksPopupOpen;
            set => SetProperty(ref _IsRemarksPopupOpen, value);
        }
        private bool _IsSynced;
        /// <summary>
        /// When true, every lookup gets the negated flag, all mandatory and comment requirements
        /// are cleared, and no data is reported as entered.
        /// </summary>
        public bool IsSynced
        {
            get => _IsSynced;
            set => SetProperty(ref _IsSynced, value);
        }
        #endregion
        #region Services
        private readonly IPageDialogService _pageDialogService;
        #endregion Services
        /// <summary>
        /// Scale options in Sequence order; the load matches each saved ScaleAnswer against them,
        /// so they must be filled before the questions are built.
        /// </summary>
        public ObservableCollection<InspectionTemplateScale> InspectionScaleList
        {
            get => _InspectionScaleList;
            set => SetProperty(ref _InspectionScaleList, value);
        }
        private ObservableCollection<InspectionTemplateScale> _InspectionScaleList;


        /// <summary>
        /// Set once after loading and compared with answered counts when completion is checked.
        /// </summary>
        public int QuestionsCount
        {
            get => _QuestionsCount;
            set => SetProperty(ref _QuestionsCount, value);
        }
        private int _QuestionsCount;
        #region Findings

        #endregion Findings

        #region Questions
        #endregion Questions

        #region VESInspectionSectionDetails
        private VESInspectionSectionDetails _Details = new VESInspectionSectionDetails();
        public VESInspectionSectionDetails Details
        {
            get => _Details;
            set => SetProperty(ref _Details, value);
        }

        #endregion VESInspectionSectionDetails

        #region InspectionData
        public VESInspectionSection InspectionDetails
        {
            get => _InspectionDetails;
            set => SetProperty(ref _InspectionDetails, value);
        }
        private VESInspectionSection _InspectionDetails;


        #endregion InspectionData

        #region Ques
        public ObservableCollection<InspectionTemplateSectionDetailsWrapper> QuestionsList
        {
            get => _QuestionsList;
            set => SetProperty(ref _QuestionsList, value);
        }
        private ObservableCollection<InspectionTemplateSectionDetailsWrapper> _QuestionsList;

        #endregion Ques

        public bool IsMandatoryCommnetsFilled
        {
            get => _IsMandatoryCommnetsFilled;
            set => SetProperty(ref _IsMandatoryCommnetsFilled, value);
        }
        private bool _IsMandatoryCommnetsFilled;

        /// <summary>
        /// Copied onto every question wrapper as its StartDate.
        /// </summary>
        private readonly DateTime? _StartDate;

        #region Numeric Answer
        /// <summary>
        /// Text-bound numeric input whose setter writes to this view model's own Details, not to
        /// any question wrapper.
        /// </summary>
        public ValidatableObject<string> StrNumericAnswer
        {
            get => _StrNumericAnswer;
            set
            {
                // Only a real change updates NumericAnswer; a blank value clears it.
                if (SetProperty(ref _StrNumericAnswer, value))
                {
                    if (string.IsNullOrWhiteSpace(value.Value))
                    {
                        Details.NumericAnswer = null;
                    }
                    else
                    {
                        // Parsed with Convert.ToDecimal, which throws on non-numeric text, then
                        // rounded to two places with decimal.Round's default to-even midpoint, so
                        // "12.345" becomes 12.34 and "12.355" becomes 12.36.
                        Details.NumericAnswer = decimal.Round(Convert.ToDecimal(value.Value), 2);
                    }

                }
            }
        }
        private ValidatableObject<string> _StrNumericAnswer;

        #endregion Numeric Answer

        #region QuestionRemarks

        public string QUDRemarks
        {
            get => _QUDRemarks;
            set => SetProperty(ref _QUDRemarks, value);
        }
        private string _QUDRemarks;


        private DelegateCommand<string> _OpenRemarksPopupCommand;
        public DelegateCommand<string> OpenRemarksPopupCommand =>
            _OpenRemarksPopupCommand ?? (_OpenRemarksPopupCommand = new DelegateCommand<string>(ExecuteOpenRemarksPopupCommand));

        /// <summary>
        /// Opens the remarks popup, converting HTML remarks to plain text first.
        /// </summary>
        private void ExecuteOpenRemarksPopupCommand(string remark)
        {
            // A blank remark leaves QUDRemarks as it was, which is null after a close, and the
            // popup still opens.
            if (!string.IsNullOrWhiteSpace(remark))
            {
                QUDRemarks = BaseFunctions.HtmlToPlainText(remark);
            }
            IsRemarksPopupOpen = true;
        }

        /// <summary>
        /// This Command is used to close the  Quetion Remarks popup.
        /// </summary>
        private DelegateCommand _CloseRemarksPopupCommand;
        public DelegateCommand CloseRemarksPopupCommand =>
            _CloseRemarksPopupCommand ?? (_CloseRemarksPopupCommand = new DelegateCommand(Execute_CloseRemarksPopupCommand));
        /// <summary>
        /// The text is cleared before the popup is hidden, so the next open starts empty unless a
        /// remark is passed.
        /// </summary>
        private void Execute_CloseRemarksPopupCommand()
        {
            QUDRemarks = null;
            IsRemarksPopupOpen = false;
        }





        #endregion QuestionRemarks

        #region Constructor
        /// <summary>
        /// Keeps the services and section data for the later load. Any property change on the
        /// section re-runs SetMandatory through the handler attached here.
        /// </summary>
        public QuestionsTabItemViewModel(ILocalInspectionService localInspectionService, IPageDialogService pageDialogService
                                       , ISecurityService securityService, INavigationService navigationService, IExceptionService exceptionService
                                       , IConnectivityService connectivityService, VESInspectionSection vesInspectionSection, SectionHierarchy sectionEquipmentNode
                                       , string templateId, DateTime? startdate, bool isSynced, Action onInitializeCompleted) :
                                       base(securityService, navigationService, exceptionService, connectivityService, "Questions", IconResources.Ic_Questions, onInitializeCompleted)
        {
            IsSynced = isSynced;
            _StartDate = startdate;
            _sectionHierarchy = sectionEquipmentNode;
            _templateId = templateId;
            _LocalInspectionService = localInspectionService;
            _pageDialogService = pageDialogService;
            InspectionDetails = vesInspectionSection;
            InspectionDetails.PropertyChanged += InspectionDetails_PropertyChanged;
        }
        #endregion
        /// <summary>
        /// The question load is started but not awaited, so base.Initialize runs while questions
        /// are still loading. IsCompleted and IsDataEntered are only set once the load finishes.
        /// </summary>
        public override Task Initialize()
        {
            IsNonGradingType = CheckIsNonGradingScaleType();
            var GetAllQuestionAsync = GetAllQuestions();
            return base.Initialize();
        }
        //Get All Dropdowns
        //========================
        private async Task GetAllDropdowns()
        {
            #region Condition
            // Passes the negation of IsSynced to the lookup, as every lookup in this class does.
            var scaleList = await _LocalInspectionService.GetInspectionTemplateScales(_templateId, InspectionTemplateScaleTypes.DropDown
                                                                                          , !IsSynced);
            // The existing collection is reused and cleared rather than replaced, so views bound
            // to it see the new items.
            if (InspectionScaleList == null)
                InspectionScaleList = new ObservableCollection<InspectionTemplateScale>();

            InspectionScaleList.Clear();
            if (scaleList != null && scaleList.Any())
            {
                foreach (var option in scaleList.OrderBy(x => x.Sequence))
                {
                    InspectionScaleList.Add(option);
                }
            }
            #endregion Condition
        }
        private void InspectionDetails_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetMandatory();
        }

        /// <summary>
        /// Computes whether this tab must be filled before the inspection can proceed.
        /// </summary>
        private void SetMandatory()
        {
            // A section marked as could-not-inspect never makes the tab mandatory. Otherwise the
            // tab is mandatory when any question is required.
            if (InspectionDetails.VisCouldNotInspect)
            {
                IsMandatory = false;
            }
            else
            {
                IsMandatory = QuestionsList.Any(x => x.Entity.IsRequired);
            }
            // A synced section is never mandatory, whatever the branches above decided.
            IsMandatory = IsMandatory && !IsSynced;
        }

        //Get All Questions List
        //==========================
        private async Task GetAllQuestions()
        {
            await GetAllDropdowns();
            // The section id may be null when the hierarchy entity or its section details are
            // missing.
            var quesList = await _LocalInspectionService.GetInspectionSectionQuestionsList(_sectionHierarchy.Entity?.SectionDetails?.SectionId
                                                                                         , !IsSynced);
            List<VESInspectionSectionDetails> quesAnswerList = null;
            // Saved answers are read only when the section has a VisID. Without one, every wrapper
            // is built with no answer.
            if (!string.IsNullOrWhiteSpace(InspectionDetails.VisID))
            {
                quesAnswerList = await _LocalInspectionService.GetInspectionSectionQuestionAnswerList(InspectionDetails.VisID);
            }
            if (QuestionsList == null)
                QuestionsList = new ObservableCollection<InspectionTemplateSectionDetailsWrapper>();
            QuestionsList.Clear();
            if (quesList != null && quesList.ToList().Any())
            {
                var counter = 1;
                foreach (var item in quesList.OrderBy(x => x.Sequence).ToList())
                {
                    // Numbering follows Sequence order unless the question has a ReferenceNo. The
                    // third question shows "3", or "4.1" if that is its ReferenceNo. The counter
                    // still advances either way.
                    item.QuestionNumber = Convert.ToString(counter);
                    if (!string.IsNullOrWhiteSpace(item.ReferenceNo))
                    {
                        item.QuestionNumber = item.ReferenceNo;
                    }
                    #region Checking the Selected Answer
                    VESInspectionSectionDetails answerDetails = null;
                    if (quesAnswerList != null && quesAnswerList.Any())
                    {
                        // The saved answer is the first one whose SdlId equals the question's
                        // SectionDetailId.
                        answerDetails = quesAnswerList.FirstOrDefault(x => x.SdlId == item.SectionDetailId);
                    }
                    #region Selected Condition if Scale Answer has Answer 
                    InspectionTemplateScale selectedCondition = null;
                    if (answerDetails != null)
                    {
                        if (!string.IsNullOrWhiteSpace(answerDetails.ScaleAnswer))
                        {
                            // The condition is the scale option whose ScaleId equals the saved
                            // ScaleAnswer, or null if none matches.
                            selectedCondition = InspectionScaleList.Where(x => x.ScaleId == answerDetails.ScaleAnswer).FirstOrDefault();
                        }
                    }
                    #endregion Selected Condition
                    #region User Defined Ans
                    List<QuestionAnswerListLibraryDbo> userDefinedAnsList = null;
                    QuestionAnswerListLibraryDbo selectedUserAns = null;
                    // The answer list is fetched per question only when it has a QAL_ID. The saved
                    // choice is the list entry whose QAL_ID equals the answer's UserDefAnsId.
                    if (!string.IsNullOrWhiteSpace(item.QAL_ID))
                    {
                        userDefinedAnsList = await _LocalInspectionService.GetUserDefinedQuestionAnswerList(item.QAL_ID
                                                                                                                   , !IsSynced);
                        if (userDefinedAnsList != null && userDefinedAnsList.Any())
                        {
                            if (answerDetails != null)
                                if (!string.IsNullOrWhiteSpace(answerDetails.UserDefAnsId))
                                {
                                    selectedUserAns = userDefinedAnsList.FirstOrDefault(x => x.QAL_ID == answerDetails.UserDefAnsId);
                                }
                        }
                    }
                    #endregion User Defined Ans
                    // The enum key of the risk-rating attribute, as a string, used both to filter
                    // the attribute query and to find its row.
                    var riskRatingApplicableID = EnumHelper.GetKeyValue(SubSectionAttributeType.RiskRatingIsApplicable).ToString();
                    var itemWrapper = new InspectionTemplateSectionDetailsWrapper(item, answerDetails, selectedCondition
                                                                                  , userDefinedAnsList, selectedUserAns)
                    {
                        StartDate = _StartDate
                    };

                    // One attribute query runs per question, filtered to the risk-rating type.
                    var attributesList = await _LocalInspectionService.GetInspectionSectionTypeDetailsList(item.SectionId
                                                                                                          , new List<string> { riskRatingApplicableID }
                                                                                                          , !IsSynced);

                    if (attributesList != null)
                    {
                        // IsRiskRatingApplicable is taken from the first matching attribute's
                        // IsRequired. With no match the wrapper keeps its default.
                        if (attributesList.Any(x => x.DetailType == riskRatingApplicableID))
                        {
                            itemWrapper.IsRiskRatingApplicable = attributesList.FirstOrDefault(x => x.DetailType == riskRatingApplicableID).IsRequired;
                        }
                    }
                    #endregion Checking the Selected Answer

                    QuestionsList.Add(itemWrapper);
                    counter++;
                }
                // Handlers go on both the wrapper and its Details, so a change to either re-runs
                // the completion checks. Destroy must detach both.
                QuestionsList.ToList().ForEach(ques =>
                {
                    ques.PropertyChanged += Ques_PropertyChanged;
                    ques.Details.PropertyChanged += Ques_PropertyChanged;
                });

                // Mandatory and findings flags are only recalculated when questions were returned.
                SetMandatory();
                SetIsFindingsTabMandatory();
            }

            // For a synced section, comment and required flags are cleared on every question. This
            // happens before the counts below, so the mandatory count becomes zero.
            if (IsSynced)
            {
                QuestionsList.ForEach(x =>
                {
                    x.IsCommentsMandatory = false;
                    x.Entity.IsRequired = false;
                });
            }

            QuestionsCount = QuestionsList.Count();
            // Taken after the synced override, so IsRequired changes made later do not update this
            // count.
            _MandatoryQuestionsCount = QuestionsList.Where(x => x.Entity.IsRequired).Count();
            IsCompleted = CheckAllMandatoryQuestionsAnswered();
            IsDataEntered = CheckDataEnteredQuestionsAnswered();

        }

        private bool CheckIsNonGradingScaleType()
        {
            // True only when the flag is explicitly false; a null flag counts as a grading scale.
            return InspectionDetails != null && InspectionDetails.IsGradingScaleApplicable.HasValue && !InspectionDetails.IsGradingScaleApplicable.Value;
        }

        #region Prop Changed
        /// <summary>
        /// Any question or answer change re-derives the findings requirement and both completion
        /// flags.
        /// </summary>
        private void Ques_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            SetIsFindingsTabMandatory();
            IsCompleted = CheckAllMandatoryQuestionsAnswered();
            IsDataEntered = CheckDataEnteredQuestionsAnswered();
        }
        private void SetIsFindingsTabMandatory()
        {
            // Findings become required when any question's chosen user-defined answer or chosen
            // scale condition is marked as requiring a finding. SetFindingsRequired is then called
            // on the section.
            InspectionDetails.IsQuestionsTabFindingsRequired = QuestionsList.Any(x => x.SelectedUserDefinedAns != null && x.SelectedUserDefinedAns.QalIsFindingRequired.GetValueOrDefault()) ||
                                                              QuestionsList.Any(x => x.SelectedCondition != null && x.SelectedCondition.IsFindingRequired);
            InspectionDetails.SetFindingsRequired();
        }
        #endregion Prop Changed
        //Check All Questions answered
        //============================

        public bool CheckDataEnteredQuestionsAnswered()
        {
            // A synced section always reports no data entered.
            if (IsSynced)
            {
                return false;
            }
            else
            {
                #region Count
                var answeredQuestions = 0;
                foreach (var i in QuestionsList.ToList())
                {
                    // A question counts as answered when any answer field is set or a user-defined
                    // answer is chosen.
                    var hasAnswer = i.Details.NumericAnswer.HasValue || !string.IsNullOrWhiteSpace(i.Details.TextAnswer)
                                    || i.Details.BooleanAnswer.HasValue || i.Details.DateAnswer.HasValue
                                    || !string.IsNullOrWhiteSpace(i.Details.ScaleAnswer) || i.SelectedUserDefinedAns != null;
                    // A mandatory comment is satisfied by either a text answer or a comment. A
                    // scale-only answer with no comment therefore does not count.
                    var isCommentMissing = i.IsCommentsMandatory && string.IsNullOrWhiteSpace(i.Details.TextAnswer)
                                           && string.IsNullOrWhiteSpace(i.Details.Comment);
                    if (hasAnswer && !isCommentMissing)
                    {
                        answeredQuestions++;
                    }
                }
                // One qualifying question is enough to return true.
                if (answeredQuestions > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
                #endregion Count
            }
        }
        public bool CheckAllMandatoryQuestionsAnswered()
        {

            // Cleared only when some answered question lacks a required comment. Unanswered
            // questions never affect it.
            IsMandatoryCommnetsFilled = !QuestionsList.Any(item =>
            {
                var hasAnswer = item.Details.NumericAnswer.HasValue || !string.IsNullOrWhiteSpace(item.Details.TextAnswer)
                                || item.Details.BooleanAnswer.HasValue || item.Details.DateAnswer.HasValue
                                || !string.IsNullOrWhiteSpace(item.Details.ScaleAnswer) || item.SelectedUserDefinedAns != null;
                return hasAnswer && item.IsCommentsMandatory && string.IsNullOrWhiteSpace(item.Details.TextAnswer)
                       && string.IsNullOrWhiteSpace(item.Details.Comment);
            });
            #region Count
            var answeredQuestionsCount = 0;
            var answeredMandatoryQuestionsCount = 0;
            var isnonGradingtype = CheckIsNonGradingScaleType();
            try
            {
                QuestionsList.ForEach(item =>
                {
                    // With no required questions, or on a non-grading scale, every question is
                    // counted. Otherwise only required questions are.
                    if (_MandatoryQuestionsCount == 0 || isnonGradingtype || item.Entity.IsRequired)
                    {
                        var hasAnswer = item.Details.NumericAnswer.HasValue || !string.IsNullOrWhiteSpace(item.Details.TextAnswer)
                                        || item.Details.BooleanAnswer.HasValue || item.Details.DateAnswer.HasValue
                                        || !string.IsNullOrWhiteSpace(item.Details.ScaleAnswer) || item.SelectedUserDefinedAns != null;
                        var isCommentMissing = item.IsCommentsMandatory && string.IsNullOrWhiteSpace(item.Details.TextAnswer)
                                               && string.IsNullOrWhiteSpace(item.Details.Comment);
                        // An answer with a missing required comment counts as unanswered.
                        var count = hasAnswer && !isCommentMissing ? 1 : 0;
                        answeredQuestionsCount += count;
                        if (item.Entity.IsRequired)
                        {
                            answeredMandatoryQuestionsCount += count;
                        }
                    }
                });
            }
            catch (Exception)
            {
            }
            // With no required questions, every question must be answered. Five questions with
            // four answered gives false, and zero questions gives false.
            if (_MandatoryQuestionsCount == 0 && isnonGradingtype)
            {
                return QuestionsCount > 0 && QuestionsCount == answeredQuestionsCount;
            }
            else if (_MandatoryQuestionsCount == 0 && QuestionsCount > 0)
            {
                return QuestionsCount > 0 && QuestionsCount == answeredQuestionsCount;
            }
            else if (_MandatoryQuestionsCount > 0)
            {
                return _MandatoryQuestionsCount == answeredMandatoryQuestionsCount;
            }
            else
            {
                return false;
            }

            #endregion Count
        }

        #region DestorySection
        /// <summary>
        /// Detaches every handler attached in the constructor and in GetAllQuestions, on the
        /// section, each wrapper and each wrapper's Details, before the base cleanup runs.
        /// </summary>
        public override void Destroy()
        {
            if (InspectionDetails != null)
            {
                InspectionDetails.PropertyChanged -= InspectionDetails_PropertyChanged;
            }
            if (QuestionsList != null && QuestionsList.Any())
            {
                QuestionsList.ToList().ForEach(ques =>
                {
                    ques.PropertyChanged -= Ques_PropertyChanged;
                    ques.Details.PropertyChanged -= Ques_PropertyChanged;
                });
            }

            base.Destroy();
        }
        #endregion DestorySection
    }
}
