using System;
using System.Collections.Generic;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK
{
    /// <summary>
    /// 소셜 리더보드 모듈.
    /// </summary>
    public class NZSocialLeaderboard
    {
        /// <summary>
        /// 소셜 리더보드 순위 정보 클래스.
        /// </summary>
        public class NZSocialRankingInfo : NZObject<string, System.Object>
        {
            /// <summary>
            /// These key strings must match the field names in the reply. The ranking property
            /// reads "rank", not "ranking".
            /// </summary>
            private static readonly string keyPlayerId = "playerId";
            private static readonly string keyRanking = "rank";
            private static readonly string keyScore = "score";

            internal NZSocialRankingInfo(Dictionary<string, object> dic) : base(dic)
            {
            }

            /// <summary>
            /// 플레이어 아이디.
            /// </summary>
            public string playerId
            {
                // Returns null when the reply has no "playerId".
                get { return this.GetValueOrDefault(keyPlayerId, (string)null); }
            }

            /// <summary>
            /// 현재 순위.
            /// </summary>
            public int ranking
            {
                // Returns -1 when "rank" is absent, so -1 means no value rather than a position.
                get { return this.GetValueOrDefault(keyRanking, -1); }
            }

            /// <summary>
            /// 현재 점수.
            /// </summary>
            public long score
            {
                // The long literal -1L makes the generic lookup resolve to long. A plain -1 would
                // request an int.
                get { return this.GetValueOrDefault(keyScore, -1L); }
            }
        }

        /// <summary>
        /// 소셜 리더보드 응답 클래스.
        /// </summary>
        public class NZSocialRankingResponse
        {
            /// <summary>
            /// 검색 조건에 해당하는 랜킹 정보 리스트.
            /// </summary>
            public List<NZSocialRankingInfo> socialRankingInfos { get; internal set; }

            /// <summary>
            /// 현재 리더보드 시즌 시퀀스.
            /// </summary>
            public int seasonSeq { get; internal set; }

            /// <summary>
            /// Creat a new instance of <see cref="NZSocialRankingResponse">NZSocialRankingResponse</see>
            /// </summary>
            public NZSocialRankingResponse() => this.socialRankingInfos = new List<NZSocialRankingInfo>();
        }

        /// <summary>
        /// 현재 시즌 소셜 랭킹 정보를 가져옵니다.
        /// </summary>
        /// <param name="leaderboardId">리더보드 아이디</param>
        /// <param name="playerIds">조회할 플레이어들 아이디</param>
        /// <returns><see cref="NZResult{T}">NZResult</see>를 통해 반환된 소셜 랭킹 정보를 접근하는 프로퍼티</returns>
        public static NZResult<NZSocialRankingResponse> LoadSocialRankings(string leaderboardId, List<string> playerIds)
        {
            // The build lambda packs the arguments under the key names the endpoint reads, and the
            // parse lambda turns the raw reply into a response.
            var task = InterfaceBroker.Request<NZSocialRankingResponse>(
                "Valrinor://SocialLeaderboard.loadSocialRankings",
                () => new Dictionary<string, object>()
                {
                    { "leaderboardId", leaderboardId },
                    { "playerIds", playerIds },
                },
                (code, description, content) => {
                    var response = new NZSocialRankingResponse();

                    // On any non-success code the caller still gets a response, with an empty list
                    // and seasonSeq left at 0.
                    if (code == NZResult.NZResultCode.Success)
                    {
                        // The cast throws if "socialRankingInfos" is missing or not an object
                        // array. An empty array leaves the list empty.
                        if (((System.Object[])content["socialRankingInfos"]).Length > 0)
                        {
                            // Each element must be a Dictionary<string, object>, or the foreach
                            // cast throws InvalidCastException.
                            foreach (Dictionary<string, object> dict in (System.Object[])content["socialRankingInfos"])
                            {
                                response.socialRankingInfos.Add(new NZSocialRankingInfo(dict));
                            }
                        }

                        // Unboxing needs a boxed int exactly. A boxed long or double here would
                        // throw.
                        response.seasonSeq = (int)content["seasonSeq"];
                    }

                    return response;
                }
            );

            return task.Acquire(true);
        }

        /// <summary>
        /// 현재 시즌 소셜 랭킹 정보를 가져옵니다.
        /// </summary>
        /// <param name="leaderboardId">리더보드 아이디</param>
        /// <param name="playerIds">조회할 플레이어들 아이디</param>
        /// <param name="callback">비동기 결과를 받기 위한 콜백 함수</param>
        public static void LoadSocialRankings(string leaderboardId, List<string> playerIds, Action<NZResult<NZSocialRankingResponse>> callback)
        {
            // Runs the blocking overload through Async.RunAsync and passes its result to the
            // callback.
            Async.RunAsync(() => NZSocialLeaderboard.LoadSocialRankings(leaderboardId, playerIds), callback);
        }

        /// <summary>
        /// 지난 시즌 소셜 랭킹 정보를 가져옵니다.
        /// </summary>
        /// <param name="leaderboardId">리더보드 아이디</param>
        /// <param name="playerIds">조회할 플레이어들 아이디</param>
        /// <returns><see cref="NZResult{T}">NZResult</see>를 통해 반환된 소셜 랭킹 정보를 접근하는 프로퍼티</returns>
        public static NZResult<NZSocialRankingResponse> LoadSocialLastSeasonRankings(string leaderboardId, List<string> playerIds)
        {
            // Same parsing as the current-season call. Only the endpoint differs.
            var task = InterfaceBroker.Request<NZSocialRankingResponse>(
                "Valrinor://SocialLeaderboard.loadSocialLastSeasonRankings",
                () => new Dictionary<string, object>()
                {
                    { "leaderboardId", leaderboardId },
                    { "playerIds", playerIds },
                },
                (code, description, content) => {
                    var response = new NZSocialRankingResponse();

                    if (code == NZResult.NZResultCode.Success)
                    {
                        if (((System.Object[])content["socialRankingInfos"]).Length > 0)
                        {
                            foreach (Dictionary<string, object> dict in (System.Object[])content["socialRankingInfos"])
                            {
                                response.socialRankingInfos.Add(new NZSocialRankingInfo(dict));
                            }
                        }

                        response.seasonSeq = (int)content["seasonSeq"];
                    }

                    return response;
                }
            );

            return task.Acquire(true);
        }

        /// <summary>
        /// 지난 시즌 소셜 랭킹 정보를 가져옵니다.
        /// </summary>
        /// <param name="leaderboardId">리더보드 아이디</param>
        /// <param name="playerIds">조회할 플레이어들 아이디</param>
        /// <param name="callback">비동기 결과를 받기 위한 콜백 함수</param>
        public static void LoadSocialLastSeasonRankings(string leaderboardId, List<string> playerIds, Action<NZResult<NZSocialRankingResponse>> callback)
        {
            Async.RunAsync(() => NZSocialLeaderboard.LoadSocialLastSeasonRankings(leaderboardId, playerIds), callback);
        }
    }
}
