/*
 * Maps an inspection section and its question-level answer rows to sqlite-net tables as
 * change-notifying objects whose setters go through SetProperty. A section points to a template
 * section, two rating scales, a particular, a visit and optionally a parent section. It owns a
 * list of detail rows, linked back by their VisId, and a findings list. SQLiteNetExtensions
 * resolves these links from the foreign-key columns. Remarks, text answers and comments are passed
 * through an HTML-to-text conversion whenever they are read. A third class maps the same details
 * table with only its key columns.
 */
using System;
using System.Collections.Generic;
using SQLite;
using Inspection.Management.Common;
using Inspection.Management.Models.BaseModels;
using Inspection.Management.Models.Entities.Dbo;
using Prism.Mvvm;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;
namespace Inspection.Management.Model.Entities.Dbo
{
    /// <summary>
    /// One inspection section, stored in VESInspectionSection. Most members are plain notifying
    /// properties; the logic lives in the Remark accessors, the derived IsFindingsRequired flag and
    /// the private HTML conversion.
    /// </summary>
    [Table("VESInspectionSection")]
    public class VESInspectionSection : BaseDboEntities
    {
        #region  New Declartaion
        /// <summary>
        /// Backing fields for the properties below. Each is written only through SetProperty, with
        /// two exceptions: _VisCouldNotInspect, which SetVisCouldNotInspect assigns directly, and
        /// _Remark, which the Remark getter overwrites.
        /// </summary>
        private int _ChildsCount;
        private bool _IsRatingsFilled;
        private bool _IsChildRatingsFilled;
        private bool _IsPhotographsFilled;
        private bool _IsQuestionsFilled;
        private bool _IsFindingsFilled;
        private bool _IsQuestionManadatory;
        private bool _IsPhotographsMandatory;

        private bool _IsChildFindingRequired;
        private bool _IsChildFindingsFilled;
        private bool _IsChildPhotographsFilled;
        private bool _IsChildQuestionsFilled;

        private int _ChildMandatoryCount;
        private bool _IsChildMandatoryCompleted;


        private int _TotalChildSectionsInspectionCompleted;

        private string _SequenceStr;
        private bool _VisCouldNotInspect;
        private bool _VisIsInspectioncompleted;

        private bool _VisIsOverAllInpsectionCompleted;

        private bool _IsCopySectiondetailsOccured;
        private bool _IsFindingsRequired;

        /// <summary>
        /// Backing fields of the two [Ignore] tab flags. They are not persisted, and they reach
        /// stored data only through IsFindingsRequired, which SetFindingsRequired keeps equal to
        /// their OR.
        /// </summary>
        private bool _IsGeneralTabFindingsRequired;
        private bool _IsQuestionTabFindingsRequired;

        private string _VisIdCompleteSequence;
        private string _VisIdCSVHIerarchy;
        private string _SystemAreaId;
        private List<RiskManDefic> _FindingsList;

        private bool? _IsGradingScaleApplicable;

        private bool _IsDetailsMandatory;

        private int _ChildQuestionMandatoryCount;
        private int _ChildPhotoMandatoryCount;

        private int _ChildPhotoMandatoryCompletedCount;

        private int _ChildQuestionMandatoryFilled;

        private string _ConditionalRating;
        private string _ConductInspection;
        private string _OperationalRating;
        private string _PtrId;
        private string _Remark;
        private string _SecId;
        private InspectionTemplateSection _SectionDetails;
        private decimal? _Sequence;
        private VesParticular _VesParticular;
        private string _VisId;
        private string _VisIdParent;
        private string _VstId;
        private InspectionTemplateScale _ConditionRatingDetail;
        private List<VESInspectionSectionDetails> _InspectionSectionDetails;
        private InspectionTemplateScale _OperationRatingDetails;
        #endregion

        public VESInspectionSection()
        {
            onInitialize();
        }

        private void onInitialize()
        {
        }

        #region Public Property

        [Column("VIS_ChildsCount")]
        public int ChildsCount
        {
            get => _ChildsCount;
            set => SetProperty(ref _ChildsCount, value);
        }

        public bool IsRatingsFilled
        {
            get => _IsRatingsFilled;
            set => SetProperty(ref _IsRatingsFilled, value);
        }

