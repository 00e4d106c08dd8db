/*
 * Signs a sampler in to the South region and opens the fourth side-menu entry. Checks that a web
 * view shows the region's pocket guide PDF from the server, and that the lab contact's phone and
 * email taps each send an intent.
 */
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class PocketGuideTests
    {
        [Fact]
        public void PocketGuideOpensAndTheLabContactIsCalledAndMailed()
        {
            using var server = new Server();
            using var sampler = new Phone(server);
            sampler.SignInToProjects("sampler@norvizo.test", "sampler123", "South");
            sampler.Do("tap menuButton");
            sampler.Do("tap sideMenu 4");
            // The server URL and the file path are URL-encoded into the viewer's file parameter,
            // so the slash before the file name appears as %2F.
            Assert.Contains($"pocketguide_webview WebView url file:///android_asset/pdfjs/web/viewer.html?file={System.Net.WebUtility.UrlEncode(server.Url)}files%2Fpocket-guide-south.pdf", sampler.Screen());

            sampler.Do("tap menuButton");
            sampler.Do("tap txtPhoneContact");
            sampler.Do("tap txtEmailContact");
            var screen = sampler.Screen();
            Assert.Contains("sent: Intent { act=android.intent.action.DIAL dat=tel:0255501234 }", screen);
            Assert.Contains("sent: Intent { act=android.intent.action.SENDTO dat=mailto:dana.moss@lab.norvizo.test }", screen);
        }
    }
}
