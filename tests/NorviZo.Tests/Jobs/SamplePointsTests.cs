/*
 * The tests drive a phone session with text commands through Do, read its screen back as text, and
 * check the sample points the Server stores for a named COC. Each test starts from a new Server,
 * opens the project, creates a blank COC with a set number of points, confirms it and opens it.
 * The tests cover adding and deleting points and refusing a user outside the COC, saving a point's
 * details, grid ticks with group editing and applying a matrix type, and splitting points into a
 * new COC.
 */
using System;
using System.Linq;
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class SamplePointsTests
    {
        [Fact]
        public void AddAndDeletePointsAndOthersAreDenied()
        {
            using var server = new Server();
            // The first phone is disposed at the end of this block, before the sampler's session
            // opens, so the two sessions never run at the same time.
            using (var phone = Coc.OpenProject(server))
            {
                // The assertions below expect the two blank points to be named BH-1 and BH-2.
                Coc.CreateBlank(phone, "Pier", 2);
                phone.Do("tap ok");
                phone.Do("tap recyclerView 1");

                phone.Do("tap addSamplePoint");
                // Holding the first list entry must remove BH-1 from both the screen and the
                // server, while the added point stays as Untitled.
                phone.Do("hold samplePointsList 0");

                var screen = phone.Screen();
                Assert.Contains("\"Untitled\"", screen);
                Assert.DoesNotContain("BH-1", screen);
                // PointNames is compared in order, so the added point must follow the remaining
                // one.
                Assert.Equal(new[] { "BH-2", "Untitled" }, Coc.PointNames(Coc.ServerEvent(server, "Pier")));
            }

            // The sampler is on the project but not on this COC.
            using var sampler = Coc.OpenProject(server, "sampler@norvizo.test", "sampler123");
            sampler.Do("tap recyclerView 1");
            sampler.Do("tap addSamplePoint");
            // The sampler's add is refused with this message.
            Assert.Contains("Access denied. Only the project manager, primary or secondary sampler can perform this operation.", sampler.Screen());
            // The count stays at the two points left after the first session (BH-2 and Untitled),
            // which shows the refused add stored nothing.
            Assert.Equal(2, Coc.PointNames(Coc.ServerEvent(server, "Pier")).Length);
        }

        [Fact]
        public void PointDetailsAreSaved()
        {
            using var server = new Server();
            using var phone = Coc.OpenProject(server);
            Coc.CreateBlank(phone, "Dock", 1);
            phone.Do("tap ok");
            phone.Do("tap recyclerView 1");
            Coc.Menu(phone, 2);
            phone.Do("tap recyclerView 6");
            phone.Do("tap actionButton");
            phone.Do("tap samplePointsList 0");

            // Each dataView index is one row of the point form; the values typed here are the ones
            // asserted below.
            phone.Do("type dataView 1 input_editText Bore 7");
            phone.Do("type dataView 2 input_editText Near the gate");
            phone.Do("tap dataView 3");
            phone.Do("tap lvalertfragmentlist 1");
            phone.Do("type dataView 5 MinInput 1.5");
            phone.Do("type dataView 5 MaxInput 2.5");
            phone.Do("tap dataView 6");
            phone.Do("type datePicker 2026-11-20");
            phone.Do("type timePicker 14:05");
            phone.Do("tap doneButton");
            phone.Do("tap dataView 7 switchBtn");
            phone.Do("tap dataView 10");
            phone.Do("tap dataView 1 switchBtn");
            phone.Do("tap done");
            phone.Do("tap dataView 4");
            phone.Do("tap lvalertfragmentlist 1");

            // The screen is checked as well as the server, so the renamed point must also show in
            // the list title.
            Assert.Contains("samplePtName TextView \"Bore 7\"", phone.Screen());
            var point = Coc.ServerEvent(server, "Dock").GetProperty("samplePoints")[0];
            Assert.Equal("Bore 7", point.GetProperty("name").GetString());
            Assert.Equal("Near the gate", point.GetProperty("description").GetString());
            Assert.True(point.GetProperty("onHold").GetBoolean());
            // Both sides are converted to UTC because the picker takes local time; this keeps the
            // check independent of the machine's time zone.
            Assert.Equal(new DateTime(2026, 11, 20, 14, 5, 0, DateTimeKind.Local).ToUniversalTime(), point.GetProperty("samplingStartDate").GetDateTime().ToUniversalTime());
            Assert.Equal(2, point.GetProperty("additional").GetProperty("matrixId").GetInt32());
            Assert.Equal(22, point.GetProperty("additional").GetProperty("subMatrixId").GetInt32());
            Assert.Equal(1.5, point.GetProperty("minimumSoilDepth").GetDouble());
            Assert.Equal(2.5, point.GetProperty("maximumSoilDepth").GetDouble());
            var analysis = point.GetProperty("selectedAnalysis").EnumerateArray().Single();
            Assert.Equal(302, analysis.GetProperty("analysisGroupid").GetInt32());
            Assert.Equal(404, analysis.GetProperty("analysisSubsets")[0].GetProperty("analysisId").GetInt32());
        }

        [Fact]
        public void GridTicksHoldEditGroupsAndApplyMatrixTypes()
        {
            using var server = new Server();
            // A COC made elsewhere that also names a matrix (9) the account does not hold.
            using (var api = new ServerApi(server, "pm@norvizo.test", "manager123"))
            {
                // The posted project also names matrix 9, which the account does not hold.
                api.Send(System.Net.Http.HttpMethod.Post, ServerApi.Project, new { name = "Jetty", matrixIds = new[] { 1, 9 }, turnAroundDays = 5 });
            }
            using var phone = Coc.OpenProject(server);
            Coc.CreateBlank(phone, "Seawall", 2);
            phone.Do("tap ok");
            phone.Do("tap recyclerView 1");

            // Cells run row by row: hold, Dissolved metals, Nutrients.
            phone.Do("tap gridViewButton");
            phone.Do("tap flGridRootList 0 0 analysisImage");
            // Each row has three cells, so cell 4 is row 1 (4 / 3), column 1 (4 % 3): Dissolved
            // metals for the second point.
            phone.Do("tap flGridRootList 0 4 analysisImage");
            phone.Do("tap flGridRootList 0 2 analysisImage");
            // Cell 2 is tapped twice, so Nutrients is ticked and then cleared, and the first point
            // ends on hold with no analyses.
            phone.Do("tap flGridRootList 0 2 analysisImage");
            phone.Do("tap ActionButton");
            phone.Do("tap done");
            var points = Coc.ServerEvent(server, "Seawall").GetProperty("samplePoints").EnumerateArray().ToArray();
            Assert.True(points[0].GetProperty("onHold").GetBoolean());
            Assert.Empty(points[0].GetProperty("selectedAnalysis").EnumerateArray());
            Assert.Equal(301, points[1].GetProperty("selectedAnalysis")[0].GetProperty("analysisGroupid").GetInt32());

            phone.Do("tap gridViewButton");
            phone.Do("tap editGroups");
            // Toggling this one switch must leave only group 301 in the COC's display groups.
            phone.Do("tap dataView 1 switchBtn");
            phone.Do("tap done");
            phone.Do("tap done");
            var groups = Coc.ServerEvent(server, "Seawall").GetProperty("displayAnalysisGroups").EnumerateArray();
            Assert.Equal(new[] { 301 }, groups.Select(g => g.GetProperty("analysisGroupId").GetInt32()));

            Coc.Menu(phone, 7);
            phone.Do("tap recyclerView 0");
            phone.Do("tap lvalertfragmentlist 1");
            phone.Do("tap actionButton");
            // After applying, every stored point must carry sub-matrix 12; Assert.All checks each
            // one.
            phone.Do("tap ActionableView 1 ActionButton");
            points = Coc.ServerEvent(server, "Seawall").GetProperty("samplePoints").EnumerateArray().ToArray();
            Assert.All(points, p => Assert.Equal(12, p.GetProperty("additional").GetProperty("subMatrixId").GetInt32()));

            phone.Do("back");
            // A second COC is opened to check that the same menu entry shows the W Matrix label
            // and the apply button there too.
            phone.Do("tap recyclerView 2");
            Coc.Menu(phone, 7);
            var screen = phone.Screen();
            Assert.Contains("label TextView \"W Matrix\"", screen);
            Assert.Contains("actionButton Button \"Apply to Samples\"", screen);
        }

        [Fact]
        public void SplitMovesTheChosenPointsToANewCoc()
        {
            using var server = new Server();
            using var phone = Coc.OpenProject(server);
            Coc.CreateBlank(phone, "Marina", 3);
            phone.Do("tap ok");
            phone.Do("tap recyclerView 1");

            Coc.Menu(phone, 5);
            phone.Do("type dataList 3 input_editText Marina north");
            phone.Do("tap dataList 7");
            // Ticking these two rows picks two points, which is the count the confirmation message
            // must show.
            phone.Do("tap dataList 8");
            phone.Do("tap done");
            Assert.Contains("Confirm splitting 2 samples from current COC into a new COC?", phone.Screen());
            phone.Do("tap OkayButton");

            Assert.DoesNotContain("BH-2", phone.Screen());
            // After the split, the original COC keeps only BH-1, and the new COC holds BH-2 and
            // BH-3 in their old order.
            Assert.Equal(new[] { "BH-1" }, Coc.PointNames(Coc.ServerEvent(server, "Marina")));
            Assert.Equal(new[] { "BH-2", "BH-3" }, Coc.PointNames(Coc.ServerEvent(server, "Marina north")));
        }
    }
}
