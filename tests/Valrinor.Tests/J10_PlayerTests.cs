/*
 * Checks NZLocalPlayer.currentPlayer, NZPlayer.LoadPlayers and NZPlayer.LoadPlayersWithIdpIds.
 * Saving custom properties on the local player sends them and, on success, updates the player's
 * own map, so GetCustomProperty reflects the last accepted save. Each loader is tried in four
 * forms: returning a result, writing an out parameter, a callback taking the whole result, and a
 * callback taking the result and the content separately.
 */
using System.Collections.Generic;
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J10_PlayerTests
    {
        public J10_PlayerTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void PlayersAreLoadedAndTheLocalPlayersCustomPropertiesSaved()
        {
            Sdk.Answer("Valrinor://LocalPlayer.getCurrentPlayer", "[200, \"Success\", {\"player\": {\"playerId\": \"me\", \"customProperty\": {\"title\": \"rookie\"}}}]");
            var me = NZLocalPlayer.currentPlayer;
            Assert.Equal("me", me.playerId);
            Assert.Equal("rookie", me.GetCustomProperty("title"));

            // After the save, the value is read back from the same object without another
            // getCurrentPlayer answer, so the save writes into the object's local map.
            Assert.Equal(200, Sdk.Worker(() => me.SaveCustomProperty("title", "hero")).code);
            Assert.Equal("hero", Sdk.Sent("Valrinor://LocalPlayer.saveCustomProperty")["value"]);
            Assert.Equal("hero", me.GetCustomProperty("title"));
            Assert.Equal(200, Sdk.Wait<NZResult>(done => me.SaveCustomProperty("badge", "gold", done)).code);
            Assert.Equal("gold", me.GetCustomProperty("badge"));
            // SaveCustomProperties merges into the map: title is overwritten and guild is added,
            // and each call's keys stay alongside the others.
            Assert.Equal(200, Sdk.Worker(() => me.SaveCustomProperties(new Dictionary<string, string> { { "title", "legend" } })).code);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => me.SaveCustomProperties(new Dictionary<string, string> { { "guild", "owls" } }, done)).code);
            Assert.Equal("legend", me.GetCustomProperty("title"));
            Assert.Equal("owls", me.GetCustomProperty("guild"));

            // A 500 answer must leave the local value untouched.
            Sdk.Answer("Valrinor://LocalPlayer.saveCustomProperty", "[500, \"Error\", {}]");
            Assert.Equal(500, Sdk.Worker(() => me.SaveCustomProperty("title", "nobody")).code);
            Assert.Equal("legend", me.GetCustomProperty("title"));
            Sdk.Answer("Valrinor://LocalPlayer.saveCustomProperty", "[200, \"Success\", {}]");

            var ids = new List<string> { "p-1", "p-2" };
            // The first player has no customProperty, which reads as a null value for any key
            // rather than as a failure.
            Sdk.Answer("Valrinor://Player.loadPlayers", "[200, \"Success\", {\"players\": [{\"playerId\": \"p-1\"}, {\"playerId\": \"p-2\", \"customProperty\": {\"title\": \"king\"}}]}]");
            var players = Sdk.Worker(() => NZPlayer.LoadPlayers(ids)).content;
            Assert.Equal("king", players[1].GetCustomProperty("title"));
            Assert.Null(players[0].GetCustomProperty("title"));
            Assert.Equal(new object[] { "p-1", "p-2" }, (object[])Sdk.Sent("Valrinor://Player.loadPlayers")["playerIds"]);
            List<NZPlayer> outPlayers = null;
            Assert.Equal(200, Sdk.Worker(() => NZPlayer.LoadPlayers(ids, out outPlayers)).code);
            Assert.Equal(2, outPlayers.Count);
            Assert.Equal(2, Sdk.Wait<NZResult<List<NZPlayer>>>(done => NZPlayer.LoadPlayers(ids, done)).content.Count);
            // The typed lambda parameters select the callback overload that hands over the result
            // and the list separately.
            Assert.Equal(2, Sdk.Wait<List<NZPlayer>>(done => NZPlayer.LoadPlayers(ids, (NZResult r, List<NZPlayer> p) => done(p))).Count);

            // Here players is an object keyed by IDP id, so the content is a dictionary from that
            // id to the player.
            Sdk.Answer("Valrinor://Player.loadPlayersWithIdpIds", "[200, \"Success\", {\"players\": {\"MC-1\": {\"playerId\": \"p-1\"}}}]");
            var idpIds = new List<string> { "MC-1" };
            Assert.Equal("p-1", Sdk.Worker(() => NZPlayer.LoadPlayersWithIdpIds(idpIds)).content["MC-1"].playerId);
            Dictionary<string, NZPlayer> byIdp = null;
            Assert.Equal(200, Sdk.Worker(() => NZPlayer.LoadPlayersWithIdpIds(idpIds, out byIdp)).code);
            Assert.Equal("p-1", byIdp["MC-1"].playerId);
            Assert.Single(Sdk.Wait<NZResult<Dictionary<string, NZPlayer>>>(done => NZPlayer.LoadPlayersWithIdpIds(idpIds, done)).content);
            Assert.Single(Sdk.Wait<Dictionary<string, NZPlayer>>(done => NZPlayer.LoadPlayersWithIdpIds(idpIds, (NZResult r, Dictionary<string, NZPlayer> p) => done(p))));
        }

        [Fact]
        public void AnEmptyPlayerListIsAnEmptyResult()
        {
            Sdk.Answer("Valrinor://Player.loadPlayers", "[200, \"Success\", {\"players\": []}]");
            var result = Sdk.Worker(() => NZPlayer.LoadPlayers(new List<string> { "gone" }));
            Assert.Equal(200, result.code);
            Assert.Empty(result.content);
        }
    }
}
