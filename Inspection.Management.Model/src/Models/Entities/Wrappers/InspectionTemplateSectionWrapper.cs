/*
 * Wraps one inspection template section for display, adding bindable UI state such as expansion,
 * completion and risk-rating flags, hierarchy labels, and links to the section's own inspection
 * detail and its parent's. The constructor builds the code-name label from the entity, and callers
 * set the detail, parent data and flags afterwards through the property setters. Icon visibility,
 * status color and display name are computed on every read from InspectionDetail and the label
 * fields. Because those three have no setter, no change notice is raised for them when their
 * inputs change.
 */
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Inspection.Management.Models.Entities.Wrappers
{
    /// <summary>
    /// Wrapper Template Section
    /// </summary>
    public class InspectionTemplateSectionWrapper : BaseEntityWrapper<InspectionTemplateSection>
    {
        private bool _IsExpanded;

        /// <summary>
        /// Gets or sets a value indicating whether expanded.
        /// </summary>
        /// <value><c>true</c> if is expanded; otherwise, <c>false</c>.</value>
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set { SetProperty(ref _IsExpanded, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this
        /// <see cref="T:Inspection.Management.Models.Entities.Wrappers.InspectionTemplateSectionWrapper"/>
        /// is inspection icon visible.
        /// </summary>
        /// <value><c>true</c> if is inspection icon visible; otherwise, <c>false</c>.</value>
        public bool IsInspectionIconVisible
        {
            get
            {
                // Hides the icon only when a detail exists and is neither completed nor mandatory
                // to fill; with no detail at all, the icon shows. For example, completed false and
                // mandatory false gives false, while either flag set to true gives true.
                if (InspectionDetail != null && !InspectionDetail.Entity.VisIsInspectioncompleted && !InspectionDetail.IsMandatoryToFill)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Delegates to GetInspectionCompletionColor on every read, and no field caches the result.
        /// </summary>
        public Color InspectionCompletionColor
        {
            get
            {
                return GetInspectionCompletionColor();
            }
        }

        /// <summary>
        /// Maps the detail's state to a color: completed and inspected gives green, completed but
        /// marked could-not-inspect gives orange, and every other case gives red, including a
        /// missing detail or an inspection that is not completed.
        /// </summary>
        private Color GetInspectionCompletionColor()
        {
            if (InspectionDetail != null)
            {
                if (InspectionDetail.Entity.VisIsInspectioncompleted && !InspectionDetail.Entity.VisCouldNotInspect)
                {
                    return Color.Green;
                }
                else if (InspectionDetail.Entity.VisIsInspectioncompleted && InspectionDetail.Entity.VisCouldNotInspect)
                {
                    return Color.Orange;
                }
            }
            // Red is also the result when VisCouldNotInspect is true but VisIsInspectioncompleted
            // is false.
            return Color.Red;
        }

        /// <summary>
        /// The risk-rating flags and sums below are only stored here; the class never derives one
        /// from another.
        /// </summary>
        private bool _IsRiskRatingApplicable;
        /// <summary>
        /// Gets or sets a value indicating whether this
        /// <see cref="T:Inspection.Management.Models.Entities.Wrappers.InspectionTemplateSectionWrapper"/>
        /// is risk rating applicable.
        /// </summary>
        /// <value><c>true</c> if is risk rating applicable; otherwise, <c>false</c>.</value>
        public bool IsRiskRatingApplicable
        {
            get { return _IsRiskRatingApplicable; }
            set { SetProperty(ref _IsRiskRatingApplicable, value); }
        }

        private bool _IsGroupRiskRatingApplicable;

        /// <summary>
        /// Gets or sets a value indicating whether this
        /// <see cref="T:Inspection.Management.Models.Entities.Wrappers.InspectionTemplateSectionWrapper"/>
        /// is group risk rating applicable.
        /// </summary>
        /// <value><c>true</c> if is group risk rating applicable; otherwise, <c>false</c>.</value>
        public bool IsGroupRiskRatingApplicable
        {
            get { return _IsGroupRiskRatingApplicable; }
            set { SetProperty(ref _IsGroupRiskRatingApplicable, value); }
        }

        private decimal _SumGroupRiskRating;

        /// <summary>
        /// Gets or sets the sum group risk rating.
        /// </summary>
        /// <value>The sum group risk rating.</value>
        public decimal SumGroupRiskRating
        {
            get { return _SumGroupRiskRating; }
            set { SetProperty(ref _SumGroupRiskRating, value); }
        }

        private decimal _SumRiskRating;

        /// <summary>
        /// Gets or sets the sum risk rating.
        /// </summary>
        /// <value>The sum risk rating.</value>
        public decimal SumRiskRating
        {
            get { return _SumRiskRating; }
            set { SetProperty(ref _SumRiskRating, value); }
        }

        /// <summary>
        /// Starts as true, so a new wrapper counts as completed until a caller sets IsCompleted to
        /// false.
        /// </summary>
        private bool _IsCompleted = true;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:Inspection.Management.Models.Entities.Wrappers.InspectionTemplateSectionWrapper"/>
        /// class.
        /// </summary>
        /// <param name="entity">Entity.</param>
        public InspectionTemplateSectionWrapper(InspectionTemplateSection entity) : base(entity)
        {
            // With a null entity the label stays null, and DisplayName then falls back to
            // ParentNameWithCode.
            if (entity != null)
            {
                // Code "A1" and Name "Hull" give "A1-Hull", and a null part becomes empty, so a
                // null code gives "-Hull". The label is built only here and is not rebuilt if
                // Entity or its fields change later.
                SectionNameWithCode = entity.Code + "-" + entity.Name;
            }
        }

        /// <summary>
        /// The section's own inspection detail, which the icon and color getters read.
        /// </summary>
        private SectionHierarchy _InspectionDetail;

        /// <summary>
        /// Setting this raises change notice for InspectionDetail alone, not for
        /// IsInspectionIconVisible or InspectionCompletionColor, which depend on it.
        /// </summary>
        public SectionHierarchy InspectionDetail
        {
            get { return _InspectionDetail; }
            set { SetProperty(ref _InspectionDetail, value); }
        }

        private SectionHierarchy _ParentInspectionDetail;

        public SectionHierarchy ParentInspectionDetail
        {
            get { return _ParentInspectionDetail; }
            set { SetProperty(ref _ParentInspectionDetail, value); }
        }


        private bool _HasChild;

        public bool HasChild
        {
            get { return _HasChild; }
            set { SetProperty(ref _HasChild, value); }
        }

        private string _ParentIcon;

        public string ParentIcon
        {
            get { return _ParentIcon; }
            set { SetProperty(ref _ParentIcon, value); }
        }


        /// <summary>
        /// Reads through to the entity on every access and returns null when Entity is null, unlike
        /// the stored fields around it.
        /// </summary>
        public string parentSecId { get { return Entity?.ParentSectionId; } }

        private string _ParentVisId;

        public string ParentVisId
        {
            get { return _ParentVisId; }
            set { SetProperty(ref _ParentVisId, value); }
        }

        private string _ParentnameWithCode;

        public string ParentNameWithCode
        {
            get { return _ParentnameWithCode; }
            set { SetProperty(ref _ParentnameWithCode, value); }
        }


        /// <summary>
        /// Level counts are kept as strings, so any arithmetic on them needs a parse first.
        /// </summary>
        private string _ParentLevelCount;

        public string ParentLevelCount
        {
            get { return _ParentLevelCount; }
            set { SetProperty(ref _ParentLevelCount, value); }
        }

        private string _ChildLevelCount;

        public string ChildLevelCount
        {
            get { return _ChildLevelCount; }
            set { SetProperty(ref _ChildLevelCount, value); }
        }


        private bool _IsChildPresent;

        public bool IsChildPresent
        {
            get { return _IsChildPresent; }
            set { SetProperty(ref _IsChildPresent, value); }
        }



        public bool IsCompleted
        {
            get { return _IsCompleted; }
            set { SetProperty(ref _IsCompleted, value); }
        }

        private bool _IsParentCompleted;

        public bool IsParentCompleted
        {
            get { return _IsParentCompleted; }
            set { SetProperty(ref _IsParentCompleted, value); }
        }

        private bool _IsChildMandatoryCompleted;

        public bool IsChildMandatoryCompleted
        {
            get { return _IsChildMandatoryCompleted; }
            set { SetProperty(ref _IsChildMandatoryCompleted, value); }
        }

        private bool _IsChildsMandatory;

        public bool IsChildMandatory
        {
            get { return _IsChildsMandatory; }
            set { SetProperty(ref _IsChildsMandatory, value); }
        }

        private bool _IsAnyChildRatingPending;

        public bool IsAnyChildRatingPending
        {
            get { return _IsAnyChildRatingPending; }
            set { SetProperty(ref _IsAnyChildRatingPending, value); }
        }

        private string _SectionnameWithCode;

        public string SectionNameWithCode
        {
            get { return _SectionnameWithCode; }
            set { SetProperty(ref _SectionnameWithCode, value); }
        }

        public string DisplayName
        {
            get
            {
                // Prefers the section's own label; when it is null, empty or only white space, the
                // parent's label is shown instead, and that may itself be null.
                return string.IsNullOrWhiteSpace(SectionNameWithCode) ? ParentNameWithCode : SectionNameWithCode;
            }
        }



        /// <summary>
        /// Name fields for up to five nesting levels, from parent down to sub-sub-sub-child; they
        /// are stored values and are not derived from Entity.
        /// </summary>
        private string _ParentSectionname;

        public string ParentSectionname
        {
            get { return _ParentSectionname; }
            set { SetProperty(ref _ParentSectionname, value); }
        }

        private string _ChildSectionname;

        public string ChildSectionname
        {
            get { return _ChildSectionname; }
            set { SetProperty(ref _ChildSectionname, value); }
        }

        private string _SubChildSectionname;

        public string SubChildSectionname
        {
            get { return _SubChildSectionname; }
            set { SetProperty(ref _SubChildSectionname, value); }
        }

        private string _SubSubChildSectionname;

        public string SubSubChildSectionname
        {
            get { return _SubSubChildSectionname; }
            set { SetProperty(ref _SubSubChildSectionname, value); }
        }

        private string _SubSubSubChildSectionname;

        public string SubSubSubChildSectionname
        {
            get { return _SubSubSubChildSectionname; }
            set { SetProperty(ref _SubSubSubChildSectionname, value); }
        }

        private string _ParentsId;

        public string ParentsId
        {
            get { return _ParentsId; }
            set { SetProperty(ref _ParentsId, value); }
        }
    }
}
