/*
 * Checks NZLeaderboard: ReportScore, SaveRankingProperty and SaveRankingProperties send their
 * values, and LoadMyRanking and LoadRankings turn their answers into response objects in both
 * forms. The second test shows that a failed answer still gives a response with an empty ranking
 * list. It also shows that an answer whose fields have the wrong type becomes a ClientException
 * result whose description names the request URI, rather than an exception reaching the caller.
 */
using System.Collections.Generic;
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J08_LeaderboardTests
    {
        public J08_LeaderboardTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void ScoresAndPropertiesAreSentAndRankingsRead()
        {
            Assert.Equal(200, Sdk.Worker(() => NZLeaderboard.ReportScore("weekly", 98500L)).code);
            // Assert.Equal compares boxed values, so this holds only if the recorded score reads
            // back as an int, not as the long that was passed in.
            Assert.Equal(98500, Sdk.Sent("Valrinor://Leaderboard.reportScore")["score"]);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZLeaderboard.ReportScore("weekly", 1L, done)).code);
            Assert.Equal(200, Sdk.Worker(() => NZLeaderboard.SaveRankingProperty("class", "mage")).code);
            Assert.Equal("mage", Sdk.Sent("Valrinor://Leaderboard.saveRankingProperty")["value"]);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZLeaderboard.SaveRankingProperty("class", "mage", done)).code);
            var properties = new Dictionary<string, string> { { "class", "mage" }, { "guild", "owls" } };
            Assert.Equal(200, Sdk.Worker(() => NZLeaderboard.SaveRankingProperties(properties)).code);
            Assert.Equal("owls", ((Dictionary<string, object>)Sdk.Sent("Valrinor://Leaderboard.saveRankingProperties")["properties"])["guild"]);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZLeaderboard.SaveRankingProperties(properties, done)).code);

            // rank, lastSeasonRank, and the player's playerId and customProperty map to ranking,
            // lastSeasonRanking, playerId and rankingProperties. The score 5000000000 exceeds
            // int.MaxValue, so score must be held as a long.
            Sdk.Answer("Valrinor://Leaderboard.loadMyRanking", "[200, \"Success\", {\"seasonSeq\": 4, \"totalPlayerCount\": 300, \"rankingInfo\": {\"rank\": 2, \"score\": 5000000000, \"lastSeasonRank\": 9, \"lastSeasonScore\": 70, \"player\": {\"playerId\": \"p-1\", \"customProperty\": {\"class\": \"mage\"}}}}]");
            var mine = Sdk.Worker(() => NZLeaderboard.LoadMyRanking("weekly")).content;
            Assert.Equal(4, mine.seasonSeq);
            Assert.Equal(300, mine.totalPlayerCount);
            Assert.Equal("p-1", mine.rankingInfo.playerId);
            Assert.Equal("mage", mine.rankingInfo.rankingProperties["class"]);
            Assert.Equal(2, mine.rankingInfo.ranking);
            Assert.Equal(5000000000L, mine.rankingInfo.score);
            Assert.Equal(9, mine.rankingInfo.lastSeasonRanking);
            Assert.Equal(70L, mine.rankingInfo.lastSeasonScore);
            Assert.Equal("weekly", Sdk.Sent("Valrinor://Leaderboard.loadMyRanking")["leaderboardId"]);
            Assert.Equal(2, Sdk.Wait<NZResult<NZLeaderboard.NZMyRankingResponse>>(done => NZLeaderboard.LoadMyRanking("weekly", done)).content.rankingInfo.ranking);

            // The second entry has no player and no last-season fields. It reads with a null
            // playerId, an empty rankingProperties map and a lastSeasonScore of -1.
            Sdk.Answer("Valrinor://Leaderboard.loadRankings", "[200, \"Success\", {\"seasonSeq\": 4, \"totalPlayerCount\": 300, \"rankingInfos\": [{\"rank\": 1, \"score\": 10, \"player\": {\"playerId\": \"p-9\"}}, {\"rank\": 2, \"score\": 5}]}]");
            var rankings = Sdk.Worker(() => NZLeaderboard.LoadRankings("weekly", 1, 2)).content;
            Assert.Equal(new[] { "p-9", null }, rankings.rankingInfos.ConvertAll(r => r.playerId));
            Assert.Empty(rankings.rankingInfos[1].rankingProperties);
            Assert.Equal(-1L, rankings.rankingInfos[1].lastSeasonScore);
            Assert.Equal(2, Sdk.Sent("Valrinor://Leaderboard.loadRankings")["endRanking"]);
            Assert.Equal(2, Sdk.Wait<NZResult<NZLeaderboard.NZRankingResponse>>(done => NZLeaderboard.LoadRankings("weekly", 1, 2, done)).content.rankingInfos.Count);
        }

        [Fact]
        public void AFailedOrUnreadableAnswerReachesTheCaller()
        {
            Sdk.Answer("Valrinor://Leaderboard.loadRankings", "[200, \"Success\", {\"seasonSeq\": 4, \"totalPlayerCount\": 0, \"rankingInfos\": []}]");
            Assert.Empty(Sdk.Worker(() => NZLeaderboard.LoadRankings("weekly", 1, 10)).content.rankingInfos);

            Sdk.Answer("Valrinor://Leaderboard.loadRankings", "[404, \"No leaderboard\", {}]");
            var failed = Sdk.Worker(() => NZLeaderboard.LoadRankings("weekly", 1, 10));
            Assert.Equal(404, failed.code);
            // Even on a 404 the content is a response with an empty list, so callers may read
            // rankingInfos without a null check.
            Assert.Empty(failed.content.rankingInfos);

            // A string seasonSeq cannot be read into the numeric field, which turns a 200 answer
            // into a ClientException result.
            Sdk.Answer("Valrinor://Leaderboard.loadRankings", "[200, \"Success\", {\"seasonSeq\": \"four\"}]");
            var unreadable = Sdk.Worker(() => NZLeaderboard.LoadRankings("weekly", 1, 10));
            Assert.Equal(NZResult.NZResultCode.ClientException, unreadable.code);
            Assert.Contains("Valrinor://Leaderboard.loadRankings", unreadable.description);
        }
    }
}
