/*
 * Exercises the base utility layer under the simulated SDK: the JSON reader and writer and the
 * shapes the reader returns, the map and array wrappers that read typed attributes, the
 * line-splitting byte reader, singleton components, and level-filtered debug logging. Each test
 * builds its input inline and checks the results directly. The constructor calls Sdk.Simulation
 * before every test, since xUnit makes a new instance of the class for each test. The logging test
 * changes the static NZDebug.logLevel, then restores it in a finally block so later tests keep the
 * old level.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Valrinor.Base;
using Xunit;

namespace Valrinor.Tests
{
    public class J23_BaseUtilityTests
    {
        public J23_BaseUtilityTests()
        {
            Sdk.Simulation();
        }

        /// <summary>
        /// Target for NZJson.MapObject, holding both public fields and an auto-property. The enum
        /// property shows that mapping fills both kinds of member and turns an enum name string
        /// into its value.
        /// </summary>
        public class Settings
        {
            public string name;
            public int level;
            public List<string> tags;
            public LogType type { get; set; }
        }

        /// <summary>
        /// Exposes the protected setAttribute so the test can write slots by index. The assertions
        /// below show that the array grows to fit index 2.
        /// </summary>
        class Item : NZArrayObject
        {
            public bool Set(int index, object value) { return setAttribute(index, value); }
        }

        /// <summary>
        /// An empty subclass is enough to check that adding the component makes it Instance and
        /// adds NZDontDestroyOnLoad beside it.
        /// </summary>
        class Singleton : NZSingletonMonobehaviour<Singleton>
        {
        }

        [Fact]
        public void JsonKeepsTheShapesThatTheParsersCastTo()
        {
            // One document covers each array shape. Arrays of objects become Dictionary arrays,
            // and all-string or all-int arrays become typed arrays, while empty and mixed arrays
            // stay object[]. A number beyond int range (5000000000 is larger than 2147483647)
            // comes back as long.
            var parsed = NZJson.JsonToObject<Dictionary<string, object>>("{\"objects\": [{\"a\": 1}], \"empty\": [], \"names\": [\"x\", \"y\"], \"numbers\": [1, 2], \"mixed\": [1, \"x\"], \"big\": 5000000000, \"ratio\": 1.5, \"on\": true, \"none\": null}");
            Assert.IsType<Dictionary<string, object>[]>(parsed["objects"]);
            Assert.IsType<object[]>(parsed["empty"]);
            Assert.IsType<string[]>(parsed["names"]);
            Assert.IsType<int[]>(parsed["numbers"]);
            Assert.IsType<object[]>(parsed["mixed"]);
            Assert.Equal(5000000000L, parsed["big"]);
            Assert.Equal(1.5, parsed["ratio"]);
            Assert.Equal(true, parsed["on"]);
            Assert.Null(parsed["none"]);
            // A top-level array parses into the requested List<object>, and malformed text yields
            // null instead of throwing.
            Assert.Equal(new List<object> { 200, "Success" }, NZJson.JsonToObject<List<object>>("[200, \"Success\"]"));
            Assert.Null(NZJson.JsonToObject<Dictionary<string, object>>("{broken"));

            // Output is compact by default and escapes the quote. Lists are written as arrays and
            // an enum by its name, and the expected text follows the insertion order of the keys.
            var json = NZJson.ObjectToJson(new Dictionary<string, object> { { "text", "a\"b" }, { "list", new List<int> { 1, 2 } }, { "type", LogType.Warning }, { "ratio", 0.25 } });
            Assert.Equal("{\"text\":\"a\\\"b\",\"list\":[1,2],\"type\":\"Warning\",\"ratio\":0.25}", json);
            // Passing true asks for formatted output; only the presence of a line break is
            // checked, not the indent.
            Assert.Contains("\n", NZJson.ObjectToJson(new Dictionary<string, object> { { "a", 1 } }, true));

            // The unknown key has no matching member and is skipped without failing the map, while
            // the enum is read from its name.
            var settings = NZJson.MapObject<Settings>(NZJson.JsonToObject<Dictionary<string, object>>("{\"name\": \"game\", \"level\": 3, \"tags\": [\"a\"], \"type\": \"Error\", \"unknown\": 1}"));
            Assert.Equal(new object[] { "game", 3, "a", LogType.Error }, new object[] { settings.name, settings.level, settings.tags[0], settings.type });
        }

        [Fact]
        public void MapAndArrayObjectsReadTheirAttributesByType()
        {
            // The shapes the parser produces are the ones getAttribute casts to, so each typed
            // overload is tried against its matching value.
            var map = new NZMapObject(NZJson.JsonToObject<Dictionary<string, object>>("{\"count\": 3, \"id\": 5000000000, \"rate\": 0.5, \"name\": \"n\", \"ids\": [1, 2], \"tags\": [\"a\"], \"child\": {\"x\": 1}, \"children\": [{\"x\": 2}]}"));
            int count = 0; long id = 0; float rate = 0; double rateD = 0; string name = null;
            // rate is read twice to show that one stored number serves both the float and the
            // double overload. && stops at the first false, so the assert fails if any read fails.
            Assert.True(map.getAttribute("count", ref count) && map.getAttribute("id", ref id) && map.getAttribute("rate", ref rate) && map.getAttribute("rate", ref rateD) && map.getAttribute("name", ref name));
            Assert.Equal(new object[] { 3, 5000000000L, 0.5f, 0.5, "n" }, new object[] { count, id, rate, rateD, name });
            Assert.True(map.getAttribute("ids", out int[] ids));
            Assert.True(map.getAttribute("tags", out string[] tags));
            Assert.True(map.getAttribute("child", out Dictionary<string, object> child));
            Assert.True(map.getAttribute("children", out Dictionary<string, object>[] children));
            Assert.Equal(new object[] { 2, "a", 1, 2 }, new object[] { ids[1], tags[0], child["x"], children[0]["x"] });
            // A missing key makes the typed overload return false and the untyped one return null.
            Assert.False(map.getAttribute("missing", ref count));
            Assert.Null(map.getAttribute("missing"));
            // GetAs converts the stored int 3 to long, and GetAsInt32 on a null dictionary gives 0
            // instead of throwing.
            Assert.Equal(3, NZDictionaryExtensions.GetAs<long>(map.dictionary, "count"));
            Assert.Equal(0, NZDictionaryExtensions.GetAsInt32(null, "count"));
            // ToString writes the wrapped dictionary back out as compact JSON.
            Assert.Equal("{\"x\":1}", new NZMapObject(child).ToString());

            var item = new Item();
            // Writing index 2 on an empty item pads slots 0 and 1 with null. A negative index is
            // refused and leaves the array as it was.
            Assert.True(item.Set(2, "c"));
            Assert.False(item.Set(-1, "x"));
            Assert.Equal(new object[] { null, null, "c" }, item.array);
            Assert.Equal("c", item.getAttribute(2));
            // Reading past the end gives null rather than an exception.
            Assert.Null(item.getAttribute(3));
            Assert.Equal("[null,null,\"c\"]", item.ToString());
        }

        [Fact]
        public void TheByteReaderReadsLinesWithOrWithoutTheEmptyOnes()
        {
            // Both \r\n and \n end a line, and by default the empty line between them is skipped,
            // so three reads give three words. The last line needs no terminator.
            var reader = new NZByteReader(Encoding.UTF8.GetBytes("one\r\n\ntwo\nthree"));
            Assert.Equal("one", reader.ReadLine());
            Assert.Equal("two", reader.ReadLine());
            Assert.Equal("three", reader.ReadLine());
            // After the last line, canRead is false and further reads return null.
            Assert.False(reader.canRead);
            Assert.Null(reader.ReadLine());

            var all = new NZByteReader(Encoding.UTF8.GetBytes("a\n\nb"));
            // Passing false makes empty lines come back as empty strings instead of being skipped.
            Assert.Equal(new[] { "a", "", "b" }, new[] { all.ReadLine(false), all.ReadLine(false), all.ReadLine(false) });
            // The reader also accepts a TextAsset, and the first line of the shared data resource
            // is a lone opening brace.
            Assert.Equal("{", new NZByteReader(Resources.Load<TextAsset>("Valrinor/ValrinorSharedData")).ReadLine());
        }

        [Fact]
        public void SingletonsAndComponentsAreMadeOnce()
        {
            // The static instance is made once and then reused.
            Assert.Same(NZDebug.Instance, NZDebug.Instance);

            var go = new GameObject("Singleton");
            // Adding the component sets Instance to it and also puts NZDontDestroyOnLoad on the
            // same object.
            var singleton = go.AddComponent<Singleton>();
            Assert.Same(singleton, Singleton.Instance);
            Assert.NotNull(go.GetComponent<NZDontDestroyOnLoad>());
            // AddMissingComponent returns the component already present instead of adding a second
            // one.
            Assert.Same(singleton, singleton.AddMissingComponent<Singleton>());
            Assert.Same(go.GetComponent<NZDontDestroyOnLoad>(), singleton.AddMissingComponent<NZDontDestroyOnLoad>());
            UnityEngine.Object.Destroy(go);
        }

        [Fact]
        public void DebugLogsByLevelWithTheirPrefixes()
        {
            var lines = new List<string>();
            // Each Unity log message is captured as its log type followed by its text. The list is
            // locked because the callback and the asserts may reach it from different threads.
            Application.RegisterLogCallback((condition, stackTrace, type) => { lock (lines) lines.Add(type + " " + condition); });
            // The level is static, so it is saved here and put back in finally to leave other
            // tests' logging unchanged.
            var level = NZDebug.logLevel;
            try
            {
                // At DEBUG, Verbose and Enter are filtered out but Debug is logged.
                NZDebug.logLevel = NZDebug.LogLevel.DEBUG;
                NZDebug.Verbose("hidden");
                NZDebug.Enter("hidden-enter");
                NZDebug.Debug("shown-debug");
                // At VERBOSE, Enter, Leave and Callback are logged with their tag prefix and the
                // api name, joined to any detail by a dash.
                NZDebug.logLevel = NZDebug.LogLevel.VERBOSE;
                NZDebug.Enter("Api", "in");
                NZDebug.Leave("Api");
                NZDebug.Callback("Api", "done");
                // At NONE, Error is dropped, yet Warning and Exception are still logged, as the
                // asserts below check.
                NZDebug.logLevel = NZDebug.LogLevel.NONE;
                NZDebug.Error("hidden-error");
                NZDebug.Warning("shown-warning");
                NZDebug.Exception(new InvalidOperationException("shown-exception"));
            }
            finally
            {
                NZDebug.logLevel = level;
            }
            // Every message whose text holds "hidden" must have been filtered out.
            Assert.DoesNotContain(lines, l => l.Contains("hidden"));
            Assert.Contains(lines, l => l.Contains("[DEBUG]") && l.EndsWith("shown-debug"));
            Assert.Contains(lines, l => l.EndsWith("[ENTER]</color> Api - in"));
            Assert.Contains(lines, l => l.EndsWith("[LEAVE]</color> Api"));
            Assert.Contains(lines, l => l.EndsWith("[CALLBACK]</color> Api - done"));
            Assert.Contains(lines, l => l.StartsWith("Warning") && l.EndsWith("shown-warning"));
            // An exception is logged with the Exception log type and carries its message text.
            Assert.Contains(lines, l => l.StartsWith("Exception") && l.Contains("shown-exception"));
        }
    }
}
