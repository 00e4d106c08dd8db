/*
 * Builds a sync conflict. The phone goes offline and puts P-1 on hold, while a sampler's API call
 * rewrites both points. When the phone reconnects, it must show a conflict screen for P-1 only.
 * Each theory case picks one copy, then checks the server's points and the phone's point list.
 */
using System;
using System.Net.Http;
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class ConflictsTests
    {
        /// <summary>
        /// P-1 is put on hold here offline while the sampler describes it on the server; the sampler
        /// also renames P-2, which is unchanged here.
        /// </summary>
        [Theory]
        [InlineData("UseLocalVersionButton", true)]
        [InlineData("UseServerVersionButton", false)]
        public void ConflictingPointIsSettledByTheChosenCopy(string choice, bool keptHold)
        {
            using var server = new Server();
            using var pm = new ServerApi(server, "pm@norvizo.test", "manager123");
            var coc = pm.CreateCoc("Wharf A", "P-1", "P-2");
            using var phone = new Phone(server);
            phone.SignInToProjects("pm@norvizo.test", "manager123");
            phone.Do("tap recyclerView 0 projectItem_viewbutton");
            phone.Do("tap recyclerView 1");
            // With the network off, the hold switch change stays on the phone until net on.
            phone.Do("net off");
            phone.Do("tap samplePointsList 0");
            phone.Do("tap dataView 6 switchBtn");
            phone.Do("tap samplePointsList 1");
            using var sampler = new ServerApi(server, "sampler@norvizo.test", "sampler123");
            var points = pm.Send(HttpMethod.Get, $"api/sampleevent/{coc}")["samplePoints"];
            // The sampler's update stamps both points with the current UTC time as their last
            // modified time.
            var now = DateTime.UtcNow;
            sampler.Send(HttpMethod.Put, $"{ServerApi.Project}/{coc}/samplepoint", new object[]
            {
                new { id = (long)points[0]["id"], name = "P-1", description = "Moved to the jetty", additional = new { matrixId = 1 }, lastModifiedDateTime = now },
                new { id = (long)points[1]["id"], name = "P-2 renamed", additional = new { matrixId = 1 }, lastModifiedDateTime = now },
            });

            phone.Do("net on");

            var screen = phone.Screen();
            Assert.Contains("ConflictsActivity", screen);
            Assert.Contains("On hold: True", screen);
            Assert.Contains("Description: Moved to the jetty", screen);
            // P-2 changed only on the server, so it is taken over without a conflict entry.
            Assert.DoesNotContain("P-2", screen);
            phone.Do("tap done");
            // Done is refused until a copy has been chosen for the conflicted point.
            Assert.Contains("toast: Each conflicted sample point needs to be addressed.", phone.Screen());
            phone.Do($"tap recyclerView 0 {choice}");
            phone.Do("tap done");
            var stored = pm.Send(HttpMethod.Get, $"api/sampleevent/{coc}")["samplePoints"];
            // Keeping the local copy stores the hold and drops the sampler's description; the
            // server copy does the reverse.
            Assert.Equal(keptHold, (bool?)stored[0]["onHold"] == true);
            Assert.Equal(!keptHold, (string)stored[0]["description"] == "Moved to the jetty");
            phone.Do("tap back");
            phone.Do("tap back");
            phone.Do("tap recyclerView 1");
            screen = phone.Screen();
            Assert.Contains("\"P-2 renamed\"", screen);
            // The renamed P-2 reaches the phone in both cases, but the H status shows only when
            // the hold was kept.
            Assert.Equal(keptHold, screen.Contains("analysisStatus TextView \"H\""));
        }
    }
}
