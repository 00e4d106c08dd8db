/*
 * Covers sign-in and the screens around it. The first sign-in passes the location and notification
 * permission screens to reach the dashboard. Other tests cover the register link, the password
 * reset mail, each refusal message, the stay-logged-in choice across restarts, and a second
 * account on the same phone. Checks read the device's screen dumps, the server's printed output,
 * and the files and SQLite store under the phone's data folder. Where one data folder is handed to
 * two Phone instances, the second models the app's next start on that device.
 */
using System.IO;
using SQLite;
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class SignInTests
    {
        [Fact]
        public void ProjectManagerSignsInAndSeesTheProjects()
        {
            using var server = new Server();
            using var phone = new Phone(server);
            Assert.Contains("AuthenticationActivity", phone.Screen());

            // On a fresh phone, sign-in leads to the permission screens, and each request tap
            // moves on to the next.
            phone.SignIn("pm@norvizo.test", "manager123");
            Assert.Contains("LocationServicesPermissionActivity", phone.Screen());
            phone.Do("tap request");
            Assert.Contains("NotificationPermissionActivity", phone.Screen());
            phone.Do("tap request");

            var screen = phone.Screen();
            Assert.Contains("DashboardActivity", screen);
            Assert.Contains("Harbour foreshore monitoring", screen);
            // The server output logs the device registration call with its 204 status.
            Assert.Contains("api/user/device - 204", server.Output);
            // The device registered with the token the Firebase stand-in gave.
            Assert.Contains("\"DeviceUuid\":\"device-", File.ReadAllText(Path.Combine(phone.DataFolder, "accounts.json")));
        }

        [Fact]
        public void RegisterOpensTheRegisterPageInTheBrowser()
        {
            using var server = new Server();
            using var phone = new Phone(server);

            phone.Do("tap btnRegister");

            // Register sends a VIEW intent for the server's register page.
            Assert.Contains($"act=android.intent.action.VIEW dat={server.Url}register", phone.Screen());
        }

        [Fact]
        public void ForgotPasswordSendsTheResetMailAndReturnsToSignIn()
        {
            using var server = new Server();
            using var phone = new Phone(server);
            // The username typed at sign-in is carried over to the reset form's Email field.
            phone.Do("type username sampler@norvizo.test");

            phone.Do("tap forgotPassword");
            Assert.Contains("Email TextInputEditText \"sampler@norvizo.test\"", phone.Screen());
            phone.Do("tap SendResetLinkButton");
            Assert.Contains("okBtnAlert", phone.Screen());
            // The reset mail shows in the server output as a password-reset message to that
            // address.
            Assert.Contains("\"type\":\"password-reset\",\"to\":\"sampler@norvizo.test\"", server.Output);
            phone.Do("tap okBtnAlert");

            var login = phone.Screen();
            Assert.Contains("LoginButton", login);
            Assert.DoesNotContain("okBtnAlert", login);
        }

        /// <summary>
        /// Each row changes one input from a valid sign-in: an empty username, a username without
        /// @, no region, a wrong password, or no network.
        /// </summary>
        [Theory]
        [InlineData("", "manager123", true, "on", "A username is required.")]
        [InlineData("pm", "manager123", true, "on", "Username must be a valid email.")]
        [InlineData("pm@norvizo.test", "manager123", false, "on", "A region must be selected.")]
        [InlineData("pm@norvizo.test", "wrong", true, "on", "Unauthorised user, please check your username and password.")]
        [InlineData("pm@norvizo.test", "manager123", true, "off", "Please check your internet connection.")]
        public void SignInIsRefusedWithItsReason(string email, string password, bool pickRegion, string net, string message)
        {
            using var server = new Server();
            using var phone = new Phone(server);
            // The region is picked by hand rather than through SignIn, so the no-region row can
            // leave it out.
            if (pickRegion)
            {
                phone.Do("tap RegionContainer");
                phone.Do("tap regionList 0");
                phone.Do("tap btnDone");
            }

            phone.Do("type username " + email);
            phone.Do("type password " + password);
            // The network state is set just before the login tap, so only the off row fails on
            // connectivity.
            phone.Do("net " + net);
            phone.Do("tap LoginButton");

            var screen = phone.Screen();
            Assert.Contains(message, screen);
            Assert.DoesNotContain("DashboardActivity", screen);
        }

        [Theory]
        [InlineData("", "An email is required.")]
        [InlineData("pm@norvizo", "Must be a valid email.")]
        public void ForgotPasswordNeedsAValidEmail(string email, string message)
        {
            using var server = new Server();
            using var phone = new Phone(server);
            phone.Do("tap forgotPassword");

            phone.Do("type Email " + email);
            phone.Do("tap SendResetLinkButton");

            Assert.Contains($"txtInputLayoutEmail TextInputLayout error \"{message}\"", phone.Screen());
            // A refused form never reaches the server, so no reset mail is printed.
            Assert.DoesNotContain("password-reset", server.Output);
        }

        [Theory]
        [InlineData(true, "DashboardActivity")]
        [InlineData(false, "AuthenticationActivity")]
        public void StayLoggedInDecidesTheNextStart(bool stayLoggedIn, string nextScreen)
        {
            using var server = new Server();
            // This folder is given to both phones, so the second Phone is the app starting again
            // on the same device.
            var data = Directory.CreateTempSubdirectory("norvizo-phone").FullName;
            // The inner using closes the first app (quit, or a kill after 10 seconds) before the
            // next start reads its data.
            using (var phone = new Phone(server, data))
            {
                Assert.Contains("DashboardActivity", phone.SignInToProjects(stayLoggedIn: stayLoggedIn));
            }

            using var nextStart = new Phone(server, data);
            // Staying logged in reopens the dashboard; otherwise the next start shows sign-in.
            Assert.Contains(nextScreen, nextStart.Screen());
        }

        [Fact]
        public void AUserOfAnotherAccountStartsWithoutTheFirstAccountsData()
        {
            using var server = new Server();
            var data = Directory.CreateTempSubdirectory("norvizo-phone").FullName;
            using (var phone = new Phone(server, data))
            {
                phone.SignInToProjects();
                phone.Do("tap menuButton");
                // Side-menu entry 5, its action button and then logoutbtn sign the first user out.
                phone.Do("tap sideMenu 5");
                phone.Do("tap actionButton");
                phone.Do("tap logoutbtn");
                // The second account's projects list shows none of the first account's Harbour
                // projects.
                Assert.DoesNotContain("Harbour", phone.SignInToProjects("ridge@norvizo.test", "ridge123"));
            }

            // The app's SQLite store is opened directly to show it keeps no User row for the first
            // account.
            using var store = new SQLiteConnection(Path.Combine(data, "Documents", "Library", "Databases", "NorviZo.sqlite"));
            Assert.Equal(0, store.ExecuteScalar<int>("SELECT count(*) FROM User WHERE Email = ?", "pm@norvizo.test"));
        }
    }
}
