/*
 * Draws the fixed-layout PDF parts of the inspection reports with Telerik's RadPdfProcessing
 * model. There is a footer on every page, a "report details" block for the findings report or the
 * questions report, and a helper that styles table header cells. The two details methods draw into
 * an editor the caller supplies. Each places a label at x 20 and its value at x 200, one row every
 * 20 units, using the selected vessel visit in _SelectedVesVisitWrapper and the user name from
 * AppConfiguration. AddFooters numbers pages against the page count at the time it runs.
 * SetHeaderCells appends one cell per call, so header columns follow call order.
 */
using Inspection.Management.Model.Config;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.ViewModels.Base;
using System;
using System.Linq;
using Telerik.Documents.Core.Fonts;
using Telerik.Documents.Primitives;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.ColorSpaces;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.Model.Editing.Flow;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
using Point = Telerik.Documents.Primitives.Point;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardViewModel : BaseViewModel
    {
        #region Methods 

        
        /// <summary>
        /// Stamps each page of the document with a rule, a print timestamp on the left and "Page x
        /// of y" on the right. Because the count comes from document.Pages when this runs, pages
        /// added afterwards get no footer and are left out of y.
        /// </summary>
        private void AddFooters(RadFixedDocument document, FixedContentEditor editor)
        {
            // A null document, a null page collection or a document with no pages draws nothing.
            if (document?.Pages != null && document.Pages.Any())
            {
                foreach (var page in document.Pages)
                {
                    // The incoming editor is replaced by a new one bound to the current page, so
                    // each footer is drawn on its own page and not on whatever the caller's editor
                    // targeted.
                    editor = new FixedContentEditor(page);

                    // Rule across the page at y 1020, just above the footer text placed at y 1025.
                    editor.DrawLine(new Point(20, 1020), new Point(780, 1020));

                    //To draw the date text only on the left of the Footer section
                    Block dateBlock = new Block();
                    // The timestamp is read from the local clock for each page and formatted as
                    // day, short month name, year and 24-hour time.
                    dateBlock.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal,
                        FontWeights.Normal, "Print Date  " + DateTime.Now.ToString("dd MMM yyyy HH:mm"));
                    editor.Position.Translate(20, 1025);
                    editor.DrawBlock(dateBlock);

                    //To draw the text Page x of y on the right of the Footer section
                    Block pageBlock = new Block();
                    // The page number is the page's zero-based position plus one, so the third
                    // page of a five-page document reads "Page 3 of 5".
                    pageBlock.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal,
                        FontWeights.Heavy, string.Format("Page {0} of {1}", document.Pages.IndexOf(page) + 1, document.Pages.Count));
                    // x 695 keeps the page number near the right end of the 20 to 780 footer rule.
                    editor.Position.Translate(695, 1025);
                    editor.DrawBlock(pageBlock);
                }
            }
        }



        /// <summary>
        /// Writes the header of the findings report: the title, a rule, then labelled rows for
        /// vessel, inspection type, inspector, visit dates, port and, only for an in-port visit,
        /// activity. It draws through the caller's editor and creates no page itself.
        /// </summary>
        private void AddBasicDetailsPage(FixedContentEditor editor)
        {
            Block HeaderBlock = new Block();
            HeaderBlock.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal,
               FontWeights.Heavy,"INSPECTION FINDINGS REPORT");
            editor.Position.Translate(20, 20);
            editor.DrawBlock(HeaderBlock);

            // Rule under the title from x 0 to 760 at y 25.
            editor.DrawLine(new Point(0, 25), new Point(760, 25));

            Block HeaderBlockWebsite = new Block();
            HeaderBlockWebsite.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal,
               FontWeights.Heavy, "REPORT DETAILS");
            editor.Position.Translate(20, 60);
            editor.DrawBlock(HeaderBlockWebsite);

            Block vesselName = new Block();
            vesselName.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal,
                FontWeights.Heavy, "Vessel Name");
            editor.Position.Translate(20, 80);
            editor.DrawBlock(vesselName);

            Block vesselNameValue = new Block();
            // A null wrapper gives an empty vessel name instead of an exception.
            vesselNameValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Normal, _SelectedVesVisitWrapper?.VesselName ?? "");
            editor.Position.Translate(200, 80);
            editor.DrawBlock(vesselNameValue);

            Block inspectionType = new Block();
            inspectionType.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal,
                FontWeights.Heavy, "Inspection Type");
            editor.Position.Translate(20, 100);
            editor.DrawBlock(inspectionType);

            Block inspectionTypeValue = new Block();
            inspectionTypeValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Normal, _SelectedVesVisitWrapper?.Entity.VrpInspectionType ?? "");
            editor.Position.Translate(200, 100);
            editor.DrawBlock(inspectionTypeValue);

            Block inspectorName = new Block();
            inspectorName.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Heavy, "Inspector");
            editor.Position.Translate(20, 120);
            editor.DrawBlock(inspectorName);

            Block inspectorNameValue = new Block();
            // The inspector is the current application user, not a value taken from the visit
            // record.
            inspectorNameValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Normal, AppConfiguration.UserFullName ?? "");
            editor.Position.Translate(200, 120);
            editor.DrawBlock(inspectorNameValue);

            Block inspectionDate = new Block();
            inspectionDate.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Heavy, "Date of Visit");
            editor.Position.Translate(20, 140);
            editor.DrawBlock(inspectionDate);

            Block inspectionDateValue = new Block();
            // Both dates are null-conditional and concatenated, so a missing date leaves a gap.
            // With no from-date the text reads "From    To  " followed by the to-date.
            inspectionDateValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Heavy, "From  " + _SelectedVesVisitWrapper?.Entity.VstFromDate?.ToString("dd MMM yyyy") + "  To  " + _SelectedVesVisitWrapper?.Entity.VstTodate?.ToString("dd MMM yyyy"));
            editor.Position.Translate(200, 140);
            editor.DrawBlock(inspectionDateValue);


            Block PortBlock = new Block();
            PortBlock.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Heavy, "Port");
            editor.Position.Translate(20, 160);
            editor.DrawBlock(PortBlock);
            // The port text is built before it is drawn because its form depends on whether the
            // visit was in port.
            var vesselInport = "";
            // Unlike the earlier rows, this reads _SelectedVesVisitWrapper and Entity without null
            // checks, so both must be set before this method is called.
            if (_SelectedVesVisitWrapper.Entity.InPort)
            {
                // In port, only FromPort is shown, and an extra Activity row is drawn at y 180
                // below the port row.
                vesselInport += _SelectedVesVisitWrapper.Entity.FromPort;
                Block ActivityLableBlock = new Block();
                ActivityLableBlock.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                    FontWeights.Heavy, "Activity");
                editor.Position.Translate(20, 180);
                editor.DrawBlock(ActivityLableBlock);

                Block ActivityValueBlock = new Block();
                ActivityValueBlock.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                    FontWeights.Heavy, _SelectedVesVisitWrapper?.Entity.VstActivity ?? "");
                editor.Position.Translate(200, 180);
                editor.DrawBlock(ActivityValueBlock);
            }
            else
            {
                // At sea, the text becomes "From  <FromPort>  To  <ToPort>" and no Activity row is
                // drawn, so the last row of the header is at y 160.
                vesselInport += "From  " + _SelectedVesVisitWrapper.Entity.FromPort + "  To  " + _SelectedVesVisitWrapper.Entity.ToPort;
            }          

            // The port value is drawn after the branch at x 200, y 160, beside the "Port" label
            // drawn earlier.
            Block PortValueBlock = new Block();
            PortValueBlock.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                    FontWeights.Heavy, vesselInport);
            editor.Position.Translate(200, 160);
            editor.DrawBlock(PortValueBlock);
        }

        /// <summary>
        /// Draws the same details header as AddBasicDetailsPage with the same rows, positions and
        /// in-port branch. Only the title reads "INSPECTION QUESTIONS REPORT", so layout changes
        /// must be made in both methods to keep the two reports aligned.
        /// </summary>
        private void AddBasicDetailsQuestionPage(FixedContentEditor editor)
        {
            Block HeaderBlock = new Block();
            HeaderBlock.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal,
               FontWeights.Heavy, "INSPECTION QUESTIONS REPORT");
            editor.Position.Translate(20, 20);
            editor.DrawBlock(HeaderBlock);

            editor.DrawLine(new Point(0, 25), new Point(760, 25));

            Block HeaderBlockWebsite = new Block();
            HeaderBlockWebsite.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal,
               FontWeights.Heavy, "REPORT DETAILS");
            editor.Position.Translate(20, 60);
            editor.DrawBlock(HeaderBlockWebsite);

            Block vesselName = new Block();
            vesselName.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal,
                FontWeights.Heavy, "Vessel Name");
            editor.Position.Translate(20, 80);
            editor.DrawBlock(vesselName);

            Block vesselNameValue = new Block();
            vesselNameValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Normal, _SelectedVesVisitWrapper?.VesselName ?? "");
            editor.Position.Translate(200, 80);
            editor.DrawBlock(vesselNameValue);

            Block inspectionType = new Block();
            inspectionType.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal,
                FontWeights.Heavy, "Inspection Type");
            editor.Position.Translate(20, 100);
            editor.DrawBlock(inspectionType);

            Block inspectionTypeValue = new Block();
            inspectionTypeValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Normal, _SelectedVesVisitWrapper?.Entity.VrpInspectionType ?? "");
            editor.Position.Translate(200, 100);
            editor.DrawBlock(inspectionTypeValue);

            Block inspectorName = new Block();
            inspectorName.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Heavy, "Inspector");
            editor.Position.Translate(20, 120);
            editor.DrawBlock(inspectorName);

            Block inspectorNameValue = new Block();
            inspectorNameValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Normal, AppConfiguration.UserFullName ?? "");
            editor.Position.Translate(200, 120);
            editor.DrawBlock(inspectorNameValue);

            Block inspectionDate = new Block();
            inspectionDate.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Heavy, "Date of Visit");
            editor.Position.Translate(20, 140);
            editor.DrawBlock(inspectionDate);

            Block inspectionDateValue = new Block();
            inspectionDateValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Heavy, "From  " + _SelectedVesVisitWrapper?.Entity.VstFromDate?.ToString("dd MMM yyyy") + "  To  " + _SelectedVesVisitWrapper?.Entity.VstTodate?.ToString("dd MMM yyyy"));
            editor.Position.Translate(200, 140);
            editor.DrawBlock(inspectionDateValue);


            Block PortBlock = new Block();
            PortBlock.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                FontWeights.Heavy, "Port");
            editor.Position.Translate(20, 160);
            editor.DrawBlock(PortBlock);
            var vesselInport = "";
            // As in the findings page, the wrapper and Entity must be non-null here. An in-port
            // visit adds the Activity row, and one at sea shows the from and to ports.
            if (_SelectedVesVisitWrapper.Entity.InPort)
            {
                vesselInport += _SelectedVesVisitWrapper.Entity.FromPort;

                Block ActivityLableBlock = new Block();
                ActivityLableBlock.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                    FontWeights.Heavy, "Activity");
                editor.Position.Translate(20, 180);
                editor.DrawBlock(ActivityLableBlock);

                Block ActivityValueBlock = new Block();
                ActivityValueBlock.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                    FontWeights.Heavy, _SelectedVesVisitWrapper?.Entity.VstActivity ?? "");
                editor.Position.Translate(200, 180);
                editor.DrawBlock(ActivityValueBlock);
            }
            else
            {
                vesselInport += "From  " + _SelectedVesVisitWrapper.Entity.FromPort + "  To  " + _SelectedVesVisitWrapper.Entity.ToPort;
            }

            Block PortValueBlock = new Block();
            PortValueBlock.InsertText(new FontFamily("Calibri"), FontStyles.Normal,
                    FontWeights.Heavy, vesselInport);
            editor.Position.Translate(200, 160);
            editor.DrawBlock(PortValueBlock);
        }

        /// <summary>
        /// Appends one header cell with the given text and preferred width to the row. Cells appear
        /// in the order of the calls, so callers build a header left to right by calling this once
        /// per column.
        /// </summary>
        private void SetHeaderCells(TableRow Header, string TextValue, int width)
        {
            var firstSummaryHeaderCell = Header.Cells.AddTableCell();
            firstSummaryHeaderCell.PreferredWidth = width;
            // Of the four borders passed below, only the second is black and 2 wide. The rest are
            // white, so they do not show against a white page.
            var Border = new Border(1, new RgbColor(255, 255, 255));
            var BorderMy = new Border(2, new RgbColor(0, 0, 0));

            var borderHeader = new Border(1, new RgbColor(255, 255, 255));
            var borderHeader2 = new Border(2, new RgbColor(255, 255, 255));
            firstSummaryHeaderCell.Borders = new TableCellBorders(Border, BorderMy, borderHeader, borderHeader2);
            // The same light grey is set on the cell and on its text block, so the shading stays
            // even under the text.
            firstSummaryHeaderCell.Background = new RgbColor(230, 231, 232);
            // Padding of 4 on every side keeps the centred text off the cell edges.
            firstSummaryHeaderCell.Padding = new Thickness(4, 4, 4, 4);
            var firstSummaryHeaderCellBlock = firstSummaryHeaderCell.Blocks.AddBlock();
            firstSummaryHeaderCellBlock.HorizontalAlignment = HorizontalAlignment.Center;
            firstSummaryHeaderCellBlock.VerticalAlignment = VerticalAlignment.Center;
            // Header text is bold Calibri, centred both ways inside the cell.
            firstSummaryHeaderCellBlock.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Bold, TextValue);
            firstSummaryHeaderCellBlock.BackgroundColor = new RgbColor(230, 231, 232);
        }
        #endregion
    }
}
