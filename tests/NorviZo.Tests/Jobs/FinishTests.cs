/*
 * Exercises finishing a COC and requesting its report. The tests check the finish screen's
 * collection counts, the list of analysis groups the server's quote no longer has, the completed
 * status on the server, and the report requests counted in the server's output. One test creates a
 * COC offline and checks that both the report and a bottle order are refused before it is synced.
 */
using System.Text.RegularExpressions;
using NorviZo.BusinessLogicLayer.Models;
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class FinishTests
    {
        [Fact]
        public void FinishACocListsRemovedGroupsCompletesItAndItLeavesTheActiveTab()
        {
            using var server = new Server();
            using var phone = new Phone(server);
            Coc.Open(phone);
            // A group the phone still holds for the quote, which the server's quote no longer has.
            using (var store = Coc.Store(phone))
            {
                // The row is written straight into the phone's SQLite store before the finish
                // screen opens, with empty JSON arrays in the analysis and bottle columns.
                store.Insert(new AnalysisGroup { _guId = "removed-group", Id = 399, Name = "Field filtering", _QuoteId = 2001, _analysisList = "[]", _bottles = "[]" });
            }
            Coc.Menu(phone, 0);
            // Removing the newline and the indented "count TextView" joins each label to its
            // count, so a label and its number can be matched as one string.
            var counts = Regex.Replace(phone.Screen(), "\n\\s+count TextView", "");
            Assert.Contains("\"Samples with analyses set\" \"2\"", counts);
            Assert.Contains("\"Samples on hold\" \"0\"", counts);
            Assert.Contains("\"Samples not collected\" \"1\"", counts);
            Assert.Contains("\"Samples partially collected\" \"0\"", counts);
            Assert.Contains("\"Samples fully collected\" \"1\"", counts);

            phone.Do("tap actionButton");
            // Finishing first lists the removed group, then confirms COC-901, and by then the
            // server already holds completed.
            Assert.Contains("1.Field filtering - REMOVED", phone.Screen());
            phone.Do("tap ok");
            Assert.Contains("You just finished working on COC No. COC-901.", phone.Screen());
            Assert.Equal("completed", (string)Coc.Get(server, "sampleevent/901")["status"]);
            phone.Do("tap ok");

            // Await polls up to 20 times at 250 ms, about five seconds, for the COC list; the
            // finished COC must no longer be in it.
            var list = Coc.Await(phone, "SampleEventsActivity");
            Assert.StartsWith("SampleEventsActivity", list);
            Assert.DoesNotContain("Harbour wharf", list);
        }

        [Fact]
        public void RequestACocReportFromTheCocAndTheFinishScreen()
        {
            using var server = new Server();
            using var phone = new Phone(server);
            Coc.Open(phone);
            Coc.Menu(phone, 1);
            Assert.Contains("toast: COC request is being processed. A notification will be sent once completed.", phone.Screen());
            Coc.Menu(phone, 0);
            phone.Do("tap popup");
            phone.Do("tap menuParent 0 optionsParent");

            Assert.Contains("toast: COC request is being processed.", phone.Screen());
            // Both requests, one from the COC menu and one from the finish screen's popup, must
            // reach the server, so its output holds two CocReportGenerated events.
            Assert.Equal(2, Regex.Matches(server.Output, "\"type\":\"CocReportGenerated\"").Count);
        }

        [Theory]
        [InlineData("tap nonCaldevikContainer", "partially collected\" \"1")]
        [InlineData("scan P5000777", "partially collected\" \"1")]
        public void FinishCountsFollowTheCollectedBottles(string collect, string count)
        {
            using var server = new Server();
            using var phone = new Phone(server);
            Coc.Open(phone);
            phone.Do("tap samplePointsList 0");
            phone.Do("tap collectBottles");
            phone.Do("tap addBottle");
            phone.Do(collect);
            phone.Do("tap doneBtn");
            phone.Do("tap done");
            phone.Do("tap done");
            Coc.Menu(phone, 0);

            Assert.Contains(count, Regex.Replace(phone.Screen(), "\n\\s+count TextView", ""));
        }

        [Fact]
        public void AnUnsyncedCocCanNeitherReportNorOrder()
        {
            using var server = new Server();
            using var phone = new Phone(server);
            phone.SignInToProjects();
            phone.Do("tap recyclerView 0 projectItem_viewbutton");
            // With the network off, the new COC exists only on the phone. Menu option 1 then
            // refuses the report, and the order screen reached through option 3 refuses to send.
            phone.Do("net off");
            phone.Do("tap recyclerView 0");
            phone.Do("type input_editText Offline site");
            phone.Do("tap recyclerView 8");
            phone.Do("tap recyclerView 20 actionButton");
            phone.Do("tap ok");
            Coc.Await(phone, "SampleEventsActivity");
            phone.Do("tap recyclerView 2");
            Coc.Menu(phone, 1);
            Assert.Contains("toast: Cannot view COC report when you are offline.", phone.Screen());
            Coc.Menu(phone, 3);
            phone.Do("tap dataView 6");
            phone.Do("type dataList 3 input_editText 3");
            phone.Do("tap actionButton");

            Assert.Contains("toast: The COC needs to be synced before ordering bottles.", phone.Screen());
        }
    }
}
