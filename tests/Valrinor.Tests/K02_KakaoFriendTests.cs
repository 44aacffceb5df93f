/*
 * Checks that the friend list calls read their answers into NZKakaoFriendsResponse, in the
 * blocking form and in both callback forms. It also checks that offset and limit are sent as
 * given, and that empty or failed answers give an empty list or null content. The shared Friends
 * answer is reused by the message tests.
 */
using Valrinor.SDK;
using Valrinor.SDK.Kakao;
using Xunit;

namespace Valrinor.Tests
{
    public class K02_KakaoFriendTests
    {
        /// <summary>
        /// Holds two friends. The first fills every field and the second has only id, uuid and
        /// nickname, so the flags can be checked for their default when absent.
        /// </summary>
        internal const string Friends = "[200, \"Success\", {\"totalCount\": 2, \"friendInfoList\": [{\"id\": 11, \"uuid\": \"f-1\", \"serviceUserId\": 101, \"profileNickname\": \"Neo\", \"profileThumbnailImage\": \"n.png\", \"appRegistered\": true, \"allowMsg\": true, \"talkOs\": \"android\", \"playerId\": \"p-11\"}, {\"id\": 12, \"uuid\": \"f-2\", \"profileNickname\": \"Frodo\"}]}]";

        public K02_KakaoFriendTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void FriendListsAreReadInEachForm()
        {
            Sdk.Answer("Valrinor://KakaoGameAPI.requestInvitableFriends", Friends);
            // The blocking form runs inside Sdk.Worker, and the result's content is the parsed
            // response.
            var invitable = Sdk.Worker(() => NZKakaoGameAPI.RequestInvitableFriends(0, 20)).content;
            Assert.Equal(2, invitable.totalCount);
            var neo = invitable.friendInfoList[0];
            Assert.Equal(11L, neo.id);
            Assert.Equal("f-1", neo.uuid);
            Assert.Equal(101L, neo.serviceUserId);
            Assert.Equal("Neo", neo.profileNickname);
            Assert.Equal("n.png", neo.profileThumbnailImage);
            Assert.True(neo.isAppRegistered);
            Assert.True(neo.isAllowMsg);
            Assert.Equal("android", neo.talkOs);
            Assert.Equal("p-11", neo.playerId);
            // A missing appRegistered reads as false.
            Assert.False(invitable.friendInfoList[1].isAppRegistered);
            // Sdk.Sent returns the content sent for that scheme, so the paging arguments can be
            // checked.
            var sent = Sdk.Sent("Valrinor://KakaoGameAPI.requestInvitableFriends");
            Assert.Equal(0, sent["offset"]);
            Assert.Equal(20, sent["limit"]);
            Assert.Equal(2, Sdk.Wait<NZResult<NZKakaoFriendsResponse>>(done => NZKakaoGameAPI.RequestInvitableFriends(0, 20, done)).content.friendInfoList.Count);
            Assert.Equal(2, Sdk.Wait<NZKakaoFriendsResponse>(done => NZKakaoGameAPI.RequestInvitableFriends(0, 20, (NZResult r, NZKakaoFriendsResponse f) => done(f))).totalCount);

            Sdk.Answer("Valrinor://KakaoGameAPI.requestRegisteredFriends", Friends);
            Assert.Equal("Frodo", Sdk.Worker(() => NZKakaoGameAPI.RequestRegisteredFriends(0, 20)).content.friendInfoList[1].profileNickname);
            Assert.Equal(2, Sdk.Wait<NZResult<NZKakaoFriendsResponse>>(done => NZKakaoGameAPI.RequestRegisteredFriends(0, 20, done)).content.totalCount);
            Assert.Equal(2, Sdk.Wait<NZKakaoFriendsResponse>(done => NZKakaoGameAPI.RequestRegisteredFriends(0, 20, (NZResult r, NZKakaoFriendsResponse f) => done(f))).totalCount);

            // Recommended friends arrive under recommendedInvitableFriends but are exposed through
            // the same friendInfoList.
            Sdk.Answer("Valrinor://KakaoGameAPI.requestRecommendedInvitableFriends", "[200, \"Success\", {\"totalCount\": 1, \"recommendedInvitableFriends\": [{\"id\": 13, \"profileNickname\": \"Tube\"}]}]");
            Assert.Equal("Tube", Sdk.Worker(() => NZKakaoGameAPI.RequestRecommendedInvitableFriends(5, 1)).content.friendInfoList[0].profileNickname);
            Assert.Equal(5, Sdk.Sent("Valrinor://KakaoGameAPI.requestRecommendedInvitableFriends")["offset"]);
            Assert.Single(Sdk.Wait<NZResult<NZKakaoFriendsResponse>>(done => NZKakaoGameAPI.RequestRecommendedInvitableFriends(5, 1, done)).content.friendInfoList);
            Assert.Single(Sdk.Wait<NZKakaoFriendsResponse>(done => NZKakaoGameAPI.RequestRecommendedInvitableFriends(5, 1, (NZResult r, NZKakaoFriendsResponse f) => done(f))).friendInfoList);

            // NZKakaoFriend reads totalCount and friendInfoList as static properties, each from
            // its own scheme.
            Sdk.Answer("Valrinor://KakaoFriend.getTotalCount", "[200, \"Success\", {\"totalCount\": 2}]");
            Sdk.Answer("Valrinor://KakaoFriend.getFriendInfoList", Friends);
            Assert.Equal(2, NZKakaoFriend.totalCount);
            Assert.Equal(new[] { "Neo", "Frodo" }, NZKakaoFriend.friendInfoList.ConvertAll(f => f.profileNickname));
        }

        [Fact]
        public void EmptyFriendListsAreEmpty()
        {
            // One answer with every list empty serves all three schemes, each of which reads its
            // own key.
            const string none = "[200, \"Success\", {\"totalCount\": 0, \"friendInfoList\": [], \"recommendedInvitableFriends\": []}]";
            Sdk.Answer("Valrinor://KakaoGameAPI.requestInvitableFriends", none);
            Sdk.Answer("Valrinor://KakaoGameAPI.requestRecommendedInvitableFriends", none);
            Sdk.Answer("Valrinor://KakaoFriend.getFriendInfoList", none);
            Assert.Empty(Sdk.Worker(() => NZKakaoGameAPI.RequestInvitableFriends(0, 20)).content.friendInfoList);
            Assert.Empty(Sdk.Worker(() => NZKakaoGameAPI.RequestRecommendedInvitableFriends(0, 20)).content.friendInfoList);
            Assert.Empty(NZKakaoFriend.friendInfoList);

            // A failed answer keeps its code and leaves content null.
            Sdk.Answer("Valrinor://KakaoGameAPI.requestInvitableFriends", "[500, \"Kakao down\", {}]");
            var failed = Sdk.Worker(() => NZKakaoGameAPI.RequestInvitableFriends(0, 20));
            Assert.Equal(500, failed.code);
            Assert.Null(failed.content);
        }
    }
}
