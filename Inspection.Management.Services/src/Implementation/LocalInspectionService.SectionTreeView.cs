/*
 * Reads and writes the local SQLite store behind the inspection screens through
 * _dbConnection.Connection. It builds a section tree for one visit, saves single records and
 * lookup lists with InsertOrReplace, and answers completion questions about the direct children of
 * a section. GetSectionHierarchyDataForTreeView loads every section of the visit once and passes
 * that list to GetChildSections, which walks it recursively, so the whole tree comes from a single
 * database read. The question and image save methods write each answer row and then its image
 * rows, deleting the ones marked as deleted.
 */
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Helper;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Inspection.Management.Services.Implementation
{
    public partial class LocalInspectionService : ILocalInspectionService
    {
        /// <summary>
        /// Builds the tree for visit vstId. For example, root A with children B and C, where B has
        /// child D, gives A at Level 0, B and C at Level 1 and D at Level 2. An empty visit returns
        /// an empty list.
        /// </summary>
        public async Task<List<SectionHierarchy>> GetSectionHierarchyDataForTreeView(string vstId)
        {
            List<SectionHierarchy> response = new List<SectionHierarchy>();

            // recursive: false loads only the first level of relationships on each section, which
            // is enough for the SectionDetails.Sequence used for sorting. This list is the only
            // source the recursion reads from.
            List<VESInspectionSection> sectionEquipmentList = _dbConnection.Connection.GetAllWithChildren<VESInspectionSection>
                (x => x.VstId == vstId, recursive: false)?.ToList();

            // Roots are the sections whose VisIdParent is null, empty or whitespace.
            var toplevelnodes = sectionEquipmentList.Where(x => string.IsNullOrWhiteSpace(x.VisIdParent));
            try
            {
                if (toplevelnodes != null && toplevelnodes.Any())
                {
                    // Siblings are ordered by SectionDetails.Sequence, so each node needs
                    // SectionDetails loaded.
                    foreach (var item in toplevelnodes.OrderBy(x => x.SectionDetails.Sequence))
                    {
                        // The children are built before the node is added, so each subtree is
                        // complete when it is attached.
                        response.Add(new SectionHierarchy(item)
                        {
                            Level = 0,
                            Children = GetChildSections(item, sectionEquipmentList, 0)
                        });
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }
            return response;
        }
        /// <summary>
        /// Finds parent's direct children in the preloaded list and recurses into each one, setting
        /// Level to the parent's level plus one. A section with no children returns an empty
        /// collection, and that ends the recursion.
        /// </summary>
        private ObservableCollection<SectionHierarchy> GetChildSections(VESInspectionSection parent, List<VESInspectionSection> sectionEquipmentList, int level)
        {
            var sectionHierarchyChildren = new ObservableCollection<SectionHierarchy>();
            IEnumerable<VESInspectionSection> subNodes;
            try
            {
                // Children are matched by exact equality between VisIdParent and the parent's
                // VisID; no further database query is made.
                subNodes = sectionEquipmentList.Where(x => x.VisIdParent == parent.VisID);
                if (subNodes != null && subNodes.Any())
                {
                    foreach (var item in subNodes.OrderBy(x => x.SectionDetails.Sequence))
                    {
                        sectionHierarchyChildren.Add(new SectionHierarchy(item)
                        {
                            Level = level + 1,
                            Children = GetChildSections(item, sectionEquipmentList, level + 1)
                        });
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return sectionHierarchyChildren;
        }
        /// <summary>
        /// save scale id
        /// </summary>
        /// <param name="visId"></param>
        /// <param name="scaleid"></param>
        /// <returns></returns>
        public async Task<int> SaveVesInspectionSectionScaleDetails(string visId, string scaleid = null)
        {
            // Loads the section by VisID and overwrites only ConditionalRating. Passing scaleid as
            // null, the default, stores a null rating.
            VESInspectionSection data = _dbConnection.Connection.Table<VESInspectionSection>().FirstOrDefault(x => x.VisID == visId);
            data.ConditionalRating = scaleid;
            // InsertOrReplace writes the row keyed by its primary key and returns the number of
            // rows affected.
            var response = _dbConnection.Connection.InsertOrReplace(data);
            return response;
        }
        /// <summary>
        /// save ves Inspection Section
        /// </summary>
        /// <param name="vesInspectionSection"></param>
        /// <returns></returns>
        public async Task<int> SaveVesInspectionSectionDetails(VESInspectionSection vesInspectionSection)
        {
            // Writes the whole section object as given, replacing any existing row with the same
            // primary key.
            var response = _dbConnection.Connection.InsertOrReplace(vesInspectionSection);
            return response;
        }

        public async Task<int> SaveInspectionTemplateSection(InspectionTemplateSection inspectionTemplateSection)
        {
            var response = _dbConnection.Connection.InsertOrReplace(inspectionTemplateSection);
            return response;
        }
        public async Task<int> SaveInspectionTemplateScale(InspectionTemplateScale inspectionTemplateScale)
        {
            var response = _dbConnection.Connection.InsertOrReplace(inspectionTemplateScale);
            return response;
        }

        public async Task<int> SaveInspectionAttributeLookup(InspectionAttributeLookup inspectionAttributeLookup)
        {
            var response = _dbConnection.Connection.InsertOrReplace(inspectionAttributeLookup);
            return response;
        }

        /// <summary>
        /// Saves each lookup in turn.
        /// </summary>
        public async Task<int> SaveLookupList(List<Lookup> lookupList)
        {
            int response = 0;
            foreach (var item in lookupList)
            {
                // The result is overwritten on each pass, so the method returns the result of the
                // last item only, and 0 for an empty list.
                response = _dbConnection.Connection.InsertOrReplace(item);
            }

            return response;
        }

        public async Task<List<Lookup>> GetLookupListbyLookupCodeOrdesc(List<string> lookupCodeOrdesc)
        {
            // A lookup is returned when either its LookupCode or its LongDescription appears in
            // the given list, so one list can mix codes and descriptions.
            var response = _dbConnection.Connection.Table<Lookup>()
                .Where(x => lookupCodeOrdesc.Contains(x.LookupCode) || lookupCodeOrdesc.Contains(x.LongDescription)).ToList();
            return response;
        }

        public async Task<int> SaveVESAttributeLookup(VESAttributeLookup vESAttributeLookup)
        {
            var response = _dbConnection.Connection.InsertOrReplace(vESAttributeLookup);
            return response;
        }

        public async Task<int> SaveInspectionTemplate(InspectionTemplate inspectionTemplate)
        {
            var response = _dbConnection.Connection.InsertOrReplace(inspectionTemplate);
            return response;
        }

        public async Task<int> SaveSystemAreas(SystemAreas systemAreas)
        {
            var response = _dbConnection.Connection.InsertOrReplace(systemAreas);
            return response;
        }

        public async Task<int> SaveRskManItemType(RskManItemType rskManItemType)
        {
            var response = _dbConnection.Connection.InsertOrReplace(rskManItemType);
            return response;
        }

        public async Task<int> SaveVesCritNoteCat(VesCritNoteCat vesCritNoteCat)
        {
            var response = _dbConnection.Connection.InsertOrReplace(vesCritNoteCat);
            return response;
        }

        public async Task<int> SaveVesParticular(Models.Entities.Dbo.VesParticular vesParticular)
        {
            var response = _dbConnection.Connection.InsertOrReplace(vesParticular);
            return response;
        }

        public async Task<int> SaveRiskManCateg(RiskManCateg riskManCategDetail)
        {
            var response = _dbConnection.Connection.InsertOrReplace(riskManCategDetail);
            return response;
        }

        public async Task<int> SavePPMVESCOMPONENT(PPMVESCOMPONENT pPMVESCOMPONENT)
        {
            var response = _dbConnection.Connection.InsertOrReplace(pPMVESCOMPONENT);
            return response;
        }

        /// <summary>
        /// save ves Inspection Template Section Details
        /// </summary>
        /// <param name="inspectionTemplateSectiondetails"></param>
        /// <returns></returns>
        public async Task<int> SaveVesInspectionSectionDetails(InspectionTemplateSectionDetails inspectionTemplateSectiondetails)
        {
            var response = _dbConnection.Connection.InsertOrReplace(inspectionTemplateSectiondetails);
            return response;
        }

        /// <summary>
        /// save ves Inspection Section Details
        /// </summary>
        /// <param name="vesInspectionSectiondetails"></param>
        /// <returns></returns>
        public async Task<int> SaveVesInspectionSectionDeDetails(VESInspectionSectionDetails vesInspectionSectiondetails)
        {
            var response = _dbConnection.Connection.InsertOrReplace(vesInspectionSectiondetails);
            return response;
        }
        /// <summary>
        /// check all mendaotry inspections are completed
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsAllChildInsepctionCompleted(string vesInspectionId)
        {
            // The result stays true when the section has no mandatory direct children.
            var response = true;
            // ConductInspection is compared against the key value that EnumHelper gives for
            // InspectionConductType.Mandatory.
            var conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);
            // The first query checks that mandatory direct children exist. Only then does All run,
            // over the same filter, to require VisIsOverAllInpsectionCompleted on every one of
            // them.
            if (_dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisIdParent == vesInspectionId && x.ConductInspection == conductManadatoryInspectionTypeId).Any())
                response = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VisIdParent == vesInspectionId && x.ConductInspection == conductManadatoryInspectionTypeId)

                    .All(x => x.VisIsOverAllInpsectionCompleted);
            return response;
        }
        /// <summary>
        /// is child section available
        /// </summary>
        /// <param name="vesInspectionId"></param>
        /// <returns></returns>
        public async Task<bool> IsChildSectionAvaiable(string vesInspectionId)
        {
            // True when at least one direct child has a non-blank SecId and a blank PtrId.
            // Children that have a PtrId are not counted.
            var response =
                _dbConnection.Connection.Table<VESInspectionSection>().Any(x => x.VisIdParent == vesInspectionId && !string.IsNullOrWhiteSpace(x.SecId) && string.IsNullOrWhiteSpace(x.PtrId));
            return response;
        }

        /// <summary>
        /// To get counts of all sections and inspection completion counts
        /// </summary>
        /// <param name="vesInspectionSetionId"></param>
        /// <returns></returns>
        public async Task<InspectionSectionCounts> GetSectionCompletionCounts(string vesInspectionSetionId)
        {
            // All four counts look only at direct children, matched by VisIdParent. For example,
            // with 5 children of which 2 are mandatory, 3 are complete and 1 of the mandatory ones
            // is complete, the counts are 5, 3, 2 and 1.
            var response = new InspectionSectionCounts();
            response.TotalChildSections = _dbConnection.Connection.Table<VESInspectionSection>()
                .Where(x => x.VisIdParent == vesInspectionSetionId).Count();
            response.TotalChildSectionsInspectionCompleted = _dbConnection.Connection.Table<VESInspectionSection>()
                .Where(x => x.VisIdParent == vesInspectionSetionId
                && x.VisIsOverAllInpsectionCompleted).Count();
            var conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);
            response.TotalMandatorySections = _dbConnection.Connection.Table<VESInspectionSection>()
            .Where(x => x.VisIdParent == vesInspectionSetionId && x.ConductInspection == conductManadatoryInspectionTypeId).Count();
            response.TotalmandatorySectionsInspectionCompleted = _dbConnection.Connection.Table<VESInspectionSection>()
                .Where(x => x.VisIdParent == vesInspectionSetionId
                && x.ConductInspection == conductManadatoryInspectionTypeId
                && x.VisIsOverAllInpsectionCompleted).Count();

            return response;
        }

        /// <summary>
        /// The returned value is a running total of database results plus one per answer row, not a
        /// plain count of rows.
        /// </summary>
        public async Task<int> SaveVesInspectionSectionQuestionsDetails(List<VESInspectionSectionDetails> questionsAnswerList, bool insertOrUpdateWithChildren)
        {
            int response = 0;
            if (insertOrUpdateWithChildren)
            {
                foreach (var item in questionsAnswerList)
                {
                    // The answer row is written before its images.
                    response += _dbConnection.Connection.InsertOrReplace(item);

                    // When the flag is set, the images attached to the answer are saved together
                    // with it.
                    if (item.ImageDetails != null && item.ImageDetails.Any())
                    {
                        foreach (var imageData in item.ImageDetails)
                        {
                            // An image is deleted only when it is flagged deleted and has a
                            // non-blank DatId. A flagged image without a DatId is written by the
                            // else branch instead.
                            if (imageData.IsDeleted && !string.IsNullOrWhiteSpace(imageData.DatId))
                            {
                                response += _dbConnection.Connection.Delete(imageData);
                            }
                            else
                            {
                                response += _dbConnection.Connection.InsertOrReplace(imageData);
                            }
                        }

                    }
                    // A deleted answer with a VsdId is removed after it and its images have been
                    // written, so its images are still processed first.
                    if (item.IsDeleted && !string.IsNullOrWhiteSpace(item.VsdId))
                    {
                        response += _dbConnection.Connection.Delete(item);
                    }
                    // One extra is added per answer. For example, one answer with two images, one
                    // of them deleted, and the answer itself kept gives 1 + 1 + 1 + 1 = 4.
                    response++;
                }
            }
            else
            {
                foreach (var item in questionsAnswerList)
                {
                    // Without the flag, ImageDetails is set to null on the caller's objects before
                    // saving, so only the answer rows are written and the caller loses the
                    // attached images.
                    if (item.ImageDetails != null)
                    {
                        item.ImageDetails = null;
                    }
                    response += _dbConnection.Connection.InsertOrReplace(item);
                }
            }

            return response;
        }
        /// <summary>
        /// Works like SaveVesInspectionSectionQuestionsDetails in its flagged branch, except that
        /// answer rows are never deleted. Without the flag, ImageDetails is left untouched.
        /// </summary>
        public async Task<int> SaveViewDeleteImagesDetails(List<VESInspectionSectionDetails> questionsAnswerList, bool insertOrUpdateWithChildren)
        {
            int response = 0;
            if (insertOrUpdateWithChildren)
            {
                foreach (var item in questionsAnswerList)
                {
                    response += _dbConnection.Connection.InsertOrReplace(item);

                    if (item.ImageDetails != null && item.ImageDetails.Any())
                    {
                        foreach (var imageData in item.ImageDetails)
                        {
                            // The same rule applies here: an image is deleted only when IsDeleted
                            // is set and DatId is not blank.
                            if (imageData.IsDeleted && !string.IsNullOrWhiteSpace(imageData.DatId))
                            {
                                response += _dbConnection.Connection.Delete(imageData);
                            }
                            else
                            {
                                response += _dbConnection.Connection.InsertOrReplace(imageData);
                            }
                        }

                    }                   
                    // One extra per answer, as in the question save, so totals from the two
                    // methods can be compared.
                    response++;
                }
            }
            else
            {
                // Only the answer rows are written. Any attached images are left on the objects
                // and are not saved.
                foreach (var item in questionsAnswerList)
                {                    
                    response += _dbConnection.Connection.InsertOrReplace(item);
                }
            }

            return response;
        }
    }
}
