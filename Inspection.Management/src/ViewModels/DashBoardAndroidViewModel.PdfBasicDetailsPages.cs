/*
 * Draws the fixed-layout parts of the inspection PDF reports with Telerik's fixed document editing
 * API. It covers a details section on the first page, a footer on every page, and a styled header
 * cell for tables. The two details methods draw the same labelled rows (vessel, inspection type,
 * inspector, visit dates, port and, for in-port visits, activity) and differ only in the report
 * title. They read the shared _SelectedVesVisitWrapper field and AppConfiguration.UserFullName.
 * AddFooters reads the page count when it is called, so it belongs after every page has been
 * added.
 */
using IdentityModel.OidcClient;
using Inspection.Management.Model;
using Inspection.Management.Model.Config;
using Inspection.Management.Models;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Unity;
using System;
using System.Linq;
using Telerik.Documents.Core.Fonts;
using Telerik.XamarinForms.DataGrid;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.Model.ColorSpaces;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using Telerik.Windows.Documents.Fixed.Model;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardAndroidViewModel : BaseViewModel
    {
        /// <summary>
        /// Stamps a rule, a print date and a "Page X of Y" label on each page. A null document,
        /// null page collection or zero pages draws nothing. The editor passed in is replaced on
        /// every iteration with a new FixedContentEditor bound to the current page, so the caller's
        /// editor is never drawn on.
        /// </summary>
        private void AddFooters(RadFixedDocument document, FixedContentEditor editor)
        {
            if (document != null && document.Pages != null && document.Pages.Any())
            {
                // The total is captured once, before the loop, and used as Y in every label; with
                // 3 pages the labels read "Page 1 of 3", "Page 2 of 3", "Page 3 of 3".
                int Pages_no = document.Pages.Count;
                for (int i = 0; i < Pages_no; i++)
                {
                    RadFixedPage page = document.Pages[ i ];
                    editor = new FixedContentEditor(page);
                    // Horizontal rule from x 20 to 780 at y 1020, so the footer text drawn at y
                    // 1025 sits just below it.
                    editor.DrawLine(new Telerik.Documents.Primitives.Point(20, 1020), new Telerik.Documents.Primitives.Point(780, 1020));
                    Block FooterBlock1 = new Block();

                    // DateTime.Now is read again on each page, so a long document can show a later
                    // minute on its last pages than on its first.
                    FooterBlock1.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal, FontWeights.Normal,"Print Date  " + DateTime.Now.ToString("dd MMM yyyy HH:mm"));
                    editor.Position.Translate(20, 1025);
                    editor.DrawBlock(FooterBlock1);

                    Block FooterBlock = new Block();
                    // i is zero-based, so i+1 gives the human page number; this block is placed at
                    // x 695, on the right of the same footer line as the print date.
                    FooterBlock.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal, FontWeights.Heavy, string.Format("Page {0} of {1}",i+1,Pages_no));
                    editor.Position.Translate(695, 1025);
                    editor.DrawBlock(FooterBlock);
                }
            }
        }

        /// <summary>
        /// Draws the findings-report title and the visit details on whatever page the given editor
        /// targets. Most values fall back to empty text when missing. The port section, however,
        /// reads _SelectedVesVisitWrapper.Entity without null checks, so a selected visit with an
        /// entity must exist before calling.
        /// </summary>
        private void AddBasicDetailsPage(FixedContentEditor editor)
        {
            Block Header = new Block();
            Header.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal, FontWeights.Heavy, "INSPECTION FINDINGS REPORT");
            editor.Position.Translate(20, 20);
            editor.DrawBlock(Header);

            // Separator under the title at y 25, from x 0 to 760.
            editor.DrawLine(new Telerik.Documents.Primitives.Point(0, 25), new Telerik.Documents.Primitives.Point(760, 25));

            Block heading = new Block();
            heading.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal, FontWeights.Heavy, "REPORT DETAILS");
            editor.Position.Translate(20, 60);
            editor.DrawBlock(heading);

            // Each detail row is a label at x 20 and its value at x 200, with rows 20 units apart
            // starting at y 80, so labels and values line up in two columns.
            Block VesselName = new Block();
            VesselName.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal, FontWeights.Heavy, "Vessel Name");
            editor.Position.Translate(20, 80);
            editor.DrawBlock(VesselName);

            Block VesselNameValue = new Block();
            // A missing wrapper or vessel name yields an empty value block rather than an
            // exception.
            VesselNameValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Normal, _SelectedVesVisitWrapper?.VesselName ?? "");
            editor.Position.Translate(200, 80);
            editor.DrawBlock(VesselNameValue);

            Block Type = new Block();
            Type.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal, FontWeights.Heavy, "Inspection Type");
            editor.Position.Translate(20, 100);
            editor.DrawBlock(Type);

            Block TypeValue = new Block();
            TypeValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Normal, _SelectedVesVisitWrapper?.Entity?.VrpInspectionType ?? "");
            editor.Position.Translate(200, 100);
            editor.DrawBlock(TypeValue);

            Block Name = new Block();
            Name.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "Inspector");
            editor.Position.Translate(20, 120);
            editor.DrawBlock(Name);

            Block NameValue = new Block();
            NameValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Normal, AppConfiguration.UserFullName ?? "");
            editor.Position.Translate(200, 120);
            editor.DrawBlock(NameValue);

            Block Date = new Block();
            Date.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "Date of Visit");
            editor.Position.Translate(20, 140);
            editor.DrawBlock(Date);

            Block DateValue = new Block();
            // If either date is null, the null-conditional gives null, which string concatenation
            // treats as empty, so with no dates the text is just "From    To  ".
            DateValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "From  " + _SelectedVesVisitWrapper?.Entity?.VstFromDate?.ToString("dd MMM yyyy") + @"  To  " + _SelectedVesVisitWrapper?.Entity?.VstTodate?.ToString("dd MMM yyyy"));
            editor.Position.Translate(200, 140);
            editor.DrawBlock(DateValue);

            Block port = new Block();
            port.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "Port");
            editor.Position.Translate(20, 160);
            editor.DrawBlock(port);

            // Built inside the branch below but drawn only after it, so the value text depends on
            // whether the vessel was in port.
            string port_data = "";

            // In port: the value is only FromPort, and an extra Activity row is drawn at y 180.
            // Not in port: the value reads "From  <FromPort>  To  <ToPort>" and no Activity row is
            // drawn.
            if (_SelectedVesVisitWrapper.Entity.InPort)
            {
                port_data = port_data + _SelectedVesVisitWrapper.Entity.FromPort;
                Block Activity = new Block();
                Activity.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "Activity");
                editor.Position.Translate(20, 180);
                editor.DrawBlock(Activity);

                Block ActivityValue = new Block();
                ActivityValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, _SelectedVesVisitWrapper?.Entity?.VstActivity ?? "");
                editor.Position.Translate(200, 180);
                editor.DrawBlock(ActivityValue);
            }
            else
            {
                port_data = port_data + "From  " + _SelectedVesVisitWrapper.Entity.FromPort + "  To  " + _SelectedVesVisitWrapper.Entity.ToPort;
            }

            // Although drawn last, this is placed at y 160 so it lands on the Port row beside its
            // label, not below the Activity row.
            Block portValue = new Block();
            portValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, port_data);
            editor.Position.Translate(200, 160);
            editor.DrawBlock(portValue);


        }

        /// <summary>
        /// Same layout and data as AddBasicDetailsPage, with the title "INSPECTION QUESTIONS
        /// REPORT" instead; the same non-null requirement on _SelectedVesVisitWrapper.Entity
        /// applies. A layout change made in one method is not picked up by the other, so both must
        /// be edited to keep the two reports matching.
        /// </summary>
        private void AddBasicDetailsQuestionPage(FixedContentEditor editor)
        {
            Block Header = new Block();
            Header.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal, FontWeights.Heavy, "INSPECTION QUESTIONS REPORT");
            editor.Position.Translate(20, 20);
            editor.DrawBlock(Header);

            editor.DrawLine(new Telerik.Documents.Primitives.Point(0, 25), new Telerik.Documents.Primitives.Point(760, 25));

            Block heading = new Block();
            heading.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal, FontWeights.Heavy, "REPORT DETAILS");
            editor.Position.Translate(20, 60);
            editor.DrawBlock(heading);

            Block VesselName = new Block();
            VesselName.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal, FontWeights.Heavy, "Vessel Name");
            editor.Position.Translate(20, 80);
            editor.DrawBlock(VesselName);

            Block VesselNameValue = new Block();
            VesselNameValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Normal, _SelectedVesVisitWrapper?.VesselName ?? "");
            editor.Position.Translate(200, 80);
            editor.DrawBlock(VesselNameValue);

            Block Type = new Block();
            Type.InsertText(new FontFamily("Calibri Bold"), FontStyles.Normal, FontWeights.Heavy, "Inspection Type");
            editor.Position.Translate(20, 100);
            editor.DrawBlock(Type);

            Block TypeValue = new Block();
            TypeValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Normal, _SelectedVesVisitWrapper?.Entity?.VrpInspectionType ?? "");
            editor.Position.Translate(200, 100);
            editor.DrawBlock(TypeValue);

            Block Name = new Block();
            Name.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "Inspector");
            editor.Position.Translate(20, 120);
            editor.DrawBlock(Name);

            Block NameValue = new Block();
            NameValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Normal, AppConfiguration.UserFullName ?? "");
            editor.Position.Translate(200, 120);
            editor.DrawBlock(NameValue);

            Block Date = new Block();
            Date.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "Date of Visit");
            editor.Position.Translate(20, 140);
            editor.DrawBlock(Date);

            Block DateValue = new Block();
            DateValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "From  " + _SelectedVesVisitWrapper?.Entity?.VstFromDate?.ToString("dd MMM yyyy") + @"  To  " + _SelectedVesVisitWrapper?.Entity?.VstTodate?.ToString("dd MMM yyyy"));
            editor.Position.Translate(200, 140);
            editor.DrawBlock(DateValue);

            Block port = new Block();
            port.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "Port");
            editor.Position.Translate(20, 160);
            editor.DrawBlock(port);

            string port_data = "";

            // Same in-port split as the findings page: a single port plus an Activity row, or a
            // From/To port pair with no Activity row.
            if (_SelectedVesVisitWrapper.Entity.InPort)
            {
                port_data = port_data + _SelectedVesVisitWrapper.Entity.FromPort;
                Block Activity = new Block();
                Activity.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, "Activity");
                editor.Position.Translate(20, 180);
                editor.DrawBlock(Activity);

                Block ActivityValue = new Block();
                ActivityValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, _SelectedVesVisitWrapper?.Entity?.VstActivity??"");
                editor.Position.Translate(200, 180);
                editor.DrawBlock(ActivityValue);
            }
            else
            {
                port_data = port_data + "From  " + _SelectedVesVisitWrapper.Entity.FromPort + "  To  " + _SelectedVesVisitWrapper.Entity.ToPort;
            }

            // Placed back on the Port row at y 160 after the branch has fixed its text.
            Block portValue = new Block();
            portValue.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Heavy, port_data);
            editor.Position.Translate(200, 160);
            editor.DrawBlock(portValue);


        }

        /// <summary>
        /// Appends one header cell to the given row, so the order of calls sets the column order.
        /// The width is only a preferred width handed to the table layout. The cell gets grey fill,
        /// bold centred Calibri text and 4 units of padding on every side.
        /// </summary>
        private void SetHeaderCells(TableRow Header, string TextValue, int width)
        {
            var headerCell1 = Header.Cells.AddTableCell();
            headerCell1.PreferredWidth = width;
            // Only the second border is drawn black and 2 wide. The other three are white, so
            // against the grey fill just that one edge shows as a dark line.
            headerCell1.Borders = new TableCellBorders(new Border(1, new RgbColor(255, 255, 255)),
                new Border(2, new RgbColor(0, 0, 0)), new Border(1, new RgbColor(255, 255,
                      255)), new Border(2, new RgbColor(255, 255, 255)));
            headerCell1.Background = new RgbColor(230, 231, 232);
            headerCell1.Padding = new Telerik.Documents.Primitives.Thickness(4, 4, 4, 4);
            Block blockP1 = headerCell1.Blocks.AddBlock();
            blockP1.HorizontalAlignment = Telerik.Windows.Documents.Fixed.Model.Editing.Flow.HorizontalAlignment.Center;
            blockP1.VerticalAlignment = Telerik.Windows.Documents.Fixed.Model.Editing.Flow.VerticalAlignment.Center;
            blockP1.InsertText(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Bold, TextValue);
            // The block gets the same grey as the cell, so the text background does not show as a
            // differently coloured patch inside the cell.
            blockP1.BackgroundColor = new RgbColor(230, 231, 232);
        }
    }
}
