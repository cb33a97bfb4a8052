/*
 * Lists completed inspection visits for the signed-in customer, and from that list lets the user
 * open, delete or export a visit's findings as a PDF. LoadItemsAsync fetches completed visits and
 * keeps only those whose customer id matches the one read from the security token, then fills
 * ReportWrapper and ReportCounts. Selecting an item or running NavigateMainSectionCommand opens
 * the platform-specific main section page with the visit id. DownloadReportCommand builds a paged
 * Telerik fixed document table through SetHeaderCells and SetDataCells, saves it through the ISave
 * dependency service and can open it. Refresh messages from either main section view model rerun
 * Initialize, which reloads the list.
 */
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.ColorSpaces;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.Model.Editing.Collections;
using Telerik.Windows.Documents.Fixed.Model.Editing.Flow;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
using Telerik.Windows.Documents.Fixed.Model.Text;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using Xamarin.Forms;
using Xamarin.Essentials;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows;


namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// Shows completed visits as a list of VesVisitWrapper items, with commands for delete, PDF
    /// download, add and navigation that toggle the shared IsBusy flag.
    /// </summary>
    public class ReportListViewModel : BaseListViewModel<VesVisitWrapper>
    {
        private readonly ILocalInspectionService _LocalInspectionService;
        private readonly IPageDialogService _pageDialogService;

        /// <summary>
        /// Rebuilt from scratch on every load, so it only ever holds visits that passed the
        /// customer filter in LoadItemsAsync.
        /// </summary>
        public List<VesVisitWrapper> ReportWrapper
        {
            get { return _ReportWrapper; }
            set { SetProperty(ref _ReportWrapper, value); }
        }

        /// <summary>
        /// Last item passed to NavigateMainSectionCommand; it is only written, when that command
        /// runs.
        /// </summary>
        private VesVisitWrapper _SelectedVesVisitWrapper;
        private List<VesVisitWrapper> _ReportWrapper = new List<VesVisitWrapper>();

        private int _ReportCounts;

        /// <summary>
        /// Mirrors ReportWrapper.Count after each load so the view can bind a total without
        /// recounting.
        /// </summary>
        public int ReportCounts
        {
            get { return _ReportCounts; }
            set { SetProperty(ref _ReportCounts, value); }
        }

        public ReportListViewModel(ILocalInspectionService localInspectionService,
            IPageDialogService pageDialogService,
            ISecurityService securityService,
            INavigationService navigationService,
            IExceptionService exceptionService,
            IConnectivityService connectivityService) : base(securityService, navigationService, exceptionService, connectivityService, false, -1)
        {
            this._LocalInspectionService = localInspectionService;
            this._pageDialogService = pageDialogService;
            this.Title = "History";
            // Unsubscribing before subscribing keeps at most one handler per token and sender type
            // for this instance, so a refresh message never triggers Initialize twice.
            MessagingCenter.Unsubscribe<MainSectionViewModel, bool>(this, MessagingTokens.RefreshDetailsToken);
            MessagingCenter.Subscribe<MainSectionViewModel, bool>(this, MessagingTokens.RefreshDetailsToken, (sender, args) =>
            {
                // The returned task is discarded on purpose, so the message handler returns at
                // once and any exception stays inside Initialize's task.
                _ = Initialize();
            });
            MessagingCenter.Unsubscribe<MainSectionUWPViewModel, bool>(this, MessagingTokens.RefreshDetailsToken);
            MessagingCenter.Subscribe<MainSectionUWPViewModel, bool>(this, MessagingTokens.RefreshDetailsToken, (sender, args) =>
            {
                _ = Initialize();
            });
        }
        private DelegateCommand _AddReportCommand;
        public DelegateCommand AddReportCommand =>
            _AddReportCommand ?? (_AddReportCommand = new DelegateCommand(NavigateToAddReport, CanExecuteAddReportCommand).ObservesProperty(() => IsBusy));

        private DelegateCommand<object> _DownloadReportCommand;
        public DelegateCommand<object> DownloadReportCommand =>
            _DownloadReportCommand ?? (_DownloadReportCommand = new DelegateCommand<object>(ExecuteDownloadReportCommand));


        private DelegateCommand<object> _deleteReportCommand;
        public DelegateCommand<object> DeleteReportCommand =>
            _deleteReportCommand ?? (_deleteReportCommand = new DelegateCommand<object>(ConfirmDeleteReport).ObservesProperty(() => IsBusy));
        #region NavigateMainSectionCommand
        private DelegateCommand<object> _NavigateMainSectionCommand;
        public DelegateCommand<object> NavigateMainSectionCommand => _NavigateMainSectionCommand ?? (_NavigateMainSectionCommand = new DelegateCommand<object>(ExecuteNavigateMainSectionCommand));
        #endregion


        /// <summary>
        /// Asks for confirmation, deletes the visit locally, then reloads this list and tells the
        /// planned list to refresh. Input that is not a VesVisitWrapper only toggles IsBusy.
        /// </summary>
        private async void ConfirmDeleteReport(object selectedReport)
        {
            IsBusy = true;
            try
            {
                if (selectedReport != null && selectedReport is VesVisitWrapper)
                {
                    VesVisitWrapper vesVisitwrapper = selectedReport as VesVisitWrapper;
                    bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm",
                                                             "Saved data would be lost. Are you sure you want to delete this inspection?",
                                                             "Yes", "No");
                    if (confirm)
                    {
                        // The delete result decides the path: true reloads and reports success,
                        // false only shows the failure message and leaves the list unchanged.
                        bool Success = await _LocalInspectionService.DeleteInspectionReportById(vesVisitwrapper?.Entity.VstID);
                        if (Success)
                        {
                            await Initialize();
                            // Sent after the reload, so listeners of RefreshPlannedListToken react
                            // only once this list already reflects the deletion.
                            MessagingCenter.Send(this, MessagingTokens.RefreshPlannedListToken, true);
                            // Busy is cleared before the success dialog is awaited, so the list is
                            // usable while the alert is still open.
                            IsBusy = false;
                            await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportDeletedSuccessMessage, "OK");
                        }
                        else
                        {
                            await _pageDialogService.DisplayAlertAsync("Failed", Constants.InspectionReportDeletedFailedMessage, "OK");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so execution always reaches the final
                // IsBusy reset below.
                ExceptionService.Error(this.GetType().Name, ex, true);
            }
            IsBusy = false;
        }

        private bool CanExecuteAddReportCommand()
        {
            return !IsBusy;
        }

        private async void NavigateToAddReport()
        {
            var res = await NavigateAsync(PageLibrary.AddReportPage);
        }
  

        /// <summary>
        /// Turns a visit's findings into a multi-page PDF table. Rows are added one by one to a
        /// working table that is measured after each row and flushed to the current page when it
        /// nears the page height. The file is then saved and, if confirmed, opened.
        /// </summary>
        private async void ExecuteDownloadReportCommand(object selectedItem)
        {
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                IsBusy = true;

                try
                {
                    // Does nothing for null or non-wrapper input; IsBusy is only set once the
                    // input is known to be a visit.
                    var data = await _LocalInspectionService.DownloadReport(((VesVisitWrapper)selectedItem).Entity.VstID, true);

                    // A null or empty result skips PDF creation and only shows the no-findings
                    // alert.
                    if (data != null && data.Any())
                    {
                        var document = new RadFixedDocument();

                        string content = "";
                        var textProvider = new Telerik.Windows.Documents.Fixed.FormatProviders.Text.TextFormatProvider();
                        var textSettings = new Telerik.Windows.Documents.Fixed.FormatProviders.Text.TextFormatProviderSettings("\n", System.Environment.NewLine);
                        content = textProvider.Export(document, textSettings);
                        // The first page gets a FINDINGS heading at 20,20; the table is drawn
                        // lower, at 20,50, when it is flushed.
                        RadFixedPage page = document.Pages.AddPage();
                        FixedContentEditor editor = new FixedContentEditor(page);

                        // Findings are grouped by hierarchy text with groups sorted by that key,
                        // so each group becomes a titled section in key order.
                        var groupedData = data.GroupBy(x => x.CombinedHierarchyFormat).OrderBy(y => y.Key).ToList();

                        Block block = new Block();
                        block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "FINDINGS");
                        editor.Position.Translate(20, 20);
                        editor.DrawBlock(block);
                        var helloSize = block.Measure();

                        // Holds the rows collected for the current page, starting with the five
                        // header cells; it is replaced with a new header-only table after each
                        // page break.
                        Table tempTable = new Table();
                        TableRow Header = tempTable.Rows.AddTableRow();
                        SetHeaderCells(Header, "Ref Number", 100);
                        SetHeaderCells(Header, "Category Type", 125);
                        SetHeaderCells(Header, "Description", 310);
                        SetHeaderCells(Header, "Raise Tech Defect", 125);
                        SetHeaderCells(Header, "Due Date", 100);

                        // groupcounter and counter let the loop tell whether the row just added is
                        // the last row of the last group, which decides whether a final draw or a
                        // new page is needed.
                        int totalGroup = groupedData.Count();
                        int groupcounter = 0;
                        foreach (var group in groupedData)
                        {
                            groupcounter++;
                            TableRow dataGroupRow = tempTable.Rows.AddTableRow();
                            var groupName = group.Key;
                            // Group title row: one cell spanning all five columns with the wider
                            // group padding and 14-point bold text (see SetDataCells).
                            SetDataCells(dataGroupRow, groupName, 750, 0, 0, 5, false);

                            var orderedGroupList = group.ToList().OrderBy(x => x.RefNumber);
                            int totalcount = orderedGroupList.Count();
                            int counter = 0;

                            foreach (var item in orderedGroupList)
                            {
                                counter++;
                                TableRow dataRow = tempTable.Rows.AddTableRow();
                                // Each cell gets isLastRow for the group's last item, which turns
                                // its bottom border grey to close off the group.
                                SetDataCells(dataRow, item.RefNumber.ToString(), 100, 0, 0, 0, counter == totalcount);
                                SetDataCells(dataRow, item?.TypeDetails?.Name, 125, 0, 0, 0, counter == totalcount);
                                if (item.Details != null && item.Details.Contains("\n"))
                                {
                                    // Converts bare line feeds to the platform newline so the
                                    // description cell breaks lines the same way as other text.
                                    item.Details = item.Details.Replace("\n", System.Environment.NewLine);
                                }
                                SetDataCells(dataRow, item.Details, 300, 0, 0, 0, counter == totalcount);
                                SetDataCells(dataRow, item.IsRaiseTechnicalDefect == true ? "Yes" : "", 125, HorizontalAlignment.Center, 0, 0, counter == totalcount);
                                // Due dates print as day, abbreviated month and year, for example
                                // 05 Mar 2024; a missing date leaves the cell blank.
                                SetDataCells(dataRow, item.DueDate.HasValue == true ? item.DueDate.GetValueOrDefault().ToString("dd MMM yyyy") : "", 100, HorizontalAlignment.Center, 0, 0, counter == totalcount);

                                // Measured after every data row, so the page decision is based on
                                // the table including the row just added.
                                Telerik.Documents.Primitives.Size s = tempTable.Measure();

                                // Between 990 and 1000 the table is treated as a full page: it is
                                // drawn as is, and a new page with heading and header starts only
                                // if rows remain. A height of exactly 1000 lands here, not in the
                                // overflow branch below.
                                if (s.Height >= 990 && s.Height <= 1000)
                                {
                                    // Rows are copied into a new Table and that copy is drawn,
                                    // leaving tempTable itself undrawn.
                                    Table table = new Table();
                                    foreach (var row in tempTable.Rows)
                                        table.Rows.Add(row);

                                    editor.Position.Translate(20, 50);
                                    editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000, Double.PositiveInfinity));

                                    // Skipping the new page when this was the final row of the
                                    // final group keeps a blank trailing page out of the document.
                                    if (groupcounter < totalGroup || counter < totalcount)
                                    {
                                        page = document.Pages.AddPage();
                                        editor = new FixedContentEditor(page);
                                        editor.Position.Translate(20, 20);

                                        block = new Block();
                                        block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "FINDINGS");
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
                                else if (s.Height <= 1000 && groupcounter == totalGroup && counter == totalcount)
                                {
                                    Table table = new Table();
                                    foreach (var row in tempTable.Rows)
                                        table.Rows.Add(row);

                                    editor.Position.Translate(20, 50);
                                    editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000, Double.PositiveInfinity));
                                }
                                else if (s.Height >= 1000)
                                {
                                    TableRow lastRow = null;
                                    int tc = tempTable.Rows.Count();
                                    int count = 0;
                                    Table table = new Table();
                                    foreach (var row in tempTable.Rows)
                                    {
                                        count++;
                                        // Row counting is 1-based, so count < tc copies all rows
                                        // but the final one; for example with 12 rows, rows 1 to
                                        // 11 are drawn and row 12 becomes lastRow.
                                        if (count < tc)
                                            table.Rows.Add(row);
                                        else
                                            lastRow = row;
                                    }

                                    editor.Position.Translate(20, 50);
                                    editor.DrawTable(table, new Telerik.Documents.Primitives.Size(1000, Double.PositiveInfinity));

                                    page = document.Pages.AddPage();
                                    editor = new FixedContentEditor(page);
                                    editor.Position.Translate(20, 20);

                                    block = new Block();
                                    block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "FINDINGS");
                                    editor.DrawBlock(block);

                                    tempTable = new Table();
                                    Header = tempTable.Rows.AddTableRow();
                                    SetHeaderCells(Header, "Ref Number", 100);
                                    SetHeaderCells(Header, "Category Type", 125);
                                    SetHeaderCells(Header, "Description", 310);
                                    SetHeaderCells(Header, "Raise Tech Defect", 125);
                                    SetHeaderCells(Header, "Due Date", 100);
                                    // If more rows follow, the held-back row just seeds the next
                                    // page's table; if it was the very last finding, that page is
                                    // drawn right away because no later row will trigger a draw.
                                    if (groupcounter < totalGroup || counter < totalcount)
                                        tempTable.Rows.Add(lastRow);
                                    else
                                    {
                                        Table lastRecordTable = new Table();
                                        foreach (var row in tempTable.Rows)
                                            lastRecordTable.Rows.Add(row);

                                        lastRecordTable.Rows.Add(lastRow);

                                        editor.Position.Translate(20, 50);
                                        editor.DrawTable(lastRecordTable, new Telerik.Documents.Primitives.Size(1000, Double.PositiveInfinity));
                                    }
                                    lastRow = null;
                                }
                            }
                        }

                        // The platform ISave service supplies the target path, and File.Create
                        // overwrites any existing file there.
                        string fileFullPath = await DependencyService.Get<ISave>().GetPdfFilePath();
                        var provider = new PdfFormatProvider();
                        using (Stream output = File.Create(fileFullPath))
                        {
                            // PdfFormatProvider writes every page added above into the stream in
                            // one export.
                            provider.Export(document, output);
                            if (output != null)
                            {
                                output.Flush();
                                output.Close();
                            }
                        }

                        bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm",
                                                          string.Format(Constants.FindingsReportDownloadedConfirmMessage),
                                                          "Yes", "No");
                        // Declining leaves the saved file on disk without opening it.
                        if (confirm)
                        {
                            // Android and UWP open the file through Xamarin.Essentials Launcher,
                            // iOS uses the ISave service's viewer, and any other platform does
                            // nothing further.
                            if (Device.RuntimePlatform == "Android")
                            {
                                await Launcher.OpenAsync(new OpenFileRequest()
                                {
                                    File = new ReadOnlyFile(fileFullPath),
                                });
                            }
                            if (Device.RuntimePlatform == "iOS")
                            {
                                DependencyService.Get<ISave>().ShowMediaFile(fileFullPath);
                            }
                            if (Device.RuntimePlatform == "UWP")
                            {
                                await Launcher.OpenAsync(new OpenFileRequest()
                                {
                                    File = new ReadOnlyFile(fileFullPath),
                                });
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
                    // Errors are logged and also shown with their message; the finally block
                    // clears IsBusy on every path through the download.
                    ExceptionService.Error(this.GetType().Name, ex, true);

                    await _pageDialogService.DisplayAlertAsync("Error", ex.Message, "OK");
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Adds one header cell of the given preferred width: centered bold Calibri on a light grey
        /// background, with white borders except a 2-wide black line on the bottom edge, the fourth
        /// border argument.
        /// </summary>
        private void SetHeaderCells(TableRow Header, string TextValue, int width)
        {
            var HeaderCell = Header.Cells.AddTableCell();
            HeaderCell.PreferredWidth = width;
            //set borders
            var white1BorderT = new Border(1, new RgbColor(255, 255, 255));
            var black2BorderB = new Border(2, new RgbColor(0, 0, 0));
            var white1BorderL = new Border(1, new RgbColor(255, 255, 255));
            var white2BorderR = new Border(2, new RgbColor(255, 255, 255));
            // The border arguments are passed in left, top, right, bottom order, matching the
            // variable names.
            HeaderCell.Borders = new TableCellBorders(white1BorderL, white1BorderT, white2BorderR, black2BorderB);
            HeaderCell.Background = new RgbColor(230, 231, 232);
            HeaderCell.Padding = new Telerik.Documents.Primitives.Thickness(4, 4, 4, 4);
            Block block = HeaderCell.Blocks.AddBlock();
            block.HorizontalAlignment = HorizontalAlignment.Center;
            block.VerticalAlignment = VerticalAlignment.Center;
            block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Bold, TextValue);
            block.BackgroundColor = new RgbColor(230, 231, 232);
        }

        /// <summary>
        /// Adds one data cell. A positive columnSpan marks a group title row, which spans columns
        /// and gets bigger padding and 14-point bold text. isLastRow colours the bottom border to
        /// close a group.
        /// </summary>
        private void SetDataCells(TableRow dataRow, string TextValue, int width, HorizontalAlignment horizontalAlignment = 0, VerticalAlignment verticalAlignment = 0, int columnSpan = 0, bool isLastRow = false)
        {
            var cell = dataRow.Cells.AddTableCell();
            cell.PreferredWidth = width;
            if (columnSpan > 0)
                cell.ColumnSpan = columnSpan;

            //set borders
            var white1Border = new Border(1, new RgbColor(255, 255, 255));
            var white1BorderL = new Border(1, new RgbColor(255, 255, 255));
            var white1BorderR = new Border(1, new RgbColor(255, 255, 255));
            var white2Border = new Border(2, new RgbColor(255, 255, 255));
            // On a group's last row the 2-wide bottom border takes the header's grey, drawing a
            // divider between groups; other rows keep an invisible white bottom line.
            if (isLastRow)
                white2Border = new Border(2, new RgbColor(230, 231, 232));

            // The fourth argument is the bottom edge, the same order SetHeaderCells uses, so only
            // the bottom line changes with isLastRow.
            cell.Borders = new TableCellBorders(white1Border, white1BorderL, white1BorderR, white2Border);
            cell.Padding = new Telerik.Documents.Primitives.Thickness(4, 4, 4, 6);
            // Title rows get 12 on top and 8 below instead of 4 and 6, setting groups apart from
            // the data rows above them.
            if (columnSpan > 0)
                cell.Padding = new Telerik.Documents.Primitives.Thickness(4, 12, 4, 8);

            Block block = cell.Blocks.AddBlock();
            block.HorizontalAlignment = horizontalAlignment;
            block.VerticalAlignment = verticalAlignment;

            if (columnSpan > 0)
            {
                // For title rows the font is set on the block's text properties before insertion,
                // so the 14-point size and bold weight both apply to the inserted text.
                block.TextProperties.FontSize = 14;
                block.TextProperties.TrySetFont(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Bold);
                block.InsertText(TextValue);
            }
            else
                block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, TextValue);
        }

        /// <summary>
        /// Overridden only to call the base; the base class is expected to call LoadItemsAsync to
        /// reload items.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
        }


        /// <summary>
        /// Loads completed visits and keeps those belonging to the token's customer, replacing
        /// ReportWrapper and updating ReportCounts.
        /// </summary>
        protected override async Task<List<VesVisitWrapper>> LoadItemsAsync()
        {
            ReportWrapper = new List<VesVisitWrapper>();
            List<VesVisit> vesVisit = new List<VesVisit>();
            // Read once per load and reused for every visit in the filter below.
            var customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);

            //Get Completed
            await InvokeWebCallAsync(async () => await _LocalInspectionService.GetCompletedVesVisitReports(), (response) =>
            {
                // If the callback never runs, vesVisit stays the empty list created above and the
                // result is empty.
                vesVisit = response;
            }, null, true, true, false, true);

            foreach (VesVisit item in vesVisit)
            {

                // A visit with a customer id is kept only on an exact match, for example token
                // claim "7" keeps visits with id "7". A visit without a customer id is kept only
                // when the claim is "1". With no claim the id is "", so null-id visits are
                // dropped.
                if ((item.CustomerId == null && customerIDFromToken == "1") || (item.CustomerId != null && item.CustomerId == customerIDFromToken))
                {
                    ReportWrapper.Add(new VesVisitWrapper(item));
                }
            }

            // Cleared here directly, not only in the base load flow, so the busy state ends as
            // soon as filtering is done.
            IsBusy = false;
            ReportCounts = ReportWrapper !=null ? ReportWrapper.Count() : 0;
            return ReportWrapper;
        }
        /// <summary>
        /// Opens the main section page for the tapped visit, passing its VstID. iOS and Android
        /// have their own pages, and any other platform goes to the UWP page.
        /// </summary>
        protected override async void ItemSelected(VesVisitWrapper item)
        {
            base.ItemSelected(item);
            if (item != null)
            {
                VesVisitWrapper reportDetails = item;
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, item.Entity.VstID);
                if (Device.RuntimePlatform == "iOS")
                {
                    await NavigateAsync(PageLibrary.MainSectionPage, parameter, null, true);
                }
                else if (Device.RuntimePlatform == "Android")
                {
                    await NavigateAsync(PageLibrary.MainSectionAndroidPage, parameter, null, true);
                }
                else
                {
                    await NavigateAsync(PageLibrary.MainSectionUWPPage, parameter, null, true);
                }

            }
        }
        /// <summary>
        /// Same routing as ItemSelected but driven by a command parameter, and it also records the
        /// selection in _SelectedVesVisitWrapper.
        /// </summary>
        private async void ExecuteNavigateMainSectionCommand(object selectedContext)
        {
            if (selectedContext != null)
            {
                _SelectedVesVisitWrapper = selectedContext as VesVisitWrapper;
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, _SelectedVesVisitWrapper.Entity.VstID);
                if (Device.RuntimePlatform == "iOS")
                {
                    await NavigateAsync(PageLibrary.MainSectionPage, parameter, null, true);
                }
                else if (Device.RuntimePlatform == "Android")
                {
                    await NavigateAsync(PageLibrary.MainSectionAndroidPage, parameter, null, true);
                }
                else
                {
                    await NavigateAsync(PageLibrary.MainSectionUWPPage, parameter, null, true);
                }
            }
        }

        /// <summary>
        /// Returns the value of the token's customer id claim, matched case-insensitively on the
        /// claim type; if several match, the last one wins, and with none it returns "".
        /// </summary>
        public string GetCustomerIdFromToken(string omniToken)
        {
            string CustomerId = "";
            var handler = new JwtSecurityTokenHandler();
            // ReadToken only parses the token; it does not validate its signature or lifetime
            // before the claim is read.
            var jsonToken = handler.ReadToken(omniToken);
            var jwtSecurityToken = jsonToken as JwtSecurityToken;

            foreach (var item in jwtSecurityToken.Claims.Where(x => x.Type.ToLower() == "CustomerId".ToLower()))
            {
                CustomerId = item.Value;
            }
            return CustomerId;
        }
    }
}