        public bool IsChildRatingsFilled
        {
            get => _IsChildRatingsFilled;
            set => SetProperty(ref _IsChildRatingsFilled, value);
        }

        public bool IsPhotographsFilled
        {
            get => _IsPhotographsFilled;
            set => SetProperty(ref _IsPhotographsFilled, value);
        }

        public bool IsQuestionsFilled
        {
            get => _IsQuestionsFilled;
            set => SetProperty(ref _IsQuestionsFilled, value);
        }

        public bool IsFindingsFilled
        {
            get => _IsFindingsFilled;
            set => SetProperty(ref _IsFindingsFilled, value);
        }

        public bool IsQuestionManadatory
        {
            get => _IsQuestionManadatory;
            set => SetProperty(ref _IsQuestionManadatory, value);
        }

        public bool IsPhotographsMandatory
        {
            get => _IsPhotographsMandatory;
            set => SetProperty(ref _IsPhotographsMandatory, value);
        }

        public bool IsChildFindingRequired
        {
            get => _IsChildFindingRequired;
            set => SetProperty(ref _IsChildFindingRequired, value);
        }

        public bool IsChildFindingsFilled
        {
            get => _IsChildFindingsFilled;
            set => SetProperty(ref _IsChildFindingsFilled, value);
        }

        public bool IsChildPhotographsFilled
        {
            get => _IsChildPhotographsFilled;
            set => SetProperty(ref _IsChildPhotographsFilled, value);
        }

        public bool IsChildQuestionsFilled
        {
            get => _IsChildQuestionsFilled;
            set => SetProperty(ref _IsChildQuestionsFilled, value);
        }

        [Column("VIS_ChildMandatoryCount")]
        public int ChildMandatoryCount
        {
            get => _ChildMandatoryCount;
            set => SetProperty(ref _ChildMandatoryCount, value);
        }

        [Column("VIS_IsChildMandatoryCompleted")]
        public bool IsChildMandatoryCompleted
        {
            get => _IsChildMandatoryCompleted;
            set => SetProperty(ref _IsChildMandatoryCompleted, value);
        }

        [Column("TotalChildSectionsInspectionCompleted")]
        public int TotalChildSectionsInspectionCompleted
        {
            get => _TotalChildSectionsInspectionCompleted;
            set => SetProperty(ref _TotalChildSectionsInspectionCompleted, value);
        }
        /// <summary>
        /// Capped at 140 characters in the table. Both the getter and the setter run
        /// CheckValidCharacters, so the field and the value callers read have both passed that
        /// filter.
        /// </summary>
        [Column("VIS_Remark"), MaxLength(140)]
        public string Remark
        {
            get
            {
                try
                {
                    // The getter writes the filtered text back into the field without raising a
                    // change notification, so reading Remark can alter _Remark itself; the
                    // HTML-to-text result is returned but never stored.
                    _Remark = CommonFunctions.CheckValidCharacters(_Remark);
                    return HtmlToPlainText(_Remark);
                }
                catch(Exception)
                {
                    // Any failure in filtering or conversion falls back to the field as it stands.
                    // That field is already filtered if CheckValidCharacters succeeded and only
                    // the HTML conversion threw.
                    return _Remark;
                }
            }

            set
            {
                // Filtering runs before SetProperty, so change detection compares filtered values:
                // text that filters to the current value raises no notification.
                value = CommonFunctions.CheckValidCharacters(value);
                if (SetProperty(ref _Remark, value))
                {
                    try
                    {
                    }
                    catch(Exception)
                    {

                    }
                }
            }
        }
        /// <summary>
        /// Nullable, so a section row may carry no sequence. SequenceStr is a separate field, and
        /// nothing in this class derives it from this value.
        /// </summary>
        [Column("VIS_Sequence")]
        public decimal? Sequence
        {
            get => _Sequence;
            set => SetProperty(ref _Sequence, value);
        }

        public string SequenceStr
        {
            get => _SequenceStr;
            set => SetProperty(ref _SequenceStr, value);
        }

