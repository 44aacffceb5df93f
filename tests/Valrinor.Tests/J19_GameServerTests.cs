/*
 * Checks that a game server request sends its URI, header, body and timeout. The answer's response
 * dictionary comes back as content, with the answer's txNo added when present.
 */
using System.Collections.Generic;
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J19_GameServerTests
    {
        public J19_GameServerTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void ARequestCarriesItsArgumentsAndTheAnswerItsTxNo()
        {
            Sdk.Answer("Valrinor://GameServer.request", "[200, \"Success\", {\"txNo\": 77, \"response\": {\"gold\": 120}}]");
            var header = new Dictionary<string, object> { { "session", "s-1" } };
            var body = new Dictionary<string, object> { { "item", "sword" } };
            var response = Sdk.Worker(() => NZGameServer.Request("/shop/buy", header, body, 3000L)).content;
            Assert.Equal(120, response["gold"]);
            // txNo sits beside response in the answer and shows up as a key of the returned
            // dictionary.
            Assert.Equal(77, response["txNo"]);
            var sent = Sdk.Sent("Valrinor://GameServer.request");
            Assert.Equal("/shop/buy", sent["uri"]);
            Assert.Equal("s-1", ((Dictionary<string, object>)sent["header"])["session"]);
            Assert.Equal("sword", ((Dictionary<string, object>)sent["body"])["item"]);
            Assert.Equal(3000, sent["timeout"]);

            Sdk.Answer("Valrinor://GameServer.request", "[200, \"Success\", {\"response\": {\"gold\": 90}}]");
            // A null header is accepted, and with no txNo in the answer no such key appears.
            var async = Sdk.Wait<NZResult<Dictionary<string, object>>>(done => NZGameServer.Request("/shop/sell", null, body, 3000L, done)).content;
            Assert.False(async.ContainsKey("txNo"));
            Assert.Equal(90, async["gold"]);

            Sdk.Answer("Valrinor://GameServer.request", "[2001, \"Timeout\", {}]");
            var timeout = Sdk.Worker(() => NZGameServer.Request("/shop/buy", header, body, 1L));
            // Code 2001 maps to ServerTimeout, and the content is null on that failure.
            Assert.Equal(NZResult.NZResultCode.ServerTimeout, timeout.code);
            Assert.Null(timeout.content);
        }
    }
}
