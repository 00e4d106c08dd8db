/*
 * Drives a signed-in phone to the review screen of a completed COC, then deletes that COC through
 * the server API. Each theory case replays its own taps, to approve or to request the report, and
 * checks that the review screen stays on top with the server's not-found message for that COC's
 * id.
 */
using System.Net.Http;
using Xunit;

namespace NorviZo.Tests
{
    public class CompletedCocTests
    {
        /// <summary>Approving and requesting the report of a COC deleted on the server meanwhile.</summary>
        [Theory]
        [InlineData("tap dataList 10 actionButton")]
        [InlineData("tap popup", "tap menuParent 0 optionsParent")]
        public void ReviewShowsTheServersRefusalAndStaysOpen(params string[] commands)
        {
            using var server = new Server();
            using var pm = new ServerApi(server, "pm@norvizo.test", "manager123");
            var coc = pm.CreateCoc("Wharf B", "B-1");
            pm.Send(HttpMethod.Put, $"{ServerApi.Project}/{coc}", new { name = "Wharf B", matrixIds = new[] { 1 }, status = "completed" });
            using var phone = new Phone(server);
            phone.SignInToProjects("pm@norvizo.test", "manager123");
            phone.Do("tap menuButton");
            phone.Do("tap sideMenu 2");
            phone.Do("tap base_datalist 0");
            // The deletion comes after the review screen is open, so the phone still shows a COC
            // that the server no longer has.
            pm.Send(HttpMethod.Delete, $"{ServerApi.Project}/{coc}");

            foreach (var command in commands)
            {
                phone.Do(command);
            }

            var screen = phone.Screen();
            Assert.Contains("ReviewSampleEventActivity", screen);
            Assert.Contains($"Sample event {coc} not found.", screen);
        }
    }
}
