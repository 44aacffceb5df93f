/*
 * Holds a page of friends as a total count plus a list of NZKakaoFriendInfo. It is built either
 * empty and filled through the setters, as NZKakaoGameAPI does, or from a dictionary whose raw
 * friend array the constructor converts into wrappers.
 */
using System.Collections.Generic;

using ValrinorImpl.SDK;

namespace LorraVio.SDK
{
	public sealed class NZKakaoFriendsResponse : NZObject<string, object>
	{
		internal NZKakaoFriendsResponse()
		{
		}

		internal NZKakaoFriendsResponse(Dictionary<string, object> dic) : base(dic)
		{
			BuildSubitems();
		}

		#region Additional Methods
		internal static readonly string keyTotalCount = "totalCount";
		public int totalCount
		{
			// Defaults to 0, whereas NZKakaoChatResponse.totalCount defaults to -1.
			get { return this.GetValueOrDefault(keyTotalCount, 0); }
			set { this[keyTotalCount] = value; }
		}

		internal static readonly string keyFriendInfoList = "friendInfoList";
		public List<NZKakaoFriendInfo> friendInfoList
		{
			get { return this.GetValueOrDefault(keyFriendInfoList, new List<NZKakaoFriendInfo>()); }
			set { this[keyFriendInfoList] = value; }
		}

		private void BuildSubitems()
		{
			// The entry must be a Dictionary<string, object>[]; a List<object> or any other type
			// makes the as cast yield null.
			var friendInfos = this[keyFriendInfoList] as Dictionary<string, object>[];
			// Replaces the raw array under the same key, so the Add calls below land in this
			// stored list.
			friendInfoList = new List<NZKakaoFriendInfo>();

			foreach (var friendInfo in friendInfos)
			{
				this.friendInfoList.Add(new NZKakaoFriendInfo(friendInfo));
			}
		}
		#endregion // Additional Methods
	}
}
