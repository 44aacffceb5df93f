/*
 * Presents a talk profile's dictionary data as four read-only string properties. Each property
 * does its own lookup and returns null when the lookup falls back.
 */
using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK.Kakao
{
    public sealed class NZKakaoTalkProfile : NZObject<string, object>
    {
        /// <summary>
        /// Only code in this assembly can construct a profile.
        /// </summary>
        internal NZKakaoTalkProfile(Dictionary<string, object> dic) : base(dic) {}

        private static readonly string keyNickname = "nickname";
        public string nickname { get { return this.GetValueOrDefault<string, string>(keyNickname, null); } }

        private static readonly string keyProfileImageUrl = "profileImageUrl";
        public string profileImageUrl { get { return this.GetValueOrDefault<string, string>(keyProfileImageUrl, null); } }

        private static readonly string keyThumbnailUrl = "thumbnailUrl";
        public string thumbnailUrl { get { return this.GetValueOrDefault<string, string>(keyThumbnailUrl, null); } }

        private static readonly string keyCountryISO = "countryISO";
        /// <summary>
        /// countryISO is passed through as stored, with no validation of its format.
        /// </summary>
        public string countryISO { get { return this.GetValueOrDefault<string, string>(keyCountryISO, null); } }
    }
}
