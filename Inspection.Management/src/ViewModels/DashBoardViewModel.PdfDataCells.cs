/*
 * Builds cells for PDF tables with Telerik's fixed-document editing model, and handles the command
 * that opens a vessel visit's main section. SetDataCells and SetGroupDataCells each append one
 * cell to a given row. The cell has white borders, with a grey bottom edge when it is on the last
 * row, and holds either a bold 14-point spanning heading or Calibri text with one block per line.
 * The group variant also shades the text grey. Each call appends, so callers must add a row's
 * cells in column order. The navigation handler records the selected visit and opens the main
 * section page unless the visit is marked exported or USB-transferred.
 */
using Inspection.Management.Common;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Linq;
using Telerik.Documents.Primitives;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.Model.Editing.Flow;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
using Xamarin.Essentials;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardViewModel : BaseViewModel
    {
        /// <summary>
        /// width becomes the cell's preferred width. A columnSpan of 0 or less gives an ordinary
        /// single cell; any positive span also switches the cell to heading styling and padding
        /// further down.
        /// </summary>
        void SetDataCells(TableRow dataRow, string TextValue, int width, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, VerticalAlignment verticalAlignment = VerticalAlignment.Top, int columnSpan = 0, bool isLastRow = false)
        {

            TableCell tableCell = dataRow.Cells.AddTableCell();
            tableCell.PreferredWidth = width;

            if (columnSpan > 0)
            {
                tableCell.ColumnSpan = columnSpan;
            }

            Border border1 = new Border(1, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(255, 255, 255));
            Border border2 = new Border(1, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(255, 255, 255));
            Border border3 = new Border(1, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(255, 255, 255));
            // The four borders go to TableCellBorders as left, top, right and bottom. All are
            // white, so no grid lines show on a white page, and the bottom one is 2 wide.
            Border border4 = new Border(2, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(255, 255, 255));

            // Only the last row's bottom edge turns grey, drawing one closing line under the
            // table.
            if (isLastRow)
            {
                border4 = new Border(2, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(230, 231, 232));
            }

            tableCell.Borders = new TableCellBorders(border1, border2, border3, border4);
            // Thickness is left, top, right, bottom. Ordinary cells get 4/4/4/6, and heading cells
            // below get 4/12/4/8 for more vertical room.
            tableCell.Padding = new Thickness(4, 4, 4, 6);

            if (columnSpan > 0)
            {
                tableCell.Padding = new Thickness(4, 12, 4, 8);
            }

            // This first block is always created. In the multi-line path the text goes into new
            // blocks added after it, so this one stays empty above them.
            var block = tableCell.Blocks.AddBlock();
            block.HorizontalAlignment = horizontalAlignment;
            block.VerticalAlignment = verticalAlignment;

            if (columnSpan > 0)
            {
                // The size and bold Calibri font are set on TextProperties before
                // InsertText(string), so the heading text picks them up.
                block.TextProperties.FontSize = 14;
                block.TextProperties.TrySetFont(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Bold);
                block.InsertText(TextValue);
            }
            else
            {
                // Non-blank text is split on '\n', and each piece gets its own block with the same
                // alignment. For example, "Tel 1\nTel 2" gives two stacked lines, "Tel 1" and "Tel
                // 2", in regular Calibri.
                if (!string.IsNullOrWhiteSpace(TextValue))
                {
                    var strCaller = TextValue.Split('\n');
                    if (strCaller.Any())
                    {
                        foreach (var telNum in strCaller)
                        {
                            Block eachCallerTelNum = tableCell.Blocks.AddBlock();
                            eachCallerTelNum.HorizontalAlignment = horizontalAlignment;
                            eachCallerTelNum.VerticalAlignment = verticalAlignment;
                            eachCallerTelNum.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, telNum ?? "");
                        }
                    }
                    else
                    {
                        block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, TextValue ?? "");
                    }
                }
                else
                {
                    // Null or whitespace-only text goes into the first block. Null becomes "", and
                    // whitespace is inserted as it stands.
                    block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, TextValue ?? "");
                }
            }
        }

        /// <summary>
        /// Same borders, padding, span handling and line splitting as SetDataCells, adding only the
        /// grey block shading. Keep the two methods in step when changing either layout.
        /// </summary>
        void SetGroupDataCells(TableRow dataRow, string TextValue, int width, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, VerticalAlignment verticalAlignment = VerticalAlignment.Top, int columnSpan = 0, bool isLastRow = false)
        {

            TableCell tableCell = dataRow.Cells.AddTableCell();
            tableCell.PreferredWidth = width;

            if (columnSpan > 0)
            {
                tableCell.ColumnSpan = columnSpan;
            }

            Border border1 = new Border(1, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(255, 255, 255));
            Border border2 = new Border(1, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(255, 255, 255));
            Border border3 = new Border(1, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(255, 255, 255));
            Border border4 = new Border(2, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(255, 255, 255));

            if (isLastRow)
            {
                border4 = new Border(2, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(230, 231, 232));
            }

            tableCell.Borders = new TableCellBorders(border1, border2, border3, border4);
            tableCell.Padding = new Thickness(4, 4, 4, 6);
            if (columnSpan > 0)
            {
                tableCell.Padding = new Thickness(4, 12, 4, 8);
            }

            var block = tableCell.Blocks.AddBlock();
            block.HorizontalAlignment = horizontalAlignment;
            block.VerticalAlignment = verticalAlignment;
            // The shading is the same grey as the last-row bottom border, so group rows and the
            // closing line match. It is set on the first block and on each text line added below it.
            block.BackgroundColor = new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(230, 231, 232);

            if (columnSpan > 0)
            {
                block.TextProperties.FontSize = 14;
                block.TextProperties.TrySetFont(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Bold);
                block.InsertText(TextValue);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(TextValue))
                {
                    var strCaller = TextValue.Split('\n');
                    if (strCaller.Any())
                    {
                        foreach (var telNum in strCaller)
                        {
                            Block eachCallerTelNum = tableCell.Blocks.AddBlock();
                            // Copies the shading to each line block, so every line is grey and not
                            // just the first, empty block.
                            eachCallerTelNum.BackgroundColor = block.BackgroundColor;
                            eachCallerTelNum.HorizontalAlignment = horizontalAlignment;
                            eachCallerTelNum.VerticalAlignment = verticalAlignment;
                            eachCallerTelNum.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, telNum ?? "");
                        }
                    }
                    else
                    {
                        block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, TextValue ?? "");
                    }
                }
                else
                {
                    block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, TextValue ?? "");
                }
            }
        }


        /// <summary>
        /// async void command handler: the caller cannot await it, and selectedContext is taken to
        /// be a VesVisitWrapper.
        /// </summary>
        async void ExecuteNavigateMainSectionCommand(object selectedContext)
        {
            if (selectedContext != null)
            {

                // The field is set before the checks, so it keeps this selection even when
                // navigation is skipped below.
                _SelectedVesVisitWrapper = selectedContext as VesVisitWrapper;

                // Visits flagged as exported or USB-transferred do not open the main section.
                if (_SelectedVesVisitWrapper.Entity.IsExporteddata)
                    return;
                if (_SelectedVesVisitWrapper.Entity.IsUsbdatatransfer)
                    return;

                if (_SelectedVesVisitWrapper != null)
                {
                    var parameter = new NavigationParameters();
                    // The visit's VstID is the only parameter, passed under the
                    // NavigationParams.VstId key for the main section page to read.
                    parameter.Add(NavigationParams.VstId, _SelectedVesVisitWrapper.Entity.VstID);

                    await NavigateAsync(PageLibrary.MainSectionPage, parameter, null, true);
                }
            }
        }
    }
}
