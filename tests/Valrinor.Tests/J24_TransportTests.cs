using System;
using System.Collections.Generic;
using Valrinor.Base;
using Valrinor.SDK;
using Valrinor.SDK.Internal;
using Valrinor.SDK.Internal.Broker;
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

        class DevicePool : RequestPool
        {
            public readonly List<string> sent = new List<string>();

            public override void OnRequest(NZRawRequest request)
            {
                sent.Add(request.BuildForProtocolV2());
            }

            public override NZRawResult OnResponse(string response)
            {
                return NZRawResult.CreateFromProtocolV2(response);
            }
        }

        class Receiver : INotifiable
        {
            public string received;

            public void OnResponse(string response)
            {
                received = response;
            }
        }

        [Fact]
        public void AnswersAreParsedInEachProtocol()
        {
            var v1 = NZRawResult.CreateFromProtocolV1("[403, \"Forbidden\", {\"reason\": \"ban\"}, \"banned until 5\"]");
            Assert.Equal(new object[] { 403, "Forbidden", "ban", "banned until 5", ProtocolVersion.V1 }, new object[] { v1.code, v1.description, v1.content["reason"], v1.message, v1.protocolVersion });
            var shortV1 = NZRawResult.CreateFromProtocolV1("[200, \"Success\"]");
            Assert.Empty(shortV1.content);
            Assert.Equal("", shortV1.message);

            var v2 = NZRawResult.CreateFromProtocolV2("[\"Valrinor://Leaderboard.loadMyRanking\", {\"txNo\": 42}, {\"status\": 200, \"desc\": \"Success\", \"message\": \"hi\", \"content\": {\"rank\": 1}}]");
            Assert.Equal(new object[] { 42, 200, "Success", "hi", 1, "Valrinor://Leaderboard.loadMyRanking", false }, new object[] { v2.txNo, v2.code, v2.description, v2.message, v2.content["rank"], v2.scheme, v2.isNotiMessage });
            Assert.True(NZRawResult.CreateFromProtocolV2("[\"Noti://GameServer.notifyGameServerMessage\", {\"txNo\": 0}, {\"status\": 200, \"desc\": \"\", \"content\": {}}]").isNotiMessage);

            var compact = NZRawResult.CreateFromProtocolCompact("[\"Noti://Session.notifyOnlinePushMessage\", {\"message\": {\"text\": \"hi\"}}]");
            Assert.Equal(new object[] { 200, "Noti://Session.notifyOnlinePushMessage", ProtocolVersion.Compact }, new object[] { compact.code, compact.scheme, compact.protocolVersion });

            foreach (var malformed in new[] { NZRawResult.CreateFromProtocolV1("{\"code\": 200}"), NZRawResult.CreateFromProtocolV2("[\"x\", {}, {\"status\": 200}]"), NZRawResult.CreateFromProtocolCompact("not json") })
            {
                Assert.Equal(NZResult.NZResultCode.ClientException, malformed.code);
                Assert.Empty(malformed.content);
            }
        }

        [Fact]
        public void RequestsCarryTheirSchemeContentAndTxNo()
        {
            var request = new NZRawRequest { scheme = "Valrinor://Coupon.useCoupon", content = new Dictionary<string, object> { { "couponCode", "X" } } };
            Assert.Equal("[\"Valrinor://Coupon.useCoupon\",{\"couponCode\":\"X\"}]", request.BuildForProtocolV1());
            Assert.Equal("[\"Valrinor://Coupon.useCoupon\",{\"txNo\":" + request.txNo + "},{\"couponCode\":\"X\"}]", request.BuildForProtocolV2());
            var empty = new NZRawRequest { scheme = "Valrinor://Application.pause" };
            Assert.EndsWith(",{}]", empty.BuildForProtocolV2());
            Assert.NotEqual(request.txNo, empty.txNo);
        }

        [Fact]
        public void TheRequestPoolAnswersEachRequestByItsTxNo()
        {
            var pool = new DevicePool();
            var first = new NZRawRequest { scheme = "Valrinor://A.a" };
            var second = new NZRawRequest { scheme = "Valrinor://B.b" };
            var answers = new List<string>();
            var delivered = new List<bool>();
            pool.Request(first, r => { lock (answers) { answers.Add("first " + r.content["n"]); delivered.Add(NZAsyncManager.isMainThread); } });
            pool.Request(second, r => { lock (answers) { answers.Add("second " + r.content["n"]); delivered.Add(NZAsyncManager.isMainThread); } });
            Assert.Equal(2, pool.sent.Count);

            pool.ProcessResponse("[\"Valrinor://B.b\", {\"txNo\": " + second.txNo + "}, {\"status\": 200, \"desc\": \"\", \"content\": {\"n\": 2}}]");
            pool.ProcessResponse("[\"Valrinor://C.c\", {\"txNo\": " + (first.txNo ^ second.txNo ^ 1) + "}, {\"status\": 200, \"desc\": \"\", \"content\": {\"n\": 9}}]");
            pool.ProcessResponse("[\"Valrinor://A.a\", {\"txNo\": " + first.txNo + "}, {\"status\": 200, \"desc\": \"\", \"content\": {\"n\": 1}}]");
            pool.ProcessResponse("[\"Valrinor://A.a\", {\"txNo\": " + first.txNo + "}, {\"status\": 200, \"desc\": \"\", \"content\": {\"n\": 3}}]");
            Sdk.Until(() => { lock (answers) return answers.Count == 2; });
            Sdk.OnMain(() => { });
            Assert.Equal(new[] { "second 2", "first 1" }, answers);
            Assert.Equal(new[] { true, true }, delivered);
        }

        [Fact]
        public void NotificationsReachTheirHandlerOnTheMainThread()
        {
            var lines = new List<string>();
            UnityEngine.Application.RegisterLogCallback((condition, stackTrace, type) => { lock (lines) lines.Add(condition); });
            var handler = new NotificationHandler();
            var got = new List<string>();
            handler.RegisterNotificationHandler("Noti://Session.notifyOnlinePushMessage", m => got.Add(NZAsyncManager.isMainThread + " " + m.content["text"]));
            handler.PublishMessage(NZRawResult.CreateFromProtocolCompact("[\"Noti://Session.notifyOnlinePushMessage\", {\"text\": \"hi\"}]"));
            handler.PublishMessage(NZRawResult.CreateFromProtocolCompact("[\"Noti://Other.notify\", {\"text\": \"lost\"}]"));
            Sdk.Until(() => { lock (lines) return lines.Exists(l => l.Contains("Unregistered uri Noti://Other.notify")); });
            Assert.Equal(new[] { "True hi" }, got);

            handler.UnregisterNotificationHandler("Noti://Session.notifyOnlinePushMessage");
            handler.PublishMessage(NZRawResult.CreateFromProtocolCompact("[\"Noti://Session.notifyOnlinePushMessage\", {\"text\": \"late\"}]"));
            Sdk.Until(() => { lock (lines) return lines.Exists(l => l.Contains("Unregistered uri Noti://Session.notifyOnlinePushMessage")); });
            Assert.Single(got);
        }

        [Fact]
        public void TheDevicesAnswerIsHandedToTheReceiver()
        {
            var lines = new List<string>();
            UnityEngine.Application.RegisterLogCallback((condition, stackTrace, type) => { lock (lines) lines.Add(condition); });
            var sdk = UnityEngine.Object.FindObjectOfType<NZApplication>();
            var receiver = new Receiver();
            var previous = InterfaceBroker.notifyReceiver;
            try
            {
                InterfaceBroker.notifyReceiver = receiver;
                sdk.OnResponse("[\"answer\"]");
                Assert.Equal("[\"answer\"]", receiver.received);
                sdk.OnResponseV1("[\"v1\"]");
                Assert.Equal("[\"v1\"]", receiver.received);

                InterfaceBroker.notifyReceiver = null;
                sdk.OnResponse("[\"nobody\"]");
                Assert.Contains(lines, l => l.Contains("NotifyReceiver -> null : [\"nobody\"]"));
            }
            finally
            {
                InterfaceBroker.notifyReceiver = previous;
            }
        }
    }
}
