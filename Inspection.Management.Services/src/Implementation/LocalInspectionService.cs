/*
 * Core of the local inspection service: it holds the SQLite connection and the list of entity
 * types used for table creation, and offers queries for template scales and single section
 * instances. CheckAndSetParentInspectionComplete passes completion upward. Starting from a
 * section, it reloads the parent and recomputes its completion and child flags from every
 * descendant whose VisIdCSVHIerarchy contains the parent's VisID. It then saves the parent and
 * repeats with the parent's own parent. GeneratePrerequisiteTables has to run before the other
 * methods, since they read these tables.
 */
using Inspection.Management.Data;
using Inspection.Management.Model;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services.DependencyService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Documents.Primitives;
using Microsoft.AppCenter.Crashes;
using Inspection.Management.Models.Enums;
using SQLiteNetExtensions.Extensions;
using InspectionTemplateScale = Inspection.Management.Model.Entities.Dbo.InspectionTemplateScale;
using VESInspectionSection = Inspection.Management.Model.Entities.Dbo.VESInspectionSection;
using InspectionAttributeLookup = Inspection.Management.Model.Entities.Dbo.InspectionAttributeLookup;
using InspectionTemplate = Inspection.Management.Model.Entities.Dbo.InspectionTemplate;
using InspectionTemplateSectionDetails = Inspection.Management.Model.Entities.Dbo.InspectionTemplateSectionDetails;
using VESAttributeLookup = Inspection.Management.Model.Entities.Dbo.VESAttributeLookup;
using VESInspectionSectionDetails = Inspection.Management.Model.Entities.Dbo.VESInspectionSectionDetails;

namespace Inspection.Management.Services.Implementation
{
    public partial class LocalInspectionService : ILocalInspectionService
    {
        /// <summary>
        /// Shared by every part of this partial class; all reads and writes go through its
        /// Connection.
        /// </summary>
        private readonly IDbConnection _dbConnection;
        private IDeviceInformation _DeviceInformation;

        /// <summary>
        /// Entity types whose tables GeneratePrerequisiteTables creates; an entity stored locally
        /// has to be listed here for that method to create its table.
        /// </summary>
        Type[] TablesTypeList =
            new Type[] {

                typeof(Vessel),
                typeof(VesVisit),
                typeof(InspectionAttributeLookup),
                typeof(InspectionTemplate),
                typeof(InspectionTemplateScale),
                typeof(Inspection.Management.Model.Entities.Dbo.InspectionTemplateSection),
                typeof(InspectionTemplateSectionDetails),
                typeof(VesParticular),
                typeof(VESInspectionSection),
                typeof(VESInspectionSectionDetails),
                typeof(RiskManCateg),
                typeof(RiskManDefic),
                typeof(VesCritNoteCat),
                typeof(RskManItemType),
                typeof(SystemAreas),
                typeof(DocAttachment),
                typeof(VESAttributeLookup),
                typeof(QuestionAnswerListLibraryDbo),
                typeof(Lookup),
            };

      
      public List<Inspection.Management.Model.Entities.API_Contacts.InspectionTemplateSection> InspectionTemplateSectionList = null;
        private List<VesInspectionEquipmentHierarchy> VesInspectionEquipmentHierarchyList = null;
        /// <summary>
        /// Stores the dependencies without checking them; a null connection shows up only when a
        /// method first uses it.
        /// </summary>
        public LocalInspectionService(IDbConnection dbConnection, IDeviceInformation deviceInformation)
        {
            _dbConnection = dbConnection;
            _DeviceInformation = deviceInformation;

        }

        /// <summary>
        /// Creates each listed table that does not yet exist; it contains no await, so it completes
        /// synchronously.
        /// </summary>
        public async Task GeneratePrerequisiteTables()
        {
           
                _dbConnection.Connection.CreateTables(SQLite.CreateFlags.None, TablesTypeList);
               
           
        }

       
        /// <summary>
        /// Loads every scale row with its children, then filters in memory by template, by scale
        /// type key and, when checkDeleted is true, by SCL_IsDeleted being false; passing false
        /// returns deleted scales too.
        /// </summary>
        public async Task<List<InspectionTemplateScale>> GetInspectionTemplateScales(string templateId, InspectionTemplateScaleTypes type, bool checkDeleted = true)
        {
            var scaleTypeId = EnumHelper.GetKeyValue(type).ToString();
              var  templatescales = _dbConnection.Connection.GetAllWithChildren<InspectionTemplateScale>().Where(x => x.TemplateId == templateId && x.GradingScaleTypeId == scaleTypeId && (checkDeleted ? !x.SCL_IsDeleted : true)).ToList();
            return templatescales;
        }

