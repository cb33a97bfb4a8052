/*
 * Copies answers from a previous inspection into the current one, filling only blank fields, then
 * recomputes each section's completion flags and saves it. CopyInspectionData walks the previous
 * inspection's sections and matches each to a current section by SecId and PtrId. It copies the
 * section ratings, the remark and the question answers, and uses
 * CheckAllMandatoryQuestionsAnswered to score the questions. It then checks photographs and
 * findings and saves the section through the local inspection service. After the loop it asks the
 * service to re-check the parents of leaf sections that received copied data, then marks the
 * vessel visit as copied and saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Services;
using Inspection.Management.Models.Helper;
using Inspection.Management.Model.Enums;
using Newtonsoft.Json;
using System.Linq.Expressions;
using Inspection.Management.Models.Entities.Dbo;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// Holds only static helpers; it keeps no state between calls.
    /// </summary>
    public class CopyInspectionDetails
    {

        /// <summary>
        /// Sections that are saved get their fields changed in place on CurrentInspection's
        /// objects. CompletionCallBack receives progress strings such as "3/10", where the left
        /// number counts previous-inspection sections processed and the right is the current
        /// inspection's section count.
        /// </summary>
        public static async Task CopyInspectionData(ILocalInspectionService _LocalInspectionService, 
            ExportInspectionDetails CurrentInspection, ExportInspectionDetails PreviousInspection,
            VesVisit VesVisitDetails, bool CanEditInspection, Action<string> CompletionCallBack = null)
        {

            var questionDetailType = EnumHelper.GetKeyValue(VesInspectionDetailType.Question).ToString();
            var performanceIndexApplicableID = EnumHelper.GetKeyValue(SubSectionAttributeType.PerformanceIndexApplicable).ToString();

            // A visit with no grading-scale setting is treated as grading-scale applicable, which
            // makes completion depend on ratings rather than on questions.
            var IsGradingScaleApplicable = VesVisitDetails.IsGradingScaleApplicable == null ? true :
               (bool)VesVisitDetails.IsGradingScaleApplicable;

            // Question-scale entries decide comment and finding rules for the conditional rating
            // and for scale answers to questions. The section-scale list below does the same for
            // the operational rating.
            var inspecitonTemplateScales = await _LocalInspectionService.GetInspectionTemplateScales(VesVisitDetails.TemplateId, InspectionTemplateScaleTypes.QuestionScale, CanEditInspection);

            var inspecitonTemplateSectionScales = await _LocalInspectionService.GetInspectionTemplateScales(VesVisitDetails.TemplateId, InspectionTemplateScaleTypes.SectionScale, CanEditInspection);

            // Set whenever any non-blank value is copied into the current section. It is reset for
            // each previous section and ends up in IsCopySectiondetailsOccured.
            var anyCopySectionDetails = false;


            var currInspectionCompletedSectionsCount = CurrentInspection.VESInspSectionDetails.Count();

            CompletionCallBack?.Invoke("0/" + currInspectionCompletedSectionsCount.ToString());

            var i = 0;
            foreach (var previousInspectionSection in PreviousInspection.VESInspSectionDetails)
            {
                anyCopySectionDetails = false;

                // A previous section with no current match is skipped, but it still advances the
                // progress counter.
                var currentInspectionSection =
                    CurrentInspection.VESInspSectionDetails.FirstOrDefault(x => x.SecId == previousInspectionSection.SecId
                    && x.PtrId == previousInspectionSection.PtrId);

                // Ratings start as filled and questions as not filled. Later checks can only
                // narrow these with AND, except where a question result is assigned outright.
                var CurrInspRatingsFilled = true;
                var CurrInspQuestionsFilled = false;
                // Collects, across this section's questions, whether any copied scale or
                // answer-list answer requires a finding.
                var findingSclReq = false;

                if (currentInspectionSection != null)
                {
                    var OperationalttributeFilled = true;
                    var sectionQuestionsFilled = true;
                    var hasPerformanceIndexApplicable = false;

                    // A section counts as performance-index applicable only when its matching
                    // attribute entry is marked IsRequired. In that case an operational rating
                    // becomes mandatory for the ratings to be filled.
                    var performanceIndexApplicable =
                       await _LocalInspectionService.GetInspectionSectionTypeDetailsList(currentInspectionSection.SecId,
                       new List<string> { performanceIndexApplicableID }, CanEditInspection);

                    if (performanceIndexApplicable != null)
                    {
                        if (performanceIndexApplicable.Any(f => f.DetailType == performanceIndexApplicableID))
                        {
                            hasPerformanceIndexApplicable = performanceIndexApplicable.FirstOrDefault(x => x.DetailType == performanceIndexApplicableID).IsRequired;
                        }
                    }


                    // The conditional rating is taken from the previous section only when the
                    // current one is blank and the section is not marked could-not-inspect. The
                    // blank value may be overwritten with a blank or null one, but the copy flag
                    // is raised only for a non-blank value.
                    if (string.IsNullOrWhiteSpace(currentInspectionSection.ConditionalRating) && !currentInspectionSection.VisCouldNotInspect)
                    {


                        var previousSectionRating = previousInspectionSection?.ConditionalRating;

                        if (!string.IsNullOrWhiteSpace(previousSectionRating))
                        {
                            anyCopySectionDetails = true;
                        }

                        currentInspectionSection.ConditionalRating = previousSectionRating;
                    }

                    // The operational rating follows the same rule as the conditional rating.
                    if (string.IsNullOrWhiteSpace(currentInspectionSection.OperationalRating) && !currentInspectionSection.VisCouldNotInspect)
                    {
                        var previousSectionOperationalRating = previousInspectionSection?.OperationalRating;

                        if (!string.IsNullOrWhiteSpace(previousSectionOperationalRating))
                        {
                            anyCopySectionDetails = true;
                        }

                        currentInspectionSection.OperationalRating = previousSectionOperationalRating;
                    }

                    // Unlike the ratings, the remark is copied even when the current section is
                    // marked could-not-inspect.
                    if (string.IsNullOrWhiteSpace(currentInspectionSection.Remark))
                    {
                        var previousSectionRemark = previousInspectionSection?.Remark;

                        if (!string.IsNullOrWhiteSpace(previousSectionRemark))
                        {
                            anyCopySectionDetails = true;
                        }

                        currentInspectionSection.Remark = previousSectionRemark;
                    }


                    // A previous section reference of null counts as "inspected".
                    var IsPrevCouldNotInspect = previousInspectionSection?.VisCouldNotInspect ?? false;

                    // If the previous section was could-not-inspect, the current one is not, and
                    // the current one still has no conditional rating after copying, it inherits
                    // could-not-inspect. For example, a previous section with no rating and the
                    // flag set leaves the current section flagged too. A current section that
                    // already has a rating keeps its own status.
                    if (!currentInspectionSection.VisCouldNotInspect)
                    {
                        if (currentInspectionSection.VisCouldNotInspect != IsPrevCouldNotInspect)
                        {
                            if (string.IsNullOrWhiteSpace(currentInspectionSection.ConditionalRating))
                            {
                                currentInspectionSection.VisCouldNotInspect = true;
                                anyCopySectionDetails = true;
                            }


                        }
                    }



                    // Without a grading scale, OperationalttributeFilled stays true and
                    // IsRatingsFilled is left unchanged.
                    if (IsGradingScaleApplicable)
                    {
                        if (currentInspectionSection.VisCouldNotInspect)
                        {

                            // A could-not-inspect section counts as rated only when it has a
                            // remark.
                            OperationalttributeFilled = string.IsNullOrWhiteSpace(currentInspectionSection.Remark) ? false : true;

                            currentInspectionSection.IsRatingsFilled = OperationalttributeFilled;

                        }
                        else
                        {


                            // Comments are required when the scale entry matching the conditional
                            // rating says so. A missing entry means they are not required.
                            var IsRatingConditionalCommentsRequired =
                                inspecitonTemplateScales?.FirstOrDefault(x => x.ScaleId == currentInspectionSection.ConditionalRating)?.IsCommentsRequired ?? false;

                            // When the conditional rating requires comments, the operational side
                            // is treated as requiring them too. Otherwise the section-scale entry
                            // of the operational rating decides.
                            var IsRatingOperationalCommentsRequired = IsRatingConditionalCommentsRequired ? true :
                              inspecitonTemplateSectionScales?.FirstOrDefault(x => x.ScaleId == currentInspectionSection.OperationalRating)?.IsCommentsRequired ?? false;


                            // Ratings are filled only when a conditional rating exists, an
                            // operational rating exists if the performance index applies, and a
                            // remark exists if comments are required. For example, a conditional
                            // rating of a scale that requires comments, with no remark, gives
                            // false.
                            OperationalttributeFilled =
                                string.IsNullOrWhiteSpace(currentInspectionSection.ConditionalRating) ? false :
                                hasPerformanceIndexApplicable && string.IsNullOrWhiteSpace(currentInspectionSection.OperationalRating) ? false :
                                 IsRatingOperationalCommentsRequired && string.IsNullOrWhiteSpace(currentInspectionSection.Remark) ? false : true;



                            currentInspectionSection.IsRatingsFilled = OperationalttributeFilled;
                        }
                    }

                    CurrInspRatingsFilled = OperationalttributeFilled;

                    var questionAnswerType = EnumHelper.GetKeyValue(VesInspectionDetailType.Question).ToString();
                    // This is a deferred query over the previous inspection's details, selecting
                    // question-type rows of the matched previous section. It is enumerated again
                    // in the completion check further down.
                    var prevInspectionQstSecDetails =
                        PreviousInspection.VESInspSectionDeDetails.Where(x => x.VisId == previousInspectionSection.VisID
                        && x.Type == questionAnswerType);

                    if (prevInspectionQstSecDetails != null && prevInspectionQstSecDetails.Any())
                    {
                        foreach (var prevInspSecDetail in prevInspectionQstSecDetails)
                        {
                            var templateSecDetail =
                                CurrentInspection.InspectionTemplateSectionDetails.FirstOrDefault(x => x.SectionDetailId == prevInspSecDetail.SdlId);


                            // Questions whose template detail is marked deleted are not copied. A
                            // question with no template detail at all is still copied.
                            if (templateSecDetail != null && templateSecDetail.SdlIsDeleted)
                                continue;

                            // The current detail is matched by SdlId alone, across all sections.
                            // The list is created if null so that new records can be added below.
                            var currentinspSecDetail =
                                        CurrentInspection.VESInspSectionDeDetails?.FirstOrDefault(x => x.SdlId == prevInspSecDetail.SdlId);

                            if (CurrentInspection.VESInspSectionDeDetails == null)
                            {
                                CurrentInspection.VESInspSectionDeDetails = new List<VESInspectionSectionDetails>();
                            }

                            var IsRecordNew = false;
                            // A new record is tied to the current section's VisID and takes its
                            // identifiers and types from the previous detail. It is added to the
                            // list only after all fields are set.
                            if (currentinspSecDetail == null)
                            {
                                IsRecordNew = true;
                                currentinspSecDetail = new VESInspectionSectionDetails();
                                currentinspSecDetail.VisId = currentInspectionSection.VisID;
                                currentinspSecDetail.SdlId = prevInspSecDetail.SdlId;
                                currentinspSecDetail.Type = prevInspSecDetail.Type;
                                currentinspSecDetail.QuestionType = prevInspSecDetail.QuestionType;
                            }

                            // Each answer field below is copied only when the current value is
                            // empty. The copy flag is raised only when the previous value is
                            // non-empty; for the boolean that is any non-null value.
                            if (currentinspSecDetail.BooleanAnswer == null)
                            {
                                if (currentinspSecDetail.BooleanAnswer != prevInspSecDetail.BooleanAnswer)
                                {
                                    anyCopySectionDetails = true;
                                }
                                currentinspSecDetail.BooleanAnswer = prevInspSecDetail?.BooleanAnswer;
                            }

                            if (currentinspSecDetail.DateAnswer == null)
                            {
                                var prevInspSecDetailDate = prevInspSecDetail?.DateAnswer;
                                if (prevInspSecDetailDate != null)
                                {
                                    anyCopySectionDetails = true;
                                }
                                currentinspSecDetail.DateAnswer = prevInspSecDetailDate;
                            }

                            if (currentinspSecDetail.TextAnswer == null)
                            {
                                var prevInspSecDetailTextAnswer = prevInspSecDetail?.TextAnswer;

                                if (!string.IsNullOrWhiteSpace(prevInspSecDetailTextAnswer))
                                {
                                    anyCopySectionDetails = true;
                                }
                                currentinspSecDetail.TextAnswer = prevInspSecDetailTextAnswer;
                            }

                            if (currentinspSecDetail.NumericAnswer == null)
                            {
                                var prevInspSecDetailNumericAnswer = prevInspSecDetail?.NumericAnswer;

                                if (prevInspSecDetailNumericAnswer != null)
                                {
                                    anyCopySectionDetails = true;
                                }
                                currentinspSecDetail.NumericAnswer = prevInspSecDetailNumericAnswer;
                            }

                            if (string.IsNullOrWhiteSpace(currentinspSecDetail.ScaleAnswer))
                            {
                                var prevInspSecDetailScaleAnswer = prevInspSecDetail?.ScaleAnswer;

                                if (!string.IsNullOrWhiteSpace(prevInspSecDetailScaleAnswer))
                                {
                                    anyCopySectionDetails = true;
                                }

                                currentinspSecDetail.ScaleAnswer = prevInspSecDetailScaleAnswer;
                            }


                            // Once any question's scale answer maps to a scale entry that requires
                            // a finding, findingSclReq stays true for the rest of this section.
                            if (!string.IsNullOrWhiteSpace(currentinspSecDetail.ScaleAnswer))
                            {

                                findingSclReq = findingSclReq || (inspecitonTemplateScales != null && inspecitonTemplateScales.Any()
                                       && !string.IsNullOrWhiteSpace(currentinspSecDetail.ScaleAnswer)
                                       && (inspecitonTemplateScales.FirstOrDefault(x => x.ScaleId == currentinspSecDetail.ScaleAnswer)?.IsFindingRequired ?? false));

                            }

                            if (currentinspSecDetail.Comment == null)
                            {
                                var prevInspSecDetailComment = prevInspSecDetail?.Comment;
                                if (!string.IsNullOrWhiteSpace(prevInspSecDetailComment))
                                {
                                    anyCopySectionDetails = true;
                                }
                                currentinspSecDetail.Comment = prevInspSecDetailComment;
                            }

                            if (currentinspSecDetail.UserDefAnsId == null)
                            {
                                var prevInspSecDetailUserDefAnsId = prevInspSecDetail?.UserDefAnsId;

                                if (!string.IsNullOrWhiteSpace(prevInspSecDetailUserDefAnsId))
                                {
                                    anyCopySectionDetails = true;
                                }

                                currentinspSecDetail.UserDefAnsId = prevInspSecDetailUserDefAnsId;
                            }

                            // An answer-list selection sets the detail's RiskRating from the
                            // library entry with the same QAL_ID. It also raises findingSclReq
                            // when that entry requires a finding.
                            if (!string.IsNullOrWhiteSpace(currentinspSecDetail.UserDefAnsId))
                            {
                                try
                                {
                                    currentinspSecDetail.RiskRating = CurrentInspection.QuestionAnswerListLibraries.FirstOrDefault(x => x.QAL_ID == currentinspSecDetail.UserDefAnsId)?.QALRiskRating;

                                    findingSclReq = findingSclReq || (CurrentInspection.QuestionAnswerListLibraries.FirstOrDefault(x => x.QAL_ID == currentinspSecDetail.UserDefAnsId)?.QalIsFindingRequired ?? false);

                                }
                                catch (Exception ex)
                                {
                                    var msg = ex;
                                }
                            }

                            // The reference number and question type are filled only when missing
                            // and are not counted as copied data.
                            if (currentinspSecDetail.QuestionReferenceNumber == null)
                            {
                                currentinspSecDetail.QuestionReferenceNumber = prevInspSecDetail?.QuestionReferenceNumber;
                            }

                            if (currentinspSecDetail.QuestionType == null)
                            {
                                currentinspSecDetail.QuestionType = prevInspSecDetail?.QuestionType;
                            }

                            // Any detail still without an identifier, new or existing, gets a
                            // fresh GUID string.
                            if (string.IsNullOrWhiteSpace(currentinspSecDetail.VsdId))
                            {
                                currentinspSecDetail.VsdId = Guid.NewGuid().ToString();
                            }

                            if (IsRecordNew)
                                CurrentInspection.VESInspSectionDeDetails.Add(currentinspSecDetail);
                        }

                        // The current section's live questions come from the template:
                        // question-type details that are not deleted. Their ids limit which
                        // current answers are scored.
                        var sectionQuestionDetails =
                            CurrentInspection.InspectionTemplateSectionDetails.Where(x => x.SectionId == currentInspectionSection.SecId
                            && x.DetailType == questionDetailType && !x.SdlIsDeleted).ToList();


                        if (sectionQuestionDetails != null && sectionQuestionDetails.Any())
                        {
                            var sectionDetailIds = sectionQuestionDetails.Select(x => x.SectionDetailId).ToList();

                            var currSecQuestions = CurrentInspection.VESInspSectionDeDetails.Where(x => x.VisId == currentInspectionSection.VisID
                            && x.Type == questionDetailType && sectionDetailIds.Contains(x.SdlId)).ToList();

                            if (currSecQuestions != null && currSecQuestions.Any())
                            {
                                // If the template lists questions but no matching answers exist
                                // yet, sectionQuestionsFilled stays true.
                                sectionQuestionsFilled = CheckAllMandatoryQuestionsAnswered(currSecQuestions, sectionQuestionDetails, IsGradingScaleApplicable);
                            }
                        }

                        // Question results are applied only to inspectable sections. Without a
                        // grading scale they decide CurrInspQuestionsFilled; in every case they
                        // are ANDed into the ratings result.
                        if (!currentInspectionSection.VisCouldNotInspect)
                        {
                            currentInspectionSection.IsQuestionsFilled = sectionQuestionsFilled;

                            if (!IsGradingScaleApplicable)
                            {
                                CurrInspQuestionsFilled = sectionQuestionsFilled;
                            }

                            CurrInspRatingsFilled = sectionQuestionsFilled && CurrInspRatingsFilled;
                        }

                    }

                    //--Images Attribute
                    if (!currentInspectionSection.VisCouldNotInspect)
                    {
                        // Photographs matter only when at least one image detail of the section is
                        // required. Then IsPhotographsFilled must be true for both ratings and
                        // questions to count as filled.
                        var imageDetailType = EnumHelper.GetKeyValue(VesInspectionDetailType.Image).ToString();

                        var sectionImageDetails =
                           CurrentInspection.InspectionTemplateSectionDetails.Where(x => x.SectionId == currentInspectionSection.SecId
                            && x.DetailType == imageDetailType).ToList();

                        if (sectionImageDetails != null && sectionImageDetails.Any())
                        {
                            if (sectionImageDetails.Any(x => x.IsRequired))
                            {
                                CurrInspRatingsFilled = currentInspectionSection.IsPhotographsFilled && CurrInspRatingsFilled;
                                CurrInspQuestionsFilled = currentInspectionSection.IsPhotographsFilled && CurrInspQuestionsFilled;
                            }
                        }
                    }

                    // Scale-driven finding needs are checked only when ConductInspection is set.
                    // Either the conditional rating's question-scale entry or the operational
                    // rating's section-scale entry can require a finding.
                    var isFindingSclReq =
                        currentInspectionSection.ConductInspection == null ? false :
                        (inspecitonTemplateScales?.FirstOrDefault(x => x.ScaleId == currentInspectionSection.ConditionalRating)
                        ?.IsFindingRequired ?? false)
                        || (inspecitonTemplateSectionScales?.FirstOrDefault(x => x.ScaleId == currentInspectionSection.OperationalRating)
                        ?.IsFindingRequired ?? false);

                    var IsFindingReq = (isFindingSclReq || findingSclReq);
                    // IsFindingsRequired is only ever set to true here, never cleared. Once
                    // findings are required, IsFindingsFilled must also hold for the section to be
                    // complete.
                    if (IsFindingReq)
                    {
                        currentInspectionSection.IsFindingsRequired = IsFindingReq;

                        if (!currentInspectionSection.VisCouldNotInspect)
                        {
                            CurrInspRatingsFilled = currentInspectionSection.IsFindingsFilled && CurrInspRatingsFilled;
                        }

                        CurrInspQuestionsFilled = currentInspectionSection.IsFindingsFilled && CurrInspQuestionsFilled;
                    }

                    // The section's completion flag is rewritten only when a grading scale applies
                    // or the previous section had questions; otherwise its stored value stands.
                    // With a grading scale the ratings result decides, and without one the
                    // questions result does.
                    if (IsGradingScaleApplicable || (prevInspectionQstSecDetails != null && prevInspectionQstSecDetails.Any()))
                    {
                        currentInspectionSection.VisIsInspectioncompleted =
                      IsGradingScaleApplicable ? CurrInspRatingsFilled : CurrInspQuestionsFilled;
                    }

                    // Overall completion needs both this section and every child section to be
                    // complete, as reported by the service.
                    var isAllChildCompleted = await _LocalInspectionService.IsAllChildInsepctionCompleted(currentInspectionSection.VisID);


                    currentInspectionSection.VisIsOverAllInpsectionCompleted =
                        currentInspectionSection.VisIsInspectioncompleted && isAllChildCompleted;
                    // This flag drives the parent re-check after the loop, so it must be set
                    // before the section is saved.
                    currentInspectionSection.IsCopySectiondetailsOccured = anyCopySectionDetails;

                    await _LocalInspectionService.SaveVesInspectionSectionDetails(currentInspectionSection);
                }

                i++;
                CompletionCallBack?.Invoke(i.ToString() + "/" + currInspectionCompletedSectionsCount.ToString());
            }

            // Only leaf sections (ChildsCount of zero or less) that received copied data are
            // considered. They are grouped by parent, and the first member of each group is passed
            // on, so the parent check runs once per distinct VisIdParent.
            if (CurrentInspection.VESInspSectionDetails != null && CurrentInspection.VESInspSectionDetails.Any(x => x.ChildsCount <= 0 && x.IsCopySectiondetailsOccured))
            {
                var childGroups = CurrentInspection.VESInspSectionDetails.Where(x => x.ChildsCount <= 0 && x.IsCopySectiondetailsOccured).GroupBy(x => x.VisIdParent);
                foreach (var key in childGroups)
                {
                    // On iOS a short delay is awaited before each parent check.
                    if (Device.RuntimePlatform == Device.iOS)
                        await Task.Delay(10);
                    await _LocalInspectionService.CheckAndSetParentInspectionComplete(key.FirstOrDefault());
                }
            }

            //Update Vessel Visit
            VesVisitDetails.IsPrevinspectionCopied = true;

            // The visit is flagged as copied before it is saved, and on iOS after a short delay.
            if (Device.RuntimePlatform == Device.iOS)
                await Task.Delay(50);
            await _LocalInspectionService.SaveVesselVisit(VesVisitDetails);
        }

        /// <summary>
        /// Returns whether a section's questions count as answered. A question scores 0 when every
        /// answer field is empty, or when its template detail requires a comment and both the text
        /// answer and the comment are blank. Otherwise it scores 1.
        /// </summary>
        public static bool CheckAllMandatoryQuestionsAnswered(List<VESInspectionSectionDetails> QuestionsList,
            List<InspectionTemplateSectionDetails> secDetails, bool isGradingScaleApplicable)
        {
            // Mandatory questions are counted from the template, and answered ones from the
            // supplied list. For example, 2 required template questions with 2 required answers
            // scoring 1 give true, but a required question with no answer row leaves 2 against 1
            // and gives false.
            var totalMandatoryQuestionsCount = secDetails.Count(x => x.IsRequired);
            var totalQuestionsCount = QuestionsList.Count();


            var answeredQuestionsCount = 0;
            var answeredMandatoryQuestionsCount = 0;


            try
            {

                // The template detail for each answer is found by SdlId. Only answers whose detail
                // is marked IsRequired add to the mandatory count. If an exception is thrown,
                // counting stops with the totals reached so far.
                QuestionsList.ForEach((item) =>
                {

                    var answered =
                        (item.NumericAnswer == null && string.IsNullOrWhiteSpace(item.TextAnswer)
                        && item.BooleanAnswer == null && item.DateAnswer == null
                        && string.IsNullOrWhiteSpace(item.ScaleAnswer) && item.UserDefAnsId == null)
                        ||
                        (secDetails.FirstOrDefault(x => x.SectionDetailId == item.SdlId).IsCommentRequired &&
                         string.IsNullOrWhiteSpace(item.TextAnswer) && string.IsNullOrWhiteSpace(item.Comment)) ? 0 : 1;


                    //--Question Answer Check
                    answeredQuestionsCount += answered;

                    var currInspSecDetail = secDetails.FirstOrDefault(x => x.SectionDetailId == item.SdlId);
                    if (currInspSecDetail != null)
                    {
                        if (currInspSecDetail.IsRequired)
                        {
                            answeredMandatoryQuestionsCount += answered;
                        }
                    }
                });


            }
            catch (Exception)
            {

            }



            // With no mandatory questions, the section is complete only when at least one answer
            // row exists and every row scored 1. An empty list gives false.
            if (totalMandatoryQuestionsCount == 0)
            {
                return totalQuestionsCount > 0 && totalQuestionsCount == answeredQuestionsCount ? true : false;
            }

            return totalMandatoryQuestionsCount == answeredMandatoryQuestionsCount;


        }
    }
}
