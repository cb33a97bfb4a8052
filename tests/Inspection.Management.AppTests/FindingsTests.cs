/*
 * Drives the app host through its text commands to test findings, once as an Android phone and
 * once on the desktop, and checks the stored finding, its photo attachment and the section's
 * findings flag through Database(data). FillFinding and Set work the finding form in both tests,
 * and Photo writes the picture file that the app is handed whenever it asks for an image. A
 * download is checked by comparing the saved file's bytes, in base64, with the stored attachment's
 * DocInString.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Dbo;
using Xunit;
using static Inspection.Management.Tests.PlanInspectionTests;

namespace Inspection.Management.Tests
{
    /// <summary>Findings of a planned visit: in a section's Findings tab on a phone, and on the desktop's manage-findings page.</summary>
    [Collection("server")]
    public class FindingsTests
    {
        private readonly ServerProcess _server;

        public FindingsTests(ServerProcess server) => _server = server;

        /// <summary>
        /// Returns the one finding whose DefId does not start with "DEF", or null when there is
        /// none; more than one such row throws. The rows are loaded with ToList before the filter
        /// runs on them.
        /// </summary>
        private static RiskManDefic Finding(TempFolder data) =>
            Database(data).Table<RiskManDefic>().ToList().SingleOrDefault(f => !f.DefId.StartsWith("DEF"));

        /// <summary>
        /// Throws unless exactly one section row has that VisID.
        /// </summary>
        private static VESInspectionSection Section(TempFolder data, string visId) =>
            Database(data).Table<VESInspectionSection>().Single(s => s.VisID == visId);

        /// <summary>A 40×30 PNG standing for a photo.</summary>
        internal static string Photo(TempFolder data)
        {
            // Overwrites photo.png in the test's data folder on every call; the returned path is
            // what the test types in when the app asks for an image.
            var path = Path.Combine(data.Path, "photo.png");
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAACgAAAAeCAIAAADRv8uKAAAAK0lEQVR42u3NMQ0AAAgDsCmZfynIQgYcTfo3056IWCwWi8VisVgsFov/xgvk2cL9u/0SgAAAAABJRU5ErkJggg=="));
            return path;
        }

        /// <summary>
        /// The reply pattern also accepts an "error: " line, so a rejected set ends the wait at
        /// once and fails the StartsWith check with the error text.
        /// </summary>
        private static void Set(HostProcess host, string path, string value) =>
            Assert.StartsWith(path + " = ", host.Ask($"set {path} {value}", "^(" + Regex.Escape(path) + " = |error: )"));

        /// <summary>The finding form's pickers, details and due date, by their controls.</summary>
        private static void FillFinding(HostProcess host, string details)
        {
            // Picks by list index. The phone test shows that these picks are stored as
            // DTP000000001, RMC000000001 and NTY000000002.
            host.Ask("tap TypePicker[0]", "^tapped: ");
            host.Ask("tap AssignToPicker[2]", "^tapped: ");
            host.Ask("tap SystemAreaPicker[1]", "^tapped: ");
            Set(host, "FindingDetail.Details", details);
            host.Send("tap DueDateButton");
            // The date goes as its own line after the tap, as the answer to the date prompt the
            // tap opens.
            host.Send("2027-02-15");
            host.Expect("^tapped: DueDateButton");
        }

        [Fact]
        public void On_a_phone_a_finding_is_added_with_its_lookups_due_date_and_photo_edited_downloaded_and_deleted_with_its_photos()
        {
            using var data = new TempFolder();
            // "--platform Android" runs the host as a phone, which uses the phone command names
            // such as NavigateInspectionPageCommand.
            using var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "Android");
            PlanVisit(host);
            host.Ask("do NavigateMainSectionCommand @OngoingInspection[0]", "^done: ");
            host.Ask("do NavigateInspectionPageCommand @ItemSource[3]", "^done: ");
            var visId = host.Show("VESInspectionSection.VisID");
            // Poor asks for a finding.
            Set(host, "GeneralTabViewModel.SelectedGeneralCondition", "@GeneralTabViewModel.InspectionScaleList[2]");
            Assert.Equal("True", host.Show("FindingsTabItemViewModel.IsMandatory"));

            host.Ask("do FindingsTabItemViewModel.AddFindingsCommand", "^done: ");
            // Saving the empty form raises the mandatory-details alert instead of a tap reply.
            host.Send("tap SaveButton");
            Assert.Contains("Please fill all mandatory details.", host.Expect("^alert: "));
            FillFinding(host, "Crack in the cylinder head");
            host.Ask("tap AddFindings_ImageListVIew[0]", "^tapped: ");
            host.Send("do UploadOptionSelectCommand Camera");
            // The photo path answers the camera prompt; the upload command reports done only after
            // it.
            host.Send(Photo(data));
            host.Expect("^done: UploadOptionSelectCommand");
            host.Ask("do ReSizeSelectionChangedCommand @ResizeList[2]", "^done: ");
            host.Ask("tap SaveButton", "^tapped: ");
            Assert.Equal("InspectionTabPage", host.Page());
            var finding = Finding(data);
            Assert.Equal(("DTP000000001", "RMC000000001", "NTY000000002", new DateTime(2027, 2, 15)), (finding.DtpId, finding.RmcId, finding.NtyId, finding.DueDate));
            var photo = Database(data).Table<DocAttachment>().Single(d => d.Finding_Photo_ID == finding.DefId);
            Assert.True(Section(data, visId).IsFindingsFilled);

            host.Ask("tap FindingsTabHeader", "^tapped: ");
            host.Ask("tap InspectionFindingsList[0].EditFindingsCommand", "^tapped: ");
            // Reopening the finding shows its stored type name, and the image list has two rows.
            Assert.Equal(("Deficiency", "2"), (host.Show("Type.AttributeName"), host.Ask("rows AddFindings_ImageListVIew", "rows$").Split(' ')[1]));
            Set(host, "FindingDetail.Details", "Crack in cylinder head 3");
            host.Ask("tap SaveButton", "^tapped: ");
            Assert.Equal("Crack in cylinder head 3", Finding(data).Details);

            host.Ask("tap InspectionFindingsList[0].DownloadFindingImgCommand", "^alert: Confirm");
            host.Send("yes");
            // The saved path is the text between "saved: " and the first " (" that follows it.
            var downloaded = Regex.Match(host.Expect("^saved: "), "^saved: (.*) \\(").Groups[1].Value;
            host.Expect("^alert: Success");
            Assert.Equal(photo.DocInString, Convert.ToBase64String(File.ReadAllBytes(downloaded)));

            host.Ask("tap InspectionFindingsList[0].DeleteFindingsCommand", "^alert: Confirm");
            host.Send("yes");
            host.Expect("^alert: Success");
            Assert.Null(Finding(data));
            // Deleting the finding must delete its photo attachments too, not only the finding
            // row.
            Assert.DoesNotContain(Database(data).Table<DocAttachment>().ToList(), d => d.Finding_Photo_ID == finding.DefId);
        }

        [Fact]
        public void On_the_desktop_a_finding_is_added_through_the_manage_findings_popup_its_images_downloaded_where_the_app_says_and_a_photograph_added_to_the_section()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle);
            PlanVisit(host);
            host.Ask("do NavigateMainSectionCommand @OngoingInspection[0]", "^done: ");
            host.Ask("do ManageFindingsCommand", "^done: ");
            host.Ask("tap treeview[0]", "^tapped: ");
            host.Ask("tap treeview[2]", "^tapped: ");
            // Tapping rows 0 and then 2 of the tree selects section A.2, whose section photographs
            // are listed with their captions.
            Assert.Equal("A.2 - Mooring Equipment", host.Show("SelectedItemName"));
            Assert.Contains("ImageViewFace=Winch brake linings", host.Ask("rows ImageListVIew", "^\\[0\\]"));

            host.Ask("tap AddFindingBtn", "^tapped: ");
            FillFinding(host, "Fairlead roller seized");
            host.Ask("tap Findings_ImageListVIew[0]", "^file-picker: ");
            // On the desktop the image slot opens a file picker, which the file path answers.
            host.Ask(Photo(data), "^tapped: ");
            host.Ask("tap SaveFindingButton", "^tapped: ");
            // The rows reply is split at ": " to keep "1 rows", and the manage-findings popup must
            // be closed after the save.
            Assert.Equal(("1 rows", "False"), (host.Ask("rows InspectionFindingsList", "rows$").Split(": ")[1], host.Show("IsManageFindingsPopup")));
            var finding = Finding(data);
            Assert.Equal(("SEC000201120", "Fairlead roller seized"), (finding.SecId, finding.Details));
            Assert.True(Section(data, finding.VisId).IsFindingsFilled);

            host.Ask("tap InspectionFindingsList[0].DownloadFindingImgCommand", "^alert: Confirm");
            host.Send("yes");
            // The download folder is taken from the action-sheet text; the empty line sent next
            // dismisses the sheet before the folder is searched.
            var folder = Regex.Match(host.Expect("^action-sheet: "), "downloaded in (.*) successfully").Groups[1].Value;
            host.Send("");
            var downloaded = Directory.GetFiles(folder, "Inspection_Findings_Attachment_*", SearchOption.AllDirectories).Single();
            Assert.Equal(Database(data).Table<DocAttachment>().Single(d => d.Finding_Photo_ID == finding.DefId).DocInString, Convert.ToBase64String(File.ReadAllBytes(downloaded)));

            // A photograph added in the Photos tab is the section's, not the finding's.
            host.Ask("tap PhotosTab", "^tapped: ");
            host.Ask("tap ImageListVIew[0]", "^file-picker: ");
            host.Ask(Photo(data), "^tapped: ");
            // The photograph goes into the section's details row SDL000201123 with IsFindingImage
            // false, so it is not attached to the finding.
            Assert.Contains(Database(data).Table<VESInspectionSectionDetails>().ToList(), d => d.VisId == finding.VisId && d.SdlId == "SDL000201123" && !d.IsFindingImage);
        }
    }
}
