/*
 * Checks NZSocialLeaderboard's this-season and last-season social ranking loads in both forms. The
 * friend ids are sent as playerIds, and the rankings are read back in the order the answer gives
 * them.
 */
using System.Collections.Generic;
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J09_SocialLeaderboardTests
    {
        public J09_SocialLeaderboardTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void SocialRankingsOfThisAndTheLastSeasonAreRead()
        {
            var friends = new List<string> { "p-1", "p-2" };
            // The answer lists p-2 before p-1, the reverse of the friend list, and the asserts
            // read index 0 as p-2, so entries keep the server's order.
            Sdk.Answer("Valrinor://SocialLeaderboard.loadSocialRankings", "[200, \"Success\", {\"seasonSeq\": 5, \"socialRankingInfos\": [{\"playerId\": \"p-2\", \"rank\": 1, \"score\": 900}, {\"playerId\": \"p-1\", \"rank\": 2, \"score\": 800}]}]");
            var now = Sdk.Worker(() => NZSocialLeaderboard.LoadSocialRankings("weekly", friends)).content;
            Assert.Equal(5, now.seasonSeq);
            Assert.Equal("p-2", now.socialRankingInfos[0].playerId);
            Assert.Equal(1, now.socialRankingInfos[0].ranking);
            Assert.Equal(800L, now.socialRankingInfos[1].score);
            // The List<string> of ids is recorded as an object array in the same order, which is
            // what this cast relies on.
            Assert.Equal(new object[] { "p-1", "p-2" }, (object[])Sdk.Sent("Valrinor://SocialLeaderboard.loadSocialRankings")["playerIds"]);
            Assert.Equal(2, Sdk.Wait<NZResult<NZSocialLeaderboard.NZSocialRankingResponse>>(done => NZSocialLeaderboard.LoadSocialRankings("weekly", friends, done)).content.socialRankingInfos.Count);

            // An empty socialRankingInfos gives an empty list, while seasonSeq is still read.
            Sdk.Answer("Valrinor://SocialLeaderboard.loadSocialLastSeasonRankings", "[200, \"Success\", {\"seasonSeq\": 4, \"socialRankingInfos\": []}]");
            var last = Sdk.Worker(() => NZSocialLeaderboard.LoadSocialLastSeasonRankings("weekly", friends)).content;
            Assert.Equal(4, last.seasonSeq);
            Assert.Empty(last.socialRankingInfos);
            Assert.Equal(4, Sdk.Wait<NZResult<NZSocialLeaderboard.NZSocialRankingResponse>>(done => NZSocialLeaderboard.LoadSocialLastSeasonRankings("weekly", friends, done)).content.seasonSeq);
        }
    }
}
