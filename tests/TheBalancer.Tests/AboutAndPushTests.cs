/*
 * Drives the app through the Device harness and checks the text it prints after each command;
 * every test starts its own device and disposes it through using. The tests cover the About tab,
 * the partner tab that opens a web address and returns to Home, and push messages. A push is a
 * dialog while the app is in front, or a numbered notification once it is at home or closed. The
 * last checks cover the token refresh reaching the app's log.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>The About and Fennolin tabs and push notifications (jobs 47-49) on the device.</summary>
    public class AboutAndPushTests
    {
        [Fact]
        public void TheAboutTabShowsTheTextAndTheVersionOfTheManifest()
        {
            using var device = new Device();
            var about = device.Do("tap About");
            Assert.Contains("Tornenia Fennolin is all about helping you feel balanced", about);
            Assert.Contains("Metabolic Balancer v1.0", about);
            // The tab bar is expected to mark the tab now showing with "(*)".
            Assert.Contains("About (*)", about);
        }

        [Fact]
        public void TheFennolinTabOpensThePartnersAddressAndReturnsToHome()
        {
            using var device = new Device();
            // Leaves Home first, so the welcome text and "Home (*)" found afterwards show a return
            // to Home rather than a tab that was never left.
            device.Do("tap Users");
            var home = device.Do("tap Fennolin");
            Assert.Contains("opened: http://www.fennolin.example/", home);
            Assert.Contains("Welcome to the Metabolic Balancer App", home);
            Assert.Contains("Home (*)", home);
        }

        [Fact]
        public void WithTheAppInFrontAPushAsksInADialogAndMoreOpensTheNotification()
        {
            using var device = new Device();
            // A push command carries title, body and address split by "|"; with an address, the
            // dialog offers More as well as Dismiss.
            Assert.Contains("=== News ===\nFresh recipes\n( More )  ( Dismiss )", device.Do("push News|Fresh recipes|https://news.example/a"));
            Assert.Contains("News\nFresh recipes\n[1] View detail", device.Do("answer More"));
            Assert.Contains("opened: https://news.example/a", device.Do("tap View detail"));
            device.Do("tap Back");

            // An empty address leaves Dismiss as the only button.
            Assert.Contains("=== Hi ===\nNo link\n( Dismiss )\n", device.Do("push Hi|No link|"));
            Assert.DoesNotContain("=== Hi ===", device.Do("answer Dismiss"));

            // An address that does not parse still offers More, but the page it opens has no View
            // detail link.
            device.Do("push Odd|Bad link|not a url");
            var page = device.Do("answer More");
            Assert.Contains("Odd\nBad link\n", page);
            Assert.DoesNotContain("View detail", page);
        }

        [Fact]
        public void OutOfFrontAPushIsANotificationWhoseTapOpensItAndATokenRefreshReachesTheApp()
        {
            using var device = new Device();
            // Sends the app out of front, so the next push becomes notification 1 instead of a
            // dialog.
            device.Do("home");
            Assert.Contains("notification 1: Away: See you soon", device.Do("push Away|See you soon|https://news.example/b"));
            Assert.Contains("Away\nSee you soon\n[1] View detail", device.Do("notification 1"));

            // Closed (its process gone), a message takes the service's "Closed" path: the start opens it.
            device.Do("tap Back");
            Assert.Contains("(the app is closed)", device.Do("back"));
            // Only two fields, so the message has no address key at all.
            Assert.Contains("notification 1: Shut: No url key", device.Do("push Shut|No url key"));
            var page = device.Do("notification 1");
            Assert.Contains("Shut\nNo url key\n", page);
            Assert.DoesNotContain("View detail", page);
            Assert.Contains("Home (*)", device.Do("tap Back"));

            // The app's instance-id service logs the token the phone issued.
            var token = Regex.Match(device.Do("token"), "token: ([0-9a-f]{32})\n").Groups[1].Value;
            Assert.True(device.Logged("MyFirebaseIIDService: Refreshed token: " + token));
        }

        [Fact]
        public void OutOfFrontASecondPushReplacesTheFirstAndItsTapOpensTheSecond()
        {
            using var device = new Device();
            device.Do("home");
            device.Do("push First|Old news|https://news.example/1");
            // The prompt follows straight after notification 1, so no second notification is
            // listed: the new push took the first one's place.
            Assert.Contains("notification 1: Second: New news\n>", device.Do("push Second|New news|https://news.example/2"));
            Assert.Contains("Second\nNew news\n[1] View detail", device.Do("notification 1"));
            Assert.Contains("opened: https://news.example/2", device.Do("tap View detail"));
        }
    }
}
