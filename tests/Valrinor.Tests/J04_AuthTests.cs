/*
 * Covers NZAuth: the login, connect, authorize, logout, unauthorize, unregister and
 * request-unregister calls in blocking and callback forms, and the account properties read from
 * canned answers. The integrated facebook IDP is driven through the Facebook test class, whose
 * accepts flag decides whether its sign-in succeeds or is canceled. A login that reaches it sends
 * the IDP's account to Auth.authorize, stores the IDP code in PlayerPrefs under NZ_LastIdpCode and
 * keeps NZAuth.unityAccount. Logout and unregister clear both, while a canceled or refused sign-in
 * leaves them as they were. Because this state is static, each test resets it in finally.
 */
using System.Collections.Generic;
using UnityEngine;
using Valrinor.SDK;
using Valrinor.SDK.IDP;
using Valrinor.SDK.Internal.IDP;
using Xunit;

namespace Valrinor.Tests
{
    public class J04_AuthTests
    {
        public J04_AuthTests()
        {
            Sdk.Simulation();
            // accepts is static, so the constructor sets it back to true before each test in case
            // an earlier test left it false.
            Facebook.accepts = true;
        }

        [Fact]
        public void AuthCallsSendTheirRequestsAndReadTheAccount()
        {
            Assert.Equal(200, Sdk.Worker(() => NZAuth.Login("google")).code);
            Assert.Equal("google", Sdk.Sent("Valrinor://Auth.login")["idpCode"]);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZAuth.Login("zd3", done)).code);
            Assert.Equal(200, Sdk.Worker(() => NZAuth.Connect("google")).code);
            Assert.Equal("google", Sdk.Sent("Valrinor://Auth.connect")["idpCode"]);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZAuth.Connect("google", done)).code);

            // The oculus account carries nonce and oculusAppId besides the common fields. The sent
            // dictionary is expected to hold both, and also a uuid key whose value is null because
            // none was given.
            var account = new NZIdpAccount(new Dictionary<string, object> { { "idpCode", "oculus" }, { "userId", "o-7" }, { "accessToken", "o-token" }, { "nonce", "n-1" }, { "oculusAppId", "app-9" } });
            Assert.Equal(200, Sdk.Worker(() => NZAuth.Authorize(account)).code);
            var sent = (Dictionary<string, object>)Sdk.Sent("Valrinor://Auth.authorize")["account"];
            Assert.Equal("o-7", sent["userId"]);
            Assert.Equal("n-1", sent["nonce"]);
            Assert.Equal("app-9", sent["oculusAppId"]);
            Assert.Null(sent["uuid"]);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZAuth.Authorize(account, done)).code);

            // Each method group converts to Func<NZResult>, which selects the parameterless
            // blocking overload of that call.
            foreach (var call in new System.Func<NZResult>[] { NZAuth.Logout, NZAuth.Unauthorize, NZAuth.Unregister, NZAuth.RequestUnregister })
                Assert.Equal(200, Sdk.Worker(call).code);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZAuth.Logout(done)).code);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZAuth.Unauthorize(done)).code);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZAuth.Unregister(done)).code);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZAuth.RequestUnregister(done)).code);
            Assert.NotNull(Sdk.Sent("Valrinor://Auth.requestUnregister"));

            Sdk.Answer("Valrinor://Auth.getIdpAccount", "[200, \"Success\", {\"idpAccount\": {\"idpCode\": \"google\", \"userId\": \"g-1\", \"accessToken\": \"g-token\"}}]");
            Sdk.Answer("Valrinor://Auth.isAuthorized", "[200, \"Success\", {\"isAuthorized\": true}]");
            // accessToken and valrinorAccessToken are separate fields of the same answer, and the
            // asserts below show that each property reads its own field.
            Sdk.Answer("Valrinor://Auth.getValrinorAccessToken", "[200, \"Success\", {\"accessToken\": \"old\", \"valrinorAccessToken\": \"v-token\"}]");
            Assert.Equal("g-1", NZAuth.idpAccount.idpUserId);
            Assert.Equal("g-token", NZAuth.account.idpAccessToken);
            Assert.True(NZAuth.isAuthorized);
            Assert.Equal("v-token", NZAuth.valrinorAccessToken);
            Assert.Equal("old", NZAuth.accessToken);

            // A null idpAccount in a successful answer reads as a null property rather than as an
            // empty account.
            Sdk.Answer("Valrinor://Auth.getIdpAccount", "[200, \"Success\", {\"idpAccount\": null}]");
            Assert.Null(NZAuth.idpAccount);
        }

        [Fact]
        public void TheIntegratedIdpSignsInThroughTheGamesIdpClass()
        {
            try
            {
                // With signedIn false, the Facebook class is expected to sign in first. The
                // account it yields is then sent to Auth.authorize with userId fb-user.
                Facebook.signedIn = false;
                Assert.Equal(200, Sdk.Worker(() => NZAuth.Login("facebook")).code);
                var sent = (Dictionary<string, object>)Sdk.Sent("Valrinor://Auth.authorize")["account"];
                Assert.Equal("fb-user", sent["userId"]);
                Assert.Equal("facebook", PlayerPrefs.GetString("NZ_LastIdpCode", null));
                Assert.NotNull(NZAuth.unityAccount);

                Assert.Equal(200, Sdk.Worker(() => NZAuth.Logout()).code);
                Assert.NotNull(Sdk.Sent("Valrinor://Auth.unauthorize"));
                Assert.Null(NZAuth.unityAccount);
                Assert.Null(PlayerPrefs.GetString("NZ_LastIdpCode", null));

                // Connecting with the integrated IDP sends the IDP's account, including its access
                // token, to Auth.connectWithAccount.
                Assert.Equal(200, Sdk.Wait<NZResult>(done => NZAuth.Connect("facebook", done)).code);
                Assert.Equal("fb-token", ((Dictionary<string, object>)Sdk.Sent("Valrinor://Auth.connectWithAccount")["account"])["accessToken"]);
                Assert.Equal(200, Sdk.Worker(() => NZAuth.Unregister()).code);
                Assert.Null(NZAuth.unityAccount);
            }
            finally
            {
                NZAuth.unityAccount = null;
                PlayerPrefs.DeleteKey("NZ_LastIdpCode");
            }
        }

        [Fact]
        public void ACanceledOrRefusedIdpSignInIsNotKept()
        {
            Facebook.accepts = false;
            Assert.Equal(NZResult.NZResultCode.UserCanceled, Sdk.Worker(() => NZAuth.Login("facebook")).code);

            Facebook.accepts = true;
            // A server that refuses the authorize request must also leave the IDP not authorized
            // and unityAccount null, so a rejected sign-in is kept on neither side.
            Sdk.Answer("Valrinor://Auth.authorize", "[401, \"Auth failure\", {}]");
            try
            {
                Assert.Equal(401, Sdk.Wait<NZResult>(done => NZAuth.Login("facebook", done)).code);
                Assert.False(IntegratedIDProvider.Create(NZIdpAccount.NZIdpCode.Facebook).isAuthorized);
                Assert.Null(NZAuth.unityAccount);
            }
            finally
            {
                Sdk.Answer("Valrinor://Auth.authorize", "[200, \"Success\", {}]");
                PlayerPrefs.DeleteKey("NZ_LastIdpCode");
            }

            // This login succeeds first, so the canceled Connect below has an existing
            // unityAccount that it must leave as the very same object.
            Assert.Equal(200, Sdk.Worker(() => NZAuth.Login("facebook")).code);
            var account = NZAuth.unityAccount;
            try
            {
                Facebook.accepts = false;
                Assert.Equal(NZResult.NZResultCode.UserCanceled, Sdk.Wait<NZResult>(done => NZAuth.Connect("facebook", done)).code);
                Assert.Same(account, NZAuth.unityAccount);
            }
            finally
            {
                Facebook.accepts = true;
                NZAuth.unityAccount = null;
                PlayerPrefs.DeleteKey("NZ_LastIdpCode");
            }
        }
    }
}
