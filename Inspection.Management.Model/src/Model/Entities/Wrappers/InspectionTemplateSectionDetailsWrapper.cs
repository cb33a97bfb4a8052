/*
 * Wraps a template question for binding and keeps its answer record, Details, in step with
 * UI-facing properties. The numeric text, yes/no flags, scale condition and user-defined list
 * choice each write through to Details when they change. The constructor instead fills those
 * backing fields directly and raises change notifications, so loading a saved answer does not
 * write it back. The question type comes from the entity's QuestionType. It selects which answer
 * GetFormatedStrAnswer turns into a read-only summary and which colour it sets. Two commands set
 * the yes/no flags, and a third opens a date picker that writes Details.DateAnswer.
 */
using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Model.Entities.Interfaces;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Helper;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.Model.Entities.Wrappers
{
    public class InspectionTemplateSectionDetailsWrapper : BaseEntityWrapper<InspectionTemplateSectionDetails>
    {
        private SectionHierarchy _SectionHierarchyQuesGrid;
        private decimal _TotalRiskratingCount = 0;
        private string _RiskRatingColor;
        private int _TotalFindingsCount;
        private int _TotalAttchmentsCount;
        /// <summary>
        /// Starts as an empty record, so the setters and the constructor can write into Details
        /// even when no saved answer is passed in.
        /// </summary>
        private VESInspectionSectionDetails _Details = new VESInspectionSectionDetails();
        private SectionHierarchy _ParentInspectionDetail;
        private string _StrNumericAnswer;
        private bool _IsRiskRatingApplicable;
        private bool _YesAnswer;
        private bool _NoAnswer;
        private QuestionAnswerType _QuestionAnswerType;
        private InspectionTemplateScale _SelectedCondition;
        private bool _CanExpand = true;
        private QuestionAnswerListLibraryDbo _PreviousUserDefinedAns;
        /// <summary>
        /// Runs after a newly chosen list answer has been written into Details; it receives this
        /// wrapper and does nothing unless a caller assigns it.
        /// </summary>
        public Action<InspectionTemplateSectionDetailsWrapper> SelectedUserdefinedChanged;
        private QuestionAnswerListLibraryDbo _SelectedUserDefinedAns = null;
        private List<QuestionAnswerListLibraryDbo> _UserDefinedAnsList = null;
        private bool _IsCommentsMandatory;
        private DateTime? _StartDate;
        private string _FormatedStrAnswer;
        private bool _IsTextQuestionType;
        private string _SectionName;
        private string _HierarchyBreadCrumbQuesGrid;
        private int _FindingsCountQuesGrid = 0;
        private int _AttchmentsCountQuesGrid = 0;
        private string _RemarkQuesGrid;
        private bool _IsEditable;
        private string _QuestionSectionname;
        DelegateCommand _SelectDateCommand;
        DelegateCommand<bool?> _YesClickCommand;
        DelegateCommand<bool?> _NoClickCommand;
        /// <summary>
        /// -1 means nothing chosen; only 0 (yes) and 1 (no) change the answer flags, and any other
        /// index is stored without effect.
        /// </summary>
        int _SelectedYesNoIndex = -1;

        public VESInspectionSectionDetails Details
        {
            get { return _Details; }
            set { SetProperty(ref _Details, value); }
        }

        public SectionHierarchy SectionHierarchyQuesGrid
        {
            get { return _SectionHierarchyQuesGrid; }
            set { SetProperty(ref _SectionHierarchyQuesGrid, value); }
        }

        public Decimal TotalRiskratingCount
        {
            get { return _TotalRiskratingCount; }
            set { SetProperty(ref _TotalRiskratingCount, value); }
        }

        public string RatingColor
        {
            get { return _RiskRatingColor; }
            set { SetProperty(ref _RiskRatingColor, value); }
        }

        public int TotalFindingsCount
        {
            get { return _TotalFindingsCount; }
            set { SetProperty(ref _TotalFindingsCount, value); }
        }
        public int TotalAttchmentsCount
        {
            get { return _TotalAttchmentsCount; }
            set { SetProperty(ref _TotalAttchmentsCount, value); }
        }

        public SectionHierarchy ParentInspectionDetail
        {
            get { return _ParentInspectionDetail; }
            set { SetProperty(ref _ParentInspectionDetail, value); }
        }
        /// <summary>
        /// Blank text clears Details.NumericAnswer. Other text must first parse as a float in the
        /// current culture. If it does not parse, neither the text nor Details changes, so the
        /// property keeps its previous value. A value float accepts but decimal cannot hold, such
        /// as a very large negative number, also leaves both unchanged.
        /// </summary>
        public string StrNumericAnswer
        {
            get { return _StrNumericAnswer; }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    Details.NumericAnswer = null;
                    SetProperty(ref _StrNumericAnswer, value);
                }
                else if (float.TryParse(value, out float val))
                {
                    // Large entries are clamped: typing "5000000000" keeps that text on screen but
                    // stores 999999999 in Details.
                    if (val > 999999999)
                    {
                        var MaxValue = Convert.ToDecimal("999999999");
                        var MaxRoundVal = Decimal.Round(MaxValue, 2);
                        Details.NumericAnswer = MaxRoundVal;
                        SetProperty(ref _StrNumericAnswer, value);
                    }
                    else if (decimal.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out decimal decVal))
                    {
                        var ValRoundVal = Decimal.Round(decVal, 2);
                        Details.NumericAnswer = ValRoundVal;
                        SetProperty(ref _StrNumericAnswer, value);
                    }

                }
            }
        }

        public bool IsRiskRatingApplicable
        {
            get { return _IsRiskRatingApplicable; }
            set { SetProperty(ref _IsRiskRatingApplicable, value); }
        }

        /// <summary>
        /// Each flag writes Details.BooleanAnswer only when it actually changes: YesAnswer stores
        /// its own value and NoAnswer stores the inverse, so whichever flag changed last decides
        /// the saved answer.
        /// </summary>
        public bool YesAnswer
        {
            get { return _YesAnswer; }
            set { if (SetProperty(ref _YesAnswer, value)) { Details.BooleanAnswer = value; } }
        }
        public bool NoAnswer
        {
            get { return _NoAnswer; }
            set { if (SetProperty(ref _NoAnswer, value)) { Details.BooleanAnswer = !value; } }
        }

        public QuestionAnswerType QuestionAnswerType
        {
            get { return _QuestionAnswerType; }
            set { SetProperty(ref _QuestionAnswerType, value); }
        }

        public InspectionTemplateScale SelectedCondition
        {
            get { return _SelectedCondition; }
            // Clearing the condition stores a null ScaleAnswer.
            set { if (SetProperty(ref _SelectedCondition, value)) { Details.ScaleAnswer = value?.ScaleId; } }
        }

        public QuestionAnswerListLibraryDbo PreviousUserDefinedAns
        {
            get { return _PreviousUserDefinedAns; }
            set { SetProperty(ref _PreviousUserDefinedAns, value); }
        }

        /// <summary>
        /// On a real change, the chosen entry's QAL_ID and QALRiskRating are copied into Details
        /// (both null when cleared), then SelectedUserdefinedChanged runs. Any exception, including
        /// one from the callback, is caught and dropped. If the second write or the callback
        /// throws, Details keeps whatever was written before it.
        /// </summary>
        public QuestionAnswerListLibraryDbo SelectedUserDefinedAns
        {
            get { return _SelectedUserDefinedAns; }
            set
            {
                if (SetProperty(ref _SelectedUserDefinedAns, value))
                {
                    try
                    {
                        Details.UserDefAnsId = SelectedUserDefinedAns?.QAL_ID;
                        Details.RiskRating = SelectedUserDefinedAns?.QALRiskRating;
                        SelectedUserdefinedChanged?.Invoke(this);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }
        }

        public List<QuestionAnswerListLibraryDbo> UserDefinedAnsList
        {
            get { return _UserDefinedAnsList; }
            set { SetProperty(ref _UserDefinedAnsList, value); }
        }

        public bool IsCommentsMandatory
        {
            get { return _IsCommentsMandatory; }
            set { SetProperty(ref _IsCommentsMandatory, value); }
        }
        public DateTime? StartDate
        {
            get { return _StartDate; }
            set { SetProperty(ref _StartDate, value); }
        }
        public string FormatedStrAnswer
        {
            get { return _FormatedStrAnswer; }
            set { SetProperty(ref _FormatedStrAnswer, value); }
        }
        public bool IsTextQuestionType
        {
            get { return _IsTextQuestionType; }
            set { SetProperty(ref _IsTextQuestionType, value); }
        }
        public string SectionName
        {
            get { return _SectionName; }
            set { SetProperty(ref _SectionName, value); }


        }
        public bool CanExpand
        {
            get { return _CanExpand; }
            set { SetProperty(ref _CanExpand, value); }
        }
        public string HierarchyBreadCrumbQuesGrid
        {
            get { return _HierarchyBreadCrumbQuesGrid; }
            set { SetProperty(ref _HierarchyBreadCrumbQuesGrid, value); }
        }
        public int FindingsCountQuesGrid
        {
            get { return _FindingsCountQuesGrid; }
            set { SetProperty(ref _FindingsCountQuesGrid, value); }
        }
        public int AttchmentsCountQuesGrid
        {
            get { return _AttchmentsCountQuesGrid; }
            set { SetProperty(ref _AttchmentsCountQuesGrid, value); }
        }
        public string RemarkQuesGrid
        {
            get { return _RemarkQuesGrid; }
            set { SetProperty(ref _RemarkQuesGrid, value); }
        }
        public bool IsEditable
        {
            get { return _IsEditable; }
            set { SetProperty(ref _IsEditable, value); }
        }
        public string QuestionSectionname
        {
            get { return _QuestionSectionname; }
            set { SetProperty(ref _QuestionSectionname, value); }
        }

        public DelegateCommand SelectDateCommand =>
            _SelectDateCommand ?? (_SelectDateCommand = new DelegateCommand(ExecuteSelectDateCommand));
        /// <summary>
        /// A null parameter sets YesAnswer to false. NoAnswer is left as it is, so
        /// Details.BooleanAnswer follows whichever flag changed last.
        /// </summary>
        public DelegateCommand<bool?> YesClickCommand =>
            _YesClickCommand ?? (_YesClickCommand = new DelegateCommand<bool?>((result) =>
            {
                YesAnswer = result.GetValueOrDefault();
            }));

        /// <summary>
        /// For 1 the sequence is NoAnswer = true, which writes false, then YesAnswer = false, which
        /// writes false again. For 0 both writes store true. Either order therefore leaves Details
        /// consistent with the chosen index.
        /// </summary>
        public int SelectedYesNoIndex
        {
            get { return _SelectedYesNoIndex; }
            set
            {
                if (SetProperty(ref _SelectedYesNoIndex, value))
                {
                    if (value == 1)
                    {
                        NoAnswer = true;
                        YesAnswer = false;
                    }
                    else if (value == 0)
                    {
                        YesAnswer = true;
                        NoAnswer = false;
                    }
                }
            }
        }

        public DelegateCommand<bool?> NoClickCommand =>
            _NoClickCommand ?? (_NoClickCommand = new DelegateCommand<bool?>((result) =>
            {
                NoAnswer = result.GetValueOrDefault();
            }));


        /// <summary>
        /// The entity must not be null, because IsCommentRequired is read directly. The other
        /// arguments are optional, and a null details keeps the empty record created by the field
        /// initializer.
        /// </summary>
        public InspectionTemplateSectionDetailsWrapper(InspectionTemplateSectionDetails entity,
            VESInspectionSectionDetails details,
            InspectionTemplateScale selectedCondition,
            List<QuestionAnswerListLibraryDbo> questionAnswerListLibraries = null,
            QuestionAnswerListLibraryDbo selectedUserDefinedAns = null) : base(entity)
        {
            IsCommentsMandatory = entity.IsCommentRequired;
            if (details != null)
            {
                Details = details;
                // Set through the field so the parsing setter does not round or clamp the saved
                // NumericAnswer again; a null answer becomes an empty string.
                _StrNumericAnswer = Convert.ToString(Details.NumericAnswer);
                RaisePropertyChanged("StrNumericAnswer");
                SetBooleanAnswer(Details.BooleanAnswer);
            }
            // Copied into Details whether or not a saved record was passed in.
            Details.QuestionReferenceNumber = entity?.ReferenceNo;
            // Must run before GetFormatedStrAnswer below, which branches on QuestionAnswerType.
            SetQuestionAnswerType();

            if (selectedCondition != null)
            {
                _SelectedCondition = selectedCondition;
                RaisePropertyChanged("SelectedCondition");
            }
            // An empty list is ignored, leaving UserDefinedAnsList null.
            if (questionAnswerListLibraries != null && questionAnswerListLibraries.Any())
            {
                UserDefinedAnsList = questionAnswerListLibraries;
            }
            if (selectedUserDefinedAns != null)
            {
                _SelectedUserDefinedAns = selectedUserDefinedAns;
                RaisePropertyChanged("SelectedUserDefinedAns");
            }
            // GetFormatedStrAnswer is private and called only here, so this summary and the
            // RatingColor it sets reflect the answer as it was at construction.
            FormatedStrAnswer = GetFormatedStrAnswer();
        }
        private decimal _ParentSequence;
        public decimal ParentSequence
        {
            get { return _ParentSequence; }
            set { SetProperty(ref _ParentSequence, value); }
        }
        /// <summary>
        /// Builds the display text for the current question type. Dates use "dd MMM yyyy", so the
        /// month abbreviation follows the current culture. Booleans give "Yes" or "No", numbers use
        /// "0.##" (12.50 gives "12.5", 3.00 gives "3"), and a missing value gives "". List and
        /// scale answers also set RatingColor from HexColor or the lookup attribute's Name, and
        /// Text sets IsTextQuestionType. Any other type returns "".
        /// </summary>
        private string GetFormatedStrAnswer()
        {
            string AnswerReturn = "";
            if (QuestionAnswerType == QuestionAnswerType.Date)
            {
                AnswerReturn = Details.DateAnswer.HasValue ? Details.DateAnswer.Value.ToString("dd MMM yyyy") : "";
            }
            else if (QuestionAnswerType == QuestionAnswerType.YesOrNo)
            {
                AnswerReturn = Details.BooleanAnswer.HasValue ? Details.BooleanAnswer.Value ? "Yes" : "No" : "";
            }
            else if (QuestionAnswerType == QuestionAnswerType.Numeric)
            {
                AnswerReturn = Details.NumericAnswer.HasValue ? Details.NumericAnswer.Value.ToString("0.##") : "";
            }
            else if (QuestionAnswerType == QuestionAnswerType.UserDefinedList)
            {
                RatingColor = SelectedUserDefinedAns?.HexColor;
                AnswerReturn = SelectedUserDefinedAns?.QalName;
            }
            else if (QuestionAnswerType == QuestionAnswerType.Scale)
            {
                RatingColor = SelectedCondition?.LookupAttribute?.Name;
                AnswerReturn = SelectedCondition?.Description;
            }
            else if (QuestionAnswerType == QuestionAnswerType.Text)
            {
                IsTextQuestionType = true;
                AnswerReturn = Details.TextAnswer;
            }
            return AnswerReturn;
        }

        /// <summary>
        /// The picker opens on the saved date, or on today when there is no saved date or it equals
        /// default(DateTime). The dialog's cancel button is labelled "Clear" and removes the
        /// answer. FormatedStrAnswer is not refreshed here.
        /// </summary>
        private async void ExecuteSelectDateCommand()
        {
            var config = new DatePromptConfig
            {
                SelectedDate = Details.DateAnswer.HasValue ? Details.DateAnswer.Value.Date == default(DateTime) ? DateTime.Today : Details.DateAnswer.Value.Date : DateTime.Now.Date,
                CancelText = "Clear",
                OkText = "Done",
                iOSPickerStyle = iOSPickerStyle.Compact,
            };
            var result = await UserDialogs.Instance.DatePromptAsync(config);

            if (result.Ok)
            {
                var selectedDate = result.SelectedDate;
                // A year of 1 (the DateTime default) from the picker is treated as no date.
                if (selectedDate.Year == 1)
                {
                    Details.DateAnswer = null;
                }
                else
                {
                    Details.DateAnswer = result.SelectedDate;
                }
            }
            else
            {
                // Reached when the user presses "Clear".
                Details.DateAnswer = null;
            }
        }
        /// <summary>
        /// With no entity or a blank QuestionType, QuestionAnswerType keeps its default enum value.
        /// </summary>
        private void SetQuestionAnswerType()
        {
            if (Entity != null && !string.IsNullOrWhiteSpace(Entity.QuestionType))
            {
                QuestionAnswerType = EnumHelper.ToEnumByKeyValue<QuestionAnswerType>(Entity.QuestionType);
            }
        }
        /// <summary>
        /// Sets the backing fields rather than the properties, so loading does not rewrite
        /// Details.BooleanAnswer, then raises the three notifications by hand. For example, true
        /// gives index 0, yes set and no cleared. A null answer changes nothing, leaving index -1
        /// and both flags false.
        /// </summary>
        private void SetBooleanAnswer(bool? answer)
        {
            if (answer.HasValue)
            {
                if (answer.GetValueOrDefault())
                {
                    _SelectedYesNoIndex = 0;
                    _YesAnswer = true;
                    _NoAnswer = false;
                }
                else
                {
                    _SelectedYesNoIndex = 1;
                    _YesAnswer = false;
                    _NoAnswer = true;
                }
                RaisePropertyChanged(nameof(YesAnswer));
                RaisePropertyChanged(nameof(NoAnswer));
                RaisePropertyChanged(nameof(SelectedYesNoIndex));
            }
        }
    }
}
