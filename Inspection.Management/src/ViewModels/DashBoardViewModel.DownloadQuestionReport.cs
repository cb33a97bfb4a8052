/*
 * Builds a PDF report of one visit's inspection questions and their answers, saves it to disk, and
 * offers to open it. The handler loads the visit's section hierarchy, rating scales, questions,
 * recorded answers, user-defined answer lists and a risk rating attribute through
 * _LocalInspectionService. It wraps each question in an InspectionTemplateSectionDetailsWrapper
 * and collects the wrappers in QuestionsList. It then writes a basic details page, followed by
 * QUESTIONS pages. Their table is split into pages by measuring it after each added row.
 * InspectionScaleList and QuestionsList are shared view model collections that are cleared and
 * refilled on every run, and footers are added only once every page exists.
 */
using Inspection.Management.Models.Helper;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using Telerik.Windows.Documents.Fixed.FormatProviders.Text;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
using Telerik.Documents.Primitives;
using Telerik.Windows.Documents.Fixed.Model;
using Constants = Inspection.Management.Common.Constants;
using Inspection.Management.Model.Enums;
using Xamarin.Forms;
using Xamarin.Essentials;
using Size = Telerik.Documents.Primitives.Size;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardViewModel : BaseViewModel
    {
        /// <summary>
        /// Being async void, the caller cannot observe its exceptions, so the two try blocks below
        /// are the only error handling for this command.
        /// </summary>
        private async void ExecuteDownloadQuestionReportCommand(object selectedItem)
        {
            // This outer catch swallows anything the inner catch lets through, including a failure
            // of the error dialog itself, without any message.
            try
            {
                // Pagination works on the measured height of tempTable, header and group rows
                // included. A page is flushed once that height reaches 690 to 695, and below 690
                // rows keep accumulating.
                int maxcontentheight = 695;
                // Any selection that is not a VesVisitWrapper, including null, makes the command
                // do nothing.
                if (selectedItem != null && selectedItem is VesVisitWrapper)
                {
                    // The selection is stored in the shared field before any loading starts, so it
                    // is already set even if a later step throws.
                    _SelectedVesVisitWrapper = selectedItem as VesVisitWrapper;
                    try
                    {
                        List<SectionHierarchy> sectionlist = await _LocalInspectionService.GetSectionListDataForGrid(((VesVisitWrapper)selectedItem).Entity.VstID, true);

                        // Only scales of the ScaleSecondRating type are loaded. They are kept in
                        // Sequence order and are used further down to resolve each answer's
                        // ScaleAnswer to a scale entry.
                        List<InspectionTemplateScale> scaleList = await _LocalInspectionService.GetInspectionTemplateScales(((VesVisitWrapper)selectedItem).Entity.TemplateId,
                            InspectionTemplateScaleTypes.ScaleSecondRating, false);
                        if (InspectionScaleList == null)
                        {
                            InspectionScaleList = new ObservableCollection<InspectionTemplateScale>();
                        }
                        // Clearing before refilling keeps repeated downloads from piling up scales
                        // from earlier visits.
                        InspectionScaleList.Clear();
                        if (scaleList != null && scaleList.Any())
                        {
                            foreach (InspectionTemplateScale item in scaleList.OrderBy(x => x.Sequence))
                            {
                                InspectionScaleList.Add(item);
                            }
                        }
                        if (sectionlist != null && sectionlist.Any())
                        {
                            // Sections that share a breadcrumb and SequenceStr fall into one
                            // group. Groups are walked in SequenceStr order, and that order
                            // decides the order in which questions enter QuestionsList.
                            var results =
                        from p in sectionlist
                        group p by new { p.HierarchyBreadCrumb, p.Entity.SequenceStr } into g
                        orderby g.Key.SequenceStr
                        select g;
                            if (_LocalSectionHierarchyList == null)
                            {
                                _LocalSectionHierarchyList = new List<Lookup>();
                            }
                            if (results != null)
                            {
                                if (QuestionsList == null)
                                {
                                    QuestionsList = new ObservableCollection<InspectionTemplateSectionDetailsWrapper>();
                                }
                                // QuestionsList is rebuilt from scratch for this visit. Its
                                // contents are used both to build the PDF and to decide whether a
                                // PDF is built at all.
                                QuestionsList.Clear();
                                foreach (var item in results)
                                {
                                    var MainKey = item.Key;
                                    var childItems = item.ToList();
                                    foreach (var itemSub in childItems)
                                    {
                                        // Each section detail triggers its own question query. A
                                        // missing SectionDetails passes a null section id to the
                                        // service.
                                        var quesList = await _LocalInspectionService.GetInspectionSectionQuestionsList(itemSub.Entity?.SectionDetails?.SectionId, true);
                                        List<VESInspectionSectionDetails> quesAnswerList = null;
                                        // Answers are loaded only when the section detail has a
                                        // VisID. Without one, answerDetails stays null for every
                                        // question in that section, and the questions appear
                                        // unanswered.
                                        if (!string.IsNullOrWhiteSpace(itemSub.Entity.VisID))
                                        {
                                            quesAnswerList = await _LocalInspectionService.GetInspectionSectionQuestionAnswerList(itemSub.Entity.VisID);
                                        }
                                        if (quesList != null && quesList.ToList().Any())
                                        {
                                            // The counter restarts at 1 for each section detail
                                            // and advances even when a ReferenceNo overrides the
                                            // number. For example, with three questions where only
                                            // the second has ReferenceNo "A.2", the numbers come
                                            // out as 1, A.2, 3.
                                            int counter = 1;
                                            foreach (var itemn in quesList.OrderBy(x => x.Sequence).ToList())
                                            {
                                                itemn.QuestionNumber = Convert.ToString(counter);
                                                if (!string.IsNullOrWhiteSpace(itemn.ReferenceNo))
                                                {
                                                    itemn.QuestionNumber = itemn.ReferenceNo;
                                                }
                                                VESInspectionSectionDetails answerDetails = null;
                                                if ((quesAnswerList != null && quesAnswerList.Any()))
                                                {
                                                    // An answer is matched to a question by SdlId equal
                                                    // to SectionDetailId, and only the first match is
                                                    // used.
                                                    answerDetails = quesAnswerList.FirstOrDefault(x => x.SdlId == itemn.SectionDetailId);
                                                }
                                                InspectionTemplateScale selectedCondition = null;
                                                if (answerDetails != null)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(answerDetails.ScaleAnswer))
                                                    {
                                                        // ScaleAnswer holds a ScaleId. If that id is not
                                                        // among the loaded second-rating scales,
                                                        // selectedCondition stays null.
                                                        selectedCondition = InspectionScaleList.Where(x => x.ScaleId == answerDetails.ScaleAnswer).FirstOrDefault();
                                                    }
                                                }
                                                List<QuestionAnswerListLibraryDbo> userDefinedAnsList = null;
                                                QuestionAnswerListLibraryDbo selectedUserAns = null;
                                                // User-defined answer lists are loaded only for
                                                // questions with a QAL_ID. The chosen entry is the
                                                // one whose QAL_ID equals the answer's UserDefAnsId.
                                                if (!string.IsNullOrWhiteSpace(itemn.QAL_ID))
                                                {
                                                    userDefinedAnsList = await _LocalInspectionService.GetUserDefinedQuestionAnswerList(itemn.QAL_ID, false);
                                                    if (userDefinedAnsList != null && userDefinedAnsList.Any() &&
                                                        answerDetails != null && !string.IsNullOrWhiteSpace(answerDetails.UserDefAnsId))
                                                    {
                                                        selectedUserAns = userDefinedAnsList.FirstOrDefault(x => x.QAL_ID == answerDetails.UserDefAnsId);
                                                    }
                                                }
                                                // The ApplicableNonApplicable key is turned into a
                                                // string because DetailType is compared as a string
                                                // below.
                                                string riskRatingApplicableID = Models.Helper.EnumHelper.GetKeyValue(SubSectionAttributeType.ApplicableNonApplicable).ToString();
                                                var itemWrapper = new InspectionTemplateSectionDetailsWrapper(itemn, answerDetails, selectedCondition, userDefinedAnsList, selectedUserAns) { StartDate = itemn.CreatedOn };

                                                // The parent section detail is kept because its
                                                // VisIdCompleteSequence later orders the question
                                                // groups in the PDF.
                                                itemWrapper.ParentInspectionDetail = itemSub;
                                                // The breadcrumb followed by the item name becomes
                                                // both the PDF group key and the group heading text.
                                                itemWrapper.HierarchyBreadCrumbQuesGrid = itemSub.HierarchyBreadCrumb + " " + itemSub.ItemName;
                                                List<InspectionTemplateSectionDetails> attributesList = await _LocalInspectionService
                                                    .GetInspectionSectionTypeDetailsList(itemn.SectionId, new List<string>() { riskRatingApplicableID }, false);
                                                if (attributesList != null)
                                                {
                                                    // IsRiskRatingApplicable takes the IsRequired flag
                                                    // of the first matching attribute. When there is no
                                                    // such attribute, the wrapper keeps its own default.
                                                    if (attributesList.Any(x => x.DetailType == riskRatingApplicableID))
                                                    {
                                                        itemWrapper.IsRiskRatingApplicable = attributesList.FirstOrDefault(x => x.DetailType == riskRatingApplicableID).IsRequired;
                                                    }
                                                }
                                                QuestionsList.Add(itemWrapper);
                                                counter++;
                                            }
                                        }
                                    }
                                }
                                // The PDF is built only when at least one question was collected.
                                // Otherwise the command ends without any message.
                                if (QuestionsList != null && QuestionsList.Any())
                                {
                                    var document = new RadFixedDocument();

                                    string content = "";
                                    TextFormatProvider textProvider = new TextFormatProvider();
                                    TextFormatProviderSettings textSettings = new TextFormatProviderSettings("\n", Environment.NewLine);
                                    content = textProvider.Export(document, textSettings);
                                    RadFixedPage page = document.Pages.AddPage();
                                    FixedContentEditor editor = new FixedContentEditor(page);
                                    // The first page holds only the basic details, so questions
                                    // always begin on page two.
                                    AddBasicDetailsQuestionPage(editor);

                                    page = document.Pages.AddPage();
                                    editor = new FixedContentEditor(page);

                                    // Questions are grouped again, this time by their breadcrumb
                                    // and by the parent's VisIdCompleteSequence, and the groups
                                    // are drawn in VisIdCompleteSequence order.
                                    var groupedData = from p in QuestionsList
                                                      group p by new { p.HierarchyBreadCrumbQuesGrid, p.ParentInspectionDetail.Entity.VisIdCompleteSequence }
                                      into g
                                                      orderby g.Key.VisIdCompleteSequence
                                                      select g;
                                    Block block = new Block();
                                    block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "QUESTIONS");
                                    // The heading sits at 20,20 on every question page, and tables
                                    // are drawn below it at 20,50.
                                    editor.Position.Translate(20, 20);
                                    editor.DrawBlock(block);
                                    Size helloSize = block.Measure();

                                    var tempTable = new Table();
                                    TableRow Header = tempTable.Rows.AddTableRow();
                                    // The column widths 75 + 300 + 150 + 225 add up to 750, the
                                    // same width as the group heading row.
                                    SetHeaderCells(Header, "Ref Number", 75);
                                    SetHeaderCells(Header, "Question", 300);
                                    SetHeaderCells(Header, "Answer", 150);
                                    SetHeaderCells(Header, "Comments", 225);

                                    var totalGroup = groupedData.Count();
                                    var groupcounter = 0;
                                    // Unlike groupcounter, this counter runs across all groups.
                                    // Together with totalcount it marks the very last question of
                                    // the whole report.
                                    var counter = 0;
                                    foreach (var group in groupedData)
                                    {
                                        groupcounter++;

                                        var dataGroupRow = tempTable.Rows.AddTableRow();
                                        var groupName = group.Key.HierarchyBreadCrumbQuesGrid;
                                        if (groupName != null)
                                        {
                                            // A group heading row is always added to the table,
                                            // but it gets its spanning cell only when the
                                            // breadcrumb is not null.
                                            SetGroupDataCells(dataGroupRow, groupName, 750);
                                        }

                                        // Inside a group, questions follow the question Sequence,
                                        // not the order they were collected in.
                                        foreach (var questionDetail in group.ToList().OrderBy(x => x.Entity.Sequence))
                                        {
                                            int totalcount = QuestionsList.Count();

                                            counter++;
                                            var dataRow = tempTable.Rows.AddTableRow();
                                            // isLastRow is true only for the final question of the
                                            // report. In this method that is the case that ends
                                            // pagination.
                                            SetDataCells(dataRow, questionDetail.Entity.QuestionNumber.ToString(), 75, isLastRow: counter == totalcount);
                                            if (questionDetail.Entity.IsRequired)
                                            {
                                                // Required questions carry a visible mandatory
                                                // marker after their description.
                                                SetDataCells(dataRow, questionDetail?.Entity?.Description + " * (mandatory question)", 300, isLastRow: counter == totalcount);
                                            }
                                            else
                                            {
                                                SetDataCells(dataRow, questionDetail?.Entity?.Description, 300, isLastRow: counter == totalcount);
                                            }
                                            SetDataCells(dataRow, questionDetail?.FormatedStrAnswer, 150, isLastRow: counter == totalcount);
                                            SetDataCells(dataRow, questionDetail?.Details.Comment, 225, isLastRow: counter == totalcount);
                                            // The whole pending table is measured again after
                                            // every row, so the page-split decision below always
                                            // includes the row just added.
                                            var s = tempTable.Measure();
                                            // A height of 690 to 695 counts as a full page, and
                                            // the table is drawn as it stands. For example, a
                                            // height of 693 draws here, and 695 also lands here
                                            // rather than in the overflow branch.
                                            if (s.Height >= 690 && s.Height <= maxcontentheight)
                                            {
                                                var table = new Table();
                                                foreach (TableRow row in tempTable.Rows)
                                                {
                                                    table.Rows.Add(row);
                                                }
                                                editor.Position.Translate(20, 50);
                                                editor.DrawTable(table, new Size(1000.0, double.PositiveInfinity));
                                                // A new page with heading and header is started only
                                                // while questions remain, so a flush on the final
                                                // question leaves no empty trailing page.
                                                if (groupcounter < totalGroup || counter < totalcount)
                                                {
                                                    page = document.Pages.AddPage();
                                                    editor = new FixedContentEditor(page);
                                                    editor.Position.Translate(20, 20);
                                                    block = new Block();
                                                    block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "QUESTIONS");
                                                    editor.DrawBlock(block);
                                                    tempTable = new Table();
                                                    Header = tempTable.Rows.AddTableRow();
                                                    SetHeaderCells(Header, "Ref Number", 75);
                                                    SetHeaderCells(Header, "Question", 300);
                                                    SetHeaderCells(Header, "Answer", 150);
                                                    SetHeaderCells(Header, "Comments", 225);
                                                }
                                            }
                                            else if (s.Height <= maxcontentheight && groupcounter == totalGroup && counter == totalcount)
                                            {
                                                var table = new Table();
                                                foreach (TableRow row in tempTable.Rows)
                                                {
                                                    table.Rows.Add(row);
                                                }
                                                editor.Position.Translate(20, 50);
                                                editor.DrawTable(table, new Size(1000.0, double.PositiveInfinity));
                                            }
                                            else if (s.Height >= maxcontentheight)
                                            {
                                                TableRow lastRow = null;
                                                var tc = tempTable.Rows.Count();
                                                var count = 0;
                                                var table = new Table();
                                                // Rows are counted so that only the last one, the
                                                // row just added, is held back as lastRow.
                                                foreach (TableRow row in tempTable.Rows)
                                                {
                                                    count++;
                                                    if (count < tc)
                                                    {
                                                        table.Rows.Add(row);
                                                    }
                                                    else
                                                    {
                                                        lastRow = row;
                                                    }
                                                }
                                                editor.Position.Translate(20, 50);
                                                editor.DrawTable(table, new Size(1000.0, double.PositiveInfinity));
                                                page = document.Pages.AddPage();
                                                editor = new FixedContentEditor(page);
                                                editor.Position.Translate(20, 20);
                                                block = new Block();
                                                block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "QUESTIONS");
                                                editor.DrawBlock(block);
                                                tempTable = new Table();
                                                Header = tempTable.Rows.AddTableRow();
                                                SetHeaderCells(Header, "Ref Number", 75);
                                                SetHeaderCells(Header, "Question", 300);
                                                SetHeaderCells(Header, "Answer", 150);
                                                SetHeaderCells(Header, "Comments", 225);
                                                // If questions remain, the carried row starts the
                                                // next table. If it was the final question, it is
                                                // drawn now together with its header, or it would
                                                // never be drawn.
                                                if (groupcounter < totalGroup || counter < totalcount)
                                                {
                                                    tempTable.Rows.Add(lastRow);
                                                }
                                                else
                                                {
                                                    var lastRecordTable = new Table();
                                                    foreach (TableRow row in tempTable.Rows)
                                                    {
                                                        lastRecordTable.Rows.Add(row);
                                                    }
                                                    lastRecordTable.Rows.Add(lastRow);
                                                    editor.Position.Translate(20, 50);
                                                    editor.DrawTable(lastRecordTable, new Size(1000.0, double.PositiveInfinity));
                                                }
                                                lastRow = null;
                                            }
                                        }
                                    }
                                    // Storage write permission is requested before the file is
                                    // created.
                                    bool isWriteAccess = await CheckAndRequestWriteStoragePermission();
                                    // The target path comes from the platform's ISave
                                    // implementation.
                                    string fileFullPath = await DependencyService.Get<ISave>().GetQuestionPdfFilePath();
                                    PdfFormatProvider provider = new PdfFormatProvider();
                                    // Footers are added only after the last page exists and before
                                    // the export, so they reach every page.
                                    AddFooters(document, editor);
                                    // File.Create creates the file or overwrites an existing one
                                    // at that path.
                                    using (Stream output = System.IO.File.Create(fileFullPath))
                                    {
                                        provider.Export(document, output);
                                        if (output != null)
                                        {
                                            output.Flush();
                                            output.Close();
                                        }

                                    }
                                    // The report stays saved whatever the user answers. Only a
                                    // "Yes" opens it.
                                    bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", string.Format(Constants.QuestionsReportDownloadedConfirmMessage), "Yes",
                                                 "No");
                                    if (confirm)
                                    {
                                        // On Android the PDF is handed to the system launcher. On
                                        // iOS the ISave implementation shows it, and on any other
                                        // platform it is not opened.
                                        if (Device.RuntimePlatform == "Android")
                                        {

                                            await Xamarin.Essentials.Launcher.OpenAsync(new Xamarin.Essentials.OpenFileRequest
                                            {
                                                File = new ReadOnlyFile(fileFullPath)
                                            });
                                        }
                                        if (Device.RuntimePlatform == "iOS")
                                        {
                                            DependencyService.Get<ISave>().ShowMediaFile(fileFullPath);
                                        }
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures while loading, building or saving are shown with their message,
                        // and the rest of the report is skipped.
                        await _pageDialogService.DisplayAlertAsync("Error", ex.Message, "OK");
                    }


                }
            }
            catch (Exception)
            {
            }
            finally { }
        }
    }
}
