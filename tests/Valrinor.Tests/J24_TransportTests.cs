/*
 * Tests the transport between SDK calls and the device or websocket side. It covers parsing
 * answers in the V1, V2 and compact protocols, building requests, sending notifications to the
 * handler registered for their uri, and carrying faults from a broker callback to both the caller
 * and the exception handler. Answers are paired with requests by txNo, and callbacks are checked
 * to run on the main thread. The broker-fault test restores InterfaceBroker.impl, and the Android
 * test returns to simulation, both in finally blocks, because both change shared static state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Valrinor.Base;
using Valrinor.SDK;
using Valrinor.SDK.Internal;
using Valrinor.SDK.Internal.Broker;
using Device = com.drararen.valrinor.broker.InterfaceBrokerManager;
using Xunit;
using NZResult = Valrinor.SDK.NZResult;

namespace Valrinor.Tests
{
    public class J24_TransportTests
    {
        public J24_TransportTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void AnswersAreParsedInEachProtocol()
        {
            // V1 is a positional array of code, description, content object and message.
            var v1 = NZRawResult.CreateFromProtocolV1("[403, \"Forbidden\", {\"reason\": \"ban\"}, \"banned until 5\"]");
            Assert.Equal(new object[] { 403, "Forbidden", "ban", "banned until 5", ProtocolVersion.V1 }, new object[] { v1.code, v1.description, v1.content["reason"], v1.message, v1.protocolVersion });
            // Trailing parts may be left off: a two-element V1 answer gives empty content and an
            // empty message, not null.
            var shortV1 = NZRawResult.CreateFromProtocolV1("[200, \"Success\"]");
            Assert.Empty(shortV1.content);
            Assert.Equal("", shortV1.message);

            // V2 has three parts: the scheme, a header carrying txNo, and a body with status,
            // desc, message and content. A Valrinor scheme is not treated as a notification.
            var v2 = NZRawResult.CreateFromProtocolV2("[\"Valrinor://Leaderboard.loadMyRanking\", {\"txNo\": 42}, {\"status\": 200, \"desc\": \"Success\", \"message\": \"hi\", \"content\": {\"rank\": 1}}]");
            Assert.Equal(new object[] { 42, 200, "Success", "hi", 1, "Valrinor://Leaderboard.loadMyRanking", false }, new object[] { v2.txNo, v2.code, v2.description, v2.message, v2.content["rank"], v2.scheme, v2.isNotiMessage });
            // The Noti scheme here marks the answer as a notification.
            Assert.True(NZRawResult.CreateFromProtocolV2("[\"Noti://GameServer.notifyGameServerMessage\", {\"txNo\": 0}, {\"status\": 200, \"desc\": \"\", \"content\": {}}]").isNotiMessage);

            // The compact form holds only the scheme and content, and the parsed code is 200 even
            // though the text has no status.
            var compact = NZRawResult.CreateFromProtocolCompact("[\"Noti://Session.notifyOnlinePushMessage\", {\"message\": {\"text\": \"hi\"}}]");
            Assert.Equal(new object[] { 200, "Noti://Session.notifyOnlinePushMessage", ProtocolVersion.Compact }, new object[] { compact.code, compact.scheme, compact.protocolVersion });

            // Each parser turns bad input into a ClientException result with empty content rather
            // than throwing. The three cases are an object where V1 expects an array, a V2 answer
            // with an empty header and a body holding only status, and text that is not JSON.
            foreach (var malformed in new[] { NZRawResult.CreateFromProtocolV1("{\"code\": 200}"), NZRawResult.CreateFromProtocolV2("[\"x\", {}, {\"status\": 200}]"), NZRawResult.CreateFromProtocolCompact("not json") })
            {
                Assert.Equal(NZResult.NZResultCode.ClientException, malformed.code);
                Assert.Empty(malformed.content);
            }
        }

        [Fact]
        public void RequestsCarryTheirSchemeContentAndTxNo()
        {
            // V1 sends the scheme and content, and V2 puts a header holding the request's txNo
            // between them.
            var request = new NZRawRequest { scheme = "Valrinor://Coupon.useCoupon", content = new Dictionary<string, object> { { "couponCode", "X" } } };
            Assert.Equal("[\"Valrinor://Coupon.useCoupon\",{\"couponCode\":\"X\"}]", request.BuildForProtocolV1());
            Assert.Equal("[\"Valrinor://Coupon.useCoupon\",{\"txNo\":" + request.txNo + "},{\"couponCode\":\"X\"}]", request.BuildForProtocolV2());
            // With no content set, an empty object is still written.
            var empty = new NZRawRequest { scheme = "Valrinor://Application.pause" };
            Assert.EndsWith(",{}]", empty.BuildForProtocolV2());
            // Each request gets its own txNo, so these two differ.
            Assert.NotEqual(request.txNo, empty.txNo);
        }

        [Fact]
        public void NotificationsReachTheirHandlerOnTheMainThread()
        {
            var lines = new List<string>();
            // Delivery is waited for through the log, by watching for the handler's message about
            // an unregistered uri.
            UnityEngine.Application.RegisterLogCallback((condition, stackTrace, type) => { lock (lines) lines.Add(condition); });
            var handler = new NotificationHandler();
            var got = new List<string>();
            // The handler records whether it ran on the main thread, together with the text.
            handler.RegisterNotificationHandler("Noti://Session.notifyOnlinePushMessage", m => got.Add(NZAsyncManager.isMainThread + " " + m.content["text"]));
            handler.PublishMessage(NZRawResult.CreateFromProtocolCompact("[\"Noti://Session.notifyOnlinePushMessage\", {\"text\": \"hi\"}]"));
            // A notice for a uri with no handler is only logged. The wait below relies on the two
            // notices being handled in publish order, so the first has arrived once the log line
            // appears.
            handler.PublishMessage(NZRawResult.CreateFromProtocolCompact("[\"Noti://Other.notify\", {\"text\": \"lost\"}]"));
            Sdk.Until(() => { lock (lines) return lines.Exists(l => l.Contains("Unregistered uri Noti://Other.notify")); });
            Assert.Equal(new[] { "True hi" }, got);

            // After unregistering, the same uri is logged as unregistered and the list stays at
            // one entry.
            handler.UnregisterNotificationHandler("Noti://Session.notifyOnlinePushMessage");
            handler.PublishMessage(NZRawResult.CreateFromProtocolCompact("[\"Noti://Session.notifyOnlinePushMessage\", {\"text\": \"late\"}]"));
            Sdk.Until(() => { lock (lines) return lines.Exists(l => l.Contains("Unregistered uri Noti://Session.notifyOnlinePushMessage")); });
            Assert.Single(got);
        }

        [Fact]
        public void BrokerFaultsReachTheCallbackAndTheExceptionHandler()
        {
            var handled = new List<int>();
            // Both callbacks throw. Each fault becomes a ClientException result returned from
            // Acquire and also reaches the exception handler.
            var result = Sdk.Worker(() => InterfaceBroker.Request<int>("Valrinor://Leaderboard.loadMyRanking", () => null, (code, description, content) => (int)content["missing"], e => handled.Add(e.code)).Acquire());
            var plain = Sdk.Worker(() => InterfaceBroker.Request("Valrinor://Application.pause", () => null, (code, description) => throw new InvalidOperationException("fault"), e => handled.Add(e.code)).Acquire());
            Assert.Equal(new[] { NZResult.NZResultCode.ClientException, NZResult.NZResultCode.ClientException }, new[] { result.code, plain.code });
            Assert.Equal(new[] { NZResult.NZResultCode.ClientException, NZResult.NZResultCode.ClientException }, handled);

            // With no broker implementation, a call still completes, with ClientException, instead
            // of failing. impl is static, so the saved one is put back in finally.
            var impl = InterfaceBroker.impl;
            InterfaceBroker.impl = null;
            try
            {
                Assert.Equal(NZResult.NZResultCode.ClientException, Sdk.Wait<NZResult>(done => NZApplication.Resume(done)).code);
            }
            finally
            {
                InterfaceBroker.impl = impl;
            }
        }

        [Fact]
        public void TheWebsocketBrokerAnswersByTxNoAndNoticesByUri()
        {
            UnityEngine.Application.platform = UnityEngine.RuntimePlatform.Android;
            var broker = InterfaceBrokerWebsocket.Create();
            Sdk.Simulation();
            var answers = new List<string>();
            var request = new NZRawRequest { scheme = "Valrinor://Leaderboard.loadMyRanking" };
            // The request waits under its txNo, and the V2 answer below is matched to it by that
            // same txNo. Its callback runs on the main thread.
            broker.AsynchronousRequest(new NZRequestContext<object>(), request, r => answers.Add(NZAsyncManager.isMainThread + " " + r.code));
            // Notices are routed by uri to the registered handler, not by txNo, and carry a txNo
            // of 0.
            broker.RegisterNotiHandler("Noti://GameServer.notifyGameServerMessage", r => answers.Add("notice " + r.content["text"]));
            broker.OnResponseMessage(NZRawResult.CreateFromProtocolV2("[\"Valrinor://Leaderboard.loadMyRanking\", {\"txNo\": " + request.txNo + "}, {\"status\": 200, \"desc\": \"Success\", \"content\": {}}]"));
            broker.OnNotiMessage(NZRawResult.CreateFromProtocolV2("[\"Noti://GameServer.notifyGameServerMessage\", {\"txNo\": 0}, {\"status\": 200, \"desc\": \"\", \"content\": {\"text\": \"hi\"}}]"));
            // Both callbacks arrive asynchronously, so the test waits for two entries. The
            // expected order has the answer before the notice.
            Sdk.Until(() => answers.Count == 2);
            Assert.Equal(new[] { "True 200", "notice hi" }, answers);
        }

        [Fact]
        public void OnAndroidRequestsAndNoticesGoThroughTheDevice()
        {
            // Switches to the Android device and sets fixed answers for the three schemes used
            // below.
            Sdk.Android();
            Device.Answer("Valrinor://Application.start", "[200, \"Success\", {\"isAuthorized\": true}]");
            Device.Answer("Valrinor://Leaderboard.loadMyRanking", "[200, \"Success\", {\"seasonSeq\": 4, \"totalPlayerCount\": 300, \"rankingInfo\": {\"rank\": 2}}]");
            Device.Answer("Valrinor://Application.getSdkVersion", "[200, \"Success\", {\"sdkVersion\": \"4.2.0\"}]");
            try
            {
                // Callback forms: V2 through the pool, each answer matched to its request by txNo and handed back
                // through NZSdk.OnResponse, on the main thread.
                var ranking = new TaskCompletionSource<NZResult<NZLeaderboard.NZMyRankingResponse>>();
                // Start and LoadMyRanking are sent together. Wait returns once Start's callback
                // runs, while the ranking result arrives through its own completion source.
                var start = Sdk.Wait<NZResult<bool>>(done => {
                    NZApplication.Start(done);
                    NZLeaderboard.LoadMyRanking("weekly", r => ranking.SetResult(r));
                });
                Assert.True(start.content);
                Assert.True(ranking.Task.Wait(10000), "timed out");
                Assert.Equal(4, ranking.Task.Result.content.seasonSeq);

                // A blocking form on a worker thread goes through the pool too, the thread attached for the call and then detached.
                var mine = Sdk.Worker(() => Tuple.Create(NZLeaderboard.LoadMyRanking("weekly"), DynamicAndroidJavaClass.isJNISafeThread));
                // The answer's rankingInfo.rank of 2 is read into the ranking field.
                Assert.Equal(2, mine.Item1.content.rankingInfo.ranking);
                Assert.False(mine.Item2);
                // A blocking form on the main thread: V1 through InterfaceBrokerAndroid, answered at once.
                Assert.Equal("4.2.0", Sdk.OnMain(() => NZApplication.sdkVersion));

                var got = new List<string>();
                // The listener receives the uri and the message taken from the notice payload,
                // here /chat and its text.
                Action<string, Dictionary<string, object>> listener = (uri, message) => got.Add(uri + " " + message["text"]);
                NZGameServer.RegisterGameServerMessageListener(listener);
                // The device pushes the notice and delivery is asynchronous, so the test waits for
                // the listener to record it.
                Device.Notify("Noti://GameServer.notifyGameServerMessage", "{\"uri\": \"/chat\", \"message\": {\"text\": \"hi\"}}");
                Sdk.Until(() => got.Count == 1);
                Assert.Equal("/chat hi", got[0]);
                // Unregistered so that the listener does not stay attached after the test.
                NZGameServer.UnregisterGameServerMessageListener(listener);
            }
            finally
            {
                // Returns to simulation even when an assert fails, so later tests are not left on
                // the Android device.
                Sdk.Simulation();
            }
        }
    }
}
