/*
 * Read-only wrapper for one friend entry, reading ids, nickname, thumbnail, registration and
 * messaging flags, OS and player id from fixed keys. NZKakaoGameAPI builds one from each element
 * of the friend JSON arrays. NZKakaoFriendLeaderboard attaches these to ranking rows.
 */
using System;
using System.Collections.Generic;

using ValrinorImpl.Common;
using ValrinorImpl.SDK;

namespace LorraVio.SDK
{
	public sealed class NZKakaoFriendInfo : NZObject<string, object>
	{
		public NZKakaoFriendInfo(Dictionary<string, object> dic) : base(dic)
		{
		}

		#region Additional Methods
		private static readonly string keyId = "id";
		public Int64 id { get { return this.GetValueOrDefault(keyId, -1L); } }

		private static readonly string keyUuid = "uuid";
		public string uuid { get { return this.GetValueOrDefault(keyUuid, null); } }

		private static readonly string keyServiceUserId = "serviceUserId";
		public Int64 serviceUserId { get { return this.GetValueOrDefault(keyServiceUserId, -1L); } }

		/// <summary>
		/// Reads "profileNickname", whereas NZKakaoUserProfile reads its nickname from "nickname".
		/// </summary>
		private static readonly string keyNickname = "profileNickname";
		public string profileNickname { get { return this.GetValueOrDefault(keyNickname, null); } }

		/// <summary>
		/// The stored key is "profileThumbnailImage" even though the field name ends in Path.
		/// </summary>
		private static readonly string keyThumbnailImagePath = "profileThumbnailImage";
		public string profileThumbnailImage { get { return this.GetValueOrDefault(keyThumbnailImagePath, null); } }

		private static readonly string keyAppRegistered = "appRegistered";
		/// <summary>
		/// Both flags pass false as the default, so an absent key reads as not registered or not
		/// allowed.
		/// </summary>
		public bool isAppRegistered { get { return this.GetValueOrDefault(keyAppRegistered, false); } }

		private static readonly string keyAllowMsg = "allowMsg";
		public bool isAllowMsg { get { return this.GetValueOrDefault(keyAllowMsg, false); } }

		private static readonly string keyTalkOs = "talkOs";
		public string talkOs { get{ return this.GetValueOrDefault(keyTalkOs, null); } }

		private static readonly string keyPlayerId = "playerId";
		public string playerId { get{ return this.GetValueOrDefault(keyPlayerId, null); } }
		#endregion // Additional Methods
	}
}
