/*
 * Checks how NZInfodesk.currentInfodesk maps the getCurrentInfodesk answer onto enums, strings,
 * the app option map and the notice list. It also checks which defaults fill in when fields are
 * empty, missing or null. A failed answer gives a null infodesk rather than an object filled with
 * defaults. RegisterWhitelist is checked in both forms for the device nickname it sends.
 */
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J06_InfodeskTests
    {
        public J06_InfodeskTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void CurrentInfodeskIsReadWithItsNoticesAndOptions()
        {
            // The wire names differ from the properties: appVerStatus, svcStatus, verRecent and
            // msg map to appUpdateStatus, appServiceStatus, appLatestVersion and message. Enum
            // strings in lower or camel case, such as updateRequired and terminate, map onto the
            // enum members.
            Sdk.Answer("Valrinor://Infodesk.getCurrentInfodesk", "[200, \"Success\", {\"infodesk\": {\"appVerStatus\": \"updateRequired\", \"svcStatus\": \"Close\", \"verRecent\": \"3.1.0\", \"marketUrl\": \"market://game\", \"appOption\": {\"termsOfServiceUrl\": \"https://terms\"}, \"notices\": [{\"noticeId\": \"n1\", \"msg\": \"Maintenance at 4\", \"link\": \"https://notice\", \"displayRule\": \"daily\", \"actionOnClose\": \"terminate\"}]}}]");
            var infodesk = NZInfodesk.currentInfodesk;

            Assert.Equal(NZInfodesk.NZInfodeskAppUpdateStatus.UpdateRequired, infodesk.appUpdateStatus);
            Assert.Equal(NZInfodesk.NZInfodeskAppServiceStatus.Close, infodesk.appServiceStatus);
            Assert.Equal("3.1.0", infodesk.appLatestVersion);
            Assert.Equal("market://game", infodesk.marketUrl);
            Assert.Equal("https://terms", infodesk.appOption.Get("termsOfServiceUrl"));
            // Get on appOption returns null for a key the answer did not contain instead of
            // throwing.
            Assert.Null(infodesk.appOption.Get("missing"));
            var notice = Assert.Single(infodesk.notices);
            Assert.Equal("n1", notice.noticeId);
            Assert.Equal("Maintenance at 4", notice.message);
            Assert.Equal("https://notice", notice.link);
            Assert.Equal(NZInfodesk.NZInfodeskNotice.NZDisplayRule.Daily, notice.displayRule);
            Assert.Equal(NZInfodesk.NZInfodeskNotice.NZActionOnClose.Terminate, notice.actionOnClose);

            Assert.Equal(200, Sdk.Worker(() => NZInfodesk.RegisterWhitelist("qa-phone")).code);
            Assert.Equal("qa-phone", Sdk.Sent("Valrinor://Infodesk.registerWhitelist")["deviceNickname"]);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZInfodesk.RegisterWhitelist("qa-phone", done)).code);
        }

        [Fact]
        public void EmptyOrMissingNoticesDefaultsAndAFailedAnswer()
        {
            Sdk.Answer("Valrinor://Infodesk.getCurrentInfodesk", "[200, \"Success\", {\"infodesk\": {\"appVerStatus\": \"noNeedToUpdate\", \"notices\": []}}]");
            var infodesk = NZInfodesk.currentInfodesk;
            Assert.Empty(infodesk.notices);
            // noNeedToUpdate reads as Latest, a missing svcStatus defaults to Open, and a missing
            // verRecent defaults to 0.0.0.
            Assert.Equal(NZInfodesk.NZInfodeskAppUpdateStatus.Latest, infodesk.appUpdateStatus);
            Assert.Equal(NZInfodesk.NZInfodeskAppServiceStatus.Open, infodesk.appServiceStatus);
            Assert.Equal("0.0.0", infodesk.appLatestVersion);

            // A missing notices key and an explicit null both yield an empty list, so callers can
            // iterate notices without a null check.
            Sdk.Answer("Valrinor://Infodesk.getCurrentInfodesk", "[200, \"Success\", {\"infodesk\": {\"verRecent\": \"3.2.0\"}}]");
            Assert.Empty(NZInfodesk.currentInfodesk.notices);
            Sdk.Answer("Valrinor://Infodesk.getCurrentInfodesk", "[200, \"Success\", {\"infodesk\": {\"notices\": null, \"appOption\": null}}]");
            Assert.Empty(NZInfodesk.currentInfodesk.notices);

            Sdk.Answer("Valrinor://Infodesk.getCurrentInfodesk", "[503, \"Unavailable\", {}]");
            Assert.Null(NZInfodesk.currentInfodesk);
        }
    }
}
