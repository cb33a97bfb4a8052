/*
 * Builds a PDF of every question in a selected vessel visit, with its answer and comment, saves it
 * and offers to open it. It first loads the visit's question scales. It then walks the visit's
 * sections in sequence order and, for each one, fetches its questions, saved answers, user-defined
 * answer lists and risk-rating attribute, wrapping every question into QuestionsList. The PDF step
 * groups those wrappers by breadcrumb and adds table rows one question at a time, measuring the
 * table after each row. When the height reaches the page limit it draws the table and continues on
 * a new page. _SelectedVesVisitWrapper, InspectionScaleList and QuestionsList are view-model state
 * that each run replaces.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using Inspection.Management.Model;
using Inspection.Management.ViewModels.Base;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Common;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.ColorSpaces;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
using Telerik.Windows.Documents.Fixed.Model.Graphics;
using Telerik.Documents.Core.Fonts;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Helper;
using Prism.Navigation;
using Inspection.Management.Models.Entities;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Entities.Dbo;
using Plugin.Clipboard;
using System.Collections.ObjectModel;
using Inspection.Management.Model.Entities.Shared;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardAndroidViewModel : BaseViewModel
    {
        /// <summary>
        /// This is an async void command handler, so the whole body sits in a try block whose catch
        /// reports any failure as an alert. If the argument is anything other than a
        /// VesVisitWrapper, including null, nothing happens.
        /// </summary>
        async void ExecuteDownloadQuestionReportCommand(object selectedItem)
        {
            try
            {
                // The accumulated table may grow to this height before it must be drawn and
                // continued on a new page. A height from 690 up to this value also closes the
                // page.
                var maxcontentheight = 695;

                if (selectedItem != null && selectedItem is VesVisitWrapper)
                {
                    // The selected visit is stored in the view-model field and is also what the
                    // service calls below read from.
                    _SelectedVesVisitWrapper = selectedItem as VesVisitWrapper;

                    // this method return list of sections that is active , completed or assign across compleate hierarchy
                    var sectionlist = await _LocalInspectionService.GetSectionListDataForGrid(_SelectedVesVisitWrapper.Entity.VstID, true);


                    // Loads the question-scaling scales of the visit's template. They must be
                    // loaded before any answer is read, because scale answers are matched against
                    // InspectionScaleList below.
                    var scaleList = await _LocalInspectionService.GetInspectionTemplateScales(_SelectedVesVisitWrapper.Entity.TemplateId, InspectionTemplateScaleTypes.QuestionScaling, false);

                    if (InspectionScaleList == null)
                    {
                        InspectionScaleList = new ObservableCollection<InspectionTemplateScale>();
                    }

                    // The list is cleared even when it already existed, so scales from an earlier
                    // report do not linger. If the template has no scales, the list stays empty
                    // and every scale answer below finds no match.
                    InspectionScaleList.Clear();

                    if (scaleList != null && scaleList.Any())
                    {
                        // The scales are kept in Sequence order.
                        foreach (var item in scaleList.OrderBy(x => x.Sequence).ToList())
                        {
                            InspectionScaleList.Add(item);

                        }

                    }

                    if (sectionlist != null && sectionlist.Any())
                    {

                        // Sections that share both breadcrumb and SequenceStr form one group. The
                        // groups are sorted by SequenceStr as text, so for example "10" comes
                        // before "2".
                        var results = sectionlist.GroupBy(p => new { p.HierarchyBreadCrumb, p.Entity.SequenceStr },
                                                (key, g) => new
                                                {
                                                    MainKey = key,
                                                    ChildItems = g.ToList()
                                                }).OrderBy(x => x.MainKey.SequenceStr);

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

                            // The list is emptied before it is filled, so each run holds only this
                            // visit's questions.
                            QuestionsList.Clear();

                            foreach (var item in results)
                            {
                                var childItems = item.ChildItems;

                                foreach (var item1 in childItems)
                                {

                                    // If a section entity or its SectionDetails is null, this call
                                    // receives a null section id.
                                    var quesList = await _LocalInspectionService.GetInspectionSectionQuestionsList(item1.Entity?.SectionDetails?.SectionId, true);

                                    List<VESInspectionSectionDetails> quesAnswerList = null;

                                    // Saved answers are looked up only when the section has a
                                    // VisID. Without one, every question in that section gets no
                                    // answer details.
                                    if (!string.IsNullOrWhiteSpace(item1.Entity.VisID))
                                    {
                                        quesAnswerList = await _LocalInspectionService.GetInspectionSectionQuestionAnswerList(item1.Entity.VisID);
                                    }
                                    if (quesList != null && quesList.ToList().Any())
                                    {
                                        // Numbering restarts at 1 for each section and follows
                                        // Sequence order. For example, questions with sequences 5,
                                        // 2 and 9 and no reference numbers become "2", "1" and
                                        // "3". A ReferenceNo replaces the shown number, but the
                                        // count still advances, so the next question keeps its
                                        // position number.
                                        int counter = 1;
                                        foreach (var itemn1 in quesList.ToList().OrderBy(x => x.Sequence))
                                        {
                                            itemn1.QuestionNumber = Convert.ToString(counter);

                                            if (!string.IsNullOrWhiteSpace(itemn1.ReferenceNo))
                                            {
                                                itemn1.QuestionNumber = itemn1.ReferenceNo;
                                            }

                                            VESInspectionSectionDetails answerDetails = null;

                                            if (quesAnswerList != null && quesAnswerList.Any())
                                            {
                                                // The saved answer is the first one whose SdlId
                                                // equals the question's SectionDetailId. If none
                                                // matches, answerDetails stays null.
                                                answerDetails = quesAnswerList.FirstOrDefault(x => x.SdlId == itemn1.SectionDetailId);
                                            }

                                            InspectionTemplateScale selectedCondition = null;


                                            if (answerDetails != null)
                                            {
                                                if (!string.IsNullOrWhiteSpace(answerDetails.ScaleAnswer))
                                                {
                                                    // A scale answer holds a ScaleId. If that id is not
                                                    // in InspectionScaleList, the condition stays null.
                                                    selectedCondition = InspectionScaleList.Where(x => x.ScaleId == answerDetails.ScaleAnswer).FirstOrDefault();
                                                }
                                            }


                                            List<QuestionAnswerListLibraryDbo> userDefinedAnsList = null;
                                            QuestionAnswerListLibraryDbo selectedUserAns = null;


                                            if (!string.IsNullOrWhiteSpace(itemn1.QAL_ID))
                                            {
                                                // A question with a QAL_ID has its user-defined
                                                // answer list loaded even when it has no saved
                                                // answer.
                                                userDefinedAnsList = await _LocalInspectionService.GetUserDefinedQuestionAnswerList(itemn1.QAL_ID, false);

                                                if (userDefinedAnsList != null && userDefinedAnsList.Any())
                                                {
                                                    if (answerDetails != null)
                                                    {
                                                        if (!string.IsNullOrWhiteSpace(answerDetails.UserDefAnsId))
                                                        {
                                                            // The chosen answer is the list entry whose QAL_ID
                                                            // equals the saved UserDefAnsId. This needs both a
                                                            // non-empty list and a saved answer.
                                                            selectedUserAns = userDefinedAnsList.FirstOrDefault(x => x.QAL_ID == answerDetails.UserDefAnsId);
                                                        }
                                                    }
                                                }

                                            }

                                            // The key of the risk-rating-applicable attribute, as
                                            // text. It is used both to request the attribute and
                                            // to pick it out of the result below.
                                            var riskRatingApplicableID = EnumHelper.GetKeyValue(SubSectionAttributeType.RiskRatingApplicable).ToString();


                                            // The wrapper bundles the question with its saved
                                            // answer, its matched scale and its user-defined
                                            // answers. Its start date is the question's CreatedOn.
                                            var itemWrapper = new InspectionTemplateSectionDetailsWrapper(itemn1, answerDetails, selectedCondition, userDefinedAnsList, selectedUserAns)
                                            {
                                                StartDate = itemn1.CreatedOn
                                            };

                                            itemWrapper.ParentInspectionDetail = item1;
                                            // This label, together with the parent's
                                            // VisIdCompleteSequence, is the grouping key of the
                                            // PDF table, so it decides which group row the
                                            // question appears under.
                                            itemWrapper.HierarchyBreadCrumbQuesGrid = item1.HierarchyBreadCrumb + " " + item1.ItemName;

                                            // added for question attribute wether risk rating applcable is yes or no
                                            var attributesList = await _LocalInspectionService.GetInspectionSectionTypeDetailsList(itemn1.SectionId, new List<string> { riskRatingApplicableID }, false);

                                            if (attributesList != null)
                                            {
                                                if (attributesList.Any(x => x.DetailType == riskRatingApplicableID))
                                                {
                                                    // The flag is set from IsRequired of the first
                                                    // matching attribute. With no match, the wrapper
                                                    // keeps its own default.
                                                    itemWrapper.IsRiskRatingApplicable = attributesList.FirstOrDefault(x => x.DetailType == riskRatingApplicableID).IsRequired;
                                                }
                                            }


                                            QuestionsList.Add(itemWrapper);
                                            // Only questions that were actually added advance the
                                            // count that numbers the next question.
                                            counter++;
                                        }
                                    }
                                }

                            }

                            // If no section produced a question, no PDF is made and the method
                            // ends without showing any message.
                            if (QuestionsList != null && QuestionsList.Any())
                            {
                                RadFixedDocument document = new RadFixedDocument();
                                string content = "";
                                Telerik.Windows.Documents.Fixed.FormatProviders.Text.TextFormatProvider textProvider = new Telerik.Windows.Documents.Fixed.FormatProviders.Text.TextFormatProvider();

                                Telerik.Windows.Documents.Fixed.FormatProviders.Text.TextFormatProviderSettings textSettings = new Telerik.Windows.Documents.Fixed.FormatProviders.Text.TextFormatProviderSettings("\n", Environment.NewLine);

                                content = textProvider.Export(document, textSettings);
                                // Each page gets its own FixedContentEditor, and every later page
                                // change below replaces the page and its editor together.
                                RadFixedPage page = document.Pages.AddPage();
                                FixedContentEditor editor = new FixedContentEditor(page);



                                // The first page holds only what AddBasicDetailsQuestionPage
                                // draws. The question table starts on the second page.
                                AddBasicDetailsQuestionPage(editor);


                                page = document.Pages.AddPage();
                                editor = new FixedContentEditor(page);


                                // Questions are grouped by breadcrumb label and parent sequence,
                                // and the groups are ordered by VisIdCompleteSequence. Within each
                                // group, questions are ordered by Sequence below.
                                var groupedData = QuestionsList.GroupBy(p => new { p.HierarchyBreadCrumbQuesGrid, p.ParentInspectionDetail.Entity.VisIdCompleteSequence })
                                                                .OrderBy(x => x.Key.VisIdCompleteSequence)
                                                                .ToList();

                                Block block1 = new Block();
                                // Every question page opens with a heavy Calibri "QUESTIONS"
                                // heading at (20, 20). The table is drawn at (20, 50), beneath the
                                // heading.
                                block1.InsertText(new FontFamily("Calibri"), FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "QUESTIONS");

                                editor.Position.Translate(20, 20);
                                editor.DrawBlock(block1);

                                Telerik.Documents.Primitives.Size helloSize = block1.Measure();

                                // tempTable collects rows until they are drawn. Whenever a page is
                                // finished, it is replaced by a fresh table that starts with the
                                // header row.
                                Table tempTable = new Table();


                                TableRow Header = tempTable.Rows.AddTableRow();
                                // The column widths add up to 75 + 300 + 150 + 225 = 750, which is
                                // the width each group row receives below, so a group row spans
                                // the whole table.
                                SetHeaderCells(Header, "Ref Number", 75);
                                SetHeaderCells(Header, "Question", 300);
                                SetHeaderCells(Header, "Answer", 150);
                                SetHeaderCells(Header, "Comments", 225);


                                // These totals, compared with the running groupcounter and
                                // counter, reveal when the last question of the last group has
                                // been reached, so that the final partial page gets drawn.
                                int totalGroup = groupedData.Count();

                                var groupcounter = 0;
                                var counter = 0;

                                foreach (var group1 in groupedData)
                                {
                                    groupcounter = groupcounter + 1;

                                    // A group row is added ahead of the group's questions even
                                    // when the group name is null; in that case the row gets no
                                    // cells.
                                    TableRow dataGroupRow = tempTable.Rows.AddTableRow();

                                    var groupName = group1.Key.HierarchyBreadCrumbQuesGrid;

                                    if (groupName != null)
                                    {
                                        SetGroupDataCells(dataGroupRow, groupName, 750, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment.Left, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment.Top, 5, false);
                                    }

                                    // Questions within a group are laid out in Sequence order.
                                    foreach (var group in group1.ToList().OrderBy(x => x.Entity.Sequence))
                                    {
                                        // This gives the same value on every pass: the total
                                        // number of questions across all groups.
                                        var totalcount = QuestionsList.Count();

                                        counter = counter + 1;

                                        TableRow dataRow = tempTable.Rows.AddTableRow();

                                        // The last argument is true only for the final question of
                                        // the whole report.
                                        SetDataCells(dataRow, group.Entity.QuestionNumber.ToString(), 75, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment.Left, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment.Top, 0, (counter == totalcount));

                                        // Mandatory questions get " * (mandatory question)"
                                        // appended to their description.
                                        if (group.Entity.IsRequired)
                                        {
                                            SetDataCells(dataRow, group?.Entity?.Description + " * (mandatory question)", 300, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment.Left, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment.Top, 0, (counter == totalcount));
                                        }
                                        else
                                        {
                                            SetDataCells(dataRow, group?.Entity?.Description, 300, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment.Left, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment.Top, 0, (counter == totalcount));
                                        }

                                        SetDataCells(dataRow, group?.FormatedStrAnswer, 150, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment.Left, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment.Top, 0, (counter == totalcount));
                                        SetDataCells(dataRow, group?.Details.Comment, 225, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment.Left, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment.Top, 0, (counter == totalcount));


                                        // The table is measured after every question is added, and
                                        // its height chooses one of three cases.
                                        Telerik.Documents.Primitives.Size s = tempTable.Measure();

                                        // A height from 690 to 695 means the table is full but
                                        // fits, so it is drawn now. Unless this was the last
                                        // question, a new page with a fresh header table follows.
                                        // For example, 692 draws now, and 692 on the very last
                                        // question draws without opening a new page.
                                        if (s.Height >= 690 && s.Height <= maxcontentheight)
                                        {
                                            Table table = new Table();

                                            // The rows are added to a new Table, and that new
                                            // table is the one drawn.
                                            foreach (TableRow row in tempTable.Rows)
                                            {
                                                table.Rows.Add(row);
                                            }

                                            editor.Position.Translate(20, 50);
                                            editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000, double.PositiveInfinity));

                                            // This is true while any question remains, whether in
                                            // this group or in a later one.
                                            if (groupcounter < totalGroup || counter < totalcount)
                                            {
                                                page = document.Pages.AddPage();
                                                editor = new FixedContentEditor(page);

                                                editor.Position.Translate(20, 20);

                                                block1 = new Block();
                                                block1.InsertText(new FontFamily("Calibri"), FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "QUESTIONS");

                                                editor.DrawBlock(block1);



                                                // The next page starts a new table with only the
                                                // header row.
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
                                            // This branch is reached on the last question when the
                                            // height stays below 690, for example 400, and draws
                                            // the partial table on the current page. At heights
                                            // below 690 on any earlier question, nothing is drawn
                                            // and rows keep accumulating.
                                            Table table = new Table();

                                            foreach (TableRow row in tempTable.Rows)
                                            {
                                                table.Rows.Add(row);
                                            }

                                            editor.Position.Translate(20, 50);
                                            editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000, double.PositiveInfinity));
                                        }
                                        else if (s.Height >= maxcontentheight)
                                        {
                                            // A height over 695, for example 710, means the newest
                                            // row overflowed. All rows except the last are drawn
                                            // here, and the last row is carried to the next page.
                                            TableRow lastRow = null;

                                            // The row count includes the header row, so the row at
                                            // position tc is always the question just added.
                                            var tc = tempTable.Rows.Count();
                                            var count = 0;


                                            Table table = new Table();

                                            foreach (TableRow row in tempTable.Rows)
                                            {
                                                count = count + 1;

                                                // Every row before the final one goes into the drawn
                                                // table. The final row is held in lastRow.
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
                                            editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000, double.PositiveInfinity));


                                            // The held row opens the next page, after a new
                                            // heading and a new header row.
                                            page = document.Pages.AddPage();
                                            editor = new FixedContentEditor(page);


                                            editor.Position.Translate(20, 20);

                                            block1 = new Block();
                                            block1.InsertText(new FontFamily("Calibri"), FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "QUESTIONS");

                                            editor.DrawBlock(block1);



                                            tempTable = new Table();


                                            Header = tempTable.Rows.AddTableRow();

                                            SetHeaderCells(Header, "Ref Number", 75);
                                            SetHeaderCells(Header, "Question", 300);
                                            SetHeaderCells(Header, "Answer", 150);
                                            SetHeaderCells(Header, "Comments", 225);



                                            if (groupcounter < totalGroup || counter < totalcount)
                                            {
                                                // More questions follow, so the carried row joins
                                                // the fresh table and waits to be drawn together
                                                // with later rows.
                                                tempTable.Rows.Add(lastRow);
                                            }
                                            else
                                            {
                                                // The carried row was the last question, so the new
                                                // page is drawn at once, with the header and that
                                                // row.
                                                Table lastRecordTable = new Table();

                                                foreach (TableRow row in tempTable.Rows)
                                                {
                                                    lastRecordTable.Rows.Add(row);
                                                }

                                                lastRecordTable.Rows.Add(lastRow);

                                                editor.Position.Translate(20, 50);
                                                editor.DrawTable(lastRecordTable, new Telerik.Documents.Primitives.Size(1000, double.PositiveInfinity));
                                            }
                                            lastRow = null;

                                        }
                                    }
                                }


                                // Storage write permission is checked, and requested if needed,
                                // before the file is written.
                                bool IsWriteAccess = await CheckAndRequestWriteStoragePermission();

                                // The platform's ISave service supplies the path where the PDF is
                                // written.
                                string fileFullPath = await DependencyService.Get<ISave>().GetQuestionPdfFilePath();

                                PdfFormatProvider provider = new PdfFormatProvider();
                                // AddFooters runs after the last page has been added, so it sees
                                // the complete document.
                                AddFooters(document, editor);

                                // File.OpenWrite opens the path for writing and creates the file
                                // if it is absent. The using block disposes the stream even if the
                                // export throws.
                                using (var output = File.OpenWrite(fileFullPath))
                                {
                                    provider.Export(document, output);
                                    if (output != null)
                                    {
                                        output.Flush();
                                        output.Close();
                                    }

                                }

                                // Asks the user whether to open the saved report. Answering No
                                // leaves the file saved and unopened.
                                var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", string.Format(Constants.QuestionsReportDownloadedConfirmMessage), "Yes", "No");

                                if (confirm == true)
                                {
                                    // Android opens the file through the Xamarin.Essentials
                                    // Launcher and iOS passes the path to the ISave service. On
                                    // any other platform nothing is opened.
                                    if (Device.RuntimePlatform == "Android")
                                    {
                                        await Launcher.OpenAsync(new OpenFileRequest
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
            }
            catch (Exception ex)
            {
                // Any failure, from loading data through writing the file, shows its message in an
                // Error alert instead of escaping the async void method.
                await _pageDialogService.DisplayAlertAsync("Error", ex.Message, "OK");
            }
            finally
            {

            }

            return;
        }

    }
}
