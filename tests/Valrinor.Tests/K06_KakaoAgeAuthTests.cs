/*
 * Checks the age-authentication calls against simulated answers: the CI and authenticatedAt
 * properties, the needToShow flag from CheckAgeAuth, the codes of CheckAgeAuthOnLogin, the status
 * parsed by CheckAgeAuthOnPurchase and the ci returned by the dialog. Answers are redefined
 * between calls to move each one to another case.
 */
using Valrinor.SDK;
using Valrinor.SDK.Kakao;
using Xunit;
using Status = Valrinor.SDK.Kakao.NZKakaoAgeAuthManager.NZKakaoAgeAuthStatus;

namespace Valrinor.Tests
{
    public class K06_KakaoAgeAuthTests
    {
        public K06_KakaoAgeAuthTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void AgeChecksAnswerTheirStatus()
        {
            // Both answers are defined before the properties are read, and the reads return
            // exactly these values.
            Sdk.Answer("Valrinor://KakaoUserProfile.getCI", "[200, \"Success\", {\"ci\": \"ci-9\"}]");
            Sdk.Answer("Valrinor://KakaoUserProfile.getAuthenticatedAt", "[200, \"Success\", {\"authenticatedAt\": \"2026-11-30\"}]");
            Assert.Equal("ci-9", NZKakaoAgeAuthManager.CI);
            Assert.Equal("2026-11-30", NZKakaoAgeAuthManager.authenticatedAt);

            Sdk.Answer("Valrinor://KakaoAgeAuthManager.checkAgeAuth", "[200, \"Success\", {\"needToShow\": true}]");
            Assert.True(Sdk.Worker(() => NZKakaoAgeAuthManager.CheckAgeAuth()).content);
            Assert.True(Sdk.Wait<NZResult<bool>>(done => NZKakaoAgeAuthManager.CheckAgeAuth(done)).content);
            // No answer for checkAgeAuthOnLogin is defined yet at this point, and the call still
            // reports 200; only codes are checked for this call.
            Assert.Equal(200, Sdk.Worker(() => NZKakaoAgeAuthManager.CheckAgeAuthOnLogin()).code);
            Sdk.Answer("Valrinor://KakaoAgeAuthManager.checkAgeAuthOnLogin", "[403, \"Too young\", {}]");
            // A 403 answer comes back as the result's code, with the description text of the
            // answer.
            Assert.Equal(403, Sdk.Wait<NZResult>(done => NZKakaoAgeAuthManager.CheckAgeAuthOnLogin(done)).code);

            // Status names match regardless of case: expired and VERIFIED both parse.
            Sdk.Answer("Valrinor://KakaoAgeAuthManager.checkAgeAuthOnPurchase", "[200, \"Success\", {\"ageAuthStatus\": \"expired\"}]");
            Assert.Equal(Status.Expired, Sdk.Worker(() => NZKakaoAgeAuthManager.CheckAgeAuthOnPurchase()).content);
            Sdk.Answer("Valrinor://KakaoAgeAuthManager.checkAgeAuthOnPurchase", "[200, \"Success\", {\"ageAuthStatus\": \"VERIFIED\"}]");
            Assert.Equal(Status.Verified, Sdk.Wait<NZResult<Status>>(done => NZKakaoAgeAuthManager.CheckAgeAuthOnPurchase(done)).content);
            // A failing answer with code 500 leaves the status at None instead of throwing.
            Sdk.Answer("Valrinor://KakaoAgeAuthManager.checkAgeAuthOnPurchase", "[500, \"Error\", {}]");
            Assert.Equal(Status.None, Sdk.Worker(() => NZKakaoAgeAuthManager.CheckAgeAuthOnPurchase()).content);

            // The dialog's content is the ci string taken from the answer.
            Sdk.Answer("Valrinor://KakaoAgeAuthManager.showAgeAuthDialog", "[200, \"Success\", {\"ci\": \"ci-10\"}]");
            Assert.Equal("ci-10", Sdk.Worker(() => NZKakaoAgeAuthManager.ShowAgeAuthDialog()).content);
            Assert.Equal("ci-10", Sdk.Wait<NZResult<string>>(done => NZKakaoAgeAuthManager.ShowAgeAuthDialog(done)).content);
        }
    }
}