        /// <summary>
        /// Text primary key. Detail rows refer to it through their VisId, and child sections refer
        /// to it through VisIdParent.
        /// </summary>
        [Column("VIS_ID"), PrimaryKey]
        public string VisID
        {
            get => _VisId;
            set => SetProperty(ref _VisId, value);
        }

        [Column("VIS_CouldNotInspect")]
        public bool VisCouldNotInspect
        {
            get => _VisCouldNotInspect;
            set => SetProperty(ref _VisCouldNotInspect, value);
        }

        /// <summary>
        /// Assigns the field and raises the VisCouldNotInspect notification every time, even when
        /// the value is unchanged. The property setter instead leaves this to SetProperty's change
        /// check.
        /// </summary>
        public void SetVisCouldNotInspect(bool value)
        {
            _VisCouldNotInspect = value;
            RaisePropertyChanged(nameof(VisCouldNotInspect)); 
        }

        [Column("VIS_IsInspectioncompleted")]
        public bool VisIsInspectioncompleted
        {
            get => _VisIsInspectioncompleted;
            set => SetProperty(ref _VisIsInspectioncompleted, value);
        }

        [Column("VIS_IsOverAllInpsectionCompleted")]
        public bool VisIsOverAllInpsectionCompleted
        {
            get => _VisIsOverAllInpsectionCompleted;
            set => SetProperty(ref _VisIsOverAllInpsectionCompleted, value);
        }



        [Column("VIS_IsCopySectiondetailsOccured")]
        public bool IsCopySectiondetailsOccured
        {
            get => _IsCopySectiondetailsOccured;
            set => SetProperty(ref _IsCopySectiondetailsOccured, value);
        }

        /// <summary>
        /// Two rating keys point at InspectionTemplateScale, so the OneToOne properties below name
        /// their key explicitly to tell the two relations apart.
        /// </summary>
        [Column("SCL_ID_ConditionalRating"), ForeignKey(typeof(InspectionTemplateScale))]
        public string ConditionalRating
        {
            get => _ConditionalRating;
            set => SetProperty(ref _ConditionalRating, value);
        }

        [Column("IAL_ID_ConductInspection"), ForeignKey(typeof(InspectionAttributeLookup))]
        public string ConductInspection
        {
            get => _ConductInspection;
            set => SetProperty(ref _ConductInspection, value);
        }

        [Column("SCL_ID_OperationalRating"), ForeignKey(typeof(InspectionTemplateScale))]
        public string OperationalRating
        {
            get => _OperationalRating;
            set => SetProperty(ref _OperationalRating, value);
        }

        [Column("PTR_ID"), ForeignKey(typeof(VesParticular))]
        public string PtrId
        {
            get => _PtrId;
            set => SetProperty(ref _PtrId, value);
        }

        [Column("SEC_ID"), ForeignKey(typeof(InspectionTemplateSection))]
        public string SecId
        {
            get => _SecId;
            set => SetProperty(ref _SecId, value);
        }

        /// <summary>
        /// Self-referencing key: a section can hang under another section of the same table, which
        /// lets sections form a tree.
        /// </summary>
        [Column("VIS_ID_Parent"), ForeignKey(typeof(VESInspectionSection))]
        public string VisIdParent
        {
            get => _VisIdParent;
            set => SetProperty(ref _VisIdParent, value);
        }

        [Column("VST_ID"), ForeignKey(typeof(VesVisit))]
        public string VstId
        {
            get => _VstId;
            set => SetProperty(ref _VstId, value);
        }


        [Column("PGR_ID"), ForeignKey(typeof(SystemAreas))]
        public string SystemAreaId
        {
            get => _SystemAreaId;
            set => SetProperty(ref _SystemAreaId, value);
        }

        /// <summary>
        /// Derived flag. SetFindingsRequired overwrites it with the OR of the two tab flags
        /// whenever either flag changes, so a value assigned here directly lasts only until the
        /// next tab-flag change.
        /// </summary>
        public bool IsFindingsRequired
        {
            get => _IsFindingsRequired;
            set => SetProperty(ref _IsFindingsRequired, value);
        }   
          
