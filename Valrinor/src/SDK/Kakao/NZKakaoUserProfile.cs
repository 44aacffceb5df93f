/*
 * Presents a user profile's dictionary data as typed properties, and offers static getters that
 * fetch profile data from the broker. Instance properties read one key per access with a fixed
 * fallback. The static getters each send a request with an empty parameter set and map the
 * response. A successful response yields the typed value, and any other result code yields null.
 */
using System.Collections.Generic;
using System.Linq;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK.Kakao
{
    public sealed class NZKakaoUserProfile : NZObject<string, object>
    {
        internal NZKakaoUserProfile(Dictionary<string, object> dic) : base(dic) {}

        private static readonly string keyId = "id";
        /// <summary>
        /// The ids fall back to -1 when the lookup has no usable value.
        /// </summary>
        public long id { get { return this.GetValueOrDefault<string, long>(keyId, -1); } }

        private static readonly string keyUuid = "uuid";
        public string uuid { get { return this.GetValueOrDefault<string, string>(keyUuid, null); } }

        private static readonly string keyServiceUserId = "serviceUserId";
        public long serviceUserId { get { return this.GetValueOrDefault<string, long>(keyServiceUserId, -1); } }

        private static readonly string keyNickname = "nickname";
        public string nickname { get { return this.GetValueOrDefault<string, string>(keyNickname, null); } }

        private static readonly string keyProfileImagePath = "profileImagePath";
        public string profileImagePath { get { return this.GetValueOrDefault<string, string>(keyProfileImagePath, null); } }

        private static readonly string keyThumbnailImagePath = "thumbnailImagePath";
        public string thumbnailImagePath { get { return this.GetValueOrDefault<string, string>(keyThumbnailImagePath, null); } }

        private static readonly string keyRemainingInviteCount = "remainingInviteCount";
        /// <summary>
        /// Unlike the ids, both remaining counts fall back to 0, so a missing value reads the same
        /// as none left.
        /// </summary>
        public int remainingInviteCount { get { return this.GetValueOrDefault<string, int>(keyRemainingInviteCount, 0); } }

        private static readonly string keyRemainingGroupMsgCount = "remainingGroupMsgCount";
        public int remainingGroupMsgCount { get { return this.GetValueOrDefault<string, int>(keyRemainingGroupMsgCount, 0); } }

        private static readonly string keyProperties = "properties";
        /// <summary>
        /// Builds a new dictionary on every read, converting each value with Convert.ToString. For
        /// example, {"level": 3} becomes {"level": "3"}, and a null value becomes an empty string.
        /// Edits to the returned dictionary therefore never reach the stored data. The result is
        /// null when the nested dictionary can't be read.
        /// </summary>
        public Dictionary<string, string> properties { get { var dic = this.GetValueOrDefault<string, Dictionary<string, object>>(keyProperties, null); return dic == null ? null : dic.ToDictionary(x => x.Key, x => System.Convert.ToString(x.Value)); } }

        private static readonly string keyMsgBlocked = "msgBlocked";
        public bool isMsgBlocked { get { return this.GetValueOrDefault<string, bool>(keyMsgBlocked, false); } }

        public static NZKakaoUserProfile userProfile {
            get {
                // Wraps the request in a Logger scope that is disposed when the getter returns. On
                // Success the mapper casts contents["userProfile"] to a dictionary and wraps it in
                // a new profile. Otherwise the mapper returns null, and Acquire().content hands
                // back that null.
                using (new Logger())
                    return SDK.Internal.InterfaceBroker.Request<NZKakaoUserProfile>("Valrinor://KakaoUserProfile.getUserProfile", () => new Dictionary<string, object>(), (code, description, contents) => code == NZResult.NZResultCode.Success ? new NZKakaoUserProfile((Dictionary<string, object>)contents["userProfile"]) : null).Acquire().content;
            }
        }

        [System.ObsoleteAttribute("This API is deprecated since 2.8.0, use NZKakaoAgeAuthManager::CI instead.", false)]
        public static string CI {
            get {
                // Uses the same request-and-map pattern as userProfile, but returns contents["ci"]
                // cast to string, or null for any result code other than Success.
                using (new Logger())
                    return SDK.Internal.InterfaceBroker.Request<string>("Valrinor://KakaoUserProfile.getCI", () => new Dictionary<string, object>(), (code, description, contents) => code == NZResult.NZResultCode.Success ? (string)contents["ci"] : null).Acquire().content;
            }
        }

        [System.ObsoleteAttribute("This API is deprecated since 2.8.0, use NZKakaoAgeAuthManager::authenticatedAt instead.", false)]
        public static string authenticatedAt {
            get {
                // Reads contents["authenticatedAt"] as a raw string on Success, or returns null
                // otherwise, with no date parsing.
                using (new Logger())
                    return SDK.Internal.InterfaceBroker.Request<string>("Valrinor://KakaoUserProfile.getAuthenticatedAt", () => new Dictionary<string, object>(), (code, description, contents) => code == NZResult.NZResultCode.Success ? (string)contents["authenticatedAt"] : null).Acquire().content;
            }
        }
    }
}
