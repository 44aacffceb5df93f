/*
 * Read-only wrapper over a talk-profile dictionary, giving nickname, profile image URL, thumbnail
 * URL and country code. Each is read on access, with null as the default. RequestTalkProfile
 * builds it from JSON stored in PlayerPrefs.
 */
using System.Collections.Generic;

using ValrinorImpl.Common;
using ValrinorImpl.SDK;

namespace LorraVio.SDK
{
	public sealed class NZKakaoTalkProfile : NZObject<string, object>
	{
		public NZKakaoTalkProfile(Dictionary<string, object> dic) : base(dic)
		{
		}

		#region Additional Methods
		static readonly string keyNickname = "nickname";
		public string nickname { get { return this.GetValueOrDefault(keyNickname, null); } }

		private static readonly string keyProfileImageUrl = "profileImageUrl";
		public string profileImageUrl { get { return this.GetValueOrDefault(keyProfileImageUrl, null); } }

		private static readonly string keyThumbnailUrl = "thumbnailUrl";
		public string thumbnailUrl { get { return this.GetValueOrDefault(keyThumbnailUrl, null); } }

		private static readonly string keyCountryISO = "countryISO"; //국가코드
		public string countryISO { get { return this.GetValueOrDefault(keyCountryISO, null); } }

		#endregion // Additional Methods
	}
}