        /// <summary>
        /// Not persisted. Recomputation runs only when SetProperty reports a change, so assigning
        /// the same value again leaves IsFindingsRequired as it is.
        /// </summary>
        [Ignore]
        public bool IsGeneralTabFindingsRequired
        {
            get => _IsGeneralTabFindingsRequired;
            set 
            {
                if(SetProperty(ref _IsGeneralTabFindingsRequired, value))
                {
                    SetFindingsRequired();
                }
            }   
        }
        /// <summary>
        /// Example: general tab true and questions tab false give true. Setting the general tab to
        /// false calls this again and gives false. Calling it directly resyncs the flag after
        /// IsFindingsRequired was assigned on its own.
        /// </summary>
        public void SetFindingsRequired()
        {
            IsFindingsRequired = IsGeneralTabFindingsRequired || IsQuestionsTabFindingsRequired;
        }
        /// <summary>
        /// Mirrors IsGeneralTabFindingsRequired: it is ignored by the table mapping, and any change
        /// re-derives IsFindingsRequired.
        /// </summary>
        [Ignore]
        public bool IsQuestionsTabFindingsRequired
        {
            get => _IsQuestionTabFindingsRequired;
            set 
            {
                if (SetProperty(ref _IsQuestionTabFindingsRequired, value))
                {
                    SetFindingsRequired();
                }
            }   
        }

        [Column("VisIdCompleteSequence")]
        public string VisIdCompleteSequence
        {
            get => _VisIdCompleteSequence;
            set => SetProperty(ref _VisIdCompleteSequence, value);
        }

        /// <summary>
        /// Capped at 140 characters in the table, like Remark.
        /// </summary>
        [Column("VIS_ID_CsvHIerarchy"), MaxLength(140)]
        public string VisIdCSVHIerarchy
        {
            get => _VisIdCSVHIerarchy;
            set => SetProperty(ref _VisIdCSVHIerarchy, value);
        }
        #endregion


        /// <summary>
        /// Filled by SQLiteNetExtensions from the ConditionalRating key and null until relations
        /// are read. Nothing in this class keeps the object and the key in step.
        /// </summary>
        [OneToOne(nameof(ConditionalRating))]
        public InspectionTemplateScale ConditionalRatingDetail
        {
            get => _ConditionRatingDetail;
            set => SetProperty(ref _ConditionRatingDetail, value);
        }

        /// <summary>
        /// Resolved from VESInspectionSectionDetails rows whose VisId foreign key holds this
        /// section's VisID.
        /// </summary>
        [OneToMany]
        public List<VESInspectionSectionDetails> InspectionSectionDetails
        {
            get => _InspectionSectionDetails;
            set => SetProperty(ref _InspectionSectionDetails, value);
        }

        [OneToMany]
        public List<RiskManDefic> FindingsList
        {
            get => _FindingsList;
            set => SetProperty(ref _FindingsList, value);
        }

        [OneToOne(nameof(OperationalRating))]
        public InspectionTemplateScale OperationRatingDetails
        {
            get => _OperationRatingDetails;
            set => SetProperty(ref _OperationRatingDetails, value);
        }

        [OneToOne(nameof(SecId))]
        public InspectionTemplateSection SectionDetails
        {
            get => _SectionDetails;
            set => SetProperty(ref _SectionDetails, value);
        }

        [OneToOne(nameof(PtrId))]
        public VesParticular VesParticular
        {
            get => _VesParticular;
            set => SetProperty(ref _VesParticular, value);
        }
        /// <summary>
        /// Nullable, so null is a third state distinct from false, and callers must handle it
        /// separately.
        /// </summary>
        [Column("TPL_GradingScaleApplicable")]
        public bool? IsGradingScaleApplicable
        {
            get => _IsGradingScaleApplicable;
            set => SetProperty(ref _IsGradingScaleApplicable, value);
        }
        public bool IsDetailsMandatory
        {
            get => _IsDetailsMandatory;
            set => SetProperty(ref _IsDetailsMandatory, value);
        }

        public int ChildQuestionMandatoryCount
        {
            get => _ChildQuestionMandatoryCount;
            set => SetProperty(ref _ChildQuestionMandatoryCount, value);
        }

        public int ChildPhotoMandatoryCount
        {
            get => _ChildPhotoMandatoryCount;
            set => SetProperty(ref _ChildPhotoMandatoryCount, value);
        }

