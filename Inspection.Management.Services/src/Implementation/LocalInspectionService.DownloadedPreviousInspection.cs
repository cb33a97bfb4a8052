/*
 * Writes server and USB data into the local SQLite database through InsertOrReplace.
 * SaveDownloadedPreviousInspection copies the previous visit's route, activity and inspector onto
 * the current VesVisit, stores the previous visit as a second VesVisit row flagged deleted, and
 * files its sections, findings and question answers under that row's id, reporting percent
 * progress through CalculateAndRaiseCompletionCount. HtmlToPlainText turns HTML remarks, details,
 * comments and answers into plain text on the way in. SaveUSBTransferedData writes every list of
 * an imported ExportInspectionDetails, keeping only findings that carry their required fields,
 * while the remaining methods save or read single tables. None of the async methods awaits
 * anything, so each runs to its end before its task returns.
 */
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Helper;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System;
using Inspection.Management.Models.Entities.Dbo;
using Telerik.Windows.Documents.Flow.FormatProviders.Html;
using Telerik.Windows.Documents.Flow.FormatProviders.Txt;
using Telerik.Windows.Documents.Flow.FormatProviders.Pdf;
using System.Text.RegularExpressions;
using System.Net;
using Inspection.Management.Model.Config;
using Inspection.Management.Common;
using VESInspectionSection = Inspection.Management.Model.Entities.Dbo.VESInspectionSection;
using VESInspectionSectionDetails = Inspection.Management.Model.Entities.Dbo.VESInspectionSectionDetails;
using InspectionAttributeLookup = Inspection.Management.Model.Entities.Dbo.InspectionAttributeLookup;
using InspectionTemplate = Inspection.Management.Model.Entities.Dbo.InspectionTemplate;
using InspectionTemplateScale = Inspection.Management.Model.Entities.Dbo.InspectionTemplateScale;
using InspectionTemplateSection = Inspection.Management.Model.Entities.Dbo.InspectionTemplateSection;
using InspectionTemplateSectionDetails = Inspection.Management.Model.Entities.Dbo.InspectionTemplateSectionDetails;
using VESAttributeLookup = Inspection.Management.Model.Entities.Dbo.VESAttributeLookup;

namespace Inspection.Management.Services.Implementation
{
     public partial class LocalInspectionService : ILocalInspectionService
     {

