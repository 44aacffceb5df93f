// Stand-in for the maker's ValrinorImpl plugin (ValrinorImpl.dll, outside code): its logging and JSON helpers.
using System;
using System.Collections.Generic;
using Valrinor.Base.Pathfinding.Serialization.JsonFx;
using ValrinorImpl.Internal;

namespace ValrinorImpl.Common
{
    public static class NZDebug
    {
        public static void Verbose(string log)
        {
            NZPlatform.LogOutput?.Invoke(log);
        }
    }

    public static class NZJson
    {
        /// <summary>Objects come back as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt; when one is asked for.</summary>
        public static T JsonToObject<T>(string json)
        {
            if (typeof(T) == typeof(List<object>))
                return (T)(object)new List<object>(JsonReader.Deserialize<object[]>(json));
            return JsonReader.Deserialize<T>(json);
        }

        public static string ObjectToJson(object obj)
        {
            return MiniJSON.Json.Serialize(obj);
        }
    }
}
