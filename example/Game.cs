// The game's part: start Valrinor, then call one service API and one Kakao API, printing their results.
using UnityEngine;
using Valrinor.SDK;
using Valrinor.SDK.Kakao;

public class Game : MonoBehaviour
{
    void Start()
    {
        // Each call is made inside the previous call's callback, so the ranking is requested only
        // after Start has reported, and the Kakao profile only after the ranking has arrived.
        NZApplication.Start((NZResult result, bool isAuthorized) => {
            Debug.Log("NZApplication.Start : " + result.code + " / isAuthorized : " + isAuthorized);

            NZLeaderboard.LoadMyRanking("weekly", ranking => {
                var info = ranking.content.rankingInfo;
                Debug.Log("NZLeaderboard.LoadMyRanking : " + ranking.code + " / " + info.playerId + " rank " + info.ranking + " of " + ranking.content.totalPlayerCount + ", score " + info.score);

                NZKakaoGameAPI.RequestMe((NZResult me, NZKakaoUserProfile profile) => {
                    Debug.Log("NZKakaoGameAPI.RequestMe : " + me.code + " / " + profile.nickname + " (" + profile.id + ")");
                    // Quit runs in the innermost callback, so the host's frames stop only after
                    // all three results have been printed.
                    Application.Quit();
                });
            });
        });
    }
}
