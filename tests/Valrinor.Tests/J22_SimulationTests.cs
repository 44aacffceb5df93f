/*
 * Checks the simulator's answering rules: preset answers per URI, and a global dummy answer that
 * replaces the default until restored. A defined answer's fourth element becomes the message, and
 * requests fail with ClientException when no broker is installed. The last test checks which
 * thread each kind of request is sent from.
 */
using System.Linq;
using System.Threading;
using Valrinor.SDK;
using Valrinor.SDK.Internal;
using Xunit;

namespace Valrinor.Tests
{
    public class J22_SimulationTests
    {
        public J22_SimulationTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void PresetsDefinedAnswersAndTheDummyResponseAnswer()
        {
            Assert.Equal("[200, \"Success\", {\"sdkVersion\": \"2.9.0\"}]", InterfaceBrokerDummy.predefinedResponses["Valrinor://Application.getSdkVersion"]);

            Assert.Equal(200, Sdk.Worker(() => NZApplication.Pause()).code);
            // Setting dummyResponse changes the answer for requests without a preset, and
            // RestoreDefault in the finally brings back the success answer.
            TestEnv.dummyResponse = "[500, \"Down\", {}]";
            try
            {
                var result = Sdk.Worker(() => NZApplication.Pause());
                Assert.Equal(500, result.code);
                Assert.Equal("Down", result.description);
            }
            finally
            {
                TestEnv.RestoreDefault();
            }
            Assert.Equal(200, Sdk.Worker(() => NZApplication.Pause()).code);

            // The optional fourth array element is read into message.
            TestEnv.DefineResponse("Valrinor://Application.pause", "[409, \"Conflict\", {}, \"try later\"]");
            try
            {
                var defined = Sdk.Worker(() => NZApplication.Pause());
                Assert.Equal(409, defined.code);
                Assert.Equal("try later", defined.message);
            }
            finally
            {
                // Removing the entry in the finally keeps the 409 answer from reaching later
                // tests.
                InterfaceBrokerDummy.predefinedResponses.Remove("Valrinor://Application.pause");
            }
        }

        [Fact]
        public void ARequestBeforeInitializationAnswersClientException()
        {
            var broker = InterfaceBroker.impl;
            // With no broker implementation set, requests answer with ClientException, whether or
            // not they carry content; the finally puts the broker back.
            InterfaceBroker.impl = null;
            try
            {
                Assert.Equal(NZResult.NZResultCode.ClientException, Sdk.Worker(() => NZApplication.Pause()).code);
                Assert.Equal(NZResult.NZResultCode.ClientException, Sdk.Worker(() => NZLeaderboard.LoadMyRanking("weekly")).code);
            }
            finally
            {
                InterfaceBroker.impl = broker;
            }
        }

        [Fact]
        public void GettersAnswerOnTheCallingThreadAndOtherRequestsOnAWorker()
        {
            var caller = Thread.CurrentThread.ManagedThreadId;
            Sdk.Answer("Valrinor://Push.isEnablePush", "[200, \"Success\", {\"enable\": true}]");
            NZPush.IsEnablePush(NZPush.PushOptionNight);
            // Item3 of a recorded request is the sending thread's id, so getters are sent on the
            // thread that read them.
            Assert.Equal(caller, Recorder.requests.Last(r => r.Item1 == "Valrinor://Push.isEnablePush").Item3);
            // The property is read only to trigger the getter request, and the ?. keeps a null
            // token from throwing.
            NZAuth.valrinorAccessToken?.ToString();
            Assert.Equal(caller, Recorder.requests.Last(r => r.Item1 == "Valrinor://Auth.getValrinorAccessToken").Item3);

            int worker = 0;
            Sdk.Worker(() => { worker = Thread.CurrentThread.ManagedThreadId; return NZApplication.Pause(); });
            var sender = Recorder.requests.Last(r => r.Item1 == "Valrinor://Application.pause").Item3;
            // Pause is sent from a thread that is neither the calling worker nor the main thread.
            Assert.NotEqual(worker, sender);
            Assert.NotEqual(Sdk.mainThreadId, sender);
            Sdk.Wait<NZResult>(done => NZApplication.Resume(done));
        }
    }
}
