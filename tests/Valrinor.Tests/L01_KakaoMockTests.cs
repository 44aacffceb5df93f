/*
 * Checks the Kakao calls on a desktop player, where the simulation does not answer them and
 * replies come from JSON stored in PlayerPrefs under NZ_KakaoMockup_ keys. The constructor stores
 * a profile, a talk profile, three invitable friends, two registered friends and two chats. The
 * first test reads these back through paged requests and sends messages to them. The second shows
 * that calls with no mock data behind them fail with ClientException.
 */
using System.Collections.Generic;
using UnityEngine;
using Valrinor.SDK;
using Valrinor.SDK.Kakao;
using Xunit;

namespace Valrinor.Tests
{
    public class L01_KakaoMockTests
    {
        public L01_KakaoMockTests()
        {
            // Native sets the platform to a Linux player, so requests go through
            // InterfaceBrokerNative instead of the recorder.
            Sdk.Native();
            PlayerPrefs.SetString("NZ_KakaoMockup_me", "{\"id\": 7, \"nickname\": \"Ryan\", \"remainingInviteCount\": 30}");
            PlayerPrefs.SetString("NZ_KakaoMockup_talkProfile", "{\"nickname\": \"Ryan\", \"countryISO\": \"KR\"}");
            PlayerPrefs.SetString("NZ_KakaoMockup_invitableFriends", "[{\"uuid\": \"f-1\", \"profileNickname\": \"Neo\"}, {\"uuid\": \"f-2\", \"profileNickname\": \"Frodo\"}, {\"uuid\": \"f-3\", \"profileNickname\": \"Tube\"}]");
            PlayerPrefs.SetString("NZ_KakaoMockup_registeredFriends", "[{\"uuid\": \"f-4\", \"profileNickname\": \"Muzi\", \"appRegistered\": true}, {\"uuid\": \"f-5\", \"profileNickname\": \"Con\", \"appRegistered\": true}]");
            PlayerPrefs.SetString("NZ_KakaoMockup_multichatList", "[{\"chatId\": 1, \"title\": \"Raid\"}, {\"chatId\": 2, \"title\": \"Guild\"}]");
        }

        [Fact]
        public void KakaoCallsAreAnsweredFromThePlayerPrefsMockData()
        {
            var me = Sdk.Worker(() => NZKakaoGameAPI.RequestMe()).content;
            Assert.Equal(7L, me.id);
            Assert.Equal(30, me.remainingInviteCount);
            Assert.Equal("Ryan", NZKakaoUserProfile.userProfile.nickname);
            Assert.Equal("KR", Sdk.Wait<NZResult<NZKakaoTalkProfile>>(done => NZKakaoGameAPI.RequestTalkProfile(done)).content.countryISO);

            // The first argument is a start index and the second a count: out of three friends,
            // start 1 with count 1 gives only Frodo, while totalCount still reports all three.
            var invitable = Sdk.Worker(() => NZKakaoGameAPI.RequestInvitableFriends(1, 1)).content;
            Assert.Equal(3, invitable.totalCount);
            Assert.Equal("Frodo", Assert.Single(invitable.friendInfoList).profileNickname);
            // Start 0 with count 10 over two registered friends returns both, in stored order.
            var registered = Sdk.Wait<NZResult<NZKakaoFriendsResponse>>(done => NZKakaoGameAPI.RequestRegisteredFriends(0, 10, done)).content;
            Assert.Equal(new[] { "Muzi", "Con" }, registered.friendInfoList.ConvertAll(f => f.profileNickname));
            // Start 3 is past the last of the three friends, so the page is empty rather than an
            // error.
            Assert.Empty(Sdk.Worker(() => NZKakaoGameAPI.RequestInvitableFriends(3, 10)).content.friendInfoList);
            // Start 1 with count 5 over two chats gives only Guild, and totalCount is 2.
            var chats = Sdk.Worker(() => NZKakaoGameAPI.RequestMultiChatList(1, 5)).content;
            Assert.Equal(2, chats.totalCount);
            Assert.Equal("Guild", Assert.Single(chats.chatInfoList).title);

            var friend = invitable.friendInfoList[0];
            var args = new Dictionary<string, string> { { "name", "Frodo" } };
            // Each message send against the mock data reports true as its content.
            Assert.True(Sdk.Worker(() => NZKakaoGameAPI.RequestSendInviteMessage(friend, "t-1", args)).content);
            Assert.True(Sdk.Worker(() => NZKakaoGameAPI.RequestSendGameMessage(friend, "t-2", args)).content);
            Assert.True(Sdk.Wait<NZResult<bool>>(done => NZKakaoGameAPI.RequestSendRecommendedInviteMessage(friend, "t-3", args, done)).content);
            Assert.True(Sdk.Worker(() => NZKakaoGameAPI.RequestSendMultiChatMessage(chats.chatInfoList[0], "t-4", args)).content);
            Assert.True(Sdk.Wait<NZResult<bool>>(done => NZKakaoGameAPI.ShowMessageBlockDialog(done)).content);
        }

        [Fact]
        public void WhatNobodyServesAnswersImplementationNotFound()
        {
            // No mock data stands behind leaderboard scores, so the call ends with ClientException
            // and "Implementation Not Found" in its description; invitation events, with no mock
            // key set, fail the same way.
            var result = Sdk.Worker(() => NZLeaderboard.ReportScore("weekly", 10L));
            Assert.Equal(NZResult.NZResultCode.ClientException, result.code);
            Assert.Contains("Implementation Not Found", result.description);
            Assert.Equal(NZResult.NZResultCode.ClientException, Sdk.Worker(() => NZKakaoGameAPI.RequestInvitationEvent(3)).code);
        }
    }
}
