/*
 * Wraps one VESInspectionSection as a node in a displayable tree of sections and components, with
 * child nodes held in Children. Display text, sort keys and the inspect and mandatory flags are
 * derived from the entity's SectionDetails and VesParticular, and the breadcrumb, level and sort
 * keys are cached on first read. Counters, ratings and tree flags are plain bindable values set by
 * the owner. The owner attaches the three Action fields to hear about comment, scale selection and
 * could-not-inspect changes. The constructor subscribes to the entity so that Remark edits reach
 * IsCommentsFilled and CommnentsChanged.
 */
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Helper;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Inspection.Management.Model.Entities.Shared
{
    public class SectionHierarchy : BaseEntityWrapper<VESInspectionSection>
    {
        /// <summary>
        /// The owner assigns these callbacks after construction; each is invoked with this node,
        /// and a null callback is skipped.
        /// </summary>
        public Action<SectionHierarchy> CommnentsChanged;
        public Action<SectionHierarchy> SelectedScaleItemChanged;
        public Action<SectionHierarchy> CNICheckChanged;
        /// <summary>
        /// _IsCollapsed starts true, so nodes start collapsed. _Children starts as an empty
        /// collection, so Children is never null unless a caller assigns null.
        /// </summary>
        private bool _IsCollapsed=true;
        private bool _CanNavigateNext;
        private InspectionTemplateScale _SelectedItem;
        private string _SelectedRatingText;
        private double _AverageGeneralRating;
        private double _AveragePrevGeneralRating;
        private ObservableCollection<SectionHierarchy> _Children =new ObservableCollection<SectionHierarchy>();
        private bool _IsEditable;
        private bool _CouldNotInspect;
        private bool _RiskRatingApplicable;
        private double _CurrRatingAvg;
        private bool _IsComponent;
        private double _PrevRatingAvg;
        private int? _SectionLevel;
        private string _HierarchyBreadCrumb;
        private string _StrRating;
        private string _SortColumnData;
        private decimal? _SortColumnDataBySequence;
        private int _QuestionsCount;
        private int _MandatoryQuestionsCount;
        private bool _IsMandatoryQuestionsCount;
        private int _MandatoryQuestionsFilledCount;
        private int _QuestionsAnsweredCount;
        private int _TotalQuestionsCount;
        private int _FindingsCount;
        private int _TotalFindingsCount;
        private int _AttchmentsCount;
        private int _TotalAttchmentsCount;
        private InspectionTemplateScale _SelectedGeneralCondition;
        private string _PrevCondID;
        private bool _IsPrevCouldNotInspect;
        private InspectionTemplateScale _SelectedPrevGeneralCondition;
        private bool _IsHeader;
        private bool _IsSelected;
        private bool _IsSubHeader;
        private string _ParentLevelCount;
        private bool _IsParentCompleted;
        private bool _IsLoading;
        private bool _IsLoaded;
        private string _ItemName;
        private string _SecIdOrPtrId;
        #region String Properties
        /// <summary>
        /// Null when the entity has no VesParticular.
        /// </summary>
        public string PtrCode => Entity.VesParticular?.PtrCode;

        public bool CanNavigateNext
        {
            get { return _CanNavigateNext; }
            set { SetProperty(ref _CanNavigateNext, value); }
        }
        public double AverageGeneralRating
        {
            get { return _AverageGeneralRating;
            }
            set { SetProperty(ref _AverageGeneralRating, value); }
        }
        public double AveragePrevGeneralRating
        {
            get { return _AveragePrevGeneralRating;
            }
            set { SetProperty(ref _AveragePrevGeneralRating, value); }
        }

        public bool IsEditable
        {
            get { return _IsEditable; }
            set { SetProperty(ref _IsEditable, value); }

        }
        public bool CouldNotInspect
        {
            get { return _CouldNotInspect; }
            set
            {
                // CNICheckChanged fires only on an actual change. The constructor's initial
                // assignment runs before any callback can be attached, so it is never reported.
                if (SetProperty(ref _CouldNotInspect, value))
                {
                    CNICheckChanged?.Invoke(this);
                }
            }
        }
        public bool RiskRatingApplicable
        {
            get { return _RiskRatingApplicable; }
            set { SetProperty(ref _RiskRatingApplicable, value); }
        }
        public InspectionTemplateScale SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                // SelectedScaleItemChanged fires only when the value changes to a non-null item;
                // clearing the selection is not reported.
                if (SetProperty(ref _SelectedItem, value))
                {
                    if(value!=null)
                        SelectedScaleItemChanged?.Invoke(this);
                }
            }
        }

        public string SelectedRatingText
        {
            get { return _SelectedRatingText; }
            set
            {
                SetProperty(ref _SelectedRatingText, value);
               
            }
        }

        public string StrRating { get => _StrRating; set => SetProperty(ref _StrRating, value); }
        public int SectionLevel
        {
            get
            {
                // Computed once and cached, even when it is 0, as the count of '>'-separated
                // segments in HierarchyBreadCrumb: "A - Hull>B - Deck" gives 2, and an empty
                // breadcrumb gives 0. Later breadcrumb changes do not update it.
                if (!_SectionLevel.HasValue)
                    _SectionLevel = !string.IsNullOrWhiteSpace(HierarchyBreadCrumb) ? HierarchyBreadCrumb.Split('>').ToList().Count() : 0;

                return _SectionLevel.GetValueOrDefault();
            }
        }
        public string HierarchyBreadCrumb
        {
            get
            {
                // Only a non-blank result is cached, so an empty breadcrumb is rebuilt on every
                // read, whether it comes from missing details or a caught exception.
                if (!string.IsNullOrWhiteSpace(_HierarchyBreadCrumb))
                    return _HierarchyBreadCrumb;
                else
                {
                    string protocolNameCSVHIerarchy = "";
                    try
                    {
                        // Both hierarchy strings must be non-empty; otherwise the breadcrumb stays
                        // empty.
                        if (Entity.SectionDetails != null && !string.IsNullOrEmpty(Entity.SectionDetails.SecNameCSVHIerarchy)
                         && Entity.SectionDetails != null && !string.IsNullOrEmpty(Entity.SectionDetails.SecCodeCSVHIerarchy))
                        {
                            var SplittedSecHierarchyCodes = Entity.SectionDetails.SecCodeCSVHIerarchy.Split('>').ToList();

                            // Each code is paired with the name at the same index; if the names
                            // list is shorter, the index throws and the catch yields an empty
                            // breadcrumb.
                            var SplittedSecHierarchyNames = Entity.SectionDetails.SecNameCSVHIerarchy.Split('>').ToList();

                            int i = 0;
                            // Trace with codes "A>B>C" and names "Hull>Deck>Rail": i=0 appends "A
                            // - Hull>", i=1 appends "B - Deck" with no separator, and i=2 appends
                            // ">C - Rail" only when PtrId is set. A section therefore shows only
                            // its ancestors, while a component includes the last segment too. A
                            // single code with no PtrId gives an empty breadcrumb.
                            foreach (var item in SplittedSecHierarchyCodes)
                            {
                                if (i < SplittedSecHierarchyCodes.Count - 2)
                                {
                                    protocolNameCSVHIerarchy = protocolNameCSVHIerarchy + item + " - " + SplittedSecHierarchyNames[i] + ">";
                                }
                                else if (i < SplittedSecHierarchyCodes.Count - 1)
                                {
                                    protocolNameCSVHIerarchy = protocolNameCSVHIerarchy + item + " - " + SplittedSecHierarchyNames[i];
                                }
                                else if (!string.IsNullOrWhiteSpace(Entity.PtrId))
                                {
                                    protocolNameCSVHIerarchy = protocolNameCSVHIerarchy + ">" + item + " - " + SplittedSecHierarchyNames[i];
                                }

                                i++;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        protocolNameCSVHIerarchy = "";
                    }
                    _HierarchyBreadCrumb = protocolNameCSVHIerarchy;
                    return _HierarchyBreadCrumb;
                }
            }
        }

        public double CurrRatingAvg { get => _CurrRatingAvg; set => SetProperty(ref _CurrRatingAvg, value); }
        public bool IsComponent
        {
            get { return _IsComponent; }
            set { SetProperty(ref _IsComponent, value); }
        }
        public double PrevRatingAvg { get => _PrevRatingAvg; set => SetProperty(ref _PrevRatingAvg, value); }
        public string SortColumnData
        {
            get
            {
                // Cached on first read and built from the level, the breadcrumb, '>' and Sequence,
                // so level 2, breadcrumb "A - Hull>B - Deck" and sequence 5 give "2A - Hull>B -
                // Deck>5".
                return _SortColumnData ?? (_SortColumnData = SectionLevel +
                HierarchyBreadCrumb + ">" + Entity.Sequence);
            }
        }

        public decimal? SortColumnDataBySequence
        {
            get
            {
                // Numeric key that puts the level ahead of the sequence: level 3 and sequence 7
                // give 300007. It is cached only once the result is non-null.
                return _SortColumnDataBySequence ?? (_SortColumnDataBySequence = 
                    (((SectionLevel ) * 100000) + Entity.Sequence));
            }
        }



        public string ParentName
        {
            get
            {
                string protocolNameCSVHIerarchy = "";
                try
                {
                    // Returns the second-to-last segment of the name hierarchy, so
                    // "Hull>Deck>Rail" gives "Deck". With a single segment the index is -1, the
                    // access throws, and the catch returns an empty string. Nothing is cached.
                    protocolNameCSVHIerarchy = Entity.SectionDetails == null || string.IsNullOrEmpty(Entity.SectionDetails.SecNameCSVHIerarchy) ? ""
                               : Entity.SectionDetails.SecNameCSVHIerarchy.Split('>')[
                               Entity.SectionDetails.SecNameCSVHIerarchy.Split('>').Length - 2];

                }
                catch (Exception exception)
                {
                    protocolNameCSVHIerarchy = "";
                }

                return protocolNameCSVHIerarchy;

            }
        }
        /// <summary>
        /// The counters below are plain values assigned by the owner; nothing in this class
        /// computes them.
        /// </summary>
        public int QuestionsCount
        {
            get { return _QuestionsCount; }
            set
            {
                SetProperty(ref _QuestionsCount, value);
            }
        }

        public int MandatoryQuestionsCount
        {
            get { return _MandatoryQuestionsCount; }
            set
            {
                SetProperty(ref _MandatoryQuestionsCount, value);
            }
        }
        public bool IsMandatoryQuestionsCount
        {
            get { return _IsMandatoryQuestionsCount; }
            set
            {
                SetProperty(ref _IsMandatoryQuestionsCount, value);
            }
        }
        public int MandatoryQuestionsFilledCount
        {
            get { return _MandatoryQuestionsFilledCount; }
            set
            {
                SetProperty(ref _MandatoryQuestionsFilledCount, value);
            }
        }
        public int QuestionsAnsweredCount
        {
            get { return _QuestionsAnsweredCount; }
            set
            {
                SetProperty(ref _QuestionsAnsweredCount, value);
            }
        }
        public int TotalQuestionsCount
        {
            get { return _TotalQuestionsCount; }
            set
            {
                SetProperty(ref _TotalQuestionsCount, value);
            }
        }
        public int FindingsCount
        {
            get { return _FindingsCount; }
            set
            {
                SetProperty(ref _FindingsCount, value);
            }
        }
        public int TotalFindingsCount
        {
            get { return _TotalFindingsCount; }
            set
            {
                SetProperty(ref _TotalFindingsCount, value);
            }
        }
        public int AttchmentsCount
        {
            get { return _AttchmentsCount; }
            set
            {
                SetProperty(ref _AttchmentsCount, value);
            }
        }
        public int TotalAttchmentsCount
        {
            get { return _TotalAttchmentsCount; }
            set
            {
                SetProperty(ref _TotalAttchmentsCount, value);
            }
        }
        public InspectionTemplateScale SelectedGeneralCondition
        {
            get { return _SelectedGeneralCondition; }
            set
            {
                // A non-null selection writes its ScaleId into Entity.ConditionalRating; setting
                // null leaves the entity's rating untouched.
                if (SetProperty(ref _SelectedGeneralCondition, value))
                {
                    if (value != null)
                        Entity.ConditionalRating = value.ScaleId;
                }
            }
        }

        /// <summary>
        /// The owner sets the Prev-named values. Unlike SelectedGeneralCondition, changing
        /// SelectedPrevGeneralCondition writes nothing back to the entity.
        /// </summary>
        public string PrevCondID
        {
            get { return _PrevCondID; }
            set
            {
                SetProperty(ref _PrevCondID, value);
            }
        }
        public bool IsPrevCouldNotInspect
        {
            get { return _IsPrevCouldNotInspect; }
            set
            {
                SetProperty(ref _IsPrevCouldNotInspect, value);
            }
        }
        public InspectionTemplateScale SelectedPrevGeneralCondition
        {
            get { return _SelectedPrevGeneralCondition; }
            set
            {
                if (SetProperty(ref _SelectedPrevGeneralCondition, value))
                {
                }
            }
        }
        public bool IsHeader
        {
            get { return _IsHeader; }
            set
            {
                SetProperty(ref _IsHeader, value);
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetProperty(ref _IsSelected, value);}
        }
        public bool IsSubHeader
        {
            get { return _IsSubHeader; }
            set
            {
                SetProperty(ref _IsSubHeader, value);
            }
        }
        public string ParentLevelCount
        {
            get { return _ParentLevelCount; }
            set
            {
                SetProperty(ref _ParentLevelCount, value);
            }
        }
        public bool IsParentCompleted
        {
            get { return _IsParentCompleted; }
            set
            {
                SetProperty(ref _IsParentCompleted, value);
            }
        }

        /// <summary>
        /// Derived from Entity.Remark rather than stored; its change notice is raised by
        /// Entity_PropertyChanged when Remark changes.
        /// </summary>
        public bool IsCommentsFilled
        {
            get
            {
                return Entity != null&&!string.IsNullOrWhiteSpace(Entity.Remark);
            }
        }
        

        public bool IsLoading
        {
            get { return _IsLoading; }
            set
            {
                SetProperty(ref _IsLoading, value);
            }
        }
        public bool IsLoaded
        {
            get { return _IsLoaded; }
            set
            {
                SetProperty(ref _IsLoaded, value);
            }
        }
        public string ItemName
        {
            get { return _ItemName; }
            set
            {
                SetProperty(ref _ItemName, value);
            }
        }

        public string SecIdOrPtrId
        {
            get { return _SecIdOrPtrId; }
            set
            {
                SetProperty(ref _SecIdOrPtrId, value);
            }
        }
        #endregion
        /// <summary>
        /// The entity must not be null, since VisCouldNotInspect is read from it first. A node with
        /// a non-blank PtrId is a component named after its particular. Otherwise ItemName is "Code
        /// - Name" from SectionDetails, which becomes " - " when SectionDetails is null.
        /// </summary>
        public SectionHierarchy(VESInspectionSection entity): base(entity) {
            CouldNotInspect = entity.VisCouldNotInspect;
            ItemName = !string.IsNullOrWhiteSpace(entity.PtrId) ? entity?.VesParticular?.ComponentName : entity.SectionDetails?.Code + " - " + entity.SectionDetails?.Name;
            // SecIdOrPtrId takes the particular's PTR_ID for a component and the section's
            // SectionId otherwise; either may be null when the related object is missing.
            SecIdOrPtrId = !string.IsNullOrWhiteSpace(entity.PtrId) ? entity?.VesParticular?.PTR_ID : entity.SectionDetails?.SectionId;
            // IsComponent uses the same PtrId test as ItemName and SecIdOrPtrId, so all three
            // agree on whether the node is a component.
            IsComponent = string.IsNullOrWhiteSpace(entity.PtrId)?false:true;
            // Subscribing here lets Remark edits on the entity refresh IsCommentsFilled and reach
            // CommnentsChanged.
            entity.PropertyChanged += Entity_PropertyChanged;
        }

        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the Remark property matters; other entity changes are ignored.
            if (e != null && e.PropertyName == "Remark")
            {
                RaisePropertyChanged("IsCommentsFilled");
                CommnentsChanged?.Invoke(this);
            }
        }

        private bool _HasQuestionMapped;
        public bool HasQuestionMapped
        {
            get { return _HasQuestionMapped; }
            set
            {
                SetProperty(ref _HasQuestionMapped, value);
            }
        }

        private bool _HasChild;
        public bool HasChild
        {
            get { return _HasChild; }
            set
            {
                // CanInspect and IsViewQuestions both read HasChild, so their change notices are
                // raised here when it changes.
                if (SetProperty(ref _HasChild, value))
                {
                    RaisePropertyChanged("CanInspect");
                    RaisePropertyChanged("IsViewQuestions");
                }
            }
        }

        public bool IsViewQuestions
        {
            get
            {
                // A null IsGradingScaleApplicable counts as true, so questions show only when
                // grading is explicitly off and the node can be inspected.
                return Entity.IsGradingScaleApplicable.GetValueOrDefault(true) == false && CanInspect;
            }
        }

        public bool IsMandatoryToFill
        {
            get
            {
                // Mandatory when ConductInspection equals the key EnumHelper gives for Mandatory,
                // or, when grading is explicitly off, when IsDetailsMandatory is set. A null
                // entity gives false.
                var mandat = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);

                return Entity != null && (Entity.ConductInspection == mandat || 
                    (Entity.IsGradingScaleApplicable.GetValueOrDefault(true) == false ? Entity.IsDetailsMandatory : false));
            }
        }

        public bool CanInspect
        {
            get
            {
                // First case: grading is explicitly off, there is a SystemAreaId or a user-defined
                // subsection, and neither ChildsCount nor HasChild shows children. Such a leaf is
                // inspectable whatever its ConductInspection.
                if (Entity.IsGradingScaleApplicable.GetValueOrDefault(true) == false &&
                    (!string.IsNullOrWhiteSpace(Entity.SystemAreaId) || (Entity.SectionDetails != null && Entity.SectionDetails.UserDefinedSubSection.GetValueOrDefault())) && (Entity.ChildsCount <= 0 && HasChild == false)){
                    return true;
                }
                else
                {
                    // Otherwise the same area or subsection test applies, and ConductInspection
                    // must match the Mandatory or Optional key.
                    var mandat = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);
                    var optional = EnumHelper.GetKeyValue(InspectionConductType.Optional);
                    return Entity != null && 
                        (!string.IsNullOrWhiteSpace(Entity.SystemAreaId) || (Entity.SectionDetails != null && Entity.SectionDetails.UserDefinedSubSection.GetValueOrDefault())) &&
                        (Entity.ConductInspection == mandat || Entity.ConductInspection == optional);
                }
            }
        }

        /// <summary>
        /// Whoever builds the tree assigns Level, IsRoot and the completion and mandatory-child
        /// flags; SectionLevel, by contrast, is derived from the breadcrumb.
        /// </summary>
        private int _Level;
        public int Level
        {
            get { return _Level; }
            set
            {
                SetProperty(ref _Level, value);
            }
        }
        private bool _IsRoot;
        public bool IsRoot
        {
            get { return _IsRoot; }
            set
            {
                SetProperty(ref _IsRoot, value);
            }
        }
        private bool _IsRootChildsCompleted;
        public bool IsRootChildsCompleted
        {
            get { return _IsRootChildsCompleted; }
            set
            {
                SetProperty(ref _IsRootChildsCompleted, value);
            }
        }
        private bool _IsChildMandatory;
        public bool IsChildMandatory
        {
            get { return _IsChildMandatory; }
            set
            {
                SetProperty(ref _IsChildMandatory, value);
            }
        }

        public bool IsCollapsed
            {
            get { return _IsCollapsed; }
            set
            {
                SetProperty(ref _IsCollapsed, value);
            }
        }

        /// <summary>
        /// Replacing the whole collection raises a change notice through SetProperty; the
        /// ObservableCollection itself reports items being added or removed.
        /// </summary>
        public ObservableCollection<SectionHierarchy> Children
            {
            get { return _Children; }
            set
            {
                SetProperty(ref _Children, value);
            }
        }
        /// <summary>
        /// The owner sets the first and second breadcrumb strings; they are not computed from
        /// HierarchyBreadCrumb here.
        /// </summary>
        private string _FirstHierarchyBreadCrumb;
        public string FirstHierarchyBreadCrumb
        {
            get { return _FirstHierarchyBreadCrumb; }
            set { SetProperty(ref _FirstHierarchyBreadCrumb, value); }
        }
        private string _SecondHierarchyBreadCrumb;
        public string SecondHierarchyBreadCrumb
        {
            get { return _SecondHierarchyBreadCrumb; }
            set { SetProperty(ref _SecondHierarchyBreadCrumb, value); }
        }

        /// <summary>
        /// Parameterless callback the owner assigns; see IsExpandedcomments for when it runs.
        /// </summary>
        public Action OnCommentsExpanded;

        private bool _IsExpandedcomments;
        public bool IsExpandedcomments
        {
            get { return _IsExpandedcomments; }
            set {
                // OnCommentsExpanded is invoked only when the flag changes to false, not when it
                // turns true.
                if (SetProperty(ref _IsExpandedcomments, value))
                {
                    if(!value){
                        OnCommentsExpanded?.Invoke();
                    }
                }
            }
        }


        private DelegateCommand _ExpandCommentsCommand;
        /// <summary>
        /// Created on first access and reused. Each execution toggles IsExpandedcomments, so every
        /// second run triggers OnCommentsExpanded.
        /// </summary>
        public DelegateCommand ExpandCommentsCommand => _ExpandCommentsCommand == null 
            ? _ExpandCommentsCommand = new DelegateCommand(() => ExecuteExpandCommentsCommand()) : _ExpandCommentsCommand;

        private void ExecuteExpandCommentsCommand()
        {
            IsExpandedcomments = !IsExpandedcomments;
        }
    }
}
