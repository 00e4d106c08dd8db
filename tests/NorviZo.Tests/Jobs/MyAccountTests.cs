/*
 * Checks the account screen and how the sign-in and the location answer carry over between app
 * starts. Each test reuses one data folder for two Phone instances on the same server, so the
 * second start sees what the first left behind.
 */
using System.IO;
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class MyAccountTests
    {
        [Fact]
        public void MyAccountShowsTheProfileAndLogOutReturnsToSignIn()
        {
            using var server = new Server();
            var data = Directory.CreateTempSubdirectory("norvizo-phone").FullName;
            using (var phone = new Phone(server, data))
            {
                phone.SignInToProjects(stayLoggedIn: true);
                phone.Do("tap menuButton");
                phone.Do("tap sideMenu 5");
                var screen = phone.Screen();
                // Profile fields from the seeded account, each shown as a quoted text value.
                foreach (var shown in new[] { "\"Pat\"", "\"Morgan\"", "\"pm@norvizo.test\"", "\"0400111222\"", "\"Northbridge\"", "\"North\"" })
                {
                    Assert.Contains(shown, screen);
                }

                phone.Do("tap base_datalist 9");
                // Row 9 opens the system settings page for this app.
                Assert.Contains("act=android.settings.APPLICATION_DETAILS_SETTINGS", phone.Screen());

                phone.Do("tap actionButton");
                Assert.Contains("Are you sure you want to logout?", phone.Screen());
                phone.Do("tap logoutbtn");
                Assert.Contains("AuthenticationActivity", phone.Screen());
            }

            // Logging out drops the kept sign-in, so a new start on the same data opens on sign-in
            // despite stayLoggedIn.
            using var nextStart = new Phone(server, data);
            Assert.Contains("AuthenticationActivity", nextStart.Screen());
        }

        [Theory]
        [InlineData("request", "Authorized")]
        [InlineData("skip", "Restricted")]
        public void TheLocationAnswerAfterSignInIsTheAppsPermission(string answer, string status)
        {
            using var server = new Server();
            var data = Directory.CreateTempSubdirectory("norvizo-phone").FullName;
            using (var firstStart = new Phone(server, data))
            {
                firstStart.SignInToProjects(stayLoggedIn: true, location: answer);
            }

            // The phone keeps the answer from one start of the app to the next.
            using var phone = new Phone(server, data);
            phone.Do("tap menuButton");
            phone.Do("tap sideMenu 5");

            // Answering request leads to Authorized and skip leads to Restricted in the Location
            // Services row.
            Assert.Contains($"Title TextView \"Location Services\"\n        Value TextView \"{status}\"", phone.Screen());
        }
    }
}
