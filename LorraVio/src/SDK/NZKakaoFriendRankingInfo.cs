/*
 * One leaderboard row holding friend info, rank, score and a local-player flag, stored under fixed
 * keys. The setters write back into the dictionary. A row is either created empty and filled
 * through the setters, as NZKakaoFriendLeaderboard does, or built from a dictionary whose
 * friendInfo entry the constructor wraps.
 */
using System;
using System.Collections.Generic;

using ValrinorImpl.SDK;

namespace LorraVio.SDK
{
    public class NZKakaoFriendRankingInfo : NZObject<string, object>
    {
		internal NZKakaoFriendRankingInfo()
		{
		}

        internal NZKakaoFriendRankingInfo(Dictionary<string, object> dic) : base(dic)
        {
            BuildSubitems(dic);
        }

        #region Additional Methods

        void BuildSubitems(Dictionary<string, object> dic)
        {
			// Reads the raw entry from the constructor argument and overwrites it with a typed
			// wrapper. Indexing a Dictionary throws KeyNotFoundException when "friendInfo" is
			// missing.
			friendInfo = new NZKakaoFriendInfo(dic[keyFriendInfo] as Dictionary<string, object>);
        }

		static readonly string keyFriendInfo = "friendInfo";
		public NZKakaoFriendInfo friendInfo
		{
			// The cast gives the null default a type, so the generic call resolves to
			// NZKakaoFriendInfo.
			get { return this.GetValueOrDefault(keyFriendInfo, (NZKakaoFriendInfo)null); }
			set { this[keyFriendInfo] = value; }
		}

		/// <summary>
		/// The property is named ranking but is stored under "rank".
		/// </summary>
		static readonly string keyRanking = "rank";
        public int ranking
        {
            get { return this.GetValueOrDefault(keyRanking, -1); }
            set { this[keyRanking] = value; }
        }

        static readonly string keyScore = "score";
        public Int64 score
        {
            // Held as Int64, unlike the int ranking, with -1L as the default.
            get { return this.GetValueOrDefault(keyScore, -1L); }
            set { this[keyScore] = value; }
        }

        static readonly string keyIsLocalPlayer = "isLocalPlayer";
        public bool isLocalPlayer
        {
            get { return this.GetValueOrDefault(keyIsLocalPlayer, false); }
            set { this[keyIsLocalPlayer] = value; }
        }
        #endregion // Additional Methods
    }
}
