/*
 * Recomputes the completion and fill-status flags of an inspection section's ancestors after the
 * section changes. It also offers two lookups that return a single section. The update loads the
 * parent named by VisIdParent and derives its flags from its descendants, meaning every section
 * whose VisIdCSVHIerarchy contains the parent's VisID. Its counts come from direct children linked
 * through VisIdParent. The parent is saved and the method then calls itself with that parent, so
 * the changes climb the tree one level per call. The climb stops at a section with a blank
 * VisIdParent, or at one whose parent id has no row; such a section gets a reduced refresh of its
 * own child-derived fields.
 */
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Helper;
using Newtonsoft.Json;
using System;
using System.Linq;
using SQLiteNetExtensions.Extensions;
using System.Threading.Tasks;

namespace Inspection.Management.Services.Implementation
{
    public partial class LocalInspectionService : ILocalInspectionService
    {
        #region checkandset parent completed

        /// <summary>
        /// The work runs on the thread pool through Task.Run. Each level of the climb awaits its
        /// own nested Task.Run, so the returned task completes only after every ancestor has been
        /// saved.
        /// </summary>
        public async Task CheckAndSetParentInspectionCompleteIOS(VESInspectionSection vesSectionDetails)
        {

            await Task.Run(async () =>
            {
                try
                {
                    // A null section or a blank VisIdParent means there is no parent to update,
                    // and nothing is written.
                    if (vesSectionDetails != null && !string.IsNullOrWhiteSpace(vesSectionDetails.VisIdParent))
                    {

                        VESInspectionSection parentInspectionSection = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisID == vesSectionDetails.VisIdParent)?.FirstOrDefault();

                        if (parentInspectionSection != null)
                        {

                            // The key string for Mandatory, compared against ConductInspection
                            // throughout this method.
                            string? conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);

                            //In case Parent itself as Opionional
                            if (parentInspectionSection.ConductInspection != conductManadatoryInspectionTypeId)
                            {
                                // A parent that is not mandatory counts as inspected in its own
                                // right. A mandatory parent keeps whatever
                                // VisIsInspectioncompleted value is stored for it.
                                parentInspectionSection.VisIsInspectioncompleted = true;
                            }

                            // Descendants are found by substring match of the parent's VisID
                            // within VisIdCSVHIerarchy, which covers every level below the parent
                            // and not only direct children.
                            bool isAnyChildMandatory = _dbConnection.Connection.Table<VESInspectionSection>()
                            .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                            && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId);

                            bool isChildcompleted = false;

                            // When any descendant is mandatory, only the mandatory ones must be
                            // complete. For example, two complete mandatory sections and one
                            // incomplete optional section give true. When none is mandatory, every
                            // descendant must be complete, so a single incomplete optional section
                            // gives false.
                            if (isAnyChildMandatory)
                            {
                                isChildcompleted = !_dbConnection.Connection.Table<VESInspectionSection>()
                            .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                            && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId
                            && x.VisIsOverAllInpsectionCompleted == false);
                            }

                            else
                            {
                                isChildcompleted = !_dbConnection.Connection.Table<VESInspectionSection>()
                                                     .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                                                     && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID)
                                                     && x.VisIsOverAllInpsectionCompleted == false);
                            }


                            parentInspectionSection.IsChildMandatoryCompleted = isChildcompleted;


                            // The parent is complete overall only when its own inspection and its
                            // descendants both count as complete.
                            parentInspectionSection.VisIsOverAllInpsectionCompleted = parentInspectionSection.VisIsInspectioncompleted && parentInspectionSection.IsChildMandatoryCompleted;

                            // Four counts are taken over direct children only, through
                            // VisIdParent. Of these, only TotalChildSectionsInspectionCompleted is
                            // copied onto the parent.
                            InspectionSectionCounts inspectionSectionCounts = new InspectionSectionCounts();
                            inspectionSectionCounts.TotalChildSections = _dbConnection.Connection.Table<VESInspectionSection>()
                              .Where(x => x.VisIdParent == parentInspectionSection.VisID).Count();

