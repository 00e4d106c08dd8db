/*
 * Drives the team screen end to end by sending text commands to a Phone attached to a Server and
 * matching the Phone's text screen dump, and separately checks the email rule. Each test creates
 * its own Server, so invitations, suspensions and output never carry over between tests. The team
 * tests sign in and open side-menu entry 3 before any team command.
 */
using System.Text.RegularExpressions;
using NorviZo.Validations;
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class TeamTests
    {
        [Fact]
        public void ProjectManagerInvitesResendsSuspendsReactivatesAndCalls()
        {
            using var server = new Server();
            using var pm = new Phone(server);
            pm.SignInToProjects("pm@norvizo.test", "manager123");
            pm.Do("tap menuButton");
            pm.Do("tap sideMenu 3");
            pm.Do("type base_datalist 1 input_editText new.hand");
            // An address without a domain keeps Send disabled, and the dump writes that flag after
            // the button text.
            Assert.Contains("add_EmailBtn Button \"Send\" disabled", pm.Screen());
            pm.Do("type base_datalist 1 input_editText new.hand@client.test");
            pm.Do("tap base_datalist 1 add_EmailBtn");
            // The invite adds a sixth list row holding the address; row 1 is the input row and row
            // 4 is Sam Lee.
            Assert.Contains("[6] LinearLayout\n        Email TextView \"new.hand@client.test\"", pm.Screen());
            pm.Do("tap base_datalist 4 TickImage");
            Assert.Contains("MessageView TextView \"Suspend Sam Lee\"", pm.Screen());
            pm.Do("tap suspend_btn");
            pm.Do("tap base_datalist 6 ResendBtn");
            // Two matches are expected because the invite and the resend each write one invitation
            // for this address to the server output.
            Assert.Equal(2, Regex.Matches(server.Output, "\"type\":\"invitation\",\"to\":\"new.hand@client.test\"").Count);
            Assert.Contains("UserStatus TextView \"Suspended\"", pm.Screen());
            // A second phone on the same account reads the status from the server, so this shows
            // the suspension was stored there and not only on the first phone.
            using (var other = new Phone(server))
            {
                other.SignInToProjects("pm@norvizo.test", "manager123");
                other.Do("tap menuButton");
                other.Do("tap sideMenu 3");
                Assert.Contains("UserStatus TextView \"Suspended\"", other.Screen());
            }

            pm.Do("tap base_datalist 4 UserStatus");
            Assert.Contains("MessageView TextView \"Activate Sam Lee\"", pm.Screen());
            // The same suspend_btn confirms both the suspend and the activate dialogs.
            pm.Do("tap suspend_btn");
            pm.Do("tap base_datalist 4 PhoneParent");
            var screen = pm.Screen();
            // The trailing newline requires the line to end after the status text, so a following
            // flag such as disabled would fail the match.
            Assert.Contains("UserStatus TextView \"Active\"\n", screen);
            // Tapping row 4's phone area sends a dial intent with that member's number, and the
            // dump records the sent intent.
            Assert.Contains("sent: Intent { act=android.intent.action.DIAL dat=tel:0400333444 }", screen);
        }

        /// <summary>
        /// The three cases are refused for different reasons: an existing member, a sampler account
        /// that gets an authorisation error, and no network.
        /// </summary>
        [Theory]
        [InlineData("pm@norvizo.test", "manager123", "• sampler@norvizo.test is already a member of your team.", "type base_datalist 1 input_editText sampler@norvizo.test", "tap base_datalist 1 add_EmailBtn")]
        [InlineData("sampler@norvizo.test", "sampler123", "Authorisation error.", "tap base_datalist 4 TickImage", "tap suspend_btn")]
        [InlineData("pm@norvizo.test", "manager123", "Please check your internet connection", "net off", "tap base_datalist 4 TickImage", "tap suspend_btn")]
        public void ATeamChangeTheServerRefusesShowsWhyAndChangesNothing(string email, string password, string message, params string[] commands)
        {
            using var server = new Server();
            using var phone = new Phone(server);
            phone.SignInToProjects(email, password);
            phone.Do("tap menuButton");
            phone.Do("tap sideMenu 3");
            foreach (var command in commands)
            {
                phone.Do(command);
            }
            Assert.Contains($"errorMessage TextView \"{message}\"", phone.Screen());

            phone.Do("tap buttonOk");
            var screen = phone.Screen();
            // After the error is dismissed, Sam Lee is still Active and no sixth row exists, so
            // the refused change altered nothing.
            Assert.Contains("UserStatus TextView \"Active\"\n", screen);
            Assert.DoesNotContain("[6]", screen);
        }

        /// <summary>
        /// Surrounding spaces are accepted, while a missing domain dot, an inner space, a doubled
        /// at sign and empty input all fail.
        /// </summary>
        [Theory]
        [InlineData("new.hand@client.test", true)]
        [InlineData(" new.hand@client.test ", true)]
        [InlineData("new.hand@client", false)]
        [InlineData("new hand@client.test", false)]
        [InlineData("new.hand@@client.test", false)]
        [InlineData("", false)]
        public void InvitedAndNotifiedAddressesMustBeEmailAddresses(string address, bool valid)
        {
            var email = new ValidatingProperty<string>();
            email.Validations.Add(new IsValidEmailRule<string> { ValidationMessage = "Not a valid email address." });

            email.Value = address;

            Assert.Equal(valid, email.IsValid);
            // Errors is empty when the value is valid and holds exactly the rule's message when it
            // is not.
            Assert.Equal(valid ? new string[0] : new[] { "Not a valid email address." }, email.Errors);
        }
    }
}
