/*
 * Two dashboard command handlers act on a selected VesVisitWrapper. One fetches a visit's stored
 * attachments from _LocalInspectionService and writes each one to disk through the platform ISave
 * service. The other builds a paged findings PDF with the Telerik fixed-document editor and saves
 * it. Both store the chosen item in the shared _SelectedVesVisitWrapper field, talk to the user
 * through _pageDialogService, and log failures through ExceptionService before showing the
 * exception message. The report draws a details page with AddBasicDetailsPage, then grows a table
 * row by row and measures it after each row to decide when to draw it and open a new page;
 * AddFooters runs only once every page exists.
 */
using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Documents.Core.Fonts;
using Telerik.Documents.Primitives;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using Telerik.Windows.Documents.Fixed.FormatProviders.Text;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.Model.Editing.Flow;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
using Telerik.Windows.Documents.Fixed.Model.Fonts;
using Telerik.Windows.Documents.Fixed.Model.Graphics;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    public partial class DashboardUwpViewModel : BaseViewModel
    {
        /// <summary>
        /// Acts only on a non-null VesVisitWrapper and only after the user confirms; other argument
        /// types do nothing. Files are saved one by one, and the closing dialog offers to copy the
        /// path of the last saved file to the clipboard.
        /// </summary>
        async void ExecuteDownloadImageCommand(object selectedItem)
        {

            if (selectedItem != null)
            {
                if (selectedItem is VesVisitWrapper)
                {
                    _SelectedVesVisitWrapper = selectedItem as VesVisitWrapper;
                    // If the user declines, the method returns without calling the service.
                    bool confirm = await _pageDialogService.DisplayAlertAsync(Constants.ConfirmTitle, Constants.DownloadAllImageConfirmMessage, Constants.Yes, Constants.No);
                    if (confirm)
                    {
                        try
                        {
                            // The images are requested by the visit's VstID. A null or empty
                            // result leads to the "No Downloaded images Found" alert below rather
                            // than an error.
                            var data = await _LocalInspectionService.DownloadImage(_SelectedVesVisitWrapper.Entity.VstID, true);
                            if (data != null && data.Any())
                            {

                                int counter = 0;
                                string fileFullPath = "";
                                string newfileFullPath = "";
                                foreach (var item in data)
                                {
                                    // A 150 ms pause comes before each save, so ten attachments
                                    // add at least 1.5 seconds before the closing dialog appears.
                                    await Task.Delay(150);
                                    counter += 1;
                                    // DocInString must be valid Base64. A decode failure happens
                                    // outside the inner try, so it ends the whole loop in the
                                    // outer catch, which shows its message.
                                    byte[] byteArray = Convert.FromBase64String(item.DocInString);
                                    // The stream wraps the decoded bytes and is passed to ISave,
                                    // which stores it under "imagesFolder" using the item's
                                    // FileExtension.
                                    MemoryStream stream = new MemoryStream(byteArray);
                                    try
                                    {
                                        // Items that have a Finding_Photo_ID pass true as the last
                                        // argument, and all others pass false; the two calls are
                                        // otherwise identical.
                                        if (item.Finding_Photo_ID != null)
                                        {
                                            fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImageDocFilePathn(item.FileExtension, stream, "imagesFolder", "", true);
                                        }
                                        else
                                        {
                                            fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImageDocFilePathn(item.FileExtension, stream, "imagesFolder", "", false);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Rethrowing sends any save failure to the outer catch.
                                        // The remaining items are then not saved, and the
                                        // completion dialog is not shown.
                                        throw;
                                    }
                                }
                                // fileFullPath holds the path returned for the last saved file. A
                                // failed save ends the loop in the outer catch, so this is not
                                // reached.
                                var selectAAction = ActionSheetButton.CreateButton("Copy file path", () =>
                                {
                                    // The lambda captures fileFullPath, so the text copied is
                                    // whatever the variable holds when the button is pressed,
                                    // which is the path of the last saved file.
                                    Plugin.Clipboard.CrossClipboard.Current.SetText(fileFullPath);
                                });

                                // The message names only the last returned path, even when several
                                // files were saved.
                                await _pageDialogService.DisplayActionSheetAsync("Attachments downloaded in " + fileFullPath + " successfully.", new IActionSheetButton[] { selectAAction });

                            }
                            else
                            {
                                // Reached when the service returns null or an empty sequence.
                                await _pageDialogService.DisplayAlertAsync("No Downloaded images Found", Constants.NoDetailsForDownload, "OK");
                            }

                        }
                        catch (Exception ex)
                        {
                            // Logs the failure under the view model's type name, then shows the
                            // raw exception message to the user.
                            ExceptionService.Error(GetType().Name, ex, true, null, "Error");
                            await _pageDialogService.DisplayAlertAsync("Error", ex.Message, "OK");
                        }

                    }
                }
            }
        }

        async void ExecuteDownloadReportCommand(object selectedItem)
        {
            // The busy flag is raised before the argument is checked, so even an ignored call
            // raises it briefly; the outer finally lowers it again.
            this.IsBusy = true;
            try
            {
                // Upper limit for a measured page table. Together with the 990 lower bound used
                // below, it forms a narrow window in which a table counts as exactly filling a
                // page.
                int maxcontentheight = 995;

                if (selectedItem != null)
                {

                    if (selectedItem is VesVisitWrapper)
                    {
                        _SelectedVesVisitWrapper = selectedItem as VesVisitWrapper;

                        this.IsBusy = true;



                        // Closes the item's popup menu before the long-running download and layout
                        // begin.
                        _SelectedVesVisitWrapper.IsMenuPopupOpen = false;
                        try
                        {

                            // Returns RiskManDefic findings for the visit. Null or empty data
                            // shows "No Findings Found" and creates no PDF.
                            var data = await _LocalInspectionService.DownloadReport(_SelectedVesVisitWrapper.Entity.VstID, true);
                            if (data != null && data.Any())
                            {
                                RadFixedDocument document = new RadFixedDocument();
                                string content = "";
                                TextFormatProvider textProvider = new TextFormatProvider();
                                TextFormatProviderSettings textSettings = new TextFormatProviderSettings("\n", Environment.NewLine);
                                content = textProvider.Export(document, textSettings);

                                // The first page holds only the visit details drawn by
                                // AddBasicDetailsPage, so the findings always begin on the second
                                // page.
                                RadFixedPage page = document.Pages.AddPage();

                                FixedContentEditor editor = new FixedContentEditor(page);

                                AddBasicDetailsPage(editor);

                                page = document.Pages.AddPage();

                                editor = new FixedContentEditor(page);

                                // Findings are grouped by CombinedHierarchyFormat and the groups
                                // are sorted by that key. Each group becomes one title row
                                // followed by its items in RefNumber order.
                                var groupedData = data.GroupBy<RiskManDefic, string>(x => x.CombinedHierarchyFormat).OrderBy(y => y.Key).ToList();

                                Block block = new Block();
                                block.InsertText(new FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "FINDINGS");
                                // Every findings page starts with this "FINDINGS" heading at
                                // offset (20, 20); the table is drawn lower, at (20, 50).
                                editor.Position.Translate(20, 20);
                                editor.DrawBlock(block);



                                Telerik.Documents.Primitives.Size helloSize = block.Measure();


                                // tempTable gathers the rows for the current page only and is
                                // never drawn itself. When a page is output, its rows are copied
                                // into a new Table. The header widths add up to 760.
                                Table tempTable = new Table();
                                TableRow Header = tempTable.Rows.AddTableRow();
                                SetHeaderCells(Header, "Ref Number", 100);
                                SetHeaderCells(Header, "Category Type", 125);
                                SetHeaderCells(Header, "Description", 310);
                                SetHeaderCells(Header, "Raise Tech Defect", 125);
                                SetHeaderCells(Header, "Due Date", 100);

                                // totalGroup and groupcounter, together with totalcount and
                                // counter inside each group, tell each row whether it is the last
                                // one overall. That decides whether a final partial page is drawn
                                // and whether another page is opened.
                                var totalGroup = groupedData.Count();
                                var groupcounter = 0;
                                foreach (var group in groupedData)
                                {
                                    groupcounter += 1;
                                    TableRow dataGroupRow = tempTable.Rows.AddTableRow();
                                    var groupName = group.Key;
                                    // The group title row gets a single 750-wide cell. It is never
                                    // measured on its own, only together with the next item row.
                                    SetDataCells(dataGroupRow, groupName, 750, HorizontalAlignment.Left, VerticalAlignment.Top, 5, false);

                                    var orderedGroupList = group.ToList().OrderBy(x => x.RefNumber);
                                    var totalcount = orderedGroupList.Count();
                                    var counter = 0;
                                    foreach (var item in orderedGroupList)
                                    {
                                        counter += 1;
                                        TableRow dataRow = tempTable.Rows.AddTableRow();

                                        // The last argument is true for every cell of the group's
                                        // final item row and false for all other rows.
                                        SetDataCells(dataRow, item.RefNumber.ToString(), 100, HorizontalAlignment.Left, VerticalAlignment.Top, 0, counter == totalcount);
                                        SetDataCells(dataRow, item?.TypeDetails?.Name, 125, HorizontalAlignment.Left, VerticalAlignment.Top, 0, counter == totalcount);
                                        SetDataCells(dataRow, item.Details, 300, HorizontalAlignment.Left, VerticalAlignment.Top, 0, counter == totalcount);
                                        SetDataCells(dataRow, item.IsRaiseTechnicalDefect ? "Yes" : "", 125, HorizontalAlignment.Center, VerticalAlignment.Top, 0, counter == totalcount);
                                        // A due date is printed as two-digit day, abbreviated
                                        // month name and four-digit year; a missing date leaves
                                        // the cell empty.
                                        SetDataCells(dataRow, item.DueDate != null ? item.DueDate.GetValueOrDefault().ToString("dd MMM yyyy") : "", 100, HorizontalAlignment.Center, VerticalAlignment.Top, 0, counter == totalcount);

                                        TableRow lastRow = null;
                                        // Measures every row gathered for this page, header
                                        // included, after this item has been added. If none of the
                                        // three branches applies (height below 990 and more rows
                                        // to come), the row simply stays in tempTable.
                                        Telerik.Documents.Primitives.Size s = tempTable.Measure();
                                        // A height from 990 to 995 counts as a full page that
                                        // includes this row, so everything gathered so far is
                                        // drawn now.
                                        if (s.Height >= 990 && s.Height <= maxcontentheight)
                                        {
                                            Table table = new Table();
                                            foreach (var row in tempTable.Rows)
                                            {
                                                table.Rows.Add(row);
                                            }
                                            editor.Position.Translate(20, 50);
                                            editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000, Double.PositiveInfinity));



                                            // A new page with its own heading and header row opens
                                            // only if rows remain; after the very last row, no
                                            // empty page is added.
                                            if (groupcounter < totalGroup || counter < totalcount)
                                            {
                                                page = document.Pages.AddPage();

                                                editor = new FixedContentEditor(page);
                                                editor.Position.Translate(20, 20);
                                                block = new Block();
                                                block.InsertText(new FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "FINDINGS");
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
                                            Table table = new Table();
                                            foreach (var row in tempTable.Rows)
                                            {
                                                table.Rows.Add(row);
                                            }
                                            editor.Position.Translate(20, 50);
                                            editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000, Double.PositiveInfinity));

                                        }
                                        else if (s.Height >= maxcontentheight)
                                        {

                                            // tc counts all rows, header included. The loop copies
                                            // every row except the last, which is this item's data
                                            // row, and keeps that row in lastRow.
                                            var tc = tempTable.Rows.Count();
                                            var count = 0;
                                            Table table = new Table();
                                            foreach (var row in tempTable.Rows)
                                            {
                                                count += 1;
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
                                            editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000, Double.PositiveInfinity));

                                            // The overflow page starts with the heading and a
                                            // fresh header row, the same way as in the full-page
                                            // branch.
                                            page = document.Pages.AddPage();

                                            editor = new FixedContentEditor(page);
                                            editor.Position.Translate(20, 20);
                                            block = new Block();
                                            block.InsertText(new FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "FINDINGS");
                                            editor.DrawBlock(block);
                                            tempTable = new Table();
                                            Header = tempTable.Rows.AddTableRow();
                                            SetHeaderCells(Header, "Ref Number", 100);
                                            SetHeaderCells(Header, "Category Type", 125);
                                            SetHeaderCells(Header, "Description", 310);
                                            SetHeaderCells(Header, "Raise Tech Defect", 125);
                                            SetHeaderCells(Header, "Due Date", 100);
                                            // If more rows follow, the held-back row starts the
                                            // new page's table and is measured again together with
                                            // the rows added after it.
                                            if (groupcounter < totalGroup || counter < totalcount)
                                            {
                                                tempTable.Rows.Add(lastRow);
                                            }
                                            else
                                            {
                                                // For the very last finding, no later iteration
                                                // would draw the held-back row, so the header and
                                                // that row are drawn at once.
                                                Table lastRecordTable = new Table();
                                                foreach (var row in tempTable.Rows)
                                                {
                                                    lastRecordTable.Rows.Add(row);

                                                }
                                                lastRecordTable.Rows.Add(lastRow);
                                                editor.Position.Translate(20, 50);
                                                editor.DrawTable(lastRecordTable, new Telerik.Documents.Primitives.Size(1000, Double.PositiveInfinity));

                                            }
                                            lastRow = null;
                                        }

                                    }

                                }



                                // ISave supplies the platform-specific target path for the PDF.
                                string fileFullPath = await DependencyService.Get<ISave>().GetPdfFilePath();


                                PdfFormatProvider provider = new PdfFormatProvider();

                                // Footers are added only after every page exists. The editor
                                // passed in is the one created for the last page.
                                AddFooters(document, editor);

                                // The export writes the whole document into this stream. The
                                // explicit Flush and Close run before the using block disposes it.
                                using (Stream output = File.OpenWrite(fileFullPath))
                                {
                                    provider.Export(document, output);

                                    if (output != null)
                                    {
                                        output.Flush();
                                        output.Close();
                                    }
                                }

                                // The PDF is already saved at this point; declining only skips
                                // opening it.
                                var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", string.Format(Constants.FindingsReportDownloadedConfirmMessage), "Yes", "No");

                                if (confirm)
                                {
                                    // Android and UWP open the PDF through the Xamarin.Essentials
                                    // Launcher, and iOS opens it through ISave.ShowMediaFile. Any
                                    // other platform just keeps the saved file.
                                    if (Device.RuntimePlatform == "Android")
                                    {
                                        await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(fileFullPath) });
                                    }
                                    if (Device.RuntimePlatform == "iOS")
                                    {
                                        DependencyService.Get<ISave>().ShowMediaFile(fileFullPath);
                                    }
                                    if (Device.RuntimePlatform == "UWP")
                                    {
                                        await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(fileFullPath) });
                                    }
                                }
                            }
                            else
                            {
                                await _pageDialogService.DisplayAlertAsync("No Findings Found", Constants.NoDetailsForDownload, "OK");
                            }



                        }
                        catch (Exception ex)
                        {
                            // Any failure while fetching, laying out or saving is logged and shown
                            // here, and no file is opened.
                            ExceptionService.Error(GetType().Name, ex, true, null, "Error");
                            await _pageDialogService.DisplayAlertAsync("Error", ex.Message, "OK");
                        }
                        finally
                        {
                            // Clears the busy flag whether the report was saved, found empty or
                            // failed.
                            this.IsBusy = false;
                        }


                    }
                }

            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Also runs when selectedItem is null or not a VesVisitWrapper, so the flag raised
                // at the start is always cleared.
                this.IsBusy = false;
            }
        }
    }
}
