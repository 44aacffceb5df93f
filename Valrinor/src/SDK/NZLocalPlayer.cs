/*
 * Represents the signed-in player, built from the dictionary returned by the
 * LocalPlayer.getCurrentPlayer request, and stores string custom properties through
 * InterfaceBroker. Each save has a blocking form and a callback form. The blocking form checks the
 * thread with Async.EnsureWorkerThread and then acquires the future. The callback form hands the
 * same private request builder to Async.RunAsync. On a Success code, the response handler writes
 * the saved values into the inherited customProperty map, so the local copy is updated without
 * reloading the player.
 */
using System;
using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK
{
    [Serializable]
    public sealed class NZLocalPlayer : NZPlayer
    {
        internal NZLocalPlayer()
        {
        }

        internal NZLocalPlayer(Dictionary<string, object> dic) : base(dic)
        {
        }

        /// <summary>
        /// Every read sends a new request, and nothing is cached. The initializer yields null, so
        /// no parameter dictionary is supplied. The handler takes contents["player"] and casts it
        /// to a dictionary.
        /// </summary>
        public static NZLocalPlayer currentPlayer
        {
            get
            {
                var dic = InterfaceBroker
                    .Request<Dictionary<string, object>>(
                        "Valrinor://LocalPlayer.getCurrentPlayer",
                        initializer: () => null,
                        responseHandler: (code, description, contents) =>
                            (Dictionary<string, object>)contents["player"]
                    )
                    .Acquire()
                    .content;

                // A null content means the request produced no player dictionary, and the property
                // then yields null instead of an empty player.
                if (dic == null)
                    return null;

                return new NZLocalPlayer(dic);
            }
        }

        /// <summary>
        /// Sends key and value as one request. The callback is passed through to RequestAsync
        /// unchanged, and the blocking overload passes null for it.
        /// </summary>
        private Future<NZResult> _SaveCustomProperty(
            string key,
            string value,
            Action<NZResult> callback
        )
        {
            using (new Logger())
            {
                return InterfaceBroker
                    .RequestAsync(
                        "Valrinor://LocalPlayer.saveCustomProperty",
                        () => new Dictionary<string, object>()
                        {
                            { "key", key },
                            { "value", value }
                        },
                        (code, description) =>
                        {
                            // The local map changes only on Success, so a failed save leaves any
                            // earlier local value for that key as it was.
                            if (code == NZResult.NZResultCode.Success)
                                customProperty[key] = value;
                        },
                        null,
                        callback
                    );
            }
        }

        /// <summary>
        /// Blocks until the future is acquired and returns its result. The callback is null because
        /// the caller reads the result directly.
        /// </summary>
        public NZResult SaveCustomProperty(string key, string value)
        {
            Async.EnsureWorkerThread();

            return _SaveCustomProperty(key, value, callback: null).Acquire(true);
        }

        /// <summary>
        /// Returns at once. The result arrives only through the callback that _SaveCustomProperty
        /// forwards to the request.
        /// </summary>
        public void SaveCustomProperty(string key, string value, Action<NZResult> callback)
        {
            Async.RunAsync(() => _SaveCustomProperty(key, value, callback));
        }

        /// <summary>
        /// Sends the whole properties dictionary under one "properties" parameter, so all entries
        /// are saved by a single request.
        /// </summary>
        private Future<NZResult> _SaveCustomProperties(
            Dictionary<string, string> properties,
            Action<NZResult> callback
        )
        {
            using (new Logger())
            {
                return InterfaceBroker
                    .RequestAsync(
                        "Valrinor://LocalPlayer.saveCustomProperties",
                        () => new Dictionary<string, object>()
                        {
                            { "properties", properties }
                        },
                        (code, description) =>
                        {
                            if (code == NZResult.NZResultCode.Success)
                            {
                                // On success, each saved entry overwrites the same key in the
                                // local map. Keys not present in properties are left untouched.
                                foreach (var kvp in properties)
                                    customProperty[kvp.Key] = kvp.Value;
                            }
                        },
                        null,
                        callback
                    );
            }
        }

        public NZResult SaveCustomProperties(Dictionary<string, string> properties)
        {
            Async.EnsureWorkerThread();

            return _SaveCustomProperties(properties, callback: null).Acquire(true);
        }

        public void SaveCustomProperties(
            Dictionary<string, string> properties,
            Action<NZResult> callback
        )
        {
            Async.RunAsync(() => _SaveCustomProperties(properties, callback));
        }
    }
}