        public int ChildPhotoMandatoryCompletedCount
        {
            get => _ChildPhotoMandatoryCompletedCount;
            set => SetProperty(ref _ChildPhotoMandatoryCompletedCount, value);
        }

        public int ChildQuestionMandatoryFilled
        {
            get => _ChildQuestionMandatoryFilled;
            set => SetProperty(ref _ChildQuestionMandatoryFilled, value);
        }
        #region Private Method
        /// <summary>
        /// Returns the input untouched when it is null, blank, or has no HTML according to
        /// ContainsHTML. Otherwise it round-trips the text through Telerik's HTML import and
        /// plain-text export, then strips leftover markup with regular expressions. Exceptions
        /// propagate to the calling getter, which catches them.
        /// </summary>
        private static string HtmlToPlainText(string html)
        {
            string plainText = html;
            if (!string.IsNullOrWhiteSpace(html) && CommonFunctions.ContainsHTML(html))
            {
                var converterToTxt = new Telerik.Windows.Documents.Flow.FormatProviders.Txt.TxtFormatProvider();
                var converterToHtml = new Telerik.Windows.Documents.Flow.FormatProviders.Html.HtmlFormatProvider();
                // The export yields text. The regex steps then remove style blocks (the pattern
                // allows no '<' inside the block, so a style body containing '<' is left to the
                // generic tag pass) and decode entities.
                plainText = converterToTxt.Export(converterToHtml.Import(html));
                //convert all `<style>..</style>` tags
                plainText = System.Text.RegularExpressions.Regex.Replace(plainText, @"<style[^<]*</style\s*>", string.Empty);

                //convert new lines for valid tags
                System.Text.RegularExpressions.Regex line = new System.Text.RegularExpressions.Regex(@"<(br|BR)\s{0,1}\/{0,1}>", System.Text.RegularExpressions.RegexOptions.Multiline);
                //convert all rest of tags
                System.Text.RegularExpressions.Regex tags = new System.Text.RegularExpressions.Regex(@"<[^>]*(>|$)", System.Text.RegularExpressions.RegexOptions.Multiline);
                //remove rest of invalid tags \W\n\r
                System.Text.RegularExpressions.Regex whitespace = new System.Text.RegularExpressions.Regex(@"(>|$)(\W|\n|\r)+<", System.Text.RegularExpressions.RegexOptions.Multiline);

                //start replacement
                plainText = System.Net.WebUtility.HtmlDecode(plainText);
                // Decoding ran first, so entity-encoded markup such as &lt;b&gt; is now a real tag
                // and is removed below. This step collapses any run of non-word characters between
                // a '>' or a line end and the next '<', e.g. '</p>  \n  <p>' becomes '</p><p>'.
                plainText = whitespace.Replace(plainText, "><");
                // Each <br>, <BR>, <br/> or <br /> becomes Environment.NewLine before the
                // catch-all pass. Mixed case such as <Br> does not match and is simply deleted by
                // the next step.
                plainText = line.Replace(plainText, Environment.NewLine);
                // Deletes every remaining tag. An unmatched '<' removes everything up to the next
                // '>' or, if none follows, to the end of the text, e.g. 'a < b' becomes 'a '.
                plainText = tags.Replace(plainText, string.Empty);
                // Removes every occurrence of 'Untitled', including inside ordinary text, e.g.
                // 'Untitled area' becomes ' area'.
                if (plainText.Contains("Untitled"))
                {
                    plainText = plainText.Replace("Untitled", "");
                }
            }

            return plainText;
        } 
        #endregion
    }

    /// <summary>
    /// One answer row of a section, stored in VESInspectionSectionDetails and linked to its section
    /// by VisId. The answer itself can sit in the boolean, date, numeric, scale, text or
    /// user-defined column.
    /// </summary>
    [Table("VESInspectionSectionDetails")]
    public class VESInspectionSectionDetails : BaseDboEntities
    {
        #region Private variables
        private decimal? _RiskRating;
        private string _VsdId;
        private string _Vsd_ID_DB;
        private bool? _BooleanAnswer;
        private bool _IsBooleanFilled;
        private string _Comments;
        private DateTime? _DateAnswer;
        private string _Description;
        private decimal? _NumericAnswer;
        private string _ScaleAnswer;
        private string _UserDefAnsId;
        private bool _IsFindingImage;
        private string _QuestionReferenceNumber;
        private string _QuestionType;
        private string _SdlId;
        private decimal _Sequence;
        private string _TextAnswer;
        private string _Type;
        private string _VisId;

