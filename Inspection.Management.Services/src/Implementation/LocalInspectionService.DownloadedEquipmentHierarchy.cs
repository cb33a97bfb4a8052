/*
 * Turns a downloaded equipment hierarchy into local SQLite rows: PPM components become SystemAreas
 * rows, vessel particulars become VesParticular rows and hierarchy entries become
 * VESInspectionSection rows, each written with InsertOrReplace while a percentage is reported
 * through CalculateAndRaiseCompletionCount. For sections the downloaded list is parked in the
 * shared field VesInspectionEquipmentHierarchyList, which SetParentHierarchy and
 * SetVisIdCompleteSequence walk recursively to build each section's ancestor-id chain and its
 * zero-padded, root-first sort key; the field is cleared when the save ends. SetParentCode,
 * SetParentID and SetParentName walk InspectionTemplateSectionList instead, collecting a template
 * section's ancestor codes, ids or names root first.
 */
using Inspection.Management.Data;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Enums;
using Inspection.Management.Models.Helper;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VESInspectionSection = Inspection.Management.Model.Entities.Dbo.VESInspectionSection;

namespace Inspection.Management.Services.Implementation
{
    public partial class LocalInspectionService : ILocalInspectionService
    {
        #region public

        /// <summary>
        /// Returns the sum of the row counts InsertOrReplace reports, which also drives the
        /// progress percentage. Though marked async it awaits nothing, so every insert runs
        /// synchronously before the task is handed back.
        /// </summary>
        public async Task<int> SaveDownloadedVesInspEquipmentHierarchy(DownloadVesInspEquipmentHierarchy downloadedEquipmentHierarchy, Action<int> completionCountCallback)
        {
            int response = 0;
            int totalcount = 0;
            if (downloadedEquipmentHierarchy != null)
            {
                // Progress is measured against all three lists together: with 5 components, 10
                // particulars and 35 hierarchy rows totalcount is 50, and a missing list counts as
                // 0.
                totalcount = (downloadedEquipmentHierarchy.VesParticularDetailsList?.Count() ?? 0) +
                             (downloadedEquipmentHierarchy.PpmVesComponentList?.Count() ?? 0) +
                             (downloadedEquipmentHierarchy.VesInspectionEquipmentHierarchyList?.Count() ?? 0);
            }

            //Save PPM Equipment 
            if (downloadedEquipmentHierarchy.PpmVesComponentList != null && downloadedEquipmentHierarchy.PpmVesComponentList.Any())
            {
                foreach (var item in downloadedEquipmentHierarchy.PpmVesComponentList)
                {
                    // Each PPM component is kept as a SystemAreas row with its group id and name;
                    // a row with the same primary key is overwritten, not duplicated.
                    var pPMVesComponent = new Model.Entities.Dbo.SystemAreas()
                    {
                        PgrId = item.PGR_ID,
                        PvcName = item.PVC_Name
                    };
                    // InsertOrReplace returns the number of rows it changed, so response grows
                    // with each written row and serves as the completed count for progress.
                    response += _dbConnection.Connection.InsertOrReplace(pPMVesComponent);

                    CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                }
            }

            //Save Component
            if (downloadedEquipmentHierarchy.VesParticularDetailsList != null && downloadedEquipmentHierarchy.VesParticularDetailsList.Any())
            {
                foreach (var item in downloadedEquipmentHierarchy.VesParticularDetailsList)
                {
                    // A particular's name is stored as ComponentName.
                    var vesParticular = new VesParticular()
                    {
                        PTR_ID = item.PTR_ID,
                        PtrCode = item.PTR_Code,
                        ComponentName = item.PTR_Name
                    };

                    response += _dbConnection.Connection.InsertOrReplace(vesParticular);

                    CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                }
            }

            if (downloadedEquipmentHierarchy.VesInspectionEquipmentHierarchyList != null && downloadedEquipmentHierarchy.VesInspectionEquipmentHierarchyList.Any())
            {
                // Sections are built in memory first and written only in a second pass, because
                // ChildMandatoryCount needs every section's ancestor chain to exist.
                List<VESInspectionSection> listVesInspectionSections = new List<VESInspectionSection>();

                // Set before any section is built, so the recursive parent lookups can find
                // entries anywhere in the list, including parents that come after their children.
                VesInspectionEquipmentHierarchyList = downloadedEquipmentHierarchy.VesInspectionEquipmentHierarchyList;

                // Width of the largest sequence number, a missing sequence read as 0: for
                // sequences 3, 12 and 7 the maximum 12 gives width 2, so 3 becomes "03" and the
                // strings sort in numeric order when compared as text.
                var maxSequenceNumDigitcount = downloadedEquipmentHierarchy.VesInspectionEquipmentHierarchyList.Select(x => x.SEC_Sequence.GetValueOrDefault()).Max().ToString().Count();
                //Set SEC_SequenceString as per max sequence digits
                downloadedEquipmentHierarchy.VesInspectionEquipmentHierarchyList.ForEach(x => x.SEC_SequenceString = x.SEC_Sequence.GetValueOrDefault().ToString().PadLeft(maxSequenceNumDigitcount, '0'));

                foreach (var item in downloadedEquipmentHierarchy.VesInspectionEquipmentHierarchyList)
                {
                    var VesInspectionSection = new VESInspectionSection();
                    VesInspectionSection.VisID = item.VIS_ID;

                    // An entry without its own section id takes its parent's section id.
                    VesInspectionSection.SecId = string.IsNullOrWhiteSpace(item.SEC_ID) ? item.SEC_ID_Parent : item.SEC_ID;
                    VesInspectionSection.VisIdParent = item.VIS_ID_Parent;
                    VesInspectionSection.Sequence = item.SEC_Sequence;
                    VesInspectionSection.SequenceStr = item.SEC_SequenceString;

                    VesInspectionSection.ConductInspection = item.IAL_ID_ConductInspection;

                    VesInspectionSection.PtrId = item.PTR_ID;
                    VesInspectionSection.VstId = item.VST_ID;
                    VesInspectionSection.SystemAreaId = item.PGR_ID;

                    VesInspectionSection.IsDetailsMandatory = item.IsDetailsMandatory;
                    VesInspectionSection.IsQuestionManadatory = item.IsQuestionMandatory;
                    VesInspectionSection.IsPhotographsMandatory = item.IsPhotographMandatory;
                    // The grading-scale flag belongs to the whole download and is copied onto
                    // every section.
                    VesInspectionSection.IsGradingScaleApplicable = downloadedEquipmentHierarchy.IsGradingScaleApplicable;

                    //Count childs
                    VesInspectionSection.ChildsCount = downloadedEquipmentHierarchy.VesInspectionEquipmentHierarchyList.Count(x => x.VIS_ID_Parent == item.VIS_ID);

                    VesInspectionSection.CreatedBy = AppConfiguration.UserID;
                    VesInspectionSection.CreatedOn = DateTime.Now;
                    VesInspectionSection.UpdatedBy = AppConfiguration.UserID;
                    VesInspectionSection.UpdatedOn = DateTime.Now;

                    // Top-level entries have no parent, so their ancestor chain and complete
                    // sequence stay unset.
                    if (!string.IsNullOrWhiteSpace(item.VIS_ID_Parent))
                    {
                        // For C under B under A this gives ",B,A", nearest parent first. With
                        // sequence strings A "01", B "03" and C "02" the complete sequence is "01"
                        // + "03" + "02" = "010302", root first, so sections sort in tree order as
                        // text.
                        VesInspectionSection.VisIdCSVHIerarchy = SetParentHierarchy(item.VIS_ID_Parent);
                        VesInspectionSection.VisIdCompleteSequence = $"{SetVisIdCompleteSequence(item.VIS_ID_Parent)}{item.SEC_SequenceString}";
                    }

                    listVesInspectionSections.Add(VesInspectionSection);
                }

                // The key of InspectionConductType.M is "M", the value ConductInspection holds for
                // mandatory sections.
                var conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.M);

                listVesInspectionSections.ForEach(VesInspectionSection =>
                {
                    // Counts the mandatory sections whose ancestor-chain text contains this
                    // section's id, which covers descendants at any depth, not only direct
                    // children.
                    VesInspectionSection.ChildMandatoryCount = listVesInspectionSections.Count(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(VesInspectionSection.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId);
                    response += _dbConnection.Connection.InsertOrReplace(VesInspectionSection);
                    CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                });
            }
            // Cleared so the hierarchy rows of this download do not stay on the service after the
            // save.
            VesInspectionEquipmentHierarchyList = null;
            return response;
        }

