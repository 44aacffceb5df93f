/*
 * Container for ranking rows and a season number. The constructor stores an empty list at once, so
 * friendRankingInfos returns that stored list and Add calls on it persist.
 */
using System.Collections.Generic;

using ValrinorImpl.SDK;

namespace LorraVio.SDK
{
    public class NZKakaoFriendRankingResponse : NZObject<string, object>
    {
        public NZKakaoFriendRankingResponse()
        {
			// After this the getter returns this same instance instead of a per-call default list.
			friendRankingInfos = new List<NZKakaoFriendRankingInfo>();
        }

        #region Additional Methods
        static readonly string keyFriendRankingInfos = "friendRankingInfos";
        public List<NZKakaoFriendRankingInfo> friendRankingInfos
        {
            get { return this.GetValueOrDefault(keyFriendRankingInfos, new List<NZKakaoFriendRankingInfo>()); }
            set { this[keyFriendRankingInfos] = value; }
        }

        static readonly string keySeasonSeq = "seasonSeq";
        public int seasonSeq
        {
            // Reads 0 if never set; NZKakaoFriendLeaderboard sets it to 1.
            get { return this.GetValueOrDefault(keySeasonSeq, 0); }
            set { this[keySeasonSeq] = value; }
        }
        #endregion // Additional Methods
    }
}
