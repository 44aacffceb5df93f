/*
 * Checks that the in-app web view sends the given url and that its callback form returns the
 * answer's deepLinkUrl. The form without a callback is awaited by polling.
 */
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J17_UtilityTests
    {
        public J17_UtilityTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void TheInAppWebViewOpensTheUrlAndAnswersItsDeepLink()
        {
            Sdk.Answer("Valrinor://Utility.showInAppWebView", "[200, \"Success\", {\"deepLinkUrl\": \"game://event\"}]");
            Assert.Equal("game://event", Sdk.Wait<NZResult<string>>(done => NZUtility.ShowInAppWebView("https://event.example", done)).content);
            Assert.Equal("https://event.example", Sdk.Sent("Valrinor://Utility.showInAppWebView")["url"]);

            // Clearing the recorder makes the poll below see only the request from the
            // callback-free call.
            Recorder.requests.Clear();
            NZUtility.ShowInAppWebView("https://news.example");
            Sdk.Until(() => Recorder.requests.Exists(r => r.Item1 == "Valrinor://Utility.showInAppWebView"));
            Assert.Equal("https://news.example", Sdk.Sent("Valrinor://Utility.showInAppWebView")["url"]);
        }
    }
}
