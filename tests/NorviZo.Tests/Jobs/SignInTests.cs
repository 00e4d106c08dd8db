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

            phone.SignIn("pm@norvizo.test", "manager123");

            var screen = phone.Screen();
            Assert.Contains("DashboardActivity", screen);
            Assert.Contains("Harbour foreshore monitoring", screen);
        }
    }
}
