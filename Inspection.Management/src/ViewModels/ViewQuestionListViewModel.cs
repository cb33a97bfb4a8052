/*
 * Lists the questions of one inspection section with their recorded answers, read-only, plus two
 * popups for long remarks and comments. Initialize takes the section hierarchy and visit id from
 * the navigation parameters and awaits GetAllQuestions. GetAllQuestions loads the section's
 * inspection record, its template questions and the answers by VisID, then pairs them into
 * wrappers in sequence order. The remarks popup shows question remarks converted from HTML; the
 * comments popup shows an answer's text answer or, if that is blank, its comment.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Inspection.Management.ViewModels
{
    public class ViewQuestionListViewModel : BaseViewModel
    {
        #region Public Properties  

        /// <summary>
        /// Navigation input naming the section; GetAllQuestions reads SecId, PtrId and
        /// SectionDetails.SectionId from its Entity.
        /// </summary>
        private SectionHierarchy _sectionHierarchy;

        private ILocalInspectionService _LocalInspectionService;

        /// <summary>
        /// Visit id from navigation, used with the section ids to find the section's inspection
        /// record.
        /// </summary>
        private string _VstId;

        /// <summary>
        /// Plain-text remarks for the popup; set to null again when the popup closes.
        /// </summary>
        private string _QUDRemarks;
        public string QUDRemarks
        {
            get { return _QUDRemarks; }
            set { SetProperty(ref _QUDRemarks, value); }
        }

        private bool _IsRemarksPopupOpen;
        public bool IsRemarksPopupOpen
        {
            get { return _IsRemarksPopupOpen; }
            set { SetProperty(ref _IsRemarksPopupOpen, value); }
        }

        /// <summary>
        /// Text shown in the comments popup, chosen by ExecuteOpenCommentsPopupCommand.
        /// </summary>
        private string _StrCommentsAnswer;
        public string StrCommentsAnswer
        {
            get { return _StrCommentsAnswer; }
            set { SetProperty(ref _StrCommentsAnswer, value); }
        }


        /// <summary>
        /// Number of wrappers built by the last GetAllQuestions run.
        /// </summary>
        private int _QuestionsCount;
        public int QuestionsCount
        {
            get { return _QuestionsCount; }
            set { SetProperty(ref _QuestionsCount, value); }
        }

        private VESInspectionSection _InspectionDetails;
        public VESInspectionSection InspectionDetails
        {
            get { return _InspectionDetails; }
            set { SetProperty(ref _InspectionDetails, value); }
        }

        private ObservableCollection<InspectionTemplateSectionDetailsWrapper> _QuestionsList;
        public ObservableCollection<InspectionTemplateSectionDetailsWrapper> QuestionsList
        {
            get { return _QuestionsList; }
            set { SetProperty(ref _QuestionsList, value); }
        }

        private bool _IsPopupOpen;
        public bool IsPopupOpen
        {
            get { return _IsPopupOpen; }
            set { SetProperty(ref _IsPopupOpen, value); }
        }

        #endregion

        #region Commands

        private DelegateCommand<string> _OpenRemarksPopupCommand;
        public DelegateCommand<string> OpenRemarksPopupCommand => _OpenRemarksPopupCommand ?? (_OpenRemarksPopupCommand = new DelegateCommand<string>(ExecuteOpenRemarksPopupCommand));

        /// <summary>
        /// Method created to execute showing Remarks pop up
        /// </summary>
        private void ExecuteOpenRemarksPopupCommand(string remark)
        {
            // Converting remarks string from HTML to normal text.
            if (!string.IsNullOrWhiteSpace(remark))
            {
                // A blank remark leaves QUDRemarks unchanged, which after a close is null, so the
                // popup opens empty.
                QUDRemarks = BaseFunctions.HtmlToPlainText(remark);
            }
            // Opening remarks pop up
            IsRemarksPopupOpen = true;
        }

        private DelegateCommand _CloseRemarksPopupCommand;
        public DelegateCommand CloseRemarksPopupCommand => _CloseRemarksPopupCommand ?? (_CloseRemarksPopupCommand = new DelegateCommand(Execute_CloseRemarksPopupCommand));

        /// <summary>
        /// Method crated to execute closing Remarks pop up
        /// </summary>
        private void Execute_CloseRemarksPopupCommand()
        {
            QUDRemarks = null;
            IsRemarksPopupOpen = false;
        }

        private DelegateCommand<VESInspectionSectionDetails> _OpenCommentsPopupCommand;
        public DelegateCommand<VESInspectionSectionDetails> OpenCommentsPopupCommand => _OpenCommentsPopupCommand ?? (_OpenCommentsPopupCommand = new DelegateCommand<VESInspectionSectionDetails>(ExecuteOpenCommentsPopupCommand));

        private DelegateCommand _CloseCommentsPopupCommand;
        public DelegateCommand CloseCommentsPopupCommand => _CloseCommentsPopupCommand ?? (_CloseCommentsPopupCommand = new DelegateCommand(ExecuteCloseCommentsPopupCommand));
        #endregion
        public ViewQuestionListViewModel(ISecurityService securityService,
                                         INavigationService navigationService,
                                         IExceptionService exceptionService,
                                         IConnectivityService connectivityService,
                                         ILocalInspectionService localInspectionService)
                                        : base(securityService, navigationService, exceptionService, connectivityService, null)
        {
            _LocalInspectionService = localInspectionService;
        }
        public override async Task Initialize()
        {
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                // Read only when parameters exist; otherwise both fields keep their earlier
                // values, which are null on first load.
                _sectionHierarchy = NavigationParameters.GetValue<SectionHierarchy>(NavigationParams.SectionEquipment);
                _VstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
            }

            // Loading is awaited, so Initialize returns once the list is filled and any
            // failure reaches the caller.
            await GetAllQuestions();
            await base.Initialize();
        }

        private void ExecuteCloseCommentsPopupCommand()
        {
            IsPopupOpen = false;
        }

        private void ExecuteOpenCommentsPopupCommand(VESInspectionSectionDetails details)
        {
            // Prefers the typed answer: for example, TextAnswer "" with Comment "Leak noted" shows
            // "Leak noted".
            StrCommentsAnswer = !string.IsNullOrWhiteSpace(details.TextAnswer) ? details.TextAnswer : details.Comment;
            IsPopupOpen = true;
        }

        private async Task GetAllQuestions()
        {
            //Getting Inspection Details
            InspectionDetails = await _LocalInspectionService.GetVesInspectionSectionDetails(_VstId, _sectionHierarchy?.Entity.SecId, _sectionHierarchy?.Entity.PtrId);

            //Getting Questions List
            List<InspectionTemplateSectionDetails> quesList = await _LocalInspectionService.GetInspectionSectionQuestionsList(_sectionHierarchy.Entity?.SectionDetails?.SectionId);

            //Getting Answers List
            List<VESInspectionSectionDetails> quesAnswerList = null;
            // Answers are looked up only when the section has an inspection record id; otherwise
            // every question is shown without an answer.
            if (!string.IsNullOrWhiteSpace(InspectionDetails.VisID))
            {
                quesAnswerList = await _LocalInspectionService.GetInspectionSectionQuestionAnswerList(InspectionDetails.VisID);
            }

            //Binding to the questions list & selecting the questions.
            if (QuestionsList == null) { QuestionsList = new ObservableCollection<InspectionTemplateSectionDetailsWrapper>(); }
            // The existing collection is cleared and refilled rather than replaced, so a bound
            // list keeps the same instance across reloads.
            QuestionsList.Clear();
            if (quesList != null && quesList.Any())
            {
                int counter = 1;
                // OrderBy is stable, so questions with equal Sequence keep the service's order.
                // The counter counts every question, so a ReferenceNo replaces a number without
                // shifting the rest: for three questions where the second has ReferenceNo "A.1",
                // the numbers are "1", "A.1", "3".
                foreach (InspectionTemplateSectionDetails item in quesList.OrderBy(x => x.Sequence).ToList())
                {
                    item.QuestionNumber = Convert.ToString(counter);
                    if (!string.IsNullOrWhiteSpace(item.ReferenceNo))
                    {
                        item.QuestionNumber = item.ReferenceNo;
                    }
                    VESInspectionSectionDetails answerDetails = null;
                    if (quesAnswerList != null && quesAnswerList.Any())
                    {
                        // The first answer whose SdlId equals the question's SectionDetailId is
                        // used; any later duplicates are ignored.
                        answerDetails = quesAnswerList.FirstOrDefault(x => x.SdlId == item.SectionDetailId);
                    }

                    InspectionTemplateScale selectedCondition = null;

                    //Getting diffferrent Remarks list for user defined question
                    List<QuestionAnswerListLibraryDbo> userDefinedAnsList = null;
                    QuestionAnswerListLibraryDbo selectedUserAns = null;
                    // Only questions with a QAL_ID get a user-defined answer list, and each one
                    // costs an awaited service call inside the loop.
                    if (!string.IsNullOrWhiteSpace(item.QAL_ID))
                    {
                        userDefinedAnsList = await _LocalInspectionService.GetUserDefinedQuestionAnswerList(item.QAL_ID);
                        if (userDefinedAnsList != null && userDefinedAnsList.Any())
                        {
                            if (answerDetails != null && !string.IsNullOrWhiteSpace(answerDetails.UserDefAnsId))
                            {
                                // The chosen entry is the list item whose QAL_ID equals the
                                // answer's UserDefAnsId; with no answer, no UserDefAnsId or no
                                // match, it stays null.
                                selectedUserAns = userDefinedAnsList.FirstOrDefault(x => x.QAL_ID == answerDetails.UserDefAnsId);
                            }
                        }
                    }

                    QuestionsList.Add(new InspectionTemplateSectionDetailsWrapper(item, answerDetails, selectedCondition, null, selectedUserAns));
                    counter = counter + 1;
                }
            }
            // Counts the wrappers just built, which is zero when the service returns no questions.
            QuestionsCount = QuestionsList.Count();
        }

    }
}
