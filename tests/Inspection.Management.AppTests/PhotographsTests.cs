/*
 * Drives a separate host process through the Photographs tab of a planned visit's section, then
 * reads the app database directly to check what was saved. Picture writes solid-colour PNG files
 * of a chosen size for the host's file picker. Stored decodes every attachment saved for one
 * template picture and reports its description, width, height and encoded format. Each test plans
 * a visit with PlanVisit first, then sends commands in order, waiting for each reply pattern
 * before sending the next.
 */
using System;
using System.IO;
using System.Linq;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using SkiaSharp;
using Xunit;
using static Inspection.Management.Tests.PlanInspectionTests;

namespace Inspection.Management.Tests
{
    /// <summary>The Photographs tab of a section: photos added, resized by the stored option, described, turned, deleted, saved.</summary>
    [Collection("server")]
    public class PhotographsTests
    {
        /// <summary>
        /// Supplies the certificate bundle that each host process needs to reach the server.
        /// </summary>
        private readonly ServerProcess _server;

        public PhotographsTests(ServerProcess server) => _server = server;

        /// <summary>
        /// Returns the full path, which is how the file-picker prompt is answered.
        /// </summary>
        private static string Picture(TempFolder data, string name, int width, int height)
        {
            using var bitmap = new SKBitmap(width, height);
            bitmap.Erase(SKColors.Teal);
            var path = Path.Combine(data.Path, name);
            // Saved as PNG, so the stored format shows whether the app re-encoded the picture: the
            // desktop test gets JPEG back, the iPhone test PNG.
            File.WriteAllBytes(path, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            return path;
        }

        /// <summary>The photographs stored for a picture of the section's template: description, size and format.</summary>
        private static (string, int, int, SKEncodedImageFormat)[] Stored(TempFolder data, string sdlId)
        {
            // A fresh connection on the data folder, opened after the host has saved.
            var db = new DbConnection(data.Path).Connection;
            // Single throws unless exactly one detail row of that SdlId has the type GLAS00000007.
            var vsdId = db.Table<VESInspectionSectionDetails>().Single(d => d.SdlId == sdlId && d.Type == "GLAS00000007").VsdId;
            // ToList fetches the rows first, so the decoding below runs in memory.
            return db.Table<DocAttachment>().Where(a => a.VsdId == vsdId).ToList().Select(a =>
            {
                // SKCodec reads the image header, which gives the stored size and encoding.
                using var codec = SKCodec.Create(new MemoryStream(Convert.FromBase64String(a.DocInString)));
                return (a.DatDescription, codec.Info.Width, codec.Info.Height, codec.EncodedFormat);
            }).ToArray();
        }

        /// <summary>
        /// With the Small option, the 400 x 300 picture is shown as 200 x 150. That picture is
        /// described and turned, the other is deleted, and one 200 x 150 JPEG is stored.
        /// </summary>
        [Fact]
        public void On_the_desktop_files_are_resized_by_the_stored_option_one_described_and_turned_the_other_deleted()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle);
            PlanVisit(host);
            host.Ask("do NavigateMainSectionCommand @OngoingInspection[0]", "^done: ");
            host.Ask("do NavigateInspectionPageUWPCommand #SectionListView[1]", "^done: "); // A.1 Hull Structure
            host.Ask("do PhotographsTabItemAndroidViewModel.AddResizingCommand", "^done: ");
            // Small is the second entry; choosing it before adding files makes it apply to both.
            host.Ask("do ReSizeSelectionChangedCommand @ResizeList[1]", "^done: "); // Small
            host.Ask("tap PhotographsTabHeader", "^tapped: ");
            host.Ask("tap ImageListVIew[1]", "^file-picker: ");
            // Two paths joined by a semicolon answer the prompt with both files.
            host.Ask(Picture(data, "port.png", 300, 500) + ";" + Picture(data, "land.png", 400, 300), "^tapped: ");
            host.Ask("tap ImageListVIew[2]", "^tapped: ");
            // Only the landscape picture scales to 200 x 150 here, so tile 2 is that picture.
            Assert.Equal(("ViewImage", "200 x 150"), (host.Page(), host.Show("Dimensions")));
            host.Ask("do EditCommand", "^done: ");
            host.Ask("set PhotographDetails.DatDescription Plating dent", "^PhotographDetails.DatDescription = ");
            host.Ask("do SaveAttachmentPopupCommand", "^done: ");
            host.Ask("tap RadImageEditorToolbar[1]", "^tapped: ");
            host.Ask("tap SaveButton", "^tapped: ");
            host.Ask("tap ImageListVIew[3]", "^tapped: ");
            host.Ask("do DeleteCommand", "^done: ");
            host.Ask("do SaveCommand", "^done: ");
            // Exactly one row remains, and its description is the one typed above.
            Assert.Equal(new[] { ("Plating dent", 200, 150, SKEncodedImageFormat.Jpeg) }, Stored(data, "SDL000201113"));
        }

        /// <summary>
        /// On iOS the Medium option is picked after the gallery photo is added. The 400 x 300
        /// picture is stored as a 300 x 250 PNG, with a description the test never types.
        /// </summary>
        [Fact]
        public void On_the_iPhone_its_own_tab_view_adds_a_gallery_photo_resized_by_the_option_then_chosen()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "iOS");
            PlanVisit(host);
            host.Ask("do NavigateMainSectionCommand @OngoingInspection[0][0]", "^done: ");
            host.Ask("do GroupHeaderSelectedCommand @GroupedItemSource[0].Key", "^done: ");
            host.Ask("do NavigateInspectionPageCommand @GroupedItemSource[0][1]", "^done: "); // A.2 Mooring Equipment
            host.Ask("tap PhotographsTabHeader", "^tapped: ");
            // The pattern also accepts an error reply, so a missing tile fails on this assertion
            // with the reply text instead of waiting for a tapped line.
            Assert.StartsWith("tapped: ", host.Ask("tap VDropControl", "^(tapped|error): ")); // the add tile of the iOS view
            host.Ask("do UploadOptionSelectCommand Gallery", "^file-picker: ");
            host.Ask(Picture(data, "land.png", 400, 300), "^done: ");
            host.Ask("do ReSizeSelectionChangedCommand @ResizeList[2]", "^done: "); // Medium
            host.Ask("do SaveCommand", "^done: ");
            // The expected description comes from the app, not from the test's input.
            Assert.Equal(new[] { ("Winch brake linings", 300, 250, SKEncodedImageFormat.Png) }, Stored(data, "SDL000201123"));
        }
    }
}
