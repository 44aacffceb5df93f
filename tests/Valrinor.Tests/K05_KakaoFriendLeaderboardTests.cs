/*
 * Checks that friend rankings for the current and the last season are read from simulated answers.
 * It calls the sync form on a worker thread and the async form on the main thread, and checks that
 * the leaderboard id is sent along.
 */
using Valrinor.SDK;
using Valrinor.SDK.Kakao;
using Xunit;
using Response = Valrinor.SDK.Kakao.NZKakaoFriendLeaderboard.NZKakaoFriendRankingResponse;

namespace Valrinor.Tests
{
    public class K05_KakaoFriendLeaderboardTests
    {
        public K05_KakaoFriendLeaderboardTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void FriendRankingsOfThisAndTheLastSeasonAreRead()
        {
            // The answer's rank key is read into the ranking field and score into a long, as the
            // tuple compared below shows.
            Sdk.Answer("Valrinor://KakaoFriendLeaderboard.loadFriendRankings", "[200, \"Success\", {\"seasonSeq\": 8, \"friendRankingInfos\": [{\"rank\": 1, \"score\": 700, \"isLocalPlayer\": true, \"friendInfo\": {\"profileNickname\": \"Neo\"}}]}]");
            var now = Sdk.Worker(() => NZKakaoFriendLeaderboard.LoadFriendRankings("weekly")).content;
            Assert.Equal(8, now.seasonSeq);
            var first = Assert.Single(now.friendRankingInfos);
            Assert.Equal(new object[] { 1, 700L, true, "Neo" }, new object[] { first.ranking, first.score, first.isLocalPlayer, first.friendInfo.profileNickname });
            // The id passed to LoadFriendRankings is sent under the key leaderboardId.
            Assert.Equal("weekly", Sdk.Sent("Valrinor://KakaoFriendLeaderboard.loadFriendRankings")["leaderboardId"]);
            Assert.Single(Sdk.Wait<NZResult<Response>>(done => NZKakaoFriendLeaderboard.LoadFriendRankings("weekly", done)).content.friendRankingInfos);

            // An empty friendRankingInfos array yields an empty list, while seasonSeq 7 is still
            // read.
            Sdk.Answer("Valrinor://KakaoFriendLeaderboard.loadFriendLastSeasonRankings", "[200, \"Success\", {\"seasonSeq\": 7, \"friendRankingInfos\": []}]");
            var last = Sdk.Worker(() => NZKakaoFriendLeaderboard.LoadFriendLastSeasonRankings("weekly")).content;
            Assert.Equal(7, last.seasonSeq);
            Assert.Empty(last.friendRankingInfos);
            Assert.Equal(7, Sdk.Wait<NZResult<Response>>(done => NZKakaoFriendLeaderboard.LoadFriendLastSeasonRankings("weekly", done)).content.seasonSeq);
        }
    }
}
