/*
 * Builds friend ranking responses from the registered-friend list. Both methods request the first
 * ten registered friends through NZKakaoGameAPI.RequestRegisteredFriends. They rank those friends
 * in list order, marking none as the local player, and report season 1. The response reaches the
 * caller only from inside the friend request's callback, so it arrives asynchronously.
 */
using System;

using ValrinorImpl.SDK;

namespace LorraVio.SDK
{
    public class NZKakaoFriendLeaderboard
    {
        public static void LoadFriendRankings(string leaderboardId, Action<NZResult, NZKakaoFriendRankingResponse> callback)
        {
            var response = new NZKakaoFriendRankingResponse();
            response.seasonSeq = 1;
            response.friendRankingInfos = new System.Collections.Generic.List<NZKakaoFriendRankingInfo>();

            // Offset 0 and limit 10, so at most ten friends are ranked.
            NZKakaoGameAPI.RequestRegisteredFriends(0, 10, (result, friends) =>
            {
                // On failure or a null response, the caller gets the original result together with
                // the empty response (season 1, no rows).
                if (!result.isSuccess || friends == null)
                {
                    callback(result, response);
                    return;
                }

                int rank = 1;
                foreach (var friend in friends.friendInfoList)
                {
                    var rankingInfo = new NZKakaoFriendRankingInfo();
                    rankingInfo.friendInfo = friend;
                    rankingInfo.isLocalPlayer = false;
                    // rank++ returns the old value, so ranking uses the current rank while the
                    // score line sees the incremented one.
                    rankingInfo.ranking = rank++;
                    // Score is 100 minus the already-incremented rank. The first friend gets
                    // ranking 1 and score 98, the second ranking 2 and score 97, and the tenth
                    // ranking 10 and score 89.
                    rankingInfo.score = 100 - rank;
                    response.friendRankingInfos.Add(rankingInfo);
                }

                // On success a new 200 result with an empty message is sent, not the result the
                // friend request returned.
                callback(new NZResult(200, ""), response);
            });
        }

        /// <summary>
        /// Runs the same steps as LoadFriendRankings and produces the same rows with season 1.
        /// </summary>
        public static void LoadFriendLastSeasonRankings(string leaderboardId, Action<NZResult, NZKakaoFriendRankingResponse> callback)
        {
            var response = new NZKakaoFriendRankingResponse();
            response.seasonSeq = 1;
            response.friendRankingInfos = new System.Collections.Generic.List<NZKakaoFriendRankingInfo>();

            NZKakaoGameAPI.RequestRegisteredFriends(0, 10, (result, friends) =>
            {
                if (!result.isSuccess || friends == null)
                {
                    callback(result, response);
                    return;
                }

                int rank = 1;
                foreach (var friend in friends.friendInfoList)
                {
                    var rankingInfo = new NZKakaoFriendRankingInfo();
                    rankingInfo.friendInfo = friend;
                    rankingInfo.isLocalPlayer = false;
                    rankingInfo.ranking = rank++;
                    rankingInfo.score = 100 - rank;
                    response.friendRankingInfos.Add(rankingInfo);
                }

                callback(new NZResult(200, ""), response);
            });
        }
    }
}
