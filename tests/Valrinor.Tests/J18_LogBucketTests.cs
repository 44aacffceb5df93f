/*
 * Checks the log bucket API by comparing request bodies. The SendLog overloads fill absent tags
 * and body with defaults, the action and network logs send fixed fields, and the five Write
 * methods share one signature. The latency and accumulate calls send their labels and values. A
 * second test reads player game data from three getters, then sets each field, which sends one set
 * request per property.
 */
using System;
using System.Collections.Generic;
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J18_LogBucketTests
    {
        public J18_LogBucketTests()
        {
            Sdk.Simulation();
        }

        /// <summary>
        /// Shared body for every call; its stage value 3 is what the assertions look for in the
        /// sent logBody dictionaries.
        /// </summary>
        static readonly Dictionary<string, object> body = new Dictionary<string, object> { { "stage", 3 } };

        [Fact]
        public void EveryLogCallSendsItsFields()
        {
            Assert.Equal(200, Sdk.Worker(() => NZLogBucket.SendLog("L100")).code);
            // With only a code, the tags are sent as empty strings and logBody as an empty object,
            // in the key order code, tag1, tag2, logBody.
            Assert.Equal("{\"code\":\"L100\",\"tag1\":\"\",\"tag2\":\"\",\"logBody\":{}}", Recorder.requests.FindLast(r => r.Item1 == "Valrinor://LogBucket.sendLog").Item2);
            Sdk.Worker(() => NZLogBucket.SendLog("L101", body));
            Sdk.Worker(() => NZLogBucket.SendLog("L102", "t1", body));
            Sdk.Worker(() => NZLogBucket.SendLog("L103", "t1", "t2", body));
            // Each overload adds the next argument, so only the last call carries both tags and
            // the body.
            Assert.Equal("{\"code\":\"L103\",\"tag1\":\"t1\",\"tag2\":\"t2\",\"logBody\":{\"stage\":3}}", Recorder.requests.FindLast(r => r.Item1 == "Valrinor://LogBucket.sendLog").Item2);
            Sdk.Wait<NZResult>(done => NZLogBucket.SendLog("L104", done));
            Sdk.Wait<NZResult>(done => NZLogBucket.SendLog("L105", body, done));
            Sdk.Wait<NZResult>(done => NZLogBucket.SendLog("L106", "t1", body, done));
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZLogBucket.SendLog("L107", "t1", "t2", body, done)).code);
            Assert.Equal("L107", Sdk.Sent("Valrinor://LogBucket.sendLog")["code"]);

            Sdk.Wait<NZResult>(done => NZLogBucket.SendActionLog("combat", "win", "hard", "boss", "dragon", 7L, done));
            Assert.Equal("{\"category\":\"combat\",\"action\":\"win\",\"grade\":\"hard\",\"label\":\"boss\",\"valueStr\":\"dragon\",\"valueNo\":7}", Recorder.requests.FindLast(r => r.Item1 == "Valrinor://LogBucket.sendActionLog").Item2);
            // The named callback argument skips the optional parameters, which are then sent as
            // JSON null.
            Sdk.Wait<NZResult>(done => NZLogBucket.SendNetworkLog("login", callback: done));
            Assert.Equal("{\"category\":\"login\",\"grade\":null,\"label\":null,\"valueStr\":null,\"valueNo\":null}", Recorder.requests.FindLast(r => r.Item1 == "Valrinor://LogBucket.sendNetworkLog").Item2);

            // All five Write methods fit Action<Dictionary<string, object>, Action<NZResult>>, so
            // they can sit in one map keyed by the URI suffix each one sends to.
            var writes = new Dictionary<string, Action<Dictionary<string, object>, Action<NZResult>>> {
                { "writeActionLog", NZLogBucket.WriteActionLog }, { "writeNetworkLog", NZLogBucket.WriteNetworkLog }, { "writeRoundLog", NZLogBucket.WriteRoundLog },
                { "writeItemLog", NZLogBucket.WriteItemLog }, { "writeResourceLog", NZLogBucket.WriteResourceLog } };
            foreach (var write in writes)
            {
                Assert.Equal(200, Sdk.Wait<NZResult>(done => write.Value(body, done)).code);
                Assert.Equal(3, ((Dictionary<string, object>)Sdk.Sent("Valrinor://LogBucket." + write.Key)["logBody"])["stage"]);
            }
            Recorder.requests.Clear();
            // Sdk.Worker takes a function, hence the return 0; after the clear, the five
            // callback-free writes must leave exactly five requests.
            Sdk.Worker(() => { NZLogBucket.WriteActionLog(body); NZLogBucket.WriteNetworkLog(body); NZLogBucket.WriteRoundLog(body); NZLogBucket.WriteItemLog(body); NZLogBucket.WriteResourceLog(body); return 0; });
            Assert.Equal(5, Recorder.requests.Count);

            Sdk.Worker(() => { NZLogBucket.StartLatencyCheck("net", "load", "lobby"); NZLogBucket.StopLatencyCheck("net", "load", "shop"); NZLogBucket.AccumulateValue("ui", "click", "buy", 5); return 0; });
            Assert.Equal("lobby", Sdk.Sent("Valrinor://LogBucket.startLatencyCheck")["label"]);
            Assert.Equal("shop", Sdk.Sent("Valrinor://LogBucket.stopLatencyCheck")["label"]);
            // The accumulated value arrives as the int that was passed.
            Assert.Equal(5, Sdk.Sent("Valrinor://LogBucket.accumulateValue")["value"]);
            Sdk.Wait<NZResult>(done => NZLogBucket.StartLatencyCheck("net", "load", "lobby2", done));
            Sdk.Wait<NZResult>(done => NZLogBucket.StopLatencyCheck("net", "load", "shop2", done));
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZLogBucket.AccumulateValue("ui", "click", "buy", 6, done)).code);
            Assert.Equal("shop2", Sdk.Sent("Valrinor://LogBucket.stopLatencyCheck")["label"]);
            Assert.Equal(6, Sdk.Sent("Valrinor://LogBucket.accumulateValue")["value"]);
        }

        [Fact]
        public void PlayerGameDataIsReadAndWritten()
        {
            // The grade getter parses the string "4" into the int 4.
            Sdk.Answer("Valrinor://PlayerGameData.getLevel", "[200, \"Success\", {\"level\": 12}]");
            Sdk.Answer("Valrinor://PlayerGameData.getGrade", "[200, \"Success\", {\"grade\": \"4\"}]");
            Sdk.Answer("Valrinor://PlayerGameData.getCohort3", "[200, \"Success\", {\"cohort\": \"payer\"}]");
            var data = NZLogBucket.playerGameData;
            Assert.Equal(12, data.level);
            Assert.Equal(4, data.grade);
            Assert.Equal("payer", data.cohort3);

            // Each property set sends its own set request without blocking, so the test polls
            // until all of them have been recorded.
            data.level = 13;
            data.grade = 5;
            data.cohort1 = "2026-12";
            data.cohort2 = "tutorial";
            data.cohort3 = "whale";
            data.cohort4 = "red";
            data.cohort5 = "blue";
            Sdk.Until(() => Recorder.requests.Exists(r => r.Item1 == "Valrinor://PlayerGameData.setCohort5"));
            // Seven set requests are expected: level, grade and the five cohorts.
            Sdk.Until(() => Recorder.requests.FindAll(r => r.Item1.StartsWith("Valrinor://PlayerGameData.set")).Count == 7);
            Assert.Equal(13, Sdk.Sent("Valrinor://PlayerGameData.setLevel")["level"]);
            Assert.Equal(5, Sdk.Sent("Valrinor://PlayerGameData.setGrade")["grade"]);
            var cohorts = new[] { "2026-12", "tutorial", "whale", "red", "blue" };
            // Cohort properties 1 to 5 map to setCohort1 through setCohort5, each sending its
            // value under the cohort key.
            for (int i = 0; i < 5; i++)
                Assert.Equal(cohorts[i], Sdk.Sent("Valrinor://PlayerGameData.setCohort" + (i + 1))["cohort"]);
        }
    }
}
