/*
 * Builds a PDF report of the chosen visit's inspection questions and answers, then offers to open
 * the file. It loads the template scales and the visit's sections through the local inspection
 * service, then builds one wrapper per question holding its answer, scale condition and
 * user-defined answer. These fill QuestionsList and InspectionScaleList, which are shared
 * view-model state. It then draws a details page with AddBasicDetailsQuestionPage and lays the
 * questions out in tables, measuring after every row to decide page breaks. Last, it adds footers
 * and exports to a path that the ISave dependency service supplies.
 */
using Inspection.Management.Common;
using Helper = Inspection.Management.Models.Helper;

using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.ViewModels.Base;
using Inspection.Management.Views;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Inspection.Management.Model.Entities.Dbo;
using Telerik.XamarinForms.DataControls.DataForm.Primitives;
using Inspection.Management.Model.Entities.Shared;
using Telerik.XamarinForms.DataGrid;
using Xamarin.Essentials;
using Inspection.Management.Model.Entities;
using System.Collections.ObjectModel;
using Inspection.Management.Model.Enums;
using Xamarin.Forms;

using Telerik.Documents.Primitives;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.Model.Editing.Flow;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
using Telerik.Windows.Documents.Fixed.Model.Resources;
using Telerik.Windows.Documents.Fixed.FormatProviders.Text;
using Telerik.Documents.Core.TextFormatting;
using Telerik.Documents.Core.Fonts;
using Telerik.Windows.Documents.Flow.Model.Styles;

using Telerik.Windows.Documents.Fixed.Model.Graphics;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables.Styles;
using Group = Telerik.Windows.Documents.Fixed.Model.Editing.Flow.Group;
using Table = Telerik.Windows.Documents.Fixed.Model.Editing.Tables.Table;
using Block = Telerik.Windows.Documents.Fixed.Model.Editing.Block;
using Size = Telerik.Documents.Primitives.Size;

using System.IO;
using Paragraph = Telerik.Windows.Documents.Fixed.Model.Editing.Flow.Paragraph;
using HorizontalAlignment = Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment;
using VerticalAlignment = Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment;

