/*
 * Checks the NZInvitation share coupon popup request, and checks that ShowInvitationWebView
 * returns the answered deep link in both its blocking and callback forms.
 */
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J07_InvitationTests
    {
        public J07_InvitationTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void TheInvitationWebViewAnswersItsDeepLink()
        {
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZInvitation.ShowShareCouponPopup(done)).code);
            Assert.NotNull(Sdk.Sent("Valrinor://Invitation.showShareCouponPopup"));

            Sdk.Answer("Valrinor://Invitation.showInvitationWebView", "[200, \"Success\", {\"deepLinkUrl\": \"game://invite/42\"}]");
            Assert.Equal("game://invite/42", Sdk.Worker(() => NZInvitation.ShowInvitationWebView()).content);
            Assert.Equal("game://invite/42", Sdk.Wait<NZResult<string>>(done => NZInvitation.ShowInvitationWebView(done)).content);

            // Code 9001 is expected to come back as UserCanceled. The deep link content stays null
            // because the answer carries none.
            Sdk.Answer("Valrinor://Invitation.showInvitationWebView", "[9001, \"Canceled\", {}]");
            var canceled = Sdk.Worker(() => NZInvitation.ShowInvitationWebView());
            Assert.Equal(NZResult.NZResultCode.UserCanceled, canceled.code);
            Assert.Null(canceled.content);
        }
    }
}
