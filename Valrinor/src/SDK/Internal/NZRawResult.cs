/*
 * Parses raw JSON responses into a flat result of code, description, message, content, scheme and
 * txNo. There is one factory for each wire layout (compact, V1 and V2), plus factories for local
 * errors and for results built by hand. Each parsing factory catches any exception and returns the
 * result of CreateFromException instead. After a failed parse, that result has no rawString and
 * its txNo stays 0.
 */
using System;
using System.Collections.Generic;

using WebSocketSharp;

using Valrinor.Base;
using Valrinor.SDK.Mock;

using u = UnityEngine;

namespace Valrinor.SDK.Internal
{
    internal class NZRawResult
    {
        #region Constructor

        private NZRawResult (string protocolVersion)
        {
            this.protocolVersion = protocolVersion;
        }

        #endregion

        #region Properties

        public string rawString { get; private set; }
        public int txNo { get; private set; }
        public int code { get; private set; }
        public string scheme { get; private set; }
        public string description { get; private set; }
        public string message { get; private set; }
        public Dictionary<string, object> content { get; private set; }
        public string protocolVersion { get; private set; }

        public bool isNotiMessage {
            get {
                return this.scheme.StartsWith("Noti://");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Compact layout is [scheme, content]. It carries no status, so code is set to Success
        /// with a fixed description.
        /// </summary>
        public static NZRawResult CreateFromProtocolCompact (string json)
        {
            NZDebug.Verbose("NZRawResult::CreateFromProtocolCompact : " + json);
            NZRawResult result = new NZRawResult(ProtocolVersion.Compact);
            result.rawString = json;
            
            try {
                List<object> response = NZJson.JsonToObject<List<object>>(json);
                result.scheme = (string)response[0];
                result.content = (Dictionary<string, object>)response[1];
                result.code = NZResult.NZResultCode.Success;
                result.description = "No description provided";
            } catch (Exception e) {
                result = CreateFromException(e);
            }

            return result;
        }

        /// <summary>
        /// V1 layout is [code, description, content?, message?]. Missing content becomes an empty
        /// dictionary and a missing message becomes "", so [0, "ok"] yields empty content and an
        /// empty message. Scheme and txNo are not set.
        /// </summary>
        public static NZRawResult CreateFromProtocolV1 (string json)
        {
            NZDebug.Verbose("NZRawResult::CreateFromProtocolV1 : " + json);
            NZRawResult result = new NZRawResult(ProtocolVersion.V1);
            result.rawString = json;
            
            try {
                List<object> response = NZJson.JsonToObject<List<object>>(json);
                result.code = (int)response[0];
                result.description = (string)response[1];
                if (response.Count >= 3) {
                    result.content = (Dictionary<string, object>)response[2];
                } else {
                    result.content = new Dictionary<string, object>();
                }
                if (response.Count >= 4) result.message = (string)response[3];
                else result.message = "";
            } catch (Exception e) {
                result = CreateFromException(e);
            }

            return result;
        }

        public static NZRawResult CreateFromProtocolV2 (string json)
        {
            NZDebug.Verbose("NZRawResult::CreateFromProtocolV2 : " + json);
            NZRawResult result = new NZRawResult(ProtocolVersion.V2);
            result.rawString = json;

            try {
                List<object> response = NZJson.JsonToObject<List<object>>(json);
                Dictionary<string, object> header = (Dictionary<string, object>)response[1];
                Dictionary<string, object> data = (Dictionary<string, object>)response[2];
                
                // The (int) unbox and the dictionary casts throw if the parsed values have other
                // types, and a missing key throws too. Either case goes to the catch below.
                result.code = (int)data["status"];
                result.description = (string)data["desc"];
                // Unlike V1, an absent message leaves message null rather than empty.
                if (data.ContainsKey("message"))
                    result.message = (string)data["message"];
                result.content = (Dictionary<string, object>)data["content"];
                // This header txNo is what RequestPool uses to find the waiting callback.
                result.txNo = (int)header["txNo"];
                result.scheme = (string)response[0];
            } catch (Exception e) {
                result = CreateFromException(e);
            }

            return result;
        }

        /// <summary>
        /// Builds a ClientException result with the exception's message as description and empty
        /// content. It logs the exception to the Unity console and is tagged V1 whatever layout was
        /// being parsed.
        /// </summary>
        public static NZRawResult CreateFromException (Exception e)
        {
            NZRawResult result = new NZRawResult(ProtocolVersion.V1);
            result.code = NZResult.NZResultCode.ClientException;
            result.description = e.Message;
            result.content = new Dictionary<string, object>();
            u.Debug.LogException(e);
            return result;
        }

        /// <summary>
        /// Builds a result straight from the given values with no JSON. rawString, scheme and txNo
        /// stay unset.
        /// </summary>
        public static NZRawResult CreateFromRawData (int code, string description, Dictionary<string, object> content, string message = null)
        {
            NZRawResult result = new NZRawResult(ProtocolVersion.V1);
            result.code = code;
            result.description = description;
            result.content = content;
            result.message = message;
            return result;
        }

        #endregion
    }

    /// <summary>
    /// Tags stored in protocolVersion to record which factory built a result.
    /// </summary>
    internal sealed class ProtocolVersion
    {
        public static readonly string V1 = "V1";
        public static readonly string V2 = "V2";
        public static readonly string Compact = "compact";
    }
}
