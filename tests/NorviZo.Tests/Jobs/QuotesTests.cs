/*
 * Drives the quotes screen as the project manager. A search narrows the list, and the view button
 * opens the quote PDF. The contact buttons send dial and mail intents, and viewing a quote offline
 * is refused with a message.
 */
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class QuotesTests
    {
        [Fact]
        public void QuotesAreSearchedViewedAndTheirContactReached()
        {
            using var server = new Server();
            using var pm = new Phone(server);
            pm.SignInToProjects("pm@norvizo.test", "manager123");
            pm.Do("tap menuButton");
            pm.Do("tap sideMenu 1");
            pm.Do("type searchText Q-2002");
            var screen = pm.Screen();
            Assert.Contains("quoteName TextView \"Depot soil assessment\"", screen);
            Assert.DoesNotContain("Harbour water monitoring", screen);

            // After the search, row 0 is the only quote left, so its buttons act on the searched
            // quote.
            pm.Do("tap quotesRecyclerView 0 viewbtn");
            Assert.Contains($"url file:///android_asset/pdfjs/web/viewer.html?file={System.Net.WebUtility.UrlEncode(server.Url)}files%2Fquote-2002.pdf", pm.Screen());
            pm.Do("tap done");
            pm.Do("tap quotesRecyclerView 0 phoneContact");
            pm.Do("tap quotesRecyclerView 0 emailContact");
            // The screen read below still holds the intents from the two contact taps, so one read
            // checks them together with the offline refusal.
            pm.Do("net off");
            pm.Do("tap quotesRecyclerView 0 viewbtn");
            screen = pm.Screen();
            Assert.Contains("sent: Intent { act=android.intent.action.DIAL dat=tel:0255509876 }", screen);
            Assert.Contains("sent: Intent { act=android.intent.action.SENDTO dat=mailto:lou.grant@lab.norvizo.test }", screen);
            Assert.Contains("\"Cannot view the quote when you are offline.\"", screen);
        }
    }
}
