/*
 * Tests NZApplication.Start against the simulated platform: each test reads Start's answer through
 * its callback, out-parameter or two-argument overloads and checks the SDK state that Start
 * leaves. Tests that change the platform's answers or the saved last IDP code delete the key and
 * put back the success answers in finally, so later tests find Start answering 200 with
 * isAuthorized true.
 */
using System.Threading;
using UnityEngine;
using Valrinor.SDK;
using Valrinor.SDK.IDP;
using Valrinor.SDK.Internal;
using Xunit;

namespace Valrinor.Tests
{
    public class J01_StartTests
    {
        /// <summary>
        /// xUnit makes a new instance for each [Fact], so the simulation is set up again before
        /// every test.
        /// </summary>
        public J01_StartTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void StartCreatesTheSdkObjectLoadsTheSettingsAndAnswersIsAuthorized()
        {
            var result = Sdk.Wait<NZResult<bool>>(done => NZApplication.Start(done));

            Assert.Equal(200, result.code);
            Assert.True(result.content);
            var sdk = Object.FindObjectOfType<NZApplication>();
            Assert.NotNull(sdk.gameObject.GetComponent<NZRetain>());
            Assert.Equal(Valrinor.Base.NZDebug.LogLevel.ERROR, Valrinor.Base.NZDebug.logLevel);
            Assert.IsType<InterfaceBrokerDummy>(((Recorder)InterfaceBroker.impl).inner);

            bool isAuthorized = false;
            var startResult = Sdk.OnMain(() => NZApplication.Start(out isAuthorized));
            Assert.True(startResult.isSuccess && isAuthorized);
            var pair = Sdk.Wait<bool>(done => NZApplication.Start((NZResult r, bool authorized) => done(r.isSuccess && authorized)));
            Assert.True(pair);
        }

        [Fact]
        public void AFailedStartIsNotAuthorized()
        {
            // Code 503 comes with isAuthorized true in its content, yet Start must report false,
            // since a failed start is not authorized.
            Sdk.Answer("Valrinor://Application.start", "[503, \"Maintenance\", {\"isAuthorized\": true}]");
            try
            {
                var result = Sdk.Wait<NZResult<bool>>(done => NZApplication.Start(done));
                Assert.Equal(503, result.code);
                Assert.False(result.content);
            }
            finally
            {
                Sdk.Answer("Valrinor://Application.start", "[200, \"Success\", {\"isAuthorized\": true}]");
            }
        }

        [Fact]
        public void WithTheLastIdpCodeStartAuthorizesTheIntegratedIdpAccount()
        {
            // A saved last IDP code with isAuthorized false makes Start go on to authorize the
            // Facebook account; the Facebook stub gives fb-user and fb-token only while signedIn
            // is true.
            PlayerPrefs.SetString("NZ_LastIdpCode", "facebook");
            Sdk.Answer("Valrinor://Application.start", "[200, \"Success\", {\"isAuthorized\": false}]");
            try
            {
                Facebook.signedIn = true;
                Assert.True(Sdk.Wait<NZResult<bool>>(done => NZApplication.Start(done)).content);
                var account = (System.Collections.Generic.Dictionary<string, object>)Sdk.Sent("Valrinor://Auth.authorize")["account"];
                Assert.Equal("facebook", account["idpCode"]);
                Assert.Equal("fb-user", account["userId"]);
                Assert.Equal("fb-token", account["accessToken"]);

                // When authorize fails, Start gives false, drops the saved IDP code and clears
                // NZAuth.unityAccount.
                Sdk.Answer("Valrinor://Auth.authorize", "[3002, \"Not authorized\", {}]");
                Assert.False(Sdk.Wait<NZResult<bool>>(done => NZApplication.Start(done)).content);
                Assert.Null(PlayerPrefs.GetString("NZ_LastIdpCode", null));
                Assert.Null(NZAuth.unityAccount);

                PlayerPrefs.SetString("NZ_LastIdpCode", "facebook");
                // With Facebook signed out, the saved code no longer yields an authorized start.
                Facebook.signedIn = false;
                Assert.False(Sdk.Wait<NZResult<bool>>(done => NZApplication.Start(done)).content);
            }
            finally
            {
                PlayerPrefs.DeleteKey("NZ_LastIdpCode");
                Sdk.Answer("Valrinor://Auth.authorize", "[200, \"Success\", {}]");
                Sdk.Answer("Valrinor://Application.start", "[200, \"Success\", {\"isAuthorized\": true}]");
                NZAuth.unityAccount = null;
            }
        }
    }
}
