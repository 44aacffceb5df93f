/*
 * Exercises the application lifecycle calls Resume, Pause and RequestPermission in their blocking
 * form, run through Sdk.Worker, and their callback form, run through Sdk.Wait, and checks the
 * payload each call records with Sdk.Sent. A separate test drives NZAsyncManager directly to show
 * that one task throwing does not stop the tasks queued after it. The last test logs in with the
 * facebook IDP and then resumes, checking the token carried in the resume request and that an
 * unauthorize request follows once Facebook.signedIn is cleared. The static sign-in state is reset
 * in finally so later tests start logged out.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Valrinor.SDK;
using Valrinor.SDK.IDP;
using Xunit;

namespace Valrinor.Tests
{
    public class J02_LifecycleTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each fact, so Sdk.Simulation runs before
        /// every test.
        /// </summary>
        public J02_LifecycleTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void ResumePauseAndRequestPermissionAnswerInEachForm()
        {
            Assert.Equal(200, Sdk.Worker(() => NZApplication.Resume()).code);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZApplication.Resume(done)).code);

            var account = new NZIdpAccount(new Dictionary<string, object> { { "idpCode", "google" }, { "userId", "g-1" }, { "accessToken", "g-token" } });
            Assert.Equal(200, Sdk.Worker(() => NZApplication.Resume(account)).code);
            Assert.Equal("g-1", ((Dictionary<string, object>)Sdk.Sent("Valrinor://Application.resume")["account"])["userId"]);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZApplication.Resume(account, done)).code);

            Assert.Equal(200, Sdk.Worker(() => NZApplication.Pause()).code);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZApplication.Pause(done)).code);

            // The canned answer's granted flag becomes the bool content of the result, so both
            // forms below should read true.
            Sdk.Answer("Valrinor://Application.requestPermission", "[200, \"Success\", {\"granted\": true}]");
            Assert.True(Sdk.Worker(() => NZApplication.RequestPermission("camera")).content);
            Assert.Equal("camera", Sdk.Sent("Valrinor://Application.requestPermission")["permission"]);
            Assert.True(Sdk.Wait<NZResult<bool>>(done => NZApplication.RequestPermission("camera", done)).content);
        }

        [Fact]
        public void AFaultyTaskEndsAloneAndTheNextOneRuns()
        {
            var manager = new Valrinor.Base.NZAsyncManager();
            var next = new ManualResetEventSlim();
            manager.RunAsync(() => throw new InvalidOperationException("task fault"));
            manager.RunAsync(() => next.Set());
            // The ten-second wait bounds the test: if the throwing task had stopped the manager,
            // next would never be set and Wait would return false.
            Assert.True(next.Wait(10000));
        }

        [Fact]
        public void ResumeWithAnIntegratedIdpRefreshesItFirst()
        {
            Facebook.signedIn = true;
            Assert.Equal(200, Sdk.Worker(() => NZAuth.Login("facebook")).code);
            try
            {
                Assert.Equal(200, Sdk.Wait<NZResult>(done => NZApplication.Resume(done)).code);
                Assert.Equal("fb-token", ((Dictionary<string, object>)Sdk.Sent("Valrinor://Application.resume")["account"])["accessToken"]);

                Facebook.signedIn = false;
                Recorder.requests.Clear();
                Assert.Equal(200, Sdk.Wait<NZResult>(done => NZApplication.Resume(done)).code);
                Assert.NotNull(Sdk.Sent("Valrinor://Auth.unauthorize"));
            }
            finally
            {
                NZAuth.unityAccount = null;
                UnityEngine.PlayerPrefs.DeleteKey("NZ_LastIdpCode");
            }
        }
    }
}
