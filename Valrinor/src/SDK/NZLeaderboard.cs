using Valrinor.Internal;
using Valrinor.SDK.Internal;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valrinor.SDK
{
    /// 랭킹 API
    public class NZLeaderboard
    {
        /// <summary>
        /// 내 랭킹 정보 응답
        /// </summary>
        public class NZMyRankingResponse
        {
            /// <summary>
            /// The setters are internal, so only the converter in LoadMyRanking fills these; after
            /// a failed request they keep their defaults (0 and null).
            /// </summary>
            public int totalPlayerCount { get; internal set;  }
            public int seasonSeq { get; internal set;  }
            public NZRankingInfo rankingInfo { get; internal set;  }
        }

        /// <summary>
        /// Ranking Info
        /// </summary>
        public class NZRankingInfo : NZObject<string, object>
        {
            /// <summary>
            /// Read-only view over one ranking entry dictionary. Rank, score and last-season values
            /// are top-level keys, while the player id and custom properties sit in a nested
            /// "player" dictionary.
            /// </summary>
            internal NZRankingInfo(Dictionary<string,object> dic) : base(dic) { }

            /// <summary>
            /// keyPlayerId and keyRankingProperties are looked up inside the nested player
            /// dictionary, not at the top level of the entry.
            /// </summary>
            static readonly String keyPlayer = "player";
            static readonly String keyPlayerId = "playerId";
            static readonly String keyRanking = "rank";            
            static readonly String keyScore = "score";
            static readonly String keyLastSeasonRanking = "lastSeasonRank";
            static readonly String keyLastSeasonScore = "lastSeasonScore";
            static readonly String keyRankingProperties = "customProperty";

            private NZObject<string, object> player
            {
                get
                {
                    // A missing "player" key falls back to null, so player returns null instead of
                    // throwing; each read wraps the nested dictionary in a new NZObject.
                    var dic = this.GetValueOrDefault(keyPlayer, (Dictionary<string, object>)null);
                    if (dic == null) return null;

                    return new NZObject<string, object>(dic);
                }
            }

            /// <summary>
            /// Player ID
            /// </summary>
            public string playerId
            {
                get
                {
                    // player is evaluated twice here, wrapping the nested dictionary each time;
                    // the result is null when the entry has no player data.
                    if (player != null) 
                        return player.GetValueOrDefault<string, string>(keyPlayerId);
                    return null;
                }
            }

            /// <summary>
            /// Custom Properties
            /// </summary>
            public Dictionary<string, object> rankingProperties
            {
                get
                {
                    if (player != null)
                    {
                        // "customProperty" is read from the nested player dictionary, with an
                        // empty dictionary as the default when the key is absent.
                        var dic = player.GetValueOrDefault<string, Dictionary<string, object>>(keyRankingProperties, new Dictionary<string, object>());
                        // This also covers a key that is present with a null value, so the
                        // property never returns null. Such an empty dictionary is a fresh
                        // instance that is not stored in the entry, so adding to it changes
                        // nothing.
                        if (dic == null) return new Dictionary<string, object>();
                        else return dic;
                    }
                    else 
                        return new Dictionary<string, object>();
                }
            }

            /// <summary>
            /// Ranking
            /// </summary>
            public int ranking 
            {
                get
                {
                    // Gives -1 when "rank" is absent, a value callers can tell apart from a real
                    // rank.
                    return this.GetValueOrDefault<string, int>(keyRanking, -1);
                }
            }
            
            /// <summary>
            /// Score
            /// </summary>
            public long score
            {
                get
                {
                    // Gives -1 when "score" is absent, the same sentinel that ranking uses.
                    return this.GetValueOrDefault<string, long>(keyScore, -1);
                }
            }

            /// <summary>
            /// 지난 시즌 랭킹
            /// 시즌 기능 만들어지기 전까지는 -1이 디폴트
            /// </summary>
            public int lastSeasonRanking
            {
                get
                {
                    // A missing last-season rank reads as -1, and lastSeasonScore below does the
                    // same.
                    return this.GetValueOrDefault<string, int>(keyLastSeasonRanking, -1);
                }
            }

            /// <summary>
            /// 지난 시즌 점수
            /// 시즌 기능 만들어지기 전까지는 -1이 디폴트
            /// </summary>
            public long lastSeasonScore
            {
                get
                {
                    return this.GetValueOrDefault<string, long>(keyLastSeasonScore, -1);
                }
            }
        }

        /// <summary>
        /// Response of Rankings
        /// </summary>
        public class NZRankingResponse
        {
            /// <summary>
            /// The list starts empty, so a failed or empty response still exposes a non-null
            /// rankingInfos that can be looped over.
            /// </summary>
            public NZRankingResponse() => this.rankingInfos = new List<NZRankingInfo>();

            public int totalPlayerCount { get; internal set;  }
            public int seasonSeq { get; internal set;  }
            public List<NZRankingInfo> rankingInfos { get; internal set;  }
        }

        /// <summary>
        /// 실시간으로 점수보고
        /// </summary>
        /// <param name="leaderboardId">랭킹 id</param>
        /// <param name="score">보고할 점수</param>
        /// <returns>결과</returns>
        public static NZResult ReportScore(string leaderboardId, long score)
        {
            // leaderboardId and score are sent unchanged, with no range check here; the result
            // carries only a code and description, with no converted content.
            return InterfaceBroker.Request("Valrinor://Leaderboard.reportScore", () =>
            {
                Dictionary<string, object> requestParam = new Dictionary<string, object>();
                requestParam.Add("leaderboardId", leaderboardId);
                requestParam.Add("score", score);
                return requestParam;
            }).Acquire( true);
        }

        /// <summary>
        /// 실시간으로 점수보고(async)
        /// </summary>
        /// <param name="leaderboardId">랭킹 id</param>
        /// <param name="score">보고할 점수</param>
        /// <param name="callback">결과</param>
        public static void ReportScore(string leaderboardId, long score, Action<NZResult> callback)
        {
            // The blocking overload runs inside Async.RunAsync, and its NZResult is handed to
            // callback; the other callback overloads below follow the same pattern.
            Async.RunAsync(() => {
                return ReportScore(leaderboardId, score);
            }, callback);
        }

        /// <summary>
        /// 실시간으로 유저정보 저장
        /// </summary>
        /// <param name="key">Property key</param>
        /// <param name="value">Property value</param>
        /// <returns>결과</returns>
        public static NZResult SaveRankingProperty(string key, string value)
        {
            // Saves one key/value pair per request, whereas SaveRankingProperties sends many pairs
            // in a single request.
            return InterfaceBroker.Request("Valrinor://Leaderboard.saveRankingProperty", () =>
            {
                Dictionary<string, object> requestParam = new Dictionary<string, object>();
                requestParam.Add("key", key);
                requestParam.Add("value", value);
                return requestParam;
            }).Acquire(true);      
        }

        /// <summary>
        /// 실시간으로 유저정보 저장(async)
        /// </summary>
        /// <param name="key">Property key</param>
        /// <param name="value">Property value</param>
        /// <param name="callback">결과</param>
        public static void SaveRankingProperty(string key, string value, Action<NZResult> callback)
        {
            Async.RunAsync(() => {
                return SaveRankingProperty(key, value);
            }, callback);
        }

        /// <summary>
        /// 실시간으로 유저정보 저장
        /// </summary>
        /// <param name="properties">key-value property's</param>
        /// <returns>결과</returns>
        public static NZResult SaveRankingProperties(Dictionary<string, string> properties)
        {
            return InterfaceBroker.Request("Valrinor://Leaderboard.saveRankingProperties", () =>
            {
                Dictionary<string, object> requestParam = new Dictionary<string, object>();
                // The whole map goes under the single "properties" key instead of one parameter
                // per pair.
                requestParam.Add("properties", properties);
                return requestParam;
            }).Acquire(true);
        }

        /// <summary>
        /// 실시간으로 유저정보 저장(async)
        /// </summary>
        /// <param name="properties">key-value property's</param>
        /// <param name="callback">결과</param>
        public static void SaveRankingProperties(Dictionary<string, string> properties, Action<NZResult> callback)
        {
            Async.RunAsync(() => {
                return SaveRankingProperties(properties);
            }, callback);
        }

        /// <summary>
        /// 실시간으로 내 랭킹 정보 읽기
        /// </summary>
        /// <param name="leaderboardId">랭킹 id</param>
        /// <returns>결과</returns>
        public static NZResult<NZMyRankingResponse> LoadMyRanking(string leaderboardId)
        {
            return InterfaceBroker.Request("Valrinor://Leaderboard.loadMyRanking", () =>
            {
                Dictionary<string, object> requestParam = new Dictionary<string, object>();
                requestParam.Add("leaderboardId", leaderboardId);
                return requestParam;
            }, (code, description, content) =>
            {
                // A response object is built even on failure, leaving seasonSeq and
                // totalPlayerCount at 0 and rankingInfo null.
                NZMyRankingResponse response = new NZMyRankingResponse();
                if (code == NZResult.NZResultCode.Success)
                {
                    // An (int) cast on an object unboxes, so these content values must be boxed
                    // Int32; any other numeric type there throws InvalidCastException.
                    response.seasonSeq = (int)content["seasonSeq"];
                    response.totalPlayerCount = (int)content["totalPlayerCount"];
                    // "rankingInfo" must hold a dictionary; its fields are read only later, when
                    // the NZRankingInfo getters are called.
                    response.rankingInfo = new NZRankingInfo((Dictionary<string, object>)content["rankingInfo"]);
                }

                return response;
            }).Acquire(true);
        }

        /// <summary>
        /// 실시간으로 내 랭킹 정보 읽기(async)
        /// </summary>
        /// <param name="leaderboardId">랭킹 id</param>
        /// <param name="callback"></param>
        /// <returns>결과</returns>
        public static void LoadMyRanking(string leaderboardId, Action<NZResult<NZMyRankingResponse>> callback)
        {
            // The blocking overload runs inside Async.RunAsync, and its
            // NZResult<NZMyRankingResponse> is handed to callback.
            Async.RunAsync<NZMyRankingResponse>(() => {
                return LoadMyRanking(leaderboardId);
            }, callback);
        }

        /// <summary>
        /// 실시간으로 랭킹 읽기
        /// </summary>
        /// <param name="leaderboardId">랭킹 id</param>
        /// <param name="beginRanking">시작 랭킹</param>
        /// <param name="endRanking">끝 랭킹</param>
        /// <returns>결과</returns>
        public static NZResult<NZRankingResponse> LoadRankings(string leaderboardId, int beginRanking, int endRanking)
        {
            return InterfaceBroker.Request("Valrinor://Leaderboard.loadRankings", () =>
            {
                Dictionary<string, object> requestParam = new Dictionary<string, object>();
                requestParam.Add("leaderboardId", leaderboardId);
                // beginRanking and endRanking are sent as given; their order and bounds are not
                // checked here.
                requestParam.Add("beginRanking", beginRanking);
                requestParam.Add("endRanking", endRanking);
                return requestParam;
            }, (code, description, content) =>
            {
                // The constructor starts rankingInfos as an empty list, so this converter only
                // appends entries to it.
                var response = new NZRankingResponse();
                if (code == NZResult.NZResultCode.Success)
                {
                    response.seasonSeq = (int)content["seasonSeq"];
                    response.totalPlayerCount = (int)content["totalPlayerCount"];
                    // "rankingInfos" must be an object[] whose elements are dictionaries. An empty
                    // array leaves the list empty, and an array of three entries gives three
                    // NZRankingInfo objects in array order.
                    if (((object[])content["rankingInfos"]).Length > 0)
                    {
                        foreach (var val in (object[])content["rankingInfos"])
                        {
                            response.rankingInfos.Add(new NZRankingInfo((Dictionary<string, object>)val));
                        }
                    }
                }

                // The response is returned for every result code; on failure it holds zeros and an
                // empty list.
                return response;

            }).Acquire(true); // InterfaceBroker.Request
        } // public static NZResult<NZRankingResponse> LoadRankings(string leaderboardId, int beginRanking, int endRanking)

        /// <summary>
        /// 실시간으로 랭킹 읽기(async)
        /// </summary>
        /// <param name="leaderboardId">랭킹 id</param>
        /// <param name="beginRanking">시작 랭킹</param>
        /// <param name="endRanking">끝 랭킹</param>
        /// <param name="callback">결과</param>
        public static void LoadRankings(string leaderboardId, int beginRanking, int endRanking, Action<NZResult<NZRankingResponse>> callback)
        {
            // The blocking overload runs inside Async.RunAsync, and the
            // NZResult<NZRankingResponse> it returns is handed to callback.
            Async.RunAsync(() => {
                return LoadRankings(leaderboardId, beginRanking, endRanking);
            }, callback);
        }
    }
}