        /// <summary>
        /// Builds a comma-led chain of ancestor ids from visparentid up to the root, recursing once
        /// per level, so parent links in the download must not loop back. A blank id gives ""; an
        /// id that is not in the list, or has no parent, ends the chain with just that id, e.g.
        /// ",B".
        /// </summary>
        private string SetParentHierarchy(string visparentid)
        {
            string hierarchyList = "";
            if (string.IsNullOrWhiteSpace(visparentid))
            {
                return hierarchyList;
            }
            if (VesInspectionEquipmentHierarchyList != null && VesInspectionEquipmentHierarchyList.Any(x => x.VIS_ID == visparentid))
            {
                var item = VesInspectionEquipmentHierarchyList.FirstOrDefault(x => x.VIS_ID == visparentid);

                if (!string.IsNullOrWhiteSpace(item.VIS_ID_Parent))
                {
                    hierarchyList = "," + visparentid + SetParentHierarchy(item.VIS_ID_Parent);
                }
                else
                {
                    hierarchyList = "," + visparentid;
                }
            }
            else
            {
                hierarchyList = "," + visparentid;
            }
            return hierarchyList;
        }

        /// <summary>
        /// Concatenates the padded sequence strings of visparentid and all its ancestors, root
        /// first. Unlike SetParentHierarchy, an id missing from the list, or a null list, adds
        /// nothing, so a section whose parent is not in the download gets only its own sequence
        /// string.
        /// </summary>
        private string SetVisIdCompleteSequence(string visparentid)
        {
            string completeSequence = "";
            if (string.IsNullOrWhiteSpace(visparentid))
            {
                return completeSequence;
            }
            if (VesInspectionEquipmentHierarchyList != null && VesInspectionEquipmentHierarchyList.Any(x => x.VIS_ID == visparentid))
            {
                var item = VesInspectionEquipmentHierarchyList.FirstOrDefault(x => x.VIS_ID == visparentid);

                if (!string.IsNullOrWhiteSpace(item.VIS_ID_Parent))
                {
                    completeSequence = $"{SetVisIdCompleteSequence(item.VIS_ID_Parent)}{item.SEC_SequenceString}";
                }
                else
                {
                    completeSequence = item.SEC_SequenceString;
                }
            }
            return completeSequence;
        }

