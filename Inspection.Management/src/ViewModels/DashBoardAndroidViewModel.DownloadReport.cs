/*
 * Builds a findings report PDF, or saves finding images, for a selected vessel visit and reports
 * the outcome through dialogs. The report path loads findings from the local inspection service
 * and groups them by hierarchy. It lays them out in Telerik fixed-document tables, paginated by
 * measured height, then adds footers. It writes the PDF to a path supplied by the platform ISave
 * service and can open it afterwards. The image path decodes each Base64 attachment and passes it
 * to the same ISave service for the current platform. Both paths call
 * CheckAndRequestWriteStoragePermission before writing, and both raise IsBusy while they run.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Enums;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Navigation;
using System;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using System.IO;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.FormatProviders.Text;
using System.Runtime.ExceptionServices;
using Telerik.XamarinForms.NavigationDrawer;
using Telerik.Documents.Media;
using Prism.Services;
using Xamarin.Essentials;
using Plugin.FilePicker.Abstractions;
using System.Collections.Generic;
using Telerik.Documents.Primitives;
using Telerik.Windows.Documents.Fixed.Model.Editing.Flow;
using Telerik.Documents.Core.Fonts;
using Telerik.Windows.ImageEditor;
using Telerik.XamarinForms.ImageEditor;
using Prism;
using Telerik.XamarinForms.SignatureControls;
using System.ComponentModel;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
using Telerik.XamarinForms.DataGrid;
using System.Drawing;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using FontStyles = Telerik.Documents.Core.Fonts.FontStyles;
using System.Runtime.CompilerServices;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardAndroidViewModel : BaseViewModel
    {

        #region Private Command Methods

        /// <summary>
        /// Async void command handler, so nothing awaits it and every failure has to be handled
        /// inside. The inner catch logs the error and shows its message, and both finally blocks
        /// clear IsBusy.
        /// </summary>
        private async void ExecuteDownloadReportCommand(object selectedItem)
        {
            IsBusy = true;
            try
            {
                // Height limit for the accumulated findings table on one page. Together with the
                // 990 lower bound used below, it decides when a page counts as full.
                int maxcontentheight = 995;
                if (selectedItem != null && selectedItem is VesVisitWrapper)
                {
                    _SelectedVesVisitWrapper = (VesVisitWrapper)selectedItem;

                    IsBusy = true;
                    try
                    {

                        // A null or empty result skips the document entirely and shows the
                        // no-findings alert instead, so no file is created.
                        List<RiskManDefic> data = await _LocalInspectionService.DownloadReport(((VesVisitWrapper)selectedItem).Entity.VstID, true);

                        if (data != null && data.Any())
                        {
                            RadFixedDocument document = new RadFixedDocument();
                            String content = "";
                            TextFormatProvider textProvider = new TextFormatProvider();
                            TextFormatProviderSettings textSettings = new TextFormatProviderSettings("\n", System.Environment.NewLine);
                            content = textProvider.Export(document, textSettings);

                            // AddBasicDetailsPage fills the first page. The findings always start
                            // on a second page with a fresh editor, because a FixedContentEditor
                            // draws only on the page it was created for.
                            RadFixedPage page = document.Pages.AddPage();
                            FixedContentEditor editor = new FixedContentEditor(page);

                            AddBasicDetailsPage(editor);
                            page = document.Pages.AddPage();
                            editor = new FixedContentEditor(page);

                            // Groups are ordered by their CombinedHierarchyFormat key. Each group
                            // becomes one heading row followed by its findings sorted by
                            // RefNumber.
                            List<IGrouping<string, RiskManDefic>> groupedData = data.GroupBy(x => x.CombinedHierarchyFormat).OrderBy(y => y.Key).ToList();

                            Block block = new Block();
                            block.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "FINDINGS");
                            editor.Position.Translate(20d, 20d);
                            editor.DrawBlock(block);
                            Telerik.Documents.Primitives.Size helloSize = block.Measure();

                            // tempTable collects the header row plus the rows for the current page
                            // and is measured after every finding row. Once it is full, its rows
                            // are added to a new Table that is drawn, and a new tempTable with a
                            // fresh header starts the next page.
                            Table tempTable = new Table();
                            TableRow Header = tempTable.Rows.AddTableRow();
                            SetHeaderCells(Header, "Ref Number", 100);
                            SetHeaderCells(Header, "Category Type", 125);
                            SetHeaderCells(Header, "Description", 310);
                            SetHeaderCells(Header, "Raise Tech Defect", 125);
                            SetHeaderCells(Header, "Due Date", 100);

                            // groupcounter/totalGroup and, inside each group, counter/totalcount
                            // let the loop detect the very last finding of the report, which is
                            // when groupcounter == totalGroup and counter == totalcount.
                            int totalGroup = groupedData.Count();
                            int groupcounter = 0;
                            foreach (IGrouping<String, RiskManDefic> group in groupedData)
                            {
                                groupcounter++;
                                TableRow dataGroupRow = tempTable.Rows.AddTableRow();
                                string groupName = group.Key;
                                // The group heading row is passed 750 as its width. It is not
                                // measured on its own, so a page break is only considered after
                                // the next finding row has been added.
                                SetDataCells(dataGroupRow, groupName, 750, HorizontalAlignment.Left, VerticalAlignment.Top, 5, false);

                                var orderedGroupList = (group.ToList()).OrderBy(x => x.RefNumber);
                                int totalcount = orderedGroupList.Count();
                                int counter = 0;
                                foreach (RiskManDefic item in orderedGroupList)
                                {
                                    counter = counter + 1;
                                    TableRow dataRow = tempTable.Rows.AddTableRow();
                                    // The final argument is true only for the last finding of a
                                    // group.
                                    SetDataCells(dataRow, (item.RefNumber).ToString(), 100, HorizontalAlignment.Left, VerticalAlignment.Top, 0, counter == totalcount);
                                    SetDataCells(dataRow, item?.TypeDetails?.Name, 125, HorizontalAlignment.Left, VerticalAlignment.Top, 0, counter == totalcount); //Category Type
                                    SetDataCells(dataRow, item.Details, 300, HorizontalAlignment.Left, VerticalAlignment.Top, 0, counter == totalcount); //Details
                                    SetDataCells(dataRow, item.IsRaiseTechnicalDefect ? "Yes" : "", 125, HorizontalAlignment.Center, VerticalAlignment.Top, 0, counter == totalcount); //Raise Tech Defect
                                    SetDataCells(dataRow, item.DueDate.HasValue ? item.DueDate.GetValueOrDefault().ToString("dd MMM yyyy") : "", 100, HorizontalAlignment.Center, VerticalAlignment.Top, 0, counter == totalcount);

                                    // The measured height leads to one of three outcomes. From 990
                                    // to 995 the page is full: the whole table is drawn, and a new
                                    // page starts if findings remain. At or below 995 on the very
                                    // last finding, what is left is drawn. Above 995 the newest
                                    // row overflows and is carried to the next page. Below 990 on
                                    // any other row nothing is drawn and rows keep accumulating.
                                    Telerik.Documents.Primitives.Size s = tempTable.Measure();
                                    if (s.Height >= 990 && s.Height <= maxcontentheight)
                                    {
                                        Table table = new Table();
                                        foreach (TableRow row in tempTable.Rows)
                                        {
                                            table.Rows.Add(row);
                                        }

                                        editor.Position.Translate(20, 50d);
                                        editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000d, Double.PositiveInfinity));

                                        // A new page is opened only if a finding is still to come,
                                        // either later in this group or in a later group. After
                                        // the last finding nothing more is drawn.
                                        if (groupcounter < totalGroup || counter < totalcount)
                                        {
                                            page = document.Pages.AddPage();
                                            editor = new FixedContentEditor(page);
                                            editor.Position.Translate(20, 20d);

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
                                        Table table = new Table();
                                        foreach (TableRow row in tempTable.Rows)
                                        {
                                            table.Rows.Add(row);
                                        }

                                        editor.Position.Translate(20, 50d);
                                        editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000d, Double.PositiveInfinity));
                                    }
                                    else if (s.Height >= maxcontentheight)
                                    {
                                        // Example: if adding a row makes the table measure 1010,
                                        // every row except that one is drawn on this page. The row
                                        // itself is held in lastRow for the next page.
                                        TableRow lastRow = null;
                                        int tc = tempTable.Rows.Count();
                                        int count = 0;
                                        Table table = new Table();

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
                                        editor.Position.Translate(20, 50d);
                                        editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000d, Double.PositiveInfinity));

                                        page = document.Pages.AddPage();
                                        editor = new FixedContentEditor(page);
                                        editor.Position.Translate(20, 20d);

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

                                        // If more findings follow, the carried row opens the new
                                        // table under its header and accumulation continues. If it
                                        // was the last finding, the header and that row are drawn
                                        // at once, because no later iteration would draw them.
                                        if (groupcounter < totalGroup || counter < totalcount)
                                        {
                                            tempTable.Rows.Add(lastRow);
                                        }
                                        else
                                        {
                                            Table lastRecordTable = new Table();
                                            foreach (TableRow row in tempTable.Rows)
                                            {
                                                lastRecordTable.Rows.Add(row);
                                            }
                                            lastRecordTable.Rows.Add(lastRow);

                                            editor.Position.Translate(20, 50d);
                                            editor.DrawTable(lastRecordTable, new Telerik.Documents.Primitives.Size(1000d, Double.PositiveInfinity));
                                        }
                                        lastRow = null;
                                    }
                                }
                            }

                            // Storage write permission is requested, if needed, before the file is
                            // opened for writing.
                            bool isWriteAccess = await CheckAndRequestWriteStoragePermission();

                            // The output path comes from the platform ISave implementation.
                            var fileFullPath = await DependencyService.Get<ISave>().GetPdfFilePath();

                            PdfFormatProvider provider = new PdfFormatProvider();
                            // Footers are added only after every page has been created, and before
                            // the document is exported.
                            AddFooters(document, editor);
                            using (Stream output = System.IO.File.OpenWrite(fileFullPath))
                            {
                                provider.Export(document, output);
                                if (output != null)
                                {
                                    output.Flush();
                                    output.Close();
                                }
                            }

                            // Opening the file is optional. Android hands it to the system
                            // launcher as a file request, iOS passes it to ISave.ShowMediaFile,
                            // and other platforms only see the confirmation.
                            var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", string.Format(Constants.FindingsReportDownloadedConfirmMessage), "Yes", "No");
                            if (confirm)
                            {
                                if (Device.RuntimePlatform == "Android")
                                {
                                    await Launcher.OpenAsync(new OpenFileRequest()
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
                            await _pageDialogService.DisplayAlertAsync("No Findings Found", Constants.NoDetailsForDownload, "OK");
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionService.Error(this.GetType().Name, e);
                        await _pageDialogService.DisplayAlertAsync("Error", e.Message, "OK");
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                }

            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Async void handler that saves each attachment of the visit one at a time; fileFullPath
        /// ends up holding only the last saved path. Any failure, including one rethrown from the
        /// per-item save, reaches the outer catch, which logs it, clears IsBusy and shows the
        /// message.
        /// </summary>
        private async void ExecuteDownloadImagesCommand(object selectedItem)
        {
            IsBusy = true;

            try
            {
                int maxcontentheight = 995;
                if (selectedItem != null && selectedItem is VesVisitWrapper)
                {
                    _SelectedVesVisitWrapper = (VesVisitWrapper)selectedItem;

                    IsBusy = true;


                    var data = await _LocalInspectionService.DownloadImage(((VesVisitWrapper)selectedItem).Entity.VstID, true);

                    if (data != null && data.Any())
                    {

                        string fileFullPath = "";

                        foreach (var item in data)
                        {
                            // A 150 ms pause comes before each attachment, so ten images add at
                            // least 1.5 seconds.
                            await Task.Delay(150);
                            // DocInString holds the attachment as Base64. A malformed string
                            // throws FormatException here, outside the inner try, and ends the
                            // whole loop through the outer catch.
                            byte[] byteArray = Convert.FromBase64String(item.DocInString);
                            MemoryStream stream = new MemoryStream(byteArray);

                            try
                            {
                                // Permission is checked again for every attachment.
                                bool isWriteAccess = await CheckAndRequestWriteStoragePermission();

                                if (Device.RuntimePlatform == "Android")
                                {
                                    // Whether Finding_Photo_ID is set decides the last argument of
                                    // the save call. Android uses GetDownloadedImagesFilePath and
                                    // iOS uses GetDownloadedImagesFolder; the other arguments are
                                    // the same.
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
                            catch (Exception e)
                            {
                                var msg = e;
                                // The bare throw rethrows the original exception with its stack,
                                // so the outer catch logs and shows it.
                                throw;
                            }
                        }
                        await _pageDialogService.DisplayAlertAsync("Success", "Attachments downloaded Successfully in download folder", "Ok");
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
                ExceptionService.Error(this.GetType().Name, ex);
                IsBusy = false;
                await _pageDialogService.DisplayAlertAsync("Error", ex.Message, "OK");
            }

        }

        /// <summary>
        /// Returns true at once when storage write permission is already granted. On iOS a Denied
        /// status returns false without asking again. In every other case the user is prompted, and
        /// the result of that request becomes the return value.
        /// </summary>
        public async Task<bool> CheckAndRequestWriteStoragePermission()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            if (status == PermissionStatus.Granted)
                return status == PermissionStatus.Granted;

            if (status == PermissionStatus.Denied && DeviceInfo.Platform== DevicePlatform.iOS)
            {
                return status == PermissionStatus.Granted;
            }

            if (Permissions.ShouldShowRationale<Permissions.StorageWrite>())
            {
            }

            status = await Permissions.RequestAsync<Permissions.StorageWrite>();

            return status == PermissionStatus.Granted;
        }

        #endregion
    }
}
