/*
 * Drives the app's COC screens end to end against a fresh in-memory server in each test, and calls
 * the CSV sample-point parser directly. The screen tests give the phone text commands and read its
 * screen dump. They check both the message shown and what the server holds afterwards, so a
 * refused form must leave the server unchanged. The CSV test feeds malformed files to
 * SamplePointHelper with one water matrix selected and compares the exact error text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class CocRulesTests
    {
        [Theory]
        [InlineData("", true, "• A site name is required.")]
        [InlineData("Site", false, "• At least 1 sample type must be selected.")]
        [InlineData("Site", true, "Number of sample points must be a number", "")]
        public void CreateRefusesAnIncompleteCoc(string site, bool water, string message, string points = null)
        {
            using var server = new Server();
            using var phone = Coc.OpenProject(server);
            phone.Do("tap recyclerView 0");
            // With an empty site the command ends in a space and enters nothing, which gives the
            // first case's missing-name message.
            phone.Do($"type recyclerView 4 input_editText {site}");
            if (water)
            {
                phone.Do("tap recyclerView 8");
            }
            // Points defaults to null, which skips these steps. The third case passes an empty
            // string, so the field is opened and left blank, and a blank field is not a number.
            if (points != null)
            {
                phone.Do("tap recyclerView 13 firstButton");
                phone.Do($"type recyclerView 14 input_editText {points}");
            }

            phone.Do("tap actionButton");

            var screen = phone.Screen();
            Assert.Contains("CreateSampleEventActivity", screen);
            Assert.Contains("toast: " + message, screen);
            // The server must still list only Harbour wharf, so no refused form reached it.
            Assert.Equal(new[] { "Harbour wharf" }, Coc.ServerEventNames(server));
        }

        [Theory]
        [InlineData("Name,SampleType\nA,W\n", "CSV error on row 1. Header missing. The current format is `Name, SampleType, Matrix, SoilDepthMin, SoilDepthMax`")]
        [InlineData(Head + "A,W,,,\n,W,,,\n", "CSV error on row 3. Sample name must be specified")]
        [InlineData(Head + "A,X,,,\n", "CSV error on row 2. Matrix code `X` isn't included in the sample type selection.")]
        [InlineData(Head + "A,W,TS,,\n", "CSV error on row 2. Sub-Matrix code `TS` doesn't match the specified matrix. Available options are GW, SW")]
        [InlineData(Head + "A,,GW,,\n", "CSV error on row 2. A sub-matrix code was provided without specifying a matrix code.")]
        [InlineData(Head + "A,W,,0.5,\n", "CSV error on row 2. `Soil` matrix must be specified while including a soil depth value.")]
        public void CsvRowErrorsNameTheRow(string csv, string message)
        {
            // Only matrix W is selected. Its sub-matrix codes GW and SW are the options the
            // mismatch message lists. With no soil matrix selected, any depth value must fail.
            var water = new Matrice
            {
                Matrix = new Matrix { Id = 1, Code = "W", Description = "Water" },
                Submatrices = new List<SubMatrixInfo> { new SubMatrixInfo { Id = 11, Code = "GW" }, new SubMatrixInfo { Id = 12, Code = "SW" } },
            };
            using var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(csv)));

            // Assert.Throws requires exactly System.Exception, so a helper that failed with a
            // subclass would fail this test.
            var error = Assert.Throws<Exception>(() => SamplePointHelper.GetSamplePointNamesFromCSVFile(
                reader, new[] { new SelectedMatriceItemWrapper(water, null) }, new NoLogger()));

            Assert.Equal(message, error.Message);
        }

        /// <summary>
        /// Every case but the first starts with this full header, which makes the header row 1 and
        /// the first data line row 2. The blank name on the second data line is therefore reported
        /// on row 3.
        /// </summary>
        private const string Head = "Name,SampleType,Matrix,SoilDepthMin,SoilDepthMax\n";

        [Theory]
        // A COC created offline has no date until it syncs, so it is listed after the seeded COC-901.
        [InlineData("sampler@norvizo.test", "sampler123", "net off", "net off", 2, "All sample points must be synced before editing COC")]
        [InlineData("pm@norvizo.test", "manager123", "net on", "net off", 1, "Cannot edit a sample event when you are offline.")]
        public void EditNeedsTheCocInStepWithTheServer(string email, string password, string whileCreating, string whileEditing, int row, string message)
        {
            using var server = new Server();
            using var phone = Coc.OpenProject(server, email, password);
            // The first case creates and edits offline. The second creates online and only then
            // goes offline, so only there does the new COC reach the server before the edit is
            // tried.
            phone.Do(whileCreating);
            Coc.CreateBlank(phone, "Quay", 1);
            phone.Do("tap ok");
            phone.Do(whileEditing);
            phone.Do($"tap recyclerView {row}");

            // Menu entry 2 of the chosen COC must show the refusal and must not open the edit
            // screen.
            Coc.Menu(phone, 2);

            var screen = phone.Screen();
            Assert.Contains(message, screen);
            Assert.DoesNotContain("EditSampleEventActivity", screen);
        }

        /// <summary>
        /// Discards every log call, so the CSV helper can run without the app's logging.
        /// </summary>
        private sealed class NoLogger : ILogger
        {
            public void Debug(string message)
            {
            }

            public void Warning(string message)
            {
            }

            public void Error(string message, Exception exception)
            {
            }
        }
    }
}
