/*
 * Read-only wrapper for the user's own profile: ids, nickname, image paths, remaining invite and
 * group-message counts, custom properties and a message-block flag. The constructor is internal,
 * so instances come from inside the assembly. RequestMe and the static userProfile, for example,
 * both parse the same PlayerPrefs JSON string into one.
 */
using System;
using System.Collections.Generic;

using ValrinorImpl.Common;
using ValrinorImpl.SDK;

namespace LorraVio.SDK
{
	public sealed class NZKakaoUserProfile : NZObject<string, object>
	{
		internal NZKakaoUserProfile(Dictionary<string, object> dic) : base(dic)
		{
		}

		#region Additional Methods
		private static readonly string keyId = "id";
		/// <summary>
		/// Passes -1L as the default, like serviceUserId below.
		/// </summary>
		public Int64 id { get { return this.GetValueOrDefault(keyId, -1L); } }

		private static readonly string keyUuid = "uuid";
		public string uuid { get { return this.GetValueOrDefault(keyUuid, null); } }

		private static readonly string keyServiceUserId = "serviceUserId";
		public Int64 serviceUserId { get { return this.GetValueOrDefault(keyServiceUserId, -1L); } }

		private static readonly string keyNickname = "nickname";
		public string nickname { get { return this.GetValueOrDefault(keyNickname, null); } }

		private static readonly string keyProfileImagePath = "profileImagePath";
		public string profileImagePath { get { return this.GetValueOrDefault(keyProfileImagePath, null); } }

		private static readonly string keyThumbnailImagePath = "thumbnailImagePath";
		public string thumbnailImagePath { get { return this.GetValueOrDefault(keyThumbnailImagePath, null); } }

		private static readonly string keyRemainingInviteCount = "remainingInviteCount";
		/// <summary>
		/// Both counts pass 0 as the default, so an absent key reads as none remaining.
		/// </summary>
		public int remainingInviteCount { get { return this.GetValueOrDefault(keyRemainingInviteCount, 0); } }

		private static readonly string keyRemainingGroupMsgCount = "remainingGroupMsgCount";
		public int remainingGroupMsgCount { get { return this.GetValueOrDefault(keyRemainingGroupMsgCount, 0); } }

		private static readonly string keyProperties = "properties";
		/// <summary>
		/// The typed null lets the generic call infer Dictionary&lt;string, string&gt; and gives
		/// null when the key is absent.
		/// </summary>
		public Dictionary<string, string> properties { get { return this.GetValueOrDefault(keyProperties, (Dictionary<string, string>)null); } }

		private static readonly string keyMsgBlocked = "msgBlocked";
		/// <summary>
		/// Reads false when the key is absent.
		/// </summary>
		public bool isMsgBlocked { get { return this.GetValueOrDefault(keyMsgBlocked, false); } }

		/// <summary>
		/// Same as NZKakaoGameAPI.userProfile: it reads the same PlayerPrefs key and parses it on
		/// each access, returning a new object every time.
		/// </summary>
		public static NZKakaoUserProfile userProfile
		{
			get
			{
				var json = UnityEngine.PlayerPrefs.GetString("NZ_KakaoMockup_me", "_");
				var dic = NZJson.JsonToObject<Dictionary<string, object>>(json);
				return new NZKakaoUserProfile(dic);
			}
		}
		#endregion // Additional Methods
	}
}