        /// <summary>
        /// Returns the first instance of visit vstId for the given template section and PtrId, or
        /// null. With IsChildsRequired the relations are loaded, recursively when IsRecurse is
        /// true; without it, IsRecurse is ignored and only the plain row is read.
        /// </summary>
        public async Task<VESInspectionSection> GetVesInspectionSectionDetails(string vstId, string secId, string ptrId, bool IsChildsRequired,bool IsRecurse)
        {
            if(IsChildsRequired)
            {
                return _dbConnection.Connection.GetAllWithChildren<VESInspectionSection>(x => x.VstId == vstId && x.SecId == secId && x.PtrId == ptrId ,recursive:IsRecurse)?.FirstOrDefault();
            }
            else
            return _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VstId == vstId && x.SecId == secId && x.PtrId == ptrId)?.FirstOrDefault();


        }

        /// <summary>
        /// Recomputes a parent's completion and child-status flags after one of its sections
        /// changes, writes the parent back, then moves on to the grandparent. Nothing happens when
        /// the argument is null or its VisIdParent is blank.
        /// </summary>
        public async Task CheckAndSetParentInspectionComplete(VESInspectionSection vesSectionDetails)
        {
            // The work runs on a thread-pool thread; awaiting the returned task waits for the
            // whole upward chain, because each level blocks on the next.
            await Task.Run(() =>
            {
                try
                {
                    if (vesSectionDetails != null && !string.IsNullOrWhiteSpace(vesSectionDetails.VisIdParent))
                    {
                        // If VisIdParent is set but no row has that VisID, the else branch below
                        // runs instead.
                        var parentInspectionSection = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisID == vesSectionDetails.VisIdParent)?.FirstOrDefault();
                        if (parentInspectionSection != null)
                        {
                            var conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);
                            // Descendants at every depth are found by a substring search in
                            // VisIdCSVHIerarchy, not only direct children.
                            var isAnyMandatoryChildExist = _dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId);
                            var isParentInspectioncompleted = false;
                            // When mandatory descendants exist, the parent is complete once none
                            // of them is incomplete; otherwise every descendant must be complete.
                            // For example, with mandatory A done, mandatory B not done and
                            // optional C not done, the result stays false until B is done, and C
                            // never matters. With no descendants at all both Any calls are false,
                            // so the parent counts as complete.
                            if (isAnyMandatoryChildExist)
                            {
                                isParentInspectioncompleted = !_dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && !x.VisIsOverAllInpsectionCompleted);
                            }
                            else
                                isParentInspectioncompleted = !_dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && !x.VisIsOverAllInpsectionCompleted);
                            // All three completion flags end up equal to the computed value, so
                            // the overall flag cannot differ from it here.
                            parentInspectionSection.IsChildMandatoryCompleted = isParentInspectioncompleted;
                            parentInspectionSection.VisIsInspectioncompleted = isParentInspectioncompleted;
                            parentInspectionSection.VisIsOverAllInpsectionCompleted = parentInspectionSection.VisIsInspectioncompleted && parentInspectionSection.IsChildMandatoryCompleted;

                            // update the progress to main level parent 
                            var counts = new InspectionSectionCounts();
                            // These counts look only at direct children through VisIdParent; of
                            // them, only the completed count is stored on the parent.
                            counts.TotalChildSections = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisIdParent == parentInspectionSection.VisID).Count();
                            counts.TotalChildSectionsInspectionCompleted = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisIdParent == parentInspectionSection.VisID && x.VisIsOverAllInpsectionCompleted).Count();
                            counts.TotalMandatorySections = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisIdParent == parentInspectionSection.VisID && x.ConductInspection == conductManadatoryInspectionTypeId).Count();
                            counts.TotalmandatorySectionsInspectionCompleted = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisIdParent == parentInspectionSection.VisID && x.ConductInspection == conductManadatoryInspectionTypeId && x.VisIsOverAllInpsectionCompleted).Count();
                            parentInspectionSection.TotalChildSectionsInspectionCompleted = counts?.TotalChildSectionsInspectionCompleted == null ? 0 : counts.TotalChildSectionsInspectionCompleted;


                            // Each flag is true when no mandatory descendant lacks the matching
                            // item; the findings flags look at every descendant with
                            // IsFindingsRequired, whatever its conduct type.
                            parentInspectionSection.IsChildRatingsFilled = !_dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && !x.IsRatingsFilled);
                            parentInspectionSection.IsChildPhotographsFilled = !_dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && !x.IsPhotographsFilled);
                            parentInspectionSection.IsChildQuestionsFilled = !_dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && !x.IsQuestionsFilled);
                            parentInspectionSection.IsChildFindingsFilled = !_dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.IsFindingsRequired && !x.IsFindingsFilled);
                            parentInspectionSection.IsChildFindingRequired = _dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(parentInspectionSection.VisID) && x.IsFindingsRequired);

                            // The whole parent row is written back, so the next level up reads the
                            // updated flags from the table.
                            var result = _dbConnection.Connection.InsertOrReplace(parentInspectionSection);


                            // The recursive call runs synchronously on this thread and is waited
                            // on, so ancestors are updated bottom-up and each one sees its child's
                            // saved state. The climb stops at a section whose VisIdParent is
                            // blank.
                            Task checkForParentSectionCompletion = new Task(() => CheckAndSetParentInspectionComplete(parentInspectionSection).Wait());
                            checkForParentSectionCompletion.RunSynchronously();

                            checkForParentSectionCompletion.Wait();


                        }
                        else
                        {
                            // Reached when VisIdParent is set but no matching row exists: the
                            // passed section itself is reloaded by VisID, and its own counts and
                            // child flags are refreshed.
                            var conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);

                            var topLevelParent = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisID == vesSectionDetails.VisID)?.FirstOrDefault();

                            if (topLevelParent != null)
                            {
                                var counts = new InspectionSectionCounts();
                                counts.TotalChildSections = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisIdParent == topLevelParent.VisID).Count();
                                counts.TotalChildSectionsInspectionCompleted = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisIdParent == topLevelParent.VisID && x.VisIsOverAllInpsectionCompleted).Count();
                                counts.TotalMandatorySections = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisIdParent == topLevelParent.VisID && x.ConductInspection == conductManadatoryInspectionTypeId).Count();
                                counts.TotalmandatorySectionsInspectionCompleted = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisIdParent == topLevelParent.VisID && x.ConductInspection == conductManadatoryInspectionTypeId && x.VisIsOverAllInpsectionCompleted).Count();
                                // Stored from direct children only, as in the parent branch.
                                topLevelParent.TotalChildSectionsInspectionCompleted = counts?.TotalChildSectionsInspectionCompleted == null ? 0 : counts.TotalChildSectionsInspectionCompleted;
                                var isAnyMandatoryChildExist = _dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId);
                                var isParentInspectioncompleted = false;
                                if (isAnyMandatoryChildExist)
                                {
                                    isParentInspectioncompleted = !_dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && !x.VisIsOverAllInpsectionCompleted);
                                }
                                else
                                    isParentInspectioncompleted = !_dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && !x.VisIsOverAllInpsectionCompleted);
                                // Unlike the parent branch, VisIsInspectioncompleted and
                                // VisIsOverAllInpsectionCompleted are not changed here; only
                                // IsChildMandatoryCompleted takes the computed value.
                                topLevelParent.IsChildMandatoryCompleted = isParentInspectioncompleted;


                                topLevelParent.IsChildRatingsFilled = !_dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && !x.IsRatingsFilled);
                                topLevelParent.IsChildPhotographsFilled = !_dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && !x.IsPhotographsFilled);
                                topLevelParent.IsChildQuestionsFilled = !_dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.ConductInspection == conductManadatoryInspectionTypeId && !x.IsQuestionsFilled);
                                topLevelParent.IsChildFindingsFilled = !_dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.IsFindingsRequired && !x.IsFindingsFilled);
                                topLevelParent.IsChildFindingRequired = _dbConnection.Connection.Table<VESInspectionSection>().Any(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VisIdCSVHIerarchy.Contains(topLevelParent.VisID) && x.IsFindingsRequired);
                                
                                // The chain ends here, because this branch makes no further
                                // recursive call.
                                var result = _dbConnection.Connection.InsertOrReplace(topLevelParent);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions propagate out of Task.Run, so a caller awaiting the task gets the
                    // exception.
                    throw;
                }
            });
        }
    }
}
