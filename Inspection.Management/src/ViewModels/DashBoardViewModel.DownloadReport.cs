/*
 * Builds a PDF findings report and downloads attachments for a vessel visit chosen on the
 * dashboard. The report command fetches findings from the local inspection service, adds a details
 * page, groups the findings by their hierarchy text, and lays them out in a table. The table is
 * measured after each row and split onto a new page when it grows too tall. The finished PDF is
 * written to a path supplied by the ISave dependency service and can then be opened. The images
 * command decodes each base64 attachment and passes it to ISave for the current platform, with
 * permission checks through the shared helper at the end.
 */
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.ViewModels.Base;
using Inspection.Management.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Prism.Commands;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models;
using Prism.Services;
using Inspection.Management.Common;
using Telerik.Windows.Documents.Fixed.FormatProviders.Text;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using System.IO;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
using Telerik.Windows.Documents.Fixed.Model.Editing.Flow;
using Telerik.Windows.Documents.Fixed.Model.Editing.Collections;
using Telerik.Windows.Documents.Fixed.Model.Objects;
using Telerik.Documents.Core.Fonts;
using Telerik.Documents.Primitives;
using Telerik.Windows.Documents.Fixed.Model.Fonts;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardViewModel : BaseViewModel
    {
        /// <summary>
        /// Does nothing except toggle IsBusy unless selectedItem is a VesVisitWrapper. Errors
        /// inside the inner try are logged and shown in a dialog. Anything thrown outside it is
        /// caught silently, and both finally blocks reset IsBusy.
        /// </summary>
        private async void ExecuteDownloadReportCommand(object selectedItem)
        {
			IsBusy = true;
			try
			{
                // Height limit for the measured findings table. Together with the 990 check below,
                // it makes a 990 to 995 band in which the table counts as exactly filling a page.
                int maxcontentheight = 995;
				if (selectedItem != null && selectedItem is VesVisitWrapper)
				{
                    _SelectedVesVisitWrapper = selectedItem as VesVisitWrapper;
                    IsBusy = true;
                    try
					{
						var data =await  _LocalInspectionService.DownloadReport(_SelectedVesVisitWrapper.Entity.VstID,true);
						if (data != null && data.Any())
						{
							var document = new RadFixedDocument();
							string content = "";
							var textProvider = new TextFormatProvider();
							var textSettings = new TextFormatProviderSettings("\n", Environment.NewLine);
							content = textProvider.Export(document, textSettings);
							var page = document.Pages.AddPage();
							var editor = new FixedContentEditor(page);
							// The first page holds only the basic details, so the findings table
							// always starts on the second page.
							AddBasicDetailsPage(editor);
							page = document.Pages.AddPage();
							editor = new FixedContentEditor(page);
							// One group per distinct CombinedHierarchyFormat value, ordered by
							// that key. Each group becomes a full-width heading row followed by
							// its findings, ordered by RefNumber.
							var groupedData = data.GroupBy(x => x.CombinedHierarchyFormat).OrderBy(y => y.Key).ToList();
							Block block = new Block();
							block.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "FINDINGS");
							// The FINDINGS heading sits at offset 20,20 on every findings page,
							// and each table is drawn below it at 20,50.
							editor.Position.Translate(20, 20);
							editor.DrawBlock(block);
							var helloSize = block.Measure();
							// tempTable collects the rows for the current page only. It is rebuilt
							// with the same five header cells each time a new page is started.
							Table tempTable = new Table();
							var Header = tempTable.Rows.AddTableRow();
							SetHeaderCells(Header, "Ref Number", 100);
							SetHeaderCells(Header, "Category Type", 125);
							SetHeaderCells(Header, "Description", 310);
							SetHeaderCells(Header, "Raise Tech Defect", 125);
							SetHeaderCells(Header, "Due Date", 100);
							// groupcounter and counter let each branch tell when the current row
							// is the last finding of the whole report: groupcounter == totalGroup
							// and counter == totalcount.
							var totalGroup = groupedData.Count();
							var groupcounter = 0;
							foreach (var group in groupedData)
							{
								groupcounter++;
								var dataGroupRow = tempTable.Rows.AddTableRow();
								string groupName = group.Key;
								SetDataCells(dataGroupRow, groupName, 750, HorizontalAlignment.Left, VerticalAlignment.Top, 5, false);
								var orderedGroupList = group.ToList().OrderBy(x => x.RefNumber);
								var totalcount = orderedGroupList.Count();
								var counter = 0;
								foreach (var item in orderedGroupList)
								{
									counter++;
									TableRow dataRow = tempTable.Rows.AddTableRow();
									// isLastRow is true only for the last finding of the current
									// group.
									SetDataCells(dataRow, item.RefNumber.ToString(), 100, isLastRow: counter == totalcount);
									SetDataCells(dataRow, item?.TypeDetails?.Name, 125, isLastRow: counter == totalcount);
									SetDataCells(dataRow, item.Details, 300, isLastRow: counter == totalcount);
									SetDataCells(dataRow, item.IsRaiseTechnicalDefect ? "Yes" : "", 125, HorizontalAlignment.Center, isLastRow: counter == totalcount);
									SetDataCells(dataRow, item.DueDate != null ? item.DueDate.GetValueOrDefault().ToString("dd MMM yyyy") : "", 100, HorizontalAlignment.Center, isLastRow: counter == totalcount);
									// The table is measured after every added row. If it is under
									// 990 and not the last finding, no branch runs, and the rows
									// simply stay in tempTable for the next iteration.
									var s = tempTable.Measure();
									// The table fills the page, so it is drawn now. A new page
									// with a fresh header is started only if more findings follow.
									// For the final finding, this branch draws the table and
									// nothing else.
									if (s.Height >= 990 && s.Height <= maxcontentheight)
									{
										var table = new Table();
										foreach (var row in tempTable.Rows)
										{
											table.Rows.Add(row);
										}
										editor.Position.Translate(20, 50);
										// The available size is 1000 wide with unlimited height,
										// so layout is not cut short by the page's remaining
										// space.
										editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000, double.PositiveInfinity));
										if (groupcounter < totalGroup || counter < totalcount)
										{
											page = document.Pages.AddPage();
											editor = new FixedContentEditor(page);
											editor.Position.Translate(20, 20);
											block = new Block();
											block.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "FINDINGS");
											editor.DrawBlock(block);
											tempTable = new Table();
											Header = tempTable.Rows.AddTableRow();
											SetHeaderCells(Header, "Ref Number", 100);
											SetHeaderCells(Header, "Category Type", 125);
											SetHeaderCells(Header, "Description", 310);
											SetHeaderCells(Header, "Raise Tech Defect", 125);
											SetHeaderCells(Header, "Due Date", 100);
										}
									}
									else if (s.Height <= maxcontentheight && groupcounter == totalGroup && counter == totalcount)
									{
										// Reached only for the last finding overall while the
										// table is below 990. The leftover rows are drawn on the
										// current page.
										var table = new Table();
										foreach (var row in tempTable.Rows)
										{
											table.Rows.Add(row);
										}
										editor.Position.Translate(20, 50);
										editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000, double.PositiveInfinity));
									}
									else if (s.Height >= maxcontentheight)
									{
										// The table went past the limit. All rows except the one
										// just added are drawn, and that row moves to a new page.
										// For example, a measurement of 1002 after adding row N
										// draws rows up to N-1, then places row N under a new
										// header. A height of exactly 995 is taken by the first
										// branch instead.
										TableRow lastRow = null;
										var tc = tempTable.Rows.Count();
										var count = 0;
										var table = new Table();
										foreach (var row in tempTable.Rows)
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
										editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000, double.PositiveInfinity));
										page = document.Pages.AddPage();
										editor = new FixedContentEditor(page);
										editor.Position.Translate(20, 20);
										block = new Block();
										block.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "FINDINGS");
										editor.DrawBlock(block);
										tempTable = new Table();
										Header = tempTable.Rows.AddTableRow();
										SetHeaderCells(Header, "Ref Number", 100);
										SetHeaderCells(Header, "Category Type", 125);
										SetHeaderCells(Header, "Description", 310);
										SetHeaderCells(Header, "Raise Tech Defect", 125);
										SetHeaderCells(Header, "Due Date", 100);
										// If findings remain, the carried row stays in tempTable
										// to keep filling the new page. Otherwise the header and
										// that single row are drawn at once, because no later
										// iteration would draw them.
										if (groupcounter < totalGroup || counter < totalcount)
										{
											tempTable.Rows.Add(lastRow);
										}
										else
										{
											var lastRecordTable = new Table();
											foreach (var row in tempTable.Rows)
											{
												lastRecordTable.Rows.Add(row);
											}
											lastRecordTable.Rows.Add(lastRow);
											editor.Position.Translate(20, 50);
											editor.DrawTable(lastRecordTable, new Telerik.Documents.Primitives.Size(1000, double.PositiveInfinity));
										}
										// The next over-limit case collects its own carried row.
										lastRow = null;
									}
								}
							}

							// Storage write permission is requested before the PDF file is opened
							// for writing.
							bool isWriteAccess = await CheckAndRequestWriteStoragePermission();
							string fileFullPath = await DependencyService.Get<ISave>().GetPdfFilePath();
							PdfFormatProvider provider = new PdfFormatProvider();
							// Footers are added only after every page exists, so AddFooters sees
							// the complete page list.
							AddFooters(document, editor);
							using (Stream output = File.OpenWrite(fileFullPath))
							{
								provider.Export(document, output);
								if (output != null)
								{
									output.Flush();
									output.Close();
								}
							}
							// After the user confirms, Android opens the file through the
							// Essentials launcher and iOS hands the path to ISave.ShowMediaFile.
							// On any other platform, confirming does nothing.
							var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", string.Format(Constants.FindingsReportDownloadedConfirmMessage), "Yes", "No");
							if (confirm)
							{
								if (Device.RuntimePlatform == "Android")
								{
									await Xamarin.Essentials.Launcher.OpenAsync(new OpenFileRequest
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
						else
						{
							// Reached when the service returns null or an empty list, so no PDF is
							// created.
							await _pageDialogService.DisplayAlertAsync("No Findings Found", Constants.NoDetailsForDownload, "OK");
						}
					}
					catch (Exception ex)
					{
						ExceptionService.Error(this.GetType().Name, ex, true, null, "Error");
						await _pageDialogService.DisplayAlertAsync("Error", ex.Message, "OK");

					}
					finally
					{
						IsBusy = false;
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				IsBusy = false;
			}
		}
        /// <summary>
        /// Saves every attachment of the selected visit through ISave. IsBusy is cleared at the end
        /// of the try and in the catch rather than in a finally.
        /// </summary>
        private async void ExecuteDownloadImagesCommand(object selectedItem)
		{
            IsBusy = true;
			try {
                if (selectedItem != null && selectedItem is VesVisitWrapper)
				{
                    _SelectedVesVisitWrapper = selectedItem as VesVisitWrapper;
                    IsBusy = true;
                    var data = await _LocalInspectionService.DownloadImage(_SelectedVesVisitWrapper.Entity.VstID, true);
                    if (data != null && data.Any())
					{
                        string fileFullPath = "";
                        bool downloadFailed = false;
						foreach (var item in data)
						{
                            // Waits 150 ms before each attachment.
                            await Task.Delay(new TimeSpan(0, 0, 0, 0, 150));
							// Decoding sits outside the per-item try. A malformed base64 string
							// throws FormatException, which reaches the outer catch and ends the
							// loop for all remaining attachments.
							byte[] byteArray = Convert.FromBase64String(item.DocInString);
							MemoryStream stream = new MemoryStream(byteArray);
							try
							{
                                // Permission is checked again for every attachment. Any failure
                                // inside this try is logged, the loop moves on, and an error
                                // message is shown instead of the success message.
                                bool isWriteAccess = await CheckAndRequestWriteStoragePermission();
                                if (Device.RuntimePlatform == "Android")
								{
                                    // A non-null Finding_Photo_ID passes true as the last ISave
                                    // argument, and other attachments pass false. Android uses
                                    // GetDownloadedImagesFilePath, while iOS uses
                                    // GetDownloadedImagesFolder.
                                    if (item.Finding_Photo_ID != null)
                                    {
                                        fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImagesFilePath(item.FileExtension, stream, "imagesFolder", "", true);
									}
									else
                                    {
                                        fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImagesFilePath(item.FileExtension, stream, "imagesFolder", "", false);
                                    }
                                 
                                }
                                else if (Device.RuntimePlatform == "iOS")
								{
                                    if (item.Finding_Photo_ID != null)
									{
										fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImagesFolder(item.FileExtension, stream, "imagesFolder", "", true);
									}
                                    else
                                    {
                                        fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImagesFolder(item.FileExtension, stream, "imagesFolder", "", false);
                                     }
                              }
                            }
                            catch (Exception ex)
                            {
                                ExceptionService.Error(this.GetType().Name, ex, true, null, "Error");
                                downloadFailed = true;
                            }
                        }
                        // Only failures caught inside the per-item try set downloadFailed. On a
                        // platform that is neither Android nor iOS, nothing is saved, yet the
                        // success message is still shown.
                        if (downloadFailed)
                        {
                            await _pageDialogService.DisplayAlertAsync("Error", "Some attachments could not be downloaded", "OK");
                        }
                        else
                        {
                            await _pageDialogService.DisplayAlertAsync("Success", "Attachments downloaded Successfully in download folder", "Ok");
                        }
                    }
                    else
                    {
                        await _pageDialogService.DisplayAlertAsync("No Downloaded images Found", Constants.NoDetailsForDownload, "OK");
                    }
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                ExceptionService.Error(this.GetType().Name, ex, true, null, "Error");
                await _pageDialogService.DisplayAlertAsync("Error", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Returns true at once if storage write is already granted. On iOS, Restricted returns
        /// false without prompting. In every other case, the user is prompted, and the result is
        /// true only if the permission was granted.
        /// </summary>
        public async Task<bool> CheckAndRequestWriteStoragePermission()
		{
			var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
			if (status == PermissionStatus.Granted)
				return status == PermissionStatus.Granted;

			if (status == PermissionStatus.Restricted && DeviceInfo.Platform == DevicePlatform.iOS)
			{
				// Restricted only exists on iOS and means the user has actively denied the permission.
				return status == PermissionStatus.Granted;
			}

			if (Permissions.ShouldShowRationale<Permissions.StorageWrite>())
			{
			}

			// A status of Denied on Android, or Unknown, also leads here, so the system prompt is
			// shown again.
			status = await Permissions.RequestAsync<Permissions.StorageWrite>();

			return status == PermissionStatus.Granted;
		}
	}
}
