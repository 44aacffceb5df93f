/*
 * Wraps a player record stored as a string-keyed dictionary in NZObject and exposes the player id
 * and a custom-property map read from it. It also loads other players by player id or by idp id
 * through InterfaceBroker. Each loader has a blocking core that checks the thread and acquires the
 * request. An out-parameter form splits the content from the result. Two callback forms run the
 * core through Async.RunAsync.
 */
using System;
using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK
{
    [Serializable]
    public class NZPlayer : NZObject<string, object>
    {
        public enum _NZPlayerResultCode
        {
            PlayerPunishment = 461,
            PlayerUnregistered = 463,
        }

        /// <summary>
        /// Exposes the enum's values as plain int fields, for example PlayerPunishment is 461 and
        /// PlayerUnregistered is 463.
        /// </summary>
        public class NZPlayerResultCode
        {
            public static readonly int PlayerPunishment =
                (int)_NZPlayerResultCode.PlayerPunishment;

            public static readonly int PlayerUnregistered =
                (int)_NZPlayerResultCode.PlayerUnregistered;
        }

        /// <summary>
        /// These are the keys read from the underlying dictionary by playerId and customProperty.
        /// </summary>
        private static readonly string keyPlayerId = "playerId";
        private static readonly string keyCustomProperty = "customProperty";

        internal NZPlayer()
        {
        }

        internal NZPlayer(Dictionary<string, object> dic) : base(dic)
        {
        }

        public string playerId
        {
            // Yields null when the record has no "playerId" entry.
            get { return this.GetValueOrDefault(keyPlayerId, default(string)); }
        }

        internal Dictionary<string, object> customProperty
        {
            // Never yields null. A missing key falls back to the default empty dictionary, and a
            // key stored with a null value is caught by the check below.
            get
            {
                Dictionary<string, object> value;
                value = this.GetValueOrDefault(keyCustomProperty, new Dictionary<string, object>());

                if (value == null)
                    return new Dictionary<string, object>();

                return value;
            }
        }

        /// <summary>
        /// Returns null for a key that is absent. A present value is cast to string, so a
        /// non-string value throws InvalidCastException.
        /// </summary>
        public string GetCustomProperty(string key)
        {
            if (customProperty == null)
                return null;

            if (!customProperty.ContainsKey(key))
                return null;

            return (string)customProperty[key];
        }

        /// <summary>
        /// Blocking loader. It sends the id list under "playerIds" and returns the acquired
        /// NZResult whose content is the list built by the handler.
        /// </summary>
        public static NZResult<List<NZPlayer>> LoadPlayers(List<string> playerIds)
        {
            Async.EnsureWorkerThread();

            using (new Logger())
            {
                return InterfaceBroker
                    .Request(
                        "Valrinor://Player.loadPlayers",
                        initializer: () => new Dictionary<string, object>()
                        {
                            { "playerIds", playerIds }
                        },
                        responseHandler: (code, description, contents) =>
                        {
                            // The list starts empty, so a non-Success code still gives an empty
                            // list as content rather than null.
                            List<NZPlayer> players = new List<NZPlayer>();

                            if (code == NZResult.NZResultCode.Success)
                            {
                                // The "players" entry is expected to be an object array whose
                                // elements are dictionaries. Each element becomes one NZPlayer, in
                                // array order.
                                foreach (Dictionary<string, object> dic in
                                         (object[])contents["players"])
                                {
                                    players.Add(new NZPlayer(dic));
                                }
                            }

                            return players;
                        }
                    )
                    .Acquire();
            }
        }

        /// <summary>
        /// The out parameter receives the same list as result.content.
        /// </summary>
        public static NZResult LoadPlayers(List<string> playerIds, out List<NZPlayer> players)
        {
            var result = LoadPlayers(playerIds);
            players = result.content;
            return result;
        }

        public static void LoadPlayers(List<string> playerIds, Action<NZResult<List<NZPlayer>>> callback)
        {
            Async.RunAsync(() => LoadPlayers(playerIds), callback);
        }

        /// <summary>
        /// This is the same call as the overload above, but its callback receives the result and
        /// the list as separate arguments.
        /// </summary>
        public static void LoadPlayers(List<string> playerIds, Action<NZResult, List<NZPlayer>> callback)
        {
            Async.RunAsync(() => LoadPlayers(playerIds), callback);
        }

        /// <summary>
        /// idp ID(MC-xxxxxxx)로 플레이어 정보 불러오기
        /// </summary>
        public static NZResult<Dictionary<string, NZPlayer>> LoadPlayersWithIdpIds(List<string> idpIds)
        {
            Async.EnsureWorkerThread();

            using (new Logger())
            {
                return InterfaceBroker
                    .Request(
                        "Valrinor://Player.loadPlayersWithIdpIds",
                        initializer: () => new Dictionary<string, object>()
                        {
                            { "idpIds", idpIds }
                        },
                        responseHandler: (code, description, contents)
                            => {
                                // The map starts empty, so a non-Success code gives an empty map
                                // as content.
                                Dictionary<string, NZPlayer> players =
                                    new Dictionary<string, NZPlayer>();
                                if (code == NZResult.NZResultCode.Success)
                                {
                                    // Unlike LoadPlayers, this response's "players" entry is a
                                    // dictionary. Each entry keeps its response key as the map
                                    // key, and its value is cast to a player dictionary.
                                    foreach (var kv in
                                             ((Dictionary<string, object>)contents["players"]))
                                    {
                                        players[kv.Key] =
                                            new NZPlayer((Dictionary<string, object>)kv.Value);
                                    }
                                }

                                return players;
                            }
                    )
                    .Acquire();
            }
        }

        /// <summary>
        /// The out parameter receives the same map as result.content.
        /// </summary>
        public static NZResult LoadPlayersWithIdpIds(List<string> idpIds, out Dictionary<string, NZPlayer> players)
        {
            var result = LoadPlayersWithIdpIds(idpIds);
            players = result.content;
            return result;
        }

        /// <summary>
        /// idp ID(MC-xxxxxxx)로 플레이어 정보 불러오기
        /// </summary>
        public static void LoadPlayersWithIdpIds(
            List<string> idpIds,
            Action<NZResult<Dictionary<string, NZPlayer>>> callback
        )
        {
            Async.RunAsync(() => LoadPlayersWithIdpIds(idpIds), callback);
        }

        /// <summary>
        /// This is the same call as the overload above, but its callback receives the result and
        /// the map separately.
        /// </summary>
        public static void LoadPlayersWithIdpIds(
            List<string> idpIds,
            Action<NZResult, Dictionary<string, NZPlayer>> callback
        )
        {
            Async.RunAsync(() => LoadPlayersWithIdpIds(idpIds), callback);
        }
    }
}
