/*
 * Loads a leaderboard's rankings among the user's Kakao friends, for the current season or the
 * last one. Each synchronous loader sends the leaderboard id through InterfaceBroker, converts the
 * reply's array into NZKakaoFriendRankingInfo entries inside an NZKakaoFriendRankingResponse, and
 * blocks on Acquire(true). Each asynchronous overload runs its synchronous twin through
 * Async.RunAsync and passes the result to the callback. Every ranking entry wraps its own
 * dictionary and builds the nested NZKakaoFriendInfo for its friend as soon as it is constructed.
 */
using System;
using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK.Kakao
{
    public sealed class NZKakaoFriendLeaderboard
    {
        /// <summary>
        /// Wraps one ranking row. The ranking, score and isLocalPlayer values are read from the
        /// dictionary on each access, with -1, -1 and false passed as fallbacks; the ranking comes
        /// from the "rank" key.
        /// </summary>
        public class NZKakaoFriendRankingInfo : NZObject<string, object>
        {
            private static readonly string keyFriendInfo = "friendInfo";
            private static readonly string keyRanking = "rank";
            private static readonly string keyScore = "score";
            private static readonly string keyIsLocalPlayer = "isLocalPlayer";

            private NZKakaoFriendInfo _friendInfo;

            /// <summary>
            /// BuildSubitems runs in the constructor. A row whose dictionary lacks friendInfo, or
            /// holds something other than a Dictionary&lt;string, object&gt; there, therefore
            /// throws while being constructed.
            /// </summary>
            internal NZKakaoFriendRankingInfo(Dictionary<string, object> dic) : base(dic) { BuildSubitems(dic); }

            public NZKakaoFriendInfo friendInfo { 
                get { 
                    return _friendInfo;
                }
            }

            public int ranking { 
                get { 
                    return this.GetValueOrDefault<string, int>(keyRanking, -1);
                }
            }

            public long score { 
                get { 
                    return this.GetValueOrDefault<string, long>(keyScore, -1);
                }
            }

            public bool isLocalPlayer { 
                get { 
                    return this.GetValueOrDefault<string, bool>(keyIsLocalPlayer, false);
                }
            }

            private void BuildSubitems(Dictionary<string, object> dic)
            {
                _friendInfo = new NZKakaoFriendInfo((Dictionary<string, object>)dic[keyFriendInfo]);
            }
        }

        /// <summary>
        /// Plain holder filled in by the loaders below. Its setters are internal, so only this
        /// assembly assigns them.
        /// </summary>
        public class NZKakaoFriendRankingResponse
        {
            /// <summary>
            /// The list is created here, so a response built for a failed request still has an
            /// empty list rather than null.
            /// </summary>
            public NZKakaoFriendRankingResponse()
            {
                friendRankingInfos = new List<NZKakaoFriendRankingInfo>();
            }


            public List<NZKakaoFriendRankingInfo> friendRankingInfos { 
                get;
                internal set;
            }

            public int seasonSeq {
                get;
                internal set;
            }
        }

        /// <summary>
        /// Unlike the age-auth calls, this request has no Logger scope, and Acquire is called with
        /// true.
        /// </summary>
        public static NZResult<NZKakaoFriendRankingResponse> LoadFriendRankings(string leaderboardId)
        {
            return InterfaceBroker.Request<NZKakaoFriendRankingResponse>("Valrinor://KakaoFriendLeaderboard.loadFriendRankings",
                                                            () => new Dictionary<string, object>() {
                                                                { "leaderboardId", leaderboardId }
                                                            },
                                                            (code, description, content) => {
                                                                // A new response is built for every reply. On a
                                                                // non-success code it is returned with an empty list
                                                                // and seasonSeq left at 0.
                                                                NZKakaoFriendRankingResponse response = new NZKakaoFriendRankingResponse();
                                                                if (code == NZResult.NZResultCode.Success)
                                                                {
                                                                    // An empty array adds no rows but still goes on to
                                                                    // read seasonSeq. Each element must be a
                                                                    // Dictionary<string, object>, or the cast throws.
                                                                    if(((object[])content["friendRankingInfos"]).Length > 0)
                                                                    {
                                                                        foreach (object info in (object[])content["friendRankingInfos"])
                                                                        {
                                                                            response.friendRankingInfos.Add(new NZKakaoFriendRankingInfo((Dictionary<string, object>)info));
                                                                        }
                                                                    }
                                                                    // The reply must hold an int here. For example, a
                                                                    // reply with two rows and seasonSeq 7 yields a
                                                                    // response with two entries and seasonSeq 7.
                                                                    response.seasonSeq = (int)content["seasonSeq"];
                                                                }
                                                                return response;
                                                            }).Acquire(true);
        }

        public static void LoadFriendRankings(string leaderboardId, Action<NZResult<NZKakaoFriendRankingResponse>> callback)
        {
            // The synchronous LoadFriendRankings runs through Async.RunAsync, and its NZResult is
            // passed to callback.
            Async.RunAsync(() => {return LoadFriendRankings(leaderboardId); }, callback);
        }

        public static NZResult<NZKakaoFriendRankingResponse> LoadFriendLastSeasonRankings(string leaderboardId)
        {
            // The reply is parsed exactly as in LoadFriendRankings and only the request path
            // differs, so the two converters stay in step only if they are edited together.
            return InterfaceBroker.Request<NZKakaoFriendRankingResponse>("Valrinor://KakaoFriendLeaderboard.loadFriendLastSeasonRankings",
                                                            () => new Dictionary<string, object>() { { "leaderboardId", leaderboardId } },
                                                            (code, description, content) => {
                                                                NZKakaoFriendRankingResponse response = new NZKakaoFriendRankingResponse();
                                                                if (code == NZResult.NZResultCode.Success)
                                                                {
                                                                    if (((object[])content["friendRankingInfos"]).Length > 0)
                                                                    {
                                                                        foreach (object info in (object[])content["friendRankingInfos"])
                                                                        {
                                                                            response.friendRankingInfos.Add(new NZKakaoFriendRankingInfo((Dictionary<string, object>)info));
                                                                        }
                                                                    }
                                                                    response.seasonSeq = (int)content["seasonSeq"];
                                                                }
                                                                return response;
                                                            }).Acquire(true);
        }

        public static void LoadFriendLastSeasonRankings(string leaderboardId, Action<NZResult<NZKakaoFriendRankingResponse>> callback)
        {
            // The synchronous LoadFriendLastSeasonRankings runs through Async.RunAsync, and its
            // NZResult is passed to callback.
            Async.RunAsync( () => { return LoadFriendLastSeasonRankings(leaderboardId); }, callback);
        }
    }
}