namespace Inspection.Management.ViewModels
{
    public partial class DashboardUwpViewModel : BaseViewModel
    {
		private async void ExecuteDownloadQuestionReportCommand(object selectedItem)
		{
			try
			{
				// Height limit for the question table on one page; a table measuring from 690 up
				// to this value closes the page, and anything taller overflows.
				int maxcontentheight = 695;
				if (selectedItem != null && selectedItem is VesVisitWrapper)
				{
					// Stored in shared state before any loading, so the selection sticks even if a
					// later step fails.
					_SelectedVesVisitWrapper = selectedItem as VesVisitWrapper;

					try
					{
						var sectionlist = await _LocalInspectionService.GetSectionListDataForGrid(((VesVisitWrapper)selectedItem).Entity.VstID, true);
						// These scales let each answer's ScaleAnswer be resolved to a condition
						// further down.
						var scaleList = await _LocalInspectionService.GetInspectionTemplateScales(((VesVisitWrapper)selectedItem).Entity.TemplateId, InspectionTemplateScaleTypes.Scale, false);
						if (InspectionScaleList == null)
						{
							InspectionScaleList = new ObservableCollection<InspectionTemplateScale>();
						}
						// Cleared and refilled in Sequence order, so the condition lookups below
						// see only this template's scales.
						InspectionScaleList.Clear();
						if (scaleList != null && scaleList.Any())
						{
							foreach (var itemn in scaleList.OrderBy(x => x.Sequence))
							{
								InspectionScaleList.Add(itemn);
							}
						}

						if (sectionlist != null && sectionlist.Any())
						{
							// SequenceStr is a string, so ordering is textual, not numeric: "10"
							// sorts before "2".
							var results = sectionlist.GroupBy(p => new { p.HierarchyBreadCrumb, p.Entity.SequenceStr })
							   .Select(g => new { MainKey = g.Key, ChildItems = g.ToList() }).OrderBy(x => x.MainKey.SequenceStr);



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

								// Cleared before filling, so a second download rebuilds the list
								// from scratch instead of appending.
								QuestionsList.Clear();

								foreach (var item in results)
								{
									var MainKey = item.MainKey;
									var childItems = item.ChildItems;

									foreach (var section in childItems)
									{

										// One awaited local call per section, plus further calls
										// per question below, so a visit's questions load one
										// after another.
										var quesList = await _LocalInspectionService.GetInspectionSectionQuestionsList(section.Entity?.SectionDetails?.SectionId, true);

										List<VESInspectionSectionDetails> quesAnswerList = null;
										// Answers are loaded only when the section has a VisID;
										// otherwise every question in it gets a null answer.
										if (!string.IsNullOrWhiteSpace(section.Entity.VisID))
										{
											quesAnswerList = await _LocalInspectionService.GetInspectionSectionQuestionAnswerList(section.Entity.VisID);
										}

										if (quesList != null && quesList.ToList().Any())
										{
											// Numbering restarts at 1 for each section, and a
											// ReferenceNo replaces the number without pausing the
											// counter. For example, three questions where the
											// second has ReferenceNo "A.2" are numbered "1",
											// "A.2", "3".
											var counter = 1;
											foreach (var itemn in quesList.ToList().OrderBy(x => x.Sequence))
											{
												itemn.QuestionNumber = Convert.ToString(counter);

												if(!string.IsNullOrWhiteSpace(itemn.ReferenceNo))
												{
													itemn.QuestionNumber = itemn.ReferenceNo;
												}
												VESInspectionSectionDetails answerDetails = null;
												if (quesAnswerList != null && quesAnswerList.Any())
												{
													// The answer row is found by matching its SdlId to
													// the question's SectionDetailId; the first match
													// wins.
													answerDetails = quesAnswerList.FirstOrDefault(x => x.SdlId == itemn.SectionDetailId);
												}

												//answers
												InspectionTemplateScale selectedCondition = null;
												if (answerDetails != null)
												{
													if (!string.IsNullOrWhiteSpace(answerDetails.ScaleAnswer))
													{
														// Stays null when the answer has no ScaleAnswer or
														// when no loaded scale has that ScaleId.
														selectedCondition = InspectionScaleList.Where(x => x.ScaleId == answerDetails.ScaleAnswer).FirstOrDefault();
													}
												}

												List<QuestionAnswerListLibraryDbo> userDefinedAnsList = null;
												QuestionAnswerListLibraryDbo selectedUserAns = null;
												if (!string.IsNullOrWhiteSpace(itemn.QAL_ID))
												{
													// The question's choice list is loaded by its
													// QAL_ID, and the chosen entry is then the one whose
													// QAL_ID equals the answer's UserDefAnsId.
													userDefinedAnsList = await _LocalInspectionService.GetUserDefinedQuestionAnswerList(itemn.QAL_ID, false);
													if (userDefinedAnsList != null && userDefinedAnsList.Any())
													{
														if (answerDetails != null)
														{
															if (!string.IsNullOrWhiteSpace(answerDetails.UserDefAnsId))
															{
																selectedUserAns = userDefinedAnsList.FirstOrDefault(x => x.QAL_ID == answerDetails.UserDefAnsId);
															}
														}
													}
												}
												var riskRatingApplicableID = Helper.EnumHelper.GetKeyValue(Inspection.Management.Model.Enums.SubSectionAttributeType.IsRiskRatingRequired).ToString();
												InspectionTemplateSectionDetailsWrapper itemWrapper = new InspectionTemplateSectionDetailsWrapper(itemn, answerDetails, selectedCondition, userDefinedAnsList, selectedUserAns)
												{
													StartDate = itemn.CreatedOn
												};
												itemWrapper.ParentInspectionDetail = section;
												// This breadcrumb-plus-name text becomes the group
												// heading row in the PDF and is part of the grouping
												// key below.
												itemWrapper.HierarchyBreadCrumbQuesGrid = section.HierarchyBreadCrumb + " " + section.ItemName;

												var attributesList = await _LocalInspectionService.GetInspectionSectionTypeDetailsList(itemn.SectionId, new List<string> { riskRatingApplicableID }, false);
										
												if (attributesList != null)
												{
													// Set only when the section has the risk-rating
													// attribute, taking the first match's IsRequired;
													// otherwise the wrapper keeps its default.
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
							}

							if (QuestionsList != null && QuestionsList.Any())
							{
								Telerik.Windows.Documents.Fixed.Model.RadFixedDocument document = new Telerik.Windows.Documents.Fixed.Model.RadFixedDocument();
								string content = "";
								TextFormatProvider textProvider = new TextFormatProvider();
								TextFormatProviderSettings textSettings = new TextFormatProviderSettings("\n", Environment.NewLine);
								content = textProvider.Export(document, textSettings);

								
								RadFixedPage page = document.Pages.AddPage();
								var editor = new FixedContentEditor(page);
								// The first page holds the visit's basic details; questions start
								// on a fresh page.
								AddBasicDetailsQuestionPage(editor);


								#region Question Story
								page = document.Pages.AddPage();
								editor = new FixedContentEditor(page);

								// Groups are ordered by VisIdCompleteSequence, and questions
								// within each group are ordered by Entity.Sequence further down.
								var groupedData = QuestionsList.GroupBy(p => new { p.HierarchyBreadCrumbQuesGrid, p.ParentInspectionDetail.Entity.VisIdCompleteSequence })
							   .OrderBy(x => x.Key.VisIdCompleteSequence).ToList();
								Block block = new Block();
								block.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "QUESTIONS");
								editor.Position.Translate(20, 20);
								editor.DrawBlock(block);
								
								Size helloSize = block.Measure();
								var tempTable = new Table();

								TableRow Header = tempTable.Rows.AddTableRow();
								// Column widths 75 + 300 + 150 + 225 add up to 750, the width
								// given to each group heading row.
								SetHeaderCells(Header, "Ref Number", 75);
								SetHeaderCells(Header, "Question", 300);
								SetHeaderCells(Header, "Answer", 150);
								SetHeaderCells(Header, "Comments", 225);

								// Detecting the final row relies on two tallies: groupcounter
								// against totalGroup, and counter, which runs across all groups,
								// against the QuestionsList count.
								int totalGroup = groupedData.Count();
								int groupcounter = 0;
								var counter = 0;
								foreach (var group in groupedData)
								{
									groupcounter = groupcounter + 1;
									TableRow dataGroupRow = tempTable.Rows.AddTableRow();
									var groupName = group.Key.HierarchyBreadCrumbQuesGrid;
									
									if (groupName != null)
									{
										// A heading row is added for each group; a null heading
										// adds an empty row.
										SetGroupDataCells(dataGroupRow, groupName, 750, HorizontalAlignment.Left, VerticalAlignment.Top, 5, false);
									}

									foreach (var item in group.ToList().OrderBy(x => x.Entity.Sequence))
									{
										var totalcount = QuestionsList.Count();
										counter = counter + 1;
										TableRow dataRow = tempTable.Rows.AddTableRow();
										// The last argument is true only for the very last
										// question of the whole report.
										SetDataCells(dataRow, item.Entity.QuestionNumber.ToString(), 75, HorizontalAlignment.Left, VerticalAlignment.Top, 0, counter == totalcount);
										if (item.Entity.IsRequired)
										{
											SetDataCells(dataRow, item?.Entity?.Description + " * (mandatory question)", 300, HorizontalAlignment.Left, VerticalAlignment.Top, 0, counter == totalcount);
										}
										else
										{
											SetDataCells(dataRow, item?.Entity?.Description, 300, HorizontalAlignment.Left, VerticalAlignment.Top, 0, counter == totalcount);
										}
										SetDataCells(dataRow, item?.FormatedStrAnswer, 150, HorizontalAlignment.Left, VerticalAlignment.Top, 0, counter == totalcount);
										SetDataCells(dataRow, item?.Details.Comment, 225, HorizontalAlignment.Left, VerticalAlignment.Top, 0, counter == totalcount);

										// The table is measured after every added row. One of the
										// three branches below may then draw it; otherwise rows
										// keep accumulating.
										var size = tempTable.Measure();


										// The page is full with the current row included, so the
										// whole table is drawn. A new page with a fresh title and
										// header follows unless this was the last question. A
										// final table in this height range is handled here, not by
										// the next branch.
										if (size.Height >= 690 && size.Height <= maxcontentheight)
										{
											var table = new Table();
											foreach (TableRow row in tempTable.Rows)
											{
												table.Rows.Add(row);
											}

											editor.Position.Translate(20, 50);
											editor.DrawTable(table, new Size(1000, double.PositiveInfinity));


											if (groupcounter < totalGroup || counter < totalcount)
											{
												page = document.Pages.AddPage();
												editor = new FixedContentEditor(page);

												editor.Position.Translate(20, 20);
												block = new Block();
												block.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "QUESTIONS");
												editor.DrawBlock(block);

												tempTable = new Table();
												Header = tempTable.Rows.AddTableRow();
												SetHeaderCells(Header, "Ref Number", 75);
												SetHeaderCells(Header, "Question", 300);
												SetHeaderCells(Header, "Answer", 150);
												SetHeaderCells(Header, "Comments", 225);
											}
										}
										else if (size.Height <= maxcontentheight && (groupcounter == totalGroup) && counter == totalcount)
										{
											var table = new Table();
											foreach (TableRow row in tempTable.Rows)
											{
												table.Rows.Add(row);
											}

											editor.Position.Translate(20, 50);
											editor.DrawTable(table, new Size(1000, double.PositiveInfinity));
										}
										else if (size.Height >= maxcontentheight)
										{

											TableRow lastRow = null;
											int tc = tempTable.Rows.Count();
											int count = 0;

											var table = new Table();
											foreach (TableRow row in tempTable.Rows)
											{
												count = count + 1;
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
											editor.DrawTable(table, new Size(1000, double.PositiveInfinity));
											page = document.Pages.AddPage();
											editor = new FixedContentEditor(page);

											editor.Position.Translate(20, 20);
											block = new Block();
											block.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "QUESTIONS");
											editor.DrawBlock(block);

											tempTable = new Table();
											Header = tempTable.Rows.AddTableRow();
											SetHeaderCells(Header, "Ref Number", 75);
											SetHeaderCells(Header, "Question", 300);
											SetHeaderCells(Header, "Answer", 150);
											SetHeaderCells(Header, "Comments", 225);
											// When more questions follow, the carried row starts
											// the new table and accumulation continues.
											if (groupcounter < totalGroup || counter < totalcount)
											{
												tempTable.Rows.Add(lastRow);
											}
											else
											{

												// The carried row was the final question, and no
												// later iteration will draw it, so the new header
												// plus that row are drawn right away.
												var lastRecordTable = new Table();
												foreach (TableRow row in tempTable.Rows)
												{
													lastRecordTable.Rows.Add(row);
												}

												lastRecordTable.Rows.Add(lastRow);
												editor.Position.Translate(20, 50);
												editor.DrawTable(lastRecordTable, new Size(1000, double.PositiveInfinity));
											}

											lastRow = null;
										}
									}
								}

								
								//Export section
								string fileFullPath = await Xamarin.Forms.DependencyService.Get<ISave>().GetQuestionPdfFilePath();

								PdfFormatProvider provider = new PdfFormatProvider();
								// Footers are added once, after every page exists, and before the
								// document is exported.
								AddFooters(document, editor);
								// Export goes straight to the file stream, which the using block
								// disposes even if Export throws.
								using (Stream output = File.OpenWrite(fileFullPath))
								{
									provider.Export(document, output);
									if (output != null)
									{
										output.Flush();
										output.Close();
									}
								}
								#endregion

								// Only a "Yes" opens the file. Android and UWP use the Launcher,
								// and iOS uses ISave.ShowMediaFile.
								bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", $"{Constants.QuestionsReportDownloadedConfirmMessage}", "Yes", "No");
								if (confirm)
								{
									if (Xamarin.Forms.Device.RuntimePlatform == "Android")
									{
										await Launcher.OpenAsync(new OpenFileRequest
										{
											File = new ReadOnlyFile(fileFullPath)
										});
									}
									if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
									{
										Xamarin.Forms.DependencyService.Get<ISave>().ShowMediaFile(fileFullPath);
									}
									if (Xamarin.Forms.Device.RuntimePlatform == "UWP")
									{

										await Launcher.OpenAsync(new OpenFileRequest
										{
											File = new ReadOnlyFile(fileFullPath)
										});

									}

								}
							}
							else
							{
								// No file is written when no questions were gathered. An empty
								// section list skips both the file and this alert.
								await _pageDialogService.DisplayAlertAsync("No Findings Found", Constants.NoDetailsForDownload, "OK");
							}
						}


					}
					catch (Exception ex)
					{
						// Failures while loading data, building the PDF or writing the file show
						// their message here; an exception from this alert itself ends in the
						// silent outer catch.
						await _pageDialogService.DisplayAlertAsync("Error", ex.Message, "OK");
					}
				}
			}
			catch (Exception ex)
			{
			}
			finally
			{
			}
		}

	}
}