        /// <summary>
        /// Starts as null rather than an empty list until attachments are loaded or assigned, so
        /// callers must check for null before enumerating.
        /// </summary>
        private List<DocAttachment> _ImageDetails=null;

        #endregion
        #region Public Property


        public decimal? RiskRating
        {
            get => _RiskRating;
            set => SetProperty(ref _RiskRating, value);
        }

        [Column("VSD_ID")]
        [PrimaryKey]
        public string VsdId
        {
            get => _VsdId;
            set => SetProperty(ref _VsdId, value);
        }

        public string Vsd_ID_DB
        {
            get => _Vsd_ID_DB;
            set => SetProperty(ref _Vsd_ID_DB, value);
        }


        [Column("VSD_BooleanAnswer")]
        public bool? BooleanAnswer
        {
            get => _BooleanAnswer;
            set => SetProperty(ref _BooleanAnswer, value);
        }

        /// <summary>
        /// Not derived from BooleanAnswer anywhere in this class; it is set on its own.
        /// </summary>
        public bool IsBooleanFilled
        {
            get => _IsBooleanFilled;
            set => SetProperty(ref _IsBooleanFilled, value);
        }




        /// <summary>
        /// Stored as given by the setter but converted to plain text on every read. Anything
        /// reading through the property, including sqlite-net when it saves the row, gets the
        /// converted text; the raw markup stays only in the field.
        /// </summary>
        [Column("VSD_Comment")]
        public string Comment
        {
            get
            {
                try
                {
                    return HtmlToPlainText(_Comments);
                }
                catch(Exception)
                {
                    // If conversion throws, the raw stored text is returned instead, so reading a
                    // comment the converter rejects does not fail.
                    return _Comments;
                }
            }
            // No character filtering on write, unlike Remark; change detection compares the raw
            // strings.
            set => SetProperty(ref _Comments, value);
        }

        [Column("VSD_DateAnswer")]
        public DateTime? DateAnswer
        {
            get => _DateAnswer;
            set => SetProperty(ref _DateAnswer, value);
        }

        [Column("VSD_Description")]
        public string Description
        {
            get => _Description;
            set => SetProperty(ref _Description, value);
        }

        [Column("VSD_NumericAnswer")]
        public decimal? NumericAnswer
        {
            get => _NumericAnswer;
            set => SetProperty(ref _NumericAnswer, value);
        }

        [Column("VSD_ScaleAnswer")]
        public string ScaleAnswer
        {
            get => _ScaleAnswer;
            set => SetProperty(ref _ScaleAnswer, value);
        }


        [Column("VSD_UserDefinedAnswer")]
        public string UserDefAnsId
        {
            get => _UserDefAnsId;
            set => SetProperty(ref _UserDefAnsId, value);
        }
        
        [Column("VSD_Sequence")]
        public decimal Sequence
        {
            get => _Sequence;
            set => SetProperty(ref _Sequence, value);
        }
        
        /// <summary>
        /// Same read-side conversion and exception fallback as Comment.
        /// </summary>
        [Column("VSD_TextAnswer")]
        public string TextAnswer
        {
            get
            {
                try
                {
                    return HtmlToPlainText(_TextAnswer);
                }
                catch(Exception)
                {
                    return _TextAnswer;
                }
            }
            set=> SetProperty(ref _TextAnswer, value);
        }

        [Column("IAL_ID_QuestionType"), ForeignKey(typeof(InspectionAttributeLookup))]
        public string QuestionType
        {
            get => _QuestionType;
            set => SetProperty(ref _QuestionType, value);
        }

        [Column("SDL_ID")]
        public string SdlId
        {
            get => _SdlId;
            set => SetProperty(ref _SdlId, value);
        }


        [Column("IAL_ID_Type"), ForeignKey(typeof(InspectionAttributeLookup))]
        public string Type
        {
            get => _Type;
            set => SetProperty(ref _Type, value);
        }

