/*
 * Builds table cells for a PDF report using the Telerik fixed-document editing model, and opens
 * the main section page for a selected visit. SetDataCells and SetGroupDataCells each append one
 * cell to a given TableRow. Both set its width, span, borders, padding and text blocks in the same
 * way, and SetGroupDataCells also gives its first block a grey background. A positive column span
 * switches a cell to a bold heading style. ExecuteNavigateMainSectionCommand stores the selected
 * visit in _SelectedVesVisitWrapper and navigates to a platform-specific page unless the visit's
 * flags stop it.
 */
namespace Inspection.Management.ViewModels
{
    using Inspection.Management.Common;
    using Inspection.Management.Models.Entities.Dbo;
    using Inspection.Management.Models.Entities.Wrappers;
    using System;
    using System.Linq;
    using System.Xml.Serialization;
    using Telerik.Windows.Documents.Fixed;
    using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
    using Telerik.Windows.Documents.Fixed.Model;
    using Telerik.Windows.Documents.Fixed.Model.ColorSpaces;
    using Telerik.Windows.Documents.Fixed.Model.Editing;
    using Telerik.Windows.Documents.Fixed.Model.Editing.Flow;
    using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
    using Telerik.Windows.Documents.Fixed.Model.Fonts;
    using Telerik.Windows.Documents.Fixed.Model.Graphics;
    using Telerik.Windows.Documents.Fixed.Model.Preview;
    using Xamarin.Forms;

    /// <summary>
    /// Define UWP dashboard view model class
    /// </summary>
    public partial class DashboardUwpViewModel : Inspection.Management.ViewModels.Base.BaseViewModel
    {
        #region pdf Methods

