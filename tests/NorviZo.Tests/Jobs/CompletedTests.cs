/*
 * Covers the completed-COC list for two roles: a project manager reviews, requests a report on and
 * approves a COC moved to completed through the API, while a sampler sees only approved COCs.
 * Finish sets the status with a PUT of the COC. Each test therefore sets the server state before
 * the phone signs in.
 */
using System.Net.Http;
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class CompletedTests
    {
        [Fact]
        public void ProjectManagerReviewsAndApprovesAFinishedCoc()
        {
            using var server = new Server();
            using var pm = new ServerApi(server, "pm@norvizo.test", "manager123");
            var coc = pm.CreateCoc("Wharf B", "B-1");
            // Setting the status to completed is what puts this COC in the manager's Review Needed
            // list.
            Finish(pm, coc, "completed");
            using var phone = new Phone(server);
            phone.SignInToProjects("pm@norvizo.test", "manager123");

            phone.Do("tap menuButton");
            phone.Do("tap sideMenu 2");
            Assert.Contains("\"Review Needed\"", phone.Screen());
            phone.Do("tap base_datalist 0");
            Assert.Contains($"cocNumber TextView \"COC No. COC-{coc}\"", phone.Screen());
            phone.Do("tap popup");
            phone.Do("tap menuParent 1 optionsParent");
            Assert.Contains("samplePtName TextView \"B-1\"", phone.Screen());
            phone.Do("tap back");
            phone.Do("tap popup");
            phone.Do("tap menuParent 0 optionsParent");
            Assert.Contains("toast: COC request is being processed.", phone.Screen());
            // Approving empties the review list and turns the COC's server status to approved.
            // Segment 1 then lists it among the approved COCs.
            phone.Do("tap dataList 10 actionButton");

            Assert.Contains("There are no COCs to review.", phone.Screen());
            Assert.Equal("approved", (string)pm.Send(HttpMethod.Get, $"api/sampleevent/{coc}")["status"]);
            phone.Do("tap request_segmentparent 1");
            Assert.Contains($"CocNum TextView \"COC No. COC-{coc}\"", phone.Screen());
        }

        [Fact]
        public void SamplerBrowsesTheApprovedCocs()
        {
            using var server = new Server();
            using var pm = new ServerApi(server, "pm@norvizo.test", "manager123");
            var approved = pm.CreateCoc("Wharf C", "C-1", "C-2");
            // The first COC goes through completed and then approved. The second stays completed,
            // and it must stay hidden from the sampler, as must the Review Needed section.
            Finish(pm, approved, "completed");
            Finish(pm, approved, "approved");
            var awaiting = pm.CreateCoc("Wharf D", "D-1");
            Finish(pm, awaiting, "completed");
            using var phone = new Phone(server);
            phone.SignInToProjects("sampler@norvizo.test", "sampler123");

            phone.Do("tap menuButton");
            phone.Do("tap sideMenu 2");
            var screen = phone.Screen();
            Assert.DoesNotContain("Review Needed", screen);
            Assert.DoesNotContain($"COC-{awaiting}", screen);
            phone.Do("tap base_datalist 0");
            screen = phone.Screen();
            Assert.Contains($"cocNumber TextView \"COC No. COC-{approved}\"", screen);
            Assert.Contains("\"2 Sample Points\"", screen);
            phone.Do("tap requestCoc");
            Assert.Contains("toast: COC request is being processed.", phone.Screen());
        }

        /// <summary>
        /// Sends a PUT of the COC with the name Wharf, matrix 1 and the given status, as the
        /// project manager.
        /// </summary>
        private static void Finish(ServerApi pm, long coc, string status)
        {
            pm.Send(HttpMethod.Put, $"{ServerApi.Project}/{coc}", new { name = "Wharf", matrixIds = new[] { 1 }, status });
        }
    }
}
