/*
 * Answers each simulated request with a canned protocol V1 string: the entry in
 * predefinedResponses for its URI, or else dummyResponse. TestEnv sets both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Valrinor.Base;

namespace Valrinor.SDK.Internal
{
    sealed class InterfaceBrokerDummy : IRequestable
    {
        public static string dummyResponse = "[200, \"Success\", {}]";

        public static Dictionary<string, string> predefinedResponses
            = new Dictionary<string, string>();

        public InterfaceBrokerDummy()
        {
        }

        public bool isAsyncSupported { get { return false; } }

        public string protocolVersion
        {
            get
            {
                return ProtocolVersion.V1;
            }
        }

        public NZRawResult SynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest request)
        {
            // Returns the TestEnv semaphore slot taken by the dummyResponse setter, so a test can
            // set the next response once this request has run.
            TestEnv.SafeRelease();

            // Reparses the serialized request as a JSON list and reads the URI from its first
            // element.
            var tuple = NZJson.JsonToObject<List<object>>(request.BuildForProtocolV1());
            var uri = ((string)tuple[0]);

            if (predefinedResponses.ContainsKey(uri))
            {
                NZDebug.Verbose("request : " + request);
                NZDebug.Verbose("response : " + predefinedResponses[uri]);
                return NZRawResult.CreateFromProtocolV1(predefinedResponses[uri]);
            }

            NZDebug.Verbose(request.BuildForProtocolV1());
            NZDebug.Verbose(dummyResponse);
            return NZRawResult.CreateFromProtocolV1(dummyResponse);
        }

        public void AsynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest request, Action<NZRawResult> callback)
        {
            // Answers null. InterfaceBroker.Request does not reach this, because isAsyncSupported
            // is false.
            callback(null);
        }

        public void RegisterNotiHandler(string uri, Action<NZRawResult> callback)
        {
            NZDebug.Warning("NotiHandler not supported on this impl");
        }

        public void UnregisterNotiHandler(string uri)
        {
            NZDebug.Warning("NotiHandler not supported on this impl");
        }
    }
}
