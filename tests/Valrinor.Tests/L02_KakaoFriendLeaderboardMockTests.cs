/*
 * Checks that on a desktop player the friend leaderboard is built from the mock registered friends
 * in PlayerPrefs: season 1, ranks in list order, falling scores, and no entry marked as the local
 * player.
 */
using UnityEngine;
using Valrinor.SDK;
using Valrinor.SDK.Kakao;
using Xunit;

namespace Valrinor.Tests
{
    public class L02_KakaoFriendLeaderboardMockTests
    {
        public L02_KakaoFriendLeaderboardMockTests()
        {
            Sdk.Native();
            // Only registered friends are stored; both the current and the last-season rankings
            // are derived from these two.
            PlayerPrefs.SetString("NZ_KakaoMockup_registeredFriends", "[{\"uuid\": \"f-4\", \"profileNickname\": \"Muzi\"}, {\"uuid\": \"f-5\", \"profileNickname\": \"Con\"}]");
        }

        [Fact]
        public void FriendRankingsAreBuiltFromTheRegisteredFriends()
        {
            var rankings = Sdk.Worker(() => NZKakaoFriendLeaderboard.LoadFriendRankings("weekly")).content;
            Assert.Equal(1, rankings.seasonSeq);
            Assert.Equal(new[] { "Muzi", "Con" }, rankings.friendRankingInfos.ConvertAll(r => r.friendInfo.profileNickname));
            Assert.Equal(new[] { 1, 2 }, rankings.friendRankingInfos.ConvertAll(r => r.ranking));
            Assert.True(rankings.friendRankingInfos[0].score > rankings.friendRankingInfos[1].score);
            Assert.False(rankings.friendRankingInfos[0].isLocalPlayer);

            var last = Sdk.Wait<NZResult<NZKakaoFriendLeaderboard.NZKakaoFriendRankingResponse>>(done => NZKakaoFriendLeaderboard.LoadFriendLastSeasonRankings("weekly", done)).content;
            // The last season keeps the same order, so its second entry is still Con, with uuid
            // f-5.
            Assert.Equal("f-5", last.friendRankingInfos[1].friendInfo.uuid);
        }
    }
}
