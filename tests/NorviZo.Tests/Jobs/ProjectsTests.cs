/*
 * Tests the projects screens end to end. Each test starts its own server and signs one or two
 * phones into it, then checks what the other phone sees after a change. Phones address views by id
 * and row index, and rows shift as forms grow, so the indices here must follow the form layout.
 * Creating or editing a project needs a connection, so an offline attempt must end in a toast and
 * never open the create or edit screens.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class ProjectsTests
    {
        /// <summary>The project's manager ticks the samplers at these rows of the edit form, then saves.</summary>
        private static void EditSamplers(Phone pm, params int[] rows)
        {
            pm.Do("tap editInfo");
            foreach (var row in rows)
            {
                pm.Do($"tap dataView {row}");
            }
            // Save is tapped at row 18 of the edit form, the same index the edit test uses.
            pm.Do("tap dataView 18 actionButton");
        }

        [Fact]
        public void SamplerSeesTheEmptyTextsThenTheProjectOnceAssignedAndReconnected()
        {
            using var server = new Server();
            using var pm = new Phone(server);
            pm.SignInToProjects("pm@norvizo.test", "manager123");
            pm.Do("tap recyclerView 0 project_diaryButton");
            // After rows 14 and 15 are tapped, the sampler has no project. Tapping row 15 alone
            // below gives it back, so the test relies on that second tap reversing the first.
            EditSamplers(pm, 14, 15);
            using var sampler = new Phone(server);
            sampler.SignInToProjects("sampler@norvizo.test", "sampler123");
            var empty = sampler.Screen();
            Assert.Contains("\"There are no projects available.\"", empty);
            // A sampler with no projects sees only the empty text and gets no add button.
            Assert.Contains("addBtn ImageView gone", empty);
            sampler.Do("net off");
            Assert.Contains("\"No Connection. Please check your internet and try again.\"", sampler.Screen());

            EditSamplers(pm, 15);
            // The sampler reconnects only after the second edit, so the project must appear on
            // reconnection with no manual refresh.
            sampler.Do("net on");

            var screen = sampler.Screen();
            Assert.Contains("activity_projectName TextView \"Harbour foreshore monitoring\"", screen);
            Assert.Contains("\"Quote ID #Q-2001\"", screen);
            Assert.Contains("content_cocCountText TextView \"1\"", screen);
            // A search with no match shows the not-found text instead of the empty-list text.
            sampler.Do("type searchText Depot");
            Assert.Contains("\"Project not found. Try searching for a different project.\"", sampler.Screen());
        }

        [Fact]
        public void ProjectManagerCreatesAProjectFromAQuote()
        {
            using var server = new Server();
            using var pm = new Phone(server);
            pm.SignInToProjects("pm@norvizo.test", "manager123");
            pm.Do("tap addBtn");
            pm.Do("tap quotesRecyclerView 1 selectbtn");
            // Submitting the untouched form must report all three missing fields in one toast, one
            // bullet per line.
            pm.Do("tap dataView 17 actionButton");
            Assert.Contains("toast: • A project name is required.\n• A lab must be selected.\n• Must assign samplers to the project.", pm.Screen());

            pm.Do("type dataView 3 input_editText Depot soil check");
            // Row 6 opens the lab picker, and its first entry is chosen.
            pm.Do("tap dataView 6");
            pm.Do("tap lvalertfragmentlist 0");
            pm.Do("type dataView 9 input_editText results@client.test");
            pm.Do("tap dataView 9 add_EmailBtn");
            pm.Do("type dataView 12 input_editText invoices@client.test");
            pm.Do("tap dataView 12 add_EmailBtn");
            // Row 16 assigns the sampler that the second phone signs in as, which is why that
            // phone lists the new project.
            pm.Do("tap dataView 16");
            // Submit is tapped at row 19 here but at row 17 above, after two emails were added to
            // the form.
            pm.Do("tap dataView 19 actionButton");
            Assert.Contains("\"Your project has been created.\"", pm.Screen());
            pm.Do("tap ok");
            Assert.Contains("\"Depot soil check\"", pm.Screen());

            using var other = new Phone(server);
            other.SignInToProjects("sampler@norvizo.test", "sampler123");
            Assert.Contains("\"Depot soil check\"", other.Screen());
        }

        [Fact]
        public void ProjectManagerEditsTheProjectInfo()
        {
            using var server = new Server();
            using var pm = new Phone(server);
            pm.SignInToProjects("pm@norvizo.test", "manager123");
            using var other = new Phone(server);
            // A second session of the same manager, signed in before the edit, sees the new PO
            // only after a pull-to-refresh.
            other.SignInToProjects("pm@norvizo.test", "manager123");
            pm.Do("tap recyclerView 0 project_diaryButton");
            var info = pm.Screen();
            foreach (var shown in new[] { "Harbour foreshore monitoring", "Pat Morgan", "Northbridge", "12 Quarry Road, Northbridge", "PO-7781", "pm@norvizo.test", "Sam L.", "Quote ID #Q-2001" })
            {
                Assert.Contains($"\"{shown}\"", info);
            }

            pm.Do("tap editInfo");
            // Typing with no text clears the name, and tapping row 15 unticks the sampler, which
            // gives exactly the two errors asserted next.
            pm.Do("type dataView 2 input_editText");
            pm.Do("tap dataView 15");
            pm.Do("tap dataView 18 actionButton");
            Assert.Contains("toast: • A project name is required.\n• Must assign samplers to the project.", pm.Screen());
            pm.Do("type dataView 2 input_editText Harbour foreshore monitoring");
            pm.Do("tap dataView 15");
            pm.Do("type dataView 6 input_editText PO-9000");
            pm.Do("tap dataView 18 actionButton");
            info = pm.Screen();
            Assert.Contains("value TextView \"PO-9000\"", info);
            // Row 15 was tapped again to restore the sampler. A single match of Sam L. checks that
            // the saved project does not list that sampler twice.
            Assert.Single(Regex.Matches(info, "Sam L\\."));

            other.Do("pull swiperefresh");
            other.Do("tap recyclerView 0 project_diaryButton");
            Assert.Contains("value TextView \"PO-9000\"", other.Screen());
        }

        [Theory]
        [InlineData("Cannot create a project when you are offline.", "tap addBtn", "net off", "tap quotesRecyclerView 0 selectbtn")]
        [InlineData("Cannot edit a project when you are offline.", "tap recyclerView 0 project_diaryButton", "net off", "tap editInfo")]
        public void ProjectsAreNotCreatedOrEditedOffline(string message, params string[] commands)
        {
            using var server = new Server();
            using var pm = new Phone(server);
            pm.SignInToProjects("pm@norvizo.test", "manager123");
            // Each case opens a screen, goes offline, then tries the action that needs the server.
            foreach (var command in commands)
            {
                pm.Do(command);
            }

            var screen = pm.Screen();
            Assert.Contains("toast: " + message, screen);
            Assert.DoesNotContain("CreateProjectActivity", screen);
            Assert.DoesNotContain("EditProjectInfoActivity", screen);
        }
    }
}
