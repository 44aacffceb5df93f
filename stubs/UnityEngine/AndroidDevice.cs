// Stand-in for the phone under Unity's Java bridge (a device: not rebuilt), as far as the SDK names its Java classes:
// Unity's Android player, com.unity3d.player.UnityPlayer, and the maker's Android plugin,
// com.drararen.valrinor.broker.InterfaceBrokerManager. What the plugin answers belongs to the platform server: the
// answer that the run has set for a uri (Answer), else [200, "Success", {}]; the run can also push a notice (Notify).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly AndroidJavaObject currentActivity = new AndroidJavaObject();

        /// <summary>Calls methodName(message) on the named game object's components, on the main thread in a coming frame.</summary>
        public static void UnitySendMessage(string gameObject, string methodName, string message)
        {
            Host.Post(() => {
                foreach (var component in Host.Components().Where(c => c.gameObject.name == gameObject))
                    component.Send(methodName, message);
            });
        }
    }
}

namespace com.drararen.valrinor.broker
{
    using com.unity3d.player;

    public static class InterfaceBrokerManager
    {
        static readonly Dictionary<string, string> answers = new Dictionary<string, string>();

        /// <summary>Sets the platform server's answer for a uri, in protocol V1: [code, description, content(, message)].</summary>
        public static void Answer(string uri, string response)
        {
            lock (answers)
                answers[uri] = response;
        }

        /// <summary>Pushes a notice (a Noti:// uri and its content as JSON) to the SDK's object, txNo 0.</summary>
        public static void Notify(string uri, string content)
        {
            Send(uri, 0, "{\"status\": 200, \"desc\": \"\", \"content\": " + content + "}");
        }

        // Protocol V1, ["uri", {..}]: answered at once.
        public static string request(AndroidJavaObject activity, string request)
        {
            using (var json = JsonDocument.Parse(request))
                return AnswerFor(json.RootElement[0].GetString());
        }

        // Protocol V2, ["uri", {"txNo": n}, {..}]: answered later through NZSdk's OnResponse, with the request's txNo.
        public static void request2(AndroidJavaObject activity, string request)
        {
            using (var json = JsonDocument.Parse(request))
            {
                var uri = json.RootElement[0].GetString();
                using (var answer = JsonDocument.Parse(AnswerFor(uri)))
                {
                    var v1 = answer.RootElement.EnumerateArray().Select(x => x.GetRawText()).ToArray();
                    Send(uri, json.RootElement[1].GetProperty("txNo").GetInt32(), "{\"status\": " + v1[0] + ", \"desc\": " + v1[1]
                        + ", \"content\": " + (v1.Length > 2 ? v1[2] : "{}") + (v1.Length > 3 ? ", \"message\": " + v1[3] : "") + "}");
                }
            }
        }

        static string AnswerFor(string uri)
        {
            lock (answers)
                return answers.TryGetValue(uri, out var answer) ? answer : "[200, \"Success\", {}]";
        }

        static void Send(string uri, int txNo, string data)
        {
            UnityPlayer.UnitySendMessage("NZSdk", "OnResponse", "[" + JsonSerializer.Serialize(uri) + ", {\"txNo\": " + txNo + "}, " + data + "]");
        }
    }
}
