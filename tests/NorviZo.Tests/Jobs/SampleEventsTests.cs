/*
 * End-to-end tests of a project's COC list that drive the app with device commands. Each checks
 * both what the screen shows and what the server stores, read back as JSON elements. Every test
 * gets its own server and phone, and the Coc helpers open the project, create blank COCs and fetch
 * the server's events. The flows cover the active and template tabs, and creating blank, from a
 * CSV file, from a template and from a previous COC. They also cover offline creation synced
 * later, editing, and removal. Before any test acts, the server's only COC is Harbour wharf, which
 * is why the server-side name lists start with it.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class SampleEventsTests
    {
        [Fact]
        public void CocListShowsActiveCocsAndTemplatesAndARowOpensTheCoc()
        {
            using var server = new Server();
            using var phone = Coc.OpenProject(server);
            Assert.Contains("SampleEventsActivity", phone.Screen());

            // CreateBlank with 3 points returns a screen that contains the creation message.
            // Saving the COC as a template then adds a separate template entry.
            Assert.Contains("Your COC has been created.", Coc.CreateBlank(phone, "Jetty", 3));
            phone.Do("tap saveAsTemplate");
            phone.Do("type input_editText Jetty template");
            phone.Do("tap save");

            var active = phone.Screen();
            Assert.Contains("\"Jetty\"", active);
            // The x3 on the active tab matches the 3 points given to CreateBlank.
            Assert.Contains("x3", active);
            // Templates are not listed on the active tab, so the template name only appears after
            // switching tabs.
            Assert.DoesNotContain("Jetty template", active);
            // The tab tap's own output is joined with the next screen, so the name is found in
            // whichever of them prints it.
            Assert.Contains("\"Jetty template\"", phone.Do("tap templatesTab") + phone.Screen());
            phone.Do("tap activeTab");
            // In the creation tests, row 0 of this list starts a new COC, so COC rows begin at 1.
            // The opened points screen lists BH-3, a point created without a prefix argument.
            phone.Do("tap recyclerView 1");
            var points = phone.Screen();
            Assert.Contains("SamplePointsActivity", points);
            Assert.Contains("\"BH-3\"", points);
        }

        [Fact]
        public void CreateBlankCocWithPrefixedPointsAndSaveItAsTemplate()
        {
            using var server = new Server();
            using var phone = Coc.OpenProject(server);

            // The BR prefix names the two points BR-1 and BR-2, and the template saved from this
            // COC keeps the same point names.
            Coc.CreateBlank(phone, "Boat ramp", 2, "BR");
            phone.Do("tap saveAsTemplate");
            phone.Do("type input_editText Ramp");
            phone.Do("tap save");

            Assert.Equal(new[] { "BR-1", "BR-2" }, Coc.PointNames(Coc.ServerEvent(server, "Boat ramp")));
            // Single() also fails the test unless exactly one template exists on the server.
            var template = Coc.ServerEvents(server, templates: true).Single();
            Assert.Equal("Ramp", template.GetProperty("templateName").GetString());
            Assert.Equal(new[] { "BR-1", "BR-2" }, Coc.PointNames(template));
        }

        [Fact]
        public void CreateCocFromCsvFile()
        {
            using var server = new Server();
            using var phone = Coc.OpenProject(server);
            // The CSV is written into the phone's data folder so the device's file command can
            // pick it by path.
            var csv = Path.Combine(phone.DataFolder, "points.csv");
            // This first file is refused because Water is not among the selected sample types. Row
            // 2 counts the header as row 1, and no COC reaches the server.
            File.WriteAllText(csv, "Name,SampleType,Matrix,SoilDepthMin,SoilDepthMax\nMW-1,Water,,,\n");

            // Form rows are addressed by index, so adding or moving a form row shifts all of
            // these. Row 4 takes the name, 8 and 9 are tapped as choices, and 13's second button
            // and row 14 lead to the file to import.
            phone.Do("tap recyclerView 0");
            phone.Do("type recyclerView 4 input_editText Landfill");
            phone.Do("tap recyclerView 8");
            phone.Do("tap recyclerView 9");
            phone.Do("tap recyclerView 13 secondButton");
            phone.Do("tap recyclerView 14");
            phone.Do("file " + csv);
            phone.Do("tap actionButton");
            Assert.Contains("toast: CSV error on row 2. Matrix code `Water` isn't included in the sample type selection.", phone.Screen());
            // After the refused import, the server still holds only Harbour wharf.
            Assert.Equal(new[] { "Harbour wharf" }, Coc.ServerEventNames(server));

            // The corrected file gives MW-1 a Matrix code and gives SS-1 the depth range 0.1 to
            // 0.5.
            File.WriteAllText(csv, "Name,SampleType,Matrix,SoilDepthMin,SoilDepthMax\nMW-1,W,GW,,\nSS-1,S,,0.1,0.5\n");
            phone.Do("tap recyclerView 14");
            phone.Do("tap recyclerView 14");
            phone.Do("file " + csv);
            Assert.Contains("\"points.csv\"", phone.Screen());
            phone.Do("tap actionButton");

            Assert.Contains("Your COC has been created.", phone.Screen());
            // The server stores ids rather than CSV codes. MW-1, the row with a Matrix, is checked
            // for a subMatrixId, SS-1 for a matrixId, and SS-1's SoilDepthMax arrives as
            // maximumSoilDepth 0.5.
            var points = Coc.ServerEvent(server, "Landfill").GetProperty("samplePoints").EnumerateArray().ToArray();
            Assert.Equal(new[] { "MW-1", "SS-1" }, points.Select(p => p.GetProperty("name").GetString()));
            Assert.Equal(11, points[0].GetProperty("additional").GetProperty("subMatrixId").GetInt32());
            Assert.Equal(2, points[1].GetProperty("additional").GetProperty("matrixId").GetInt32());
            Assert.Equal(0.5, points[1].GetProperty("maximumSoilDepth").GetDouble());
            // After ok, the Landfill row is in the list; the match depends on the screen dump's
            // exact indentation.
            Assert.Contains("ImageView\n        ImageView\n      sampleName TextView \"Landfill\"", phone.Do("tap ok") + phone.Screen());
        }

        [Fact]
        public void CreateCocsFromATemplateAndFromAPreviousCoc()
        {
            using var server = new Server();
            using var phone = Coc.OpenProject(server);
            Coc.CreateBlank(phone, "Outfall", 2, "OF");
            phone.Do("tap saveAsTemplate");
            phone.Do("type input_editText Outfall template");
            phone.Do("tap save");

            phone.Do("tap recyclerView 0");
            // On the creation form, row 2's second button creates from a template and its third
            // button from a previous COC. Submitting before picking one gives the matching toast.
            phone.Do("tap recyclerView 2 secondButton");
            phone.Do("tap actionButton");
            Assert.Contains("toast: A COC template must be selected.", phone.Screen());
            // Row 4 picks Outfall's template here, and Outfall's COC on the second pass, as the
            // three Outfall events with OF points below show.
            phone.Do("tap recyclerView 4");
            phone.Do("tap actionButton");
            Assert.Contains("Your COC has been created.", phone.Screen());
            phone.Do("tap ok");
            phone.Do("tap recyclerView 0");
            phone.Do("tap recyclerView 2 thirdButton");
            phone.Do("tap actionButton");
            Assert.Contains("toast: A previous COC must be selected.", phone.Screen());
            phone.Do("tap recyclerView 4");
            phone.Do("tap actionButton");
            phone.Do("tap ok");

            var events = Coc.ServerEvents(server).Where(e => e.GetProperty("name").GetString() == "Outfall").ToArray();
            Assert.Equal(3, events.Length);
            Assert.All(events, e => Assert.Equal(new[] { "OF-1", "OF-2" }, Coc.PointNames(e)));
            // Splitting on the quoted name counts its rows: three Outfall rows give four pieces,
            // hence Length - 1.
            Assert.Equal(3, phone.Screen().Split("\"Outfall\"").Length - 1);
        }

        [Fact]
        public void CocCreatedOfflineReachesTheServerAtTheNextSync()
        {
            using var server = new Server();
            // Signed in as the sampler rather than the project manager.
            using var phone = Coc.OpenProject(server, "sampler@norvizo.test", "sampler123");
            // Offline, the COC is kept on the phone and listed there, while the server still has
            // only Harbour wharf.
            phone.Do("net off");

            Assert.Contains("Your COC has been created.", Coc.CreateBlank(phone, "Creek", 2, "CK"));
            phone.Do("tap ok");
            Assert.Contains("\"Creek\"", phone.Screen());
            Assert.Equal(new[] { "Harbour wharf" }, Coc.ServerEventNames(server));

            // Reconnecting syncs the stored COC; the next line reads it from the server straight
            // away, with its CK-1 and CK-2 points.
            phone.Do("net on");
            Assert.Equal(new[] { "CK-1", "CK-2" }, Coc.PointNames(Coc.ServerEvent(server, "Creek")));
        }

        [Fact]
        public void EditCoc()
        {
            using var server = new Server();
            using var phone = Coc.OpenProject(server);
            Coc.CreateBlank(phone, "Wharf", 1);
            phone.Do("tap ok");
            // Row 1 opens the new COC's points screen, whose menu entry 2 opens the edit form.
            phone.Do("tap recyclerView 1");

            Coc.Menu(phone, 2);
            phone.Do("type recyclerView 1 input_editText Wharf east");
            // Tapping row 6 adds a second matrix, so matrixIds ends as [1, 2], and row 14 sets the
            // turnaround to 7 days.
            phone.Do("tap recyclerView 6");
            phone.Do("type recyclerView 14 input_editText 7");
            phone.Do("tap actionButton");

            // Saving the edit returns to the points screen rather than the list.
            Assert.Contains("SamplePointsActivity", phone.Screen());
            var edited = Coc.ServerEvent(server, "Wharf east");
            Assert.Equal(7, edited.GetProperty("turnAroundDays").GetInt32());
            Assert.Equal(new[] { 1, 2 }, edited.GetProperty("matrixIds").EnumerateArray().Select(m => m.GetInt32()));
        }

        [Fact]
        public void RemoveCocAndTemplate()
        {
            using var server = new Server();
            using var phone = Coc.OpenProject(server);
            Coc.CreateBlank(phone, "Slipway", 1);
            phone.Do("tap saveAsTemplate");
            phone.Do("type input_editText Slip");
            phone.Do("tap save");

            phone.Do("tap recyclerView 1");
            // On a COC's points screen the remove entry is menu index 8; on a template it is index
            // 4.
            Coc.Menu(phone, 8);
            phone.Do("tap remove");
            Assert.DoesNotContain("Slipway", phone.Screen());
            // Removal also reaches the server, leaving only Harbour wharf.
            Assert.Equal(new[] { "Harbour wharf" }, Coc.ServerEventNames(server));

            phone.Do("tap templatesTab");
            phone.Do("tap recyclerView 1");
            Coc.Menu(phone, 4);
            phone.Do("tap remove");
            Assert.DoesNotContain("Slip", phone.Screen());
            // No template is left on the server afterwards.
            Assert.Empty(Coc.ServerEvents(server, templates: true));
        }
    }
}
