/*
 * Checks that the support views are requested with their keys, both fire-and-forget and with a
 * callback that returns the answer's deepLinkUrl, or null when the answer has none.
 */
using System.Linq;
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J15_SupportTests
    {
        public J15_SupportTests()
        {
            Sdk.Simulation();
        }

        static int Count(string uri)
        {
            // Counts recorded requests for one URI under a lock on the list, since requests are
            // recorded from other threads while the test polls.
            lock (Recorder.requests)
                return Recorder.requests.Count(r => r.Item1 == uri);
        }

        [Fact]
        public void SupportViewsAreRequestedWithTheirKeys()
        {
            NZSupport.ShowCSView();
            NZSupport.ShowNoticeView();
            NZSupport.ShowNoticeView("policy");
            NZSupport.ShowEventView("spring-event");
            // The views are opened without callbacks, so the test polls until each expected count
            // is reached; the two notice requests come from the keyless call and the keyed call.
            Sdk.Until(() => Count("Valrinor://Support.showNoticeView") == 2 && Count("Valrinor://Support.showCSView") == 1 && Count("Valrinor://Support.showEventView") == 1);
            Assert.Equal("spring-event", Sdk.Sent("Valrinor://Support.showEventView")["eventKey"]);
            // The exact JSON body shows that the keyed call sends noticeKey and nothing else.
            Assert.Contains(Recorder.requests, r => r.Item2 == "{\"noticeKey\":\"policy\"}");

            Sdk.Answer("Valrinor://Support.showNoticeView", "[200, \"Success\", {\"deepLinkUrl\": \"game://shop\"}]");
            Assert.Equal("game://shop", Sdk.Wait<NZResult<string>>(done => NZSupport.ShowNoticeView(done)).content);
            Sdk.Answer("Valrinor://Support.showNoticeView", "[200, \"Success\", {}]");
            Assert.Null(Sdk.Wait<NZResult<string>>(done => NZSupport.ShowNoticeView(done)).content);
        }
    }
}