        /// <summary>
        /// Appends the SEC_Code of parentSectionId and of each ancestor to hierarchyList, root
        /// first, because it recurses into the parent before adding. For root R with code "1" and
        /// child C with code "1.2", SetParentCode("C", list) leaves ["1", "1.2"]. The list passed
        /// in is the output, and a null argument is replaced by a local list the caller cannot
        /// read. The walk stops quietly at a blank id, a null InspectionTemplateSectionList or an
        /// id that list lacks.
        /// </summary>
        private void SetParentCode(string parentSectionId, List<string> hierarchyList)
        {
            hierarchyList = hierarchyList ?? new List<string>();
            if (!string.IsNullOrWhiteSpace(parentSectionId))
            {
                if (InspectionTemplateSectionList != null)
                {
                    if (InspectionTemplateSectionList.Any(x => x.SEC_ID == parentSectionId))
                    {
                        var item = InspectionTemplateSectionList.FirstOrDefault(x => x.SEC_ID == parentSectionId);
                        if (!string.IsNullOrWhiteSpace(item.SEC_ID_Parent))
                        {
                            SetParentCode(item.SEC_ID_Parent, hierarchyList);
                            hierarchyList.Add(item.SEC_Code);
                        }
                        else
                        {
                            hierarchyList.Add(item.SEC_Code);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as SetParentCode, collecting the SEC_ID of each ancestor and of
        /// parentSectionId itself, root first.
        /// </summary>
        private void SetParentID(string parentSectionId, List<string> hierarchyList)
        {
            hierarchyList = hierarchyList ?? new List<string>();
            if (!string.IsNullOrWhiteSpace(parentSectionId))
            {
                if (InspectionTemplateSectionList != null)
                {
                    if (InspectionTemplateSectionList.Any(x => x.SEC_ID == parentSectionId))
                    {
                        var item = InspectionTemplateSectionList.FirstOrDefault(x => x.SEC_ID == parentSectionId);
                        if (!string.IsNullOrWhiteSpace(item.SEC_ID_Parent))
                        {
                            SetParentID(item.SEC_ID_Parent, hierarchyList);
                            hierarchyList.Add(item.SEC_ID);
                        }
                        else
                        {
                            hierarchyList.Add(item.SEC_ID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as SetParentCode, collecting SEC_Name values root first, so joining them gives
        /// a path from the top section down.
        /// </summary>
        private void SetParentName(string parentSectionId, List<string> hierarchyList)
        {
            hierarchyList = hierarchyList ?? new List<string>();
            if (!string.IsNullOrWhiteSpace(parentSectionId))
            {
                if (InspectionTemplateSectionList != null)
                {
                    if (InspectionTemplateSectionList.Any(x => x.SEC_ID == parentSectionId))
                    {
                        var item = InspectionTemplateSectionList.FirstOrDefault(x => x.SEC_ID == parentSectionId);
                        if (!string.IsNullOrWhiteSpace(item.SEC_ID_Parent))
                        {
                            SetParentName(item.SEC_ID_Parent, hierarchyList);
                            hierarchyList.Add(item.SEC_Name);
                        }
                        else
                        {
                            hierarchyList.Add(item.SEC_Name);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
