/*
 * Read-only view over one chat's dictionary, exposing chat id, title, image URL and member count
 * under fixed keys. Each getter reads the dictionary on every access, passing -1 or null as the
 * default.
 */
using System;
using System.Collections.Generic;

using ValrinorImpl.SDK;

namespace LorraVio.SDK
{
	public sealed class NZKakaoChatInfo : NZObject<string, object>
	{
		public NZKakaoChatInfo(Dictionary<string, object> dic) : base(dic)
		{
		}

		#region Additional Methods
		private static readonly string keyChatId = "chatId";
		/// <summary>
		/// Passes -1L as the default when the key is absent.
		/// </summary>
		public Int64 chatId { get { return this.GetValueOrDefault(keyChatId, -1L); } }

		private static readonly string keyTitle = "title";
		public string title { get { return this.GetValueOrDefault(keyTitle, null); } }

		private static readonly string keyImageUrl = "imageUrl";
		public string imageUrl { get { return this.GetValueOrDefault(keyImageUrl, null); } }

		private static readonly string keyMemberCount = "memberCount";
		/// <summary>
		/// Yields -1 rather than 0 when the key is absent.
		/// </summary>
		public int memberCount { get { return this.GetValueOrDefault(keyMemberCount, -1); } }
		#endregion // Additional Methods
	}
}
