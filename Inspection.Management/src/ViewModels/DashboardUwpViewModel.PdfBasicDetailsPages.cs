/*
 * Builds the opening section and page furniture of the vessel-visit PDF reports with Telerik's
 * fixed-document editor. The two details-page methods draw the same label/value grid onto whatever
 * page the supplied editor targets, reading the selected visit from _SelectedVesVisitWrapper and
 * the inspector name from AppConfiguration. AddFooters walks the finished document page by page
 * and stamps each one, so it belongs after all pages exist. SetHeaderCells adds one styled header
 * cell per call to a table row, with columns in call order.
 */
using Acr.UserDialogs;
using Inspection.Management.Data;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Linq;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Xamarin.Essentials;
using Inspection.Management.Model.Config;

namespace Inspection.Management.ViewModels
{
    public partial class DashboardUwpViewModel : BaseViewModel
    {
        #region Private Methods
        /// <summary>
        /// Draws the questions-report header: a title, a rule, then a two-column grid with labels
        /// at x 20 and values at x 200. Rows are 20 units apart from y 80 to 160, plus an Activity
        /// row at 180 only for in-port visits.
        /// </summary>
        private void AddBasicDetailsQuestionPage(FixedContentEditor editor)
        {
            Block TopText = new Block();
            TopText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri Bold"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "INSPECTION QUESTIONS REPORT");
            // Each block is placed by setting the editor's Position just before DrawBlock, so
            // moving a row means changing both its label and value Translate calls.
            editor.Position.Translate(20, 20);
            editor.DrawBlock(TopText);

            // Horizontal rule under the title, 760 units long.
            editor.DrawLine(new Telerik.Documents.Primitives.Point(0, 25), new Telerik.Documents.Primitives.Point(760, 25));

            Block DetailsText = new Block();
            DetailsText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri Bold"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "REPORT DETAILS");
            editor.Position.Translate(20, 60);
            editor.DrawBlock(DetailsText);


            Block VesselNameText = new Block();
            VesselNameText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri Bold"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "Vessel Name");
            editor.Position.Translate(20, 80);
            editor.DrawBlock(VesselNameText);

            Block VesselName = new Block();
            // The ?. and ?? "" pair makes a missing visit or vessel name print as empty text
            // instead of throwing.
            VesselName.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, _SelectedVesVisitWrapper?.VesselName ?? "");
            editor.Position.Translate(200, 80);
            editor.DrawBlock(VesselName);

            Block InspectionTypeText = new Block();
            InspectionTypeText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri Bold"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "Inspection Type");
            editor.Position.Translate(20, 100);
            editor.DrawBlock(InspectionTypeText);

            Block InspectionType = new Block();
            InspectionType.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, _SelectedVesVisitWrapper?.Entity.VrpInspectionType ?? "");
            editor.Position.Translate(200, 100);
            editor.DrawBlock(InspectionType);