                            inspectionSectionCounts.TotalChildSectionsInspectionCompleted = _dbConnection.Connection.Table<VESInspectionSection>()
                              .Where(x => x.VisIdParent == parentInspectionSection.VisID && x.VisIsOverAllInpsectionCompleted == true).Count();

                            inspectionSectionCounts.TotalMandatorySections = _dbConnection.Connection.Table<VESInspectionSection>()
                              .Where(x => x.VisIdParent == parentInspectionSection.VisID && x.ConductInspection == conductManadatoryInspectionTypeId).Count();

                            inspectionSectionCounts.TotalmandatorySectionsInspectionCompleted = _dbConnection.Connection.Table<VESInspectionSection>()
                              .Where(x => x.VisIdParent == parentInspectionSection.VisID && x.ConductInspection == conductManadatoryInspectionTypeId
                              && x.VisIsOverAllInpsectionCompleted == true).Count();


                            InspectionSectionCounts? parentCompletionCounts = inspectionSectionCounts;

                            parentInspectionSection.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ? parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;

                            // The ratings, photographs and questions flags look only at mandatory
                            // descendants. Each is true when none of them has that item unfilled,
                            // which includes the case where there are no mandatory descendants.
                            parentInspectionSection.IsChildRatingsFilled = !_dbConnection.Connection.Table<VESInspectionSection>()
                            .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                            && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && x.IsRatingsFilled == false);