        /// <summary>
        /// The key that the section's OneToMany InspectionSectionDetails list is resolved through.
        /// </summary>
        [Column("VIS_ID"), ForeignKey(typeof(VESInspectionSection))]
        public string VisId
        {
            get => _VisId;
            set => SetProperty(ref _VisId, value);
        }

        public bool IsFindingImage
        {
            get => _IsFindingImage;
            set => SetProperty(ref _IsFindingImage, value);
        }

        [Column("VSD_QuestionReferenceNumber")]
        public string QuestionReferenceNumber
        {
            get => _QuestionReferenceNumber;
            set => SetProperty(ref _QuestionReferenceNumber, value);
        }
        /// <summary>
        /// Computed on each read from the converted TextAnswer and Comment, e.g. TextAnswer null
        /// and Comment 'ok' give true. It has no setter or backing field, so it raises no
        /// notification when either source changes.
        /// </summary>
        public bool IsTextAnswerFilled => !string.IsNullOrWhiteSpace(TextAnswer) || !string.IsNullOrWhiteSpace(Comment);
        #endregion

        [OneToMany]
        public List<DocAttachment> ImageDetails
        {
            get => _ImageDetails;
            set => SetProperty(ref _ImageDetails, value);
        }
        #region Private method
        /// <summary>
        /// Same conversion as the section's HtmlToPlainText, except that there is no separate pass
        /// removing style blocks.
        /// </summary>
        private static string HtmlToPlainText(string html)
        {
            string plainText = html;
            if (!string.IsNullOrWhiteSpace(html) && CommonFunctions.ContainsHTML(html))
            {
                var converterToTxt = new Telerik.Windows.Documents.Flow.FormatProviders.Txt.TxtFormatProvider();
                var converterToHtml = new Telerik.Windows.Documents.Flow.FormatProviders.Html.HtmlFormatProvider();
                plainText = converterToTxt.Export(converterToHtml.Import(html));

                //convert new lines for valid tags
                System.Text.RegularExpressions.Regex line = new System.Text.RegularExpressions.Regex(@"<(br|BR)\s{0,1}\/{0,1}>", System.Text.RegularExpressions.RegexOptions.Multiline);
                //convert all rest of tags
                System.Text.RegularExpressions.Regex tags = new System.Text.RegularExpressions.Regex(@"<[^>]*(>|$)", System.Text.RegularExpressions.RegexOptions.Multiline);
                //remove rest of invalid tags \W\n\r
                System.Text.RegularExpressions.Regex whitespace = new System.Text.RegularExpressions.Regex(@"(>|$)(\W|\n|\r)+<", System.Text.RegularExpressions.RegexOptions.Multiline);

                //start replacement
                plainText = System.Net.WebUtility.HtmlDecode(plainText);
                // Same order as in the section's copy: decode, collapse gaps between tags, turn br
                // tags into line breaks, strip remaining tags, then drop 'Untitled'.
                plainText = whitespace.Replace(plainText, "><");
                plainText = line.Replace(plainText, Environment.NewLine);
                plainText = tags.Replace(plainText, string.Empty);
                if(plainText.Contains("Untitled"))
                {
                    plainText = plainText.Replace("Untitled", "");
                }
            }

            return plainText;
        } 
        #endregion
    }
    /// <summary>
    /// A second mapping of the VESInspectionSectionDetails table that declares only VSD_ID and
    /// Vsd_ID_DB, so reads and writes through it involve just those two columns of a details row.
    /// </summary>
    [Table("VESInspectionSectionDetails")]
    public class VESInspectionSectionDetailsTemp : BaseDboEntities
    {
        #region Private variables

        private string _VsdId;
        private string _Vsd_ID_DB;
        #endregion
        #region Public Property

        [Column("VSD_ID")]
        [PrimaryKey]
        public string VsdId
        {
            get => _VsdId;
            set => SetProperty(ref _VsdId, value);
        }

        public string Vsd_ID_DB
        {
            get => _Vsd_ID_DB;
            set => SetProperty(ref _Vsd_ID_DB, value);
        }
        #endregion
    }
}