            Block InspectorText = new Block();
            InspectorText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "Inspector");
            editor.Position.Translate(20, 120);
            editor.DrawBlock(InspectorText);

            Block InspectedBy = new Block();
            // The inspector is the current user from AppConfiguration, not a field of the visit
            // record.
            InspectedBy.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, AppConfiguration.UserFullName ?? "");
            editor.Position.Translate(200, 120);
            editor.DrawBlock(InspectedBy);


            Block InspectionDateText = new Block();
            InspectionDateText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "Date of Visit");
            editor.Position.Translate(20, 140);
            editor.DrawBlock(InspectionDateText);

            Block InspectionDate = new Block();
            // A null date makes ?. yield null, which string concatenation treats as empty, so the
            // text still reads "From    To  " with whichever date exists. Dates print as two-digit
            // day, abbreviated month name and four-digit year in the current culture.
            InspectionDate.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "From  " + _SelectedVesVisitWrapper?.Entity.VstFromDate?.ToString("dd MMM yyyy") + "  To  " + _SelectedVesVisitWrapper?.Entity.VstTodate?.ToString("dd MMM yyyy"));
            editor.Position.Translate(200, 140);
            editor.DrawBlock(InspectionDate);


            Block PortGenText = new Block();
            PortGenText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "Port");
            editor.Position.Translate(20, 160);
            editor.DrawBlock(PortGenText);

            // data collects the Port value so that a single block at (200,160) can be drawn after
            // the branch, whichever case applies.
            string data = "";
            // Unlike the calls above, this line reads _SelectedVesVisitWrapper and Entity without
            // ?., so both must be non-null by the time this method runs.
            if (_SelectedVesVisitWrapper.Entity.InPort)
            {
                // In port, only FromPort is shown, and the extra Activity row at y 180 is added;
                // it is the only conditional row in the grid.
                data += _SelectedVesVisitWrapper.Entity.FromPort;

                Block ActivityText = new Block();
                ActivityText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "Activity");
                editor.Position.Translate(20, 180);
                editor.DrawBlock(ActivityText);

                Block PortGen = new Block();
                PortGen.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, _SelectedVesVisitWrapper?.Entity.VstActivity ?? "");
                editor.Position.Translate(200, 180);
                editor.DrawBlock(PortGen);
            }
            else
            {
                // At sea the Port row shows the route: FromPort "A" and ToPort "B" give "From  A
                // To  B". A null port concatenates as empty text.
                data += "From  " + _SelectedVesVisitWrapper.Entity.FromPort + "  To  " + _SelectedVesVisitWrapper.Entity.ToPort;

            }


            // Drawn after the branch so that data holds its final text in both cases.
            Block Port = new Block();
            Port.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, data);
            editor.Position.Translate(200, 160);
            editor.DrawBlock(Port);


        }
        /// <summary>
        /// Stamps every page with a footer rule, the print time and "Page n of N". N is the page
        /// count taken once on entry, so this must run after the last page has been added. A null
        /// document, null page list or empty page list draws nothing.
        /// </summary>
        private void AddFooters(RadFixedDocument document, FixedContentEditor editor)
        {
            if (document != null && document.Pages != null && document.Pages.Any())
            {
                int PageCount = document.Pages.Count;
                for (int i = 0; i < PageCount; i++)
                {
                    RadFixedPage Page = document.Pages[i];
                    // A FixedContentEditor draws onto one page, so a new editor is created for
                    // each page in the loop.
                    editor = new FixedContentEditor(Page);

                    // The footer rule runs at y 1020 from x 20 to x 780, and the footer text sits
                    // 5 units below it.
                    editor.DrawLine(new Telerik.Documents.Primitives.Point(20, 1020), new Telerik.Documents.Primitives.Point(780, 1020));

                    Block PrintDate = new Block();
                    // DateTime.Now is read on each pass, so each page carries the local time at
                    // the moment it was stamped, in day, month-name, year, 24-hour time form.
                    PrintDate.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri Bold"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, "Print Date  " + DateTime.Now.ToString("dd MMM yyyy HH:mm"));
                    editor.Position.Translate(20, 1025);
                    editor.DrawBlock(PrintDate);

                    Block Pageno = new Block();
                    // i is zero-based, so i + 1 is the printed number. A three-page document gets
                    // "Page 1 of 3", "Page 2 of 3" and "Page 3 of 3".
                    Pageno.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri Bold"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, string.Format("Page {0} of {1}", i + 1, PageCount));
                    // x 695 puts the page number near the right end of the footer rule, opposite
                    // the print date at x 20.
                    editor.Position.Translate(695, 1025);
                    editor.DrawBlock(Pageno);
                }
            }
        }
        /// <summary>
        /// Draws the findings-report header. Its layout, data and null handling match
        /// AddBasicDetailsQuestionPage; only the title differs, and a change made in one method is
        /// not picked up by the other.
        /// </summary>
        private void AddBasicDetailsPage(FixedContentEditor editor)
        {
            Block TopText = new Block();
            TopText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri Bold"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "INSPECTION FINDINGS REPORT");
            editor.Position.Translate(20, 20);
            editor.DrawBlock(TopText);

            editor.DrawLine(new Telerik.Documents.Primitives.Point(0, 25), new Telerik.Documents.Primitives.Point(760, 25));

            Block DetailsText = new Block();
            DetailsText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri Bold"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "REPORT DETAILS");
            editor.Position.Translate(20, 60);
            editor.DrawBlock(DetailsText);


            Block VesselNameText = new Block();
            VesselNameText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri Bold"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "Vessel Name");
            editor.Position.Translate(20, 80);
            editor.DrawBlock(VesselNameText);

            Block VesselName = new Block();
            VesselName.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, _SelectedVesVisitWrapper?.VesselName ?? "");
            editor.Position.Translate(200, 80);
            editor.DrawBlock(VesselName);

            Block InspectionTypeText = new Block();
            InspectionTypeText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri Bold"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "Inspection Type");
            editor.Position.Translate(20, 100);
            editor.DrawBlock(InspectionTypeText);

            Block InspectionType = new Block();
            InspectionType.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, _SelectedVesVisitWrapper?.Entity.VrpInspectionType ?? "");
            editor.Position.Translate(200, 100);
            editor.DrawBlock(InspectionType);

            Block InspectorText = new Block();
            InspectorText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "Inspector");
            editor.Position.Translate(20, 120);
            editor.DrawBlock(InspectorText);

            Block InspectedBy = new Block();
            InspectedBy.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, AppConfiguration.UserFullName ?? "");
            editor.Position.Translate(200, 120);
            editor.DrawBlock(InspectedBy);


            Block InspectionDateText = new Block();
            InspectionDateText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "Date of Visit");
            editor.Position.Translate(20, 140);
            editor.DrawBlock(InspectionDateText);

            Block InspectionDate = new Block();
            InspectionDate.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "From  " + _SelectedVesVisitWrapper?.Entity.VstFromDate?.ToString("dd MMM yyyy") + "  To  " + _SelectedVesVisitWrapper?.Entity.VstTodate?.ToString("dd MMM yyyy"));
            editor.Position.Translate(200, 140);
            editor.DrawBlock(InspectionDate);


            Block PortGenText = new Block();
            PortGenText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "Port");
            editor.Position.Translate(20, 160);
            editor.DrawBlock(PortGenText);

            // As in the questions page, data holds the Port row text until after the in-port
            // branch.
            string data = "";
            // Reads the visit without ?., so a null selected visit or entity fails here even
            // though the earlier rows tolerate it.
            if (_SelectedVesVisitWrapper.Entity.InPort)
            {
                data += _SelectedVesVisitWrapper.Entity.FromPort;

                Block ActivityText = new Block();
                ActivityText.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "Activity");
                editor.Position.Translate(20, 180);
                editor.DrawBlock(ActivityText);

                Block PortGen = new Block();
                PortGen.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, _SelectedVesVisitWrapper?.Entity.VstActivity ?? "");
                editor.Position.Translate(200, 180);
                editor.DrawBlock(PortGen);
            }
            else
            {
                // Route text for a visit not in port, drawn later at (200,160), with no Activity
                // row added.
                data += "From  " + _SelectedVesVisitWrapper.Entity.FromPort + "  To  " + _SelectedVesVisitWrapper.Entity.ToPort;

            }


            Block Port = new Block();
            Port.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, data);
            editor.Position.Translate(200, 160);
            editor.DrawBlock(Port);


        }
        /// <summary>
        /// Appends one header cell to the given row on each call, so the calling order sets the
        /// column order. width becomes the cell's PreferredWidth.
        /// </summary>
        private void SetHeaderCells(Telerik.Windows.Documents.Fixed.Model.Editing.Tables.TableRow Header, string TextValue, int width)
        {
            Telerik.Windows.Documents.Fixed.Model.Editing.Tables.TableCell HeaderCell1 = Header.Cells.AddTableCell();
            HeaderCell1.PreferredWidth = width;
            // TableCellBorders takes left, top, right, bottom in that order. Left, top and right
            // are white here, so only the 2-unit black bottom edge shows on a white page,
            // underlining the header row.
            Telerik.Windows.Documents.Fixed.Model.Editing.Border LineBorder = new Telerik.Windows.Documents.Fixed.Model.Editing.Border(1, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(255, 255, 255));
            Telerik.Windows.Documents.Fixed.Model.Editing.Border BottomBorder = new Telerik.Windows.Documents.Fixed.Model.Editing.Border(2, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(0, 0, 0));
            Telerik.Windows.Documents.Fixed.Model.Editing.Border RightBorder = new Telerik.Windows.Documents.Fixed.Model.Editing.Border(1, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(255, 255, 255));
            Telerik.Windows.Documents.Fixed.Model.Editing.Border TopBorder = new Telerik.Windows.Documents.Fixed.Model.Editing.Border(2, new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(255, 255, 255));
            HeaderCell1.Borders = new Telerik.Windows.Documents.Fixed.Model.Editing.Tables.TableCellBorders(LineBorder, TopBorder, RightBorder, BottomBorder);
            // Light grey fill (RGB 230, 231, 232). The same colour is set on the text block below,
            // so the text background matches the cell.
            HeaderCell1.Background = new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(230, 231, 232);
            // 4 units of padding on every side keep the text off the borders.
            HeaderCell1.Padding = new Telerik.Documents.Primitives.Thickness(4, 4, 4, 4);
            Block Header1 = HeaderCell1.Blocks.AddBlock();
            // The header text is centred both horizontally and vertically within the cell.
            Header1.HorizontalAlignment = Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment.Center;
            Header1.VerticalAlignment = Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment.Center;
            Header1.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Bold, TextValue);
            Header1.BackgroundColor = new Telerik.Windows.Documents.Fixed.Model.ColorSpaces.RgbColor(230, 231, 232);
        }
        #endregion
    }
}
