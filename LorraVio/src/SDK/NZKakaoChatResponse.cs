/*
 * Holds a page of chats as a total count plus a list of NZKakaoChatInfo. It is built in one of two
 * ways. One way starts empty and is filled through the setters, as RequestMultiChatList does. The
 * other takes a dictionary whose chatInfoList entry is an array of raw dictionaries, which the
 * constructor converts into wrappers.
 */
using System.Collections.Generic;

using ValrinorImpl.SDK;

namespace LorraVio.SDK
{
	public sealed class NZKakaoChatResponse : NZObject<string, object>
	{
		internal NZKakaoChatResponse()
		{
		}

		internal NZKakaoChatResponse(Dictionary<string, object> dic) : base(dic)
		{
			// Replaces the raw array stored under chatInfoList with typed NZKakaoChatInfo objects.
			BuildSubitems();
		}

		#region Additional Methods
		internal static readonly string keyTotalCount = "totalCount";
		public int totalCount
		{
			get { return this.GetValueOrDefault(keyTotalCount, -1); }
			set { this[keyTotalCount] = value; }
		}

		internal static readonly string keyChatInfoList = "chatInfoList";
		public List<NZKakaoChatInfo> chatInfoList
		{
			// A new empty list is allocated as the default argument on every read, even when the
			// key is present.
			get { return this.GetValueOrDefault(keyChatInfoList, new List<NZKakaoChatInfo>()); }
			set { this[keyChatInfoList] = value; }
		}

		private void BuildSubitems()
		{
			// The entry must be a Dictionary<string, object>[]; the as cast yields null for any
			// other type, including a List.
			var chatInfos = this[keyChatInfoList] as Dictionary<string, object>[];
			// Overwrites the raw array under the same key, so the loop's Add calls go into this
			// stored list through the getter.
			chatInfoList = new List<NZKakaoChatInfo>();

			foreach (var chatInfo in chatInfos)
			{
				this.chatInfoList.Add(new NZKakaoChatInfo(chatInfo));
			}
		}
		#endregion // Additional Methods
	}
}