          /// <summary>
          /// Returns the total rows InsertOrReplace reports. The two VesVisit rows are written
          /// first because the sections and findings that follow take their VstId from
          /// currentVesvist.VstIdPrevious, which is set there; when the download has no
          /// PreviousInspection they use whatever VstIdPrevious currentVesvist already holds. A
          /// null download saves nothing and returns 0.
          /// </summary>
          public async Task<int> SaveDownloadedPreviousInspection(VesVisit currentVesvist, DownloadPreviousInspectionDetails downloadedpreviousInspection, Action<int> completionCountCallback)
          {
               int response = 0;
               int totalcount = 0;

               if (downloadedpreviousInspection != null)
               {
                    var finding_count = downloadedpreviousInspection.FindingsList?.Count() ?? 0;
                    var vesInspection_count = downloadedpreviousInspection.VesInspectionSectionList?.Count() ?? 0;
                    var preViousques_count = downloadedpreviousInspection.PrevInspectionQuestionansList?.Count() ?? 0;
                    // The 2 stands for the current and previous VesVisit rows; with 4 findings, 10
                    // sections and 20 answers totalcount is 36.
                    totalcount = finding_count + vesInspection_count + preViousques_count + 2;
               }

               if (downloadedpreviousInspection != null && downloadedpreviousInspection.PreviousInspection != null)
               {
                    // The previous visit gets its own VesVisit row, built from the downloaded
                    // dates and inspector name and saved with IsDeleted set.
                    VesVisit currentInspection = new VesVisit();
                    currentVesvist.CntIdFromPrevious = downloadedpreviousInspection.PreviousInspection.CNT_ID_From;
                    currentVesvist.CntIdToPrevious = downloadedpreviousInspection.PreviousInspection.CNT_ID_To;
                    currentVesvist.PRTNameFromPrevious = downloadedpreviousInspection.PreviousInspection.PRT_Name_From;
                    currentVesvist.PRTNameToPrevious = downloadedpreviousInspection.PreviousInspection.PRT_Name_To;
                    currentVesvist.VstActivityPrevious = downloadedpreviousInspection.PreviousInspection.ActivityName;
                    // The current visit's link and the new row's key are both the server's VST_ID
                    // with "1" appended, so "V100" becomes "V1001"; every section and finding
                    // below is saved under this id.
                    currentVesvist.VstIdPrevious = currentInspection.VstID = downloadedpreviousInspection.PreviousInspection.VST_ID + "1";
                    currentInspection.VstFromDate = downloadedpreviousInspection.PreviousInspection.VST_From;
                    currentInspection.VstTodate = downloadedpreviousInspection.PreviousInspection.VST_To;
                    currentVesvist.VstInspNamePrevious = currentInspection.VstInspectorName = downloadedpreviousInspection.PreviousInspection.VST_InspName;
                    currentInspection.IsDeleted = true;
                    // The current visit is saved again so the copied previous-visit fields are
                    // stored with it.
                    response += _dbConnection.Connection.InsertOrReplace(currentVesvist);
                    response += _dbConnection.Connection.InsertOrReplace(currentInspection); ;
                    CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
               }
               if (downloadedpreviousInspection == null)
               {
                    return response;
               }
               if (downloadedpreviousInspection.VesInspectionSectionList != null && downloadedpreviousInspection.VesInspectionSectionList.Any())
               {
                    foreach (var vesInspectionSection in downloadedpreviousInspection.VesInspectionSectionList)
                    {
                         // Each downloaded section becomes a VESInspectionSection row keyed by the
                         // server's VIS_ID; missing deleted and could-not-inspect flags are read
                         // as false.
                         VESInspectionSection inspectionSection = new VESInspectionSection();
                         inspectionSection.VisID = vesInspectionSection.VIS_ID;
                         inspectionSection.SecId = vesInspectionSection.SEC_ID;
                         inspectionSection.VisIdParent = vesInspectionSection.VIS_ID_Parent;
                         inspectionSection.Sequence = vesInspectionSection.VIS_Sequence;
                         // ConditionalRating and OperationalRating take the scale ids of the
                         // condition and performance ratings.
                         inspectionSection.ConditionalRating = vesInspectionSection.SCL_ID_ConditonRating;
                         inspectionSection.PtrId = vesInspectionSection.PTR_ID;
                         inspectionSection.VstId = currentVesvist.VstIdPrevious;
                         inspectionSection.SystemAreaId = vesInspectionSection.PGR_ID;
                         inspectionSection.OperationalRating = vesInspectionSection.SCL_ID_PerformanceRating;
                         // Remarks may arrive as HTML and are stored as plain text.
                         inspectionSection.Remark = HtmlToPlainText(vesInspectionSection.VIS_Remark);
                         inspectionSection.IsDeleted = vesInspectionSection.VIS_Deleted ?? false;
                         inspectionSection.VisCouldNotInspect = vesInspectionSection.VIS_CouldNotInspect ?? false;
                         inspectionSection.CreatedBy = AppConfiguration.UserID;
                         inspectionSection.CreatedOn = DateTime.Now;
                         inspectionSection.UpdatedBy = AppConfiguration.UserID;
                         inspectionSection.UpdatedOn = DateTime.Now;
                         response += _dbConnection.Connection.InsertOrReplace(inspectionSection);
                         CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
               }
               if (downloadedpreviousInspection.FindingsList != null && downloadedpreviousInspection.FindingsList.Any())
               {
                    foreach (var downloadedFinding in downloadedpreviousInspection.FindingsList)
                    {
                         RiskManDefic findings = new RiskManDefic();
                         findings.DefId = downloadedFinding.DEF_ID;
                         // A finding without an issue date is stored with DateTime.MinValue as
                         // CreatedOn.
                         findings.CreatedOn = downloadedFinding.DEF_DatIss ?? default(DateTime);
                         findings.IsDeleted = downloadedFinding.DEF_Deleted;
                         findings.Details = HtmlToPlainText(downloadedFinding.DEF_Details);
                         findings.DueDate = downloadedFinding.DEF_DueDate;
                         findings.IsRaiseTechnicalDefect = downloadedFinding.DEF_RaiseTechnicalDefect;
                         findings.RefNumber = downloadedFinding.DEF_SirNo;
                         // "12" gives 12; a reference such as "A12", or null, fails to parse and
                         // leaves 0.
                         int.TryParse(downloadedFinding.DEF_SirNo, out int refnoInteger);
                         findings.RefNumberInteger = refnoInteger;
                         findings.DtpId = downloadedFinding.DTP_ID;
                         findings.NtyId = downloadedFinding.NTY_ID;
                         findings.PgrId = downloadedFinding.PGR_ID;
                         findings.PtrId = downloadedFinding.PTR_ID;
                         findings.RmcId = downloadedFinding.RMC_ID;
                         findings.VesId = downloadedFinding.VES_ID;
                         findings.VstId = currentVesvist.VstIdPrevious;
                         findings.VisId = downloadedFinding.VIS_ID;
                         findings.ClearedBy = downloadedFinding.ClearedBy;
                         findings.DatClear = downloadedFinding.ClearedOn;
                         // The section id is found among the downloaded sections by the finding's
                         // VIS_ID; it stays null when no section matches or the section list is
                         // missing.
                         findings.SecId = downloadedpreviousInspection.VesInspectionSectionList?.FirstOrDefault(x => x.VIS_ID == findings.VisId)?.SEC_ID;
                         response += _dbConnection.Connection.InsertOrReplace(findings);
                         CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
               }
               if (downloadedpreviousInspection.PrevInspectionQuestionansList != null && downloadedpreviousInspection.PrevInspectionQuestionansList.Any())
               {
                    foreach (var downloadedQuesList in downloadedpreviousInspection.PrevInspectionQuestionansList)
                    {
                         // Starts as Blank, which has the same value as Text, so an empty question
                         // type keeps the text answer.
                         QuestionAnswerType questionAnswerType = QuestionAnswerType.Blank;
                         if (!string.IsNullOrWhiteSpace(downloadedQuesList.IAL_ID_QuestionType))
                         {
                              try
                              {
                                   // ToEnumByKeyValue ignores case and returns the default member,
                                   // Text, for an unknown id, so "yesno" gives YesNo and an
                                   // unrecognised id is treated like Blank.
                                   questionAnswerType = downloadedQuesList.IAL_ID_QuestionType.ToEnumByKeyValue<QuestionAnswerType>();
                              }
                              catch (Exception ex)
                              {
                                   questionAnswerType = QuestionAnswerType.Blank;
                              }
                         }
                         VESInspectionSectionDetails QuestionDetail = new VESInspectionSectionDetails();
                         // Type and QuestionType keep the raw ids from the download, whatever the
                         // parse above gave.
                         QuestionDetail.Type = downloadedQuesList.IAL_ID_Type;
                         QuestionDetail.QuestionType = downloadedQuesList.IAL_ID_QuestionType;
                         QuestionDetail.Comment = HtmlToPlainText(downloadedQuesList.VSD_Comment);
                         QuestionDetail.Description = downloadedQuesList.VSD_Description;
                         // Only the answer field matching the question type is kept and the rest
                         // are set to null. Because Dropdown equals UserDefinedList and Blank
                         // equals Text, a "USERLIST" or "DROPDOWN" type keeps UserDefAnsId and a
                         // "TEXT" type keeps the text answer, while a "DETAILS" question keeps
                         // none of the six.
                         QuestionDetail.BooleanAnswer = questionAnswerType == QuestionAnswerType.YesNo ? downloadedQuesList.VSD_BoleanAnswer : null;
                         QuestionDetail.DateAnswer = questionAnswerType == QuestionAnswerType.Date ? downloadedQuesList.VSD_DateAnswer : null;
                         QuestionDetail.NumericAnswer = questionAnswerType == QuestionAnswerType.Numeric ? downloadedQuesList.VSD_NumericAnswer : null;
                         QuestionDetail.ScaleAnswer = questionAnswerType == QuestionAnswerType.Scale ? downloadedQuesList.SCL_ID_ConditonRating : null;
                         QuestionDetail.UserDefAnsId = questionAnswerType == QuestionAnswerType.Dropdown ? downloadedQuesList.UserDefAnsId : null;
                         // HtmlToPlainText passes null through, so a question of another type
                         // stores a null TextAnswer.
                         QuestionDetail.TextAnswer = HtmlToPlainText(questionAnswerType == QuestionAnswerType.Blank ? downloadedQuesList.VSD_TextAnswer : null);
                         QuestionDetail.Sequence = downloadedQuesList.VSD_Sequence;
                         QuestionDetail.VsdId = downloadedQuesList.VSD_App_RefID;
                         QuestionDetail.SdlId = downloadedQuesList.SDL_ID;
                         QuestionDetail.VisId = downloadedQuesList.VIS_App_RefID;
                         QuestionDetail.QuestionReferenceNumber = downloadedQuesList.VSD_QuestionReferenceNumber;
                         response += _dbConnection.Connection.InsertOrReplace(QuestionDetail);
                         CalculateAndRaiseCompletionCount(completionCountCallback, totalcount, response);
                    }
               }

               return response;
          }

          /// <summary>
          /// Leaves null, blank or non-HTML text, as ContainsHTML judges it, unchanged. Otherwise
          /// Telerik's HtmlFormatProvider imports the markup into a flow document and
          /// TxtFormatProvider exports its text; the regex passes below then clean up what remains.
          /// </summary>
          private static string HtmlToPlainText(string html)
          {
               var plaintext = html;

               if (!string.IsNullOrWhiteSpace(html) && html.ContainsHTML())
               {
                    TxtFormatProvider Txtformatprovider = new TxtFormatProvider();
                    HtmlFormatProvider htmlthree = new HtmlFormatProvider();
                    plaintext = Txtformatprovider.Export(htmlthree.Import(html));
                    Regex lineBreaks = new Regex(@"<(br|BR)\s{0,1}\/{0,1}>", RegexOptions.Multiline);
                    Regex stripFormatting = new Regex("<[^>]*(>|$)", RegexOptions.Multiline);
                    Regex removeWhiteSpace = new Regex(@"(>|$)(\W|\n|\r)+<", RegexOptions.Multiline);
                    // Entities are decoded before the tag passes, so text such as "&lt;b&gt;"
                    // becomes "<b>" and is then stripped like a real tag.
                    plaintext = WebUtility.HtmlDecode(plaintext);
                    // Whitespace and other non-word characters between a tag end and the next tag
                    // are collapsed first, so "</p>\n <p>" becomes "</p><p>".
                    plaintext = removeWhiteSpace.Replace(plaintext, "><");
                    // <br>, <BR>, <br/> and <br /> become line breaks before other tags are
                    // removed, so they survive as new lines.
                    plaintext = lineBreaks.Replace(plaintext, Environment.NewLine);
                    // Every remaining tag is removed, including an unclosed one that runs to the
                    // end of a line.
                    plaintext = stripFormatting.Replace(plaintext, string.Empty);
                    // Every occurrence of the text "Untitled" is removed from the result.
                    if (plaintext.Contains("Untitled"))
                    {
                         plaintext = plaintext.Replace("Untitled", "");
                    }
               }
               return plaintext;
          }
          /// <summary>
          /// Reports progress as a whole percentage, truncated by integer division: 7 rows written
          /// of 36 gives 700 / 36 = 19. Nothing is reported without a callback or when totalcount
          /// is 0, which also avoids dividing by zero.
          /// </summary>
          private void CalculateAndRaiseCompletionCount(Action<int> completionCountCallback, int totalcount, int completedCount)
          {
               if (completionCountCallback != null && totalcount > 0)
               {
                    int percentTotalcount = Convert.ToInt32(((completedCount * 100) / totalcount));
                    completionCountCallback(percentTotalcount);
               }
          }
          /// <summary>
          /// Writes an imported inspection table by table, skipping any list that is null; row
          /// counts are ignored and no progress is reported. A row with an existing primary key is
          /// overwritten. No transaction wraps the writes, so an exception partway leaves the
          /// tables already written in place.
          /// </summary>
          public async Task SaveUSBTransferedData(ExportInspectionDetails importobj)
          {
               if (importobj != null)
               {
                    var importVesselDetails = importobj.VesselDetails;
                    // The vessel and visit come first, then lookups, templates, sections, section
                    // details, findings and documents.
                    _dbConnection.Connection.InsertOrReplace(importVesselDetails);
                    var importVesVisitDetails = importobj.VesVisitDetails;
                    _dbConnection.Connection.InsertOrReplace(importVesVisitDetails);
                    List<InspectionAttributeLookup> InspectionAttributeLookuplist = importobj.InspectionAttributeLookup;
                    if (InspectionAttributeLookuplist != null)
                    {
                         foreach (var attributeDetail in InspectionAttributeLookuplist)
                         {
                              _dbConnection.Connection.InsertOrReplace(attributeDetail);
                         }
                    }
                    List<VESAttributeLookup> VESAttributeLookuplist = importobj.VESAttributeLookup;
                    if (VESAttributeLookuplist != null)
                    {
                         foreach (var attributeDetail in VESAttributeLookuplist)
                         {
                              _dbConnection.Connection.InsertOrReplace(attributeDetail);
                         }
                    }
                    List<RskManItemType> RskManItemTypelist = importobj.RskManItemType;
                    if (RskManItemTypelist != null)
                    {
                         foreach (var rskManItemType in RskManItemTypelist)
                         {
                              _dbConnection.Connection.InsertOrReplace(rskManItemType);
                         }
                    }
                    List<VesCritNoteCat> VesCritNoteCatlist = importobj.VesCritNoteCat;
                    if (VesCritNoteCatlist != null)
                    {
                         foreach (var vesCritNoteCat in VesCritNoteCatlist)
                         {
                              _dbConnection.Connection.InsertOrReplace(vesCritNoteCat);
                         }
                    }
                    List<RiskManCateg> RiskManCateglist = importobj.RiskManCateg;
                    if (RiskManCateglist != null)
                    {
                         foreach (var riskManCategDetail in RiskManCateglist)
                         {
                              _dbConnection.Connection.InsertOrReplace(riskManCategDetail);
                         }
                    }
                    List<SystemAreas> SystemAreaslist = importobj.SystemAreas;
                    if (SystemAreaslist != null)
                    {
                         foreach (var systemareaDetail in SystemAreaslist)
                         {
                              _dbConnection.Connection.InsertOrReplace(systemareaDetail);
                         }
                    }
                    List<VesParticular> VesParticularlist = importobj.VesParticular;
                    if (VesParticularlist != null)
                    {
                         foreach (var VesParticularDetail in VesParticularlist)
                         {
                              _dbConnection.Connection.InsertOrReplace(VesParticularDetail);
                         }
                    }
                    List<InspectionTemplate> InspectionTemplatelist = importobj.InspectionTemplate;
                    if (InspectionTemplatelist != null)
                    {
                         foreach (var sectionDetail in InspectionTemplatelist)
                         {
                              _dbConnection.Connection.InsertOrReplace(sectionDetail);
                         }
                    }
                    List<InspectionTemplateScale> InspectionTemplateScalelist = importobj.InspectionTemplateScale;
                    if (InspectionTemplateScalelist != null)
                    {
                         {
                              foreach (var sectionScaleDetail in InspectionTemplateScalelist)
                              {
                                   _dbConnection.Connection.InsertOrReplace(sectionScaleDetail);
                              }
                         }
                    }
                    List<InspectionTemplateSection> InspectionTemplateSectionlist = importobj.InspectionTemplateSection;
                    if (InspectionTemplateSectionlist != null)
                    {
                         foreach (var section in InspectionTemplateSectionlist)
                         {
                              _dbConnection.Connection.InsertOrReplace(section);
                         }
                    }
                    List<InspectionTemplateSectionDetails> InspectionTemplateSectiondetailslist = importobj.InspectionTemplateSectionDetails;
                    if (InspectionTemplateSectiondetailslist != null)
                    {
                         foreach (var sectionDetail in InspectionTemplateSectiondetailslist)
                         {
                              _dbConnection.Connection.InsertOrReplace(sectionDetail);
                         }
                    }
                    List<QuestionAnswerListLibraryDbo> QuestionAnswerListLibrarylist = importobj.QuestionAnswerListLibraries;
                    if (QuestionAnswerListLibrarylist != null)
                    {
                         foreach (var questionAnswer in QuestionAnswerListLibrarylist)
                         {
                              _dbConnection.Connection.InsertOrReplace(questionAnswer);
                         }
                    }
                    List<VESInspectionSection> selectedVESInspectionSectionlist = importobj.VESInspSectionDetails;
                    if (selectedVESInspectionSectionlist != null)
                    {
                         foreach (var vesSectionDetail in selectedVESInspectionSectionlist)
                         {
                              _dbConnection.Connection.InsertOrReplace(vesSectionDetail);
                         }
                    }
                    List<VESInspectionSectionDetails> VESInspSectionSubDetails = importobj.VESInspSectionDeDetails;
                    if (VESInspSectionSubDetails != null)
                    {
                         foreach (var vesSectionDetail in VESInspSectionSubDetails)
                         {
                              _dbConnection.Connection.InsertOrReplace(vesSectionDetail);
                         }
                    }
                    List<RiskManDefic> RiskManDeficDetailsList = importobj.RiskManDeficDetails;
                    if (RiskManDeficDetailsList != null)
                    {
                         foreach (var FindingDetail in RiskManDeficDetailsList)
                         {
                              // A finding is imported only when it has a due date, a reference
                              // number, DtpId, RmcId, NtyId and details; a finding missing any of
                              // them is skipped without notice.
                              bool isValid = FindingDetail.DueDate.HasValue && !string.IsNullOrWhiteSpace(FindingDetail.RefNumber?.ToString()) && !string.IsNullOrWhiteSpace(FindingDetail.DtpId) && !string.IsNullOrWhiteSpace(FindingDetail.RmcId) && !string.IsNullOrWhiteSpace(FindingDetail.NtyId) && !string.IsNullOrWhiteSpace(FindingDetail.Details);
                              if (isValid)
                              {
                                   if (FindingDetail != null && string.IsNullOrWhiteSpace(FindingDetail.DefId))
                                   {
                                        // A finding without an id gets a new GUID string so it has
                                        // a key to be stored under.
                                        FindingDetail.DefId = Guid.NewGuid().ToString();
                                   }
                                   _dbConnection.Connection.InsertOrReplace(FindingDetail);
                              }
                         }
                    }

                    try
                    {
                         // Document rows are written last; an exception from any of their inserts
                         // reaches the caller.
                         var photoGraphsGroupedList = importobj.DocDetails;
                         if (photoGraphsGroupedList != null)
                         {
                              foreach (var documentDetail in photoGraphsGroupedList)
                              {
                                   try
                                   {
                                        _dbConnection.Connection.InsertOrReplace(documentDetail);
                                   }
                                   catch (Exception)
                                   {
                                        throw;
                                   }
                              }
                         }
                    }
                    catch (Exception)
                    {
                         throw;
                    }

               }
          }
          /// <summary>
          /// Writes only the section detail rows of the import, such as question answers, and
          /// ignores every other list.
          /// </summary>
          public async Task SavePrevInsepctionData(ExportInspectionDetails importobj)
          {
               if (importobj != null)
               {
                    List<VESInspectionSectionDetails> VESInspSectionSubDetails = importobj.VESInspSectionDeDetails;
                    if (VESInspSectionSubDetails != null)
                    {
                         foreach (var vesSectionDetails in VESInspSectionSubDetails)
                         {
                              _dbConnection.Connection.InsertOrReplace(vesSectionDetails);
                         }
                    }
               }
          }
          /// <summary>
          /// Adds the vessel, or replaces the stored row with the same primary key.
          /// </summary>
          public async Task SaveVessel(Vessel vessel)
          {
               _dbConnection.Connection.InsertOrReplace(vessel);
          }

          /// <summary>
          /// Adds or replaces one visit row, as SaveDownloadedPreviousInspection does for the
          /// visits it writes.
          /// </summary>
          public async Task SaveVesselVisit(VesVisit vesVisit)
          {
               _dbConnection.Connection.InsertOrReplace(vesVisit);
          }

          /// <summary>
          /// Returns every stored visit, including rows flagged IsDeleted such as the
          /// previous-visit rows SaveDownloadedPreviousInspection writes.
          /// </summary>
          public async Task<List<VesVisit>> GetAllVesVisitReport()
          {

               return _dbConnection.Connection.Table<VesVisit>()?.ToList();
          }
     }

}
