/*
 * Checks that the Kakao invitation APIs, run in the editor simulation, turn canned answers into
 * typed events, reward states and senders, and send along the event id they were given. Each call
 * is tried in three forms. The sync form runs on a worker thread through Sdk.Worker. Two async
 * forms run on the main thread through Sdk.Wait: one takes an NZResult<T> callback, the other
 * takes the result and the content as two arguments. Each answer is defined with Sdk.Answer before
 * the calls that read it.
 */
using System.Collections.Generic;
using Valrinor.SDK;
using Valrinor.SDK.Kakao;
using Xunit;

namespace Valrinor.Tests
{
    public class K04_KakaoInvitationTests
    {
        /// <summary>
        /// One event as JSON, used as the whole answer of the single-event call and as the only
        /// element of the list answer.
        /// </summary>
        const string Event = "{\"id\": 3, \"enabled\": true, \"startsAt\": \"2026-12-01\", \"endsAt\": \"2026-12-31\", \"maxSenderRewardsCount\": 10, \"senderReward\": \"gem\", \"receiverReward\": \"gold\", \"invitationUrl\": \"https://invite\", \"totalReceiversCount\": 4}";

        public K04_KakaoInvitationTests()
        {
            // Starts the SDK in simulation mode and wraps the broker in the Recorder, so that
            // Sdk.Sent can read back the sync requests.
            Sdk.Simulation();
        }

        [Fact]
        public void InvitationEventsStatesAndSendersAreRead()
        {
            Sdk.Answer("Valrinor://KakaoGameAPI.requestInvitationEvent", "[200, \"Success\", {\"invitationEvent\": " + Event + "}]");
            var invitation = Sdk.Worker(() => NZKakaoGameAPI.RequestInvitationEvent(3)).content;
            // Comparing object arrays compares each boxed value together with its type, so this
            // also pins id, maxSenderRewardsCount and totalReceiversCount to int.
            Assert.Equal(new object[] { 3, true, "2026-12-01", "2026-12-31", 10, "gem", "gold", "https://invite", 4 },
                new object[] { invitation.id, invitation.enabled, invitation.startsAt, invitation.endsAt, invitation.maxSenderRewardsCount, invitation.senderReward, invitation.receiverReward, invitation.invitationUrl, invitation.totalReceiversCount });
            // Sent reads the content of the last recorded sync request to this uri; the Worker
            // call above sent the event id under the key id.
            Assert.Equal(3, Sdk.Sent("Valrinor://KakaoGameAPI.requestInvitationEvent")["id"]);
            Assert.Equal(3, Sdk.Wait<NZResult<NZKakaoInvitationEvent>>(done => NZKakaoGameAPI.RequestInvitationEvent(3, done)).content.id);
            Assert.Equal(3, Sdk.Wait<NZKakaoInvitationEvent>(done => NZKakaoGameAPI.RequestInvitationEvent(3, (NZResult r, NZKakaoInvitationEvent e) => done(e))).id);

            Sdk.Answer("Valrinor://KakaoGameAPI.requestInvitationEventList", "[200, \"Success\", {\"invitationEventList\": [" + Event + "]}]");
            Assert.Equal("gem", Assert.Single(Sdk.Worker(() => NZKakaoGameAPI.RequestInvitationEventList()).content).senderReward);
            Assert.Single(Sdk.Wait<NZResult<List<NZKakaoInvitationEvent>>>(done => NZKakaoGameAPI.RequestInvitationEventList(done)).content);
            Assert.Single(Sdk.Wait<List<NZKakaoInvitationEvent>>(done => NZKakaoGameAPI.RequestInvitationEventList((NZResult r, List<NZKakaoInvitationEvent> l) => done(l))));

            Sdk.Answer("Valrinor://KakaoGameAPI.requestInvitationStates", "[200, \"Success\", {\"invitationStates\": [{\"playerId\": \"p-4\", \"userId\": 44, \"senderReward\": \"gem\", \"senderRewardState\": \"given\", \"receiverReward\": \"gold\", \"receiverRewardState\": \"ready\", \"createdAt\": \"2026-12-02\"}]}]");
            var state = Assert.Single(Sdk.Worker(() => NZKakaoGameAPI.RequestInvitationStates(3)).content);
            // Here userId must come back as a long (44L), while the event's id above is an int; a
            // mix-up fails the array comparison.
            Assert.Equal(new object[] { "p-4", 44L, "gem", "given", "gold", "ready", "2026-12-02" },
                new object[] { state.playerId, state.userId, state.senderReward, state.senderRewardState, state.receiverReward, state.receiverRewardState, state.createdAt });
            // The states request carries the same event id under eventId, not id.
            Assert.Equal(3, Sdk.Sent("Valrinor://KakaoGameAPI.requestInvitationStates")["eventId"]);
            Assert.Single(Sdk.Wait<NZResult<List<NZKakaoInvitationState>>>(done => NZKakaoGameAPI.RequestInvitationStates(3, done)).content);
            Assert.Single(Sdk.Wait<List<NZKakaoInvitationState>>(done => NZKakaoGameAPI.RequestInvitationStates(3, (NZResult r, List<NZKakaoInvitationState> l) => done(l))));

            Sdk.Answer("Valrinor://KakaoGameAPI.requestInvitationSender", "[200, \"Success\", {\"invitationSender\": {\"playerId\": \"p-1\", \"eventId\": 3, \"invitationUrl\": \"https://invite\", \"userId\": 41, \"profileImageUrl\": \"s.png\", \"nickname\": \"Neo\", \"totalReceiversCount\": 2}}]");
            var sender = Sdk.Worker(() => NZKakaoGameAPI.RequestInvitationSender(3)).content;
            // eventId and userId are read as longs, and totalReceiversCount as an int.
            Assert.Equal(new object[] { "p-1", 3L, "https://invite", 41L, "s.png", "Neo", 2 },
                new object[] { sender.playerId, sender.eventId, sender.invitationUrl, sender.userId, sender.profileImageUrl, sender.nickname, sender.totalReceiversCount });
            Assert.Equal("Neo", Sdk.Wait<NZResult<NZKakaoInvitationSender>>(done => NZKakaoGameAPI.RequestInvitationSender(3, done)).content.nickname);
            Assert.Equal("Neo", Sdk.Wait<NZKakaoInvitationSender>(done => NZKakaoGameAPI.RequestInvitationSender(3, (NZResult r, NZKakaoInvitationSender s) => done(s))).nickname);
        }

        [Fact]
        public void NoSenderAndNoStatesAreEmptyAnswers()
        {
            // An answer with code 200 whose content has no invitationSender gives a successful
            // result with null content, not an error.
            Sdk.Answer("Valrinor://KakaoGameAPI.requestInvitationSender", "[200, \"Success\", {}]");
            var sender = Sdk.Worker(() => NZKakaoGameAPI.RequestInvitationSender(3));
            Assert.Equal(200, sender.code);
            Assert.Null(sender.content);
            // An empty array in the answer stays an empty list rather than null, so Assert.Empty
            // can enumerate it.
            Sdk.Answer("Valrinor://KakaoGameAPI.requestInvitationStates", "[200, \"Success\", {\"invitationStates\": []}]");
            Assert.Empty(Sdk.Worker(() => NZKakaoGameAPI.RequestInvitationStates(3)).content);
            Sdk.Answer("Valrinor://KakaoGameAPI.requestInvitationEventList", "[200, \"Success\", {\"invitationEventList\": []}]");
            Assert.Empty(Sdk.Worker(() => NZKakaoGameAPI.RequestInvitationEventList()).content);
        }
    }
}