                            parentInspectionSection.IsChildPhotographsFilled = !_dbConnection.Connection.Table<VESInspectionSection>()
                            .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                            && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && x.IsPhotographsFilled == false);


                            parentInspectionSection.IsChildQuestionsFilled = !_dbConnection.Connection.Table<VESInspectionSection>()
                            .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                            && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && x.IsQuestionsFilled == false);


                            // The findings check considers descendants that require findings,
                            // whether or not they are mandatory.
                            parentInspectionSection.IsChildFindingsFilled = !_dbConnection.Connection.Table<VESInspectionSection>()
                            .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                            && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.IsFindingsRequired == true && x.IsFindingsFilled == false);

                            // True when at least one descendant requires findings.
                            parentInspectionSection.IsChildFindingRequired = _dbConnection.Connection.Table<VESInspectionSection>()
                    .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                    && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.IsFindingsRequired == true);

                            // Saving before recursing matters. The grandparent's queries read this
                            // parent's new VisIsOverAllInpsectionCompleted from the store.
                            int response = _dbConnection.Connection.InsertOrReplace(parentInspectionSection);

                            // Continues one level up, with this parent as the changed section.
                            await CheckAndSetParentInspectionCompleteIOS(parentInspectionSection);
                        }
                        else
                        {

                            // Reached when VisIdParent is set but no section has that id. The
                            // passed section is then treated as the top of the tree.
                            string? conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);

                            // The section is reloaded by its own VisID, so the stored row is
                            // updated rather than the passed object. If it is not in the store,
                            // nothing is written.
                            VESInspectionSection topLevelParent = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisID == vesSectionDetails.VisID)?.FirstOrDefault();

                            if (topLevelParent != null)
                            {
                                InspectionSectionCounts inspectionSectionCounts = new InspectionSectionCounts();
                                inspectionSectionCounts.TotalChildSections = _dbConnection.Connection.Table<VESInspectionSection>()
                                              .Where(x => x.VisIdParent == topLevelParent.VisID).Count();

                                inspectionSectionCounts.TotalChildSectionsInspectionCompleted = _dbConnection.Connection.Table<VESInspectionSection>()
                                  .Where(x => x.VisIdParent == topLevelParent.VisID && x.VisIsOverAllInpsectionCompleted == true).Count();

                                inspectionSectionCounts.TotalMandatorySections = _dbConnection.Connection.Table<VESInspectionSection>()
                                  .Where(x => x.VisIdParent == topLevelParent.VisID && x.ConductInspection == conductManadatoryInspectionTypeId).Count();

                                inspectionSectionCounts.TotalmandatorySectionsInspectionCompleted = _dbConnection.Connection.Table<VESInspectionSection>()
                                  .Where(x => x.VisIdParent == topLevelParent.VisID && x.ConductInspection == conductManadatoryInspectionTypeId
                                  && x.VisIsOverAllInpsectionCompleted == true).Count();


                                InspectionSectionCounts? parentCompletionCounts = inspectionSectionCounts;

                                topLevelParent.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ? parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;

                                bool isAnyChildMandatory = _dbConnection.Connection.Table<VESInspectionSection>()
                            .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                            && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId);

                                bool isChildcompleted = false;

                                if (isAnyChildMandatory)
                                {
                                    isChildcompleted = !_dbConnection.Connection.Table<VESInspectionSection>()
                                .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                                && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId
                                && x.VisIsOverAllInpsectionCompleted == false);
                                }
                                else
                                {
                                    isChildcompleted = !_dbConnection.Connection.Table<VESInspectionSection>()
                                                        .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                                                        && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID)
                                                        && x.VisIsOverAllInpsectionCompleted == false);
                                }

                                // In this branch VisIsInspectioncompleted and
                                // VisIsOverAllInpsectionCompleted are left unchanged. Only the
                                // child-derived fields and the completed-child count are
                                // refreshed.
                                topLevelParent.IsChildMandatoryCompleted = isChildcompleted;

                                topLevelParent.IsChildRatingsFilled = !_dbConnection.Connection.Table<VESInspectionSection>()
                                .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                                && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && x.IsRatingsFilled == false);


                                topLevelParent.IsChildPhotographsFilled = !_dbConnection.Connection.Table<VESInspectionSection>()
                                .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                                && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && x.IsPhotographsFilled == false);


                                topLevelParent.IsChildQuestionsFilled = !_dbConnection.Connection.Table<VESInspectionSection>()
                                .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                                && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && x.IsQuestionsFilled == false);


                                topLevelParent.IsChildFindingsFilled = !_dbConnection.Connection.Table<VESInspectionSection>()
                                .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                                && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.IsFindingsRequired == true && x.IsFindingsFilled == false);

                                topLevelParent.IsChildFindingRequired = _dbConnection.Connection.Table<VESInspectionSection>()
                        .Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                        && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.IsFindingsRequired == true);

                                // The climb ends here; there is no further call.
                                int response = _dbConnection.Connection.InsertOrReplace(topLevelParent);
                            }

                        }

                    }

                }
                catch (Exception)
                {
                    // The exception is rethrown, so it surfaces through the awaited task of the
                    // outermost call.
                    throw;
                }

            });


        }
        #endregion


        /// <summary>
        /// Returns the first section with this VisID, or null when none matches. With
        /// IsChildsRequired set, its related rows are loaded, recursively when IsRecurse is true.
        /// </summary>
        public async Task<VESInspectionSection> GetVesInspectionSectionDetailsById(string visId, bool IsChildsRequired, bool IsRecurse)
        {
            VESInspectionSection? vesInspectionSection;
            if (IsChildsRequired == true)
            {
                var temp = _dbConnection.Connection.GetAllWithChildren<VESInspectionSection>(x => x.VisID == visId, IsRecurse)?.FirstOrDefault();
                vesInspectionSection = temp;
            }
            else
            {
                vesInspectionSection = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisID == visId)?.FirstOrDefault();
            }

            return vesInspectionSection;

        }


        /// <summary>
        /// Finds the section of a previous visit that has the same SecId and PtrId, taking the
        /// first match or null. This is how a section in the current visit can be paired with its
        /// counterpart in an earlier one.
        /// </summary>
        public async Task<VESInspectionSection> GetPreVesInspectionSectionDetailsById(string preVstid, string secid, string ptrid, bool IsChildsRequired, bool IsRecurse)
        {
            VESInspectionSection? vesInspectionSection;
            if (IsChildsRequired == true)
            {
                var temp = _dbConnection.Connection.GetAllWithChildren<VESInspectionSection>(x => x.VstId == preVstid && x.SecId == secid && x.PtrId == ptrid, IsRecurse)?.FirstOrDefault();
                vesInspectionSection = temp;
            }
            else
            {
                vesInspectionSection = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VstId == preVstid && x.SecId == secid && x.PtrId == ptrid)?.FirstOrDefault();
            }

            return vesInspectionSection;

        }
    }
}
