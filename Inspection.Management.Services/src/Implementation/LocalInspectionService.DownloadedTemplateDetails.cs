/*
 * Saves a downloaded bundle of inspection template data into local database tables.
 * SaveDownloadedVesInspDetails first adds up the sizes of the eleven incoming lists into one
 * total. It then walks the lists in a fixed order, maps each API record onto its local entity,
 * writes it with InsertOrReplace and reports progress through the caller's callback after every
 * write. While template sections are processed, the shared InspectionTemplateSectionList member
 * holds the downloaded sections. Sections that have a parent get code, name and id hierarchy
 * strings built by the SetParent helpers. The method returns the sum of the values returned by the
 * writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Inspection.Management.Data;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;

namespace Inspection.Management.Services.Implementation
{
    public partial class LocalInspectionService : ILocalInspectionService
    {
        /// <summary>
        /// Returns the summed InsertOrReplace results, or 0 when downloadedDetails is null. In that
        /// case completionCountCallback is never invoked, because it is only passed on after a
        /// write. The body contains no await, so all work runs on the calling thread before the
        /// returned task completes.
        /// </summary>
        public async Task<int> SaveDownloadedVesInspDetails(DownloadInspectionTemplateDetails downloadedDetails,
            Action<int> completionCountCallback)
        {
            // Running sum of InsertOrReplace results across all lists. It is both the return value
            // and the progress numerator handed to CalculateAndRaiseCompletionCount.
            var response = 0;
            // Denominator for progress: the number of records in all non-null lists, fixed before
            // any write happens.
            var totalcount = 0;
            if (downloadedDetails != null)
            {
                // Each null list adds 0 instead of throwing. Example: 3 VES lookups, 2 inspection
                // lookups, 1 template and every other list null give totalcount 6; the first write
                // then reports response 1 against that 6. The eleven lists summed here are the
                // same eleven saved below, so a new list must be added in both places to keep
                // progress consistent.
                totalcount = (downloadedDetails.VESAttributeLookupList != null ? downloadedDetails.VESAttributeLookupList.Count() : 0)
                + (downloadedDetails.InspectionAttributeLookupList != null ? downloadedDetails.InspectionAttributeLookupList.Count() : 0)
                + (downloadedDetails.InspectionTemplateList != null ? downloadedDetails.InspectionTemplateList.Count() : 0)
                + (downloadedDetails.InspectionTemplateScaleList != null ? downloadedDetails.InspectionTemplateScaleList.Count() : 0)

                + (downloadedDetails.PPMVesComponentList != null ? downloadedDetails.PPMVesComponentList.Count() : 0)
                + (downloadedDetails.InspectionTemplateSectionList != null ? downloadedDetails.InspectionTemplateSectionList.Count() : 0)
                + (downloadedDetails.RSKManItemTypeList != null ? downloadedDetails.RSKManItemTypeList.Count() : 0)
                + (downloadedDetails.VESCritNoteCatList != null ? downloadedDetails.VESCritNoteCatList.Count() : 0)

                + (downloadedDetails.RiskManCategList != null ? downloadedDetails.RiskManCategList.Count() : 0)
                + (downloadedDetails.InspectionTemplateSectionDetailsList != null
                    ? downloadedDetails.InspectionTemplateSectionDetailsList.Count()
                    : 0)
                + (downloadedDetails.UserDefinedQuestionAnswerListLibrary != null
                    ? downloadedDetails.UserDefinedQuestionAnswerListLibrary.Count()
                    : 0);

                // Lists are saved in this fixed order: VES lookups, inspection lookups, templates,
                // scales, system areas, sections, risk item types, critical note categories, risk
                // categories, section details, then the question answer library. An exception from
                // any write ends the method and leaves the later lists unsaved.
                if (downloadedDetails.VESAttributeLookupList != null && downloadedDetails.VESAttributeLookupList.Any())
                {
                    foreach (var item in downloadedDetails.VESAttributeLookupList)
                    {
                        // A null VLK_Active becomes false, and a null VLK_SortOrder becomes 0
                        // before the explicit cast to int. Audit fields take the configured user
                        // and the local clock. DateTime.Now is read separately for CreatedOn and
                        // UpdatedOn, so the two values can differ slightly.
                        var vESAttributeLookup = new Model.Entities.Dbo.VESAttributeLookup
                                                 {
                                                     VLK_ID = item.VLK_ID,
                                                     VLK_LookupCode = item.VLK_LookupCode,
                                                     Name = item.VLK_Name,
                                                     Description = item.VLK_Description,
                                                     IsActive = item.VLK_Active.GetValueOrDefault(),
                                                     SortOrder = (int)item.VLK_SortOrder.GetValueOrDefault(),
                                                     CreatedBy = AppConfiguration.UserID,
                                                     CreatedOn = DateTime.Now,
                                                     UpdatedBy = AppConfiguration.UserID,
                                                     UpdatedOn = DateTime.Now,
                                                 };

                        // Progress counts what InsertOrReplace returns, not the number of items
                        // visited. So response keeps step with totalcount only while each call
                        // returns one.
                        response += _dbConnection.Connection.InsertOrReplace(vESAttributeLookup);
                        // Raised after every single write, so a list of n records produces n
                        // callbacks.
                        CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
                }

                // Same pattern for inspection attribute lookups: map, write, add the result,
                // report progress.
                if (downloadedDetails.InspectionAttributeLookupList != null &&
                    downloadedDetails.InspectionAttributeLookupList.Any())
                {
                    foreach (var item in downloadedDetails.InspectionAttributeLookupList)
                    {
                        // IAL_SortIndex is copied as it is, unlike the VES sort order above, which
                        // is defaulted and cast.
                        var inspectionAttributeLookup = new Model.Entities.Dbo.InspectionAttributeLookup
                                                        {
                                                            AttributeId = item.IAL_ID,
                                                            LookupCode = item.IAL_LookupCode,
                                                            Name = item.IAL_Name,
                                                            Description = item.IAL_Description,
                                                            IsActive = item.IAL_Active.GetValueOrDefault(),
                                                            SortOrder = item.IAL_SortIndex,
                                                            VectorImage = item.IAL_VectorImage,
                                                            CreatedBy = AppConfiguration.UserID,
                                                            CreatedOn = DateTime.Now,
                                                            UpdatedBy = AppConfiguration.UserID,
                                                            UpdatedOn = DateTime.Now,
                                                        };

                        response += _dbConnection.Connection.InsertOrReplace(inspectionAttributeLookup);
                        CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
                }

                // Templates keep their submission fields from the download; only the audit fields
                // are stamped locally.
                if (downloadedDetails.InspectionTemplateList != null && downloadedDetails.InspectionTemplateList.Any())
                {
                    foreach (var item in downloadedDetails.InspectionTemplateList)
                    {
                        // A null TPL_IsActive or TPL_IsDefault becomes false, while the four
                        // applicability flags are copied unchanged.
                        var inspectionTemplate = new Model.Entities.Dbo.InspectionTemplate
                                                 {
                                                     TemplateId = item.TPL_ID,
                                                     TemplateName = item.TPL_Name,
                                                     VrpId = item.VRP_ID,
                                                     Version = item.TPL_VersionNo,
                                                     IsActive = item.TPL_IsActive.GetValueOrDefault(),
                                                     IsDefault = item.TPL_IsDefault.GetValueOrDefault(),
                                                     IsGradingScaleApplicable = item.TPL_GradingScaleApplicable,
                                                     IsPerformanceIndexApplicable = item.TPL_PerformanceIndexApplicable,
                                                     IsRiskRatingApplicable = item.TPL_RiskRatingApplicable,
                                                     IsExecutiveSummaryRequired = item.TPL_ExecutiveSummaryRequired,
                                                     SubmittedBy=item.TPL_SubmittedBy,
                                                     SubmittedOn=item.TPL_SubmittedOn,
                                                     CreatedBy = AppConfiguration.UserID,
                                                     CreatedOn = DateTime.Now,
                                                     UpdatedBy = AppConfiguration.UserID,
                                                     UpdatedOn = DateTime.Now,
                                                 };

                        response += _dbConnection.Connection.InsertOrReplace(inspectionTemplate);
                        CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
                }

                // Grading scales refer to their template through TPL_ID and to a colour lookup
                // through VLK_ID_Color. These keys are copied without any check that the
                // referenced rows exist.
                if (downloadedDetails.InspectionTemplateScaleList != null &&
                    downloadedDetails.InspectionTemplateScaleList.Any())
                {
                    foreach (var item in downloadedDetails.InspectionTemplateScaleList)
                    {
                        // A null finding-required or comment-required flag becomes false. Score
                        // bounds, the grading scale type and the deleted flag pass through
                        // unchanged.
                        var inspectionTemplateScale = new Model.Entities.Dbo.InspectionTemplateScale
                                                      {
                                                          ScaleId = item.SCL_ID,
                                                          TemplateId = item.TPL_ID,
                                                          Description = item.SCL_Description,
                                                          ScaleValue = item.SCL_Value,
                                                          ColorId = item.VLK_ID_Color,
                                                          Sequence = item.SCL_Sequence,
                                                          GradingScaleTypeId = item.IAL_ID_GradingScaleType,
                                                          IsFindingRequired = item.SCL_IsFindingRequired.GetValueOrDefault(),
                                                          FromScore = item.SCL_FromScore,
                                                          ToScore = item.SCL_ToScore,
                                                          IsCommentsRequired = item.SCL_IsCommentRequired.GetValueOrDefault(),
                                                          SCL_IsDeleted = item.SCL_IsDeleted,
                                                          CreatedBy = AppConfiguration.UserID,
                                                          CreatedOn = DateTime.Now,
                                                          UpdatedBy = AppConfiguration.UserID,
                                                          UpdatedOn = DateTime.Now,
                                                      };

                        response += _dbConnection.Connection.InsertOrReplace(inspectionTemplateScale);
                        CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
                }

                // PPM vessel components are stored as SystemAreas with only the group id and the
                // name. No audit fields are set for them.
                if (downloadedDetails.PPMVesComponentList != null &&
                    downloadedDetails.PPMVesComponentList.Any())
                {
                    foreach (var item in downloadedDetails.PPMVesComponentList)
                    {
                        var pPMVesComponent = new Model.Entities.Dbo.SystemAreas()
                                              {
                                                  PgrId = item.PGR_ID,
                                                  PvcName = item.PVC_Name,
                                              };

                        response += _dbConnection.Connection.InsertOrReplace(pPMVesComponent);
                        CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
                }

                // Sections are saved after templates and before section details within this
                // method.
                if (downloadedDetails.InspectionTemplateSectionList != null &&
                    downloadedDetails.InspectionTemplateSectionList.Any())
                {
                    // Assigned before the loop and reset to null after it. The member therefore
                    // holds the downloaded sections only while this block runs, which includes the
                    // SetParentCode, SetParentName and SetParentID calls below.
                    InspectionTemplateSectionList = downloadedDetails.InspectionTemplateSectionList;
                    foreach (var item in downloadedDetails.InspectionTemplateSectionList)
                    {
                        // A blank or whitespace SEC_Name is stored as null; any other name has its
                        // surrounding spaces trimmed, and that trimmed value is what the name
                        // hierarchy uses. A null SEC_Sequence takes its default value.
                        var inspectionTemplateSection = new Model.Entities.Dbo.InspectionTemplateSection()
                                                        {
                                                            SectionId = item.SEC_ID,
                                                            TemplateId = item.TPL_ID,
                                                            ParentSectionId = item.SEC_ID_Parent,
                                                            Name =  !string.IsNullOrWhiteSpace(item.SEC_Name) ? item.SEC_Name.Trim() : null,
                                                            ProfileId = item.IAL_ID_Profile,
                                                            Code = item.SEC_Code,
                                                            Sequence = item.SEC_Sequence.GetValueOrDefault(),
                                                            ConductInspectionId = item.IAL_ID_ConductInspection,
                                                            SyaId = item.SYA_ID,
                                                            SystemAreaId = item.PGR_ID,
                                                            SecIsDeleted = item.SEC_IsDeleted,
                                                            UserDefinedSubSection = item.SEC_UserDefinedSubSection,
                                                            SEC_Description = item.SEC_Description,
                                                            CreatedBy = AppConfiguration.UserID,
                                                            CreatedOn = DateTime.Now,
                                                            UpdatedBy = AppConfiguration.UserID,
                                                            UpdatedOn = DateTime.Now,
                                                        };

                        // Only sections with a non-blank parent id get hierarchy strings.
                        // Top-level sections are written with the three hierarchy fields left at
                        // their defaults.
                        if (!string.IsNullOrWhiteSpace(inspectionTemplateSection.ParentSectionId))
                        {
                            // The helper fills the list with whatever it resolves for the parent
                            // chain, and this section's own code is appended last. Example: if
                            // SetParentCode leaves ["A", "B"] and Code is "C", SecCodeCSVHIerarchy
                            // becomes "A > B > C".
                            var SecCodeCSVHIerarchyList = new List<string>();
                            SetParentCode(inspectionTemplateSection.ParentSectionId, SecCodeCSVHIerarchyList);
                            SecCodeCSVHIerarchyList.Add(inspectionTemplateSection.Code);
                            inspectionTemplateSection.SecCodeCSVHIerarchy = string.Join(" > ", SecCodeCSVHIerarchyList);

                            // Built the same way from names. A section whose Name was turned into
                            // null adds a null element, which string.Join writes as an empty
                            // string, so ["A", "B"] gives "A > B > ".
                            var SecNameCSVHIerarchyList = new List<string>();
                            SetParentName(inspectionTemplateSection.ParentSectionId, SecNameCSVHIerarchyList);
                            SecNameCSVHIerarchyList.Add(inspectionTemplateSection.Name);
                            inspectionTemplateSection.SecNameCSVHIerarchy = string.Join(" > ", SecNameCSVHIerarchyList);
                            // Only the id hierarchy is guarded. Any exception in this block is
                            // swallowed, which leaves SecIdHierarchy unset, while the code and
                            // name hierarchies built above are still saved. An exception from
                            // SetParentCode or SetParentName is not caught: it ends the method and
                            // also skips the reset of InspectionTemplateSectionList below.
                            try
                            {
                                var SecIdCSVHIerarchyList = new List<string>();
                                SetParentID(inspectionTemplateSection.ParentSectionId, SecIdCSVHIerarchyList);
                                SecIdCSVHIerarchyList.Add(inspectionTemplateSection.SectionId);
                                inspectionTemplateSection.SecIdHierarchy = string.Join(" > ", SecIdCSVHIerarchyList);
                            }
                            catch (Exception)
                            {

                            }
                        }

                        // The section row is written only after its hierarchy fields are set, so
                        // each stored row already carries them.
                        response += _dbConnection.Connection.InsertOrReplace(inspectionTemplateSection);
                        CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }

                    // Clears the shared member once every section has been written, so it no
                    // longer holds this download's sections after the loop.
                    InspectionTemplateSectionList = null;
                }

                // Risk item types, critical note categories and risk categories are small records
                // mapped without any audit stamping.
                if (downloadedDetails.RSKManItemTypeList != null &&
                    downloadedDetails.RSKManItemTypeList.Any())
                {
                    foreach (var item in downloadedDetails.RSKManItemTypeList)
                    {
                        var rskManItemType = new Model.Entities.Dbo.RskManItemType
                                             {
                                                 DtpId = item.DTP_ID,
                                                 Name = item.DTP_Name,
                                             };

                        response += _dbConnection.Connection.InsertOrReplace(rskManItemType);
                        CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
                }

                // The vessel type and the system area group values are copied unchanged onto each
                // critical note category.
                if (downloadedDetails.VESCritNoteCatList != null && downloadedDetails.VESCritNoteCatList.Any())
                {
                    foreach (var item in downloadedDetails.VESCritNoteCatList)
                    {
                        var vESCRITNOTECAT = new Model.Entities.Dbo.VesCritNoteCat()
                        {
                            NtyId = item.NTY_ID,
                            Description = item.NTY_CritNoteCat,
                            VesGenType = item.VesGenType,
                            IalIdSystemAreaGroup = item.IalIdSystemAreaGroup,
                        };

                        response += _dbConnection.Connection.InsertOrReplace(vESCRITNOTECAT);
                        CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
                }

                // Risk categories keep only RMC_ID and RMC_NAME.
                if (downloadedDetails.RiskManCategList != null && downloadedDetails.RiskManCategList.Any())
                {
                    foreach (var item in downloadedDetails.RiskManCategList)
                    {
                        var riskManCateg = new Model.Entities.Dbo.RiskManCateg()
                                           {
                                               Name = item.RMC_NAME,
                                               RmcId = item.RMC_ID,
                                           };

                        response += _dbConnection.Connection.InsertOrReplace(riskManCateg);
                        CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
                }

                // Section details are written after the sections they point to through SEC_ID.
                if (downloadedDetails.InspectionTemplateSectionDetailsList != null &&
                        downloadedDetails.InspectionTemplateSectionDetailsList.Any())
                {
                    foreach (var item in downloadedDetails.InspectionTemplateSectionDetailsList)
                    {
                        // QUD_Remarks passes through HtmlToPlainText before storage, so the column
                        // holds the converted text rather than the downloaded value. A null
                        // sequence takes its default, and a null comment-required or required flag
                        // becomes false. QAL_ID is copied so a detail shares the key of the
                        // library rows written in the final block.
                        var inspectionTemplateSectionDetails = new Model.Entities.Dbo.InspectionTemplateSectionDetails
                                                               {
                                                                   SectionDetailId = item.SDL_ID,
                                                                   SectionId = item.SEC_ID,
                                                                   DetailType = item.IAL_ID_Type,
                                                                   RefKey = item.SDL_RefKey,
                                                                   Description = item.SDL_Description,
                                                                   QuestionType = item.IAL_ID_QuestionType,
                                                                   Sequence = item.SDL_Sequence.GetValueOrDefault(),
                                                                   IsCommentRequired = item.SDL_IsCommentRequired.GetValueOrDefault(),
                                                                   IsRequired = item.SDL_IsRequired.GetValueOrDefault(),
                                                                   SdlIsDeleted = item.SDL_IsDeleted,
                                                                   ReferenceNo = item.QUD_ReferenceNo,
                                                                   QudRemarks = HtmlToPlainText(item.QUD_Remarks),
                                                                   QAL_ID=item.QAL_ID,
                                                                   CreatedBy = AppConfiguration.UserID,
                                                                   CreatedOn = DateTime.Now,
                                                                   UpdatedBy = AppConfiguration.UserID,
                                                                   UpdatedOn = DateTime.Now,
                                                               };

                        response += _dbConnection.Connection.InsertOrReplace(inspectionTemplateSectionDetails);
                        CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
                }

                // Answer library entries are saved last. Each one can name a parent through
                // QAL_ID_Parent, which is copied without any check.
                if (downloadedDetails.UserDefinedQuestionAnswerListLibrary != null &&
                    downloadedDetails.UserDefinedQuestionAnswerListLibrary.Any())
                {
                    foreach (var item in downloadedDetails.UserDefinedQuestionAnswerListLibrary)
                    {
                        // A null sequence or risk rating takes its default value, and a null
                        // finding-required flag becomes false. The hex colour and the deleted flag
                        // pass through unchanged.
                        var questionAnswerListLibrary = new QuestionAnswerListLibraryDbo
                                                        {
                                                            QAL_ID = item.QAL_ID,
                                                            QAL_ID_Parent = item.QAL_ID_Parent,
                                                            QalName = item.QAL_Name,
                                                            QalDescription = item.QAL_Description,
                                                            QalSequence = item.QAL_Sequence.GetValueOrDefault(),
                                                            QalIsFindingRequired =
                                                                    item.QAL_IsFindingRequired.GetValueOrDefault(),
                                                            QALRiskRating = item.QAL_RiskRating.GetValueOrDefault(),
                                                            HexColor = item.VLK_HEX_Color,
                                                            QalIsDeleted = item.QAL_IsDeleted,
                                                            CreatedBy = AppConfiguration.UserID,
                                                            CreatedOn = DateTime.Now,
                                                            UpdatedBy = AppConfiguration.UserID,
                                                            UpdatedOn = DateTime.Now,
                                                        };

                        response += _dbConnection.Connection.InsertOrReplace(questionAnswerListLibrary);
                        CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
                }
            }

            // Returns the combined write results, which is 0 when no list had any records.
            return response;
        }
    }
}
