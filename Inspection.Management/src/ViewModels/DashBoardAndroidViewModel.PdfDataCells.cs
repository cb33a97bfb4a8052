/*
 * Builds single cells of Telerik fixed-document PDF tables and opens a selected visit's main
 * section page. SetDataCells and SetGroupDataCells each append one cell to the given row, with
 * white borders, a grey right edge on the last row, and Calibri text. The group variant also
 * paints every text block grey. A positive columnSpan turns the cell into a bold 14-size heading
 * with taller padding; otherwise the text is split on newline characters into one block per line.
 */
using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Data;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Linq;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.ColorSpaces;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.Model.Editing.Flow;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
using Telerik.Windows.Documents.Fixed.Model.Graphics;
using Telerik.Windows.Documents.Fixed.Model.Text;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardAndroidViewModel : BaseViewModel
    {
        /// <summary>
        /// Appends a plain data cell to dataRow, with width as its preferred width. A columnSpan of
        /// 0 or less keeps the default span and selects body text. For body text, each line goes
        /// into its own new block, so the block created first stays empty above them. For example,
        /// the text Hull\nDeck gives an empty block, then Hull, then Deck.
        /// </summary>
        private void SetDataCells(TableRow dataRow, string TextValue, int width, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, VerticalAlignment verticalAlignment = VerticalAlignment.Top, int columnSpan = 0, bool isLastRow = false)
        {
            TableCell tableCell = dataRow.Cells.AddTableCell();
            tableCell.PreferredWidth = width;
            if (columnSpan > 0)
            {
                tableCell.ColumnSpan = columnSpan;
            }
            // All borders are drawn in white. isLastRow changes only the right border, to the grey
            // (230, 231, 232) that SetGroupDataCells uses as its background.
            Border topBorder = new Border(1d, new RgbColor(255, 255, 255));
            Border bottomBorder = new Border(1, new RgbColor(255, 255, 255));
            Border leftBorder = new Border(1, new RgbColor(255, 255, 255));
            Border rightBorder = new Border(2, new RgbColor(255, 255, 255));
            if (isLastRow)
            {
                rightBorder = new Border(2, new RgbColor(230, 231, 232));
            }
            tableCell.Borders = new TableCellBorders(topBorder, bottomBorder, leftBorder, rightBorder);
            // Body cells get 4 of padding on each side except 6 at the bottom. Heading cells
            // replace this with 12 on top and 8 at the bottom.
            tableCell.Padding = new Telerik.Documents.Primitives.Thickness(4, 4, 4, 6);
            if (columnSpan > 0)
            {
                tableCell.Padding = new Telerik.Documents.Primitives.Thickness(4, 12, 4, 8);
            }
            Block block = tableCell.Blocks.AddBlock();
            block.HorizontalAlignment = horizontalAlignment;
            block.VerticalAlignment = verticalAlignment;
            // Heading text goes into a single block using the block's bold 14-size font, so any
            // embedded newlines are not split into separate blocks.
            if (columnSpan > 0)
            {
                block.TextProperties.FontSize = 14;
                block.TextProperties.TrySetFont(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Bold);
                block.InsertText(TextValue);
            }
            else
            {
                // Blank or null text still gets an empty string inserted, so the cell keeps one
                // block.
                if (!string.IsNullOrWhiteSpace(TextValue))
                {
                    string[] lng = TextValue.Split('\n');
                    if (lng.Any())
                    {

                        foreach (var item in lng)
                        {
                            Block blck = tableCell.Blocks.AddBlock();
                            blck.HorizontalAlignment = horizontalAlignment;
                            blck.VerticalAlignment = verticalAlignment;
                            blck.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, item ?? "");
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
        /// Same layout as SetDataCells, but every text block gets the grey background. The first
        /// line reuses the initial block instead of leaving it empty, so the text Hull\nDeck gives
        /// exactly two grey blocks.
        /// </summary>
        private void SetGroupDataCells(TableRow dataRow, string TextValue, int width, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, VerticalAlignment verticalAlignment = VerticalAlignment.Top, int columnSpan = 0, bool isLastRow = false)
        {
            TableCell tableCell = dataRow.Cells.AddTableCell();
            tableCell.PreferredWidth = width;
            if (columnSpan > 0)
            {
                tableCell.ColumnSpan = columnSpan;
            }
            Border topBorder = new Border(1d, new RgbColor(255, 255, 255));
            Border bottomBorder = new Border(1, new RgbColor(255, 255, 255));
            Border leftBorder = new Border(1, new RgbColor(255, 255, 255));
            Border rightBorder = new Border(2, new RgbColor(255, 255, 255));
            if (isLastRow)
            {
                rightBorder = new Border(2, new RgbColor(230, 231, 232));
            }
            tableCell.Borders = new TableCellBorders(topBorder, bottomBorder, leftBorder, rightBorder);
            tableCell.Padding = new Telerik.Documents.Primitives.Thickness(4, 4, 4, 6);
            if (columnSpan > 0)
            {
                tableCell.Padding = new Telerik.Documents.Primitives.Thickness(4, 12, 4, 8);
            }
            Block block = tableCell.Blocks.AddBlock();
            block.HorizontalAlignment = horizontalAlignment;
            block.VerticalAlignment = verticalAlignment;
            block.BackgroundColor = new RgbColor(230, 231, 232);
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
                    string[] lng = TextValue.Split('\n');
                    if (lng.Any())
                    {

                        bool isFirstLine = true;
                        foreach (var item in lng)
                        {
                            // isFirstLine makes the first line fill the block created above, so no
                            // blank grey line comes before the text. Each later line gets a new
                            // block with the same alignment and background.
                            Block blck = isFirstLine ? block : tableCell.Blocks.AddBlock();
                            isFirstLine = false;
                            blck.HorizontalAlignment = horizontalAlignment;
                            blck.VerticalAlignment = verticalAlignment;
                            blck.BackgroundColor = new RgbColor(230, 231, 232);
                            blck.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, item ?? "");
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
        /// Opens the main section page for a visit card. The context becomes the shared selection
        /// before the exported and USB checks, so a refused visit still stays selected. Android
        /// gets its own page and every other platform gets the generic one; unlike the edit
        /// command, there is no UWP branch here.
        /// </summary>
        private async void ExecuteNavigateMainSectionCommand(object selectedContext)
        {

            if (selectedContext != null)
            {
                _SelectedVesVisitWrapper = selectedContext as Models.Entities.Wrappers.VesVisitWrapper;

                if (_SelectedVesVisitWrapper.Entity.IsExporteddata)
                    return;
                if (_SelectedVesVisitWrapper.Entity.IsUsbdatatransfer)
                {
                    return;
                }


                if (_SelectedVesVisitWrapper != null)
                {
                    NavigationParameters parameter = new NavigationParameters
                            {
                                { NavigationParams.VstId , _SelectedVesVisitWrapper.Entity.VstID}
                            };

                    if (Device.RuntimePlatform == "Android")
                    {
                        await NavigateAsync(PageLibrary.MainSectionAndroidPage, parameter, useModalNavigation: null, animated: true);
                    }
                    else
                    {
                        await NavigateAsync(PageLibrary.MainSectionPage, parameter, useModalNavigation: null, animated: true);
                    }
                }
            }
        }
    }
}
