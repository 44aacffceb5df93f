/*
 * Exercises the terms API. Two property getters read the simulator answers, and ShowTermsView is
 * fire-and-forget, so its request is awaited by polling. SaveAgreement sends a version with a map
 * of terms codes to booleans, both blocking and with a callback.
 */
using System.Collections.Generic;
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J16_TermsTests
    {
        public J16_TermsTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void TermsAreReadShownAndAgreedTo()
        {
            Sdk.Answer("Valrinor://Terms.hasNewTerms", "[200, \"Success\", {\"hasNewTerms\": true}]");
            Sdk.Answer("Valrinor://Terms.getTermsVersion", "[200, \"Success\", {\"termsVersion\": \"v7\"}]");
            Assert.True(NZTerms.hasNewTerms);
            Assert.Equal("v7", NZTerms.termsVersion);

            NZTerms.ShowTermsView(NZTerms.TermsCodePrivacy);
            Sdk.Until(() => Recorder.requests.Exists(r => r.Item1 == "Valrinor://Terms.showTermsView"));
            // The privacy constant is sent as its code string.
            Assert.Equal("E002", Sdk.Sent("Valrinor://Terms.showTermsView")["termsCode"]);

            var agreements = new Dictionary<string, bool> { { NZTerms.TermsCodeService, true }, { NZTerms.TermsCodePushNight, false } };
            Assert.Equal(200, Sdk.Worker(() => NZTerms.SaveAgreement("v7", agreements)).code);
            var sent = Sdk.Sent("Valrinor://Terms.saveAgreement");
            Assert.Equal("v7", sent["termsVersion"]);
            // Agreement values keyed by the code constants arrive as a nested dictionary; the
            // push-night code is N003 and keeps its false value.
            Assert.Equal(false, ((Dictionary<string, object>)sent["agreements"])["N003"]);
            Sdk.Answer("Valrinor://Terms.saveAgreement", "[400, \"Bad version\", {}]");
            // An error answer's code reaches the callback unchanged.
            Assert.Equal(400, Sdk.Wait<NZResult>(done => NZTerms.SaveAgreement("v6", agreements, done)).code);
            Sdk.Answer("Valrinor://Terms.saveAgreement", "[200, \"Success\", {}]");
        }
    }
}
