/*
 * Tests how edits made to one sample point on both the phone and the server are reconciled. The
 * theory builds two in-memory copies of a point and checks that ConflictResult lists, for each
 * copy, only the fields that differ. The facts set up a real conflict through Conflict, which
 * edits a COC's first point on an offline phone while another user changes it through the API,
 * then reconnects. Each fact then resolves the conflict and checks the outcome on the phone or
 * through the REST API.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels;
using Xunit;

namespace NorviZo.Tests
{
    public class SyncConflictTests
    {
        /// <summary>
        /// The times row changes only the server's LastModifiedDateTime and expects empty diffs on
        /// both sides.
        /// </summary>
        [Theory]
        [InlineData("fields", "Name: P-1\n\nOn hold: True", "Name: P-1 north\n\nOn hold:")]
        [InlineData("contamination", "Is Highly Contaminated:", "Is Highly Contaminated: False")]
        [InlineData("times", "", "")]
        public void EachCopyListsOnlyTheFieldsThatDiffer(string change, string localDiff, string serverDiff)
        {
            var local = Point("P-1");
            var server = Point("P-1");
            server.LastModifiedDateTime = DateTime.UtcNow;
            if (change == "fields")
            {
                server.Name = "P-1 north";
                local.Onhold = true;
            }
            else if (change == "contamination")
            {
                // Only the server copy gets a Contamination, so both sides list Is Highly
                // Contaminated, with no value on the local side.
                server.Contamination = new SamplePointContamination { IsHighlyContaminated = false };
            }

            var conflict = new ConflictsViewModel.ConflictResult<SamplePoint>(server, local);

            // Carriage returns are stripped so the expected texts hold whatever line ending the
            // diff uses.
            Assert.Equal(localDiff, conflict.LocalVersionDiff.Replace("\r", ""));
            Assert.Equal(serverDiff, conflict.ServerVersionDiff.Replace("\r", ""));
        }

        [Fact]
        public void PointAddedOnTheServerMeanwhileJoinsTheCoc()
        {
            using var server = new Server();
            using var pm = new ServerApi(server, "pm@norvizo.test", "manager123");
            var coc = pm.CreateCoc("Wharf A", "P-1");
            // While the conflict is pending, the sampler also adds point P-3 to the same COC on
            // the server.
            using var phone = Conflict(server, pm, coc, sampler =>
                sampler.Send(HttpMethod.Post, $"{ServerApi.Project}/{coc}/samplepoint", new[] { new { name = "P-3", additional = new { matrixId = 1 } } }));

            // Keeping the local copy does not drop P-3; after leaving and reopening the COC, its
            // points include it.
            phone.Do("tap recyclerView 0 UseLocalVersionButton");
            phone.Do("tap done");
            phone.Do("back");
            phone.Do("tap recyclerView 0 projectItem_viewbutton");
            phone.Do("tap recyclerView 1");

            Assert.Contains("samplePtName TextView \"P-3\"", phone.Screen());
        }

        [Fact]
        public void ChoiceSavedOfflineGoesUpWithTheNextSync()
        {
            using var server = new Server();
            using var pm = new ServerApi(server, "pm@norvizo.test", "manager123");
            var coc = pm.CreateCoc("Wharf A", "P-1");
            using var phone = Conflict(server, pm, coc, sampler => { });

            phone.Do("tap recyclerView 0 UseLocalVersionButton");
            phone.Do("net off");
            // The choice is made while offline, so it has to go up with the sync that reconnecting
            // starts.
            phone.Do("tap done");
            // The projects screen stays busy a moment after the conflicts close and syncs no reconnect meanwhile.
            Thread.Sleep(1000);
            phone.Do("net on");

            Assert.DoesNotContain("ConflictsActivity", phone.Screen());
            var stored = pm.Send(HttpMethod.Get, $"api/sampleevent/{coc}")["samplePoints"][0];
            // The local version won: the phone's onHold is stored and the sampler's description is
            // gone.
            Assert.True((bool)stored["onHold"]);
            Assert.Null(stored["description"]);
        }

        /// <summary>
        /// The project manager holds the COC's first point offline while the sampler describes it
        /// on the server and does more; on reconnecting, the conflicts screen is up.
        /// </summary>
        private static Phone Conflict(Server server, ServerApi pm, long coc, Action<ServerApi> meanwhile)
        {
            var phone = new Phone(server);
            phone.SignInToProjects("pm@norvizo.test", "manager123");
            phone.Do("tap recyclerView 0 projectItem_viewbutton");
            phone.Do("tap recyclerView 1");
            phone.Do("net off");
            phone.Do("tap samplePointsList 0");
            // The switch at dataView 6 is the field the server later stores as onHold.
            phone.Do("tap dataView 6 switchBtn");
            phone.Do("back");
            using var sampler = new ServerApi(server, "sampler@norvizo.test", "sampler123");
            var point = pm.Send(HttpMethod.Get, $"api/sampleevent/{coc}")["samplePoints"][0];
            // The PUT carries a description and a fresh lastModifiedDateTime, so the server copy
            // now differs from the phone's.
            sampler.Send(HttpMethod.Put, $"{ServerApi.Project}/{coc}/samplepoint", new[]
            {
                new { id = (long)point["id"], name = "P-1", description = "Moved to the jetty", additional = new { matrixId = 1 }, lastModifiedDateTime = DateTime.UtcNow },
            });
            // meanwhile runs on the sampler's session before the phone reconnects, so its changes
            // are on the server when the phone syncs.
            meanwhile(sampler);
            // Back online, the sync finds both copies changed and opens the conflicts screen. The
            // returned phone is disposed by the caller's using.
            phone.Do("net on");
            Assert.Contains("ConflictsActivity", phone.Screen());
            return phone;
        }

        /// <summary>
        /// Each call builds a new copy with the same Id and name, empty analysis and bottle lists,
        /// and Modified an hour back, so a test's own changes make the differences.
        /// </summary>
        private static SamplePoint Point(string name) => new SamplePoint
        {
            Id = 5001,
            Name = name,
            SelectedAnalysis = new List<SelectedSamplePointAnalysisGroup>(),
            BottleCollections = new List<SamplePointBottleCollectionInfo>(),
            Modified = DateTime.UtcNow.AddHours(-1),
        };
    }
}