        /// <summary>
        /// Sets the data cells.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        /// <param name="TextValue">The text value.</param>
        /// <param name="width">The width.</param>
        /// <param name="horizontalAlignment">The horizontal alignment.</param>
        /// <param name="verticalAlignment">The vertical alignment.</param>
        /// <param name="columnSpan">The column span.</param>
        /// <param name="isLastRow">if set to <c>true</c> [is last row].</param>
        private void SetDataCells(TableRow dataRow, string TextValue, int width, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment horizontalAlignment = Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment.Left, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment verticalAlignment = Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment.Top, int columnSpan = 0, bool isLastRow = false)
        {
            // Each call appends a new cell to the row, so cells appear left to right in the order
            // the caller invokes this method.
            TableCell dataCell = dataRow.Cells.AddTableCell();
            dataCell.PreferredWidth = width;
            // A span of zero or less leaves the library's default span and selects the plain body
            // style in the later branches. Any positive value selects the heading style.
            if (columnSpan > 0)
            {
                dataCell.ColumnSpan = columnSpan;
            }
            // Borders are in the order left, top, right, bottom. The three 1-unit white sides and
            // the 2-unit white bottom keep cell edges invisible on a white page.
            Border dataCellBorder = new Border(1, new RgbColor(255, 255, 255));
            Border dataCellBorder2 = new Border(1, new RgbColor(255, 255, 255));
            Border dataCellBorder3 = new Border(1, new RgbColor(255, 255, 255));
            Border dataCellBorder4 = new Border(2, new RgbColor(255, 255, 255));
            // Only the last row gets a visible 2-unit bottom rule in light grey (230, 231, 232),
            // which closes off the table.
            if (isLastRow)
            {
                dataCellBorder4 = new Border(2, new RgbColor(230, 231, 232));
            }
            dataCell.Borders = new Telerik.Windows.Documents.Fixed.Model.Editing.Tables.TableCellBorders(dataCellBorder, dataCellBorder2, dataCellBorder3, dataCellBorder4);
            // Body cells get 4 units of padding on each side and 6 at the bottom. Heading cells
            // are overridden just below to 12 at the top and 8 at the bottom.
            dataCell.Padding = new Telerik.Documents.Primitives.Thickness(4, 4, 4, 6);
            if (columnSpan > 0)
            {
                dataCell.Padding = new Telerik.Documents.Primitives.Thickness(4, 12, 4, 8);
            }
            // This first block always exists. In the multi-line path below it receives no text,
            // and the added line blocks follow it.
            Block dataBlock = dataCell.Blocks.AddBlock();
            dataBlock.HorizontalAlignment = horizontalAlignment;
            dataBlock.VerticalAlignment = verticalAlignment;
            // Heading text is 14pt bold Calibri and is inserted whole, so newlines in it are not
            // split into separate blocks.
            if (columnSpan > 0)
            {
                dataBlock.TextProperties.FontSize = 14;
                dataBlock.TextProperties.TrySetFont(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Bold);
                dataBlock.InsertText(TextValue);
            }
            else
            {
                // Null, empty or whitespace-only text skips splitting and falls through to the
                // final else. There `?? ""` turns null into an empty string.
                if (!string.IsNullOrWhiteSpace(TextValue))
                {
                    // Each newline-separated part gets its own block and so starts on its own
                    // line. For example, "A\nB" yields ["A", "B"], and the cell ends up with three
                    // blocks: the empty first one, then "A", then "B". A "\r" before a newline
                    // stays at the end of its part.
                    string[] values = TextValue.Split('\n');
                    if(values.Any())
                    {
                        foreach (string value in values)
                        {
                            // Each new block copies the caller's alignment, because blocks added
                            // here do not take settings from the first block.
                            Block dataBlock2 = dataCell.Blocks.AddBlock();
                            dataBlock2.HorizontalAlignment = horizontalAlignment;
                            dataBlock2.VerticalAlignment = verticalAlignment;
                            dataBlock2.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, value ?? "");
                        }
                    }
                    else
                    {
                        dataBlock.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, TextValue ?? "");
                    }
                }
                else
                {
                    // Whitespace-only text such as "  " reaches this line and is inserted
                    // unchanged in normal-weight Calibri.
                    dataBlock.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, TextValue ?? "");
                }
            }
        }

        /// <summary>
        /// Sets the group data cells.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        /// <param name="TextValue">The text value.</param>
        /// <param name="width">The width.</param>
        /// <param name="horizontalAlignment">The horizontal alignment.</param>
        /// <param name="verticalAlignment">The vertical alignment.</param>
        /// <param name="columnSpan">The column span.</param>
        /// <param name="isLastRow">if set to <c>true</c> [is last row].</param>
        private void SetGroupDataCells(TableRow dataRow, string TextValue, int width, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment horizontalAlignment = Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment.Left, Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment verticalAlignment = Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment.Top, int columnSpan = 0, bool isLastRow = false)
        {
            // Same cell construction as SetDataCells: width, span, borders, padding, heading style
            // and line splitting. The only difference is the background colour set below.
            TableCell dataCell = dataRow.Cells.AddTableCell();
            dataCell.PreferredWidth = width;
            if (columnSpan > 0)
            {
                dataCell.ColumnSpan = columnSpan;
            }
            Border dataCellBorder = new Border(1, new RgbColor(255, 255, 255));
            Border dataCellBorder2 = new Border(1, new RgbColor(255, 255, 255));
            Border dataCellBorder3 = new Border(1, new RgbColor(255, 255, 255));
            // With isLastRow false, all four sides stay white. With isLastRow true, only the
            // bottom rule turns grey, as in SetDataCells.
            Border dataCellBorder4 = new Border(2, new RgbColor(255, 255, 255));
            if (isLastRow)
            {
                dataCellBorder4 = new Border(2, new RgbColor(230, 231, 232));
            }
            dataCell.Borders = new Telerik.Windows.Documents.Fixed.Model.Editing.Tables.TableCellBorders(dataCellBorder, dataCellBorder2, dataCellBorder3, dataCellBorder4);
            dataCell.Padding = new Telerik.Documents.Primitives.Thickness(4, 4, 4, 6);
            if (columnSpan > 0)
            {
                dataCell.Padding = new Telerik.Documents.Primitives.Thickness(4, 12, 4, 8);
            }
            Block dataBlock = dataCell.Blocks.AddBlock();
            dataBlock.HorizontalAlignment = horizontalAlignment;
            dataBlock.VerticalAlignment = verticalAlignment;
            // Only this first block gets the grey fill, which matches the last-row rule colour.
            // Line blocks added in the multi-line branch are not given a background here.
            dataBlock.BackgroundColor = new RgbColor(230, 231, 232);
            if (columnSpan > 0)
            {
                dataBlock.TextProperties.FontSize = 14;
                dataBlock.TextProperties.TrySetFont(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Bold);
                dataBlock.InsertText(TextValue);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(TextValue))
                {
                    // "X\nY" produces two extra blocks after the grey-filled first block, which
                    // holds no text.
                    string[] values = TextValue.Split('\n');
                    if (values.Any())
                    {
                        foreach (string value in values)
                        {
                            Block dataBlock2 = dataCell.Blocks.AddBlock();
                            dataBlock2.HorizontalAlignment = horizontalAlignment;
                            dataBlock2.VerticalAlignment = verticalAlignment;
                            dataBlock2.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, value ?? "");
                        }
                    }
                    else
                    {
                        dataBlock.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, TextValue ?? "");
                    }
                }
                else
                {
                    dataBlock.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, TextValue ?? "");
                }
            }
        }
        #endregion

        #region methods 

        /// <summary>
        /// Executes the navigate main section command.
        /// </summary>
        /// <param name="selectedContext">The selected context.</param>
        private async void ExecuteNavigateMainSectionCommand(object selectedContext)
        {
            // IsBusy is set before any checks and cleared as soon as a non-null context arrives,
            // before navigation is awaited. With a null context, it stays true.
            IsBusy = true;
            if (selectedContext != null)
            {
                // The `as` cast gives null when the argument is not a VesVisitWrapper. The
                // selection is stored in the shared field before any of the checks below.
                _SelectedVesVisitWrapper = selectedContext as VesVisitWrapper;
                IsBusy = false;
                // Visits flagged as exported, or as USB transfers from UWP to iOS, are kept in the
                // selection but never opened.
                if (_SelectedVesVisitWrapper.Entity.IsExporteddata)
                    return;
                if (_SelectedVesVisitWrapper.Entity.IsUsbdatatransferuwptoios)
                {
                    return;
                }
                if (_SelectedVesVisitWrapper != null)
                {
                    VesVisitWrapper reportDetails = _SelectedVesVisitWrapper;
                    var parameter = new Prism.Navigation.NavigationParameters();
                    // The target page receives both the visit's VstID and the wrapper object
                    // itself, under separate NavigationParams keys.
                    parameter.Add(NavigationParams.VstId, _SelectedVesVisitWrapper.Entity.VstID);
                    parameter.Add(NavigationParams.VesVisitWrapper, reportDetails);
                    // Device.RuntimePlatform is compared as a string, so only the exact values
                    // "UWP" and "Android" select their dedicated pages.
                    if (Device.RuntimePlatform == "UWP")
                    {
                        await NavigateAsync(PageLibrary.MainSectionUWPPage, parameter);
                    }
                    else if (Device.RuntimePlatform == "Android")
                    {
                        await NavigateAsync(PageLibrary.MainSectionAndroidPage, parameter);
                    }
                    else
                    {
                        // Every other platform, including iOS, opens the generic MainSectionPage
                        // with the same parameters.
                        await NavigateAsync(PageLibrary.MainSectionPage, parameter);
                    }
                }
            }
        }
        #endregion
    }
}
